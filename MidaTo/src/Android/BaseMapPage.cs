/*
 * Provides the shared map screen that concrete map pages derive from. It inflates a common layout,
 * binds its views and lets the subclass configure them through Initialize, then hosts a MapView
 * whose GoogleMap arrives later through OnMapReady. The search, device-location, layer and
 * navigation buttons act on that map once it exists, so most handlers first check googleMap for
 * null. Location display goes through UpdatePosition, which hands off to the subclass's
 * ProcessLocationContent; when a location must be fetched first, UpdateMapWithCurrentPosition and
 * UpdateCamera run before it, and pendingAction can defer that path until a permission request
 * returns. The isChanged flag decides whether leaving the page needs confirmation in TryCancel.
 */
using global::Android.Content;
using global::Android.Gms.Maps;
using global::Android.Gms.Maps.Model;
using global::Android.Locations;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace MidaTo.Android
{
    /// <summary>
    /// Subclasses must supply Initialize, ProcessLocationContent and SaveButton_Click. The MapView
    /// lifecycle calls OnCreate, OnResume, OnPause and OnDestroy are forwarded here, so subclasses
    /// do not need to forward them.
    /// </summary>
    public abstract class BaseMapPage : BaseCancalablePage, IOnMapReadyCallback
    {
        protected MidaToTextView titleTextView;
        protected MidaToTextView positionTextView;
        protected MidaToButton saveButton;
        protected MapView mapView;
        protected GoogleMap googleMap;
        protected Marker currentMarker;
        protected MidaToEditText searchEditText;
        protected FrameLayout crossFrameLayout;
        protected LinearLayout searchPanel;
        protected LinearLayout footerPanelSection;

        /// <summary>
        /// The single coordinate the page edits or shows. While it is null, the navigation button
        /// stays hidden and NavigationButton_Click does nothing.
        /// </summary>
        protected LocationPoint internalCoordinates;
        protected LocationPoint destination;
        
        protected FrameLayout deviceLocationButton;
        protected FrameLayout mapLayerButton;
        protected FrameLayout navigationButton;

        protected bool isEmpty;
        protected bool _selectedFromMap;
        /// <summary>
        /// Set when the user picks a location through search. While true, TryCancel either asks for
        /// confirmation or refuses instead of leaving directly.
        /// </summary>
        protected bool isChanged;

        protected int _currentMapZoom = MAP_ZOOM;
        protected const int MAP_ZOOM = 13;

        protected bool showNavigationButton;
        public OnUniversalMapCallback ResultCallback { get; set; }
        public bool IsEditMode { get; set; }
        public bool ShowNavigationButton
        {
            get
            {
                return showNavigationButton;
            }
            set
            {
                showNavigationButton = value;
                // The null check lets callers set this before OnCreateView has bound the button.
                // OnCreateView applies the same visibility rule once the view exists.
                if (navigationButton != null)
                {
                    navigationButton.Visibility = internalCoordinates != null && showNavigationButton ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Remembers work to resume after the runtime permission dialog returns.
        /// OnRequestPermissionsResult runs it once and then resets it to None.
        /// </summary>
        protected PendingAction pendingAction;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            // AdjustPan keeps the map from being resized when the keyboard opens for the search
            // field. OnDestroy restores AdjustResize.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustPan);

            View v = inflater.Inflate(Resource.Layout.frag_map_content_universal, null);
            titleTextView = v.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            positionTextView = v.FindViewById<MidaToTextView>(Resource.Id.positionTextView);
            searchEditText = v.FindViewById<MidaToEditText>(Resource.Id.searchEditText);
            deviceLocationButton = v.FindViewById<FrameLayout>(Resource.Id.deviceLocationButton);
            mapLayerButton = v.FindViewById<FrameLayout>(Resource.Id.mapLayerButton);
            navigationButton = v.FindViewById<FrameLayout>(Resource.Id.navigationButton);
            crossFrameLayout = v.FindViewById<FrameLayout>(Resource.Id.crossFrameLayout);
            searchPanel = v.FindViewById<LinearLayout>(Resource.Id.searchPanel);
            footerPanelSection = v.FindViewById<LinearLayout>(Resource.Id.footerPanelSection);
            saveButton = v.FindViewById<MidaToButton>(Resource.Id.saveButton);
            // Initialize runs after every view except the map is bound. Subclass setup can use
            // those views, but googleMap is still null at this point.
            Initialize();

            mapView = v.FindViewById<MapView>(Resource.Id.mapView);
            // GetMapAsync only queues the callback, and googleMap stays null until OnMapReady
            // runs. Handlers invoked before then skip their map work.
            mapView.GetMapAsync(this);
            mapView.OnCreate(savedInstanceState);

            navigationButton.Visibility = internalCoordinates != null && showNavigationButton ? ViewStates.Visible : ViewStates.Gone;

            return v;
        }

        /// <summary>
        /// Overrides call this base first, so the style, gesture and toolbar settings are in place
        /// before they add markers.
        /// </summary>
        public virtual void OnMapReady(GoogleMap googleMap)
        {
            this.googleMap = googleMap;
            this.googleMap.SetMapStyle(MapStyleOptions.LoadRawResourceStyle(Context, Resource.Raw.map_style));
            this.googleMap.UiSettings.SetAllGesturesEnabled(true);
            this.googleMap.UiSettings.CompassEnabled = false;
            this.googleMap.UiSettings.IndoorLevelPickerEnabled = false;
            this.googleMap.UiSettings.MapToolbarEnabled = false;
            this.googleMap.UiSettings.MyLocationButtonEnabled = false;
            this.googleMap.SetIndoorEnabled(false);
            // The map starts on the normal type, which MapLayerButton_Click then toggles.
            this.googleMap.MapType = GoogleMap.MapTypeNormal;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Any exception from the map view's resume is swallowed, so a map failure does not
            // stop the page from resuming.
            try
            {
                mapView.OnResume();
            }
            catch { }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            // Only pendingAction is checked, not grantResults. The deferred action therefore runs
            // once after any permission answer and is then cleared.
            if (pendingAction == PendingAction.UpdateMapWithCurrentPosition)
            {
                UpdateMapWithCurrentPosition();

                pendingAction = PendingAction.None;
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnassignEvents. Keep the two methods in
        /// step when adding handlers.
        /// </summary>
        protected override void AssignEvents()
        {
            saveButton.Click += SaveButton_Click;
            crossFrameLayout.Click += CrossFrameLayout_Click;
            searchEditText.AfterTextChanged += SearchEditText_AfterTextChanged;
            searchEditText.EditorAction += SearchEditText_EditorAction;
            deviceLocationButton.Click += DeviceLocationButton_Click;
            mapLayerButton.Click += MapLayerButton_Click;
            navigationButton.Click += NavigationButton_Click;
        }

        protected override void UnassignEvents()
        {
            saveButton.Click -= SaveButton_Click;
            crossFrameLayout.Click -= CrossFrameLayout_Click;
            searchEditText.AfterTextChanged -= SearchEditText_AfterTextChanged;
            searchEditText.EditorAction -= SearchEditText_EditorAction;
            deviceLocationButton.Click -= DeviceLocationButton_Click;
            mapLayerButton.Click -= MapLayerButton_Click;
            navigationButton.Click -= NavigationButton_Click;
        }

        protected void CrossFrameLayout_Click(object sender, System.EventArgs e)
        {
            searchEditText.Text = string.Empty;
        }

        protected void SearchEditText_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // The clear button is shown only while the search field holds text.
            crossFrameLayout.Visibility = string.IsNullOrEmpty(searchEditText.Text) ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;
        }

        protected async void SearchEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the keyboard's Search action starts geocoding; other editor actions are
            // ignored.
            if (e.ActionId == ImeAction.Search)
            {
                // Any exception from geocoding or from the map is swallowed, so a failed search
                // ends without feedback.
                try
                {
                    Geocoder geocoder = new Geocoder(Activity, Resources.Configuration.Locale);

                    // Asks for at most one match for the typed text.
                    IList<Address> addressList = await geocoder.GetFromLocationNameAsync(searchEditText.Text, 1);

                    if (addressList != null && addressList.Count > 0)
                    {
                        Address address = addressList[0];
                        if (address != null && address.HasLatitude && address.HasLongitude && googleMap != null)
                        {
                            // The handler is detached while the field is rewritten below, so that
                            // programmatic write does not run SearchEditText_AfterTextChanged. It
                            // is reattached right after.
                            searchEditText.AfterTextChanged -= SearchEditText_AfterTextChanged;
                            string searchEditTextFormattedValue = string.Empty;
                            string countryCode = address.CountryCode;
                            string city = address.Locality;
                            // Builds the display text from the address parts. For country code XX,
                            // locality Town, thoroughfare Main Street and sub-thoroughfare 5, the
                            // result is "XX, Town, Main Street 5".
                            if (!string.IsNullOrEmpty(countryCode))
                            {
                                if (!string.IsNullOrEmpty(city))
                                {
                                    searchEditTextFormattedValue = string.Format("{0}, {1}", countryCode, city);
                                }
                                else
                                {
                                    searchEditTextFormattedValue = countryCode;
                                }
                            }
                            else if (!string.IsNullOrEmpty(city))
                            {
                                searchEditTextFormattedValue = city;
                            }

                            if (!string.IsNullOrEmpty(address.Thoroughfare))
                            {
                                searchEditTextFormattedValue += string.Format(", {0}", address.Thoroughfare);
                            }

                            if (!string.IsNullOrEmpty(address.SubThoroughfare))
                            {
                                searchEditTextFormattedValue += string.Format(" {0}", address.SubThoroughfare);
                            }

                            searchEditText.Text = searchEditTextFormattedValue;
                            searchEditText.AfterTextChanged += SearchEditText_AfterTextChanged;

                            LatLng lastPosition = new LatLng(address.Latitude, address.Longitude);

                            // The single marker is reused when one exists, so repeated searches
                            // move it rather than adding more.
                            if (currentMarker == null)
                            {
                                MarkerOptions options = new MarkerOptions()
                                    .SetPosition(lastPosition)
                                    .SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueRed));
                                currentMarker = googleMap.AddMarker(options);
                            }
                            else
                            {
                                currentMarker.Position = lastPosition;
                            }

                            MoveCamera(lastPosition);

                            // Marks the page as changed so TryCancel confirms before leaving, then
                            // lets the subclass redraw through UpdatePosition.
                            isEmpty = false;
                            _selectedFromMap = true;
                            isChanged = true;

                            UpdatePosition();
                        }
                    }
                }
                catch { }
            }
        }

        protected async void DeviceLocationButton_Click(object sender, System.EventArgs e)
        {
            // When MMOrHigher holds and location is not allowed, the tap only requests permission
            // and returns. No pendingAction is set, so the user must tap again after granting.
            if ((PermissionManager.Instance.MMOrHigher) && !PermissionManager.Instance.LocationAllowed)
            {
                PermissionManager.Instance.RequestPermissions(Activity, new string[1] { global::Android.Manifest.Permission.AccessFineLocation }, PermissionManager.LocationRequest);
                return;
            }
            
            // With location services off, a dialog is requested and UpdateDeviceLocation runs as
            // its callback with the user's answer.
            if (!LocationManager.Instance.IsEnabled)
            {
                await LocationManager.Instance.RequestLocationDialog(402, UpdateDeviceLocation);
            }
            else
            {
                UpdateDeviceLocation();
            }
        }

        /// <summary>
        /// Animates to the last known fix at MAP_ZOOM. It returns without moving when the user
        /// declined, no fix is cached, or the map is not ready.
        /// </summary>
        private void UpdateDeviceLocation(bool locationAllowed = true)
        {
            if (!locationAllowed)
            {
                return;
            }

            global::Android.Locations.Location lastLocation = LocationManager.Instance.GetLastLocation();
            if (lastLocation != null && googleMap != null)
            {
                CameraUpdate camera = CameraUpdateFactory.NewLatLngZoom(new LatLng(lastLocation.Latitude, lastLocation.Longitude), MAP_ZOOM);
                googleMap.AnimateCamera(camera);
            }
        }

        private void MapLayerButton_Click(object sender, System.EventArgs e)
        {
            if (googleMap == null)
            {
                return;
            }

            // Any type other than normal, including satellite, switches back to normal.
            if (googleMap.MapType == GoogleMap.MapTypeNormal)
            {
                googleMap.MapType = GoogleMap.MapTypeSatellite;
            }
            else
            {
                googleMap.MapType = GoogleMap.MapTypeNormal;
            }
        }

        private void NavigationButton_Click(object sender, System.EventArgs e)
        {
            if (internalCoordinates == null)
            {
                return;
            }

            // Formatting with en-US gives a dot as the decimal separator whatever the device
            // culture. For example, 59.9 is not written as 59,9, so the comma stays the separator
            // between latitude and longitude.
            CultureInfo enUS = new CultureInfo("en-US");
            var lat = internalCoordinates.Lat.ToString(enUS);
            var lon = internalCoordinates.Lon.ToString(enUS);
            
            string url = "http://maps.google.com/maps?daddr=" + lat + "," + lon;

            // Opens a view intent on the maps link, with the stored point as the destination.
            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
            StartActivity(intent);
        }

        /// <summary>
        /// Moves instantly to MAP_ZOOM (13) without animation. It assumes googleMap is already set.
        /// </summary>
        protected virtual void MoveCamera(LatLng position)
        {
            CameraUpdate camera = CameraUpdateFactory.NewLatLngZoom(position, MAP_ZOOM);
            googleMap.MoveCamera(camera);
        }

        /// <summary>
        /// Empty hook. Subclasses override it to use the location that UpdateCamera fetched.
        /// </summary>
        protected virtual void RefreshLocationContent(global::Android.Locations.Location result)
        {
        }

        /// <summary>
        /// Enables the map's my-location layer when MMOrHigher is false or location permission is
        /// granted, then delegates drawing to ProcessLocationContent. Without a map it only shows
        /// the tap prompt.
        /// </summary>
        protected void UpdatePosition(bool useZoom = false)
        {
            if (googleMap != null)
            {
                if (PermissionManager.Instance.MMOrHigher)
                {
                    if (PermissionManager.Instance.LocationAllowed)
                    {
                        googleMap.MyLocationEnabled = true;
                    }
                }
                else
                {
                    googleMap.MyLocationEnabled = true;
                }
                
                ProcessLocationContent(useZoom);
            }
            else
            {   
                positionTextView.Text = LocalizationManager.Translate("TapOnMapToSetPosition");
            }
        }

        /// <summary>
        /// Checks location services before centring on the device, like DeviceLocationButton_Click,
        /// but ends in UpdateCamera.
        /// </summary>
        protected async void UpdateMapWithCurrentPosition()
        {
            if (!LocationManager.Instance.IsEnabled)
            {
                await LocationManager.Instance.RequestLocationDialog(401, UpdateCamera);
            }
            else
            {
                UpdateCamera();
            }
        }

        /// <summary>
        /// Awaits a fresh location, hands it to RefreshLocationContent, then redraws through
        /// UpdatePosition without zoom.
        /// </summary>
        protected async void UpdateCamera(bool locationAllowed = true)
        {
            if (!locationAllowed)
            {
                return;
            }

            RefreshLocationContent(await LocationManager.Instance.GetLocationAsync());
            UpdatePosition(false);
        }

        protected abstract void Initialize();
        protected abstract void ProcessLocationContent(bool useZoom);
        protected abstract void SaveButton_Click(object sender, System.EventArgs e);
        
        public override void OnPause()
        {
            mapView?.OnPause();
            base.OnPause();
        }

        /// <summary>
        /// Restores the soft input mode set in OnCreateView, and clears the location source and
        /// my-location layer before destroying the map view.
        /// </summary>
        public override async void OnDestroy()
        {
            base.OnDestroy();
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
            if (googleMap != null)
            {
                googleMap.SetLocationSource(null);
                googleMap.MyLocationEnabled = false;
            }
            mapView?.OnDestroy();
        }

        /// <summary>
        /// With changes pending and showDialog false, returns an already completed false, so the
        /// page stays open without a prompt. With showDialog true, the default confirmation dialog
        /// decides.
        /// </summary>
        public override Task<bool> TryCancel(bool showDialog = true)
        {
            if (isChanged)
            {
                if (showDialog)
                {
                    return TryCancelWithDefaultAlertDialog();
                }
                else
                {
                    TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
                    tcs.SetResult(false);
                    return tcs.Task;
                }
            }
            else
            {
                return base.TryCancel(showDialog);
            }
        }

        public override Task<bool> ForceCancel()
        {
            return base.ForceCancel();
        }
    }
}
