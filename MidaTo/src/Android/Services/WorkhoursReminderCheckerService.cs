/*
 * Runs as an IntentService started by a weekly per-weekday alarm. It asks the API URL carried in
 * the intent whether today's work hours are still unregistered, and the JSON boolean reply decides
 * whether to wake the screen and post a reminder notification. Either way, the alarm is moved one
 * week ahead through WorkhoursReminderManager, which receives the same URL along with the new
 * time. Any failure in the request or in parsing the reply counts as false, so errors never
 * produce a notification.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using AndroidX.Core.App;
using Newtonsoft.Json;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Services
{
    [Service]
    public class WorkhoursReminderCheckerService : IntentService
    {
        /// <summary>
        /// Request codes 1–6 cover Monday to Saturday and 0 covers Sunday, which is also the
        /// fallback when the extra is absent.
        /// </summary>
        public const int REQUEST_CODE_MONDAY = 1;
        public const int REQUEST_CODE_TUESDAY = 2;
        public const int REQUEST_CODE_WEDNESDAY = 3;
        public const int REQUEST_CODE_THURSDAY = 4;
        public const int REQUEST_CODE_FRIDAY = 5;
        public const int REQUEST_CODE_SATURDAY = 6;
        public const int REQUEST_CODE_SUNDAY = 0;

        /// <summary>
        /// The fixed id means each new reminder replaces the previous one still on screen.
        /// </summary>
        public const int NOTIFICATION_ID = 3000;

        public const string MIDATO_WAKE_UP = "MidaToWakeUp";
        public const int WAKE_UP_ACQUIRE = 10000;

        public const string TIME = "TIME";
        public const string REQUEST_CODE = "REQUEST_COE";
        public const string API_URL = "API_URL";

        public const string NOTIFICATION_CH_ID = "WorkhoursReminder_CH_ID";

        public WorkhoursReminderCheckerService() : base("WorkhoursReminderCheckerService")
        {
        }

        protected override void OnHandleIntent(Intent intent)
        {
            // Task.Run moves the awaited HTTP call onto the thread pool, and GetResult blocks this
            // IntentService worker thread until it finishes.
            var resultCheck = Task.Run(() => CheckIfWorkhoursNotRegistered(intent)).GetAwaiter().GetResult();
            // True means the server reports today's work hours as not registered, which is the
            // only case that alerts the user.
            if (resultCheck)
            {
                UpdateCurrentReminder(intent);
                WakeUp();
                PushNotification();
            }
            else
            {
                UpdateCurrentReminder(intent);
            }
        }

        /// <summary>
        /// Sends a GET to the API_URL extra with a fresh HttpClient and its default timeout, then
        /// parses the whole body as a JSON boolean. The status code is not checked, so a null URL,
        /// a network failure or a body that isn't a boolean all end in the empty catch and return
        /// false.
        /// </summary>
        private async Task<bool> CheckIfWorkhoursNotRegistered(Intent intent)
        {
            try
            {
                var apiurl = intent.GetStringExtra(API_URL);
                var requestmessage = new HttpRequestMessage(HttpMethod.Get, apiurl);
                var response = await new HttpClient().SendAsync(requestmessage);
                if (response != null)
                {
                    return JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                }
             }
            catch
            {
            }
            return false;
        }

        private void UpdateCurrentReminder(Intent intent)
        {
            var apiurl = intent.GetStringExtra(API_URL);
            var timeMS = intent.GetLongExtra(TIME, 0L);
            var requestCode = intent.GetIntExtra(REQUEST_CODE, REQUEST_CODE_SUNDAY);

            // Same weekly shift as the offline checker: for example, a TIME of 2,000,000,000 ms
            // becomes 2,604,800,000 ms, and a missing TIME becomes 604,800,000 ms.
            var timespanNegative = TimeSpan.FromMilliseconds(timeMS);
            var duration = timespanNegative.Add(TimeSpan.FromDays(7));
            var newTimeMS = duration.TotalMilliseconds;

            // Forwards the URL and false, where the offline checker passes an empty URL and true.
            WorkhoursReminderManager.UpdateReminder(requestCode, (long)newTimeMS, apiurl, false);
        }

        private void PushNotification()
        {
            NotificationCompat.Builder notification = new NotificationCompat.Builder(ApplicationContext);
            notification.SetAutoCancel(true);
            notification.SetSmallIcon(Resource.Drawable.Notification);
            notification.SetTicker(LocalizationManager.Translate("MidaToReminder"));
            notification.SetContentTitle(LocalizationManager.Translate("MidaToReminder"));
            notification.SetContentText(LocalizationManager.Translate("YouForgotToRegisterTodayWorkingHours"));
            notification.SetPriority((int)NotificationPriority.Max);
            notification.SetDefaults(NotificationCompat.DefaultAll);
            NotificationManager manager;
            // A tap target is attached only when the app is in the background or gone; in any
            // other state the notification has no content intent, so tapping it just dismisses it
            // through AutoCancel.
            var state = MidaTo.Android.Managers.AppStateManager.GetAppState(this, this.PackageName);
            switch (state)
            {
                case Importance.Background:
                case Importance.Gone:
                    var intent = new Intent(global::Android.App.Application.Context, typeof(LoginPage));
                    notification.SetContentIntent(PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent));
                    break;
            }
                manager = (NotificationManager)ApplicationContext.GetSystemService(Service.NotificationService);
            // init notification channel
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
            {
                // On Android 8 and later the channel must exist for the notification to show; it
                // is created once and then found by id on later runs.
                if (manager.GetNotificationChannel(NOTIFICATION_CH_ID) == null)
                {
                    var name = LocalizationManager.Translate("PUSH_WorkHoursReminder");
                    var importance = NotificationImportance.Max;
                    NotificationChannel midatoChannel = new NotificationChannel(NOTIFICATION_CH_ID, name, importance);
                    midatoChannel.LockscreenVisibility = NotificationVisibility.Public;
                    midatoChannel.Description = LocalizationManager.Translate("PUSH_WorkHoursReminderDescription");
                    manager.CreateNotificationChannel(midatoChannel);
                }

                notification.SetChannelId(NOTIFICATION_CH_ID);
            }

            manager.Notify(NOTIFICATION_ID, notification.Build());
        }

        /// <summary>
        /// Same wake-up rule as the offline checker: it acts only when the screen is off, using
        /// IsInteractive from API 20 and IsScreenOn before that.
        /// </summary>
        private void WakeUp()
        {
            PowerManager pm = this.ApplicationContext.GetSystemService(Context.PowerService) as PowerManager;
            if (pm != null)
            {
                if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.KitkatWatch)
                {
                    if (pm.IsInteractive == false)
                    {
                        WakeUpLogic(pm);
                    }
                }
                else
                {
                    if (pm.IsScreenOn == false)
                    {
                        WakeUpLogic(pm);
                    }
                }
            }
        }

		private void WakeUpLogic(PowerManager powerManager)
		{
            // Takes a screen-on full lock plus a partial CPU lock, each releasing itself after
            // WAKE_UP_ACQUIRE ms.
            powerManager.NewWakeLock(WakeLockFlags.AcquireCausesWakeup | WakeLockFlags.OnAfterRelease | WakeLockFlags.Full, MIDATO_WAKE_UP)
                .Acquire(WAKE_UP_ACQUIRE);
            powerManager.NewWakeLock(WakeLockFlags.Partial, MIDATO_WAKE_UP)
                .Acquire(WAKE_UP_ACQUIRE);
		}
    }
}
