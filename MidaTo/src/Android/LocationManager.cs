/*
 * Wraps a platform location service in one shared instance and keeps
 * GeopositioningSettings.LocationManagerMode in step with what is running. Tracking, in-app
 * tracking and geofencing each move that mode among None, InAppTrackingMode, TrackingMode,
 * GeofencingMode and All before starting or stopping work, so tracking and geofencing can run
 * together as All. Every update from the service becomes a LocationPoint with battery level and
 * local timestamp and is passed to both LocationPointReceived and OnLocationUpdated. A dialog
 * asking to turn location on is tied to a request code, and its answer runs the action stored
 * under that code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MidaTo.Geopositioning.Managers;
using MidaTo.Geopositioning.Services;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;
using global::Android.Locations;
using MidaTo.Android.Managers;
using global::Android.Content;
using global::Android.OS;
using global::Android.App;
using Location = global::Android.Locations.Location;

namespace MidaTo.Android
{
	public class LocationManager : ILocationManagerBase
	{
		#region Properties

        public bool IsTracking { get; private set; }

		public LocationPoint LastReceivedLocation { get; private set; }

		public event LocationUpdated OnLocationUpdated;

        /// <summary>
        /// Adding a handler drops every earlier one, so at most one LocationPointReceived
        /// subscriber is held at a time; removing works as usual.
        /// </summary>
        public event OnLocationPointReceived LocationPointReceived
        {
            add
            {
                _locationPointReceived = null;
                _locationPointReceived += value;
            }
            remove => _locationPointReceived -= value;
        }

		public Action<List<Geofence>> GeofencesRegistered;

		public event OnTrackingStateChanged TrackingStateChanged;

		#endregion

		private OnLocationPointReceived _locationPointReceived;
        /// <summary>
        /// Actions to run once the location dialog for a request code is answered; created on the
        /// first RequestLocationDialog call.
        /// </summary>
        private Dictionary<int, Action<bool>> pendingLocationActions;
		private static LocationManager instance;
		private const int GET_LOCATION_TIMEOUT = 5000;
        private ILocationService locationManager;

		/// <summary>
		/// Created on first access; the constructor hooks the service's update event, which stays
		/// subscribed for the life of the instance.
		/// </summary>
		public static LocationManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LocationManager();
				}
				return instance;
			}
		}

		public TimeSpan UpdateInterval { get; private set; } = TimeSpan.FromMinutes(1);

		private LocationManager()
		{
            this.locationManager = new LocationServiceDroid();
            this.locationManager.LocationUpdated += LocationManagerDroid_Instance_LocationUpdated;
		}

		public bool IsEnabled => locationManager.IsLocationServiceEnabled;

		/// <summary>
		/// When location is off, starting is deferred. The action stored under code 701 starts GPS
		/// tracking if the user turns location on, or sets IsTracking false. In that case the value
		/// returned is whatever IsTracking holds when the dialog request returns; the stored action
		/// updates it later, when InvokePendingLocationAction runs for 701.
		/// </summary>
		public async Task<bool> StartTracking()
		{
            // This branch marks tracking off and returns at once, so the code below does not run
            // without location permission.
            if (PermissionManager.Instance.MMOrHigher && !PermissionManager.Instance.LocationAllowed)
			{
				this.IsTracking = false;
				return false;
			}

			if (!this.IsEnabled)
			{
				Action<bool> action = async (turnedOn) =>
				{
					if (turnedOn)
					{
						await this.StartGPSTracking();
					}
					else
					{
						this.IsTracking = false;
					}
				};

				await this.RequestLocationDialog(701, action);
			}
			else
			{
				await this.StartGPSTracking();
			}
			return IsTracking;
		}

		private async Task StartGPSTracking()
		{
			// GeofencingMode becomes All, and None or InAppTrackingMode becomes TrackingMode.
			// TrackingMode and All are left as they are.
			switch (GeopositioningSettings.Instance.LocationManagerMode)
			{
				case LocationManagerState.None:
				case LocationManagerState.InAppTrackingMode:
					GeopositioningSettings.Instance.LocationManagerMode = LocationManagerState.TrackingMode;
					break;
				case LocationManagerState.GeofencingMode:
					GeopositioningSettings.Instance.LocationManagerMode = LocationManagerState.All;
					break;
			}
			// The background service is started before updates begin, and IsTracking is then read
			// back from the service rather than assumed.
			StartTrackLocationService();
            await locationManager.StartUpdatingLocation();
            IsTracking = locationManager.IsLocationTrackingStarted;
		}

		public async Task<bool> StopTracking()
		{
			// Reverses StartGPSTracking: TrackingMode becomes None, and All falls back to
			// GeofencingMode so geofencing keeps running. Other modes are unchanged. The method
			// returns the service's tracking flag after stopping.
			switch (GeopositioningSettings.Instance.LocationManagerMode)
			{
				case LocationManagerState.TrackingMode:
					GeopositioningSettings.Instance.LocationManagerMode = LocationManagerState.None;
					break;
				case LocationManagerState.All:
					GeopositioningSettings.Instance.LocationManagerMode = LocationManagerState.GeofencingMode;
					break;
			}
			this.StopTrackLocationService();

			MainViewModel.Instance.UpdateMenuGPSItemText();

            await locationManager.StopUpdatingLocation();
            IsTracking = locationManager.IsLocationTrackingStarted;
            return IsTracking;
		}

		/// <summary>
		/// Starts updates without the background service. In None or InAppTrackingMode the mode
		/// becomes InAppTrackingMode. In GeofencingMode updates start but the mode stays. In
		/// TrackingMode and All nothing is started and only IsTracking is refreshed.
		/// </summary>
		public async Task StartInAppTracking()
		{
			switch (GeopositioningSettings.Instance.LocationManagerMode)
			{
				case LocationManagerState.None:
				case LocationManagerState.InAppTrackingMode:
					{
						GeopositioningSettings.Instance.LocationManagerMode = LocationManagerState.InAppTrackingMode;
						await locationManager.StartUpdatingLocation();
					}
					break;
				case LocationManagerState.GeofencingMode:
					{
                        await locationManager.StartUpdatingLocation();
					}
					break;
			}
            IsTracking = locationManager.IsLocationTrackingStarted;
        }

		/// <summary>
		/// Mirrors StartInAppTracking. Only None and InAppTrackingMode reset the mode to None.
		/// GeofencingMode stops updates but keeps its mode. TrackingMode and All leave updates
		/// running.
		/// </summary>
		public async Task StopInAppTracking()
		{
			switch (GeopositioningSettings.Instance.LocationManagerMode)
			{
				case LocationManagerState.None:
				case LocationManagerState.InAppTrackingMode:
					{
						GeopositioningSettings.Instance.LocationManagerMode = LocationManagerState.None;

                        await locationManager.StopUpdatingLocation();
					}
					break;
				case LocationManagerState.GeofencingMode:
					{

                        await locationManager.StopUpdatingLocation();
					}
					break;
			}
            IsTracking = locationManager.IsLocationTrackingStarted;
        }

		/// <summary>
		/// From Android O onward, a service started in the foreground must show a notification
		/// through a channel, so the channel is created first at minimal importance. Older versions
		/// use a plain StartService.
		/// </summary>
		private void StartTrackLocationService()
		{
			string channelName = LocalizationManager.Translate("TrackLocationChannelName");
			string channelDescription = LocalizationManager.Translate("TrackLocationChannelDescription");
			PushNotificationService.Instance.CreatePushChannel("TRACK_LOCATION_CH_ID", channelName, channelDescription, NotificationImportance.Min);

			Intent backgroundTrackLocationIntent = new Intent(Application.Context, typeof(TrackLocationService));
			if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
				Application.Context.StartForegroundService(backgroundTrackLocationIntent);
			else
				Application.Context.StartService(backgroundTrackLocationIntent);
		}

		private void StopTrackLocationService()
		{
			Intent backgroundTrackLocationIntent = new Intent(Application.Context, typeof(TrackLocationService));
			Application.Context.StopService(backgroundTrackLocationIntent);
		}

		/// <summary>
		/// Returns null when no fix arrives or when either coordinate is exactly zero. For example,
		/// a fix at latitude 0 and longitude 12.5 is dropped, as well as one at 0,0.
		/// </summary>
		public async Task<LocationPoint> GetPointAsync(int waitTimeout = 0, System.Threading.CancellationTokenSource? cts = null)
		{
			var location = await locationManager.GetLocationAsync(waitTimeout, cts);
			if (location != null && location.Latitude != 0 && location.Longitude != 0)
			{
				return ToLocationPoint(location);
			}

			return null;
		}

		/// <summary>
		/// Skipped silently when PermissionManager reports MMOrHigher without location permission.
		/// The interval is passed as whole milliseconds, so one minute becomes 60000;
		/// UpdateInterval itself is not changed here.
		/// </summary>
		public async Task UpdateIntervalAsync(TimeSpan interval)
		{
            if (PermissionManager.Instance.MMOrHigher && !PermissionManager.Instance.LocationAllowed)
			{
				return;
			}
            await locationManager.ChangeUpdateIterval((int)interval.TotalMilliseconds);
		}

		public Location? GetLastLocation()
		{
			return locationManager.GetLastLocation();
		}

		public async Task<Location?> GetLocationAsync()
		{
			return await locationManager.GetLocationAsync();
		}

		/// <summary>
		/// The current activity is passed only for the native popup, always with request code 0;
		/// otherwise null is passed.
		/// </summary>
		public async Task RequestLocationUpdates(bool isNativeLocationPopup = false)
		{
            await locationManager.RequestLocationUpdates(isNativeLocationPopup ? BaseManager.CurrentActivity : null, 0);
		}

        /// <summary>
        /// Only one action is kept per request code: a second call with the same code replaces the
        /// first action, which then never runs. The action may be null, in which case only the
        /// dialog request is made.
        /// </summary>
        public async Task RequestLocationDialog(int requestCode = 0, Action<bool> pendingAction = null)
        {
            if (pendingLocationActions == null)
            {
                pendingLocationActions = new Dictionary<int, Action<bool>>();
            }

            if (pendingLocationActions.ContainsKey(requestCode))
            {
                pendingLocationActions[requestCode] = pendingAction;
            }
            else
            {
                pendingLocationActions.Add(requestCode, pendingAction);
            }

            await locationManager.RequestLocationUpdates(BaseManager.CurrentActivity, requestCode);
        }

        /// <summary>
        /// Runs the stored action at most once and then removes it; unknown codes and a
        /// not-yet-created dictionary are ignored.
        /// </summary>
        public void InvokePendingLocationAction(int requestCode, bool accepted)
        {
            if (pendingLocationActions != null)
            {
                if (pendingLocationActions.ContainsKey(requestCode))
                {
                    pendingLocationActions[requestCode]?.Invoke(accepted);

                    pendingLocationActions.Remove(requestCode);
                }
            }
        }

        /// <summary>
        /// Returns -1 when either point is null. Math.Round uses round-half-to-even, so a distance
        /// of 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        public int DistanceBetweenPoint(LocationPoint firstPoint, LocationPoint secondPoint)
        {
            if (firstPoint != null && secondPoint != null)
            {
                Location firstLocation = new Location("firstPoint");
                firstLocation.Latitude = firstPoint.Lat;
                firstLocation.Longitude = firstPoint.Lon;
                Location secondLocation = new Location("secondPoint");
                secondLocation.Latitude = secondPoint.Lat;
                secondLocation.Longitude = secondPoint.Lon;

                return (int)Math.Round(locationManager.DistanceBetweenPoint(firstLocation, secondLocation));
            }

            return -1;
        }

		#region Private methods

        /// <summary>
        /// Each service update is wrapped in a one-item list for LocationPointReceived and also
        /// raised singly on OnLocationUpdated.
        /// </summary>
        private void LocationManagerDroid_Instance_LocationUpdated(object sender, Location e)
        {
            var points = new List<LocationPoint>();
            LocationPoint locationPoint = ToLocationPoint(e);
            points.Add(locationPoint);
            OnLocationPointReceived(points);
            OnLocationUpdated?.Invoke(locationPoint);
        }

		LocationPoint ToLocationPoint(Location e)
		{
			LocationPoint locationPoint = new LocationPoint()
			{
				Lat = e.Latitude,
				Lon = e.Longitude,
				Accuracy = (int)e.Accuracy,
				Height = e.Altitude,
				Speed = e.Speed
			};
			// Location.Time is milliseconds since the Unix epoch in UTC. The DateTime built here
			// has unspecified kind, which ToLocalTime treats as UTC before converting. Accuracy
			// and battery are truncated to whole numbers, so 12.9 becomes 12.
			System.DateTime time = new System.DateTime(1970, 1, 1, 0, 0, 0);
			time = time.AddMilliseconds(e.Time);
			locationPoint.PositionDate = time.ToLocalTime();
			locationPoint.BatteryStatus = (int)GetBatteryLevel();
			locationPoint.Bearing = e.Bearing;
			return locationPoint;
		}

        /// <summary>
        /// Registering a null receiver for the battery-changed action returns the last sticky
        /// broadcast without subscribing. The level is scaled to percent: level 45 with scale 50
        /// gives 90. If either extra is missing, 50 is returned.
        /// </summary>
        private float GetBatteryLevel()
        {
            Intent batteryStatus = Application.Context.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));
            int level = batteryStatus.GetIntExtra(BatteryManager.ExtraLevel, -1);
            int scale = batteryStatus.GetIntExtra(BatteryManager.ExtraScale, -1);

            if (level == -1 || scale == -1)
            {
                return 50.0f;
            }

            return ((float)level / (float)scale) * 100.0f;
        }

		private void OnLocationPointReceived(List<LocationPoint> points)
		{
            _locationPointReceived?.Invoke(points);
		}

		#endregion

		#region Geofence monitoring

		/// <summary>
		/// TrackingMode becomes All, and any mode other than GeofencingMode and All becomes
		/// GeofencingMode. The user's geofence setting is then stored as on.
		/// </summary>
		public void StartGeofenceMonitoring()
		{
			var lmMode = GeopositioningSettings.Instance.LocationManagerMode;
			switch (lmMode)
			{
				case LocationManagerState.TrackingMode:
					GeopositioningSettings.Instance.LocationManagerMode = LocationManagerState.All;
					break;
				case LocationManagerState.GeofencingMode:
				case LocationManagerState.All:
					break;
				default:
					GeopositioningSettings.Instance.LocationManagerMode = LocationManagerState.GeofencingMode;
					break;
			}
			locationManager.StartGeofenceMonitoring(typeof(PullLocationService), typeof(GeofenceTransitionsIntentService));

            ViewModelBase.DBService.SetUserGeofenceSettings(Settings.Instance.UserId, true);
		}

		/// <summary>
		/// Reverses StartGeofenceMonitoring: GeofencingMode becomes None and All becomes
		/// TrackingMode. With saveState false, monitoring still stops and geofence notifications
		/// are still cleared, but the stored user setting is left untouched.
		/// </summary>
		public void StopGeofenceMonitoring(bool saveState = true)
		{
			var lmMode = GeopositioningSettings.Instance.LocationManagerMode;
			if (lmMode == LocationManagerState.GeofencingMode)
			{
				GeopositioningSettings.Instance.LocationManagerMode = LocationManagerState.None;
			}
			else if (lmMode == LocationManagerState.All)
			{
				GeopositioningSettings.Instance.LocationManagerMode = LocationManagerState.TrackingMode;

			}
			locationManager.StopGeofenceMonitoring(typeof(PullLocationService), typeof(GeofenceTransitionsIntentService));

            PushNotificationService.Instance.CleanNotificationCenter("GEOFENCE_NOTIFICATION");

            if (saveState)
            {
                ViewModelBase.DBService.SetUserGeofenceSettings(Settings.Instance.UserId, false);
            }
		}

		public void RegisterFenceForMonitoring(Geofence fence)
		{
			this.RunGeofencingIfNeeded();

			locationManager.RegisterFenceForMonitoring(fence, typeof(PullLocationService), typeof(GeofenceTransitionsIntentService));
		}

		/// <summary>
		/// A missing current location is fetched first with a 6000 ms wait, so the fences can be
		/// sorted nearest first before they are handed to the service.
		/// </summary>
		public async Task RegisterFenceForMonitoring(IList<Geofence> fences)
		{
			this.RunGeofencingIfNeeded();

            if (locationManager.CurrentLocation == null)
            {
                locationManager.CurrentLocation = await locationManager.GetLocationAsync(6000);
            }

            var orederedFences = fences.OrderBy(f => locationManager.DistanceBetweenPoint(locationManager.CurrentLocation, new Location(f.Name)
            {
                Latitude = f.Lat,
                Longitude = f.Lon
            })).ToList();

			locationManager.RegisterFenceForMonitoring(orederedFences, typeof(PullLocationService), typeof(GeofenceTransitionsIntentService));
		}

		public void UnregisterFenceForMonitoring(Geofence fence)
		{
			locationManager.UnregisterFenceForMonitoring(fence);
		}

		/// <summary>
		/// Compares each running service's class name with the Java canonical name of
		/// PullLocationService. Any exception is reported to App Center Crashes and counts as not
		/// running.
		/// </summary>
		public bool IsPullLocationServiceRunning()
		{
			ActivityManager manager = Application.Context.GetSystemService(Context.ActivityService) as ActivityManager;
			if (manager != null)
			{
				try
				{
					var runningServices = manager.GetRunningServices(int.MaxValue);
					if (runningServices != null)
					{
						for (int i = 0; i < runningServices.Count; i++)
						{
							Type pullLocationType = typeof(PullLocationService);
                            if (runningServices[i].Service.ClassName.Equals(Java.Lang.Class.FromType(pullLocationType).CanonicalName))
                            {
								return true;
							}
						}
					}
				}
				catch (Exception e)
				{
					Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// Geofencing is started only when the pull service is not already running, both location
		/// and background location are allowed, and location is on.
		/// </summary>
		private void RunGeofencingIfNeeded()
		{
			if (!this.IsPullLocationServiceRunning() && PermissionManager.Instance.LocationAllowed && PermissionManager.Instance.BackgroundLocationAllowed && this.IsEnabled)
			{
				this.StartGeofenceMonitoring();
			}
		}
		#endregion
	}
}
