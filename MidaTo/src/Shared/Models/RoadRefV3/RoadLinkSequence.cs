/*
 * Holds a road link sequence's id, relative position and short form from JSON; Clone returns a
 * property-by-property copy, which Road.Clone uses.
 */
using Newtonsoft.Json;
using System;

namespace MidaTo.Shared.Models.RoadRefV3
{
    public class RoadLinkSequence : ICloneable
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("posisjon")]
        public double RelativePosition { get; set; }
        [JsonProperty("kortform")]
        public string Shorform { get; set; }

        public object Clone()
        {
            return new RoadLinkSequence { Id = Id, RelativePosition = RelativePosition, Shorform = Shorform };
        }
    }
}
