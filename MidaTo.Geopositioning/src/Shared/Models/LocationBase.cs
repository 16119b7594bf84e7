/*
 * Fields shared by every recorded location type: position, height, accuracy, speed, battery, name,
 * bearing and time. Lat and Lon are read and written as "Latitude" and "Longitude" in JSON. The
 * SQLite Unique attribute on PositionDate allows one row per timestamp in a table of a derived
 * type.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace MidaTo.Shared.Models
{
    public abstract class LocationBase
    {
        [Unique]
        public DateTime PositionDate { get; set; }
        [JsonProperty("Latitude")]
        public double Lat { get; set; }
        [JsonProperty("Longitude")]
        public double Lon { get; set; }
        public double Height { get; set; }
        public int Accuracy { get; set; }
        public double Speed { get; set; }
        public int BatteryStatus { get; set; }
        public string Name { get; set; }
        public float Bearing { get; set; }

        protected LocationBase() { }
    }

}
