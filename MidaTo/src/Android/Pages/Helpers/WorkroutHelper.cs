/*
 * Starts opening a work route's detail page from Android UI code. Routes with GPS must first pass
 * three checks in order: runtime location permissions, then the device location service, then a
 * waiting popup that has to get a position fix. Any check that fails ends the progress indicator
 * and stops. Routes without GPS, and GPS routes that pass every check, go to
 * ContinueLoadWorkroute. That method asks the shared view model to make the route current and
 * moves forward to the submittal page only on an HTTP OK result. The methods keep no state of
 * their own and rely on the singleton managers.
 */
using global::Android.Content;
using global::Android.OS;
using global::Android.Provider;
using global::Android.Widget;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results.WorkRoutes;
using MidaTo.Shared.Models.WorkRoutes;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MidaTo.Android.Pages.Helpers
{
    public class WorkroutHelper
    {
        /// <summary>
        /// Routes a single route through the checks chosen by its HasGps flag. When permissions are
        /// missing, the request is sent and the method returns at once. Nothing continues on its
        /// own after the user answers, so navigation has to be started again.
        /// </summary>
        public static async Task NavigateToWorkrout(Workroute route, Context context)
        {
            if (route.HasGps)
            {
                // Check if it has permissions
                if (PermissionManager.Instance.MMOrHigher)
                {
                    // Both foreground and background location must be allowed; if either is
                    // missing, the whole set is requested again.
                    if (!PermissionManager.Instance.LocationAllowed ||
                        !PermissionManager.Instance.BackgroundLocationAllowed)
                    {
                        List<string> permissionsList = new List<string>
                        {
                            global::Android.Manifest.Permission.AccessFineLocation
                        };

                        // Background location is a separate runtime permission only from Android Q
                        // on, so older versions request fine location alone.
                        if (PermissionManager.Instance.QOrHigher)
                        {
                            permissionsList.Add(global::Android.Manifest.Permission.AccessBackgroundLocation);
                        }

                        PermissionManager.Instance.RequestPermissions(context,
                            permissionsList.ToArray(),
                            1);

                        ProgressManager.End();

                        return;
                    }
                }
                
                // Check if the GPS location is enabled
                if (!LocationManager.Instance.IsEnabled)
                {
                    // Runs after the location dialog closes. When services stay off, the progress
                    // indicator ends and nothing else happens.
                    Action<bool> turnOnGpsHandler = async (bool turnedOn) =>
                    {
                        if (turnedOn)
                        {
                            await ShowWaitForSecuredPopup(route, context);
                        }
                        else
                        {
                            ProgressManager.End();
                        }
                    };

                    // The dialog's answer arrives through the handler, not through the awaited
                    // call, so the method returns right after starting it.
                    await LocationManager.Instance.RequestLocationDialog(505, turnOnGpsHandler);
                    return;
                }

                await ShowWaitForSecuredPopup(route, context);
            }
            else
            {
                await ContinueLoadWorkroute(route);
            }
        }

        /// <summary>
        /// Uses only the first item of the result; an empty list does nothing and leaves the
        /// progress indicator as it is.
        /// </summary>
        public static async Task NavigateToWorkrout(WorkroutesResult resultGetWorkRoute, Context context)
        {
            if (resultGetWorkRoute.Items.Count > 0)
            {
                await NavigateToWorkrout(resultGetWorkRoute.Items[0], context);
            }
        }

        private static void ShowActivateGpsPopup(Context context)
        {
            GPSActivatePopup gpsActivatePopup = new GPSActivatePopup(context);
            gpsActivatePopup.ActivateSelectedCallback += () =>
            {
                Intent settingsIntent = new Intent(global::Android.Provider.Settings.ActionLocationSourceSettings);
                context.StartActivity(settingsIntent);
            };
            gpsActivatePopup.ShowAsDropDown();
        }

        /// <summary>
        /// Shows a waiting popup until a position fix comes back. The route loads only when a point
        /// is returned; without one the progress indicator ends and the location is reported
        /// unknown. The popup is dismissed either way.
        /// </summary>
        private static async Task ShowWaitForSecuredPopup(Workroute route, Context context)
        {
            GPSSecuredPopup gpsSecuredPopup = new GPSSecuredPopup(context);
            gpsSecuredPopup.ShowAsDropDown();
            var point = await LocationManager.Instance.GetPointAsync();
            if (point != null)
            {
                await ContinueLoadWorkroute(route);
            }
            else
            {
                ProgressManager.End();
                AlertManager.Show(
                    LocalizationManager.Translate("Error"),
                    LocalizationManager.Translate("UnknownLocation"),
                    LocalizationManager.Translate("Ok")
                );
            }

            gpsSecuredPopup.Dismiss();
        }

        /// <summary>
        /// On success the view model holds the route as its current item before the details page is
        /// opened. On any non-OK status the indicator ends and the result's own title and error
        /// text are shown.
        /// </summary>
        private static async Task ContinueLoadWorkroute(Workroute route)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            var result = await WorkRoutesViewModel.Instance.SetCurrentItemAsync(route.Id);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(
                    result.Title,
                    result.Error,
                    LocalizationManager.Translate("Ok")
                );
            }
            else
            {
                NavigationManager.Forward(typeof(WorkRouteDetailsSubmittalPage));
            }
        }
    }
}
