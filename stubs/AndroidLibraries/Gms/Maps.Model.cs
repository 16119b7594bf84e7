// Stand-in for Google Play Services Maps (Xamarin.GooglePlayServices.Maps binding): the types of
// com.google.android.gms.maps.model that the app uses. Maps are not drawn on this device: these hold
// what the app puts on a map.
using Android.Content;
using Android.Runtime;

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// A point on the earth in degrees.
    /// </summary>
    [Register("com/google/android/gms/maps/model/LatLng", DoNotGenerateAcw = true)]
    public sealed partial class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Creates the point (<paramref name="latitude"/>, <paramref name="longitude"/>).
        /// </summary>
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// The latitude in degrees.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// The longitude in degrees.
        /// </summary>
        public double Longitude { get; set; }
    }

    /// <summary>
    /// A rectangle of latitude and longitude.
    /// </summary>
    [Register("com/google/android/gms/maps/model/LatLngBounds", DoNotGenerateAcw = true)]
    public sealed partial class LatLngBounds : Java.Lang.Object
    {
        /// <summary>
        /// Creates the rectangle between its south-west and north-east corners.
        /// </summary>
        public LatLngBounds(LatLng southwest, LatLng northeast)
        {
        }
    }

    /// <summary>
    /// An icon of a marker.
    /// </summary>
    [Register("com/google/android/gms/maps/model/BitmapDescriptor", DoNotGenerateAcw = true)]
    public sealed partial class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor()
        {
        }
    }

    /// <summary>
    /// Makes marker icons.
    /// </summary>
    [Register("com/google/android/gms/maps/model/BitmapDescriptorFactory", DoNotGenerateAcw = true)]
    public sealed partial class BitmapDescriptorFactory : Java.Lang.Object
    {
        /// <summary>The hue of a green marker.</summary>
        public const float HueGreen = 120.0f;

        /// <summary>The hue of a red marker.</summary>
        public const float HueRed = 0.0f;

        /// <summary>
        /// The default marker icon in <paramref name="hue"/>.
        /// </summary>
        public static BitmapDescriptor DefaultMarker(float hue)
        {
            return new BitmapDescriptor();
        }
    }

    /// <summary>
    /// The description of a marker to add to a map.
    /// </summary>
    [Register("com/google/android/gms/maps/model/MarkerOptions", DoNotGenerateAcw = true)]
    public sealed partial class MarkerOptions : Java.Lang.Object
    {
        /// <summary>
        /// The position of the marker.
        /// </summary>
        internal LatLng Position;

        /// <summary>
        /// Sets the position of the marker.
        /// </summary>
        public MarkerOptions SetPosition(LatLng latlng)
        {
            Position = latlng;
            return this;
        }

        /// <summary>
        /// Sets the icon of the marker.
        /// </summary>
        public MarkerOptions SetIcon(BitmapDescriptor iconDescriptor)
        {
            return this;
        }
    }

    /// <summary>
    /// A marker on a map.
    /// </summary>
    [Register("com/google/android/gms/maps/model/Marker", DoNotGenerateAcw = true)]
    public sealed partial class Marker : Java.Lang.Object
    {
        internal Marker(LatLng position)
        {
            Position = position;
        }

        /// <summary>
        /// The position of the marker.
        /// </summary>
        public LatLng Position { get; set; }

        /// <summary>
        /// Sets the icon of the marker.
        /// </summary>
        public void SetIcon(BitmapDescriptor iconDescriptor)
        {
        }

        /// <summary>
        /// An object the app keeps with the marker.
        /// </summary>
        public Java.Lang.Object Tag { get; set; }
    }

    /// <summary>
    /// The description of a line to add to a map.
    /// </summary>
    [Register("com/google/android/gms/maps/model/PolylineOptions", DoNotGenerateAcw = true)]
    public sealed partial class PolylineOptions : Java.Lang.Object
    {
        /// <summary>
        /// Sets the width of the line in pixels.
        /// </summary>
        public PolylineOptions InvokeWidth(float width)
        {
            return this;
        }

        /// <summary>
        /// Sets the colour of the line.
        /// </summary>
        public PolylineOptions InvokeColor(int color)
        {
            return this;
        }

        /// <summary>
        /// Adds the points of the line.
        /// </summary>
        public PolylineOptions AddAll(Java.Lang.IIterable points)
        {
            return this;
        }
    }

    /// <summary>
    /// A line on a map.
    /// </summary>
    [Register("com/google/android/gms/maps/model/Polyline", DoNotGenerateAcw = true)]
    public sealed partial class Polyline : Java.Lang.Object
    {
        internal Polyline()
        {
        }
    }

    /// <summary>
    /// Where the camera of a map looks.
    /// </summary>
    [Register("com/google/android/gms/maps/model/CameraPosition", DoNotGenerateAcw = true)]
    public sealed partial class CameraPosition : Java.Lang.Object
    {
        internal CameraPosition(float zoom)
        {
            Zoom = zoom;
        }

        /// <summary>
        /// The zoom level.
        /// </summary>
        public float Zoom { get; private set; }
    }

    /// <summary>
    /// The style of a map.
    /// </summary>
    [Register("com/google/android/gms/maps/model/MapStyleOptions", DoNotGenerateAcw = true)]
    public sealed partial class MapStyleOptions : Java.Lang.Object
    {
        private MapStyleOptions()
        {
        }

        /// <summary>
        /// The style in the raw resource <paramref name="resourceId"/>.
        /// </summary>
        public static MapStyleOptions LoadRawResourceStyle(Context clientContext, int resourceId)
        {
            return new MapStyleOptions();
        }
    }
}
