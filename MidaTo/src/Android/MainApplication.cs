/*
 * Serves as the app's process-level setup. The constructor starts crash handling and applies the
 * stored user's language before anything else runs. OnCreate fills the static service slots on
 * ViewModelBase, registers the activity lifecycle listener, builds the list of implemented modules
 * from two menu enums, and subscribes to avatar, badge and token-refresh events. The avatar and
 * badge handlers post their UI work to the main synchronization context. A download-complete
 * receiver is registered in OnCreate and unregistered in OnTerminate.
 */
using System;
using System.Linq;
using System.Reflection;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using MidaTo.Android.BroadcastReceivers;
using MidaTo.Android.Managers;
using MidaTo.Android.Managers.ExceptionHandler;
using MidaTo.Android.Services;
using MidaTo.Geopositioning.Managers;
using MidaTo.Shared;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.ViewModels;
using Vector.Xamarin;
using Vector.Xamarin.Droid;
using Debug = System.Diagnostics.Debug;
using File = Java.IO.File;
using global::Android.Util;
using AndroidX.DrawerLayout.Widget;
using System.Collections.Generic;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace MidaTo.Android
{
	[Application, MetaData("com.google.android.geo.API_KEY", Value = "YOUR_GOOGLE_MAPS_API_KEY"), MetaData("com.google.android.gms.version", Value = "@integer/google_play_services_version")]
	public class MainApplication : ApplicationBase<DroidAppSetup>
	{
		/// <summary>
		/// 100 × 1024 × 1024 = 104,857,600 bytes, which is 100 MiB.
		/// </summary>
		public const int MAX_BITMAP_SIZE = 100 * 1024 * 1024;
		public const string AWS_ACCESS_KEY_ID = "AWSAccessKeyId";
		public const string MAPS_KEY = "YOUR_GOOGLE_MAPS_API_KEY";
		private BroadcastReceivers.DownloadBroadcastReceiver downloadReceiver;

		// Microsoft AppCenter.
		public const string AppCenterSecretKey = "YOUR_APPCENTER_SECRET";

		public MainApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
			AppCrashManager.Init(this);
			// Every link in the chain is checked, so a missing user object, user or empty language
			// leaves the default culture in place.
			if (Settings.Instance.UserObject != null && Settings.Instance.UserObject.User != null && !string.IsNullOrEmpty(Settings.Instance.UserObject.User.Language))
			{
				Settings.Instance.SetApplicationCulture(Settings.Instance.UserObject.User.Language);
			}
		}

		public override void OnCreate()
		{
			base.OnCreate();

			DeviceManager.Initialize(this);

			PushNotificationService.Instance.Initialize();

			// These must be called AFTER "base.OnCreate()" is finished.
			var activityLifecycleListener = Resolver.Resolve<ActivityLifecycleListener>();
			RegisterActivityLifecycleCallbacks(activityLifecycleListener);

			ExternalStorageManager.InitializeExternalStoragePath();

			// The module list holds the integer values of the left-menu enum followed by those of
			// the right-menu enum. For example, left values {1, 2} and right {5} give [1, 2, 5].
			// The list is passed by ref, so RegisterModules may replace it.
			Array leftMenuValues = Enum.GetValues(typeof(LeftMenuImplementedItems));
			Array rightMenuValues = Enum.GetValues(typeof(RightMenuImplementedItems));
			List<int> implementedModules = new List<int>();
			for (int i = 0; i < leftMenuValues.Count(); i++)
			{
				implementedModules.Add((int)leftMenuValues.ElementAt(i));
			}
			for (int i = 0; i < rightMenuValues.Count(); i++)
			{
				implementedModules.Add((int)rightMenuValues.ElementAt(i));
			}
			ViewModelBase.RegisterModules(ref implementedModules);
			ProgressManager.Init();
			// Captured so that view models can post work back to the main thread.
			ViewModelBase.SynchronizationContext = global::Android.App.Application.SynchronizationContext;
			ViewModelBase.StringService = new LocalizationManager();
			ViewModelBase.SystemInfo = new SystemInfo();
			ViewModelBase.WorkhoursReminder = new WorkhoursReminder();
			ViewModelBase.LocationManager = LocationManager.Instance;
			// The positions tracked are posted (PostLocation keeps them until a batch is due or the server answers),
			// and an interval the server answers anew becomes the tracking interval.
			ViewModelBase.LocationManager.LocationPointReceived += async points =>
			{
				// Points that arrive while tracking is off are dropped and never posted.
				if (ViewModelBase.LocationManager.IsTracking)
				{
					var result = await ViewModelBase.DataManager.PostLocation(points);
					// The server's interval is adopted only when the status is OK, the interval is
					// positive and it differs from the stored one. With 30s stored, an answer of
					// 60s is saved and tracking restarts at 60s. An answer of zero, or of 30s
					// again, changes nothing.
					if (result.StatusCode == System.Net.HttpStatusCode.OK && result.Interval > TimeSpan.Zero && result.Interval != MidaTo.Shared.Settings.Instance.GPSUpdateInterval)
					{
						MidaTo.Shared.Settings.Instance.GPSUpdateInterval = result.Interval;
						await ViewModelBase.LocationManager.UpdateIntervalAsync(result.Interval);
					}
				}
			};
			ViewModelBase.MediaService = new MediaService();
			ViewModelBase.DBService = new DBService();
			// Reuses the DBService connection, so DBService has to be created first.
			ViewModelBase.GeoDManager = new GeoDataManager(ViewModelBase.DBService.Connection);
			ViewModelBase.SurveyService = new SurveyService();
			ViewModelBase.MediaService.UserAvatarIconChanged += ViewModelBase_MediaService_UserAvatarIconChanged;
			MainViewModel.Instance.RootBadgeCountChanged += MainViewModel_Instance_RootBadgeCountChanged;

			Settings.Instance.RefreshFailed += Settings_Instance_RefreshFailed;
			// Reset on every process start, so these values do not carry over from an earlier run.
			Settings.Instance.TransportationTime = DateTime.MinValue;
			Settings.Instance.TimeDialogRecoilMinutes = 0;

			AppCenter.Start(AppCenterSecretKey, typeof(Analytics), typeof(Crashes));

			// Every resumed activity triggers a restore of the main view model's state.
			activityLifecycleListener.OnActivityResumedEvent += (activity) =>
			{
				MainViewModel.Instance.RestoreAppState();
			};
			downloadReceiver = new DownloadBroadcastReceiver();
			RegisterReceiver(downloadReceiver, new IntentFilter("android.intent.action.DOWNLOAD_COMPLETE"));
		}

		public override void OnTerminate()
		{
			// The null check covers a process that ends before OnCreate registered the receiver.
			if (downloadReceiver != null)
			{
				UnregisterReceiver(downloadReceiver);
				downloadReceiver.Dispose();
			}
			base.OnTerminate();
		}

		protected void ViewModelBase_MediaService_UserAvatarIconChanged(object sender, byte[] e)
		{
			// The avatar event may come from a background thread, so UI updates are posted to the
			// main context. Both the current activity and the current page get the update, if
			// either supports it.
			global::Android.App.Application.SynchronizationContext.Post((o) =>
			{
				var menuIconsUpdatable = BaseManager.CurrentActivity as IUserIconSupport;
				if (menuIconsUpdatable != null)
				{
					menuIconsUpdatable.UpdateUserIcon();
				}

				var currentPageUpdatable = NavigationManager.CurrentPage as IUserIconSupport;
				if (currentPageUpdatable != null)
				{
					currentPageUpdatable.UpdateUserIcon();
				}
			}, null);
		}

		protected void MainViewModel_Instance_RootBadgeCountChanged(int count)
		{
			global::Android.App.Application.SynchronizationContext.Post((o) =>
			{
				// Only a MainPage activity refreshes its notification badge. With any other
				// activity, the count change is not shown.
				var currentActivity = BaseManager.CurrentActivity as MainPage;
				if (currentActivity != null)
				{
					currentActivity.NotificationsUpdate();
				}
			}, null);
		}

		/// <summary>
		/// Nothing is shown when there is no current activity or the token failure is already
		/// flagged. Only LoginPage and MainPage react, and on any other page the failure passes
		/// silently.
		/// </summary>
		protected void Settings_Instance_RefreshFailed()
		{
			Activity currentActivity = BaseManager.CurrentActivity;
			if (currentActivity == null)
			{
				return;
			}
			if (AlertManager.IsAccessTokenFailed)
				return;
			if (currentActivity is LoginPage)
			{
				// On the login page the user is logged off and the same page is reinitialized in
				// place, without starting a new activity.
				AlertManager.Show(LocalizationManager.Translate("UnexpectedError"), @"Invalid Access Token.", LocalizationManager.Translate("Ok"), () =>
				{
					ProgressManager.End();
					Settings.Instance.LogOff(true, false);
					((LoginPage)currentActivity).Initialize();
				}, true);
			}
			else if (currentActivity is MainPage)
			{
				AlertManager.Show(LocalizationManager.Translate("UnexpectedError"), @"Invalid Access Token.", LocalizationManager.Translate("Ok"), () =>
				{
					ProgressManager.End();
					// The navigation back stack is erased before logging off. Then the login page
					// is started with ClearTop and the main page is finished, so Back cannot
					// return to it.
					NavigationManager.FullEraseBackStack();
					Settings.Instance.LogOff(true, false);
					Intent intent = new Intent(this, typeof(LoginPage));
					intent.AddFlags(ActivityFlags.ClearTop);
					currentActivity.StartActivity(intent);
					currentActivity.Finish();
				}, true);
			}
		}

		/// <summary>
		/// Returns an empty string when the informational version attribute is absent, because the
		/// resulting null access is caught.
		/// </summary>
		public static string GetAppVersionInfo()
		{
			string version = "";
			try
			{
				version = typeof(MainApplication).Assembly.GetCustomAttribute<System.Reflection.AssemblyInformationalVersionAttribute>().InformationalVersion;
			}
			catch (Exception)
			{
			}
			return version;
		}
	}
}
