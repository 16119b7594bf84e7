/*
 * Wraps Google Play services location APIs on Android. A GoogleApiClient connected in the
 * constructor drives fused location updates, one-off location lookups and location-settings
 * checks. A GeofencingClient registers circular fences whose transitions go through a single
 * PendingIntent to a service type the caller supplies. Methods that need the client first await a
 * TaskCompletionSource that OnConnected completes, so calls made before the connection finishes
 * just wait. Location callbacks land in OnLocationChanged, which updates CurrentLocation,
 * completes any pending GetLocationAsync wait and raises LocationUpdated.
 */
using global::Android.Gms.Common;
using global::Android.Locations;
using System;
using System.Threading.Tasks;
using global::Android.Gms.Common.Apis;
using global::Android.Gms.Location;
using global::Android.App;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using Android;
using global::Android.Gms.Tasks;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using Task = System.Threading.Tasks.Task;
using CancellationTokenSource = System.Threading.CancellationTokenSource;
using Geofence = MidaTo.Shared.Models.Geofence;


namespace MidaTo.Geopositioning.Services
{
    /// <summary>
    /// Extends Java.Lang.Object so the same instance can be handed to the Java-side clients as
    /// connection, location and task listener; every registration below passes this.
    /// </summary>
    public class LocationServiceDroid : Java.Lang.Object, 
        GoogleApiClient.IConnectionCallbacks, 
        GoogleApiClient.IOnConnectionFailedListener, 
        global::Android.Gms.Location.ILocationListener,
        ILocationService,
        IOnSuccessListener,
        IOnFailureListener,
        IOnCompleteListener
    {
        public event OnAuthorizationPermissionChanged OnAuthorizationChanged;

        /// <summary>
        /// Set by StartUpdatingLocation from the request outcome and cleared by
        /// StopUpdatingLocation only on a successful removal; GetLocationAsync and
        /// ChangeUpdateIterval read it to decide whether updates must be kept or restarted.
        /// </summary>
        private bool isLocationTrackingStarted = false;

        public const string CHANNEL_ID = "gChannelId";
        public const string CHANNEL_NAME = "Geofence Reminder";
        public const string CHANNEL_DESCRIPTION = "Geofencing Channel";

        public const string CHANNEL_SERVICE_ID = "gSChannelId";
        public const string CHANNEL_SERVICE_NAME = "Geofencing Service";
        public const string CHANNEL_SERVICE_DESCRIPTION = "Geofencing Service Channel";
        /// <summary>
        /// Maximum age of the last known fix that GetLocationAsync will return without requesting a
        /// new one.
        /// </summary>
        private const int LOCATION_SEC_INTERVAL = 30; //sekunda
        private const int LOCATION_INTERVAL = 10000;
        private const int LOCATION_MIN_INTERVAL = 10;
        /// <summary>
        /// Milliseconds GetLocationAsync waits when the caller passes zero or a negative timeout.
        /// </summary>
        private const int LOCATION_TIMEOUT = 20000;

        /// <summary>
        /// Assigned only in the constructor, so every method here works on that one connection.
        /// </summary>
        GoogleApiClient googleApiClient;

        public bool IsLocationServiceEnabled
        {
            get
            {
                // Both the GPS and the network provider must be enabled; if either is off, the
                // result is false.
                var service = (global::Android.Locations.LocationManager)global::Android.App.Application.Context.GetSystemService(Context.LocationService);

                return service.IsProviderEnabled(LocationManager.GpsProvider) &&
                        service.IsProviderEnabled(LocationManager.NetworkProvider);
            }
        }

        public async Task StartUpdatingLocation()
        {
            // Waits for OnConnected to complete the connection task; OnConnectionFailed does not
            // complete it, so a connection that never succeeds keeps this await pending.
            if (!googleApiClient.IsConnected)
            {
                await googleApiConnectedTaskCompletionSource.Task;
            }

            // The flag mirrors whether the request was accepted, so a failed settings check or
            // request leaves tracking marked as stopped.
            isLocationTrackingStarted = await RequestLocationUpdates();
        }

        public async Task StopUpdatingLocation()
        {
            if (!googleApiClient.IsConnected)
            {
                await googleApiConnectedTaskCompletionSource.Task;
            }

            // The flag changes only on a successful status, so a failed removal keeps tracking
            // marked as started, and ChangeUpdateIterval then skips the restart.
            var status = await LocationServices.FusedLocationApi.RemoveLocationUpdates(googleApiClient, this);

            if (status.Status != null && status.Status.IsSuccess)
            {
                isLocationTrackingStarted = false;
            }
        }

        /// <summary>
        /// Replaced by each GetLocationAsync call, so location callbacks only complete the wait of
        /// the most recent caller.
        /// </summary>
        TaskCompletionSource<Location> taskCompletionSource;
        /// <summary>
        /// Completed once with true by OnConnected and never reset.
        /// </summary>
        TaskCompletionSource<bool> googleApiConnectedTaskCompletionSource;

        public Location CurrentLocation { get; set; }

        public bool IsLocationTrackingStarted { get { return isLocationTrackingStarted; } }

        public event EventHandler<Location> LocationUpdated;

        /// <summary>
        /// Milliseconds, used as the fastest interval, with the normal interval set to twice this
        /// value; it starts at 60000.
        /// </summary>
        int updateInterval;

        public LocationServiceDroid()
        {
            var apiClientBuilder = new GoogleApiClient.Builder(Application.Context);
            apiClientBuilder.AddApi(LocationServices.API);
            apiClientBuilder.AddConnectionCallbacks(this);
            apiClientBuilder.AddOnConnectionFailedListener(this);

            googleApiClient = apiClientBuilder.Build();

            // Created before Connect so that an OnConnected callback that fires quickly already
            // has a task to complete.
            googleApiConnectedTaskCompletionSource = new TaskCompletionSource<bool>();
            googleApiClient.Connect();
            updateInterval = 60000;
        }

        public void OnConnected(global::Android.OS.Bundle connectionHint)
        {

            // An incomplete TaskCompletionSource task reports WaitingForActivation, so a repeated
            // OnConnected call leaves the finished task alone.
            if ((googleApiConnectedTaskCompletionSource != null) && (googleApiConnectedTaskCompletionSource.Task.Status == TaskStatus.WaitingForActivation))
            {
                googleApiConnectedTaskCompletionSource.TrySetResult(true);
            }
        }

        /// <summary>
        /// Suspension and failure take no action, so anything awaiting the connection task keeps
        /// waiting.
        /// </summary>
        public void OnConnectionSuspended(int cause)
        {

        }

        public void OnConnectionFailed(ConnectionResult result)
        {

        }

        public void OnLocationChanged(Location location)
        {
            // Only CurrentLocation gets an empty "none" location in place of null; the pending
            // task and the event still receive the original, possibly null, value.
            CurrentLocation = location != null ? location : new Location("none");
            // Only a still-pending GetLocationAsync wait is completed; later callbacks only update
            // CurrentLocation and raise the event.
            if ((taskCompletionSource != null) && (taskCompletionSource.Task.Status == TaskStatus.WaitingForActivation))
            {
                taskCompletionSource.TrySetResult(location);
            }
            OnLocationUpdated(location);
        }

        private void OnLocationUpdated(Location location)
        {
            LocationUpdated?.Invoke(this, location);
        }

        /// <summary>
        /// Returns true only when the settings check passes and the fused API reports success; any
        /// exception yields false. An optional activity and request code let the settings check
        /// start a resolution dialog.
        /// </summary>
        public async Task<bool> RequestLocationUpdates(global::Android.App.Activity currentActivity = null,
            int requestCode = 0)
        {
            try
            {
                var locationRequest = new LocationRequest();
                locationRequest.SetFastestInterval(updateInterval);
                // Example: with updateInterval 60000, the fastest interval is 60000 ms and the
                // normal interval is 120000 ms.
                locationRequest.SetInterval(updateInterval + updateInterval);
                locationRequest.SetPriority(LocationRequest.PriorityHighAccuracy);

                bool result = await CheckLocationAvailability(locationRequest, currentActivity, requestCode);

                if (result)
                {
                    try
                    {
                        var status = await LocationServices.FusedLocationApi.RequestLocationUpdates(googleApiClient, locationRequest, this);

                        if (status?.Status != null && status.Status.IsSuccess)
                            return true;
                    }
                    catch (Exception e)
                    {
                        await Task.FromResult(false);
                    }
                }
            }
            catch (Exception e)
            {

            }
            return false;
        }

        private async Task<bool> CheckLocationAvailability(LocationRequest locationRequest, global::Android.App.Activity activity = null, int requestCode = 0)
        {
            var settingsRequest = new LocationSettingsRequest.Builder()
                .AddLocationRequest(locationRequest)
                .SetAlwaysShow(true)
                .Build();

                var possiblySatisfied = await global::Android.Gms.Location.ISettingsApiExtensions.CheckLocationSettingsAsync(global::Android.Gms.Location.LocationServices.SettingsApi, googleApiClient, settingsRequest);
                // A resolution is started only when the status asks for one and an activity can
                // host it. The method still returns the status as it was before that, so a
                // resolvable failure returns false even if the user then fixes the settings.
                if (possiblySatisfied.Status.StatusCode == CommonStatusCodes.ResolutionRequired && activity != null)
                {
                    possiblySatisfied.Status.StartResolutionForResult(activity, requestCode);
                }
                return possiblySatisfied.Status.IsSuccess;
        }

        public async Task<Location> GetLocationAsync(int waitTimeout = 0,
            CancellationTokenSource cts = null)
        {
            // Replaced before any await, so a callback that arrives during the connection wait or
            // the request can already complete this call's task.
            taskCompletionSource = new TaskCompletionSource<Location>();

            // Example: a waitTimeout of 0 or -5 becomes 20000 ms.
            waitTimeout = waitTimeout <= 0 ? LOCATION_TIMEOUT : waitTimeout;

            if (!googleApiClient.IsConnected)
            {
                await googleApiConnectedTaskCompletionSource.Task;
            }

            var last = LocationServices.FusedLocationApi.GetLastLocation(googleApiClient);
            if (last != null)
            {
                // Location.Time is milliseconds since the Unix epoch in UTC. The DateTime built
                // here has unspecified kind, which ToLocalTime treats as UTC, so the value
                // compares correctly with DateTime.Now.
                DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0);
                dtDateTime = dtDateTime.AddMilliseconds(last.Time);
                var location_time = dtDateTime.ToLocalTime();

                // Example: a fix taken 12 s ago is returned at once; a fix 45 s old falls through
                // to a fresh request.
                if (DateTime.Now.Subtract(location_time).TotalSeconds < LOCATION_SEC_INTERVAL)
                {
                    return last;
                }
            }

            // If the request fails, the call still waits out the full timeout. Updates requested
            // here are removed once the wait ends, unless tracking is started.
            var requested = await RequestLocationUpdates();

            var timeoutTask = Task.Delay(waitTimeout);

            // Whichever task finishes first decides the result; the delay is not cancelled when a
            // location arrives.
            var firstTask = await Task.WhenAny(new Task[] { taskCompletionSource.Task, timeoutTask });
            // Removes only updates this call started, and only when no ongoing tracking needs
            // them.
            if (requested && !isLocationTrackingStarted)
            {
                await LocationServices.FusedLocationApi.RemoveLocationUpdates(googleApiClient, this);
            }
            if (firstTask == taskCompletionSource.Task)
            {
                // The task may hold null if the callback itself received null.
                return await taskCompletionSource.Task;
            }

            // On timeout, the pending task is completed with an empty "point" location. The
            // caller's token source is cancelled in a continuation that runs after that
            // completion.
            if (taskCompletionSource != null && taskCompletionSource.Task.Status == TaskStatus.WaitingForActivation)
            {
                taskCompletionSource.TrySetResult(new Location("point"));
                taskCompletionSource?.Task.ContinueWith((arg) =>
                {
                    cts?.Cancel();
                });
                return await taskCompletionSource?.Task;
            }

            // Reached when a callback completed the task after the delay won; a new empty location
            // is returned instead of that fix.
            return new Location("point");

        }

