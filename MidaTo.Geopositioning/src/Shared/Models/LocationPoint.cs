/*
 * The library's main location value. It converts to and from TransactionLPoint field by field, and
 * it can be copied with Clone.
 */
using System;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models
{
    public class LocationPoint : LocationBase, IEquatable<LocationPoint>
    {
        /// <summary>
        /// Copies every LocationBase field from the given point.
        /// </summary>
        public LocationPoint(TransactionLPoint point)
        {
            this.Lat = point.Lat;
            this.Lon = point.Lon;
            this.Accuracy = point.Accuracy;
            this.Height = point.Height;
            this.Speed = point.Speed;
            this.PositionDate = point.PositionDate;
            this.BatteryStatus = point.BatteryStatus;
            this.Name = point.Name;
            this.Bearing = point.Bearing;
        }

        public LocationPoint() : base() { }

        /// <summary>
        /// Uses exact double comparison of Lat and Lon only. Two fixes at the same spot but with
        /// different times or accuracies are equal.
        /// </summary>
        public bool Equals(LocationPoint other)
        {
            if(other == null)
            {
                return false;
            }
            return this.Lon.Equals(other.Lon) && this.Lat.Equals(other.Lat);
        }

        /// <summary>
        /// Builds a new LocationPoint with every base field copied; the result is typed as object,
        /// so callers must cast it.
        /// </summary>
        public object Clone()
        {
            return new LocationPoint 
            {
                Lat = this.Lat,
                Lon = this.Lon,
                Accuracy = this.Accuracy,
                Height = this.Height,
                Speed = this.Speed,
                PositionDate = this.PositionDate,
                BatteryStatus = this.BatteryStatus,
                Name = this.Name,
                Bearing = this.Bearing
            };
        }
    }
}
