/*
 * Reacts to broadcasts aimed at this receiver: it always asks the system to close open system
 * dialogs, and when the "bundle" extra carries NOTIFICATION_TYPE 998 it stops geofence monitoring
 * and refreshes the shared view models.
 */
using global::Android.Content;
using global::Android.OS;

namespace MidaTo.Android {
    [BroadcastReceiver(Name = "no.midato.ActionBroadcastReceiver", Enabled = true, Exported = false)]
    public class ActionBroadcastReceiver : BroadcastReceiver {
        public override void OnReceive(Context context, Intent intent) {
            Intent it = new Intent(Intent.ActionCloseSystemDialogs);
            context.SendBroadcast(it);
            Bundle bundle = intent.GetBundleExtra("bundle");
            // A missing key reads as -1, so nothing is stopped.
            if (bundle != null && bundle.GetInt("NOTIFICATION_TYPE", -1) == 998) {
                StopGeofencing();
            }
        }

        private void StopGeofencing() {
            LocationManager.Instance.StopGeofenceMonitoring(true);
            Shared.Settings.Instance.RefreshViewModels();
        }
    }
}
