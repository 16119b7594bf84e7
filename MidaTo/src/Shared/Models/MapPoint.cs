/*
 * GPS position with time, height, accuracy, speed and battery status, identified by a Guid.
 * Equality needs the same Id and the same latitude and longitude, with missing values matching
 * only each other. The point counts as empty when a coordinate or the name is missing.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace MidaTo.Shared.Models
{
    public class MapPoint : IEquatable<MapPoint>
    {

        public MapPoint()
        {
            // Each new point gets a fresh Guid, so two separately built points are equal only if
            // Id is assigned afterwards.
            Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }

        public DateTime PositionDate { get; set; }

        [JsonProperty(PropertyName = "Latitude")]
        public double? Lat { get; set; }

        [JsonProperty(PropertyName = "Longitude")]
        public double? Lon { get; set; }
        public double Height { get; set; }
        public int Accuracy { get; set; }
        public double Speed { get; set; }
        public int BatteryStatus { get; set; }
        public string Name { get; set; }

        public bool Equals(MapPoint other)
        {
            if (other == null)
            {
                return false;
            }
            if (!this.Id.Equals(other.Id))
            {
                return false;
            }
            // Fails when exactly one latitude is missing, or when both are present and differ. Two
            // missing values pass.
            if ((this.Lat.HasValue && !other.Lat.HasValue) || (!this.Lat.HasValue && other.Lat.HasValue) ||
                (this.Lat.HasValue && other.Lat.HasValue && (!this.Lat.Equals(other.Lat))))
            {
                return false;
            }
            if ((this.Lon.HasValue && !other.Lon.HasValue) || (!this.Lon.HasValue && other.Lon.HasValue) ||
                (this.Lon.HasValue && other.Lon.HasValue && (!this.Lon.Equals(other.Lon))))
            {
                return false;
            }
            if (!this.Lon.Equals(other.Lon) || !this.Lat.Equals(other.Lat))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A point with both coordinates but no name still counts as empty.
        /// </summary>
        public bool IsEmptyPoint()
        {
            if (!Lat.HasValue || !Lon.HasValue)
            { return true; }

            if (string.IsNullOrEmpty(Name))
            { return true; }

            return false;
        }

        public override string ToString()
        {
            if (Lat.HasValue)
            {
                if (Lon.HasValue)
                {
                    // Uses the invariant culture so that the decimal point is always "."; for
                    // example, 59.9 and 10.7 give "59.9, 10.7".
                    return string.Format(CultureInfo.InvariantCulture, "{0}, {1}", Lat, Lon);
                }
            }
            // Without both coordinates it falls back to the type name.
            return base.ToString();
        }
    }
}
