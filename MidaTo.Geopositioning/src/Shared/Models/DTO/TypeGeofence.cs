/*
 * Kind of geofence. It is read from the "Context" JSON field of Geofence and sent in
 * MonitoringInput; None is the zero default.
 */
namespace MidaTo.Shared.Models.DTO
{
    public enum TypeGeofence
    {
        None,
        Project,
        SubProject
    }
}
