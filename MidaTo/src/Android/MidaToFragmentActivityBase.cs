/*
 * Starts geofence monitoring when an activity resumes, if the geopositioning mode or the user's
 * stored setting calls for it and monitoring is not already running with location on. The flow may
 * pass through up to two system round trips. The first is a runtime permission request, answered
 * in OnRequestPermissionsResult. The second is a location settings dialog, answered in
 * OnActivityResult with request code 0. The pendingAction field carries the intent across the
 * permission round trip, and the paths that act end in HandleGeofencing, which either stops
 * monitoring or loads stored fences and registers them.
 */
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using AndroidX.Fragment.App;
using MidaTo.Android.Adapters;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Geopositioning.Managers;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
	public abstract class MidaToFragmentActivityBase : FragmentActivity
	{
        /// <summary>
        /// Records what a permission request was made for. OnRequestPermissionsResult acts only
        /// when it is GeofencingStartApp, and resets it to None before continuing so a later
        /// unrelated result is not treated as geofencing.
        /// </summary>
        protected PendingAction pendingAction = PendingAction.None;
       
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override async void OnResume()
        {
            base.OnResume();
            bool geofencingEnabled = false;
            // geofencingEnabled starts false and is passed by reference, so the stored per-user
            // setting can switch geofencing on even when the global mode excludes it.
            ViewModelBase.DBService.GetUserGeofenceSettings(Shared.Settings.Instance.UserId, ref geofencingEnabled);

            // If is eligible  
            if ((Shared.GeopositioningSettings.Instance.LocationManagerMode == Shared.Enums.LocationManagerState.GeofencingMode ||
                Shared.GeopositioningSettings.Instance.LocationManagerMode == Shared.Enums.LocationManagerState.All) ||
                geofencingEnabled)
            {
                //if service isn't active
                if (!LocationManager.Instance.IsPullLocationServiceRunning() || !LocationManager.Instance.IsEnabled)
                {
                    //request permissions
                    if (PermissionManager.Instance.MMOrHigher)
                    {
                        // If either permission is missing, both are requested. The answer arrives
                        // asynchronously, so the flow continues in OnRequestPermissionsResult
                        // instead of here.
                        if (!PermissionManager.Instance.LocationAllowed || !PermissionManager.Instance.BackgroundLocationAllowed)
                        {
                            pendingAction = PendingAction.GeofencingStartApp;
                            System.Collections.Generic.List<string> permissions = new System.Collections.Generic.List<string>(new string[]
                            {
                                global::Android.Manifest.Permission.AccessFineLocation
                            });
                            // Background location is requested as a separate permission only from
                            // Android Q on. The request uses request code 1.
                            if (PermissionManager.Instance.QOrHigher)
                            {
                                permissions.Add(global::Android.Manifest.Permission.AccessBackgroundLocation);
                            }
                            PermissionManager.Instance.RequestPermissions(this, permissions.ToArray(), 1);
                        }
                        else
                        {
                            await TurnOnGeofencing();
                        }
                    }
                    else
                    {
                        // Below the runtime-permission threshold there is nothing to ask, so
                        // startup goes straight on.
                        await TurnOnGeofencing();
                    }

                }
            }
        }

        private async Task TurnOnGeofencing()
        {
            // When location services are off, the system dialog is shown with request code 0, and
            // the answer comes back through OnActivityResult, which hands it to HandleGeofencing.
            if (!LocationManager.Instance.IsEnabled)
            {
                await LocationManager.Instance.RequestLocationDialog(0);
            } else
            {
                HandleGeofencing(true);
            }
        }

        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (pendingAction == PendingAction.GeofencingStartApp)
            {
                pendingAction = PendingAction.None;

                // Only the first result, fine location, decides the outcome. An empty array, as
                // when the request is interrupted, counts as a denial and stops monitoring.
                if (grantResults.Length > 0 && grantResults[0] == global::Android.Content.PM.Permission.Granted)
                {
                    await TurnOnGeofencing();
                }
                else
                {
                    HandleGeofencing(false);
                }

            }

            // The permission manager is notified for every request code, after the geofencing
            // branch has reacted.
            PermissionManager.Instance.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The current page sees every activity result first, whatever its request code.
            NavigationManager.CurrentPage?.OnActivityResult(requestCode, (int)resultCode, data);

            if (requestCode == 0)
            {
                // Request code 0 is the location settings dialog opened by TurnOnGeofencing.
                HandleGeofencing(resultCode == Result.Ok);
            }

            // Every result is also offered to the location manager with its request code,
            // including code 0 already handled above.
            LocationManager.Instance.InvokePendingLocationAction(requestCode, resultCode == Result.Ok);
        }

        private async void HandleGeofencing(bool isAllowed)
        {
            // Clears the receiver's RequestSent flag whichever way the request ended, but only
            // when a receiver instance exists.
            if (LocationServiceStateReceiver.Instance != null)
                LocationServiceStateReceiver.Instance.RequestSent = false;
            if (!isAllowed)
            {
                LocationManager.Instance.StopGeofenceMonitoring(true);
                Shared.Settings.Instance.RefreshViewModels();
            }
            else
            {
                // Monitoring starts only when the stored fences load with HTTP 200. On a null
                // result or any other status nothing is registered, but the view models are still
                // refreshed below.
                var result = await GeoDataManager.Instance.GetStoredGeofencesAsync();
                if(result != null && result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    LocationManager.Instance.StartGeofenceMonitoring();
                    await LocationManager.Instance.RegisterFenceForMonitoring(result.Geofences);
                }
                Shared.Settings.Instance.RefreshViewModels();
            }
        }
    }
}
