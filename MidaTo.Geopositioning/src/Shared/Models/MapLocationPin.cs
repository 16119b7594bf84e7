/*
 * Map marker built from a LocationPoint's position, time and readings. It adds its own Id,
 * IsCompleted flag and Content text.
 */
namespace MidaTo.Shared.Models
{
    public class MapLocationPin : LocationBase
    {
        public MapLocationPin(LocationPoint point)
        {
            this.Lon = point.Lon;
            this.Lat = point.Lat;
            this.Name = point.Name;
            this.Accuracy = point.Accuracy;
            this.BatteryStatus = point.BatteryStatus;
            this.Bearing = point.Bearing;
            this.Speed = point.Speed;
            this.PositionDate = point.PositionDate; 
        }

        public int Id { get; set; }
        public bool IsCompleted { get; set; }
        public string Content { get; set; }
    }
}
