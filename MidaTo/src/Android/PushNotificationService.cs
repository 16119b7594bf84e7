/*
 * Wraps Firebase and the Android notification manager for push support through one lazily created
 * shared instance. Initialize sets up the default Firebase app from the constants below.
 * RegisterHandle then asks Firebase for the instance id, and this object, acting as the success
 * listener, extracts the token in OnSuccess and registers it as a DeviceHandle with
 * ViewModelBase.Broker. The remaining methods create notification channels and cancel posted
 * notifications through the system NotificationManager. The public constants give shared names for
 * bundle keys and notification tags.
 */
using global::Android.App;
using global::Android.Gms.Tasks;
using global::Android.OS;
using Firebase;
using Firebase.Iid;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.ViewModels;
using System;
using System.Linq;

namespace MidaTo.Android
{
    public class PushNotificationService : Java.Lang.Object, global::Android.Gms.Tasks.IOnSuccessListener
    {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
		public static PushNotificationService Instance
        {
			get
            {
                // Created on first access. The constructor is protected, so callers reach the
                // object through this property.
                if (instance == null)
                {
                    instance = new PushNotificationService();
                }
				return instance;
			}
		}

        /// <summary>
        /// These values are specific to the Android implementation
        /// and only used in this class.
        /// </summary>
        private const string APPLICATION_ID = "YOUR_FIREBASE_APPLICATION_ID";
        private const string API_KEY = "YOUR_FIREBASE_API_KEY";
        private const string GCM_SENDER_ID = "YOUR_GCM_SENDER_ID";
        private const string APP_NAME = "MidaTo";       

        private static PushNotificationService instance;
        private FirebaseApp app;

        /// <summary>
        /// NOTIFICATION_BUNDLE_KEY, "notification", is also the Android notification system service
        /// name, which is why the methods below pass it to GetSystemService.
        /// </summary>
        public const string BUNDLE_KEY = "bundle";
        public const string NOTIFICATION_BUNDLE_KEY = "notification";
        public const string NOTIFICATION_TYPE = "NOTIFICATION_TYPE";
        public const string NOTIFICATION_ACTION = "NOTIFICATION_ACTION";
        public const string REPORT_NOTIFICATION_TAG = "REPORT_NOTIFICATION";
        public const string GEOFENCE_NOTIFICATION_TAG = "GEOFENCE_NOTIFICATION";
        public const string WH_REMINDER_NOTIFICATION_TAG = "WH_REMINDER_NOTIFICATION";
        public const string WH_ADMIN_EDIT_NOTIFICATION_TAG = "WH_ADMIN_EDIT_NOTIFICATION";
        public const string COMPANY_NEWS_POST_NOTIFICATION_TAG = "COMPANY_NEWS_POST_NOTIFICATION";
        public const string FAULT_REPORT_NOTIFICATION_TAG = "FAULT_REPORT_NOTIFICATION";
        public const string SJA_REQUEST_SIGN_NOTIFICATION_TAG = "SJA_REQUEST_SIGN_NOTIFICATION";
        public const string SJA_COMLETION_NOTIFICATION_TAG = "SJA_COMLETION_NOTIFICATION";
        public const string HANDBOOK_UPDATE_NOTIFICATION_TAG = "HANDBOOK_UPDATE_NOTIFICATION";

        protected PushNotificationService()
        {
        }

        /// <summary>
        /// Initializes the Firebase push tokens to be used after that.
        /// </summary>
        public void Initialize()
        {
            try
            {
                // Skips setup on repeated calls. If InitializeApp throws, the exception is
                // swallowed and app stays null, so a later call tries again.
                if (app == null)
                {
                    var options = new FirebaseOptions.Builder();
                    options.SetApplicationId(APPLICATION_ID);
                    options.SetApiKey(API_KEY);
                    options.SetProjectId(GCM_SENDER_ID);

                    app = FirebaseApp.InitializeApp(global::Android.App.Application.Context, options.Build());
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Registers the handle.
        /// </summary>
		public void RegisterHandle()
        {
            // Works on the default FirebaseApp instance rather than the app field; Initialize is
            // what creates that default app.
            FirebaseInstanceId firebaseInstanceId = FirebaseInstanceId.GetInstance(Firebase.FirebaseApp.Instance);
            // Passing this as the listener makes OnSuccess receive the instance-id result
            // asynchronously once the task completes.
            firebaseInstanceId.GetInstanceId().AddOnSuccessListener(this);
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            // A null result registers nothing with the broker.
            if(result != null)
            {
                //this is a direct reflection call because I did not want to create another library just for this capability
                var token = result.Class.GetMethod("getToken").Invoke(result).ToString();
                ViewModelBase.Broker.Register(new DeviceHandle()
                {
                    Handle = token,
                });
            }
        }

		/// <summary>
		/// Creates a notification channel
		/// </summary>
		/// <param name="channelId">Channel identifier</param>
		/// <param name="channelName">Channel name</param>
		/// <param name="channelDescription">Channel description</param>
		/// <param name="importance">Channel importance</param>
		public void CreatePushChannel(string channelId, string channelName, string channelDescription, NotificationImportance importance = NotificationImportance.Max)
        {
            var notificationManager = (NotificationManager)global::Android.App.Application.Context.GetSystemService(NOTIFICATION_BUNDLE_KEY);
            if(notificationManager == null)
            {
                return;
            }

            // Channels exist only from API 26 (O), so on older versions nothing is created. An
            // existing channel with this id is left as it is, so a changed name, description or
            // importance is not applied.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O &&
                notificationManager.GetNotificationChannel(channelId) == null)
            {
                var appChannel = new NotificationChannel(channelId, channelName, importance);
                // Public visibility lets the notification's full content show on the lock screen.
                appChannel.LockscreenVisibility = NotificationVisibility.Public;
                appChannel.Description = channelDescription;

                notificationManager.CreateNotificationChannel(appChannel);
            }
        }

		/// <summary>
		/// Cancels a notification by tag and id
		/// </summary>
		/// <param name="tag">Tag.</param>
		/// <param name="id">Identifier.</param>
        public void CancelNotification(string tag, int id)
        {
            var notificationManager = (NotificationManager)global::Android.App.Application.Context.GetSystemService(NOTIFICATION_BUNDLE_KEY);
            // A posted notification is removed only when both the tag and the id match.
            notificationManager.Cancel(tag, id);
        }

		/// <summary>
		/// Cleans the notification center from all notifications
		/// for a specific tag.
		/// </summary>
        public void CleanNotificationCenter(string tag = null)
        {
            var notificationManager = (NotificationManager)global::Android.App.Application.Context.GetSystemService(NOTIFICATION_BUNDLE_KEY);
            // A null tag clears every notification this app has posted.
            if (tag == null)
            {
                notificationManager.CancelAll();
            }
            else
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    // On API 26 and later this deletes the channel with the fixed id "gChannelId",
                    // whatever tag was passed in.
                    notificationManager.DeleteNotificationChannel("gChannelId");
                }
                else if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    // GetActiveNotifications exists from API 23 (M). Below that version, a
                    // non-null tag removes nothing.
                    var activeNotifications = notificationManager.GetActiveNotifications();
                    // Only notifications whose tag equals the argument exactly are cancelled;
                    // untagged ones are skipped.
                    foreach (var notification in activeNotifications.Where(n => !string.IsNullOrEmpty(n.Tag) && n.Tag.Equals(tag)))
                    {
                        notificationManager.Cancel(notification.Tag, notification.Id);
                    }
                }
            }
        }
    }
}
