/*
 * Foreground service that receives the device location from the fused location provider about once
 * a minute and passes each fix to a handler set by a bound client. OnCreate builds and connects
 * the API client, creates the binder and shows the ongoing notification. Location updates are
 * requested only in OnConnected, and only when CheckPermission allows. Bound clients reach the
 * service through PullLocationServiceBinder and register their callback with
 * SetOnLocationUpdateHandler. OnDestroy removes updates when it may, disconnects the client and
 * drops the foreground notification.
 */
using Android;
using global::Android.App;
using global::Android.App.Job;
using global::Android.Content;
using global::Android.Gms.Common;
using global::Android.Gms.Common.Apis;
using global::Android.Gms.Location;
using global::Android.Locations;
using global::Android.OS;
using AndroidX.Core.App;
using MidaTo.Android.Managers;
using System;
using System.Threading.Tasks;
using static global::Android.Gms.Common.Apis.GoogleApiClient;
using Location = global::Android.Locations.Location;
using Object = Java.Lang.Object;

namespace MidaTo.Android
{
    [Service(ForegroundServiceType = global::Android.Content.PM.ForegroundService.Location)]
    public class PullLocationService : Service, IOnConnectionFailedListener, global::Android.Gms.Location.ILocationListener, IConnectionCallbacks
    {
        /// <summary>
        /// Stays null until a client sets it, so fixes that arrive earlier are dropped.
        /// </summary>
        private LocationUpdate onLocationUpdate;
        private GoogleApiClient googleApiClient;
        private int UpdateInterval;
        private PullLocationServiceBinder binder;

        public override void OnCreate()
        {
            base.OnCreate();
            CreateApiClient();
            binder = new PullLocationServiceBinder(this);

            StartForegroundService();
        }

        public override void OnDestroy()
        {
            bool allow = false;

            CheckPermission(ref allow);

            if (allow)
            {
                // Updates are removed only while connected; the client is disconnected afterwards
                // in every case.
                if (googleApiClient.IsConnected)
                {
                    LocationServices.FusedLocationApi.RemoveLocationUpdates(googleApiClient, this);
                }
            }

            googleApiClient.Disconnect();

            StopForeground(true);

            base.OnDestroy();
        }

        /// <summary>
        /// When MMOrHigher is true, allows only if both location and background location are
        /// granted; otherwise it always allows. The incoming value of the ref argument is
        /// overwritten, so it does not matter.
        /// </summary>
        private static void CheckPermission(ref bool allow)
        {
            allow = false;

            if (PermissionManager.Instance.MMOrHigher)
            {
                if (PermissionManager.Instance.LocationAllowed)
                {
                    if (PermissionManager.Instance.BackgroundLocationAllowed)
                    {
                        allow = true;
                    }
                }
            }
            else
            {
                allow = true;
            }
        }

        private void StartForegroundService()
        {
            // Tapping the notification opens MainPage with notification type 997. CancelCurrent
            // replaces any earlier pending intent with request code 0.
            var intent = new Intent(this, typeof(MainPage));
            var flags = PendingIntentFlags.CancelCurrent;
            var bundle = new Bundle();
            bundle.PutInt("NOTIFICATION_TYPE", 997);

            intent.PutExtra("bundle", bundle);

            var pIntent = PendingIntent.GetActivity(this, 0, intent, flags);

            // The action button sends type 998 to ActionBroadcastReceiver through a one-shot
            // broadcast with request code 10.
            var actionIntent = new Intent(this, typeof(ActionBroadcastReceiver));
            var actionBundle = new Bundle();
            actionBundle.PutInt("NOTIFICATION_TYPE", 998);

            actionIntent.PutExtra("bundle", actionBundle);

            var actionPendingIntent = PendingIntent.GetBroadcast(this, 10, actionIntent, PendingIntentFlags.OneShot);

            var text = LocalizationManager.Translate("GeofenceTrackingMessage");

            var notification = new NotificationCompat.Builder(this, "gSChannelId")
                .SetContentIntent(pIntent)
                .SetContentTitle(LocalizationManager.Translate("GeofenceTrackingTitle"))
                .SetContentText(text)
                .SetSmallIcon(Resource.Drawable.ic_stat_onesignal_default)
                .SetGroup("gSChannelId")
                .SetStyle(new NotificationCompat.BigTextStyle().BigText(text))
                .SetAutoCancel(false)
                .SetOngoing(true)
                .AddAction(Resource.Drawable.nav_exit, LocalizationManager.Translate("GeoServiceActionTitle"), actionPendingIntent)
                .Build();

            // Id 1 identifies the foreground notification, which is ongoing and not
            // auto-cancelled.
            StartForeground(1, notification);
        }

        public override IBinder OnBind(Intent intent)
        {
            return binder;
        }

        public void SetOnLocationUpdateHandler(LocationUpdate onLocationUpdate)
        {
            this.onLocationUpdate = onLocationUpdate;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Sticky asks the system to recreate the service after it is killed.
            return StartCommandResult.Sticky;
        }

        public void OnLocationChanged(Location location)
        {
            onLocationUpdate?.Invoke(location);
        }

        private void CreateApiClient()
        {
            var builder = new GoogleApiClient.Builder(global::Android.App.Application.Context);
            builder.AddApi(LocationServices.API);
            builder.AddConnectionCallbacks(this);
            builder.AddOnConnectionFailedListener(this);
            googleApiClient = builder.Build();
            googleApiClient.Connect();
            // Set after Connect is called, but read only in RequestLocationUpdates, which runs
            // from the OnConnected callback.
            UpdateInterval = 60000;
        }

        private async Task RequestLocationUpdates()
        {
            // Interval and fastest interval are both 60000 ms at high-accuracy priority, so fixes
            // arrive at most once a minute.
            var locationRequest = new LocationRequest();
            locationRequest.SetFastestInterval(UpdateInterval);
            locationRequest.SetInterval(UpdateInterval);
            locationRequest.SetPriority(LocationRequest.PriorityHighAccuracy);

            await LocationServices.FusedLocationApi.RequestLocationUpdates(googleApiClient, locationRequest, this);
        }

        /// <summary>
        /// Declared async void to match the callback signature, so no caller observes an exception
        /// from the request.
        /// </summary>
        public async void OnConnected(Bundle connectionHint)
        {
            bool allow = false;

            CheckPermission(ref allow);

            if (allow)
            {
                await RequestLocationUpdates();
            }
        }

        public void OnConnectionSuspended(int cause)
        {
        }

        public void OnConnectionFailed(ConnectionResult result)
        {
            bool allow = false;

            CheckPermission(ref allow);

            if (allow && googleApiClient.IsConnected)
            {
                // Runs only if the client is connected, with only the foreground state
                // dropped and the service left running.
                LocationServices.FusedLocationApi.RemoveLocationUpdates(googleApiClient, this);
            }

            StopForeground(true);
        }

        public delegate void LocationUpdate(global::Android.Locations.Location location);
    }

    /// <summary>
    /// Returned from OnBind so that a bound client in the same process can reach the service
    /// object.
    /// </summary>
    public class PullLocationServiceBinder : Binder
    {
        private PullLocationService _pullLocationService;

        public PullLocationServiceBinder(PullLocationService pullLocationService)
        {
            _pullLocationService = pullLocationService;
        }

        public PullLocationService GetService()
        {
            return _pullLocationService;
        }
    }
}
