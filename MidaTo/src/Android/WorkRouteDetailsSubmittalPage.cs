/*
 * Shows one work route's stops in two sections, not yet completed and completed, taken from
 * WorkRoutesViewModel.CurrentItem, with options to view them on a map and to sort them by GPS
 * distance. Sorting by GPS first passes through a runtime location permission request and then a
 * request to turn on location, and either one can resume the sort through a callback.
 * Pull-to-refresh reloads the route, reapplies the saved sort and rebuilds both section adapters,
 * so handlers are detached before it and reattached after it. TryCancel and ForceCancel finish the
 * route through CompliteWorkRouteAsync; TryCancel asks the user before forcing it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.WorkRoutes;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    public class WorkRouteDetailsSubmittalPage : BaseCancalablePage
    {
        #region Fields
        private MidaTo.Android.Adapters.WorkRouteDetailsSubmittalAdapter uncompletedAdapter;
        private MidaTo.Android.Adapters.WorkRouteDetailsSubmittalAdapter completedAdapter;
        /// <summary>
        /// Sections adapter over uncompletedAdapter (untitled section) and completedAdapter
        /// ("Completed"). All three are replaced each time WorkRoutesSection runs.
        /// </summary>
        private SectionsAdapter adapter;

        private MidaToTextView headerSection;
        private LinearLayout locationPanel;
        private LinearLayout seeOnMapSection;
        private LinearLayout sortByGpsSection;
        private MidaToCheckBox sortByGpsCheckBox;
        private MidaToWorkroutesDashboard listView;
        private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeRefreshLayout;
        #endregion

        #region Properties
        private WorkRoutesViewModel ViewModel => WorkRoutesViewModel.Instance;
        /// <summary>
        /// Reads ViewModel.CurrentItem on every access, so once the view model replaces its current
        /// route the page sees the new one.
        /// </summary>
        private Workroute CurrentItem => ViewModel.CurrentItem;
        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.layout_work_route_details_submittal_page, null);

            headerSection = view.FindViewById<MidaToTextView>(Resource.Id.header_section);
            seeOnMapSection = view.FindViewById<LinearLayout>(Resource.Id.see_on_map_section);
            sortByGpsSection = view.FindViewById<LinearLayout>(Resource.Id.sort_by_gps_section);
            sortByGpsCheckBox = view.FindViewById<MidaToCheckBox>(Resource.Id.sort_by_gps_checkbox);
            locationPanel = view.FindViewById<LinearLayout>(Resource.Id.locationPanel);
            listView = view.FindViewById<MidaToWorkroutesDashboard>(Resource.Id.listView);
            swipeRefreshLayout = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipeRefresh);
            
            Initialize();
            return view;
        }

        /// <summary>
        /// The sort is retried only when the permission was granted; a denial ends it instead of
        /// asking again.
        /// </summary>
        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            // Index 0 is the single fine-location permission requested in PerformSortByGps. An
            // empty array, which Android returns when the request is cancelled, skips the sort.
            if (grantResults.Length > 0 && grantResults[0] == global::Android.Content.PM.Permission.Granted)
                await this.PerformSortByGps();

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        #region Base

        protected void Initialize()
        {
            string userId = Settings.Instance.UserId;
            // The help dialog needs all three conditions: a known user, no stored guide state for
            // that user, and no earlier showing recorded in Settings.
            if (!string.IsNullOrEmpty(userId) && !ViewModelBase.DBService.GetWRGuideState(userId) && !Settings.Instance.WRHelpShown)
            {
                ShowSwipeAlert();
            }

            // The header and the location panel read CurrentItem, and WorkRoutesSection creates
            // the adapters that AssignEvents subscribes to.
            this.HeaderSection();
            this.LocationPanelSection();
            this.SortByGPSSection();
            this.WorkRoutesSection();
            swipeRefreshLayout.Enabled = true;
        }

        private void ShowSwipeAlert()
        {
            // Recorded before the dialog appears, so a later Initialize skips the dialog whichever
            // button is pressed.
            Settings.Instance.WRHelpShown = true;

            KeyValuePair<string, Action> mainButton = new KeyValuePair<string, Action>(ViewModelBase.StringService.Ok, null);
            // Only this button carries an action, which passes 1 to SetWRGuideState; the Ok button
            // has none.
            KeyValuePair<string, Action> auxButton = new KeyValuePair<string, Action>(LocalizationManager.Translate("DontShowAgain"), () => ViewModel.SetWRGuideState(1));
            AlertManager.ShowWithImage(LocalizationManager.Translate("SlideHelpDialogTitle"), LocalizationManager.Translate("SlideHelpDialogText"), new KeyValuePair<string, Action>[] { mainButton, auxButton }, false);
        }

        #endregion

        #region HeaderSection
        private void HeaderSection()
        {
            headerSection.Text = CurrentItem.Name;
        }
        #endregion

        #region LocationPanelSection
        private void LocationPanelSection()
        {
            // The map row is hidden when the route has no GPS action. The same flag is passed to
            // both adapters.
            locationPanel.Visibility = CurrentItem.ShowGpsAction ? ViewStates.Visible : ViewStates.Gone;
        }
        #endregion

        #region SortByGPSSection
        private void SortByGPSSection()
        {
            // Shows the sort choice saved on the view model. After this, the checkbox changes only
            // in SortByGPSAction.
            sortByGpsCheckBox.Checked = ViewModel.SortByGps;
        }
        #endregion
        
        #region WorkRoutesSection
        /// <summary>
        /// Builds new adapters from the route's current lists on each call, so it is run again
        /// after a refresh to pick up new instances. With HasOptionalSubmittalView, uncompleted
        /// rows show the check icon and a clickable distance, while completed rows always get false
        /// for the optional view. Without it, uncompleted rows hide the check icon.
        /// </summary>
        private void WorkRoutesSection()
        {
            adapter = new SectionsAdapter(Activity);
            uncompletedAdapter = new MidaTo.Android.Adapters.WorkRouteDetailsSubmittalAdapter(Activity, CurrentItem.UncomplitedInstances, CurrentItem.ShowGpsAction, CurrentItem.HasOptionalSubmittalView);
            completedAdapter = new MidaTo.Android.Adapters.WorkRouteDetailsSubmittalAdapter(Activity, CurrentItem.ComplitedInstances, CurrentItem.ShowGpsAction, false);

            adapter.AddSection(string.Empty, uncompletedAdapter);
            adapter.AddSection(LocalizationManager.Translate("Completed"), completedAdapter);

            if (CurrentItem.HasOptionalSubmittalView)
            {
                uncompletedAdapter.DontShowCheckIcon = false;
                uncompletedAdapter.DistanceClickable = true;
                completedAdapter.DistanceClickable = false;
            }
            else
            {
                uncompletedAdapter.DontShowCheckIcon = true;
            }

            listView.Adapter = adapter;
        }
        #endregion

        #region Events

        protected override void AssignEvents()
        {
            this.sortByGpsSection.Click += this.SortByGpsSection_Click;
            this.seeOnMapSection.Click += this.SeeOnMapSection_Click;
           
            this.uncompletedAdapter.DetailsClicked += this.UncompletedAdapter_DetailsClicked;
            this.uncompletedAdapter.InstructionsClicked += this.UncompletedAdapter_InstructionsClicked;

            this.completedAdapter.DetailsClicked += this.CompletedAdapter_DetailsClicked;
            this.completedAdapter.InstructionsClicked += this.CompletedAdapter_InstructionsClicked;

            // CompleteClicked is attached only for routes with the optional submittal view.
            // UnassignEvents removes it either way, which C# treats as a no-op when it was never
            // attached.
            if (this.CurrentItem.HasOptionalSubmittalView)
            {
                this.uncompletedAdapter.CompleteClicked += this.UncompletedAdapter_CompleteClicked;
            }

            this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;

            // The checkbox itself takes no clicks, and its state changes only through
            // SortByGPSAction.
            sortByGpsCheckBox.Clickable = false;
        }
        
        protected override void UnassignEvents()
        {
            this.sortByGpsSection.Click -= this.SortByGpsSection_Click;
            this.seeOnMapSection.Click -= this.SeeOnMapSection_Click;
           
            this.uncompletedAdapter.DetailsClicked -= this.UncompletedAdapter_DetailsClicked;
            this.uncompletedAdapter.InstructionsClicked -= this.UncompletedAdapter_InstructionsClicked;
            this.uncompletedAdapter.CompleteClicked -= this.UncompletedAdapter_CompleteClicked;

            this.completedAdapter.DetailsClicked -= this.CompletedAdapter_DetailsClicked;
            this.completedAdapter.InstructionsClicked -= this.CompletedAdapter_InstructionsClicked;

            this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;
        }

        /// <summary>
        /// Handlers come off before the await, and on success the adapters are rebuilt before the
        /// handlers go back on. This way AssignEvents subscribes to the new adapters rather than
        /// the discarded ones.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            this.UnassignEvents();
            listView.Enabled = false;
            BaseResult result = await this.ViewModel.RefreshCurrentWorkRoutAsync();
            swipeRefreshLayout.Refreshing = false;

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                listView.Enabled = true;
                this.AssignEvents();
            }
            else
            {
                // The saved sort choice is applied to the reloaded route before the sections are
                // rebuilt from it.
                await this.ViewModel.SortWorkroutAsync(this.ViewModel.SortByGps);
                this.WorkRoutesSection();
                listView.Enabled = true;
                this.AssignEvents();
            }
        }

        private async void SortByGpsSection_Click(object sender, EventArgs e)
        {
            await PerformSortByGps();
        }

        private async Task PerformSortByGps()
        {
            // When MMOrHigher holds and location is not allowed, the sort does not run here. It
            // resumes from OnRequestPermissionsResult if the user grants the permission.
            if (PermissionManager.Instance.MMOrHigher && !PermissionManager.Instance.LocationAllowed)
            {
                PermissionManager.Instance.RequestPermissions(Activity, new[] { global::Android.Manifest.Permission.AccessFineLocation }, (int)PermissionManager.RequestType.SortByGps);
            }
            else
            { 
                await this.SortByGPSAction();
            }
        }

        private async Task SortByGPSAction() 
        {
            bool couldBeEnabled = LocationManager.Instance.IsEnabled;
            if (!couldBeEnabled)
            {
                // Called when the location dialog closes. If location was turned on, it calls this
                // method again, which now passes the check and sorts; if the user declines,
                // nothing happens.
                Action<bool> enableCallback = async (turnedOn) =>
                {
                    if (turnedOn)
                    {
                        await SortByGPSAction();
                    }
                };

                await LocationManager.Instance.RequestLocationDialog(501, enableCallback);
                // Without this return the checkbox would toggle now and again later from the
                // callback.
                return;
            }
         
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            // Toggle state
            sortByGpsCheckBox.Checked = !sortByGpsCheckBox.Checked;

            // The new checkbox state is the sort choice. An unchecked box becomes checked and
            // SortWorkroutAsync(true) runs, and the next tap passes false.
            await this.ViewModel.SortWorkroutAsync(sortByGpsCheckBox.Checked);

            // Adapters are refilled in place rather than rebuilt, so their existing handlers stay
            // attached.
            this.uncompletedAdapter.UpdateAll(this.CurrentItem.UncomplitedInstances);
            this.completedAdapter.UpdateAll(this.CurrentItem.ComplitedInstances);
            this.adapter.NotifyDataSetChanged();

            ProgressManager.End();
        }

        /// <summary>
        /// Builds map pins from every instance that has a coordinate, uncompleted first and then
        /// completed, with IsCompleted telling them apart; instances without a coordinate are left
        /// off the map. Each coordinate's Name is set to its instance name on the instance's own
        /// coordinate object before the pin is made from it.
        /// </summary>
        private void SeeOnMapSection_Click(object sender, EventArgs e)
        {
            List<LocationBase> locations = new List<LocationBase>();
            foreach (WorkrouteInstance item in this.CurrentItem.UncomplitedInstances)
            {
                if (item.GeoCoordinate != null)
                {
                    item.GeoCoordinate.Name = item.Name;

                    MapLocationPin pushPin = new MapLocationPin(item.GeoCoordinate);
                    pushPin.Id = item.Id;
                    pushPin.IsCompleted = false;
                    pushPin.Content = item.Instructions;

                    locations.Add(pushPin);
                }
            }

            foreach (var item in this.CurrentItem.ComplitedInstances)
            {
                if (item.GeoCoordinate != null)
                {
                    item.GeoCoordinate.Name = item.Name;

                    MapLocationPin pushPin = new MapLocationPin(item.GeoCoordinate);
                    pushPin.Id = item.Id;
                    pushPin.IsCompleted = true;
                    pushPin.Content = item.Instructions;

                    locations.Add(pushPin);
                }
            }

            NavigationManager.ForwardToUniversalGPSPage(null, locations);
        }

        /// <summary>
        /// e indexes UncomplitedInstances. On success DetailsSubmittalPage.Erase runs before the
        /// details page opens. On failure the error is shown and the page stays.
        /// </summary>
        private async void UncompletedAdapter_DetailsClicked(object sender, int e)
        {
            BaseResult result = await this.ViewModel.SetCurrentWorkrouteInstanceAsync(CurrentItem.UncomplitedInstances[e]);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
            else
            {
                DetailsSubmittalPage.Erase();
                NavigationManager.Forward(typeof(DetailsSubmittalPage));
            }
        }

        private void UncompletedAdapter_InstructionsClicked(object sender, int e)
        {
            // Shows the instance's instructions together with its name, without any call to the
            // view model.
            ToasterManager.Show(ToasterType.None, CurrentItem.UncomplitedInstances[e].Instructions, null, 0, CurrentItem.UncomplitedInstances[e].Name);
        }

        private async void UncompletedAdapter_CompleteClicked(object sender, int e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            // Marks the instance complete by its Id with true as the second argument. On success
            // both adapters reload from CurrentItem's lists, so the instance appears in whichever
            // section the view model now places it.
            BaseResult result = await this.ViewModel.CompliteWorkRouteInstanceAsync(CurrentItem.UncomplitedInstances[e].Id, true);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
            else
            {
                ProgressManager.End();

                this.uncompletedAdapter.UpdateAll(CurrentItem.UncomplitedInstances);
                this.completedAdapter.UpdateAll(CurrentItem.ComplitedInstances);
                this.adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Works like UncompletedAdapter_DetailsClicked, but e indexes ComplitedInstances.
        /// </summary>
        private async void CompletedAdapter_DetailsClicked(object sender, int e)
        {
            BaseResult result = await this.ViewModel.SetCurrentWorkrouteInstanceAsync(CurrentItem.ComplitedInstances[e]);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
            else
            {
                DetailsSubmittalPage.Erase();
                NavigationManager.Forward(typeof(DetailsSubmittalPage));
            }
        }

        private void CompletedAdapter_InstructionsClicked(object sender, int e)
        {
            ToasterManager.Show(ToasterType.None, CurrentItem.ComplitedInstances[e].Instructions, null, 0, CurrentItem.ComplitedInstances[e].Name);
        }
        #endregion

        /// <summary>
        /// First tries to finish the route without forcing (false), which gives true on success. On
        /// failure with showDialog false the result is false. Otherwise a Yes/No dialog shows the
        /// error: Yes retries with true and gives true on success or false plus an error alert on
        /// failure, and No gives false.
        /// </summary>
        public override async Task<bool> TryCancel(bool showDialog = true)
        {
            // Lets the dialog callbacks supply the result. The final await waits until a button
            // sets it, so the caller gets an answer only after the user chooses.
            var tcs = new TaskCompletionSource<bool>();
            var task = this.ViewModel.CompliteWorkRouteAsync(false);

            BaseResult result = await task;
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                if (!showDialog)
                {
                    tcs.SetResult(false);
                }
                else
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"),
                async () =>
                    {
                        ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                        result = await this.ViewModel.CompliteWorkRouteAsync(true);
                        if (result.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            ProgressManager.End();
                            tcs.SetResult(false);
                            AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
                        }
                        else
                        {
                            ProgressManager.End();
                            tcs.SetResult(true);
                        }
                    },
                () =>
                    {
                        tcs.SetResult(false);
                    }, false);
                }
            }
            else
            {
                tcs.SetResult(true);
            }

            return await tcs.Task;
        }

        /// <summary>
        /// Forces completion with true and returns true whatever the result of that call. The
        /// completion source is set before it is awaited, so the await finishes at once.
        /// </summary>
        public override async Task<bool> ForceCancel()
        {
            await this.ViewModel.CompliteWorkRouteAsync(true);

            var tcs = new TaskCompletionSource<bool>();
            tcs.SetResult(true);
            return await tcs.Task;
        }
    }
}
