/*
 * Returns SJAnalysis items for an overview; Items starts as an empty list rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Shared.Models.Results.SafeJobAnalysis
{
    public class SJAOverviewResult : BaseResult
    {
        public SJAOverviewResult()
        {
            Items = new List<SJAnalysis>();
        }

        public List<SJAnalysis> Items { get; set; }
    }
}
