/*
 * Process-wide receiver for location service state changes. When geofencing is selected, location
 * is off and the app is in the foreground, it asks LocationManager to show its location dialog
 * once, then passes the current enabled state to any LocationServiceStateChanged subscriber.
 */
using System;

using global::Android.Content;

using MidaTo.Android.Managers;

namespace MidaTo.Android {
    public class LocationServiceStateReceiver : BroadcastReceiver {
        private static readonly object syncRoot = new Object();
        private static LocationServiceStateReceiver instance;

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner one stops two threads from both creating it.
        /// </summary>
        public static LocationServiceStateReceiver Instance {
            get {
                if (instance == null) {
                    lock (syncRoot) {
                        if (instance == null) {
                            instance = new LocationServiceStateReceiver();
                        }
                    }
                }
                return instance;
            }
        }

        public Action<bool> LocationServiceStateChanged;
        /// <summary>
        /// This class only ever sets it to true, which keeps the dialog from being requested again
        /// on later broadcasts.
        /// </summary>
        internal bool RequestSent;

        private LocationServiceStateReceiver() { }

        public override void OnReceive(Context context, Intent intent) {
            bool geofenceSelected = Shared.GeopositioningSettings.Instance.LocationManagerMode == Shared.Enums.LocationManagerState.GeofencingMode
                || Shared.GeopositioningSettings.Instance.LocationManagerMode == Shared.Enums.LocationManagerState.All;
            if (!RequestSent && geofenceSelected && !LocationManager.Instance.IsEnabled && AppStateManager.GetAppState(global::Android.App.Application.Context, global::Android.App.Application.Context.PackageName) == global::Android.App.Importance.Foreground) {
                RequestSent = true;
                System.Threading.Tasks.Task.Run(async () => await LocationManager.Instance.RequestLocationDialog());
            }
            if (LocationServiceStateChanged != null) {
                LocationServiceStateChanged?.Invoke(LocationManager.Instance.IsEnabled);
            }
        }
    }
}
