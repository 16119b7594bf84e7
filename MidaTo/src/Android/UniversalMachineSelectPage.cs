/*
 * Hosts a reusable machine picker whose data and results go only through caller-supplied
 * callbacks, copied from a MachineSelectPageParameters bundle into the page's matching properties.
 * Initialize builds the list once from GetMachinesCallback, preselects SelectedId and sets up the
 * category row, search clear button and apply button, so the callbacks must be set before the view
 * is created. After that, typing, pull-to-refresh and push updates replace the adapter's items
 * through SearchTermCallback, RefreshCallback or the push listener's Rebuild. A tap either reports
 * one position and leaves (Single) or toggles through SelectCallback and stays (Multiple).
 * Handlers are detached and reattached around refreshes and taps, so AssignEvents and
 * UnassignEvents must stay exact mirrors.
 */
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.OS;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using MidaTo.Android.Interfaces;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using Button = global::Android.Widget.Button;
using View = global::Android.Views.View;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    /// <summary>
    /// Bundle of the values and callbacks that configure UniversalMachineSelectPage; its members
    /// match the page's public properties one for one.
    /// </summary>
    public class MachineSelectPageParameters
    {
        /// <summary>
        /// Id that the adapter preselects and scrolls to on first build; callers in this program
        /// pass -1 when nothing is chosen.
        /// </summary>
        public int SelectedId { get; set; }

        /// <summary>
        /// Receives the tapped list position, not the machine id, in Single mode only, just before
        /// the page navigates away.
        /// </summary>
        public Action<int> ResultCallback { get; set; }

        /// <summary>
        /// Called with an empty list both by the apply button and after a favourite toggle, so it
        /// works as a "done, reload" signal rather than carrying ids.
        /// </summary>
        public Action<List<int>> MultiResultCallback { get; set; }

        /// <summary>
        /// Called on each tap in Multiple mode; whoever handles it keeps the selection state, and
        /// the list is redrawn afterwards.
        /// </summary>
        public Action<int> SelectCallback { get; set; }

        /// <summary>
        /// Single closes the page on the first tap; Multiple keeps it open and shows the apply
        /// button.
        /// </summary>
        public SelectionMode SelectionMode { get; set; }

        /// <summary>
        /// TryCancel always invokes this with true.
        /// </summary>
        public Action<bool> CancelCallback { get; set; }

        /// <summary>
        /// When set, it replaces NavigationManager.Backward after a single selection or an apply.
        /// </summary>
        public Action NavigationCallback { get; set; }

        /// <summary>
        /// Invoked once per Initialize to fill the list.
        /// </summary>
        public FetchCollectionCallback GetMachinesCallback { get; set; }

        /// <summary>
        /// Takes the current search text and returns the filtered items; it is also used after a
        /// refresh and a push while text is present, and with an empty string on cancel.
        /// </summary>
        public SearchTermCallback SearchTermCallback { get; set; }

        /// <summary>
        /// Only handed to the category selection page opened from the category row.
        /// </summary>
        public SearchTermCallback CategorySearchTermCallback { get; set; }

        /// <summary>
        /// Awaited on pull-to-refresh; its result is shown unless a search term overrides it.
        /// </summary>
        public RefreshCallback RefreshCallback { get; set; }

        /// <summary>
        /// Only handed to the category selection page as its refresh callback.
        /// </summary>
        public RefreshCallback CategoryRefreshCallback { get; set; }

        /// <summary>
        /// Supplies the category list when the category row is tapped; while it is null, tapping
        /// the row opens nothing.
        /// </summary>
        public FetchCollectionCallback CategoryCickedCallback { get; set; }

        public UpdateCollectionByCategoryCallback CategorySelected { get; set; }

        /// <summary>
        /// Passed to the category selection page as its result callback, so the caller, not this
        /// page, receives the chosen category position.
        /// </summary>
        public Action<int> CategoryResultCallback { get; set; }

        /// <summary>
        /// Read once while the category row is set up; a null delegate or null result leaves the
        /// row without a value and the selected category at -1.
        /// </summary>
        public GetGategory GetSelectedGategory { get; set; }

        /// <summary>
        /// True hides the category row even when the registration rules enable vehicle categories.
        /// </summary>
        public bool ForceHideCategory { get; set; }

        /// <summary>
        /// While the page's events are assigned, its PulseUpdate is subscribed, and its
        /// CurrentNotificationType decides which pushes rebuild the list.
        /// </summary>
        public IPushListener PushListener;

        /// <summary>
        /// Returns the category to preselect, or null for none.
        /// </summary>
        public delegate MachineCategoryData GetGategory();

        public delegate IList<INamed> FetchCollectionCallback();

        public delegate IList<INamed> UpdateCollectionByCategoryCallback(int categoryIndex);
    }

    /// <summary>
    /// Id and display name of the preselected category; the name fills the category row and the id
    /// preselects it on the category selection page.
    /// </summary>
    public class MachineCategoryData
    {
        public int CategoryId { get; set; }

        public string CategoryName { get; set; }
    }

    /// <summary>
    /// Reusable machine picker that gets its data and reports its results only through the supplied
    /// callbacks, in single or multiple selection mode.
    /// </summary>
    public class UniversalMachineSelectPage : BaseCancalablePage, ICallbackSavingPage
    {
        public System.Action<int> RowSelected = null;
        public IList<INamed> TableSourceList = null;
        public INamed CurrentCategory = null;
        public PushListenerViewModel CurrentViewModel;
        /// <summary>
        /// Same role as the parameter of this name: only pushes matching its
        /// CurrentNotificationType rebuild the list.
        /// </summary>
        public IPushListener PushListener = null;

        /// <summary>
        /// Created in Initialize only when GetMachinesCallback is set; events, search, refresh and
        /// push updates all go through this instance.
        /// </summary>
        private MachineSelectAdapter adapter;
        private MidaToButton applyButton;

        private LinearLayout searchSection;
        private MidaToEditText searchEditText;

        private SwipeRefreshLayout swipeRefreshLayout;

        private global::Android.Widget.ListView listView;
        private FrameLayout crossFrameLayout;
        private MidaToFieldSelectView categorySection;

        /// <summary>
        /// Set on the first pull-to-refresh and never cleared, so any later Initialize on this
        /// instance skips scrolling to the selected machine.
        /// </summary>
        private bool wasRefreshed;

        /// <summary>
        /// -1 means no category is selected until GetSelectedGategory supplies one.
        /// </summary>
        private int selectedCategoryId = -1;

        public int SelectedId { get; set; }

        public System.Action<int> ResultCallback { get; set; }

        public System.Action<List<int>> MultiResultCallback { get; set; }

        public System.Action<int> SelectCallback { get; set; }

        public System.Action<bool> CancelCallback { get; set; }

        public SelectionMode SelectionMode { get; set; }

        public System.Action NavigationCallback { get; set; }

        public MachineSelectPageParameters.FetchCollectionCallback GetMachinesCallback { get; set; }

        public SearchTermCallback SearchTermCallback { get; set; }

        public SearchTermCallback CategorySearchTermCallback { get; set; }

        public RefreshCallback RefreshCallback { get; set; }

        public RefreshCallback CategoryRefreshCallback { get; set; }

        public MachineSelectPageParameters.FetchCollectionCallback CategoryCickedCallback { get; set; }

        public System.Action<int> CategoryResultCallback { get; set; }

        public MachineSelectPageParameters.GetGategory GetSelectedGategory { get; set; }

        public bool ForceHideCategory { get; set; }

        /// <summary>
        /// All views are looked up before Initialize because it reads listView, categorySection,
        /// searchEditText and applyButton.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Generic_UniversalMachineSelectPage, null);

            this.searchSection = view.FindViewById<LinearLayout>(Resource.Id.search_section_linear_layout);
            this.searchEditText = view.FindViewById<MidaToEditText>(Resource.Id.search_edit_text);

            this.swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
            this.listView = view.FindViewById<global::Android.Widget.ListView>(Resource.Id.template_list);
            this.crossFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.cross_frame_layout);
            this.categorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.org_section);

            this.applyButton = view.FindViewById<MidaToButton>(Resource.Id.button_main_action);

            Initialize();

            return view;
        }

        /// <summary>
        /// Cancelling always succeeds; the search term is reset to empty through the callback so
        /// the shared filter does not keep this page's search.
        /// </summary>
        public override Task<bool> TryCancel(bool showDialog = true)
        {
            this.CancelCallback?.Invoke(true);
            this.SearchTermCallback?.Invoke(string.Empty);

            return Task.FromResult(true);
        }

        /// <summary>
        /// Runs from OnCreateView, so a rebuilt view gets a new adapter from a fresh
        /// GetMachinesCallback call.
        /// </summary>
        protected void Initialize()
        {
            if (this.GetMachinesCallback != null)
            {
                var machines = this.GetMachinesCallback.Invoke();

                // The selected id is set in the initializer so SelectedListIndex is available to
                // the scroll check below.
                this.adapter = new MachineSelectAdapter(this.Context, machines) { SelectedId = this.SelectedId };

                this.listView.Adapter = this.adapter;
                this.adapter.NotifyDataSetChanged();

                // Scrolls to the selected machine only on first build, 200 dp from the top, and
                // blocks the base page's saved scroll position from overriding it; after a
                // pull-to-refresh the list stays where it is.
                if (this.adapter.SelectedListIndex > -1 && !this.wasRefreshed)
                {
                    this.listView.SetSelectionFromTop(this.adapter.SelectedListIndex, ValueConverterManager.DpToPx(200));

                    this.BlockScrollToSavedPosition = true;
                }
            }

            this.CategorySection();
            this.UpdateCrossSection();
            this.ButtonSection();
        }

        /// <summary>
        /// The apply button exists only for Multiple mode, since Single mode finishes on the first
        /// tap.
        /// </summary>
        private void ButtonSection()
        {
            this.applyButton.Visibility = this.SelectionMode == SelectionMode.Multiple ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Example: with ForceHideCategory false, vehicle categories enabled and
        /// GetSelectedGategory returning id 5, the row shows its name and 5 is preselected later on
        /// the category page.
        /// </summary>
        private void CategorySection()
        {
            // Categories are shown only when the caller allows them and the registration rule
            // enables vehicle categories.
            if (this.ForceHideCategory || !RegistrationRules.Instance.VehicleCategory)
            {
                this.categorySection.Visibility = ViewStates.Gone;
                return;
            }

            this.categorySection.Visibility = ViewStates.Visible;

            if (this.GetSelectedGategory != null)
            {
                MachineCategoryData machineCategory = this.GetSelectedGategory();

                if (machineCategory != null)
                {
                    this.categorySection.Value = machineCategory.CategoryName;
                    this.selectedCategoryId = machineCategory.CategoryId;
                }
            }
        }

        /// <summary>
        /// The clear button is shown only while there is search text; this runs at start and after
        /// every text change.
        /// </summary>
        private void UpdateCrossSection()
        {
            if (string.IsNullOrEmpty(this.searchEditText.Text))
            {
                this.crossFrameLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                this.crossFrameLayout.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Refresh and item taps call this again after UnassignEvents, so each subscription here
        /// needs its exact removal below or handlers would stack up.
        /// </summary>
        protected override void AssignEvents()
        {
            if (this.PushListener != null)
            {
                this.PushListener.PulseUpdate += PushListenerOnPulseUpdate;
            }

            this.crossFrameLayout.Click += this.CrossFrameLayout_Click;

            this.adapter.ItemClicked += Adapter_ItemClick;
            this.adapter.ItemFeatured += ItemFeatured;

            this.searchEditText.AfterTextChanged += this.SearchEditText_AfterTextChanged;

            this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;

            this.categorySection.RowClicked += this.CategorySection_RowClicked;

            this.applyButton.Click += ApplyButton_Click;
        }

        protected override void UnassignEvents()
        {
            if (this.PushListener != null)
            {
                this.PushListener.PulseUpdate -= PushListenerOnPulseUpdate;
            }

            this.crossFrameLayout.Click -= this.CrossFrameLayout_Click;

            this.adapter.ItemClicked -= Adapter_ItemClick;
            this.adapter.ItemFeatured -= ItemFeatured;

            this.searchEditText.AfterTextChanged -= this.SearchEditText_AfterTextChanged;

            this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;

            this.categorySection.RowClicked -= this.CategorySection_RowClicked;

            this.applyButton.Click -= ApplyButton_Click;
        }

        /// <summary>
        /// Each text change refilters at once through SearchTermCallback, with no debounce.
        /// </summary>
        protected void SearchEditText_AfterTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs e)
        {
            UpdateCrossSection();

            if (this.SearchTermCallback != null)
            {
                var fetchCollectionCallback = this.SearchTermCallback.Invoke(this.searchEditText.Text);

                this.adapter.UpdateAll(fetchCollectionCallback);
            }
        }

        private void ApplyButton_Click(object sender, EventArgs e)
        {
            // An empty list is passed; the selected ids are expected to be held by whoever handles
            // SelectCallback.
            this.MultiResultCallback?.Invoke(new List<int>());

            if (this.NavigationCallback != null)
            {
                this.NavigationCallback.Invoke();
            }
            else
            {
                NavigationManager.Backward();
            }
        }

        /// <summary>
        /// The keyboard is hidden first so the refreshed list is not partly covered.
        /// </summary>
        protected async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(this.Activity.Window.DecorView.WindowToken);

            // Marks that the list has been refreshed, so a later Initialize keeps the current
            // position instead of jumping to the selection.
            this.wasRefreshed = true;

            // List clicks, adapter selection and events are all switched off during the refresh so
            // no selection is made against a collection being replaced.
            this.listView.Enabled = false;
            ((ISelectableViewAdapter)this.adapter).SelectionEnabled = false;

            this.UnassignEvents();

            try
            {
                if (this.RefreshCallback != null)
                {
                    // Example: with "ab" typed, the refreshed collection is discarded in favour of
                    // SearchTermCallback("ab"), so the user still sees only matching rows.
                    var collection = await this.RefreshCallback();

                    // A non-empty search term takes precedence, so the refreshed data is shown
                    // still filtered.
                    if (!string.IsNullOrEmpty(this.searchEditText.Text) && this.SearchTermCallback != null)
                    {
                        collection = this.SearchTermCallback.Invoke(this.searchEditText.Text);
                    }

                    this.adapter.UpdateAll(collection);
                }
            }
            catch (Exception ex)
            {
                // A failed refresh is only logged; the adapter keeps its previous items.
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                // The finally block always stops the spinner and restores clicks, events and
                // adapter selection, even after an exception.
                this.swipeRefreshLayout.Refreshing = false;
                this.listView.Enabled = true;

                this.AssignEvents();

                ((ISelectableViewAdapter)this.adapter).SelectionEnabled = true;
            }
        }

        /// <summary>
        /// The position is the adapter row index, which is what ResultCallback and SelectCallback
        /// receive.
        /// </summary>
        protected void Adapter_ItemClick(int position)
        {
            // Events are detached first so a second tap during navigation cannot fire the result
            // twice; single mode returns without reattaching because the page is leaving.
            this.UnassignEvents();

            KeyboardManager.HideSoftKeyboard(this.Activity.Window.DecorView.WindowToken);

            if (this.SelectionMode == SelectionMode.Single)
            {
                this.ResultCallback?.Invoke(position);

                if (this.NavigationCallback != null)
                {
                    this.NavigationCallback.Invoke();
                }
                else
                {
                    NavigationManager.Backward();
                }

                return;
            }

            // With no SelectCallback, a Multiple-mode tap changes nothing and only reattaches the
            // events.
            if (this.SelectCallback != null)
            {
                this.SelectCallback.Invoke(position);

                // Redrawn so the row reflects the selection toggled by SelectCallback.
                this.adapter.NotifyDataSetChanged();
            }

            this.AssignEvents();
        }

        /// <summary>
        /// Receives the machine id, not a list position, and the new favourite state; the blocking
        /// progress view covers the cache call.
        /// </summary>
        private async void ItemFeatured(int id, bool isFavorite)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            try
            {
                await ViewModelBase.Cache.SetMachineAsFavotiteAsync(id, isFavorite);

                // Invoked with an empty list so the caller reloads and picks up the new favourite
                // state.
                this.MultiResultCallback?.Invoke(new List<int>());
            }
            catch (Exception ex)
            {
                // A failed favourite change is only logged, and MultiResultCallback is not
                // invoked.
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                ProgressManager.End();
            }
        }

        protected void CategorySection_RowClicked(object sender, EventArgs e)
        {
            if (this.CategoryCickedCallback != null)
            {
                var machineCategories = this.CategoryCickedCallback();

                UniversalSelectAdapter universalSelectAdapter = new UniversalSelectAdapter(this.Context, machineCategories, 2131427808)
                {
                    SelectedId = this.selectedCategoryId,
                };

                // The category page reports its choice to CategoryResultCallback, so this page
                // does not update its own category row or selectedCategoryId here.
                NavigationManager.ForwardToUniversalSelectPage(this.CategoryResultCallback, universalSelectAdapter, this.CategorySearchTermCallback, this.CategoryRefreshCallback, null, null, null, "", null);
            }
        }

        protected void CrossFrameLayout_Click(object sender, EventArgs e)
        {
            // Setting the text raises AfterTextChanged, which hides this button and refilters with
            // an empty term.
            this.searchEditText.Text = string.Empty;
        }

        /// <summary>
        /// Only pushes of the listener's current notification type rebuild the list; while a search
        /// is active the filtered result is used instead of the full rebuild.
        /// </summary>
        private void PushListenerOnPulseUpdate(NotificationType messageType)
        {
            if (messageType == this.PushListener.CurrentNotificationType)
            {
                if (!string.IsNullOrEmpty(this.searchEditText.Text) && this.SearchTermCallback != null)
                {
                    this.adapter.UpdateAll(this.SearchTermCallback.Invoke(this.searchEditText.Text));
                }
                else
                {
                    // Without a search term the whole list comes from the listener's Rebuild.
                    var collection = this.PushListener.Rebuild();

                    this.adapter?.UpdateAll(collection);
                }
            }
        }
    }
}
