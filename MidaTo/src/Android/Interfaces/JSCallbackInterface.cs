using global::Android.Content;
using global::Android.Graphics;
using global::Android.Widget;
using global::Android.OS;
using global::Android.Webkit;
using Java.Interop;
using Java.Lang;
using MidaTo.Android.Managers;
using System;
using MidaTo.Shared;
using MidaTo.Shared.Models.Documents;
using MidaTo.Shared.Models.GraphQL;
using global::Android.App;

namespace MidaTo.Android.Interfaces
{
	/// <summary>
	/// Serves as a JS <-> Java callback bridge
	/// </summary>
	/// <remarks>
	/// More info: https://developer.android.com/guide/webapps/webview#BindingJavaScript
	/// </remarks>
	public class JSCallbackInterface : Java.Lang.Object
	{
		private Context context;

		public JSCallbackInterface(Context context)
		{
			this.context = context;
		}

		/// <summary>
		/// Called from page script through the WebView bridge, on a thread other than the UI
		/// thread.
		/// </summary>
		[JavascriptInterface, Export]
		public void HandleImgClick(string src)
		{
			// The image source goes to the full-screen page through
			// Settings.Instance.TempImageBase64; the navigation call itself gets null.
			Settings.Instance.TempImageBase64 = src;
			// used the RunOnUiThread method in order to be able to call FragmentManager.BeginTransaction()
			BaseManager.CurrentActivity.RunOnUiThread(() => NavigationManager.ForwardToPhotoFullScreenPage(null));
		}
	}
}
