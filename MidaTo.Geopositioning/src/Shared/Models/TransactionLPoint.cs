/*
 * A separate LocationBase subtype holding a copy of a LocationPoint's fields. LocationPoint has
 * the reverse constructor, so the two convert field by field.
 */
using SQLite;

namespace MidaTo.Shared.Models
{
    public class TransactionLPoint : LocationBase
    {
        public TransactionLPoint(LocationPoint point)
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

        /// <summary>
        /// Allows an instance to be created without a source point.
        /// </summary>
        public TransactionLPoint() : base() {}
    }
 
}
