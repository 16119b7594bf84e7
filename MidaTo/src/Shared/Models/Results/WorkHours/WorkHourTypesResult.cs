/*
 * Returns WorkHourType items with the BaseResult fields; Items is null until set.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class WorkHourTypesResult : BaseResult
    {
        public List<WorkHourType> Items { get; set; }
    }
}
