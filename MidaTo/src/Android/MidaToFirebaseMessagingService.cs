/*
 * Receives Firebase push messages and device token refreshes for the app. A new token is
 * registered with the view-model broker only while a user is logged in. An incoming message is
 * dropped unless the user is logged in, the app is not judged to be in the background and the
 * session is not impersonated. Otherwise the message is wrapped as a PushNotification; for most
 * types the matching Android channel is created and a system notification is posted through
 * Notify, and geofence updates also re-register the monitored geofences. Every message that passes
 * the early checks is then pushed to the broker, whether or not a notification was shown.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Util;
using Firebase.Iid;
using Firebase.Messaging;
using MidaTo.Android.BroadcastReceivers;
using MidaTo.Android.Managers;
using MidaTo.Geopositioning.Managers;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using System;
using System.Threading.Tasks;

namespace MidaTo.Android
{
	[Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT", "com.google.firebase.INSTANCE_ID_EVENT" })]
	public class MidaToFirebaseMessagingService : FirebaseMessagingService
	{
		// Fallback notification ids for messages that carry no ids of their own; Notify posts
		// under a tag plus an id, so a later notification with the same tag and id replaces the
		// earlier one.
		public const int NOTIFICATION_ID = 4000;
		public const int NOTIFICATION_GEOEXT_ID = 4001;
		public const int NOTIFICATION_WH_REM_ID = 4002;
		public const int NOTIFICATION_WH_ADMIN_ID = 4003;
		public const int NOTIFICATION_COMPANY_NEWS_POST_ID = 4004;
		public const int NOTIFICATION_FAULT_REPORT_ID = 4005;
		public const int NOTIFICATION_TRACK_LOCATION = 4006;
		public const int SJA_REQUEST_SIGN_ID = 4007;
		public const int SJA_SIGN_COMPLETED_ID = 4008;
		public const int HANDBOOK_UPDATE_ID = 4008;

		// Each channel has an id plus localization keys for its visible name and description; the
		// id Notify passes to SetChannelId must match the id the channel was created with.
		public const string NOTIFICATION_CH_ID = "RUHComment_CH_ID";
		public const string RUH_CHANNEL_NAME_KEY = "PUSH_MidaToNotifications";
		public const string RUH_CHANNEL_DESCRIPTION_KEY = "PUSH_MidaToNotificationsDescription";

		public const string WH_REMINDER_CH_ID = "WorkhourReminder_CH_ID";
		public const string WH_REMINDER_CHANNEL_NAME_KEY = "WorkhourReminderChannelName";
		public const string WH_REMINDER_CHANNEL_DESCRIPTION_KEY = "WorkhourReminderChannelDescription";

		public const string WH_ADMIN_EDIT_CH_ID = "WorkhourAdminEdit_CH_ID";
		public const string WH_ADMIN_EDIT_CHANNEL_NAME_KEY = "WorkhourAdminEditChannelName";
		public const string WH_ADMIN_EDIT_CHANNEL_DESCRIPTION_KEY = "WorkhourAdminEditChannelDescription";

		public const string COMPANY_NEWS_POST_CH_ID = "CompanyNewsPost_CH_ID";
		public const string COMPANY_NEWS_POST_CH_NAME_KEY = "CompanyNewsPostChannelName";
		public const string COMPANY_NEWS_POST_CH_DESCRIPTION_KEY = "CompanyNewsPostChannelDescription";

		public const string FAULT_REPORT_CH_NAME_KEY = "FaultReportsChannelName";
		public const string FAULT_REPORT_CH_DESCRIPTION_KEY = "FaultReportsChannelDescription";
		public const string FAULT_REPORT_CH_ID = "Fault_Report_CH_ID";

		public const string TRACK_LOCATION_CH_NAME_KEY = "TrackLocationChannelName";
		public const string TRACK_LOCATION_CH_DESCRIPTION_KEY = "TrackLocationChannelDescription";
		public const string TRACK_LOCATION_CH_ID = "TRACK_LOCATION_CH_ID";

		public const string SJA_SIGNATURES_CH_NAME_KEY = "SjaSignaturesChannelName";
		public const string SJA_SIGNATURES_CH_DESCRIPTION_KEY = "SjaSignaturesChannelDescription";
		public const string SJA_SIGNATURES_CH_ID = "Sja_Signatures_CH_ID";

		public const string HANDBOOK_UPDATES_CH_NAME_KEY = "HandbookUpdatesChannelName";
		public const string HANDBOOK_UPDATES_CH_DESCRIPTION_KEY = "HandbookUpdatesChannelDescription";
		public const string HANDBOOK_UPDATES_CH_ID = "HANDBOOK_UPDATES_CH_ID";

		// p0 is the refreshed token; while logged out it is not registered here.
		public override void OnNewToken(string p0)
        {
			if (Settings.Instance.IsLoggedIn)
			{
				ViewModelBase.Broker.Register(new DeviceHandle
				{
					Handle = p0
				});
			}
		}

		public override async void OnMessageReceived(RemoteMessage message)
		{
			Log.Info("midato_debug", "____________message in OnMessageReceived");
			Log.Info("midato_debug", "____________App state = {0}", ViewModelBase.AppState.ToString());

			bool isBackground = false;
			var appState = (int)AppState.Forground;

			Settings.Instance.GetValue("AppState", appState);
			isBackground = appState == (int)AppState.Forground ? false : true;
					
			// When any of these checks fails, the message is neither shown nor forwarded to the
			// broker.
			if (!Settings.Instance.IsLoggedIn || isBackground || Settings.Instance.IsImpersonated)
			{
				return;
			}

			PushNotification notification = new PushNotification();
			var info = message.GetNotification();

			if (info != null)
			{
				notification.Title = info.Title;
				notification.Message = info.Body;
			}

			// Title and Message are filled only when the message carries a notification payload;
			// the data map is attached in every case.
			notification.Data = message.Data;

			if (notification.Type <= 0)
			{
				notification.Read();
			}

			bool showNotification = false;
			var channelName = string.Empty;
			var channelId = string.Empty;

			switch (notification.Type)
			{
				case NotificationType.QDNewComment:
				case NotificationType.RUHNewComment:
					// showNotification becomes true only when the report view model is the top
					// listener and is showing the report whose id is the first id in the message.
					if (Settings.Instance.TopListener is RUHViewModel && RUHViewModel.Instance.CurrentReportId == notification.Ids[0])
					{
						showNotification = true;
					}
					var isForeground = AppStateManager.GetAppState(this, Application.PackageName) == Importance.Foreground;

					// The system notification is suppressed only when all three hold: the comments
					// page is on screen, it shows this report, and the app is in the foreground.
					// Example: a comment on report 12 while report 12's comments are open in the
					// foreground posts no banner, but the same comment while report 7 is open
					// does.
					if (!(NavigationManager.CurrentPage is Pages.Mobile.RUH.RUHCommentsPage && showNotification && isForeground))
					{
						channelName = LocalizationManager.Translate(RUH_CHANNEL_NAME_KEY);
						channelId = LocalizationManager.Translate(RUH_CHANNEL_DESCRIPTION_KEY);
						PushNotificationService.Instance.CreatePushChannel(NOTIFICATION_CH_ID, channelName, channelId, NotificationImportance.Max); //RUH channel
						Notify(notification);
					}
					break;
				case NotificationType.GeofenceExternalUpdate:
					// Geofence updates are acted on only when the location manager runs in a mode
					// that includes geofencing.
					if (GeopositioningSettings.Instance.LocationManagerMode == LocationManagerState.All || GeopositioningSettings.Instance.LocationManagerMode == LocationManagerState.GeofencingMode)
					{
						Notify(notification);
						// UpdateGeofences is awaited, so the broker push below happens after the
						// geofences are re-registered.
						await UpdateGeofences();
					}
					break;
				case NotificationType.WorkHourReminder:
					channelName = WH_REMINDER_CHANNEL_NAME_KEY;
					channelId = WH_REMINDER_CHANNEL_DESCRIPTION_KEY;
					PushNotificationService.Instance.CreatePushChannel(WH_REMINDER_CH_ID, channelName, channelId, NotificationImportance.Max); //Workhour Reminder channel
					Notify(notification);
					break;
				case NotificationType.WorkHourAdminEdit:
					channelName = WH_ADMIN_EDIT_CHANNEL_NAME_KEY;
					channelId = WH_ADMIN_EDIT_CHANNEL_DESCRIPTION_KEY;
					PushNotificationService.Instance.CreatePushChannel(WH_ADMIN_EDIT_CH_ID, channelName, channelId, NotificationImportance.Max); //Workhour Admin Edit channel
					Notify(notification);
					break;
				case NotificationType.CompanyNewsPost:
					channelName = COMPANY_NEWS_POST_CH_NAME_KEY;
					channelId = COMPANY_NEWS_POST_CH_DESCRIPTION_KEY;
					PushNotificationService.Instance.CreatePushChannel(COMPANY_NEWS_POST_CH_ID, channelName, channelId, NotificationImportance.Max); //Company News Post channel
					Notify(notification);
					break;
				case NotificationType.FaultReport:
					channelName = LocalizationManager.Translate(FAULT_REPORT_CH_NAME_KEY);
					channelId = LocalizationManager.Translate(FAULT_REPORT_CH_DESCRIPTION_KEY);
					PushNotificationService.Instance.CreatePushChannel(FAULT_REPORT_CH_ID, channelName, channelId, NotificationImportance.Max); //Fault Report channel
					Notify(notification);
					break;
				case NotificationType.SJASignatureRequest:
				case NotificationType.SJAUpdated:
				case NotificationType.SJASignatureCompleted:
					channelName = LocalizationManager.Translate(SJA_SIGNATURES_CH_NAME_KEY);
					channelId = LocalizationManager.Translate(SJA_SIGNATURES_CH_DESCRIPTION_KEY);
					PushNotificationService.Instance.CreatePushChannel(SJA_SIGNATURES_CH_ID, channelName, channelId, NotificationImportance.Max); //SJA Signatures channel
					Notify(notification);
					break;

				case NotificationType.HandbookVersionUpdate:
					channelName = LocalizationManager.Translate(HANDBOOK_UPDATES_CH_NAME_KEY);
					channelId = LocalizationManager.Translate(HANDBOOK_UPDATES_CH_DESCRIPTION_KEY);
					PushNotificationService.Instance.CreatePushChannel(HANDBOOK_UPDATES_CH_ID, channelName, channelId, NotificationImportance.Max); //Handbook Updates channel
					Notify(notification);
					break;
			}

			// Runs for every type, including types with no case above, so in-app listeners get the
			// message even when no system notification was posted.
			ViewModelBase.Broker.Push(notification);
			base.OnMessageReceived(message);
		}

		// Reloads the stored geofences and hands them to the location manager for monitoring.
		// Nothing is registered when the fetch returns null or a non-OK status, or when location
		// is disabled. Where MMOrHigher is true, both location and background location permission
		// must also be granted.
		async Task UpdateGeofences()
		{
			GeofencesResult geofencesResult = await GeoDataManager.Instance.GetStoredGeofencesAsync();

			if (geofencesResult != null && geofencesResult.StatusCode == System.Net.HttpStatusCode.OK && LocationManager.Instance.IsEnabled)
			{
				if (!PermissionManager.Instance.MMOrHigher | (PermissionManager.Instance.MMOrHigher && PermissionManager.Instance.LocationAllowed && PermissionManager.Instance.BackgroundLocationAllowed))
				{
					await LocationManager.Instance.RegisterFenceForMonitoring(geofencesResult.Geofences);
				}
			}
		}

		void Notify(PushNotification notification)
		{
			// The builder gets a null channel here; the channel id is set further down only on
			// Android O and later.
			AndroidX.Core.App.NotificationCompat.Builder builder = new AndroidX.Core.App.NotificationCompat.Builder(Application.Context, null);
			builder.SetAutoCancel(true);
			builder.SetSmallIcon(Resource.Drawable.icon_midato);
			builder.SetTicker("REMOTE NOTIFICATION");
			builder.SetContentTitle(notification.Title);
			builder.SetContentText(notification.Message);
			builder.SetStyle(new AndroidX.Core.App.NotificationCompat.BigTextStyle().BigText(notification.Message));
			builder.SetPriority(AndroidX.Core.App.NotificationCompat.PriorityMax);
			builder.SetDefaults((int)NotificationDefaults.All);

			Importance backgroundCheck = AppStateManager.GetAppState(this, PackageName);
			Intent pendingIntent = null;
			PendingIntentFlags pendingFlags = PendingIntentFlags.UpdateCurrent;

			Log.Info("midato_debug", "PUSH SERVICE: " + backgroundCheck.ToString());
			// By default a tap opens MainPage in a new task; handbook updates replace this with a
			// broadcast intent below.
			pendingIntent = new Intent(Application.Context, typeof(MainPage));
			// CancelCurrent replaces any earlier pending intent with the same request code, so a
			// tap delivers this notification's bundle.
			pendingFlags = PendingIntentFlags.CancelCurrent;
			pendingIntent.SetFlags(ActivityFlags.NewTask);

			if (pendingIntent != null)
			{
				// The ids, type and action travel in the "bundle" extra so the activity or
				// receiver that handles the tap can read them.
				Bundle bundle = new Bundle();
				bundle.PutIntArray("IDS", notification.Ids.ToArray());
				bundle.PutInt("NOTIFICATION_TYPE", (int)notification.Type);
				bundle.PutInt("NOTIFICATION_ACTION", (int)notification.Action);

				NotificationManager notificationManager = (NotificationManager)ApplicationContext.GetSystemService(Context.NotificationService);

				string tag = "tag";
				string chId = "ch_id";
				// Types with no case below keep tag "tag", channel "ch_id" and id 0.
				int id = 0;
				switch (notification.Type)
				{
					case NotificationType.GeofenceExternalUpdate:
						tag = "GEOFENCE_NOTIFICATION";
						chId = "gChannelId";
						id = NOTIFICATION_GEOEXT_ID;
						break;
					case NotificationType.QDNewComment:
					case NotificationType.RUHNewComment:
						tag = "REPORT_NOTIFICATION";
						chId = NOTIFICATION_CH_ID;
						id = NOTIFICATION_ID;
						break;
					case NotificationType.WorkHourReminder:
						tag = "WH_REMINDER_NOTIFICATION";
						chId = WH_REMINDER_CH_ID;
						id = NOTIFICATION_WH_REM_ID;
						break;
					case NotificationType.WorkHourAdminEdit:
						tag = "WH_ADMIN_EDIT_NOTIFICATION";
						chId = WH_ADMIN_EDIT_CH_ID;
						// For per-item types the first id in the message becomes the notification
						// id, so different items appear as separate notifications. Example: admin
						// edits with ids 17 and 23 post under ids 17 and 23, but with no ids both
						// fall back to 4003 and the second replaces the first.
						id = notification.Ids.Count > 0 ? notification.Ids[0] : NOTIFICATION_WH_ADMIN_ID;
						break;
					case NotificationType.CompanyNewsPost:
						tag = "COMPANY_NEWS_POST_NOTIFICATION";
						chId = COMPANY_NEWS_POST_CH_ID;
						id = notification.Ids.Count > 0 ? notification.Ids[0] : NOTIFICATION_COMPANY_NEWS_POST_ID;
						break;
					case NotificationType.FaultReport:
						tag = "FAULT_REPORT_NOTIFICATION";
						chId = FAULT_REPORT_CH_ID;
						id = notification.Ids.Count > 0 ? notification.Ids[0] : NOTIFICATION_FAULT_REPORT_ID;
						break;
					case NotificationType.SJAUpdated:
					case NotificationType.SJASignatureRequest:
						tag = "SJA_REQUEST_SIGN_NOTIFICATION";
						chId = SJA_SIGNATURES_CH_ID;
						id = notification.Ids.Count > 0 ? notification.Ids[0] : SJA_REQUEST_SIGN_ID;
						break;
					case NotificationType.SJASignatureCompleted:
						tag = "SJA_COMLETION_NOTIFICATION";
						chId = SJA_SIGNATURES_CH_ID;
						id = notification.Ids.Count > 0 ? notification.Ids[0] : SJA_SIGN_COMPLETED_ID;
						break;
					case NotificationType.HandbookVersionUpdate:
						tag = "HANDBOOK_UPDATE_NOTIFICATION";
						chId = HANDBOOK_UPDATES_CH_ID;
						id = notification.Ids.Count > 0 ? notification.Ids[0] : HANDBOOK_UPDATE_ID;
						// Handbook updates go to LocalNotificationsReceiver as a broadcast instead
						// of opening MainPage.
						pendingIntent = new Intent(Application.Context, typeof(LocalNotificationsReceiver));
						pendingIntent.SetFlags(ActivityFlags.NewTask);
						break;
				}

				pendingIntent.PutExtra("bundle", bundle);
				if(notification.Type != NotificationType.HandbookVersionUpdate)
				{
					// The notification id also serves as the request code, so pending intents for
					// different items stay distinct.
					builder.SetContentIntent(PendingIntent.GetActivity(this, id, pendingIntent, pendingFlags));
				}
				else
				{
					builder.SetContentIntent(PendingIntent.GetBroadcast(this, id, pendingIntent, pendingFlags));
				}
				

				// Android O is the first level with notification channels.
				if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
				{
					builder.SetChannelId(chId);
				}

				if (notification.Type == NotificationType.SJASignatureRequest)
				{
					// Signature requests get an extra action button that sends the notification's
					// tag, id, title and message to SnoozeReceiver.
					Intent buttonIntent = new Intent(this, typeof(SnoozeReceiver));
					Bundle actionBundle = new Bundle();
					actionBundle.PutInt("NOTIFICATION_TYPE", 992);
					actionBundle.PutString("tag", tag);
					actionBundle.PutInt("id", id);
					actionBundle.PutString("title", notification.Title);
					actionBundle.PutString("message", notification.Message);
					buttonIntent.PutExtra("bundle", actionBundle);
					// The notification id is the request code, so each snooze action keeps its own
					// extras, and OneShot makes each one usable only once.
					var buttonPendingIntent = PendingIntent.GetBroadcast(this, id, buttonIntent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
					builder.AddAction(Resource.Drawable.Clock, "Remind me in 1 hour", buttonPendingIntent);
				}

				var notif = builder.Build();
				// Posting under this tag and id means a later call with the same pair replaces
				// this notification instead of adding another.
				notificationManager?.Notify(tag, id, notif);
			}
		}
	}
}
