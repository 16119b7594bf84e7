/*
 * Reports a subtask save through an Id code that InvalidMemberType reads as SJASubtaskErrorType,
 * giving None for undefined values.
 */
using System;
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Shared.Models.Results.SafeJobAnalysis
{
    public class SJASaveSubtaskResult : BaseResult
    {
        public int Id { get; set; }

        public SJASubtaskErrorType InvalidMemberType
        {
            get
            {
                return Enum.IsDefined(typeof(SJASubtaskErrorType), Id) ? ((SJASubtaskErrorType)Id) : SJASubtaskErrorType.None;
            }
        }
    }
}
