/*
 * Holds the stretch part of a road system reference as read from JSON: id, version, stretch and
 * sub-stretch numbers, arm flag, separate-runs and user-group text, metre value and direction.
 * Clone copies every property into a new instance, and since all of them are value types or
 * immutable strings, the copy shares nothing mutable with the source.
 */
using Newtonsoft.Json;
using System;

namespace MidaTo.Shared.Models.RoadRefV3
{
    public class RoadStretching : ICloneable
    {
        [JsonProperty("id")] public int Id { get; set; }
        [JsonProperty("versjon")] public int Version { get; set; }
        [JsonProperty("strekning")] public int Stretching { get; set; }
        [JsonProperty("delstrekning")] public int RouteSegments { get; set; }
        [JsonProperty("arm")] public bool IsArm { get; set; }
        [JsonProperty("adskilte_løp")] public string SeperateRuns { get; set; }
        [JsonProperty("trafikantgruppe")] public string UserGroup { get; set; }
        [JsonProperty("meter")] public double Meter { get; set; }
        [JsonProperty("retning")] public string Direction { get; set; }

        public object Clone()
        {
            return new RoadStretching
            {
                Id = Id,
                Version = Version,
                Stretching = Stretching,
                RouteSegments = RouteSegments,
                IsArm = IsArm,
                SeperateRuns = SeperateRuns,
                UserGroup = UserGroup,
                Meter = Meter,
                Direction = Direction
            };
        }
    }
}
