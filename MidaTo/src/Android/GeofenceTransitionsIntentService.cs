/*
 * Handles geofence enter and exit events delivered to an intent service and decides whether to
 * notify the user about the project or subproject behind the triggered fences. Triggered fences
 * are resolved to stored models and reduced to one per parent and type. A notification goes out
 * only when the user's current location is outside every other stored fence of that parent.
 * NotifyGeofence checks the parent's state through GeoDataManager and then posts or cancels a
 * notification tagged with the parent id. The fence with request id "-1" causes all stored fences
 * to be reloaded and re-registered on exit.
 */
using Android;
using global::Android.App;
using global::Android.Content;
using global::Android.Gms.Location;
using global::Android.Gms.Tasks;
using global::Android.Graphics;
using global::Android.Locations;
using global::Android.OS;
using global::Android.Text;
using global::Android.Text.Style;
using AndroidX.Core.App;
using MidaTo.Geopositioning.Managers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using Geofence = global::Android.Gms.Location.Geofence;

namespace MidaTo.Android
{
    [Service(Exported = true, Name = "no.midato.GeofenceTransitionsIntentService", Permission = global::Android.Manifest.Permission.BindJobService)]
    public class GeofenceTransitionsIntentService : IntentService, global::Android.Gms.Tasks.IOnSuccessListener
    {
        private static int JOB_ID = 1000;
        public const int WAKE_UP_ACQUIRE = 10000;
        public const string MIDATO_WAKE_UP = "MidaToWakeUp";
        public const string ITEM_ID = "ITEM_ID";
        public const string ITEM_TYPE = "ITEM_TYPE";
        public const string PARENT_ID = "PARENT_ID";

        private static Context appContext;
        private GeofencingClient client;

        public GeofenceTransitionsIntentService()
        {
        }

        /// <summary>
        /// Blocks the service's worker thread until the async handling finishes, so exceptions
        /// surface through GetResult.
        /// </summary>
        protected override void OnHandleIntent(Intent intent)
        {
            HandleIntentAsync(intent).GetAwaiter().GetResult();
        }

        private async System.Threading.Tasks.Task HandleIntentAsync(Intent intent)
        {
            var geofencingEvent = GeofencingEvent.FromIntent(intent);
            var isError = geofencingEvent.HasError;
            int geofenceTransition = geofencingEvent.GeofenceTransition;

            // Other transition types, such as dwell, fall through and nothing happens.
            if (geofenceTransition == Geofence.GeofenceTransitionEnter || geofenceTransition == Geofence.GeofenceTransitionExit)
            {
                var isIn = geofenceTransition == Geofence.GeofenceTransitionEnter ? true : false;
                var geofences = geofencingEvent.TriggeringGeofences;
                List<Shared.Models.Geofence> geofenceList = new List<Shared.Models.Geofence>();
                foreach (var geofenceModel in geofences)
                {
                    // The "-1" fence never produces a notification. On exit, the stored fences are
                    // fetched again and registered with LocationManager; on enter it is simply
                    // skipped.
                    if (geofenceModel.RequestId.Equals("-1"))
                    {
                        if (geofenceTransition == Geofence.GeofenceTransitionExit)
                        {
                            var geofencesResult = await GeoDataManager.Instance.GetStoredGeofencesAsync();
                            if (geofencesResult.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                await LocationManager.Instance.RegisterFenceForMonitoring(geofencesResult.Geofences);
                            }
                        }
                        continue;
                    }
                    // Any other request id must be numeric, because Convert.ToInt32 throws on
                    // other text.
                    int geofenceId = Convert.ToInt32(geofenceModel.RequestId);
                    Shared.Models.Geofence geofence = GeoDataManager.Instance.GetGeofenceByGeofenceId(geofenceId);
                    // A null lookup or a fence with id -1 is not added to the list.
                    if (geofence != null && geofence.GeofenceId != -1)
                    {
                        geofenceList.Add(geofence);
                    }
                }

                // Group the fences by parent and return the first occurrence. 
                // This is to avoid the possibility of having the same project or subproject in the list alot of times.
                var notifyingGeofences = geofenceList.GroupBy(g => new
                {
                    id = g.ParentId,
                    fenceType = g.Type
                }).Select(g => g.First());

                // For each remaining region, the current location is fetched again and compared
                // with the parent's other stored fences.
                foreach (var region in notifyingGeofences)
                {
                    IEnumerable<GeofenceDTO> storedFences = GeoDataManager.Instance.GetGeofencesByParent(region.ParentId);

                    var location = await LocationManager.Instance.GetLocationAsync();

                    LocationPoint userLocationPoint = new LocationPoint
                    {
                        Lat = location.Latitude,
                        Lon = location.Longitude
                    };

                    bool hasMoreRespectiveFencesForParent = false;

                    // Loop through the whole list except main parent geofence (Project or SubProject)
                    foreach (Shared.Models.DTO.GeofenceDTO geofence in storedFences)
                    {
                        // A fence holds the user when the distance to its centre is below its
                        // radius. With radius 100, a distance of 80 suppresses the notification
                        // and a distance of 120 does not.
                        if (geofence.GeofenceId != region.GeofenceId)
                        {
                            // If true, one or more areas are still active, so no notifications should be sent
                            LocationPoint geofenceLocation = new LocationPoint
                            {
                                Lat = geofence.Lat,
                                Lon = geofence.Lon
                            };

                            if (LocationManager.Instance.DistanceBetweenPoint(geofenceLocation, userLocationPoint) < geofence.Radius)
                            {
                                hasMoreRespectiveFencesForParent = true;
                                break;
                            }
                        }
                    }

                    if (!hasMoreRespectiveFencesForParent)
                    {
                        await NotifyGeofence(region, isIn, geofenceTransition);
                    }
                }
            }
        }

