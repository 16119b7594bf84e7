/*
 * Shows a news list beside an article pane on a tablet, with all data taken from the NewsViewModel
 * singleton. When the view is created, the view model is marked as tablet, the list is filled from
 * NewsSource, and the current article is rendered into a WebView as an HTML page built in code.
 * Tapping a list item loads that article's content asynchronously and renders it again; pulling
 * down reloads the list. Handlers are detached while such a request runs and attached again
 * afterwards, so taps and pulls cannot start requests that overlap.
 */
using System;
using System.Globalization;
using System.Text;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Net;
using global::Android.OS;
using global::Android.Views;
using global::Android.Webkit;
using global::Android.Widget;
using XamSvg;
using MidaTo.Android.Interfaces;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Android.Adapters;

namespace MidaTo.Android
{
    public class TabletNewsPage : BasePage
    {
        private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout newsSwipeRefreshLayout;

        private MidaToTextView newsTitleTextView;
        private WebView articleWebView;

        private LinearLayout facebookSection;

        private ListView newsListView;

        private NewsViewModel ViewModel { get { return NewsViewModel.Instance; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TabletNews, null);

            newsTitleTextView = view.FindViewById<MidaToTextView>(Resource.Id.News_Title);
            newsListView = view.FindViewById<ListView>(Resource.Id.News_NewsListView);
            newsSwipeRefreshLayout = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.News_NewsSwipeRefreshLayout);
            facebookSection = view.FindViewById<LinearLayout>(Resource.Id.News_FacebookSection);
            articleWebView = view.FindViewById<WebView>(Resource.Id.News_Article);

            Initialize();

            return view;
        }

        protected void Initialize()
        {
            ViewModel.IsTablet = true;

            // The external-page section is shown only for one news type and is collapsed for all
            // others.
            facebookSection.Visibility = (ViewModel.NewsType == NewsCompanyType.MidaTo) ? ViewStates.Visible : ViewStates.Gone;

            var newsSource = ViewModel.NewsSource;
            // An adapter is created only for a non-empty source; otherwise the list has none until
            // a refresh creates one.
            if (newsSource != null && newsSource.Count > 0)
            {
                newsListView.Adapter = new TabletNewsAdapter(Activity, newsSource);
            }

            newsTitleTextView.Text = ViewModel.PageTitle;
            newsListView.VerticalScrollBarEnabled = false;

            LoadNews();
        }

        /// <summary>
        /// Does nothing when CurrentArticle is null, so the WebView keeps whatever it last showed.
        /// </summary>
        private void LoadNews()
        {
            if (ViewModel.CurrentArticle != null)
            {
                // Overview mode, a wide viewport and an initial scale of 1 fit the page to the
                // view's width; pinch zoom is allowed but the zoom buttons stay hidden; JavaScript
                // is needed for the image-click script.
                articleWebView.Settings.LoadWithOverviewMode = true;
                articleWebView.Settings.UseWideViewPort = true;
                articleWebView.Settings.BuiltInZoomControls = true;
                articleWebView.Settings.DisplayZoomControls = false;
                articleWebView.Settings.JavaScriptEnabled = true;
                articleWebView.Settings.AllowContentAccess = true;
                articleWebView.Settings.SetSupportZoom(true);

                JSCallbackInterface jsInterface = new JSCallbackInterface(BaseManager.CurrentActivity);
                // The name "CSharp" must match the object used by the page script, which calls
                // CSharp.HandleImgClick with the image source.
                articleWebView.AddJavascriptInterface(jsInterface, "CSharp");

                articleWebView.SetInitialScale(1);

                var news = ViewModel.CurrentArticle;

                // The built text is used as a String.Format pattern. Placeholders {0} to {4} take
                // the title, summary, body, author line and date, and every literal brace in the
                // CSS and script is doubled so Format outputs a single brace. An undoubled brace
                // would make Format throw FormatException.
                StringBuilder htmlBuilder = new StringBuilder();

                htmlBuilder.AppendLine("<html>");
                htmlBuilder.AppendLine("<head><style>img, embed,video, iframe{{display: inline;height: auto;max-width: 100%;}}");
                htmlBuilder.AppendLine("h1,h2,h3,h4,h5,h6 {{word-wrap:break-word;}}</style>");
                // Passes the src of a clicked image to the host only when the image is not wrapped
                // in a link, so linked images keep their normal link behaviour.
                htmlBuilder.AppendLine("<script>document.addEventListener('DOMContentLoaded', function() {{    document.addEventListener('click', function(event) {{       if (event.target.tagName.toUpperCase() == 'IMG' && event.target.parentElement.nodeName != 'A') {{           CSharp.HandleImgClick(event.target.src);       }}   }});}});</script>");
                htmlBuilder.AppendLine("<head><meta name=\"viewport\" content=\"width=device-width, user-scalable=yes\" /></head>");
                htmlBuilder.AppendLine("<body style=\"margin: 0px;\">");
                
                htmlBuilder.AppendLine("<div style=\"padding: 32px 16px 32px 16px;\">");
                htmlBuilder.AppendLine("<p style=\"font-family: Arial; font-size: 20px; color: rgb(74,75,75); font-weight: bold; margin: 0px;\">{0}</p>");
                htmlBuilder.AppendLine("</div>");

                htmlBuilder.AppendLine("<div style=\"padding: 0px 16px 32px 16px;\">");
                htmlBuilder.AppendLine("<p style=\"font-family: Arial; font-size: 16px; color: rgb(74,75,75); font-style: italic; margin: 0px;\">{1}</p>");
                htmlBuilder.AppendLine("</div>");
                
                // {2} receives the article Body as markup so it renders as HTML; the other four
                // values are HTML-encoded and therefore display as plain text.
                htmlBuilder.AppendLine("<div style=\"padding: 0px 16px 0px 16px;\">{2}</div>");

                htmlBuilder.AppendLine("<div style=\"padding: 32px 16px 32px 16px;\">");
                htmlBuilder.AppendLine("<div style=\"display: inline-block;\">");
                htmlBuilder.AppendLine("<p style=\"font-family: Arial; font-size: 16px; color: rgb(74,75,75); float: left; margin: 0px;\">{3}</p>");
                htmlBuilder.AppendLine("</div>");

                htmlBuilder.AppendLine("<div style=\"display: inline-block; float:right;\">");
                htmlBuilder.AppendLine("<p style=\"font-family: Arial; font-size: 16px; color: rgb(74,75,75); float: right; margin: 0px;\">{4}</p>");
                htmlBuilder.AppendLine("</div></div></body></html>");
                

                // The date uses the invariant culture with quoted dots, so it is always two-digit
                // day, two-digit month and four-digit year separated by dots; the author line is
                // the translated "By" label, a colon, a space and the author.
                articleWebView.LoadDataWithBaseURL(null, String.Format(
                    htmlBuilder.ToString(),
                    System.Net.WebUtility.HtmlEncode(news.Title),
                    System.Net.WebUtility.HtmlEncode(news.Summary),
                    news.Body,
                    System.Net.WebUtility.HtmlEncode(String.Format("{0}: {1}", LocalizationManager.Translate("By"), news.Author)),
                    System.Net.WebUtility.HtmlEncode(String.Format(CultureInfo.InvariantCulture, "{0:dd'.'MM'.'yyyy}", news.DatePosted))), "text/html", "UTF-8", null);
            }
        }

