/*
 * Holds a county read from JSON, mapping the keys id, navn and nummer onto Id, Name and Number.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.RoadRefV3
{
    public class County
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("navn")]
        public string Name { get; set; }
        [JsonProperty("nummer")]
        public int Number { get; set; }
    }
}
