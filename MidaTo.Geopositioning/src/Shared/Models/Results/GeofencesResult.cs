/*
 * Result of a geofence download; Geofences stays null unless the status is 200.
 */
namespace MidaTo.Shared.Models.Results
{
    using System.Collections.Generic;
    public class GeofencesResult : BaseResult
    {
        public List<Geofence> Geofences { get; set; }
    }
}
