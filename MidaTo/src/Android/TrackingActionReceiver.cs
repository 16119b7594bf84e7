/*
 * Reacts to broadcasts aimed at this receiver: it always asks the system to close open system
 * dialogs, and when the "bundle" extra carries NOTIFICATION_TYPE 993 it stops location tracking.
 */
using global::Android.Content;
using global::Android.OS;

namespace MidaTo.Android {
    [BroadcastReceiver(Name = "no.midato.TrackingActionReceiver", Enabled = true, Exported = false)]
    public class TrackingActionReceiver : BroadcastReceiver {
        public override void OnReceive(Context context, Intent intent) {
            Intent it = new Intent(Intent.ActionCloseSystemDialogs);
            context.SendBroadcast(it);
            Bundle bundle = intent.GetBundleExtra("bundle");
            if (bundle != null && bundle.GetInt("NOTIFICATION_TYPE", -1) == 993) {
                StopTracking();
            }
        }

        private void StopTracking() {
            // The returned task is not awaited, so view models refresh without waiting for
            // tracking to stop.
            LocationManager.Instance.StopTracking().ConfigureAwait(false);
            Shared.Settings.Instance.RefreshViewModels();
        }
    }
}
