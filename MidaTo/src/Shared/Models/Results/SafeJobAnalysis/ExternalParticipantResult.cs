/*
 * Reports an external participant save through an Id code that InvalidMemberType reads as
 * SJAParticipantErrorType, falling back to None for any undefined value.
 */
using System;
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Shared.Models.Results.SafeJobAnalysis
{
    public class ExternalParticipantResult : BaseResult
    {
        public int Id { get; set; }

        public SJAParticipantErrorType InvalidMemberType
        {
            get
            {
                return Enum.IsDefined(typeof(SJAParticipantErrorType), Id) ? ((SJAParticipantErrorType)Id) : SJAParticipantErrorType.None;
            }
        }
    }
}
