/*
 * WebView client that never loads links inside the view. It hands each link to another app through
 * an intent, shows a loading message from page start until page finish, and passes each finished
 * URL to an optional callback.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Net;
using global::Android.Runtime;
using global::Android.Webkit;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Controls.WebView
{
	public class WebViewClientClass : WebViewClient
    {
		private readonly Action<string> _finishCallback;

		public WebViewClientClass(Action<string> finishCallback = null)
		{
			this._finishCallback = finishCallback;
		}

		/// <summary>
		/// Always returns true, so the WebView never navigates itself. "mailto:name" splits into
		/// two parts and becomes a SENDTO intent with name in ExtraEmail, shown through a chooser.
		/// Any other URL becomes a VIEW intent. If no activity can handle the intent, nothing
		/// happens.
		/// </summary>
		public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, string url)
        {
			Intent intent = null;
			bool isMail = false;
			if (url.ToLower().StartsWith("mailto:"))
			{
				var split = url.Split(':');
				if (split.Length == 2)
				{
					intent = new Intent(Intent.ActionSendto);
					isMail = true;

					intent.SetData(global::Android.Net.Uri.Parse("mailto:"));
					intent.PutExtra(Intent.ExtraEmail, new string[] { split[1] });					
				}
			}
			else
			{
				intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
			}

			if (intent?.ResolveActivity(view.Context.PackageManager) != null)
			{
				view.Context.StartActivity(isMail ? Intent.CreateChooser(intent, "mail to:") : intent);
			}
			return true;
		}
        
		public override void OnPageStarted(global::Android.Webkit.WebView view, string url, Bitmap favicon)
        {
			// Mail links get no loading message.
			if (url.ToLower().StartsWith("mailto:"))
				return;

			base.OnPageStarted(view, url, favicon);
			ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
		}

		public override void OnPageFinished(global::Android.Webkit.WebView view, string url)
		{
			base.OnPageFinished(view, url);
            this._finishCallback?.Invoke(url);
			ProgressManager.End();
		}

		public override void OnLoadResource(global::Android.Webkit.WebView view, string url)
		{
			base.OnLoadResource(view, url);
			// The message can end here once progress reaches 100, before OnPageFinished fires.
			if (view.Progress == 100)
			{
				ProgressManager.End();
			}
		}
	}
}
