/*
 * Lists the news items from the shared NewsViewModel under a page title, opens an article when an
 * item is tapped, and reloads the list on pull-to-refresh. Initialize always sets a NewsAdapter,
 * using an empty list when NewsSource is null, which the refresh handler relies on when it casts
 * the adapter. Tapping an item waits for GetArticleContentAsync and only then moves to
 * NewsArticlePage, which reads the loaded article from the same view model. While a load or
 * refresh is in progress, the handlers detach themselves so repeated taps or pulls are not
 * handled.
 */
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Android.Adapters;
using MidaTo.Shared.Models.Results;
using System.Collections.Generic;
using static global::Android.Widget.AbsListView;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class NewsPage : BasePage
    {
        protected SwipeRefreshLayout newsSwipeRefreshLayout;
        protected MidaToTextView newsTitleTextView;
        protected ListView newsListView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.NewsPage, null);

            newsTitleTextView = view.FindViewById<MidaToTextView>(Resource.Id.newsTitleTextView);
            newsListView = view.FindViewById<ListView>(Resource.Id.newsListView);
            newsSwipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.newsSwipeRefreshLayout);

            Initialize();

            return view;
        }

        protected void Initialize()
        {
            var newsSource = this.ViewModel.NewsSource;
            if (newsSource != null)
            {
                newsListView.Adapter = new NewsAdapter(Activity, newsSource);
            }
            else
            {
                // An empty adapter is still created, so later refreshes can call UpdateAll on it
                // and never see a null adapter.
                newsListView.Adapter = new NewsAdapter(Activity, new List<Shared.News>());
            }

            newsTitleTextView.Text = this.ViewModel.PageTitle;

            newsListView.VerticalScrollBarEnabled = false;
        }

        private NewsViewModel ViewModel => NewsViewModel.Instance;

        protected void NewsListView_ScrollStateChanged(object sender, ScrollStateChangedEventArgs e)
        {
            if (e.ScrollState != ScrollState.Idle)
            {
                newsListView.VerticalScrollBarEnabled = true;
            }
            else
            {
                // The scroll bar is hidden 500 ms after scrolling stops, not immediately, so it
                // stays visible briefly after the list settles.
                newsListView?.PostDelayed(() => {
                    newsListView.VerticalScrollBarEnabled = false;
                }, 500);
            }
        }

        protected async void CompanyNewsListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The click handler removes itself while the article loads, so a second tap cannot
            // start another load; both exits below attach it again.
            newsListView.ItemClick -= CompanyNewsListView_ItemClick;

            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            // e.Position indexes NewsSource directly, which matches the adapter built from that
            // list in Initialize.
            var item = this.ViewModel.NewsSource[e.Position];

            var result = await this.ViewModel.GetArticleContentAsync(item);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();

                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);

                newsListView.ItemClick += CompanyNewsListView_ItemClick;

                return;
            }

            newsListView.ItemClick += CompanyNewsListView_ItemClick;

            ProgressManager.End();

            // This runs only after a successful load, so the article page finds its content
            // already in the view model.
            NavigationManager.ForwardAndSaveStartPage(typeof(NewsArticlePage));
        }


        protected async void NewsSwipeRefreshLayout_Refresh(object sender, System.EventArgs e)
        {
            // All handlers are detached and the list is disabled during the refresh, so taps and a
            // second pull are ignored until it completes.
            this.UnassignEvents();

            newsListView.Enabled = false;

            var result = await this.ViewModel.RefreshAsync();

            ((NewsAdapter)newsListView.Adapter).UpdateAll(ViewModel.NewsSource);
            newsSwipeRefreshLayout.Refreshing = false;

            newsListView.Enabled = true;

            this.AssignEvents();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }
        }

        protected override void AssignEvents()
        {
            this.newsListView.ItemClick += CompanyNewsListView_ItemClick;
            this.newsListView.ScrollStateChanged += NewsListView_ScrollStateChanged;
            this.newsSwipeRefreshLayout.Refresh += NewsSwipeRefreshLayout_Refresh;
        }

        protected override void UnassignEvents()
        {
            this.newsListView.ItemClick -= CompanyNewsListView_ItemClick;
            this.newsListView.ScrollStateChanged -= NewsListView_ScrollStateChanged;
            this.newsSwipeRefreshLayout.Refresh -= NewsSwipeRefreshLayout_Refresh;
        }
    }
}
