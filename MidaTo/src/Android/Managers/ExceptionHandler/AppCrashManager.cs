/*
 * Sends unhandled exceptions from both the Android runtime hook and the AppDomain to one alert
 * path. That path broadcasts to CrashSignalReceiver at most once until AlertWasSet is reset to
 * false. Only runtime-hook exceptions are also reported to App Center with the main URL, user name
 * and method name. Init must run before any exception, since _context is used for the broadcast.
 */
using System;
using System.Collections.Generic;
using global::Android.App;
using global::Android.Content;
using global::Android.Runtime;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MidaTo.Android.BroadcastReceivers;
using Java.Lang;

namespace MidaTo.Android.Managers.ExceptionHandler
{
	public static class AppCrashManager
	{
		private static Context _context;

		private static bool alertWasSet = false;
		public static bool AlertWasSet
		{
			set => alertWasSet = value;
		}

		public static void Init(Context context)
		{
			_context = context;
			AndroidEnvironment.UnhandledExceptionRaiser += (sender, e) => 
			{
				// Marking the exception handled keeps the runtime from treating it as unhandled.
				e.Handled = true;
				HandleException(e.Exception);
			};
			// ExceptionObject is typed object, so the object overload runs here and only shows the
			// alert.
			AppDomain.CurrentDomain.UnhandledException += (sender, e) => 
			{
				HandleException(e.ExceptionObject);
			};
		}

		private static void HandleException(object eExceptionObject)
		{		
			ShowAlert();
		}

		private static void HandleException(System.Exception eException)
		{
			var properties = new Dictionary<string, string>
			{
			{ "___mainUrl", MidaTo.Shared.Settings.Instance.MainUrl },
			{ "___userName", MidaTo.Shared.Settings.Instance.Username }
			};
			if (eException != null)
				properties.Add("___method", eException.TargetSite.Name);

			Microsoft.AppCenter.Crashes.Crashes.TrackError(eException, properties);
			ShowAlert();
		}

		/// <summary>
		/// The flag blocks repeat broadcasts. ExceptionHandlerActivity clears it when it sets up
		/// its buttons.
		/// </summary>
		public static void ShowAlert()
		{
			if (alertWasSet)
			{
				return;
			}
			var uptimeMills = global::Android.OS.SystemClock.CurrentThreadTimeMillis();
			var intent = new Intent(_context, typeof(CrashSignalReceiver));
			_context.SendBroadcast(intent);
			alertWasSet = true;
		}
	}
}
