// Stand-in for Google Play Services Location (Xamarin.GooglePlayServices.Location binding): the types
// of com.google.android.gms.location that the app uses. The fused provider hands the app the device's
// position: the last one it knows and, while updates are requested, the current one at once (as a
// first fix) and then each new one, all taken from the platform's LocationManager (the device). The
// settings check succeeds while the device's location is on.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Location
{
    using Location = Android.Locations.Location;

    /// <summary>
    /// Told of new locations.
    /// </summary>
    [Register("com/google/android/gms/location/LocationListener")]
    public partial interface ILocationListener : IJavaObject
    {
        /// <summary>
        /// Called with a new location.
        /// </summary>
        void OnLocationChanged(Location location);
    }

    /// <summary>
    /// The fused location provider, reached through a GoogleApiClient.
    /// </summary>
    [Register("com/google/android/gms/location/FusedLocationProviderApi")]
    public partial interface IFusedLocationProviderApi : IJavaObject
    {
        /// <summary>
        /// The last known location of the device, or null.
        /// </summary>
        Location GetLastLocation(GoogleApiClient client);

        /// <summary>
        /// Starts handing new locations to <paramref name="listener"/> on the UI thread.
        /// </summary>
        System.Threading.Tasks.Task<Statuses> RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener);

        /// <summary>
        /// Stops handing new locations to <paramref name="listener"/>.
        /// </summary>
        System.Threading.Tasks.Task<Statuses> RemoveLocationUpdates(GoogleApiClient client, ILocationListener listener);
    }

    /// <summary>
    /// The location settings API, reached through a GoogleApiClient.
    /// </summary>
    [Register("com/google/android/gms/location/SettingsApi")]
    public partial interface ISettingsApi : IJavaObject
    {
    }

    /// <summary>
    /// The asynchronous calls of ISettingsApi.
    /// </summary>
    public static partial class ISettingsApiExtensions
    {
        /// <summary>
        /// Checks whether the device's settings let <paramref name="locationSettingsRequest"/> be
        /// met: success while the device's GPS is on, otherwise a status that needs resolving.
        /// </summary>
        public static System.Threading.Tasks.Task<LocationSettingsResult> CheckLocationSettingsAsync(this ISettingsApi self, GoogleApiClient client, LocationSettingsRequest locationSettingsRequest)
        {
            var on = DeviceLocation.Manager.IsProviderEnabled(Android.Locations.LocationManager.GpsProvider);
            var status = new Statuses(on ? CommonStatusCodes.Success : CommonStatusCodes.ResolutionRequired);
            return System.Threading.Tasks.Task.FromResult(new LocationSettingsResult(status));
        }
    }

    /// <summary>
    /// The outcome of a location settings check.
    /// </summary>
    [Register("com/google/android/gms/location/LocationSettingsResult", DoNotGenerateAcw = true)]
    public sealed partial class LocationSettingsResult : Java.Lang.Object
    {
        internal LocationSettingsResult(Statuses status)
        {
            Status = status;
        }

        /// <summary>
        /// The status of the check.
        /// </summary>
        public Statuses Status { get; private set; }
    }

    /// <summary>
    /// The entry points of the location APIs.
    /// </summary>
    [Register("com/google/android/gms/location/LocationServices", DoNotGenerateAcw = true)]
    public sealed partial class LocationServices : Java.Lang.Object
    {
        /// <summary>
        /// The location API, to add to a GoogleApiClient.
        /// </summary>
        public static Api API { get; } = new Api();

        /// <summary>
        /// The fused location provider.
        /// </summary>
        public static IFusedLocationProviderApi FusedLocationApi { get; } = new FusedLocationProvider();

        /// <summary>
        /// The location settings API.
        /// </summary>
        public static ISettingsApi SettingsApi { get; } = new SettingsApiImpl();

        /// <summary>
        /// The geofencing client of <paramref name="context"/>.
        /// </summary>
        public static GeofencingClient GetGeofencingClient(Context context)
        {
            return new GeofencingClient(context);
        }

        private sealed class SettingsApiImpl : Java.Lang.Object, ISettingsApi
        {
        }
    }

    /// <summary>
    /// What kind of location updates are wanted.
    /// </summary>
    [Register("com/google/android/gms/location/LocationRequest", DoNotGenerateAcw = true)]
    public sealed partial class LocationRequest : Java.Lang.Object
    {
        /// <summary>The most accurate locations.</summary>
        public const int PriorityHighAccuracy = 100;

        /// <summary>
        /// The wanted time between updates in milliseconds.
        /// </summary>
        internal long Interval = 3600000;

        /// <summary>
        /// Sets the shortest time between updates in milliseconds.
        /// </summary>
        public LocationRequest SetFastestInterval(long millis)
        {
            return this;
        }

        /// <summary>
        /// Sets the wanted time between updates in milliseconds.
        /// </summary>
        public LocationRequest SetInterval(long millis)
        {
            Interval = millis;
            return this;
        }

        /// <summary>
        /// Sets the priority, such as PriorityHighAccuracy.
        /// </summary>
        public LocationRequest SetPriority(int priority)
        {
            return this;
        }
    }

    /// <summary>
    /// The location requests to check the settings for.
    /// </summary>
    [Register("com/google/android/gms/location/LocationSettingsRequest", DoNotGenerateAcw = true)]
    public sealed partial class LocationSettingsRequest : Java.Lang.Object
    {
        private LocationSettingsRequest()
        {
        }

        /// <summary>
        /// Builds a settings request.
        /// </summary>
        [Register("com/google/android/gms/location/LocationSettingsRequest$Builder", DoNotGenerateAcw = true)]
        public sealed partial class Builder : Java.Lang.Object
        {
            /// <summary>
            /// Adds a location request.
            /// </summary>
            public Builder AddLocationRequest(LocationRequest request)
            {
                return this;
            }

            /// <summary>
            /// Whether the dialog is always shown when the settings need changing.
            /// </summary>
            public Builder SetAlwaysShow(bool show)
            {
                return this;
            }

            /// <summary>
            /// Makes the request.
            /// </summary>
            public LocationSettingsRequest Build()
            {
                return new LocationSettingsRequest();
            }
        }
    }

    /// <summary>
    /// The fused provider: the device's position from the platform's LocationManager.
    /// </summary>
    internal sealed class FusedLocationProvider : Java.Lang.Object, IFusedLocationProviderApi
    {
        private readonly Dictionary<ILocationListener, DeviceLocation.Subscription> subscriptions = new Dictionary<ILocationListener, DeviceLocation.Subscription>();

        public Location GetLastLocation(GoogleApiClient client)
        {
            return DeviceLocation.Last;
        }

        public System.Threading.Tasks.Task<Statuses> RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener)
        {
            lock (subscriptions)
            {
                if (subscriptions.TryGetValue(listener, out var old))
                {
                    old.Cancel();
                }

                subscriptions[listener] = DeviceLocation.Subscribe(request.Interval, listener.OnLocationChanged);
            }

            return System.Threading.Tasks.Task.FromResult(new Statuses(CommonStatusCodes.Success));
        }

        public System.Threading.Tasks.Task<Statuses> RemoveLocationUpdates(GoogleApiClient client, ILocationListener listener)
        {
            lock (subscriptions)
            {
                if (subscriptions.TryGetValue(listener, out var old))
                {
                    old.Cancel();
                    subscriptions.Remove(listener);
                }
            }

            return System.Threading.Tasks.Task.FromResult(new Statuses(CommonStatusCodes.Success));
        }
    }

    /// <summary>
    /// The device's position, from the platform's LocationManager (GPS provider).
    /// </summary>
    internal static class DeviceLocation
    {
        /// <summary>
        /// The platform's location manager.
        /// </summary>
        public static Android.Locations.LocationManager Manager
        {
            get { return (Android.Locations.LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService); }
        }

        /// <summary>
        /// The last position the device knows, or null.
        /// </summary>
        public static Location Last
        {
            get { return Manager.GetLastKnownLocation(Android.Locations.LocationManager.GpsProvider); }
        }

        /// <summary>
        /// Hands each new position to <paramref name="onLocation"/> until the subscription is
        /// cancelled, on the thread that subscribed (the UI thread when it has no looper). As a
        /// provider's first fix after a request, the device's current position, if it has one, is
        /// handed over at once (posted), timed now.
        /// </summary>
        public static Subscription Subscribe(long intervalMillis, Action<Location> onLocation)
        {
            var subscription = new Subscription(onLocation);
            var looper = Looper.MyLooper() ?? Looper.MainLooper;
            Manager.RequestLocationUpdates(Android.Locations.LocationManager.GpsProvider, intervalMillis, 0f, subscription, looper);
            var last = Last;
            if (last != null)
            {
                new Handler(looper).Post(() =>
                {
                    if (!subscription.Cancelled)
                    {
                        subscription.OnLocationChanged(new Location(last) { Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
                    }
                });
            }

            return subscription;
        }

        /// <summary>
        /// A platform location listener that forwards positions.
        /// </summary>
        public sealed class Subscription : Java.Lang.Object, Android.Locations.ILocationListener
        {
            private readonly Action<Location> onLocation;

            /// <summary>
            /// Creates a listener that forwards to <paramref name="onLocation"/>.
            /// </summary>
            public Subscription(Action<Location> onLocation)
            {
                this.onLocation = onLocation;
            }

            /// <summary>Set once the subscription is cancelled.</summary>
            public bool Cancelled;

            /// <summary>
            /// Stops the positions.
            /// </summary>
            public void Cancel()
            {
                Cancelled = true;
                Manager.RemoveUpdates(this);
            }

            /// <summary>
            /// Forwards a new position.
            /// </summary>
            public void OnLocationChanged(Location location)
            {
                onLocation(location);
            }

            /// <summary>
            /// Not used.
            /// </summary>
            public void OnProviderDisabled(string provider)
            {
            }

            /// <summary>
            /// Not used.
            /// </summary>
            public void OnProviderEnabled(string provider)
            {
            }

            /// <summary>
            /// Not used.
            /// </summary>
            public void OnStatusChanged(string provider, [GeneratedEnum] Android.Locations.Availability status, Bundle extras)
            {
            }
        }
    }
}
