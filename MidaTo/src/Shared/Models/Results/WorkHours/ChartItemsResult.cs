/*
 * Returns WorkhourItemCompact items for charts; the constructor creates an empty Items list so
 * readers never start from null.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class ChartItemsResult : BaseResult
    {
        public List<WorkhourItemCompact> Items { get; set; }

        public ChartItemsResult()
        {
            Items = new List<WorkhourItemCompact>();
        }
    }
    
    
}
