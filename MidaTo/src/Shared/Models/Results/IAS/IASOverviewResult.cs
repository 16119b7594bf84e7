/*
 * Returns observation suggestions; the constructor gives Items an empty list so it is non-null
 * until reassigned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MidaTo.Shared.Models.IAS;

namespace MidaTo.Shared.Models.Results.IAS
{
    public class IASOverviewResult: BaseResult
    {
        public IASOverviewResult()
        {
            Items = new List<ObservationSuggestion>();
        }

        public List<ObservationSuggestion> Items { get; set; }
    }
}
