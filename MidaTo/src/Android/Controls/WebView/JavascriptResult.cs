/*
 * Adapts a WebView value callback to an Action by converting the returned Java object with
 * Convert.ToString; a null action is skipped.
 */
using System;
using global::Android.Runtime;
using global::Android.Webkit;
using Java.Lang;

namespace MidaTo.Android.Controls.WebView
{
	public class JavascriptResult : Java.Lang.Object, IValueCallback
	{
		private readonly Action<string> _callback;

		public JavascriptResult(Action<string> callback)
		{
			_callback = callback;
		}

		public void OnReceiveValue(Java.Lang.Object result)
		{
			_callback?.Invoke(System.Convert.ToString(result));
		}
	}
}
