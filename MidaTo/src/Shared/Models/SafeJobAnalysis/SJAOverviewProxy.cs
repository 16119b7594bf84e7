/*
 * Wraps one page of analyses with a total count under the JSON keys "data" and "total"; Data
 * starts as an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public class SJAOverviewProxy
    {
        public SJAOverviewProxy()
        {
            Data = new List<SJAnalysis>();
        }

        [JsonProperty("data")]
        public List<SJAnalysis> Data { get; set; }
         
        [JsonProperty("total")]
        public int Total { get; set; }
    }
}
