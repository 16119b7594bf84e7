/*
 * Shows the registration rules, which the work-hours view model holds as HTML, in a WebView that
 * is itself the root of the inflated layout. OnCreateView inflates the layout, configures zoom,
 * JavaScript and single-column layout, and loads the content before returning. If the content is
 * null or whitespace, the view stays blank, and the page hooks up no events.
 */
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Text.Method;
using global::Android.Views;
using global::Android.Webkit;
using global::Android.Widget;

using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
namespace MidaTo.Android.Pages
{
	public class RulesForRegistrationPage : BasePage
	{
		#region Properties

		private WorkHoursViewModel ViewModel => WorkHoursViewModel.Instance;

		#endregion

		#region Controls
		private WebView articleWebView;
		#endregion

		#region Initialize Methods

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The cast requires the root element of RegistrationRulesLayout to be a WebView.
			articleWebView = (WebView)inflater.Inflate(Resource.Layout.RegistrationRulesLayout, null);
			Initialize();
			return articleWebView;
		}

		protected void Initialize()
		{
			articleWebView.Settings.BuiltInZoomControls = true;
			articleWebView.Settings.JavaScriptEnabled = true;
			articleWebView.Settings.AllowContentAccess = true;
			articleWebView.Settings.SetSupportZoom(true);
			articleWebView.Settings.SetLayoutAlgorithm(WebSettings.LayoutAlgorithm.SingleColumn);

			if (!string.IsNullOrWhiteSpace(ViewModel.RegistrationRulesContent))
			{
				// The HTML is loaded as a UTF-8 string with no base URL and no history URL.
				articleWebView.LoadDataWithBaseURL(null, ViewModel.RegistrationRulesContent, "text/html", "UTF-8", null);
			}
		}

		protected override void AssignEvents()
		{

		}

		protected override void UnassignEvents()
		{
		}

		#endregion

	}
}
