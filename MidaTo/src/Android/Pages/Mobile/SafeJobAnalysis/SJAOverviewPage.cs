/*
 * Shows the SJA overview list backed by ViewModel.Overview on the shared SJAViewModel. Scrolling
 * to the end fetches the next page with GetOverviewAsync(false), and pull-to-refresh reloads with
 * GetOverviewAsync(true). Both then push Overview into the adapter and copy the view model's
 * bottom-reached flag onto the list. Tapping a row loads it as the current item, and the plus
 * button creates a new one; both then open SJAEditPage with its scroll position reset to 0. The
 * filter button opens SJAFilterPage.
 */
using global::Android.Views;
using global::Android.Widget;

using AndroidX.SwipeRefreshLayout.Widget;

using MidaTo.Android.Adapters.SafeJobAnalysis;
using MidaTo.Android.Pages.Mobile.SafeJobAnalysis;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.SafeJobAnalysis
{
    public class SJAOverviewPage : BasePage
    {
        SwipeRefreshLayout swipeRefreshLayout;
        MidaToListView listView;

        SJAOverviewListAdapter adapter;
        RelativeLayout SJAFilterBtn;
        MidaToTextView TxtButtonSJAFilter;
        FrameLayout plusButton;
        
        SJAViewModel ViewModel => SJAViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            View view = null;

            view = inflater.Inflate(Resource.Layout.SJA_overview_page, null);
            listView = view.FindViewById<MidaToListView>(Resource.Id.ListView1);
            swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.SwipeRefreshLayout1);
            SJAFilterBtn = view.FindViewById<RelativeLayout>(Resource.Id.btnSJAOverview);
            TxtButtonSJAFilter = view.FindViewById<MidaToTextView>(Resource.Id.TxtButtonSJAFilter);
            plusButton = view.FindViewById<FrameLayout>(Resource.Id.plusButton);

            Initialize();
            return view;
        }

        void Initialize()
        {
            // Restricted users see the plus button only if they are not guests and are allowed
            // user SJAs. Unrestricted users always see it.
            if (ViewModel.RestrictedUser)
            {
                plusButton.Visibility = !ViewModel.IsGuest && ViewModel.AllowUserSja ? ViewStates.Visible : ViewStates.Gone;
            }
            else
            {
                plusButton.Visibility = ViewStates.Visible;
            }

            // The adapter is built over Overview once, at view creation, and later loads replace
            // its data through UpdateAll.
            adapter = new SJAOverviewListAdapter(Activity, ViewModel.Overview);
            listView.Adapter = adapter;
        }

        protected override void AssignEvents()
        {
            listView.ItemClick += ListViewItemClick;
            listView.LoadMore += ListView_LoadMore;
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
            SJAFilterBtn.Click += SJAFilterBtn_Click;
            plusButton.Click += PlusButton_Click;
        }

        protected override void UnassignEvents()
        {
            listView.ItemClick -= ListViewItemClick;
            listView.LoadMore -= ListView_LoadMore;
            swipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
            SJAFilterBtn.Click -= SJAFilterBtn_Click;
            plusButton.Click -= PlusButton_Click;
        }

        private async void PlusButton_Click(object sender, System.EventArgs e)
        {
            // The edit page's scroll position is reset before navigating, as it also is on the
            // row-tap path.
            SJAEditPage.ScrollPosition = 0;
            BaseResult result = await ViewModel.CreateNewAsync();

            // Navigation happens only on OK. On failure nothing is shown and the page stays open.
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                NavigationManager.Forward(typeof(SJAEditPage));
            }
        }

        async void ListViewItemClick(object sender, global::Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            // e.Position indexes Overview directly, so the adapter's rows must keep Overview's
            // order.
            MidaTo.Shared.Models.SafeJobAnalysis.SJAnalysis item = ViewModel.Overview[e.Position];
            BaseResult result = await ViewModel.SetCurrentItemAsync(item);

            // The progress message is ended on both paths, before the alert or before navigating.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            ProgressManager.End();
            SJAEditPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(SJAEditPage));
        }

        private async void ListView_LoadMore(object sender, System.EventArgs e)
        {
            BaseResult result = await ViewModel.GetOverviewAsync(false);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                // The bottom-reached flag and the adapter are updated only on success. IsLoadMore
                // is cleared on both paths so the list does not stay in its loading state.
                listView.BottomReached = ViewModel.OverwiewBottomReached;
                adapter.UpdateAll(ViewModel.Overview);
            }

            listView.IsLoadMore = false;
        }

        private async void SwipeRefreshLayout_Refresh(object sender, System.EventArgs e)
        {
            // All handlers are detached while the refresh runs, and the list is disabled, so taps
            // and load-more cannot act on Overview while it is replaced.
            UnassignEvents();

            listView.Enabled = false;

            BaseResult result = await ViewModel.GetOverviewAsync(true);

            // The adapter and the bottom-reached flag are updated even when the request failed.
            // The alert is shown only after the handlers are reattached.
            listView.BottomReached = ViewModel.OverwiewBottomReached;
            adapter.UpdateAll(ViewModel.Overview);
            swipeRefreshLayout.Refreshing = false;
            listView.Enabled = true;


            AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
        }

        void SJAFilterBtn_Click(object sender, System.EventArgs e)
        {
            NavigationManager.Forward(typeof(SJAFilterPage));
        }
    }
}
