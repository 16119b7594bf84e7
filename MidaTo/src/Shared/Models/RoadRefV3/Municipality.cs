/*
 * A municipality read from JSON. The lowercase "id", "navn", "nummer" and "fylke" keys map to Id,
 * Name, Number and County.
 */
namespace MidaTo.Shared.Models.RoadRefV3
{
    public class Municipality
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public int Id { get; set; }
        [Newtonsoft.Json.JsonProperty("navn")]
        public string Name { get; set; }
        [Newtonsoft.Json.JsonProperty("nummer")]
        public int Number { get; set; }
        [Newtonsoft.Json.JsonProperty("fylke")]
        public int County { get; set; }
    }
}
