// Stand-in for Google Play Services Maps (Xamarin.GooglePlayServices.Maps binding): the types of
// com.google.android.gms.maps that the app uses. Maps are not drawn on this device: a MapView hands
// its GoogleMap to the app on the UI thread, and the map keeps what the app sets on it. A tap on a MapView
// (the device's "tap") is a tap on its map where the camera looks.
using System;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Gms.Maps
{
    /// <summary>
    /// Told when a map is ready to be used.
    /// </summary>
    [Register("com/google/android/gms/maps/OnMapReadyCallback")]
    public partial interface IOnMapReadyCallback : IJavaObject
    {
        /// <summary>
        /// Called with the map once it is ready.
        /// </summary>
        void OnMapReady(GoogleMap googleMap);
    }

    /// <summary>
    /// A source of the user's location shown on a map.
    /// </summary>
    [Register("com/google/android/gms/maps/LocationSource")]
    public partial interface ILocationSource : IJavaObject
    {
    }

    /// <summary>
    /// A view that shows a map.
    /// </summary>
    [Register("com/google/android/gms/maps/MapView", DoNotGenerateAcw = true)]
    public partial class MapView : FrameLayout
    {
        private GoogleMap map;

        /// <summary>
        /// Creates the view.
        /// </summary>
        public MapView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        public MapView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes and a default style.
        /// </summary>
        public MapView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Creates the view for a Java reference.
        /// </summary>
        protected MapView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Hands the map to <paramref name="callback"/> on the UI thread.
        /// </summary>
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            map = map ?? new GoogleMap();
            Post(() => callback.OnMapReady(map));
        }

        /// <summary>
        /// A finger on the map: the map is tapped at the point its camera looks at.
        /// </summary>
        public override bool PerformClick()
        {
            map?.Tap();
            return map != null || base.PerformClick();
        }

        /// <summary>
        /// Forwards the owner's OnCreate.
        /// </summary>
        public void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Forwards the owner's OnResume.
        /// </summary>
        public void OnResume()
        {
        }

        /// <summary>
        /// Forwards the owner's OnPause.
        /// </summary>
        public void OnPause()
        {
        }

        /// <summary>
        /// Forwards the owner's OnDestroy.
        /// </summary>
        public void OnDestroy()
        {
        }
    }

    /// <summary>
    /// A map; it keeps its markers, camera and settings, and is not drawn.
    /// </summary>
    [Register("com/google/android/gms/maps/GoogleMap", DoNotGenerateAcw = true)]
    public sealed partial class GoogleMap : Java.Lang.Object
    {
        /// <summary>A road map.</summary>
        public const int MapTypeNormal = 1;

        /// <summary>A satellite map.</summary>
        public const int MapTypeSatellite = 2;

        private CameraPosition cameraPosition = new CameraPosition(0f);

        internal GoogleMap()
        {
            MapType = MapTypeNormal;
            UiSettings = new UiSettings();
        }

        #region Events

        /// <summary>
        /// Raised when the user taps the map.
        /// </summary>
        public event EventHandler<MapClickEventArgs> MapClick;

        /// <summary>
        /// Raised when the user taps a marker.
        /// </summary>
        public event EventHandler<MarkerClickEventArgs> MarkerClick;

        /// <summary>
        /// Arguments of MapClick.
        /// </summary>
        public partial class MapClickEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public MapClickEventArgs(LatLng point)
            {
                Point = point;
            }

            /// <summary>
            /// The tapped point.
            /// </summary>
            public LatLng Point { get; private set; }
        }

        /// <summary>
        /// Arguments of MarkerClick.
        /// </summary>
        public partial class MarkerClickEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public MarkerClickEventArgs(bool handled, Marker marker)
            {
                Handled = handled;
                Marker = marker;
            }

            /// <summary>
            /// Whether the handler consumed the tap.
            /// </summary>
            public bool Handled { get; set; }

            /// <summary>
            /// The tapped marker.
            /// </summary>
            public Marker Marker { get; private set; }
        }

        #endregion

        /// <summary>
        /// The kind of map: MapTypeNormal or MapTypeSatellite.
        /// </summary>
        public int MapType { get; set; }

        /// <summary>
        /// Whether the user's location is shown.
        /// </summary>
        public bool MyLocationEnabled { get; set; }

        /// <summary>
        /// The settings of the map's controls.
        /// </summary>
        public UiSettings UiSettings { get; private set; }

        /// <summary>
        /// Where the camera looks.
        /// </summary>
        public CameraPosition CameraPosition
        {
            get { return cameraPosition; }
        }

        /// <summary>
        /// The point the camera looks at, once it has been moved to one.
        /// </summary>
        internal LatLng Target { get; private set; }

        /// <summary>
        /// Raises MapClick at the point the camera looks at.
        /// </summary>
        internal void Tap()
        {
            MapClick?.Invoke(this, new MapClickEventArgs(Target ?? new LatLng(0, 0)));
        }

        /// <summary>
        /// Adds a marker.
        /// </summary>
        public Marker AddMarker(MarkerOptions options)
        {
            return new Marker(options.Position);
        }

        /// <summary>
        /// Adds a line.
        /// </summary>
        public Polyline AddPolyline(PolylineOptions options)
        {
            return new Polyline();
        }

        /// <summary>
        /// Removes the markers and lines.
        /// </summary>
        public void Clear()
        {
        }

        /// <summary>
        /// Moves the camera with an animation.
        /// </summary>
        public void AnimateCamera(CameraUpdate update)
        {
            MoveCamera(update);
        }

        /// <summary>
        /// Moves the camera.
        /// </summary>
        public void MoveCamera(CameraUpdate update)
        {
            if (update.Zoom.HasValue)
            {
                cameraPosition = new CameraPosition(update.Zoom.Value);
            }

            Target = update.Target ?? Target;
        }

        /// <summary>
        /// Turns indoor maps on or off.
        /// </summary>
        public bool SetIndoorEnabled(bool enabled)
        {
            return false;
        }

        /// <summary>
        /// Sets where the user's location comes from; null for the default.
        /// </summary>
        public void SetLocationSource(ILocationSource source)
        {
        }

        /// <summary>
        /// Sets the style of the map.
        /// </summary>
        public bool SetMapStyle(MapStyleOptions style)
        {
            return true;
        }
    }

    /// <summary>
    /// The settings of a map's controls.
    /// </summary>
    [Register("com/google/android/gms/maps/UiSettings", DoNotGenerateAcw = true)]
    public sealed partial class UiSettings : Java.Lang.Object
    {
        internal UiSettings()
        {
        }

        /// <summary>Whether the compass shows.</summary>
        public bool CompassEnabled { get; set; }

        /// <summary>Whether the indoor level picker shows.</summary>
        public bool IndoorLevelPickerEnabled { get; set; }

        /// <summary>Whether the map toolbar shows.</summary>
        public bool MapToolbarEnabled { get; set; }

        /// <summary>Whether the my-location button shows.</summary>
        public bool MyLocationButtonEnabled { get; set; }

        /// <summary>
        /// Turns every gesture on or off.
        /// </summary>
        public void SetAllGesturesEnabled(bool enabled)
        {
        }
    }

    /// <summary>
    /// A move of a map's camera.
    /// </summary>
    [Register("com/google/android/gms/maps/CameraUpdate", DoNotGenerateAcw = true)]
    public sealed partial class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(float? zoom, LatLng target = null)
        {
            Zoom = zoom;
            Target = target;
        }

        /// <summary>
        /// The point the move looks at, if any.
        /// </summary>
        internal LatLng Target { get; private set; }

        /// <summary>
        /// The zoom the move sets, if any.
        /// </summary>
        internal float? Zoom { get; private set; }
    }

    /// <summary>
    /// Makes camera moves.
    /// </summary>
    [Register("com/google/android/gms/maps/CameraUpdateFactory", DoNotGenerateAcw = true)]
    public sealed partial class CameraUpdateFactory : Java.Lang.Object
    {
        /// <summary>
        /// A move that shows <paramref name="bounds"/> with <paramref name="padding"/> pixels
        /// around.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding)
        {
            return new CameraUpdate(null);
        }

        /// <summary>
        /// A move to <paramref name="latLng"/> at <paramref name="zoom"/>.
        /// </summary>
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom)
        {
            return new CameraUpdate(zoom, latLng);
        }
    }
}
