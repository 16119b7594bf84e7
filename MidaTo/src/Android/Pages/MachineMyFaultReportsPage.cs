/*
 * Shows the current user's fault reports from the shared MachinesViewModel, with an adapter that
 * is always refilled from MyFaultReports. OnCreateView finds the views and Initialize binds the
 * adapter and the include-fixed checkbox, and AssignEvents and UnassignEvents attach and detach
 * the handlers as a pair. The checkbox and swipe-refresh reload with ApplyFilterAsync(true), and
 * load-more uses ApplyFilterAsync(false). An OK result updates the adapter and the list's bottom
 * flag from MyFaultReportsBottomReached; any other status shows the result's title and error in an
 * alert.
 */
using System;
using global::Android.App;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages.Mobile.Machines;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages
{
    public class MachineMyFaultReportsPage : BasePage
    {
        private MachineFaultReportsAdapter adapter;
        private RelativeLayout btnChangeSelection;
        private MidaToFieldCheckView includeReportsField;
        private MidaToListView listView;
        private SwipeRefreshLayout swipeRefreshLayout;
        private FrameLayout searchProgressPanel;

        /// <summary>
        /// Returns the singleton instance, so the filter edited here is the one the fault-report
        /// filter page and the other machine pages read.
        /// </summary>
        protected MachinesViewModel ViewModel
        {
            get
            {
                return MachinesViewModel.Instance;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.MachineMyFaultReportsFragment, null);
            this.listView = view.FindViewById<MidaToListView>(Resource.Id.listView);
            this.btnChangeSelection = view.FindViewById<RelativeLayout>(Resource.Id.btnChangeSelection);
            this.includeReportsField = view.FindViewById<MidaToFieldCheckView>(Resource.Id.includeReportsField);
            this.swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            this.searchProgressPanel = view.FindViewById<FrameLayout>(Resource.Id.searchProgressPanel);

            this.Initialize();
            return view;
        }

        /// <summary>
        /// Unlike the per-machine page, the progress panel's visibility is not set here; it keeps
        /// the layout's initial state until the first LoadingStateChanged.
        /// </summary>
        private void Initialize()
        {
            this.adapter = new MachineFaultReportsAdapter(this.Activity, this.ViewModel.MyFaultReports);
            this.listView.Adapter = this.adapter;
            this.InitBtnChangeSelection();
            this.InitIncludeReportsField();
        }

        private void InitIncludeReportsField()
        {
            // Reflects Filter.IncludeFixedStatus, with visibility passed from whether
            // Filter.Status is null.
            this.includeReportsField.Value = this.ViewModel.Filter.IncludeFixedStatus;
            this.includeReportsField.VisibleIfTrue(this.ViewModel.Filter.Status == null);
        }

        private void InitBtnChangeSelection()
        {
           
        }

        /// <summary>
        /// Must stay the exact mirror of UnassignEvents; a handler added twice would fire twice on
        /// every event.
        /// </summary>
        protected override void AssignEvents()
        {
            this.listView.ItemClick += this.ListView_ItemClick;
            this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;
            this.ViewModel.LoadingStateChanged += this.ViewModel_LoadingStateChanged;
            this.listView.LoadMore += this.ListView_LoadMore;
            this.btnChangeSelection.Click += this.ChengeSelection_Click;
            this.includeReportsField.ValueChanged += this.IncludeReports_ValueChanged;
        }

        protected override void UnassignEvents()
        {
            this.listView.ItemClick -= this.ListView_ItemClick;
            this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;
            this.ViewModel.LoadingStateChanged -= this.ViewModel_LoadingStateChanged;
            this.listView.LoadMore -= this.ListView_LoadMore;
            this.btnChangeSelection.Click -= this.ChengeSelection_Click;
            this.includeReportsField.ValueChanged -= this.IncludeReports_ValueChanged;
        }

        /// <summary>
        /// The filter flag is changed before the reload so the query uses it; the progress message
        /// ends on both outcomes, and only an OK result refills the adapter.
        /// </summary>
        private async void IncludeReports_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {    
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            this.ViewModel.Filter.IncludeFixedStatus = e.IsChecked;
            var result = await this.ViewModel.ApplyFilterAsync(true);

            ProgressManager.End();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                this.adapter.UpdateAll(this.ViewModel.MyFaultReports);
            }
        }

        private void ChengeSelection_Click(object sender, EventArgs e)
        {
            // Navigates to the filter page with the extra arguments false and true; the
            // per-machine page opens it with no extra arguments.
            NavigationManager.Forward(typeof(FaultReportsChangeFilterPage), false, true);
        }

        private async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            // The clicked position is used as an index into MyFaultReports, which is the list this
            // adapter was last filled from.
            var result = await this.ViewModel.SetCurrentFaultReportAsync(this.ViewModel.MyFaultReports[e.Position]);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                ProgressManager.End();
                // On success Erase is called on the details page before navigating forward to it.
                MachineFaultReportDetailsPage.Erase();
                NavigationManager.Forward(typeof(MachineFaultReportDetailsPage));
            }
        }

        /// <summary>
        /// Handlers are detached and the list disabled while the reload runs, so clicks, load-more
        /// and LoadingStateChanged are ignored until AssignEvents; the adapter is refilled even
        /// when the status is not OK.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            this.UnassignEvents();
            this.listView.Enabled = false;

            var result = await this.ViewModel.ApplyFilterAsync(true);
            this.listView.BottomReached = this.ViewModel.MyFaultReportsBottomReached;
            this.adapter.UpdateAll(this.ViewModel.MyFaultReports);

            this.swipeRefreshLayout.Refreshing = false;
            this.listView.Enabled = true;
            this.AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
        }

        /// <summary>
        /// Marshals to the UI thread because the event may come from a background thread.
        /// </summary>
        private void ViewModel_LoadingStateChanged(bool loading)
        {
            this.Activity.RunOnUiThread(() => {
                // A running load-more leaves the panel as it is, so only full reloads show it.
                if (!this.listView.IsLoadMore)
                {
                    this.searchProgressPanel.Visibility = (loading ? ViewStates.Visible : ViewStates.Gone);
                }

                if (!loading)
                {
                    // This fills the adapter from MyFaultReports, as the rest of this page does.
                    this.adapter.UpdateAll(this.ViewModel.MyFaultReports); 
                }
            });
        }

        protected async void ListView_LoadMore(object sender, EventArgs e)
        {
            // Set before the await so the loading handler skips the panel during paging.
            this.listView.IsLoadMore = true;

            var result = await this.ViewModel.ApplyFilterAsync(false);

            // Here only OK counts as success, so a NotAcceptable answer shows an alert and leaves
            // BottomReached unchanged.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                this.listView.BottomReached = this.ViewModel.MyFaultReportsBottomReached;
                this.adapter.UpdateAll(this.ViewModel.MyFaultReports);
            }

            // Reset after both outcomes so later loads show the panel again.
            this.listView.IsLoadMore = false;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Keeps the window from resizing under the soft keyboard while this page is shown;
            // OnPause sets AdjustResize back.
            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
        }

        public override void OnPause()
        {
            base.OnPause();
            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
    }
}
