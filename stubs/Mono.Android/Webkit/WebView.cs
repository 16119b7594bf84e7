// Stand-in for the Android platform (Xamarin.Android binding): Android.Webkit (WebView, WebViewClient,
// WebSettings, IValueCallback). Nothing is rendered and no script runs: a load
// records its URL or data (an asset URL, file:///android_asset/…, the app's asset, or the error page of a missing
// one) and tells the client the page started and finished, as messages of the UI thread; a script evaluates to "null".
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    /// <summary>
    /// Receives the result of an asynchronous call.
    /// </summary>
    public partial interface IValueCallback : Android.Runtime.IJavaObject
    {
        /// <summary>The result.</summary>
        void OnReceiveValue(Java.Lang.Object value);
    }

    /// <summary>
    /// The settings of a web view.
    /// </summary>
    public abstract partial class WebSettings : Java.Lang.Object
    {
        /// <summary>
        /// How the page is laid out.
        /// </summary>
        public sealed partial class LayoutAlgorithm : Java.Lang.Object
        {
            private LayoutAlgorithm()
            {
            }

            /// <summary>Normal layout.</summary>
            public static LayoutAlgorithm Normal { get; } = new LayoutAlgorithm();

            /// <summary>One column.</summary>
            public static LayoutAlgorithm SingleColumn { get; } = new LayoutAlgorithm();

        }

        /// <summary>Creates settings.</summary>
        protected WebSettings()
        {
        }

        /// <summary>Whether scripts run.</summary>
        public virtual bool JavaScriptEnabled { get; set; }

        /// <summary>Whether the built-in zoom is on.</summary>
        public virtual bool BuiltInZoomControls { get; set; }

        /// <summary>Whether the zoom controls show.</summary>
        public virtual bool DisplayZoomControls { get; set; } = true;

        /// <summary>Whether content URLs may be loaded.</summary>
        public virtual bool AllowContentAccess { get; set; } = true;

        /// <summary>Whether the viewport meta tag is used.</summary>
        public virtual bool UseWideViewPort { get; set; }

        /// <summary>Whether the page is zoomed out to fit.</summary>
        public virtual bool LoadWithOverviewMode { get; set; }

        /// <summary>Whether zoom is supported.</summary>
        public virtual void SetSupportZoom(bool support)
        {
        }

        /// <summary>Sets the layout algorithm.</summary>
        public virtual void SetLayoutAlgorithm(LayoutAlgorithm l)
        {
        }

        /// <summary>
        /// The settings of the device's web views.
        /// </summary>
        internal sealed class DeviceWebSettings : WebSettings
        {
        }
    }

    /// <summary>
    /// Told of a web view's page loads.
    /// </summary>
    public partial class WebViewClient : Java.Lang.Object
    {
        /// <summary>Creates the client.</summary>
        public WebViewClient()
        {
        }

        /// <summary>Whether the app handles the URL itself instead of the web view.</summary>
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }

        /// <summary>A page started loading.</summary>
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
        {
        }

        /// <summary>A page finished loading.</summary>
        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        /// <summary>A resource is loaded.</summary>
        public virtual void OnLoadResource(WebView view, string url)
        {
        }
    }

    /// <summary>
    /// Shows web pages (the stand-in records what it is asked to load).
    /// </summary>
    public partial class WebView : ViewGroup
    {
        private readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();
        private const string AssetUrl = "file:///android_asset/";
        private WebViewClient client;

        /// <summary>Creates a web view.</summary>
        public WebView(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a web view from layout attributes.</summary>
        public WebView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Creates a web view from layout attributes with a default style.</summary>
        public WebView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates a web view for a Java reference.</summary>
        protected WebView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The settings.</summary>
        public WebSettings Settings { get; } = new WebSettings.DeviceWebSettings();

        /// <summary>The URL of the page (or the base URL of the data) loaded last.</summary>
        public string Url { get; private set; }

        /// <summary>The data loaded last (LoadData, LoadDataWithBaseURL, an asset's page), or null.</summary>
        internal string Data { get; private set; }

        /// <summary>The title of the page.</summary>
        public string Title => null;

        /// <summary>The load progress in percent.</summary>
        public int Progress { get; private set; }

        /// <summary>The objects the page's scripts may call, by name.</summary>
        internal IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => interfaces;

        /// <summary>Sets the client told of loads.</summary>
        public void SetWebViewClient(WebViewClient client)
        {
            this.client = client;
        }

        /// <summary>The client told of loads.</summary>
        public WebViewClient WebViewClient => client;

        private void Load(string url, string data)
        {
            if (data == null && url != null && url.StartsWith(AssetUrl, StringComparison.Ordinal))
            {
                data = Asset(url);
            }

            Url = url;
            Data = data;
            Progress = 0;
            Android.App.ApplicationHost.Later(() =>
            {
                client?.OnPageStarted(this, url, null);
                Progress = 100;
                client?.OnPageFinished(this, url);
            });
        }

        /// <summary>
        /// The page of an asset URL: the app's asset, or, where the app has none, the error page a phone shows.
        /// </summary>
        private string Asset(string url)
        {
            try
            {
                using (var reader = new System.IO.StreamReader(Context.Assets.Open(Uri.UnescapeDataString(url.Substring(AssetUrl.Length).Split('?', '#')[0]))))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                return "<html><body><h2>Webpage not available</h2><p>The webpage at " + url + " could not be loaded because:</p><p>net::ERR_FILE_NOT_FOUND</p></body></html>";
            }
        }

        /// <summary>Loads a URL.</summary>
        public void LoadUrl(string url)
        {
            Load(url, null);
        }

        /// <summary>Loads a URL with headers.</summary>
        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            Load(url, null);
        }

        /// <summary>Loads data.</summary>
        public void LoadData(string data, string mimeType, string encoding)
        {
            Load("data:" + mimeType, data);
        }

        /// <summary>Loads data with a base URL.</summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Load(baseUrl ?? "about:blank", data);
        }

        /// <summary>Runs a script; the result is "null".</summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            if (resultCallback != null)
            {
                Android.App.ApplicationHost.Later(() => resultCallback.OnReceiveValue(new Java.Lang.String("null")));
            }
        }

        /// <summary>Lets the page's scripts call <paramref name="obj"/> as <paramref name="name"/>.</summary>
        public void AddJavascriptInterface(Java.Lang.Object obj, string name)
        {
            interfaces[name] = obj;
        }

        /// <summary>Highlights the matches of a text.</summary>
        public void FindAllAsync(string find)
        {
        }

        /// <summary>Clears the highlighted matches.</summary>
        public void ClearMatches()
        {
        }

        /// <summary>Stops loading.</summary>
        public void StopLoading()
        {
        }

        /// <summary>Reloads the page.</summary>
        public void Reload()
        {
            Load(Url, Data);
        }

        /// <summary>Sets the initial scale in percent.</summary>
        public void SetInitialScale(int scaleInPercent)
        {
        }

        /// <summary>Whether there is a page to go back to (no).</summary>
        public bool CanGoBack()
        {
            return false;
        }

        /// <summary>Goes back a page.</summary>
        public void GoBack()
        {
        }

        /// <summary>Frees the web view.</summary>
        public void Destroy()
        {
        }
    }
}
