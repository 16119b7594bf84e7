/*
 * Shows the news list page; all data comes from the shared NewsViewModel singleton. OnCreateView
 * inflates the layout, looks up the views and binds a NewsAdapter to the view model's news source.
 * Handlers are attached and detached as a set through AssignEvents and UnassignEvents. Tapping an
 * item loads that article through the view model, then navigates to the article page. Pulling to
 * refresh reloads the source and refills the adapter, and the scroll bar shows only while the list
 * moves.
 */
using System;
using System.Collections.Generic;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Widget;
using global::Android.Views;
using global::Android.Graphics;
using global::Android.Media;
using global::Android.Net;
using global::Android.Views.InputMethods;
using global::Android.Webkit;
using global::Android.Text;
using Java.Lang;
using Java.IO;

using MidaTo.Shared.Models.Results;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared;

using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Managers;
using MidaTo.Android.Popups;
using MidaTo.Android.Adapters;

namespace MidaTo.Android
{
    public class MidaToNewsPage : BasePage
    {
        #region "Public properties"

        private NewsViewModel ViewModel
        {
            get { return NewsViewModel.Instance; }
        }

        #endregion

        #region "Private properties"

        private SwipeRefreshLayout newsSwipeRefreshLayout;
        private MidaToTextView newsTitleTextView;
        private LinearLayout facebookSection;
        private ListView newsListView;

        #endregion

        #region "Constructors"

        #endregion

        #region "Public methods"

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.page_news, null);

            newsTitleTextView = view.FindViewById<MidaToTextView>(Resource.Id.newsTitleTextView);

            newsListView = view.FindViewById<ListView>(Resource.Id.newsListView);
            newsSwipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.newsSwipeRefreshLayout);

            facebookSection = view.FindViewById<LinearLayout>(Resource.Id.facebookSection);
            Initialize();

            return view;
        }

        protected void Initialize()
        {
            // A null source still gets an adapter over an empty list, so the refresh handler
            // always has a NewsAdapter to cast and refill.
            var adapter = ViewModel.NewsSource;
            if (adapter != null)
                newsListView.Adapter = new NewsAdapter(Activity, adapter);
            else
                newsListView.Adapter = new NewsAdapter(Activity, new List<Shared.News>());

            newsTitleTextView.Text = ViewModel.PageTitle;

            // Hidden until the list scrolls; NewsListView_ScrollStateChanged turns it on while
            // scrolling.
            newsListView.VerticalScrollBarEnabled = false;
        }

        protected void FacebookSection_Click(object sender, EventArgs e)
        {
            // Picks between two fixed page addresses. The choice depends on whether the configured
            // main API address equals one specific value, compared ignoring case.
            var url = string.Equals(Settings.Instance.MainUrl, "https://mobileapi.vendor.example", StringComparison.OrdinalIgnoreCase) ? "https://www.facebook.com/ExampleVendorSE/" : "https://www.facebook.com/examplevendor";

            Intent browserIntent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
            StartActivity(browserIntent);
        }

        #endregion

        #region "Protected methods"

        protected void NewsListView_ScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            // When the list goes idle, the bar is hidden after a 500 ms delay rather than at the
            // instant scrolling stops. Any other state shows it at once.
            if (e.ScrollState == ScrollState.Idle)
            {
                if (e.ScrollState == ScrollState.Idle)
                    this.newsListView?.PostDelayed(() => { this.newsListView.VerticalScrollBarEnabled = false; }, 500);
                else
                    this.newsListView.VerticalScrollBarEnabled = true;
            }
            else
                this.newsListView.VerticalScrollBarEnabled = true;
        }

        protected async void CompanyNewsListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The handler is detached while the article loads, so a second tap cannot start
            // another load. It is reattached on both the error path and the success path.
            this.newsListView.ItemClick -= CompanyNewsListView_ItemClick;

            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            var newsItem = ViewModel.NewsSource[e.Position];
            var articleResult = await ViewModel.GetArticleContentAsync(newsItem);
            if (articleResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(articleResult.Title, articleResult.Error, LocalizationManager.Translate("Ok"), null);
                this.newsListView.ItemClick += CompanyNewsListView_ItemClick;
                return;
            }

            this.newsListView.ItemClick += CompanyNewsListView_ItemClick;

            ProgressManager.End();

            NavigationManager.ForwardAndSaveStartPage(typeof(NewsArticlePage));
        }

        protected async void NewsSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // All handlers are detached and the list is disabled during the reload, so no tap or
            // second refresh acts on a half-updated source. The adapter is refilled before the
            // list is enabled and the handlers reattached.
            UnassignEvents();
            this.newsListView.Enabled = false;

            var result = await ViewModel.RefreshAsync();
            ((NewsAdapter)this.newsListView.Adapter).UpdateAll(ViewModel.NewsSource);
            newsSwipeRefreshLayout.Refreshing = false;
            this.newsListView.Enabled = true;

            AssignEvents();

            // The adapter is refilled and the spinner stopped whatever the status; only afterwards
            // is a failure reported.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
            }

        }

        #endregion

        #region "Protected methods"

        /// <summary>
        /// Must stay the exact mirror of UnassignEvents, or a handler would be attached twice and
        /// fire twice per event.
        /// </summary>
        protected override void AssignEvents()
        {
            this.newsListView.ItemClick += CompanyNewsListView_ItemClick;
            this.newsListView.ScrollStateChanged += NewsListView_ScrollStateChanged;
            newsSwipeRefreshLayout.Refresh += NewsSwipeRefreshLayout_Refresh;
            this.facebookSection.Click += FacebookSection_Click;
        }

        protected override void UnassignEvents()
        {
            this.newsListView.ItemClick -= CompanyNewsListView_ItemClick;
            this.newsListView.ScrollStateChanged -= NewsListView_ScrollStateChanged;
            newsSwipeRefreshLayout.Refresh -= NewsSwipeRefreshLayout_Refresh;
            this.facebookSection.Click -= FacebookSection_Click;
        }

        #endregion
    }
}
