// Stand-in for the Android platform (Xamarin.Android binding): Android.Locations.LocationManager,
// ILocationListener and Availability. The device has no receiver: its position is the one the device host
// feeds (SetLocation), which goes to every listener registered with RequestLocationUpdates.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Locations
{
    /// <summary>
    /// The state of a provider.
    /// </summary>
    public enum Availability
    {
        /// <summary>Out of service.</summary>
        OutOfService = 0,
        /// <summary>Temporarily unavailable.</summary>
        TemporarilyUnavailable = 1,
        /// <summary>Available.</summary>
        Available = 2,
    }

    /// <summary>
    /// Told of new positions.
    /// </summary>
    public partial interface ILocationListener : Android.Runtime.IJavaObject
    {
        /// <summary>A new position.</summary>
        void OnLocationChanged(Location location);

        /// <summary>A provider was disabled.</summary>
        void OnProviderDisabled(string provider);

        /// <summary>A provider was enabled.</summary>
        void OnProviderEnabled(string provider);

        /// <summary>A provider's state changed.</summary>
        void OnStatusChanged(string provider, [Android.Runtime.GeneratedEnum] Availability status, Bundle extras);
    }

    /// <summary>
    /// Gives the device's position.
    /// </summary>
    public partial class LocationManager : Java.Lang.Object
    {
        /// <summary>The GPS provider.</summary>
        public const string GpsProvider = "gps";

        /// <summary>The network provider.</summary>
        public const string NetworkProvider = "network";

        /// <summary>The passive provider.</summary>
        public const string PassiveProvider = "passive";

        private static readonly object Gate = new object();
        private static readonly List<KeyValuePair<ILocationListener, Looper>> Listeners = new List<KeyValuePair<ILocationListener, Looper>>();
        private static Location last;
        private static bool enabled = true;

        internal LocationManager()
        {
        }

        /// <summary>
        /// Feeds the device a position: it becomes the last known one and goes to every listener, on the
        /// thread of the looper it registered from.
        /// </summary>
        public static void SetLocation(double latitude, double longitude, float accuracy = 5f)
        {
            var location = new Location(GpsProvider)
            {
                Latitude = latitude,
                Longitude = longitude,
                Accuracy = accuracy,
                Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                ElapsedRealtimeNanos = SystemClock.ElapsedRealtime() * 1000000L,
            };
            KeyValuePair<ILocationListener, Looper>[] listeners;
            lock (Gate)
            {
                last = location;
                listeners = Listeners.ToArray();
            }
            foreach (var pair in listeners)
            {
                var listener = pair.Key;
                var copy = new Location(location);
                if (pair.Value != null)
                {
                    pair.Value.Enqueue(() => listener.OnLocationChanged(copy), 0, null);
                }
                else
                {
                    listener.OnLocationChanged(copy);
                }
            }
        }

        /// <summary>Forgets the listeners and the last position, and turns location on (when the device stops).</summary>
        internal static void Reset()
        {
            lock (Gate)
            {
                Listeners.Clear();
                last = null;
                enabled = true;
            }
        }

        /// <summary>Turns the device's location on or off (IsProviderEnabled); the system tells the app with PROVIDERS_CHANGED.</summary>
        public static void SetLocationEnabled(bool on)
        {
            lock (Gate)
            {
                enabled = on;
            }

            Android.App.Application.Context.SendBroadcast(new Android.Content.Intent("android.location.PROVIDERS_CHANGED"));
        }

        /// <summary>The names of every provider.</summary>
        public IList<string> AllProviders => new List<string> { GpsProvider, NetworkProvider, PassiveProvider };

        /// <summary>Whether location is on.</summary>
        public bool IsLocationEnabled
        {
            get
            {
                lock (Gate)
                {
                    return enabled;
                }
            }
        }

        /// <summary>Whether a provider is on.</summary>
        public bool IsProviderEnabled(string provider)
        {
            return provider == PassiveProvider || IsLocationEnabled;
        }

        /// <summary>The last position fed to the device, or null.</summary>
        public Location GetLastKnownLocation(string provider)
        {
            lock (Gate)
            {
                return last == null ? null : new Location(last) { Provider = provider };
            }
        }

        /// <summary>Sends new positions to <paramref name="listener"/>.</summary>
        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            RequestLocationUpdates(provider, minTimeMs, minDistanceM, listener, Looper.MyLooper() ?? Looper.MainLooper);
        }

        /// <summary>Sends new positions to <paramref name="listener"/> on the thread of <paramref name="looper"/>.</summary>
        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener, Looper looper)
        {
            lock (Gate)
            {
                Listeners.RemoveAll(l => ReferenceEquals(l.Key, listener));
                Listeners.Add(new KeyValuePair<ILocationListener, Looper>(listener, looper));
            }
        }

        /// <summary>Stops sending positions to <paramref name="listener"/>.</summary>
        public void RemoveUpdates(ILocationListener listener)
        {
            lock (Gate)
            {
                Listeners.RemoveAll(l => ReferenceEquals(l.Key, listener));
            }
        }
    }
}
