/*
 * Shows either a list of points as map markers or a single editable point, on top of the shared
 * map page. Initialize sets the title and visible panels from IsEditMode and ListOfCoordinates.
 * OnMapReady then attaches a marker tap handler. In edit mode with no cached device location, it
 * first goes through the permission request and location lookup; otherwise it goes straight to
 * UpdatePosition. UpdatePosition calls back into ProcessLocationContent here, which adds one
 * marker per point and frames the camera around them.
 */
using global::Android.Gms.Maps;
using global::Android.Gms.Maps.Model;
using global::Android.Locations;
using global::Android.Views;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models;
using System.Collections.Generic;
using System.Linq;

namespace MidaTo.Android
{
    public class MultiPointMapPage : BaseMapPage
    {
        public List<LocationBase> ListOfCoordinates { get; set; }

        protected override void Initialize()
        {
            // Edit mode shows the save button and search panel. isEmpty records whether a point
            // was already given; with none, the footer prompts the user to tap the map.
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
                {
                    isEmpty = false;
                }
            }
            else
            {
                titleTextView.Text = LocalizationManager.Translate("ViewPosition");
                // In view mode, a supplied list hides the footer and search, and more than one
                // point switches to the plural title.
                if (ListOfCoordinates != null)
                {
                    footerPanelSection.Visibility = ViewStates.Gone;
                    searchPanel.Visibility = ViewStates.Gone;
                    if (ListOfCoordinates.Count > 1)
                    {
                        titleTextView.Text = LocalizationManager.Translate("ViewPositions");
                    }
                }
                else
                {
                    saveButton.Visibility = ViewStates.Gone;
                    searchPanel.Visibility = ViewStates.Gone;
                }
            }
        }

        protected override void SaveButton_Click(object sender, System.EventArgs e)
        {
        }

        public override void OnMapReady(GoogleMap googleMap)
        {
            base.OnMapReady(googleMap);

            googleMap.MarkerClick += (sender, args) =>
            {
                // Pin details are shown only when the list holds MapLocationPin items. The
                // marker's Tag carries the pin Id that ProcessLocationContent stored.
                if (ListOfCoordinates?.Count > 0 && ListOfCoordinates[0] is MapLocationPin)
                {
                    int routeId = System.Convert.ToInt32(args.Marker.Tag);

                    var mapPin = ListOfCoordinates.Select(lb => lb as MapLocationPin).FirstOrDefault(pin => pin.Id == routeId);

                    if (mapPin != null)
                    {
                        // Blank pin content falls back to the translated NoInstructions text.
                        string content = string.IsNullOrWhiteSpace(mapPin.Content) ? LocalizationManager.Translate("NoInstructions") : mapPin.Content;
                        ToasterManager.Show(ToasterType.None, content, null, 0, mapPin.Name);
                    }
                }
            };

            // Setting pendingAction before the request makes OnRequestPermissionsResult continue
            // with UpdateMapWithCurrentPosition once the user answers.
            if (IsEditMode && LocationManager.Instance.GetLastLocation() == null)
            {
                if ((PermissionManager.Instance.MMOrHigher) && !PermissionManager.Instance.LocationAllowed)
                {
                    pendingAction = PendingAction.UpdateMapWithCurrentPosition;
                    PermissionManager.Instance.RequestPermissions(Activity, new string[1] { global::Android.Manifest.Permission.AccessFineLocation }, PermissionManager.LocationRequest);
                }
                else
                {
                    UpdateMapWithCurrentPosition();
                }
            }
            else
            {
                UpdatePosition();
            }
        }

        protected override void ProcessLocationContent(bool useZoom)
        {
            if (ListOfCoordinates != null)
            {
                // The bounds start from the first point and widen with each later one. For points
                // (10, 20) and (12, 18) they end as southwest (10, 18) and northeast (12, 20).
                LatLng southwestLatLng = null;
                LatLng northeastLatLng = null;

                for (int i = 0; i < ListOfCoordinates.Count; i++)
                {
                    var loc = ListOfCoordinates[i];
                    if (southwestLatLng == null)
                    {
                        southwestLatLng = new LatLng(loc.Lat, loc.Lon);
                    }

                    if (northeastLatLng == null)
                    {
                        northeastLatLng = new LatLng(loc.Lat, loc.Lon);
                    }

                    LatLng lastPosition = new LatLng(loc.Lat, loc.Lon);

                    if (lastPosition.Latitude < southwestLatLng.Latitude)
                    {
                        southwestLatLng.Latitude = lastPosition.Latitude;
                    }

                    if (lastPosition.Longitude < southwestLatLng.Longitude)
                    {
                        southwestLatLng.Longitude = lastPosition.Longitude;
                    }

                    if (lastPosition.Latitude > northeastLatLng.Latitude)
                    {
                        northeastLatLng.Latitude = lastPosition.Latitude;
                    }

                    if (lastPosition.Longitude > northeastLatLng.Longitude)
                    {
                        northeastLatLng.Longitude = lastPosition.Longitude;
                    }

                    MarkerOptions options = new MarkerOptions().SetPosition(lastPosition);
                    if (loc is MapLocationPin mapPin)
                    {
                        // Completed pins are green and the rest red. The Id stored in Tag lets the
                        // click handler find the pin again.
                        options.SetIcon(BitmapDescriptorFactory.DefaultMarker(mapPin.IsCompleted ? BitmapDescriptorFactory.HueGreen : BitmapDescriptorFactory.HueRed));
                        currentMarker = googleMap.AddMarker(options);
                        currentMarker.Tag = mapPin.Id;
                    }
                    else
                    {
                        options.SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueRed));
                        // After the loop, currentMarker refers to the last marker added.
                        currentMarker = googleMap.AddMarker(options);
                    }
                }

                // A single point is centred at MAP_ZOOM rather than fitted to zero-size bounds.
                // Several points are fitted inside the bounds with 50 pixels of padding. An empty
                // list adds no markers and leaves the camera where it is.
                if (ListOfCoordinates.Count == 1)
                {
                    CameraUpdate camera = CameraUpdateFactory.NewLatLngZoom(new LatLng(ListOfCoordinates[0].Lat, ListOfCoordinates[0].Lon), MAP_ZOOM);
                    googleMap.MoveCamera(camera);
                }
                else if (ListOfCoordinates.Count > 1)
                {
                    LatLngBounds bounds = new LatLngBounds(southwestLatLng, northeastLatLng);
                    googleMap.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, 50));
                }
            }
        }
    }
}
