/*
 * Holds a road system's id, version, category, Phaze and number from JSON. Road.EqualityMember
 * joins Category, Phaze and Number to decide road equality, and Clone copies all five properties.
 */
using Newtonsoft.Json;
using System;

namespace MidaTo.Shared.Models.RoadRefV3
{
    public class RoadSystem : ICloneable
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("versjon")]
        public int Version { get; set; }
        [JsonProperty("vegkategori")]
        public string Category { get; set; }
        [JsonProperty("fase")]
        public string Phaze { get; set; }
        [JsonProperty("nummer")]
        public int Number { get; set; }

        public object Clone()
        {
            return new RoadSystem { Id = Id, Version = Version, Category = Category, Phaze = Phaze, Number = Number };
        }
    }
}