        /// <summary>
        /// The monitoring input carries only the parent id and type. After CheckState, State is
        /// read from that same input object. It counts as a transition when it disagrees with the
        /// event: State true on exit, or State false on enter. Otherwise any notification already
        /// shown for this parent is cancelled.
        /// </summary>
        private async System.Threading.Tasks.Task NotifyGeofence(Shared.Models.Geofence region, bool isIn, int geofenceTransition)
        {
            MonitoringInput monitoredInput = ToMonitoringInput(region);
            Shared.Models.Results.CheckStateResult result = await GeoDataManager.Instance.CheckState(monitoredInput);

            result.MonitoredObject = monitoredInput;
            result.StatusCode = System.Net.HttpStatusCode.OK;

            if (result.StatusCode == System.Net.HttpStatusCode.OK && result.MonitoredObject != null)
            {
                var stateEqualsTransition = result.MonitoredObject.State;

                var transitionIn = stateEqualsTransition && !isIn;
                var transitionOut = !stateEqualsTransition && isIn;

                if (transitionIn || transitionOut)
                {
                    SendNotification(region, geofenceTransition);
                }
                else
                {
                    NotificationManager notificationManager =
                        GetSystemService(NotificationService) as NotificationManager;
                    // The tag and ParentId match those used by Notify in SendNotification, so this
                    // removes that parent's notification.
                    notificationManager?.Cancel("GEOFENCE_NOTIFICATION", region.ParentId);
                }
            }
        }

        private static MonitoringInput ToMonitoringInput(Shared.Models.Geofence fence) =>
            new MonitoringInput
            {
                ParentId = fence.ParentId,
                Type = fence.Type
            };

