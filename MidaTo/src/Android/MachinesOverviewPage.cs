/*
 * Shows a searchable, pull-to-refresh, incrementally loaded list of machines backed by the shared
 * MachinesOverviewViewModel singleton, so the search term, selected category, loaded items and
 * loading flags outlive the page. OnCreateView finds the views and calls Initialize, which fills
 * the category row, search box and adapter from the view model's current state. AssignEvents and
 * UnassignEvents attach and detach all handlers as a matched pair. Search, clear, refresh,
 * load-more and category changes each ask the view model to fetch, then copy its Machines list and
 * bottom-reached flag into the adapter, showing an alert when the status code is not OK.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.OS;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using Google.Android.Material.AppBar;
using MidaTo.Android.Adapters;
using MidaTo.Shared;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.ViewModels;
using Button = global::Android.Widget.Button;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class MachinesOverviewPage : BasePage, AppBarLayout.IOnOffsetChangedListener
    {
        /// <summary>
        /// Static, so the app bar's collapsed state survives the page being rebuilt:
        /// OnOffsetChanged writes it, OnCreateView reads it, and Erase resets it to expanded.
        /// </summary>
        private static bool isAppBarLayoutCollapsed;

        private SDLoadMoreRecyclerView listView;
        private MachinesOverviewAdapter adapter;
        private LinearLayout searchSection;
        private MidaToEditText searchEditText;

        private global::AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeRefreshLayout;
        private FrameLayout crossFrameLayout;
        private MidaToFieldSelectWithArrowView categorySection;

        private FrameLayout searchProgressPanel;

        /// <summary>
        /// Every access returns the shared instance, so state set by an earlier instance of this
        /// page is still present when the page is created again.
        /// </summary>
        public MachinesOverviewViewModel ViewModel => MachinesOverviewViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.Machines_MachinesOverviewPage, null);

            this.searchSection = view.FindViewById<LinearLayout>(Resource.Id.search_section_linear_layout);
            this.searchEditText = view.FindViewById<MidaToEditText>(Resource.Id.search_edit_text);

            this.swipeRefreshLayout = view.FindViewById<global::AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
            this.listView = view.FindViewById<SDLoadMoreRecyclerView>(Resource.Id.recycler_view);

            var appBar = view.FindViewById<AppBarLayout>(Resource.Id.appbar);

            // Restores the last stored app bar state; the listener registered next keeps the
            // stored flag in step with later scrolling.
            appBar.SetExpanded(!isAppBarLayoutCollapsed);
            appBar.AddOnOffsetChangedListener(this);

            this.crossFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.cross_frame_layout);
            this.categorySection = view.FindViewById<MidaToFieldSelectWithArrowView>(Resource.Id.org_section);

            this.searchProgressPanel = view.FindViewById<FrameLayout>(Resource.Id.search_progress);

            // Must run after every FindViewById above, because Initialize reads these fields.
            Initialize();

            return view;
        }

        protected void Initialize()
        {
            // ListSection creates the adapter that AssignEvents subscribes to, so Initialize has
            // to run before events are assigned.
            CategorySection();
            SearchSection();

            ListSection();
        }

        /// <summary>
        /// Category section initialization
        /// </summary>
        private void CategorySection()
        {
            // When vehicle categories are turned off in the registration rules, the row is hidden
            // and its value is cleared. Otherwise it shows the selected category name in
            // parentheses, such as "(Name)", or the translated "All" when no category is selected.
            if (RegistrationRules.Instance.VehicleCategory)
            {
                this.categorySection.IsFlatMode = true;
                this.categorySection.Value = $"({(this.ViewModel.SelectedCategory != null ? this.ViewModel.SelectedCategory.Name : LocalizationManager.Translate("All"))})";
                this.categorySection.Visibility = ViewStates.Visible;
            }
            else
            {
                this.categorySection.Value = null;
                this.categorySection.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Search section initialization
        /// </summary>
        private void SearchSection()
        {
            // Restores the term kept in the view model; the explicit UpdateSearchStatus call sets
            // the clear cross from that restored text.
            this.searchEditText.Text = this.ViewModel.MachineSearchTerm;
            this.UpdateSearchStatus();
        }

        /// <summary>
        /// List section initialization
        /// </summary>
        private void ListSection()
        {
            // The adapter is built over the view model's Machines list and seeded with its
            // bottom-reached flag, so a rebuilt page shows what was already loaded without
            // fetching again.
            this.adapter = new MachinesOverviewAdapter(this.ViewModel.Machines, this.listView);
            this.adapter.IsBottomReached = this.ViewModel.MachinesForOverviewBottomReached;

            this.listView.SetAdapter(this.adapter);

            // If a fetch started earlier is still running, the spinner is shown; the search and
            // category-finished handlers hide it again.
            if (this.ViewModel.MachinesLoading)
            {
                this.searchProgressPanel.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Assign events to controls
        /// </summary>
        protected override void AssignEvents()
        {
            // Every subscription here has a matching removal in UnassignEvents; the view model
            // subscription in particular keeps this page referenced by the singleton until it is
            // removed.
            this.adapter.ItemClick += Adapter_ItemClick;
            this.adapter.LoadMore += Adapter_LoadMore;

            this.crossFrameLayout.Click += this.CrossFrameLayout_Click;

            this.searchEditText.EditorAction += SearchEditText_EditorAction;
            this.searchEditText.AfterTextChanged += SearchEditText_AfterTextChanged;

            this.swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;

            this.categorySection.RowClicked += CategorySection_RowClicked;

            this.ViewModel.MachinesLoadingByCategoryFinished += ViewModel_MachinesLoadingByCategoryFinished;
        }

        /// <summary>
        /// Unassign events from controls
        /// </summary>
        protected override void UnassignEvents()
        {
            this.adapter.ItemClick -= Adapter_ItemClick;
            this.adapter.LoadMore -= Adapter_LoadMore;

            this.crossFrameLayout.Click -= this.CrossFrameLayout_Click;

            this.searchEditText.EditorAction -= SearchEditText_EditorAction;
            this.searchEditText.AfterTextChanged -= SearchEditText_AfterTextChanged;

            this.swipeRefreshLayout.Refresh -= this.SwipeRefreshLayout_Refresh;

            this.categorySection.RowClicked -= this.CategorySection_RowClicked;

            this.ViewModel.MachinesLoadingByCategoryFinished -= ViewModel_MachinesLoadingByCategoryFinished;
        }

        /// <summary>
        /// Loads the tapped machine into the view model before navigating, so the details page
        /// opens on the selected item; e.Position indexes the view model's Machines list, which the
        /// adapter was given.
        /// </summary>
        private async void Adapter_ItemClick(object sender, MachinesOverviewAdapter.AdapterItemClickEventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(this.Activity.Window.DecorView.WindowToken);

            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            await this.ViewModel.SetCurrentItem(this.ViewModel.Machines[e.Position]);

            ProgressManager.End();

            NavigationManager.Forward(typeof(MachineDetailsPage));
        }

        private async void Adapter_LoadMore(object sender, EventArgs e)
        {
            // While the view model reports a load in progress, no fetch is started and only the
            // adapter's IsLoadMore flag is cleared.
            if (this.ViewModel.MachinesLoading)
            {
                this.adapter.IsLoadMore = false;
                return;
            }

            // Passes false here, unlike search and refresh, which pass true. On failure,
            // IsLoadMore is cleared only in the alert's callback.
            BaseResult baseResult = await this.ViewModel.GetMachinesAsync(false);

            if (baseResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(baseResult.Title, baseResult.Error, LocalizationManager.Translate("Ok"), () => { this.adapter.IsLoadMore = false; });
                return;
            }

            // On success the adapter receives the new bottom-reached flag and the whole list, so
            // paging stops once the view model reports the end.
            this.adapter.IsBottomReached = this.ViewModel.MachinesForOverviewBottomReached;
            this.adapter.IsLoadMore = false;
            this.adapter.UpdateAll(this.ViewModel.Machines);
        }

        private async void CrossFrameLayout_Click(object sender, EventArgs e)
        {
            // A null term clears the search; UpdateViaSearch empties the text box only after the
            // unfiltered fetch succeeds.
            await this.UpdateViaSearch(null);
        }

        /// <summary>
        /// Handles EditorAction event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argumetns</param>
        private async void SearchEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the keyboard's Search action starts a query; typing on its own just toggles the
            // clear cross.
            if (e.ActionId == ImeAction.Search)
            {
                await this.UpdateViaSearch(this.searchEditText.Text);
            }
        }

        private async Task UpdateViaSearch(string searchText)
        {
            this.searchProgressPanel.Visibility = ViewStates.Visible;

            // The old term is kept so that a failed fetch can put both the view model and the text
            // box back to what they showed before.
            string previousSearchTerm = this.ViewModel.MachineSearchTerm;

            this.ViewModel.MachineSearchTerm = searchText;

            BaseResult baseResult = await this.ViewModel.GetMachinesAsync(true);

            if (baseResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                this.searchEditText.Text = previousSearchTerm;
                this.ViewModel.MachineSearchTerm = previousSearchTerm;

                this.searchProgressPanel.Visibility = ViewStates.Gone;

                AlertManager.Show(baseResult.Title, baseResult.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            this.adapter.UpdateAll(this.ViewModel.Machines);
            this.adapter.IsBottomReached = this.ViewModel.MachinesForOverviewBottomReached;
            this.adapter.IsLoadMore = false;

            this.searchProgressPanel.Visibility = ViewStates.Gone;

            // Empties the box only after a successful clear through the cross, which passes a null
            // term, and only if text remains. For example, with "pump" cleared, the list reloads
            // unfiltered, then the box is emptied, which raises AfterTextChanged and hides the
            // cross.
            if (string.IsNullOrEmpty(searchText) && !string.IsNullOrEmpty(this.searchEditText.Text))
            {
                this.searchEditText.Text = null;
            }
        }

        private void SearchEditText_AfterTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs e)
        {
            this.UpdateSearchStatus();
        }

        private void UpdateSearchStatus()
        {
            // The cross is visible only while there is text to clear; both null and empty text
            // hide it.
            if (string.IsNullOrEmpty(this.searchEditText.Text))
            {
                this.crossFrameLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                this.crossFrameLayout.Visibility = ViewStates.Visible;
            }
        }

        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // Detaches all handlers and disables the list for the length of the refresh, so taps,
            // load-more and searches cannot start while the list is being replaced. Both the
            // failure path and the success path reattach them.
            this.UnassignEvents();

            this.listView.Enabled = false;

            BaseResult baseResult = await this.ViewModel.GetMachinesAsync(true);

            // The spinner is stopped and the list re-enabled before the result is checked, so
            // neither stays stuck after an error.
            this.swipeRefreshLayout.Refreshing = false;
            this.listView.Enabled = true;

            if (baseResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                this.AssignEvents();

                AlertManager.Show(baseResult.Title, baseResult.Error, LocalizationManager.Translate("Ok"));

                return;
            }

            this.adapter.UpdateAll(this.ViewModel.Machines);
            this.adapter.IsBottomReached = this.ViewModel.MachinesForOverviewBottomReached;

            this.AssignEvents();
        }

        private void CategorySection_RowClicked(object sender, EventArgs e)
        {
            // With no categories loaded, tapping the row does nothing.
            if (this.ViewModel.MachineCategories.Count == 0)
            {
                return;
            }

            // Picking a category starts a category-specific fetch. The list itself is updated in
            // ViewModel_MachinesLoadingByCategoryFinished, so only a non-OK result is handled
            // here, as an alert.
            Action<int> categorySelectedCallback = async (int position) =>
            {
                BaseResult categoryResult = await this.ViewModel.GetMachinesCategoryChangeAsync((MachineCategory)this.ViewModel.MachineCategories[position]);

                if (categoryResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(categoryResult.Title, categoryResult.Error, LocalizationManager.Translate("Ok"));
                }
            };

            // Searching on the select page stores the term on the view model and returns its
            // MachineCategories, leaving any filtering to the view model.
            var searchTermCallback = new SearchTermCallback((string searchTerm) =>
            {
                this.ViewModel.MachineCategoriesSearchTerm = searchTerm;

                return this.ViewModel.MachineCategories;
            });

            // Refreshing on the select page reloads the categories and returns the list even after
            // an error, so the page still has entries to show.
            RefreshCallback categoryRefreshCallback = async () =>
            {
                BaseResult baseResult = await this.ViewModel.GetMachineCategoriesAsync(true);

                if (baseResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(baseResult.Title, baseResult.Error, LocalizationManager.Translate("Ok"));
                }

                return this.ViewModel.MachineCategories;
            };

            UniversalSelectAdapter universalSelectAdapter = new UniversalSelectAdapter(this.Activity, this.ViewModel.MachineCategories, 2131427808);
            // -1 marks "no selection" when no category is chosen.
            universalSelectAdapter.SelectedId = this.ViewModel.SelectedCategory != null ? this.ViewModel.SelectedCategory.Id : -1;

            NavigationManager.ForwardToUniversalSelectPage(categorySelectedCallback, universalSelectAdapter, searchTermCallback, categoryRefreshCallback, null, this.ViewModel, null, "", null);
        }

        private void ViewModel_MachinesLoadingByCategoryFinished(object sender, LoadedEventArgs e)
        {
            // Hides the spinner before anything else, so it is cleared whether or not the load
            // failed.
            this.searchProgressPanel.Visibility = ViewStates.Gone;

            this.adapter.IsBottomReached = this.ViewModel.MachinesForOverviewBottomReached;
            if (this.ViewModel.MachinesForOverviewBottomReached)
            {
                this.adapter.IsBottomReached = true;
                this.adapter.IsLoadMore = false;
            }

            // On error, the row text is rebuilt from SelectedCategory in the same format as
            // CategorySection, and the list is left unchanged.
            if (e.HasError)
            {
                this.categorySection.Value = $"({(this.ViewModel.SelectedCategory != null ? this.ViewModel.SelectedCategory.Name : LocalizationManager.Translate("All"))})";
                return;
            }

            this.adapter.UpdateAll(this.ViewModel.Machines);
        }

        public void OnOffsetChanged(AppBarLayout appBarLayout, int verticalOffset)
        {
            // Any non-zero offset counts as collapsed, including a partial scroll, so a page
            // rebuilt after any scroll starts collapsed.
            isAppBarLayoutCollapsed = verticalOffset != 0;
        }

        /// <summary>
        /// Resets the static flag, so the next page created starts with its app bar expanded.
        /// </summary>
        public static void Erase()
        {
            isAppBarLayoutCollapsed = false;
        }
    }
}
