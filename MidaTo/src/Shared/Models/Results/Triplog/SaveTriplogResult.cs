/*
 * Result of saving a triplog: the server Id, a message and a MapPointId Guid, with Id also read as
 * a validation type.
 */
using System;
using MidaTo.Shared.Models.Triplog;

namespace MidaTo.Shared.Models.Results.Triplog
{
    public class SaveTriplogResult : BaseResult
    {
        public int Id { get; set; }

        public string Message { get; set; }

        public Guid MapPointId { get; set; }

        /// <summary>
        /// Returns the TriplogValidationErrorType equal to Id when it is defined, otherwise None.
        /// </summary>
        public TriplogValidationErrorType InvalidMemberType
        {
            get
            {
                if (!System.Enum.IsDefined(typeof(TriplogValidationErrorType), Id))
                    return TriplogValidationErrorType.None;
                return (TriplogValidationErrorType)Id;
            }
        }
    }
}
