/*
 * SQLite row keyed by a string Id, with Enabled stored as an int rather than a bool.
 */
using SQLite;
using System;

namespace MidaTo.Shared.Models.UserObject
{
    [Serializable]
    public class GeofenceSettings
    {
        [PrimaryKey]
        public string Id { get; set; }
        public int Enabled { get; set; }
    }
}