        /// <summary>
        /// While tracking, the new interval takes effect by removing the updates and requesting
        /// them again, and the restart happens only if the removal succeeded. Otherwise the value
        /// is just stored for the next request.
        /// </summary>
        public async Task ChangeUpdateIterval(int millis)
        {
            if(isLocationTrackingStarted)
            {
                updateInterval = millis;
                await StopUpdatingLocation();
                if (!isLocationTrackingStarted)
                    await StartUpdatingLocation();
            }
            else
            {
                updateInterval = millis;
            }
        }

        public float DistanceBetweenPoint(Location firstPoint, Location secondPoint)
        {
            // Location.DistanceTo returns meters as a float.
            var distanceInMeters = firstPoint.DistanceTo(secondPoint);
            return distanceInMeters;
        }

        /// <summary>
        /// Returns the fused provider's cached location, which may be null; unlike GetLocationAsync
        /// it neither waits for the connection nor checks the age of the fix.
        /// </summary>
        public Location GetLastLocation()
        {
            return LocationServices.FusedLocationApi.GetLastLocation(googleApiClient);
        }


        #region GEOFENCE

        /// <summary>
        /// Built once and then reused, so later changes to transitionServiceType do not alter its
        /// target.
        /// </summary>
        private PendingIntent geofencePendingIntent;
        private bool isGeofencingStarted = false;
        private global::Android.Gms.Location.GeofencingClient client;
        /// <summary>
        /// Supplied by callers: the foreground type is the service started or stopped here, and the
        /// transition type is the target of the geofence pending intent.
        /// </summary>
        private System.Type foregroundServiceType;
        private System.Type transitionServiceType;