        /// <summary>
        /// Builds a notification that opens MainPage with a bundle carrying the notification type,
        /// fence id, fence type and parent id.
        /// </summary>
        private void SendNotification(Shared.Models.Geofence geofence, int state)
        {

            Intent intent = new Intent(this, typeof(MainPage));
            intent.SetFlags(ActivityFlags.SingleTop);

            var bundle = new Bundle();
            bundle.PutInt("NOTIFICATION_TYPE", 999);
            bundle.PutInt(ITEM_ID, geofence.GeofenceId);
            bundle.PutInt(ITEM_TYPE, (int)geofence.Type);
            bundle.PutInt(PARENT_ID, geofence.ParentId);
            intent.PutExtra("bundle", bundle);

            var flags = PendingIntentFlags.OneShot;
            // Using ParentId as the request code keeps pending intents for different parents
            // apart, and OneShot lets each one be sent only once.
            var pIntent = PendingIntent.GetActivity(this, geofence.ParentId, intent, flags);

            // Fills the translated enter or exit template with the lowercased translated word for
            // SubProject or Project.
            string title = string.Format(LocalizationManager.Translate(state == Geofence.GeofenceTransitionEnter
                ? "GeoToastTitleIn"
                : "GeoToastTitleOut"), LocalizationManager.Translate((geofence != null && geofence.Type == TypeGeofence.SubProject)
                    ? "SubProject"                      // If Subproject
                    : "Project").ToLower() ?? ""); // If Project

            string titleBig = string.Format(LocalizationManager.Translate(state == Geofence.GeofenceTransitionEnter
                ? "GeoToastMessageIn"
                : "GeoToastMessageOut"));

            SpannableString wordtoSpan = new SpannableString(geofence.Name);
            // The span covers the whole name, so the expanded text shows it in black.
            wordtoSpan.SetSpan(new ForegroundColorSpan(Color.Black), 0, geofence.Name.Length, SpanTypes.ExclusiveExclusive);

            var notificationLayout = new global::Android.Widget.RemoteViews(Application.PackageName, Resource.Layout.notification_layout_collapsed);
            notificationLayout.SetTextViewText(Resource.Id.geo_title, title);
            notificationLayout.SetTextViewText(Resource.Id.geo_project_title, geofence.Name);
            notificationLayout.SetTextViewText(Resource.Id.geo_message, titleBig);

            // Below API 24 the layout icon is set explicitly.
            if ((int)global::Android.OS.Build.VERSION.SdkInt < 24)
            {
                notificationLayout.SetImageViewResource(Resource.Id.geo_icon, Resource.Drawable.ic_stat_onesignal_default);
            }

            // Posted on channel "gChannelId" at maximum priority and removed when tapped.
            var notification = new NotificationCompat.Builder(this, "gChannelId")
              .SetContentIntent(pIntent)
              .SetSound(global::Android.Media.RingtoneManager.GetDefaultUri(global::Android.Media.RingtoneType.Notification))
              .SetSmallIcon(Resource.Drawable.ic_stat_onesignal_default)
              .SetContentTitle(title)
              .SetContentText(geofence.Name)
              .SetStyle(new NotificationCompat.BigTextStyle().BigText(wordtoSpan))
              .SetSubText(titleBig)
              .SetPriority(NotificationCompat.PriorityMax)
              .SetAutoCancel(true)
              .Build();

            NotificationManager notificationManager =
            GetSystemService(NotificationService) as NotificationManager;
            // With the tag plus ParentId as the id, a later notification for the same parent
            // replaces this one.
            notificationManager?.Notify("GEOFENCE_NOTIFICATION", geofence.ParentId, notification);
        }

        /// <summary>
        /// Wakes the device only when it is not interactive. API 20 and later check IsInteractive,
        /// older versions check IsScreenOn.
        /// </summary>
        private void WakeUp()
        {
            PowerManager powerManager = ApplicationContext.GetSystemService(PowerService) as PowerManager;
            if (powerManager != null)
            {
                if ((int)global::Android.OS.Build.VERSION.SdkInt >= 20)
                {
                    if (!powerManager.IsInteractive)
                    {
                        WakeUpLogic(powerManager);
                    }
                }
                else
                {
                    if (!powerManager.IsScreenOn)
                    {
                        WakeUpLogic(powerManager);
                    }
                }
            }
        }

        private void WakeUpLogic(PowerManager powerManager)
        {
            // Takes two wake locks, a full one that turns the screen on and a partial one for the
            // CPU. Each is released automatically after WAKE_UP_ACQUIRE milliseconds, which is 10
            // seconds.
            PowerManager.WakeLock wakeLock = powerManager.NewWakeLock(WakeLockFlags.Full | WakeLockFlags.AcquireCausesWakeup | WakeLockFlags.OnAfterRelease, MIDATO_WAKE_UP);
            wakeLock.Acquire(WAKE_UP_ACQUIRE);
            PowerManager.WakeLock wakeLockCpuTimeOut = powerManager.NewWakeLock(WakeLockFlags.Partial, MIDATO_WAKE_UP);
            wakeLockCpuTimeOut.Acquire(WAKE_UP_ACQUIRE);
        }

        public void OnSuccess(Java.Lang.Object result) { }
    }
}
