/*
 * Shows a PDF from Url inside a WebView by loading the pdf.js viewer bundled in the app's assets,
 * with the escaped Url as its file query parameter. Url must be set before OnCreateView, because
 * Initialize reads it only once. When Url is null or empty the settings are applied but nothing is
 * loaded. The page has no events to attach.
 */
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Webkit;
using Java.Lang;
using System;

namespace MidaTo.Android.Pages.Mobile.Selectors
{
    public class GalleryPDFViewPage : BasePage
    {
        // Instance properties...
        private WebView webView;
        public string Url { get; internal set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The layout's root view is the WebView itself, so it is cast directly and returned as
            // the page's view.
            this.webView = (WebView)inflater.Inflate(Resource.Layout.GalleryPDFImagePage, null);
            this.Initialize();
            return this.webView;
        }

        // Instance methods...
        private void Initialize()
        {
            // A plain WebViewClient keeps navigation inside this WebView rather than handing links
            // to another app.
            this.webView.SetWebViewClient(new WebViewClient());
            this.webView.Settings.LoadWithOverviewMode = true; //View in zoomed out state
            this.webView.Settings.UseWideViewPort = true;
            this.webView.Settings.BuiltInZoomControls = true; //Zoom controls
            this.webView.Settings.DisplayZoomControls = false;
            // The bundled viewer is a JavaScript application, so it cannot render with scripts
            // turned off.
            this.webView.Settings.JavaScriptEnabled = true;
            this.webView.Settings.AllowContentAccess = true;
            this.webView.Settings.SetSupportZoom(true);

            if (!string.IsNullOrEmpty(this.Url))
            {
                string localPdfViewer = string.Empty;
                // EscapeDataString percent-encodes the whole URL, so that its own '?', '&' and '/'
                // do not split the viewer's query. For example, "/a b.pdf" becomes "%2Fa%20b.pdf".
                string escapedUri = Uri.EscapeDataString(this.Url);
                localPdfViewer = string.Format("file:///android_asset/pdfjs/web/viewer.html?file={0}", escapedUri);

                this.webView.LoadUrl(localPdfViewer);
            }
        }

        protected override void AssignEvents()
        {
        }

        protected override void UnassignEvents()
        {
        }
    }
}
