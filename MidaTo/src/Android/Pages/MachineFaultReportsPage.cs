/*
 * Shows the fault reports of the current machine selection, read from the shared MachinesViewModel
 * singleton, in a list whose adapter is refilled from FaultReportsPerMachine after every reload.
 * OnCreateView looks up the views and Initialize binds them, while AssignEvents and UnassignEvents
 * attach and detach the same six handlers as a pair. Swipe-refresh and the include-fixed checkbox
 * reload through ApplyFilterAsync(true), and load-more uses ApplyFilterAsync(false). Each async
 * handler checks the result's StatusCode and either shows an alert or updates the adapter and the
 * list's BottomReached flag. Because the view model is a process-wide instance, filter changes
 * made here are seen by every other page that reads it.
 */
using System;
using global::Android.App;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages
{
    public class MachineFaultReportsPage : BasePage
    {
        private MidaToListView listView;
        private FrameLayout searchProgressPanel;
        private MachineFaultReportsAdapter adapter;
        private SwipeRefreshLayout swipeRefreshLayout;
        private RelativeLayout btnChangeSelection;
        private MidaToFieldCheckView includeReportsField;

        /// <summary>
        /// Each read returns MachinesViewModel.Instance, so the filter and lists used here are the
        /// same objects the other machine pages change.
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
            // Inflating with a null root means the root element's layout_* attributes are not
            // resolved against a parent here; the fragment attaches the returned view itself.
            var view = inflater.Inflate(Resource.Layout.MachineFaultReportsFragment, null);
            this.btnChangeSelection = view.FindViewById<RelativeLayout>(Resource.Id.btnChangeSelection);
            this.includeReportsField = view.FindViewById<MidaToFieldCheckView>(Resource.Id.includeReportsField);
            this.searchProgressPanel = view.FindViewById<FrameLayout>(Resource.Id.searchProgressPanel);
            this.listView = view.FindViewById<MidaToListView>(Resource.Id.listView);
            this.swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);

            // Must stay after every FindViewById above, because Initialize and the Init methods
            // dereference these fields.
            this.Initialize();
            return view;
        }     

        private void Initialize()
        {
            // If the view model is already loading when the view is rebuilt, the panel starts
            // visible; from then on ViewModel_LoadingStateChanged keeps it in step.
            this.searchProgressPanel.Visibility = this.ViewModel.FaultReportsPerMachineLoading ? ViewStates.Visible : ViewStates.Gone;
            this.adapter = new MachineFaultReportsAdapter(this.Activity, this.ViewModel.FaultReportsPerMachine);

            this.listView.Adapter = this.adapter;
            this.InitBtnChangeSelection();
            this.InitIncludeReportsField();
        }

        private void InitIncludeReportsField()
        {
            // The checkbox mirrors Filter.IncludeFixedStatus, and its visibility is driven by
            // whether Filter.Status is null.
            this.includeReportsField.Value = this.ViewModel.Filter.IncludeFixedStatus;
            this.includeReportsField.VisibleIfTrue(this.ViewModel.Filter.Status == null);
        }

        private void InitBtnChangeSelection()
        {
  
        }

        /// <summary>
        /// Each += here has a matching -= in UnassignEvents, so both lists must change together;
        /// adding a handler twice would make it run twice per event.
        /// </summary>
        protected override void AssignEvents()
        {
            this.listView.ItemClick += this.ListView_ItemClick;
            this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;
            this.listView.LoadMore += this.ListView_LoadMore;
            this.ViewModel.LoadingStateChanged += this.ViewModel_LoadingStateChanged;
            this.btnChangeSelection.Click += this.ChengeSelection_Click;
            this.includeReportsField.ValueChanged += this.IncludeReports_ValueChanged;
        }

        protected override void UnassignEvents()
        {
            this.listView.ItemClick -= this.ListView_ItemClick;
            this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;
            this.listView.LoadMore -= this.ListView_LoadMore;
            this.ViewModel.LoadingStateChanged -= this.ViewModel_LoadingStateChanged;
            this.btnChangeSelection.Click -= this.ChengeSelection_Click;
            this.includeReportsField.ValueChanged -= this.IncludeReports_ValueChanged;
        }

        /// <summary>
        /// The flag is written to the filter before ApplyFilterAsync so the reload already uses it;
        /// the progress message is ended on both outcomes, before any alert.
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
                // UpdateAll runs only on an OK status, so after a failed reload the list keeps its
                // previous rows.
                this.adapter.UpdateAll(this.ViewModel.FaultReportsPerMachine);
            }
        }

        private void ChengeSelection_Click(object sender, EventArgs e)
        {
            NavigationManager.Forward(typeof(Mobile.Machines.FaultReportsChangeFilterPage));
        }

        private void MachineSection_RowClicked(object sender, System.EventArgs e)
        {
            this.ViewModel.ViewModelMode = MachinesViewModelMode.FaultReports;
            NavigationManager.Forward(typeof(MachineSelectPage), false, MachineSource.CurrentFaultyMachine);
        }

        /// <summary>
        /// e.Position indexes FaultReportsPerMachine directly, so the adapter's row order must
        /// match that list, which UpdateAll keeps in step.
        /// </summary>
        private async void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            var result = await this.ViewModel.SetCurrentFaultReportAsync(this.ViewModel.FaultReportsPerMachine[e.Position]);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                ProgressManager.End();
                // On success the details page's Erase is called before navigating forward to it.
                MachineFaultReportDetailsPage.Erase();
                NavigationManager.Forward(typeof(MachineFaultReportDetailsPage));
            }
        }

        /// <summary>
        /// All handlers are detached and the list is disabled during the reload, so item clicks,
        /// load-more and LoadingStateChanged are ignored meanwhile; the swipe spinner is then the
        /// only loading indicator.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            this.UnassignEvents();
            this.listView.Enabled = false;

            var result = await this.ViewModel.ApplyFilterAsync(true);
            this.listView.BottomReached = this.ViewModel.FaultReportsPerMachineBottomReached;
            // The adapter and BottomReached are updated even when the reload fails, and the alert
            // is shown only after the handlers are attached again.
            this.adapter.UpdateAll(this.ViewModel.FaultReportsPerMachine);

            this.swipeRefreshLayout.Refreshing = false;
            this.listView.Enabled = true;
            this.AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
        }

        /// <summary>
        /// The view model may raise this off the UI thread, so all view changes are posted with
        /// RunOnUiThread.
        /// </summary>
        private void ViewModel_LoadingStateChanged(bool loading)
        {
            this.Activity.RunOnUiThread(() => {
                // While a load-more is running the full panel is left alone, so paging does not
                // cover the list already shown.
                if(!this.listView.IsLoadMore)
                {
                    this.searchProgressPanel.Visibility = (loading ? ViewStates.Visible : ViewStates.Gone);
                }

                if (!loading)
                {
                    this.adapter.UpdateAll(this.ViewModel.FaultReportsPerMachine);
                }
            });
        }

        protected async void ListView_LoadMore(object sender, EventArgs e)
        {
            // Set before the await so ViewModel_LoadingStateChanged skips the panel while this
            // page is fetched.
            this.listView.IsLoadMore = true; 
            var result = await this.ViewModel.ApplyFilterAsync(false);

            // NotAcceptable is handled like OK: for example a NotAcceptable answer shows no alert
            // and copies FaultReportsPerMachineBottomReached to the list.
            if (result.StatusCode != System.Net.HttpStatusCode.OK && result.StatusCode != System.Net.HttpStatusCode.NotAcceptable)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                this.listView.BottomReached = this.ViewModel.FaultReportsPerMachineBottomReached;
                this.adapter.UpdateAll(this.ViewModel.FaultReportsPerMachine);
            }

            // Cleared after either outcome so later loading changes show the panel again.
            this.listView.IsLoadMore = false;
        }

        public override void OnResume()
        {
            base.OnResume();
            // AdjustNothing keeps the soft keyboard from resizing the window while this page is
            // shown; OnPause restores AdjustResize when it leaves.
            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
        }

        public override void OnPause()
        {
            base.OnPause();
            this.Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
    }
}
