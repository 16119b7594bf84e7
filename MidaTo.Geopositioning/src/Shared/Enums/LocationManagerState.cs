/*
 * Modes of a location manager, stored as an int by GeopositioningSettings. None (-1) is what a
 * missing setting reads as. All equals 1 + 2 numerically, but the enum has no Flags attribute.
 */
namespace MidaTo.Shared.Enums
{
    public enum LocationManagerState
    {
        None = -1,
        TrackingMode = 1,
        GeofencingMode = 2,
        All = 3,
        InAppTrackingMode = 4
    }
}
