/*
 * Lists work routes through a ListViewWithSearchField whose adapter is fed from the
 * WorkRoutesViewModel singleton. Search, clear, pull-to-refresh and load-more each call
 * GetWorkRoutesList, then either rebuild the adapter from WorkRoutesCollection or show an alert on
 * a non-OK status. Tapping a route with GPS first makes sure location permissions are granted and
 * location is enabled. When it has to ask, it records the position in lastItemPosition and retries
 * the click from the permission result or the location-dialog callback, then navigates through
 * WorkroutHelper. The page also switches the window's soft-input mode while it is shown.
 */
using global::Android.Content.PM;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages.Helpers;
using MidaTo.Shared;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.WorkRoutes;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MidaTo.Android
{
    public class WorkRoutesPage : BasePage
    {
        WorkRoutesAdapter adapter;
        ListViewWithSearchField listView;
        GPSSecuredPopup gpsSecuredPopup;
        private WorkRoutesViewModel ViewModel { get { return WorkRoutesViewModel.Instance; } }
        /// <summary>
        /// Position of the last tapped row. The permission and location-dialog retries read this
        /// field instead of their own argument.
        /// </summary>
        private int lastItemPosition;
        /// <summary>
        /// Set while a click waits on a permission request, so OnRequestPermissionsResult knows to
        /// retry it.
        /// </summary>
        private PendingAction pendingAction;

        public override View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.page_work_routes, null);
            this.listView = view.FindViewById<ListViewWithSearchField>(Resource.Id.mainList);

            Initialize();
            return view;
        }

        /// <summary>
        /// While a click is pending, any request code retries it regardless of grantResults, and
        /// the retry rechecks the permissions itself. The flag is cleared only after the retry
        /// finishes.
        /// </summary>
        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [global::Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
            if (pendingAction == PendingAction.WorkRoutClick)
            {
                await PerformWorkRoutClick(lastItemPosition);
                pendingAction = PendingAction.None;
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


        protected void Initialize()
        {
            this.listView.SearchEditText = ViewModel.WorkRoutesSearchTerm;
            this.adapter = new WorkRoutesAdapter(Activity, ViewModel.WorkRoutesCollection);
            this.listView.Adapter = this.adapter;
        }

        protected override void AssignEvents()
        {
            this.listView.ItemClick += ListView_ItemClick;
            this.listView.Refresh += SwipeRefreshLayout_Refresh;
            this.listView.LoadMore += ListView_LoadMore;
            this.listView.EditorAction += SearchEditText_EditorAction;
            this.listView.OnClear += Search;
        }

        protected override void UnassignEvents()
        {
            this.listView.ItemClick -= ListView_ItemClick;
            this.listView.LoadMore -= ListView_LoadMore;
            this.listView.Refresh -= SwipeRefreshLayout_Refresh;
            this.listView.EditorAction -= SearchEditText_EditorAction;
            this.listView.OnClear -= Search;
        }

        /// <summary>
        /// IsLoadMore is cleared on both paths, while BottomReached is set only when the fetch
        /// succeeds.
        /// </summary>
        protected async void ListView_LoadMore(object sender, EventArgs e)
        {
            BaseResult result = await ViewModel.GetWorkRoutesList();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            { AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok")); }
            else
            {
                this.listView.BottomReached = true;
                this.adapter.UpdateAll(ViewModel.WorkRoutesCollection);
            }

            this.listView.IsLoadMore = false;
        }

        protected async void SearchEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the keyboard's Search action starts a search; other editor actions are ignored.
            if (e.ActionId == global::Android.Views.InputMethods.ImeAction.Search)
            {
                this.Search();
            }
        }

        /// <summary>
        /// The list is disabled during the fetch so rows cannot be tapped while
        /// WorkRoutesCollection is replaced. It is re-enabled after both success and failure.
        /// </summary>
        protected async void SwipeRefreshLayout_Refresh()
        {
            this.listView.Enabled = false;
            BaseResult result = await ViewModel.GetWorkRoutesList();

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            { this.adapter.UpdateAll(ViewModel.WorkRoutesCollection); }
            else
            { AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok")); }

            this.listView.Refreshing = false;
            this.listView.Enabled = true;
        }

        protected async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            lastItemPosition = e.Position;
            await PerformWorkRoutClick(lastItemPosition);
        }

        /// <summary>
        /// Routes without GPS go straight to navigation. For GPS routes, when MMOrHigher holds and
        /// either the fine or the background location permission is missing, a request is sent and
        /// the click is parked in pendingAction. The background permission is added to the request
        /// only when QOrHigher holds.
        /// </summary>
        private async Task PerformWorkRoutClick(int position)
        {
            Workroute item = ViewModel.WorkRoutesCollection[position];

            if (item.HasGps)
            {
                if (PermissionManager.Instance.MMOrHigher)
                {
                    if (!PermissionManager.Instance.LocationAllowed ||
                        !PermissionManager.Instance.BackgroundLocationAllowed)
                    {
                        var permissions = new List<string>
                        {
                            global::Android.Manifest.Permission.AccessFineLocation
                        };

                        if (PermissionManager.Instance.QOrHigher)
                        {
                            permissions.Add(global::Android.Manifest.Permission.AccessBackgroundLocation);
                        }

                        PermissionManager.Instance.RequestPermissions(
                          Activity, permissions.ToArray(), PermissionManager.LocationRequest);

                        pendingAction = PendingAction.WorkRoutClick;
                        return;
                    }
                }

                // If location is off, a dialog asks to enable it, and this call returns without
                // navigating. The callback retries the click for lastItemPosition only when
                // turnedOn is true.
                if (!LocationManager.Instance.IsEnabled)
                {
                    Action<bool> action = async (turnedOn) =>
                    {
                        if (turnedOn)
                        {
                          await PerformWorkRoutClick(lastItemPosition);
                        }
                    };

                    await LocationManager.Instance.RequestLocationDialog(504, action);

                    return;
                }
            }

            await WorkroutHelper.NavigateToWorkrout(item, Activity);
        }

        /// <summary>
        /// Stores the search field text as the view model's term before fetching. The progress
        /// indicator is hidden on both the error path and the success path.
        /// </summary>
        private async void Search()
        {
            ViewModel.WorkRoutesSearchTerm = this.listView.SearchEditText;
            this.listView.ShowProgress = true;
            BaseResult result = await ViewModel.GetWorkRoutesList();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                this.listView.ShowProgress = false;
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            this.listView.ShowProgress = false;
            this.adapter.UpdateAll(ViewModel.WorkRoutesCollection);
        }

        /// <summary>
        /// Completes with true at once, whatever showCancelDialog is, and shows no dialog.
        /// </summary>
        public override Task<bool> Backward(bool showCancelDialog = true)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// AdjustNothing stops the keyboard from resizing or panning this page's window. OnPause
        /// restores AdjustResize when the page is left.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
        }

        public override void OnPause()
        {
            base.OnPause();
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
    }
}
