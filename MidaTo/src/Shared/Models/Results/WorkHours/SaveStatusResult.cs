/*
 * Result of saving a user status: the saved UserStatus, a Code and an Id that is also read as a
 * validation code.
 */
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class SaveStatusResult : BaseResult
    {
        /// <summary>
        /// The setter is internal, so code outside this assembly can read Code but not set it; Id
        /// works the same way.
        /// </summary>
        public int Code { get; internal set; }
        
        public UserStatus Status { get; set; }

        public int Id { get; internal set; }

        /// <summary>
        /// Returns the StatusValidationErrorCode equal to Id when it is defined, otherwise None.
        /// </summary>
        public StatusValidationErrorCode InvalidMemberType
        {
            get
            {
                if (!System.Enum.IsDefined(typeof(StatusValidationErrorCode), Id))
                    return StatusValidationErrorCode.None;
                return (StatusValidationErrorCode)Id;
            }
        }
    }
}
