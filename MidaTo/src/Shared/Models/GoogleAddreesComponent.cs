/*
 * One address component from a Google geocoding response: long and short names plus its type tags.
 * The constants are the tag values used to pick out the route and street number.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models
{
    public class GoogleAddreesComponent
    {

        public GoogleAddreesComponent()
        {
        }

        [JsonProperty("long_name")]
        public string LongName { get; set; }

        [JsonProperty("short_name")]
        public string ShortName { get; set; }

        [JsonProperty("types")]
        public string[] GeocodeItemTypes { get; set; }

        public const string RouteComponent = "route";
        public const string StreetNumberComponent = "street_number";

    }
}
