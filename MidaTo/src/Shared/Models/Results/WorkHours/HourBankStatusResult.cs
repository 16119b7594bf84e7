/*
 * Carries one HourBankStatus object; Status is null until assigned.
 */
using MidaTo.Shared.Models.WorkHours.HourBank;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class HourBankStatusResult : BaseResult
    {
        public HourBankStatus Status { get; set; }
    }
}
