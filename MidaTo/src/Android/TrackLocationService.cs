/*
 * Runs location tracking as a foreground service. On creation it makes its binder and promotes
 * itself to the foreground with an ongoing notification, and it is marked sticky so the system
 * restarts it after stopping it. The notification opens MainPage when tapped and offers one action
 * that broadcasts to TrackingActionReceiver; both intents carry a bundle with a NOTIFICATION_TYPE
 * value. Bound clients receive a binder that hands back the service instance.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using AndroidX.Core.App;

namespace MidaTo.Android
{
    [Service(ForegroundServiceType = global::Android.Content.PM.ForegroundService.Location)]
    public class TrackLocationService : Service
    {
        TrackingLocationServiceBinder binder;

        public override void OnCreate()
        {
            base.OnCreate();
            binder = new TrackingLocationServiceBinder(this);
            // Promoting in OnCreate puts the foreground notification up before any start command
            // or bind is handled.
            StartForegroundService();
        }

        public override void OnDestroy()
        {
            StopForeground(true);
            base.OnDestroy();
        }

        void StartForegroundService() {
            var intent = new Intent(this, typeof(MainPage));
            // CancelCurrent replaces any existing matching pending intent, so the extras are the
            // ones built here.
            var pendingIntentFlags = PendingIntentFlags.CancelCurrent;
            var baseBundle = new Bundle();
            baseBundle.PutInt("NOTIFICATION_TYPE", 993);
            intent.PutExtra("bundle", baseBundle);
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, pendingIntentFlags);

            var deleteIntent = new Intent(this, typeof(TrackingActionReceiver));
            var baseBundleDelete = new Bundle();
            baseBundleDelete.PutInt("NOTIFICATION_TYPE", 993);
            deleteIntent.PutExtra("bundle", baseBundleDelete);
            // OneShot lets the action's broadcast be sent only once.
            var piDelete = PendingIntent.GetBroadcast(this, 11, deleteIntent, PendingIntentFlags.OneShot);

            var content = LocalizationManager.Translate("WorkrouteTrackingMessage");
            var notification = new NotificationCompat.Builder(this, "TRACK_LOCATION_CH_ID")
                .SetContentIntent(pendingIntent)
                .SetContentTitle(LocalizationManager.Translate("TrackLocationChannelName"))
                .SetContentText(content)
                .SetSmallIcon(Resource.Drawable.ic_pulling_white_24)
                .SetGroup("TRACK_LOCATION_CH_ID")
                .SetStyle(new NotificationCompat.BigTextStyle().BigText(content))
                .SetAutoCancel(false)
                .SetOngoing(true)
                .AddAction(Resource.Drawable.infidelity, LocalizationManager.Translate("GeoServiceActionTitle"), piDelete)
                .Build();

            // Android rejects 0 as a foreground notification id; StopForeground(true) in OnDestroy
            // removes this notification.
            StartForeground(2, notification);
        }
        public override IBinder OnBind(Intent intent)
        {
            return binder;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Sticky asks the system to recreate the service after killing it, possibly with a
            // null intent, which this method ignores.
            return StartCommandResult.Sticky;
        }
    }

    public class TrackingLocationServiceBinder : Binder
    {
        TrackLocationService _trackLocationService;

        public TrackingLocationServiceBinder(TrackLocationService pullLocationService)
        {
            _trackLocationService = pullLocationService;
        }

        /// <summary>
        /// Lets a bound client in the same process call the running service directly.
        /// </summary>
        public TrackLocationService GetService()
        {
            return _trackLocationService;
        }
    }
}
