/*
 * Kinds of action that can be held pending, such as camera, gallery, location or signature, with
 * None meaning no action.
 */
namespace MidaTo.Android.Enums
{
    public enum PendingAction
    {
        None,
        UpdateMapWithCurrentPosition,
        RoadReference,
        Camera,
        Gallery,
        Location,
        ToggleLocationSettings,
        WorkRoutClick,
        Signature,
        Geofencing,
        GeofencingStartApp,
        ShowDebugMap
    }
}
