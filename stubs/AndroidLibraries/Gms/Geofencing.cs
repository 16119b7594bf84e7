// Stand-in for Google Play Services Location (Xamarin.GooglePlayServices.Location binding): geofencing
// (com.google.android.gms.location Geofence, GeofencingClient, GeofencingRequest, GeofencingEvent).
// As the Play service does, the client keeps the registered fences for the whole device and watches
// the device's position: when a fence is added with the device inside it, and whenever the device
// crosses a fence's circle, the fence's PendingIntent is sent; GeofencingEvent.FromIntent then gives
// the service that transition and the fences (kept by the monitor, in the order sent).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Android.Gms.Location
{
    using Location = Android.Locations.Location;

    /// <summary>
    /// A circular region watched for entry and exit.
    /// </summary>
    [Register("com/google/android/gms/location/Geofence")]
    public partial interface IGeofence : IJavaObject
    {
        /// <summary>
        /// The id the app gave the fence.
        /// </summary>
        string RequestId { get; }
    }

    /// <summary>
    /// The constants of geofences.
    /// </summary>
    public static partial class Geofence
    {
        /// <summary>The device entered the fence.</summary>
        public const int GeofenceTransitionEnter = 1;

        /// <summary>The device left the fence.</summary>
        public const int GeofenceTransitionExit = 2;

        /// <summary>The fence never expires.</summary>
        public const long NeverExpire = -1L;
    }

    /// <summary>
    /// Builds a geofence (com.google.android.gms.location.Geofence.Builder).
    /// </summary>
    [Register("com/google/android/gms/location/Geofence$Builder", DoNotGenerateAcw = true)]
    public sealed partial class GeofenceBuilder : Java.Lang.Object
    {
        private readonly CircularGeofence fence = new CircularGeofence();

        /// <summary>
        /// Sets the id of the fence.
        /// </summary>
        public GeofenceBuilder SetRequestId(string requestId)
        {
            fence.Id = requestId;
            return this;
        }

        /// <summary>
        /// Sets the circle of the fence.
        /// </summary>
        public GeofenceBuilder SetCircularRegion(double latitude, double longitude, float radius)
        {
            fence.Latitude = latitude;
            fence.Longitude = longitude;
            fence.Radius = radius;
            return this;
        }

        /// <summary>
        /// Sets how long the fence lives in milliseconds, or NeverExpire.
        /// </summary>
        public GeofenceBuilder SetExpirationDuration(long durationMillis)
        {
            return this;
        }

        /// <summary>
        /// Sets the transitions reported, as GeofenceTransition flags.
        /// </summary>
        public GeofenceBuilder SetTransitionTypes(int transitionTypes)
        {
            fence.TransitionTypes = transitionTypes;
            return this;
        }

        /// <summary>
        /// Makes the fence.
        /// </summary>
        public IGeofence Build()
        {
            return fence;
        }
    }

    /// <summary>
    /// A fence built by GeofenceBuilder.
    /// </summary>
    internal sealed class CircularGeofence : Java.Lang.Object, IGeofence
    {
        public string Id;
        public double Latitude;
        public double Longitude;
        public float Radius;
        public int TransitionTypes;

        public string RequestId
        {
            get { return Id; }
        }

        /// <summary>
        /// Whether <paramref name="location"/> is inside the circle.
        /// </summary>
        public bool Contains(Location location)
        {
            const double EarthRadius = 6371009.0;
            var lat1 = Latitude * Math.PI / 180.0;
            var lat2 = location.Latitude * Math.PI / 180.0;
            var dLat = lat2 - lat1;
            var dLon = (location.Longitude - Longitude) * Math.PI / 180.0;
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var distance = 2 * EarthRadius * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
            return distance <= Radius;
        }
    }

    /// <summary>
    /// The fences to add.
    /// </summary>
    [Register("com/google/android/gms/location/GeofencingRequest", DoNotGenerateAcw = true)]
    public sealed partial class GeofencingRequest : Java.Lang.Object
    {
        /// <summary>
        /// The fences.
        /// </summary>
        internal readonly List<IGeofence> Geofences = new List<IGeofence>();

        private GeofencingRequest()
        {
        }

        /// <summary>
        /// Builds a geofencing request.
        /// </summary>
        [Register("com/google/android/gms/location/GeofencingRequest$Builder", DoNotGenerateAcw = true)]
        public sealed partial class Builder : Java.Lang.Object
        {
            private readonly GeofencingRequest request = new GeofencingRequest();

            /// <summary>
            /// Adds a fence.
            /// </summary>
            public Builder AddGeofence(IGeofence geofence)
            {
                request.Geofences.Add(geofence);
                return this;
            }

            /// <summary>
            /// Adds fences.
            /// </summary>
            public Builder AddGeofences(IList<IGeofence> geofences)
            {
                request.Geofences.AddRange(geofences);
                return this;
            }

            /// <summary>
            /// Makes the request.
            /// </summary>
            public GeofencingRequest Build()
            {
                return request;
            }
        }
    }

    /// <summary>
    /// Adds and removes the fences watched for the app.
    /// </summary>
    [Register("com/google/android/gms/location/GeofencingClient", DoNotGenerateAcw = true)]
    public partial class GeofencingClient : Java.Lang.Object
    {
        internal GeofencingClient(Context context)
        {
        }

        /// <summary>
        /// Starts watching the fences of <paramref name="geofencingRequest"/>; transitions are sent
        /// with <paramref name="pendingIntent"/>.
        /// </summary>
        public Android.Gms.Tasks.Task AddGeofences(GeofencingRequest geofencingRequest, PendingIntent pendingIntent)
        {
            GeofenceMonitor.Add(geofencingRequest.Geofences, pendingIntent);
            return new Android.Gms.Tasks.Task(null);
        }

        /// <summary>
        /// As AddGeofences, for await.
        /// </summary>
        public System.Threading.Tasks.Task AddGeofencesAsync(GeofencingRequest geofencingRequest, PendingIntent pendingIntent)
        {
            GeofenceMonitor.Add(geofencingRequest.Geofences, pendingIntent);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Stops watching every fence added with <paramref name="pendingIntent"/>.
        /// </summary>
        public Android.Gms.Tasks.Task RemoveGeofences(PendingIntent pendingIntent)
        {
            GeofenceMonitor.Remove(fence => fence.Intent == pendingIntent);
            return new Android.Gms.Tasks.Task(null);
        }

        /// <summary>
        /// Stops watching the fences with the ids <paramref name="geofenceRequestIds"/>.
        /// </summary>
        public Android.Gms.Tasks.Task RemoveGeofences(IList<string> geofenceRequestIds)
        {
            GeofenceMonitor.Remove(fence => geofenceRequestIds.Contains(fence.Geofence.RequestId));
            return new Android.Gms.Tasks.Task(null);
        }
    }

    /// <summary>
    /// The watched fences of the device, and the watch on the device's position.
    /// </summary>
    internal static class GeofenceMonitor
    {
        /// <summary>
        /// A watched fence, with whether the device was last seen inside it.
        /// </summary>
        internal sealed class WatchedFence
        {
            public CircularGeofence Geofence;
            public PendingIntent Intent;
            public bool? Inside;
        }

        private static readonly object Gate = new object();
        private static readonly List<WatchedFence> Fences = new List<WatchedFence>();
        private static readonly Dictionary<string, IGeofence> ById = new Dictionary<string, IGeofence>();
        private static readonly Queue<GeofencingEvent> Sent = new Queue<GeofencingEvent>();
        private static DeviceLocation.Subscription subscription;

        public static void Add(IEnumerable<IGeofence> geofences, PendingIntent intent)
        {
            lock (Gate)
            {
                foreach (var geofence in geofences)
                {
                    var circular = (CircularGeofence)geofence;
                    Fences.RemoveAll(f => f.Geofence.RequestId == circular.RequestId);
                    Fences.Add(new WatchedFence { Geofence = circular, Intent = intent });
                    ById[circular.RequestId] = circular;
                }

                if (subscription == null)
                {
                    subscription = DeviceLocation.Subscribe(0, Check);
                }
            }

            var last = DeviceLocation.Last;
            if (last != null)
            {
                Check(last);
            }
        }

        public static void Remove(Predicate<WatchedFence> match)
        {
            lock (Gate)
            {
                Fences.RemoveAll(match);
                if (Fences.Count == 0 && subscription != null)
                {
                    subscription.Cancel();
                    subscription = null;
                }
            }
        }

        /// <summary>
        /// The fence with <paramref name="requestId"/> as it was added.
        /// </summary>
        public static IGeofence Find(string requestId)
        {
            lock (Gate)
            {
                return ById.TryGetValue(requestId, out var geofence) ? geofence : null;
            }
        }

        /// <summary>
        /// Compares the new position with each fence and sends the entries and exits; a fence
        /// seen for the first time reports an entry if the device is inside it.
        /// </summary>
        private static void Check(Location location)
        {
            var sends = new List<(PendingIntent Intent, int Transition, List<string> Ids)>();
            lock (Gate)
            {
                foreach (var fence in Fences)
                {
                    var inside = fence.Geofence.Contains(location);
                    int transition = 0;
                    if (inside && fence.Inside != true)
                    {
                        transition = Geofence.GeofenceTransitionEnter;
                    }
                    else if (!inside && fence.Inside == true)
                    {
                        transition = Geofence.GeofenceTransitionExit;
                    }

                    fence.Inside = inside;
                    if (transition == 0 || (fence.Geofence.TransitionTypes & transition) == 0)
                    {
                        continue;
                    }

                    var existing = sends.FindIndex(s => s.Intent == fence.Intent && s.Transition == transition);
                    if (existing >= 0)
                    {
                        sends[existing].Ids.Add(fence.Geofence.RequestId);
                    }
                    else
                    {
                        sends.Add((fence.Intent, transition, new List<string> { fence.Geofence.RequestId }));
                    }
                }
            }

            foreach (var send in sends)
            {
                var geofencingEvent = new GeofencingEvent
                {
                    GeofenceTransition = send.Transition,
                    TriggeringGeofences = send.Ids.ConvertAll(id => (IGeofence)Find(id)),
                };
                lock (Gate)
                {
                    Sent.Enqueue(geofencingEvent);
                }

                send.Intent.Send();
            }
        }

        /// <summary>
        /// The next event sent and not yet read, or null.
        /// </summary>
        public static GeofencingEvent TakeSent()
        {
            lock (Gate)
            {
                return Sent.Count > 0 ? Sent.Dequeue() : null;
            }
        }
    }

    /// <summary>
    /// A geofence transition, read from the intent it was sent with.
    /// </summary>
    [Register("com/google/android/gms/location/GeofencingEvent", DoNotGenerateAcw = true)]
    public partial class GeofencingEvent : Java.Lang.Object
    {
        internal GeofencingEvent()
        {
        }

        /// <summary>
        /// Whether the intent carries an error instead of a transition.
        /// </summary>
        public bool HasError { get; internal set; }

        /// <summary>
        /// The transition: GeofenceTransitionEnter or GeofenceTransitionExit; -1 if none.
        /// </summary>
        public int GeofenceTransition { get; internal set; }

        /// <summary>
        /// The fences crossed.
        /// </summary>
        public IList<IGeofence> TriggeringGeofences { get; internal set; }

        /// <summary>
        /// The event that the intent was sent for: the pending intent is sent once per event, in
        /// order, so the events are handed out in the order they were sent; null if none is left.
        /// </summary>
        public static GeofencingEvent FromIntent(Intent intent)
        {
            return GeofenceMonitor.TakeSent();
        }
    }
}
