/*
 * Carries a verification code id and an integer Id code, read as ApproverErrorType by
 * InvalidMemberType.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.Models.ExternalHours;

namespace MidaTo.Shared.Models.Results.ExternalHours
{
    public class VerificationCodeResult : BaseResult
    {

        public string VerificationCodeId { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// Undefined codes map to None, the same rule SaveApproverResult uses.
        /// </summary>
        public ApproverErrorType InvalidMemberType
        {
            get
            {
                return Enum.IsDefined(typeof(ApproverErrorType), Id) ? ((ApproverErrorType)Id) : ApproverErrorType.None;
            }
        }

    }
}
