/*
 * Represents one road match from a road-reference JSON result: its system reference, link
 * sequence, geometry, distance and municipality, plus screen state such as pinned, selected and
 * attachment point. DisplayName uses the reference's short form and falls back to localized text
 * from ViewModelBase.StringService when no system reference is present. Equality looks only at the
 * road system's Category, Phaze and Number, joined into one string and compared ignoring case, so
 * two hits on different stretches of the same road count as equal. Clone deep-copies the nested
 * JSON parts but not the auto-selected flag or the screen state.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.RoadRefV3
{
    public class Road : IEquatable<Road>, ICloneable
    {
        /// <summary>
        /// Set only through the constructor; it decides which placeholder DisplayName shows when
        /// RoadSystemReference is null.
        /// </summary>
        private readonly bool autoSelected;

        public Road()
        {
        }

        public Road(bool autoSelected)
        {
            this.autoSelected = autoSelected;
        }

        public bool AutoSelected => autoSelected;

        public string DisplayName
        {
            get
            {
                if (RoadSystemReference == null)
                {
                    if (autoSelected) return ViewModelBase.StringService.AutomaticallySelected;
                    return ViewModelBase.StringService.RoadReferenceNotAvailable;
                }

                return RoadSystemReference.ShortForm;
            }
        }

        /// <summary>
        /// Concatenates Category, Phaze and Number with no separator, e.g. Category "E", Phaze "V"
        /// and Number 6 give "EV6"; it is empty when either reference level is missing.
        /// </summary>
        public string EqualityMember
        {
            get
            {
                if (RoadSystemReference?.RoadSystem != null)
                    return RoadSystemReference.RoadSystem.Category + RoadSystemReference.RoadSystem.Phaze +
                           RoadSystemReference.RoadSystem.Number;
                return string.Empty;
            }
        }

        [JsonProperty("vegsystemreferanse")]
        public RoadSystemReference RoadSystemReference { get; set; }

        [JsonProperty("veglenkesekvens")]
        public RoadLinkSequence RoadLinkSequence { get; set; }

        [JsonProperty("geometri")]
        public Geometry Geometry { get; set; }

        [JsonProperty("avstand")]
        public double Distance { get; set; }

        [JsonProperty("kommune")]
        public int Municipality { get; set; }

        /// <summary>
        /// Copies Distance and Municipality and clones each non-null nested part; the parameterless
        /// constructor leaves autoSelected false, and IsPinned, IsSelected and AttachmentPoint stay
        /// at their defaults.
        /// </summary>
        public object Clone()
        {
            var road = new Road();
            road.Distance = Distance;
            road.Municipality = Municipality;
            if (RoadSystemReference != null) road.RoadSystemReference = (RoadSystemReference)RoadSystemReference.Clone();
            if (RoadLinkSequence != null) road.RoadLinkSequence = (RoadLinkSequence)RoadLinkSequence.Clone();
            if (Geometry != null) road.Geometry = (Geometry)Geometry.Clone();
            return road;
        }

        /// <summary>
        /// A road with a road system never equals one without one. Otherwise the EqualityMember
        /// strings are compared ignoring case, so two roads that both lack a road system are equal.
        /// </summary>
        public bool Equals(Road other)
        {
            if (other == null) return false;
            if (other.RoadSystemReference?.RoadSystem != null && RoadSystemReference?.RoadSystem == null) return false;
            if (other.RoadSystemReference?.RoadSystem == null && RoadSystemReference?.RoadSystem != null) return false;
            return EqualityMember.Equals(other.EqualityMember, StringComparison.InvariantCultureIgnoreCase);
        }

        public bool IsPinned { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// Only code in the same assembly can set this.
        /// </summary>
        public LocationPoint AttachmentPoint { get; internal set; }
    }
}
