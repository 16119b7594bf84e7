/*
 * Reports an approver save with Message and SavedId, while Id holds a code that InvalidMemberType
 * turns into an ApproverErrorType.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.Models.ExternalHours;

namespace MidaTo.Shared.Models.Results.ExternalHours
{
    public class SaveApproverResult: BaseResult
    {
        public int Id { get; set; }
        /// <summary>
        /// An Id that is not a defined ApproverErrorType value gives None.
        /// </summary>
        public ApproverErrorType InvalidMemberType
        {
            get
            {

                return Enum.IsDefined(typeof(ApproverErrorType), Id) ? ((ApproverErrorType) Id) : ApproverErrorType.None;
            }
        }

        public string Message { get; set; }
        public int SavedId { get; set; }
    }
}
