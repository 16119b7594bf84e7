/*
 * Page that shows the privacy policy in a web view. The view model's PrivacyPolicyURL is loaded as
 * soon as the view is inflated. The page wires no events.
 */
using global::Android.OS;
using global::Android.Views;
using global::Android.Webkit;
using MidaTo.Android.Controls.WebView;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages
{
    public class PrivacyPolicyPage : BasePage
    {
        private WebView ppWebView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The inflated layout root is itself the WebView and is returned as the page view.
            this.ppWebView = (WebView)inflater.Inflate(Resource.Layout.PrivacyPolicyLayout, null);
            Initialize();
            return this.ppWebView;
        }

        protected void Initialize()
        {            
            // Wide viewport, overview mode and an initial scale of 1 make the page start zoomed
            // out to fit the width. Pinch zoom stays enabled with no on-screen zoom buttons.
            ppWebView.Settings.LoadWithOverviewMode = true;
            ppWebView.Settings.UseWideViewPort = true;
            ppWebView.Settings.BuiltInZoomControls = true;
            ppWebView.Settings.DisplayZoomControls = false;
            ppWebView.Settings.JavaScriptEnabled = true;
            ppWebView.Settings.AllowContentAccess = true;
            ppWebView.Settings.SetSupportZoom(true);
            ppWebView.SetInitialScale(1);
            ppWebView.SetWebViewClient(new WebViewClientClass(null));
            ppWebView.LoadUrl(MainViewModel.Instance.PrivacyPolicyURL);
        }        

        protected override void AssignEvents()
        {
            
        }        

        protected override void UnassignEvents()
        {
            
        }
    }
}
