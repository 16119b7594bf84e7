/*
 * Carries one HourBankSettings object; Settings is null until assigned.
 */
using MidaTo.Shared.Models.WorkHours.HourBank;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class HourBankSettingsResult : BaseResult
    {
        public HourBankSettings Settings { get; set; }
    }
}
