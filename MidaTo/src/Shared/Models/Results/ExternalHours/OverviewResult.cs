/*
 * Returns WHItem entries for the external-hours overview, with Items initialized to an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.ExternalHours;

namespace MidaTo.Shared.Models.Results.ExternalHours
{
    public class OverviewResult : BaseResult
    {
        public OverviewResult()
        {
            Items = new List<WHItem>();
        }
        public List<WHItem> Items { get; set; }
    }
}