        protected async void CompanyNewsListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Detached before anything else so repeated taps during the load cannot start a second
            // fetch; it is attached again on both outcomes.
            newsListView.ItemClick -= CompanyNewsListView_ItemClick;
            articleWebView.StopLoading();

            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            // The row is looked up by the tapped position in NewsSource, the same list the adapter
            // was built from.
            News news = ViewModel.NewsSource[e.Position];
            ArticleResult result = await ViewModel.GetArticleContentAsync(news);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                newsListView.ItemClick += CompanyNewsListView_ItemClick;
            }
            else
            {
                ProgressManager.End();

                (newsListView.Adapter as TabletNewsAdapter).UpdateView(e.View, ViewModel.NewsSource[e.Position]);
                newsListView.ItemClick += CompanyNewsListView_ItemClick;

                LoadNews();
            }
        }

        protected async void NewsSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // All handlers are detached and the list is disabled while refreshing, so neither a
            // tap nor a second pull can run until the new list is in place.
            UnassignEvents();
            newsListView.Enabled = false;

            var result = await ViewModel.RefreshAsync();

            var adapter = newsListView.Adapter as TabletNewsAdapter;
            // A list that started empty has no adapter yet, so one is created here; otherwise the
            // existing adapter is given the new source.
            if (adapter == null)
                newsListView.Adapter = new TabletNewsAdapter(Activity, ViewModel.NewsSource);
            else
                adapter.UpdateAll(ViewModel.NewsSource);

            // The spinner stops and handlers return whatever the result, and the error alert is
            // shown only once the UI is usable again.
            newsSwipeRefreshLayout.Refreshing = false;
            newsListView.Enabled = true;
            AssignEvents();

            if(result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
        }

        protected void FacebookSection_Click(object sender, EventArgs e)
        {
            // Opens the fixed address through a view intent, leaving the choice of app to the
            // system.
            Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("https://www.facebook.com/midato"));
            StartActivity(intent);
        }

        protected override void AssignEvents()
        {
            // Mirrors UnassignEvents; the refresh and item-click handlers rely on this pair to
            // pause and resume input.
            newsListView.ItemClick += CompanyNewsListView_ItemClick;
            newsSwipeRefreshLayout.Refresh += NewsSwipeRefreshLayout_Refresh;
            facebookSection.Click += FacebookSection_Click;
        }

        protected override void UnassignEvents()
        {
            newsListView.ItemClick -= CompanyNewsListView_ItemClick;
            newsSwipeRefreshLayout.Refresh -= NewsSwipeRefreshLayout_Refresh;
            facebookSection.Click -= FacebookSection_Click;
        }
    }
}
