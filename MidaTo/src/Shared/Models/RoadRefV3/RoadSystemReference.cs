/*
 * Groups a reference's short form with its road system and stretch, as they are nested in a road
 * result's JSON. Road shows ShortForm as its display name, and Clone copies the short form and
 * clones each non-null nested object.
 */
using Newtonsoft.Json;
using System;

namespace MidaTo.Shared.Models.RoadRefV3
{
    public class RoadSystemReference : ICloneable
    {
        [JsonProperty("kortform")]
        public string ShortForm { get; set; }
        [JsonProperty("vegsystem")]
        public RoadSystem RoadSystem { get; set; }
        [JsonProperty("strekning")]
        public RoadStretching Stretching { get; set; }

        public object Clone()
        {
            var system = new RoadSystemReference();
            system.ShortForm = ShortForm;
            if (RoadSystem != null) system.RoadSystem = (RoadSystem)RoadSystem.Clone();
            if (Stretching != null) system.Stretching = (RoadStretching)Stretching.Clone();
            return system;
        }
    }
}
