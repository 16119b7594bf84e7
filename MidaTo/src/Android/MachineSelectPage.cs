/*
 * Lets the user pick a machine from the context-aware collection of the shared MachinesViewModel.
 * The page also offers a search box, pull-to-refresh and, when registration rules allow it, a
 * machine-category selector. OnCreateView finds the views and then runs Initialize. Initialize
 * points the view model at the machine collection, preselects a machine chosen by the navigation
 * parameter and restores the saved search term. Text changes, refreshes and category picks all
 * write back into the view model and rebuild the adapter from ContextAwareCollection. Tapping a
 * row stores its position as ContextAwareSelectedIndex and navigates one step back.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using System;
using MidaTo.Shared;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class MachineSelectPage : BasePage
    {
        #region ui
        LinearLayout searchSection;
        MidaToEditText searchEditText;
        SwipeRefreshLayout swipeRefreshLayout;
        ListView listView;
        FrameLayout crossFrameLayout;
        MidaToFieldSelectView categorySection;
        #endregion
        #region members
        /// <summary>
        /// Set to true once a pull-to-refresh has run, and never cleared in this page. After that,
        /// Initialize no longer jumps the list to the preselected row when the view is rebuilt.
        /// </summary>
        private bool wasRefreshed;
        #endregion
        #region constructors
        #endregion
        #region properties
        /// <summary>
        /// Every instance reads the one static MachinesViewModel.Instance, so the search term and
        /// selection set here are shared with any other page that uses it.
        /// </summary>
        public MachinesViewModel ViewModel { get { return MachinesViewModel.Instance; } }
        protected MachineReport CurrentItem { get { return ViewModel.CurrentMachineReport; } }
        #endregion
        #region delegates
        #endregion
        #region events
        #endregion
        #region event handlers
        /// <summary>
        /// The clear button shows only while the search box holds text. Both text changes and
        /// Initialize call this to keep the button in step.
        /// </summary>
        private void UpdateCrossSection()
        {
            if (string.IsNullOrEmpty(this.searchEditText.Text))
            { this.crossFrameLayout.Visibility = ViewStates.Gone; }
            else { this.crossFrameLayout.Visibility = ViewStates.Visible; }
        }
        #endregion
        #region methods
        protected void Initialize()
        {
            // The context is set before ContextAwareCollection and ContextAwareSearchTerm are read
            // below.
            ViewModel.CollectionContext = CollectionContext.Machines;

            var adapter = new MachineSelectAdapter(base.Activity, ViewModel.ContextAwareCollection) { };
            // With no navigation parameter, the page preselects the machine of the current machine
            // report.
            var machineSource = Parameter == null ? MachineSource.CurrentMachineReport : (MachineSource)Parameter;

            // -1 means no preselection. Each case falls back to -1 when its source object or its
            // machine is null. For example, a current fault report whose machine has Id 42 gives
            // 42, and one with no machine gives -1.
            int selectedId = -1;
            switch (machineSource)
            {
                case MachineSource.Default:
                    selectedId = -1;
                    break;
                case MachineSource.CurrentFaultReport:
                    selectedId = ViewModel.CurrentFaultReport != null && ViewModel.CurrentFaultReport.Machine != null ? ViewModel.CurrentFaultReport.Machine.Id : -1;
                    break;
                case MachineSource.CurrentFaultyMachine:
                    selectedId = ViewModel.CurrentFaultyMachine == null ? -1 : adapter.SelectedId = ViewModel.CurrentFaultyMachine.Id;
                    break;
                case MachineSource.CurrentMachineReport:
                    selectedId = ViewModel.CurrentMachineReport != null && ViewModel.CurrentMachineReport.Machine != null ? ViewModel.CurrentMachineReport.Machine.Id : -1;
                    break;
            }

            adapter.SelectedId = selectedId;
            this.listView.Adapter = adapter;

            // Scrolls the preselected row to DpToPx(100) from the top of the list. This happens
            // only when a row matched the id and no refresh has run on this page.
            if (adapter.SelectedListIndex > -1 && !wasRefreshed)
            {
                this.listView.SetSelectionFromTop(adapter.SelectedListIndex, ValueConverterManager.DpToPx(100));
                BlockScrollToSavedPosition = true;
            }

            // The category row appears only when the VehicleCategory rule is on. Mode Other reads
            // CurrentMachineCategoryIndex, and any other mode reads
            // CurrentFaultyMachineCategoryIndex. A null entry at that index leaves the row's value
            // unchanged.
            if (RegistrationRules.Instance.VehicleCategory)
            {
                categorySection.Visibility = ViewStates.Visible;

                INamed item = null;
                if (ViewModel.ViewModelMode == MachinesViewModelMode.Other)
                    item = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex];
                else
                    item = ViewModel.MachineCategories[ViewModel.CurrentFaultyMachineCategoryIndex];

                if (item != null)
                {
                    categorySection.Value = item.Name;
                }
            }
            else
            {
                categorySection.Visibility = ViewStates.Gone;
            }

            // Restores the last search term. UpdateCrossSection is then called directly so the
            // clear button matches the restored text.
            this.searchEditText.Text = ViewModel.ContextAwareSearchTerm;
            UpdateCrossSection();
        }

        /// <summary>
        /// AssignEvents and UnassignEvents must cover the same five handlers, because the refresh
        /// and item-click handlers detach and reattach them through these two methods.
        /// </summary>
        protected override void AssignEvents()
        {
            this.crossFrameLayout.Click += CrossFrameLayout_Click;
            this.listView.ItemClick += ListView_ItemClick;
            this.searchEditText.AfterTextChanged += SearchEditText_AfterTextChanged;
            this.swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
            this.categorySection.RowClicked += CategorySection_RowClicked;
        }

        protected override void UnassignEvents()
        {
            this.crossFrameLayout.Click -= CrossFrameLayout_Click;
            this.listView.ItemClick -= ListView_ItemClick;
            this.searchEditText.AfterTextChanged -= SearchEditText_AfterTextChanged;
            this.swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
            this.categorySection.RowClicked -= CategorySection_RowClicked;
        }

        /// <summary>
        /// The term is stored in the view model before the adapter is reloaded from
        /// ContextAwareCollection.
        /// </summary>
        protected void SearchEditText_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            UpdateCrossSection();
            ViewModel.ContextAwareSearchTerm = this.searchEditText.Text;
            (this.listView.Adapter as MachineSelectAdapter).UpdateAll(ViewModel.ContextAwareCollection);
        }

        /// <summary>
        /// Handlers are detached and adapter selection is disabled for the whole await, so taps and
        /// text edits are not handled while the collection reloads. On a non-OK status an alert is
        /// shown, but the adapter is still rebuilt from whatever ContextAwareCollection holds. The
        /// spinner then stops, and selection and handlers come back in that order.
        /// </summary>
        protected async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            this.UnassignEvents();
            this.wasRefreshed = true;

            (this.listView.Adapter as ISelectableViewAdapter).SelectionEnabled = false;
            BaseResult result = await ViewModel.RefreshContextAwareCollectionAsync();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            { AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok")); }

            (this.listView.Adapter as MachineSelectAdapter).UpdateAll(ViewModel.ContextAwareCollection);
            this.swipeRefreshLayout.Refreshing = false;
            (this.listView.Adapter as ISelectableViewAdapter).SelectionEnabled = true;
            this.AssignEvents();
        }

        /// <summary>
        /// Handlers are detached first, so no further taps or text events run while the page
        /// navigates back. The view model receives the clicked list position, not a machine id.
        /// </summary>
        protected void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            this.UnassignEvents();

            KeyboardManager.HideSoftKeyboard(this.Activity.Window.DecorView.WindowToken);
            ViewModel.ContextAwareSelectedIndex = e.Position;

            NavigationManager.Backward(false, 1);
        }

        /// <summary>
        /// Opens the universal select page for machine categories with three callbacks. The action
        /// stores the picked position in CurrentMachineCategoryIndex. The search callback stores
        /// the term and returns MachineCategories. The refresh callback reloads categories, alerts
        /// on a non-OK status and still returns the current list.
        /// </summary>
        protected void CategorySection_RowClicked(object sender, EventArgs e)
        {
            Action<int> action = (position) =>
            {
                ViewModel.CurrentMachineCategoryIndex = position;
            };

            SearchTermCallback callback = (searchTerm) =>
            {
                ViewModel.MachineCategoriesSearchTerm = searchTerm;
                return ViewModel.MachineCategories;
            };

            RefreshCallback refreshCallback = async () =>
            {
                BaseResult result = await ViewModel.GetMachineCategoriesAsync(true);

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                { AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok")); }

                return ViewModel.MachineCategories;
            };

            var levelSelectAdapter = new UniversalSelectAdapter(Activity, ViewModel.MachineCategories, Resource.Layout.row_left_aligned_short);

            // Preselects the category by Id, using the same mode-dependent index as Initialize.
            INamed item = null;
            if (ViewModel.ViewModelMode == MachinesViewModelMode.Other)
                item = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex];
            else
                item = ViewModel.MachineCategories[ViewModel.CurrentFaultyMachineCategoryIndex];

            if (item != null)
            { levelSelectAdapter.SelectedId = item.Id; }

            NavigationManager.ForwardToUniversalSelectPage(action, levelSelectAdapter, callback, refreshCallback, null, ViewModel, null, "", null);
        }

        /// <summary>
        /// Setting Text raises AfterTextChanged while handlers are attached, so the search handler
        /// hides the button and reloads the list.
        /// </summary>
        protected void CrossFrameLayout_Click(object sender, EventArgs e)
        {
            this.searchEditText.Text = string.Empty;
        }
        #endregion
        #region enums
        #endregion

        /// <summary>
        /// Views are looked up before Initialize runs, because Initialize uses the list, the search
        /// box and the category row. The layout is inflated with no parent.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.page_machine_select, null);
            this.searchSection = view.FindViewById<LinearLayout>(Resource.Id.searchSection);
            this.searchEditText = view.FindViewById<MidaToEditText>(Resource.Id.searchEditText);
            this.swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            this.listView = view.FindViewById<ListView>(Resource.Id.listView);
            this.crossFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.crossFrameLayout);
            categorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.categorySection);

            Initialize();
            return view;
        }
    }
}
