/*
 * Maps a Geofence to a SQLite row. The constructor copies each field and derives GeofenceId from
 * Lat, Lon and ParentId, while the database assigns Id on insert. Equality goes by position and
 * GeofenceId, not by Id.
 */
using System;
using SQLite;

namespace MidaTo.Shared.Models.DTO
{
    public class GeofenceDTO : IEquatable<GeofenceDTO>
    {
        public GeofenceDTO()
        {
        }

        /// <summary>
        /// GeofenceId is derived from Lat, Lon and ParentId, so the server's LocationId is dropped.
        /// The id is computed deterministically, so it stays the same from one app run to the next.
        /// </summary>
        public GeofenceDTO(Geofence geofence)
        {
            this.Type = geofence.Type;
            this.Lat = geofence.Lat;
            this.Lon = geofence.Lon;
            this.Radius = geofence.Radius;
            this.Name = geofence.Name;
            this.ParentId = geofence.ParentId;
            this.PositionDate = geofence.PositionDate;
            // GenerateId
            unchecked
            {
                // Each double's 64 bits are folded to 32 by XORing the high half into the low half
                // before truncation, and unchecked lets the multiplications wrap instead of
                // throwing. With Lat and Lon both 0.0 (all bits zero) and ParentId 5: 17*31 = 527,
                // 527*31 = 16337, plus 5 gives 16342.
                long latBits = BitConverter.DoubleToInt64Bits(Lat);
                long lonBits = BitConverter.DoubleToInt64Bits(Lon);
                int hash = 17;
                hash = hash * 31 + (int)(latBits ^ (latBits >> 32));
                hash = hash * 31 + (int)(lonBits ^ (lonBits >> 32));
                hash = hash * 31 + ParentId;
                this.GeofenceId = hash;
            }
        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int GeofenceId { get; set; }
        public DateTime PositionDate { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double Radius { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public TypeGeofence Type { get; set; }

        public bool Equals(GeofenceDTO other)
        {
            if (other == null)
            {
                return false;
            }
            // Radius, Name, Type, PositionDate and Id are not compared, so two rows for the same
            // spot with different radii count as equal; ParentId counts only through GeofenceId.
            return this.Lon.Equals(other.Lon) && this.Lat.Equals(other.Lat) && this.GeofenceId == other.GeofenceId;
        }
    }
}