        /// <summary>
        /// The foreground service type goes straight into the Intent, so it must be set before
        /// monitoring starts.
        /// </summary>
        public void StartGeofenceMonitoring(System.Type fServiceType = null, System.Type tServiceType = null)
        {
            this.foregroundServiceType = fServiceType;
            this.transitionServiceType = tServiceType;
            StartPullLocationService();
            if (this.client == null)
                this.client = this.GetGeofencingClient();
        }

        public void StopGeofenceMonitoring(System.Type fServiceType = null, System.Type tServiceType = null)
        {
            this.foregroundServiceType = fServiceType;
            this.transitionServiceType = tServiceType;

            // Stops the service only if a type was given; fences registered through the pending
            // intent are removed only when a transition type is passed.
            StopPullLocationService(fServiceType);
            if (this.transitionServiceType != null)
            {
                if (this.client == null)
                    this.client = this.GetGeofencingClient();

                client.RemoveGeofences(GetGeofencePendingIntent(Application.Context));
            }
        }

        private void StartPullLocationService()
        {
            CreateNotificationChannels();

            var intent = new global::Android.Content.Intent(Application.Context, foregroundServiceType);

            // From Android O, a background start must go through StartForegroundService, and the
            // started service must then call StartForeground itself.
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
            {
                Application.Context.StartForegroundService(intent);
            }
            else
            {
                Application.Context.StartService(intent);
            }
        }

