/*
 * Holds geocoding lookup components, which JSON supplies under the lowercase key results; Items
 * starts as an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Results.RoadRef
{
    public class GoogleGeoCodeResult : BaseResult
    {
        public GoogleGeoCodeResult()
        {
            Items = new List<GoogleAddressLookupComponent>();
        }

        [JsonProperty("results")]
        public List<GoogleAddressLookupComponent> Items { get; set; }
    }
}
