/*
 * Full-screen dialog that shows a titled map with a red marker at a given point and, when allowed,
 * the device's own location. When the point is null, the map view is hidden and none of its
 * lifecycle calls are made; OnStop checks the same condition before pausing and destroying it.
 * Once the map is ready it is configured and centred on the point. Then the location service and
 * the fine-location permission are checked, in that order, before the my-location layer is turned
 * on. The dialog's window is sized to the display dimensions.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.Gms.Maps;
using global::Android.Gms.Maps.Model;
using global::Android.Graphics.Drawables;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models;
using System;

namespace MidaTo.Android.Pages.Popups
{
    public class MapPopup : Dialog, IOnMapReadyCallback
    {
        private readonly LocationPoint _location;
        private Context context;
        private GoogleMap googleMap;
        private Marker currentMarker;
        private MapView mapView;

        public MapPopup(string title, LocationPoint location, Context ctx) : base(ctx, Resource.Style.NoTitleDialog)
        {
            _location = location;
            context = ctx;
            LayoutInflater inflater = LayoutInflater.FromContext(context);
            RequestWindowFeature((int)WindowFeatures.NoTitle);

            View view = inflater.Inflate(Resource.Layout.popup_map, null);
            SetContentView(view);
            MidaToTextView titleText = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            titleText.Text = title;

            FrameLayout clearLayout = view.FindViewById<FrameLayout>(Resource.Id.clearLayout);
            clearLayout.Click += (object sender, EventArgs args) => Dismiss();

            mapView = view.FindViewById<MapView>(Resource.Id.mapView);
            MidaToTextView locationText = view.FindViewById<MidaToTextView>(Resource.Id.locationText);
            MidaToButton doneButton = view.FindViewById<MidaToButton>(Resource.Id.doneButton);
            doneButton.Visibility = ViewStates.Gone;

            // MapView needs its host to forward lifecycle calls, so here the dialog itself calls
            // create and resume before asking for the map.
            if (_location != null)
            {
                mapView.OnCreate(this.OnSaveInstanceState());
                mapView.OnResume();

                mapView.GetMapAsync(this);
                // Coordinates are rounded to six decimals for display; for example, a latitude of
                // 52.3702157 shows as 52.370216.
                locationText.Text = $"{LocalizationManager.Translate("Position")}: {Math.Round(location.Lat, 6)}, {Math.Round(location.Lon, 6)}";
            }
            else
            {
                mapView.Visibility = ViewStates.Gone;
            }

            doneButton.Click += (object sender, EventArgs args) => Dismiss();
            // Copies the current window attributes and overrides only width and height, so the
            // dialog covers the display size that UIHelper reports.
            global::Android.Graphics.Point size = UIHelper.GetDisplayDimensions(context);
            WindowManagerLayoutParams layoutParams = new WindowManagerLayoutParams();
            layoutParams.CopyFrom(Window.Attributes);
            layoutParams.Width = size.X;
            layoutParams.Height = size.Y;
            Window.Attributes = layoutParams;
        }

        /// <summary>
        /// A dismissed popup is not shown again, so the map created in the constructor is paused
        /// and destroyed here.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            if (_location != null)
            {
                mapView.OnPause();
                mapView.OnDestroy();
            }
        }

        /// <summary>
        /// Callback from GetMapAsync, which is requested only when a point exists. The my-location
        /// layer first follows the current permission, and the checks further down may then turn it
        /// on.
        /// </summary>
        public async void OnMapReady(GoogleMap googleMap)
        {
            this.googleMap = googleMap;
            googleMap.UiSettings.SetAllGesturesEnabled(true);
            googleMap.UiSettings.CompassEnabled = false;
            googleMap.UiSettings.IndoorLevelPickerEnabled = false;
            googleMap.UiSettings.MapToolbarEnabled = false;

            this.ShowMyLocation(PermissionManager.Instance.LocationAllowed);

            googleMap.SetIndoorEnabled(false);
            googleMap.MapType = GoogleMap.MapTypeNormal;

            if (_location != null)
            {
                LatLng newLocationLatLng = new LatLng(_location.Lat, _location.Lon);
                // Keeps a second marker from being added if the callback runs again; the camera
                // still moves each time, at zoom level 13.
                if (currentMarker == null)
                {
                    MarkerOptions markerOptions = new MarkerOptions()
                        .SetPosition(newLocationLatLng)
                        .SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueRed));

                    currentMarker = googleMap.AddMarker(markerOptions);
                }

                CameraUpdate cameraUpdate = CameraUpdateFactory.NewLatLngZoom(newLocationLatLng, 13);
                googleMap.MoveCamera(cameraUpdate);
            }

            // With the location service off, the answer to the system dialog arrives in
            // HandleLocationPermissions; returning here avoids calling it twice.
            if (!LocationManager.Instance.IsEnabled)
            {
                await LocationManager.Instance.RequestLocationDialog(201, HandleLocationPermissions);
                return;
            }

            HandleLocationPermissions(true);
        }

        /// <summary>
        /// Does nothing when the service stays off. Otherwise it either asks for fine location,
        /// letting the permission result reach ShowMyLocation, or turns the layer on directly.
        /// </summary>
        private void HandleLocationPermissions(bool isServiceEnabled)
        { 
            if (isServiceEnabled)
            {
                if (!PermissionManager.Instance.LocationAllowed)
                {
                    PermissionManager.Instance.RequestPermissions(context,
                    new string[] { global::Android.Manifest.Permission.AccessFineLocation },
                    1,
                    ShowMyLocation);
                }
                else
                {
                    ShowMyLocation(true);
                }
            }
        }

        /// <summary>
        /// Uses googleMap, so it must not run before OnMapReady has stored the map.
        /// </summary>
        public void ShowMyLocation(bool show)
        {
            googleMap.UiSettings.MyLocationButtonEnabled = show;
            googleMap.MyLocationEnabled = show;
        }
    }
}