        private void StopPullLocationService(System.Type fServiceType)
        {
            // Overwrites the stored foreground type, even with null.
            this.foregroundServiceType = fServiceType;
            if (foregroundServiceType != null)
            {
                var intent = new global::Android.Content.Intent(Application.Context, fServiceType);
                Application.Context.StopService(intent);
            }
        }

        public void RegisterFenceForMonitoring(Geofence fence, System.Type fServiceType = null, System.Type tServiceType = null)
        {
            this.foregroundServiceType = fServiceType;
            this.transitionServiceType = tServiceType;
            if (this.client == null)
                this.client = GetGeofencingClient();
            // The GeofenceId string becomes the request id, which UnregisterFenceForMonitoring
            // later uses to remove the fence.
            IGeofence geofence = ToGeofence(fence.Lat, fence.Lon, fence.Radius, fence.GeofenceId.ToString());
            // Not awaited; the outcome goes to this instance's OnSuccess, OnFailure and OnComplete
            // handlers, which take no action.
            client.AddGeofences(GetGeofencingRequest(geofence), GetGeofencePendingIntent(Application.Context))
                .AddOnSuccessListener(this)
                .AddOnFailureListener(this)
                .AddOnCompleteListener(this);
        }

        public void UnregisterFenceForMonitoring(Geofence fence)
        {
            if (this.client == null)
                this.client = GetGeofencingClient();
            List<string> geofences = new List<string>();
            geofences.Add(fence.GeofenceId.ToString());
            client.RemoveGeofences(geofences);
        }
        
        /// <summary>
        /// Replaces all fences on the pending intent with this list, adding them one at a time so
        /// that an API failure stops the loop. It then adds an enclosing fence centred on
        /// CurrentLocation. Because the method is async void, callers can neither await it nor
        /// observe its exceptions.
        /// </summary>
        public async void RegisterFenceForMonitoring(IList<Geofence> fences, System.Type fServiceType = null, System.Type tServiceType = null)
        {
            this.foregroundServiceType = fServiceType;
            this.transitionServiceType = tServiceType;
            if (this.client == null)
                this.client = GetGeofencingClient();

            // Clears earlier registrations first, even when the list turns out to be empty.
            client.RemoveGeofences(GetGeofencePendingIntent(Application.Context));

            int i = 0;

            if (fences.Count == 0)
                return;

            List<IGeofence> monitoredGeofences = new List<IGeofence>();
            
            Geofence lastFence = new Geofence();

            for (i = 0; i < fences.Count; i++)
            {
                lastFence = fences[i];
                var lat = lastFence.Lat;
                var lon = lastFence.Lon;
                var radius = lastFence.Radius;
                var id = lastFence.GeofenceId;
                IGeofence geofence = ToGeofence(lat, lon, radius, id.ToString());
                try
                {
                    await client.AddGeofencesAsync(GetGeofencingRequest(geofence), GetGeofencePendingIntent(Application.Context));
                }
                catch (global::Android.Gms.Common.Apis.ApiException)
                {
                    if (i > 0)
                    {
                        client.RemoveGeofences(new List<string>() { fences[i - 1].GeofenceId.ToString() });
                        monitoredGeofences.RemoveAt(i - 1);
                    }
                    break;
                }

                monitoredGeofences.Add(geofence);
            }

            if (monitoredGeofences.Count == 0)
                return;

            // Picks the fence at the index one below the count of monitored fences; for example,
            // after three successful adds this is fences[2].
            var lastFenceInSet = fences[monitoredGeofences.Count - 1];
            var fenceLocation = new Location(lastFenceInSet.Name) { Latitude = lastFenceInSet.Lat, Longitude = lastFenceInSet.Lon };
            // CurrentLocation must already hold a fix. The radius is the distance from it to that
            // fence's centre plus the fence's radius, so the circle reaches that fence's far edge.
            // Example: a centre 800 m away with a 200 m radius gives 1000 m.
            var newRadius = (double)monitoredGeofences.Max((f) => { return DistanceBetweenPoint(CurrentLocation, fenceLocation) + lastFenceInSet.Radius; });
            // Request id -1 keeps this enclosing fence apart from the ids taken from GeofenceId.
            var globalGeofence = ToGeofence(CurrentLocation.Latitude, CurrentLocation.Longitude, newRadius, "-1");
            client.AddGeofences(GetGeofencingRequest(globalGeofence), GetGeofencePendingIntent(Application.Context));
        }

