/*
 * Shows or picks one map location. In edit mode, tapping the map places or moves a red marker and
 * writes its position into Coordinates, and Save passes the coordinates to ResultCallback with a
 * flag recording whether they came from a tap. OnMapReady seeds missing coordinates from the last
 * known location, or else requests location permission or the current position.
 * ProcessLocationContent draws the marker, sets the camera and shows the position label.
 * Coordinates, the marker, and the isEmpty and isChanged flags are shared state declared in
 * BaseMapPage.
 */
using global::Android.Gms.Maps;
using global::Android.Gms.Maps.Model;
using global::Android.Locations;
using global::Android.Widget;
using global::Android.Views;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class SingleiPointMapPage : BaseMapPage
    {
        /// <summary>
        /// Hides the base property. The setter copies Lat and Lon into one internal object,
        /// creating it on first use, so the caller's object is never stored; null clears it.
        /// </summary>
        public new Shared.Models.LocationPoint Coordinates
        {
            get { return internalCoordinates; }
            set
            {
                if (value == null)
                {
                    internalCoordinates = null;
                    return;
                }

                if (internalCoordinates == null)
                {
                    internalCoordinates = new Shared.Models.LocationPoint();
                }

                internalCoordinates.Lat = value.Lat;
                internalCoordinates.Lon = value.Lon;

                if (navigationButton != null)
                {
                    navigationButton.Visibility = showNavigationButton ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// The navigation button is visible only while a destination is set.
        /// </summary>
        public Shared.Models.LocationPoint Destination
        {
            get { return destination; }
            set
            {
                destination = value;
                if (navigationButton != null)
                {
                    navigationButton.Visibility = destination == null ? ViewStates.Gone : ViewStates.Visible;
                }
            }
        }

        protected override void Initialize()
        {
            // In edit mode, isEmpty marks that nothing has been picked yet, which makes Save show
            // an alert instead of returning. View mode hides saving and search and leaves isEmpty
            // unchanged.
            if (IsEditMode)
            {
                titleTextView.Text = LocalizationManager.Translate("SetPosition");

                saveButton.Visibility = ViewStates.Visible;
                searchPanel.Visibility = ViewStates.Visible;

                if (internalCoordinates == null)
                {
                    isEmpty = true;
                    positionTextView.Text = LocalizationManager.Translate("TapOnMapToSetPosition");
                }
                else
                    isEmpty = false;
            }
            else
            {
                titleTextView.Text = LocalizationManager.Translate("ViewPosition");
                saveButton.Visibility = ViewStates.Gone;
                searchPanel.Visibility = ViewStates.Gone;
            }

        }

        protected void GoogleMap_MapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            if (IsEditMode)
            {
                isEmpty = false;

                if (currentMarker == null)
                {
                    var marker = new MarkerOptions()
                        .SetPosition(e.Point)
                        .SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueRed));
                    currentMarker = googleMap.AddMarker(marker);
                }
                else
                {
                    currentMarker.Position = e.Point;
                }

                // Coordinates is non-null here because OnMapReady assigns it in the same call that
                // subscribes this handler.
                Coordinates.Lat = e.Point.Latitude;
                Coordinates.Lon = e.Point.Longitude;

                UpdatePosition(true);
                // Tells ResultCallback that the point came from a map tap.
                _selectedFromMap = true;
                isChanged = true;
            }

        }

        #region Navigation

        protected override void SaveButton_Click(object sender, System.EventArgs e)
        {
            // Saving with nothing picked shows a prompt and keeps the page open.
            if (isEmpty)
            {
                AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("TapOnMapToSetPosition"), LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            ResultCallback?.Invoke(Coordinates, _selectedFromMap);
            NavigationManager.Backward();
        }

        protected override void ProcessLocationContent(bool useZoom)
        {
            var latLng = new LatLng(Coordinates.Lat, Coordinates.Lon);

            // A marker is added only once, and never for an empty selection. Later taps move the
            // existing marker.
            if (currentMarker == null && !isEmpty)
            {
                var marker = new MarkerOptions()
                    .SetPosition(latLng)
                    .SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueRed));
                currentMarker = googleMap.AddMarker(marker);
            }

            float zoom = 5;

            // Zoom stays at 5 when either coordinate is exactly 0, as with the 0,0 fallback from
            // RefreshLocationContent. Otherwise it keeps the current zoom when useZoom is set, or
            // uses 13. For example, (45.1, 9.2) with useZoom false moves the camera to zoom 13.
            if (latLng.Latitude != 0 && latLng.Longitude != 0)
            {
                zoom = useZoom ? googleMap.CameraPosition.Zoom : 13;
            }

            var update = CameraUpdateFactory.NewLatLngZoom(latLng, zoom);
            googleMap.MoveCamera(update);

            // The label rounds to 6 decimals, so 45.1234567 shows as 45.123457.
            if(!isEmpty)
                positionTextView.Text = $"{LocalizationManager.Translate("Position")}: {System.Math.Round(Coordinates.Lat, 6)}, {System.Math.Round(Coordinates.Lon, 6)}";
        }

        /// <summary>
        /// Copies the new camera target into Coordinates, so Save returns it. The marker is not
        /// moved.
        /// </summary>
        protected override void MoveCamera(LatLng position)
        {
            base.MoveCamera(position);
            if (Coordinates != null)
            {
                Coordinates.Lon = position.Longitude;
                Coordinates.Lat = position.Latitude;
            }
        }

        public override void OnMapReady(GoogleMap googleMap)
        {
            base.OnMapReady(googleMap);

            googleMap.MapClick += GoogleMap_MapClick;

            // When no coordinates were given, an empty point is created. In edit mode it is filled
            // from the last known location if there is one.
            if (Coordinates == null)
            {
                Coordinates = new Shared.Models.LocationPoint();

                if (IsEditMode)
                {

                    Location lastKnownLocation = LocationManager.Instance.GetLastLocation();

                    if (lastKnownLocation == null)
                    {
                        if (PermissionManager.Instance.MMOrHigher && !PermissionManager.Instance.LocationAllowed)
                        {
                            // Remembers the pending update so it can run after the permission
                            // answer arrives.
                            pendingAction = PendingAction.UpdateMapWithCurrentPosition;
                            PermissionManager.Instance.RequestPermissions(Activity, new[] { global::Android.Manifest.Permission.AccessFineLocation }, PermissionManager.LocationRequest);
                        }
                        else
                        {
                            UpdateMapWithCurrentPosition();
                        }
                    }
                    else
                    {
                        Coordinates.Lat = lastKnownLocation.Latitude;
                        Coordinates.Lon = lastKnownLocation.Longitude;
                    }
                }
            }

            // Runs in every case, so the map reflects whatever coordinates are set at this point.
            UpdatePosition(false);
        }

        protected override void RefreshLocationContent(Location result)
        {
            // A null result falls back to 0,0, which ProcessLocationContent shows at zoom 5. Both
            // branches go through the setter, which copies the values into the internal object.
            if (result == null)
                Coordinates = new Shared.Models.LocationPoint() { Lat = 0, Lon = 0 };
            else
                Coordinates = new Shared.Models.LocationPoint() { Lat = result.Latitude, Lon = result.Longitude };
        }
    }
    #endregion
}
