/*
 * After the device boots, restarts geofence monitoring when the geopositioning settings use
 * geofencing or all modes. Monitoring starts only if the location manager is enabled and, where
 * MMOrHigher holds, both location and background location permissions are granted.
 */
using global::Android.App;
using global::Android.Content;
using MidaTo.Android.Constants;
using MidaTo.Android.Managers;
using MidaTo.Android.Services;
using MidaTo.Shared;
using MidaTo.Shared.Enums;

namespace MidaTo.Android.BroadcastReceivers
{
    [BroadcastReceiverAttribute(Name = "no.midato.BootReceiver", Enabled = true, Exported = false)]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    public class BootReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (GeopositioningSettings.Instance.LocationManagerMode == LocationManagerState.GeofencingMode || GeopositioningSettings.Instance.LocationManagerMode == LocationManagerState.All)
            {
                var allow = LocationManager.Instance.IsEnabled;

                // When MMOrHigher is false, permissions are not checked and only the enabled flag
                // decides.
                if (PermissionManager.Instance.MMOrHigher)
                {
                    allow = allow && PermissionManager.Instance.LocationAllowed && PermissionManager.Instance.BackgroundLocationAllowed;
                }

                if (allow)
                {
                    LocationManager.Instance.StartGeofenceMonitoring();
                }
            }
        }
    }
}