        private global::Android.Gms.Location.GeofencingClient GetGeofencingClient()
        {
            return LocationServices.GetGeofencingClient(Application.Context);
        }

        private global::Android.Gms.Location.GeofencingRequest GetGeofencingRequest(IList<IGeofence> geofences)
        {
            var geofencingRequestBuilder = new GeofencingRequest.Builder();
            geofencingRequestBuilder.AddGeofences(geofences);
            return geofencingRequestBuilder.Build();
        }

        global::Android.Gms.Location.GeofencingRequest GetGeofencingRequest(IGeofence geofence)
        {
            GeofencingRequest.Builder builder = new GeofencingRequest.Builder();
            builder.AddGeofence(geofence);
            return builder.Build();
        }

        /// <summary>
        /// Uses request code 0 and no flags; reusing one PendingIntent for every add and remove is
        /// what lets removal by intent clear all fences registered here.
        /// </summary>
        private PendingIntent GetGeofencePendingIntent(global::Android.Content.Context context)
        {
            if (geofencePendingIntent != null)
                return geofencePendingIntent;

            var intent = new global::Android.Content.Intent(context, transitionServiceType);
            geofencePendingIntent = PendingIntent.GetService(context, 0, intent, 0);
            isGeofencingStarted = true;
            return geofencePendingIntent;
        }

        private IGeofence ToGeofence(double latitude, double longitude, double radius,
            string requestId)
        {
            // Fences never expire and fire on both entry and exit; the radius is narrowed to
            // float.
            return new GeofenceBuilder()
                .SetRequestId(requestId)
                .SetCircularRegion(latitude, longitude, (float)radius)
                .SetExpirationDuration(global::Android.Gms.Location.Geofence.NeverExpire)
                .SetTransitionTypes(global::Android.Gms.Location.Geofence.GeofenceTransitionEnter | global::Android.Gms.Location.Geofence.GeofenceTransitionExit)
                .Build();
        }

        #endregion



        /// <summary>
        /// Notification channels exist only from API 26 (O), so earlier versions return here.
        /// Creating a channel with an existing id again is accepted by Android.
        /// </summary>
        private void CreateNotificationChannels()
        {
            if (global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.O)
                return;

            var channel = new NotificationChannel(CHANNEL_ID, CHANNEL_NAME, global::Android.App.NotificationImportance.Max)
            {
                Description = CHANNEL_DESCRIPTION
            };

            var serviceChannel = new NotificationChannel(CHANNEL_SERVICE_ID, CHANNEL_SERVICE_NAME, global::Android.App.NotificationImportance.Min){
                Description = CHANNEL_SERVICE_DESCRIPTION
            };

            var manager = (global::Android.App.NotificationManager)global::Android.App.Application.Context.GetSystemService(global::Android.Content.Context.NotificationService);
            manager.CreateNotificationChannel(channel);
            manager.CreateNotificationChannel(serviceChannel);
        }

        /// <summary>
        /// Task listeners for the single-fence AddGeofences call; none of them takes any action.
        /// </summary>
        public void OnSuccess(Java.Lang.Object result)
        {
        }

        public void OnFailure(Java.Lang.Exception e)
        {
        }

        public void OnComplete(global::Android.Gms.Tasks.Task task)
        {
        }
    }
}
