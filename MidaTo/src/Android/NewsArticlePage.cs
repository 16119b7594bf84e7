/*
 * Shows the current news article from the shared NewsViewModel as an HTML page built in code and
 * loaded into a WebView. Initialize configures zoom and JavaScript, exposes a callback object to
 * the page, and fills an HTML template with the article's title, summary, body, byline and posting
 * date. When the view model raises PulseUpdate, the page is rebuilt from scratch so it shows the
 * article's current data.
 */
using System.Globalization;
using System.Text;
using global::Android.OS;
using global::Android.Views;
using global::Android.Webkit;
using MidaTo.Android.Interfaces;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared.Models.PushNotifications;

namespace MidaTo.Android
{
    public class NewsArticlePage : BasePage
    {
        protected WebView articleWebView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            articleWebView = (WebView) inflater.Inflate(Resource.Layout.NewsArticlePage, null);

            Initialize();

            return articleWebView;
        }

        protected void Initialize()
        {
            // Wide viewport, overview mode and an initial scale of 1 make the page start zoomed
            // out to fit its content width; pinch zoom stays on while the on-screen zoom buttons
            // are hidden.
            articleWebView.Settings.LoadWithOverviewMode = true;
            articleWebView.Settings.UseWideViewPort = true;
            articleWebView.Settings.BuiltInZoomControls = true;
            articleWebView.Settings.DisplayZoomControls = false;
            articleWebView.Settings.JavaScriptEnabled = true;
            // The interface is registered under the name CSharp, which is the name the injected
            // script below calls.
            articleWebView.AddJavascriptInterface(new JSCallbackInterface(BaseManager.CurrentActivity), "CSharp");
            articleWebView.Settings.AllowContentAccess = true;
            articleWebView.Settings.SetSupportZoom(true);
            articleWebView.SetInitialScale(1);

            var currentArticle = this.ViewModel.CurrentArticle;

            var sb = new StringBuilder();
            sb.AppendLine("<html>");
            // Braces are doubled because the whole template is later passed to string.Format,
            // which turns {{ and }} into single braces and reads only {0} to {4} as placeholders.
            sb.AppendLine("<head><style>img, embed,video, iframe{{display: inline;height: auto;max-width: 100%;}}");
            sb.AppendLine("h1,h2,h3,h4,h5,h6 {{word-wrap:break-word;}}</style>");
            sb.AppendLine(
                   "<script>document.addEventListener('DOMContentLoaded', function() {{    document.addEventListener('click', function(event) {{       if (event.target.tagName.toUpperCase() == 'IMG' && event.target.parentElement.nodeName != 'A') {{           CSharp.HandleImgClick(event.target.src);       }}   }});}});</script>");
            sb.AppendLine("<head><meta name=\"viewport\" content=\"width=device-width, user-scalable=yes\" /></head>");
            sb.AppendLine("<body style=\"margin: 0px;\">");
            sb.AppendLine("<div style=\"padding: 32px 16px 32px 16px;\">");
            sb.AppendLine(
                    "<p style=\"font-family: Arial; font-size: 20px; color: rgb(74,75,75); font-weight: bold; margin: 0px;\">{0}</p>");
            sb.AppendLine("</div>");
            sb.AppendLine("<div style=\"padding: 0px 16px 32px 16px;\">");
            sb.AppendLine(
                    "<p style=\"font-family: Arial; font-size: 16px; color: rgb(74,75,75); font-style: italic; margin: 0px;\">{1}</p>");
            sb.AppendLine("</div>");
            sb.AppendLine("<div style=\"padding: 0px 16px 0px 16px;\">{2}</div>");
            sb.AppendLine("<div style=\"padding: 32px 16px 32px 16px;\">");
            sb.AppendLine("<div style=\"display: inline-block;\">");
            sb.AppendLine(
                    "<p style=\"font-family: Arial; font-size: 16px; color: rgb(74,75,75); float: left; margin: 0px;\">{3}</p>");
            sb.AppendLine("</div>");
            sb.AppendLine("<div style=\"display: inline-block; float:right;\">");
            sb.AppendLine(
                    "<p style=\"font-family: Arial; font-size: 16px; color: rgb(74,75,75); float: right; margin: 0px;\">{4}</p>");
            sb.AppendLine("</div></div></body></html>");

            // With a null base URL, relative links and image paths in the article are not resolved
            // against any host.
            articleWebView.LoadDataWithBaseURL(
                    null,
                    string.Format(
                            sb.ToString(),
                            System.Net.WebUtility.HtmlEncode(currentArticle.Title),
                            System.Net.WebUtility.HtmlEncode(currentArticle.Summary),
                            currentArticle.Body,
                            System.Net.WebUtility.HtmlEncode($"{LocalizationManager.Translate("By")}: {currentArticle.Author}"),
                            string.Format(CultureInfo.InvariantCulture, "{0:dd'.'MM'.'yyyy}", currentArticle.DatePosted)),
                    "text/html",
                    "UTF-8",
                    null);
        }

        private NewsViewModel ViewModel => NewsViewModel.Instance;

        protected override void AssignEvents()
        {
            this.ViewModel.PulseUpdate += ViewModel_PulseUpdate;
        }
        protected override void UnassignEvents()
        {
            this.ViewModel.PulseUpdate -= ViewModel_PulseUpdate;
        }

        private void ViewModel_PulseUpdate(NotificationType messageType)
        {
            // The progress display is shown with an empty message while the page is rebuilt, and
            // it is ended afterwards.
            ProgressManager.Message("");

            // The page is rebuilt the same way for every notification type, because messageType is
            // not read here.
            Initialize();

            ProgressManager.End();
        }
    }
}
