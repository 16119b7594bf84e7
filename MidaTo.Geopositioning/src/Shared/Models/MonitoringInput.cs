/*
 * Request data for the monitoring calls in GeoDataManager. ParentId and Type identify the target,
 * and State carries a state, which CheckState overwrites with the server's value.
 */
namespace MidaTo.Shared.Models
{
    using MidaTo.Shared.Models.DTO;

    public class MonitoringInput
    {
        public bool State { get; set; }
        public int ParentId { get; set; }
        public TypeGeofence Type { get; set; }
    }
}
