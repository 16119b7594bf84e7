using global::Android.Content;
using global::Android.Gms.Common.Apis;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using Java.Lang;
using MidaTo.Android.Adapters.UniversalSelectPageAdapters;
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using AView = global::Android.Views.View;

namespace MidaTo.Android
{
    /// <summary>
    /// Searchable selection list with pull to refresh and paging: when the list nears its end a
    /// footer spinner appears and LoadMoreCallback fetches the next items.
    /// </summary>
    public class UniversalSelectWithLoadMorePage : BasePage
    {
        /// <summary>
        /// Gets or sets the result callback that handles the item click result logic.
        /// </summary>
        public Action<int> ResultCallback { get; set; }

        /// <summary>
        /// Gets or sets the refresh callback that handles the refresh logic.
        /// </summary>
        public RefreshCallback RefreshCallback { get; set; }

        /// <summary>
        /// Gets or sets the navigation callback that handles the forward/backward navigation logic.
        /// </summary>
        public Action NavigationCallback { get; set; }

        /// <summary>
        /// Gets or sets the bottom reached callback that handles the logic that needs to be executed when the list reaches the bottom.
        /// </summary>
        public BottomReachedCallback BottomReachedCallback { get; set; }

        /// <summary>
        /// Gets or sets the load more callback - handles what the adapter should retrieve when the list reaches the bottom.
        /// </summary>
        public LoadMoreCallback LoadMoreCallback { get; set; }

        /// <summary>
        /// Gets or sets the search term callback, that handles the logic for term searches.
        /// </summary>
        public SearchTermCallback SearchTermCallback { get; set; }

        /// <summary>
        /// Gets or sets the adapter for the list view.
        /// </summary>
        /// <value>Assigns to the list view and fills it with items retrieved from the data source</value>
        public IUpdateAll Adapter { get; set; }

        private ListViewWithSearchField listView;
        private AView loadMoreFooter;
        /// <summary>
        /// Incremented on each pull to refresh so a pending load-more can tell its results are
        /// outdated.
        /// </summary>
        private int loadMoreVersion = 0;
        /// <summary>
        /// Set after the first pull to refresh so Initialize stops jumping back to the saved
        /// selection.
        /// </summary>
        private bool wasRefreshed = false;

        public override AView OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.generic_select_with_pagination, null);

            listView = view.FindViewById<ListViewWithSearchField>(Resource.Id.generic_select_list_view);
            // Blocks multi-touch splitting so two items cannot be tapped at once.
            listView.MotionEventSplittingEnabled = false;

