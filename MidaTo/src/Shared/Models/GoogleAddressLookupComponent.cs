/*
 * Wraps a geocoding result's address_components array.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MidaTo.Shared.Models
{
    public class GoogleAddressLookupComponent
    {
        public GoogleAddressLookupComponent()
        {
            // Starts with an empty list, so Items is not null when the JSON lacks the key.
            Items = new List<GoogleAddreesComponent>();
        }

        [JsonProperty("address_components")]
        public List<GoogleAddreesComponent> Items { get; set; }


    }
}
