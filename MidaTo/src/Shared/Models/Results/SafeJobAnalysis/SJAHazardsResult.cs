/*
 * Returns SJA hazards, with Items created as an empty list by the constructor.
 */
using MidaTo.Shared.Models.SafeJobAnalysis;
using System.Collections.Generic;

namespace MidaTo.Shared.Models.Results.SafeJobAnalysis
{
    public class SJAHazardsResult : BaseResult
    {
        public SJAHazardsResult()
        {
            Items = new List<SJAHazard>();
        }
        public List<SJAHazard> Items { get; set; }
    }
}