            loadMoreFooter = inflater.Inflate(Resource.Layout.listview_loading_footer, null);
            loadMoreFooter.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));
            loadMoreFooter.FindViewById<SDProgressView>(Resource.Id.progress_view).ApplyColorFilter(default(Color));
            listView.AddFooterView(loadMoreFooter);

            Initialize();
            return view;
        }

        /// <summary>
        /// Initializes the list view with values from the adapter
        /// </summary>
        protected void Initialize()
        {
            if (Adapter != null)
            {
                listView.Adapter = Adapter;
                var adapter = Adapter as UniversalSelectAdapter;
                if (adapter != null &&
                    adapter.SelectedListIndex > -1 && 
                    !wasRefreshed)
                {                    
                    // Places the selected item 200dp below the list top; this happens only on the
                    // first load.
                    listView.ListView.SetSelectionFromTop(adapter.SelectedListIndex, ValueConverterManager.DpToPx(200));
                    BlockScrollToSavedPosition = true;
                }
            }
        }

        /// <summary>
        /// Adds data to the adapter when the list reaches the bottom.
        /// </summary>
        private async void LoadMore()
        {
            // Copied to a local so the null check and the call use the same delegate.
            var loadMore = LoadMoreCallback;
            if (loadMore != null)
            {
                var version = loadMoreVersion;
                var result = await loadMore();
                RemoveFooter();
                // A refresh started meanwhile has replaced the items and attached the handler.
                if (version != loadMoreVersion)
                {
                    return;
                }
                // The Scroll handler was detached before loading started; it is attached again
                // only after the results arrive, so one scroll burst cannot start overlapping
                // loads.
                Adapter.UpdateAll(result);
                listView.ListView.Scroll += ListView_Scroll;
            }
            else
            {
                RemoveFooter();
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // AdjustNothing keeps the list from resizing while the search keyboard is open;
            // OnPause restores AdjustResize for the other pages.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);
        }

        public override void OnPause()
        {
            base.OnPause();
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }

        public override Task<bool> Backward(bool showCancelDialog = true)
        {
            var searchTermCallback = SearchTermCallback;
            if (searchTermCallback != null)
            {
                // Leaving the page resets the search with an empty term, so the list does not stay
                // filtered the next time it opens.
                searchTermCallback(string.Empty);
            }
            return Task.FromResult(true);
        }

        protected override void AssignEvents()
        {
            listView.ItemClick += ListView_ItemClick;
            listView.ListView.Scroll += ListView_Scroll;
            listView.Refresh += SwipeRefreshLayout_Refresh;
            listView.EditorAction += EditorAction;
            listView.OnClear += OnClear;
        }

        protected override void UnassignEvents()
        {
            listView.ItemClick -= ListView_ItemClick;
            listView.ListView.Scroll -= ListView_Scroll;
            listView.Refresh -= SwipeRefreshLayout_Refresh;
            listView.EditorAction -= EditorAction;
            listView.OnClear -= OnClear;
        }

        /// <summary>
        /// The pull to refresh handler.
        /// </summary>
        protected async void SwipeRefreshLayout_Refresh()
        {
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
            wasRefreshed = true;
            listView.Enabled = false;
            // Events are detached during refresh so clicks, scrolls and searches cannot hit the
            // adapter while it is being replaced.
            UnassignEvents();
            loadMoreVersion++;
            var refreshCallback = RefreshCallback;
            if (refreshCallback != null)
            {
                var result = await refreshCallback();
                Adapter.UpdateAll(result);
                Initialize();
            }
            listView.Refreshing = false;
            listView.Enabled = true;
            AssignEvents();

        }

        /// <summary>
        /// The list item click handler.
        /// </summary>
        protected void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e.View == loadMoreFooter)
            {
                return;
            }
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
            var resultCallback = ResultCallback;
            if (resultCallback != null)
            {
                // The result is reported before navigating, so the caller already has the chosen
                // position when the page closes.
                resultCallback(e.Position);
            }

            var navCallback = NavigationCallback;
            if (navCallback != null)
            {
                navCallback();
            }
            else
            {
                // With no navigation callback set, the page closes itself and goes back one step.
                NavigationManager.Backward(false, 1);
            }
        }

        /// <summary>
        /// Adds handling of scroll movement on list.
        /// </summary>
        protected void ListView_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            // Starts loading when fewer than 4 items are left below the visible window, e.g. 50
            // total, first visible 40, 7 visible leaves 3.
            if (e.TotalItemCount - (e.FirstVisibleItem + e.VisibleItemCount) < 4)
            {
                if (this.BottomReachedCallback != null)
                {
                    // BottomReachedCallback returns true when there is nothing more to load, so
                    // its result is negated.
                    bool shouldLoadData = !this.BottomReachedCallback();
                    if (shouldLoadData)
                    {
                        // The handler is detached before LoadMore so later scroll events do not
                        // start a second load; LoadMore attaches it again.
                        listView.ListView.Scroll -= ListView_Scroll;
                        AddFooter();
                        LoadMore();
                    }
                    else
                    {
                        RemoveFooter();
                    }
                }
                else
                {
                    RemoveFooter();
                }
            }
            else
            {
                RemoveFooter();
            }
        }

        protected void EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Search)
            {
                var searchTermCallback = SearchTermCallback;
                if (searchTermCallback != null)
                {
                    Adapter.UpdateAll(searchTermCallback(listView.SearchEditText));
                }
            }
        }

        protected void OnClear()
        {
            var searchTermCallback = SearchTermCallback;
            if (searchTermCallback != null)
            {
                Adapter.UpdateAll(searchTermCallback(string.Empty));
            }
        }

        private void RemoveFooter()
        {
            // A negative top padding equal to the footer's height collapses it, because a ListView
            // footer keeps its space even when it is Gone.
            loadMoreFooter.SetPadding(0, -1 * loadMoreFooter.Height, 0, 0);
            loadMoreFooter.Visibility = ViewStates.Gone;
        }

        private void AddFooter()
        {
            loadMoreFooter.SetPadding(0, 0, 0, 0);
            loadMoreFooter.Visibility = ViewStates.Visible;
        }   
    }
}
