/*
 * Geofence model that is read from server JSON through renamed properties and built from
 * GeofenceDTO when loaded from local storage. Radius receives the server's "GeofenceRadius" value
 * through RadiusProxy.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.Models
{
    public class Geofence : IEquatable<Geofence>
    {
        public Geofence()
        {
        }

        /// <summary>
        /// geofenceDTO must not be null; every stored field is copied across.
        /// </summary>
        public Geofence(GeofenceDTO geofenceDTO)
        {
            this.GeofenceId = geofenceDTO.GeofenceId;
            this.Type = geofenceDTO.Type;
            this.Lat = geofenceDTO.Lat;
            this.Lon = geofenceDTO.Lon;
            this.Name = geofenceDTO.Name;
            this.Radius = geofenceDTO.Radius;
            this.ParentId = geofenceDTO.ParentId;
            this.PositionDate = geofenceDTO.PositionDate;
        }

        [JsonProperty("LocationId")]
        public int GeofenceId { get; set; }
        public DateTime PositionDate { get; set; }
        [JsonProperty("Latitude")]
        public double Lat { get; set; }
        [JsonProperty("Longitude")]
        public double Lon { get; set; }
        public double Radius { get; set; }
        /// <summary>
        /// The setter only runs when "GeofenceRadius" is present in the JSON. An explicit null sets
        /// Radius to 150, and 80 sets it to 80.
        /// </summary>
        [JsonProperty("GeofenceRadius")]
        public double? RadiusProxy
        {
            get
            {
                return this.Radius;
            }
            set
            {
                this.Radius = value ?? 150;
            }
        }
        public int ParentId { get; set; }
        [JsonProperty("ParentName")]
        public string Name { get; set; }
        [JsonProperty("Context")]
        public TypeGeofence Type { get; set; }

        /// <summary>
        /// Compares Lon, Lat and GeofenceId exactly and ignores name, radius, type and parent. Two
        /// fences with the same id and coordinates but different radii are therefore equal.
        /// </summary>
        public bool Equals(Geofence other)
        {
            if(other == null)
            {
                return false;
            }
            return this.Lon.Equals(other.Lon) && this.Lat.Equals(other.Lat) && this.GeofenceId == other.GeofenceId;
        }
    }
}
