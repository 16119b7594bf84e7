/*
 * Returns DayTimeItem entries with the BaseResult fields; Items is null until set.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class DayTimeItemsResult : BaseResult
    {
        public List<DayTimeItem> Items { get; set; }
    }
}
