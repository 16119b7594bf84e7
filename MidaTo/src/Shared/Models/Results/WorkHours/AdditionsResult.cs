/*
 * Returns Addition items from the work-hours models; Items is null until assigned.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class AdditionsResult : BaseResult
    {
        public List<Addition> Items { get; set; }
    }
}
