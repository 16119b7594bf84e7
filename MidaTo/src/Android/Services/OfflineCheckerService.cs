/*
 * Runs as an IntentService: each intent it receives triggers a short check of the server's
 * /Connection endpoint, and then the weekly reminder alarm described by the intent's extras is
 * moved forward by seven days. When the check gets an answer, the service also wakes the screen
 * for up to ten seconds and posts a max-priority notification whose tap opens LoginPage with a
 * sync-start extra. The alarm is rescheduled whether or not the check succeeds, so each one keeps
 * repeating weekly. The intent should carry TIME and REQUEST_CODE extras; if either is missing,
 * the code falls back to 0 and to the Sunday code.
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
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Internals;
using MidaTo.Shared.Services;

namespace MidaTo.Android.Services
{
    [Service]
    public class OfflineCheckerService : IntentService
    {
        /// <summary>
        /// Alarm request codes per weekday, spaced by 100; Sunday is 0, which is also the fallback
        /// when an intent has no REQUEST_CODE extra.
        /// </summary>
        public const int REQUEST_CODE_MONDAY = 100;
        public const int REQUEST_CODE_TUESDAY = 200;
        public const int REQUEST_CODE_WEDNESDAY = 300;
        public const int REQUEST_CODE_THURSDAY = 400;
        public const int REQUEST_CODE_FRIDAY = 500;
        public const int REQUEST_CODE_SATURDAY = 600;
        public const int REQUEST_CODE_SUNDAY = 0;

        /// <summary>
        /// The fixed id means a new notification replaces any earlier one still shown instead of
        /// stacking; WorkhoursReminderCheckerService uses 3000, so the two never overwrite each
        /// other.
        /// </summary>
        public const int NOTIFICATION_ID = 3001;

        public const string MIDATO_WAKE_UP = "MidaToWakeUp";
        /// <summary>
        /// Wake lock timeout in milliseconds (10 s); both locks taken in WakeUpLogic release
        /// themselves after this.
        /// </summary>
        public const int WAKE_UP_ACQUIRE = 10000;

        /// <summary>
        /// These extra keys carry an OFFLINE_ prefix, so they differ from the TIME, REQUEST_COE and
        /// API_URL keys read by WorkhoursReminderCheckerService.
        /// </summary>
        public const string TIME = "OFFLINE_TIME";
        public const string REQUEST_CODE = "OFFLINE_REQUEST_CODE";
        public const string API_URL = "OFFLINE_API_URL";

        public const string NOTIFICATION_CH_ID = "OfflineChecker";

        public OfflineCheckerService() : base("OfflineCheckerService")
        {
        }

        /// <summary>
        /// IntentService calls this on its worker thread, so blocking on the async check with
        /// GetResult does not hold up the UI thread.
        /// </summary>
        protected override void OnHandleIntent(Intent intent)
        {
            var resultCheck = CheckIfHasConnection(intent).GetAwaiter().GetResult();
            // The reminder is rescheduled before the wake-up and the notification, so the next
            // alarm is already set even if a later step throws.
            if (resultCheck == true)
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
        /// Any HTTP answer of 200 or 401 counts as proof that the server is reachable, since a 401
        /// still means the server replied. Every other status, a timeout, a network error or any
        /// other exception returns false.
        /// </summary>
        private async Task<bool> CheckIfHasConnection(Intent intent)
        {
            try
            {
                var client = RequestExecutor.handler == null ? new HttpClient() : new HttpClient(RequestExecutor.handler);
                // The two-second cap keeps the worker thread from blocking long when the network
                // is down; a timeout surfaces as an exception and yields false.
                client.Timeout = TimeSpan.FromSeconds(2);
                // Starts empty; UrlHelper.ProcessUrl builds the request address into it through
                // ref from the /Connection path.
                var url = string.Empty;
                UrlHelper.ProcessUrl(ref url, "/Connection");
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Add("Token", Settings.Instance.Token);
                var response = await client.SendAsync(request);
                var statusCode = response.StatusCode;
                if (statusCode == System.Net.HttpStatusCode.OK || statusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        private void UpdateCurrentReminder(Intent intent)
        {
            // Moves the alarm one week past the time it fired for. For example, a TIME of
            // 1,000,000,000 ms plus 604,800,000 ms (7 days) gives 1,604,800,000. A missing TIME
            // gives 604,800,000, and a missing code falls back to 0.
            var timeMS = intent.GetLongExtra(TIME, 0L);
            var requestCode = intent.GetIntExtra(REQUEST_CODE, REQUEST_CODE_SUNDAY);

            var timespanNegative = TimeSpan.FromMilliseconds(timeMS);
            var duration = timespanNegative.Add(TimeSpan.FromDays(7));
            var newTimeMS = duration.TotalMilliseconds;
            // Passes an empty API URL and true, where WorkhoursReminderCheckerService passes its
            // URL and false.
            WorkhoursReminderManager.UpdateReminder(requestCode, (long)newTimeMS, "", true);

        }

        /// <summary>
        /// Builds a max-priority notification with default sound, vibration and lights; AutoCancel
        /// removes it when tapped.
        /// </summary>
        private void PushNotification()
        {
            GetAppState(this, this.PackageName);
            NotificationCompat.Builder notification = new NotificationCompat.Builder(this.ApplicationContext);
            notification.SetAutoCancel(true);
            notification.SetSmallIcon(Resource.Drawable.Notification);
            notification.SetTicker(LocalizationManager.Translate("MidaToReminder"));
            notification.SetContentTitle(LocalizationManager.Translate("MidaToReminder"));
            notification.SetContentText(LocalizationManager.Translate("MidaToIsInOfflineMode"));
            notification.SetPriority((int)NotificationPriority.Max);
            notification.SetDefaults(NotificationCompat.DefaultAll);
            Intent intent = new Intent(global::Android.App.Application.Context, typeof(LoginPage));
            intent.PutExtra(SyncPage.SYNC_START_INTENT_KEY, SyncPage.SYNC_START_INTENT_KEY);
            // Request code 0 with UpdateCurrent means a pending intent already registered for the
            // same LoginPage intent gets its extras replaced instead of a second one being
            // created.
            notification.SetContentIntent(PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent));
            var manager = (NotificationManager)this.ApplicationContext.GetSystemService(Service.NotificationService);
            // init notification channel
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
            {
                // On Android 8 and later a notification needs an existing channel to be shown; the
                // channel is created only on the first run, because later runs find it by id.
                if(manager.GetNotificationChannel(NOTIFICATION_CH_ID) == null)
                {
                    var name = LocalizationManager.Translate("PUSH_OfflineCheckerService");
                    var importance = NotificationImportance.Max;
                    NotificationChannel midatoChannel = new NotificationChannel(NOTIFICATION_CH_ID, name, importance);
                    midatoChannel.Description = LocalizationManager.Translate("PUSH_OfflineCheckerServiceDescription");
                    midatoChannel.LockscreenVisibility = NotificationVisibility.Public;
                    manager.CreateNotificationChannel(midatoChannel);
                }
                notification.SetChannelId(NOTIFICATION_CH_ID);
            }

            manager.Notify(NOTIFICATION_ID, notification.Build());
        }

        /// <summary>
        /// Wakes the device only when the screen is off; IsInteractive exists from API 20
        /// (KitkatWatch), and older versions fall back to IsScreenOn.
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

        /// <summary>
        /// The full wake lock with AcquireCausesWakeup turns the screen on, and the partial lock
        /// keeps the CPU running; each is acquired with a 10,000 ms timeout, so neither needs an
        /// explicit Release.
        /// </summary>
        private void WakeUpLogic(PowerManager powerManager)
        {
            powerManager.NewWakeLock(WakeLockFlags.AcquireCausesWakeup | WakeLockFlags.OnAfterRelease | WakeLockFlags.Full, MIDATO_WAKE_UP)
                    .Acquire(WAKE_UP_ACQUIRE);
            powerManager.NewWakeLock(WakeLockFlags.Partial, MIDATO_WAKE_UP)
                    .Acquire(WAKE_UP_ACQUIRE);
        }

        /// <summary>
        /// Get the app's state(on foreground, in background, force-closed)
        /// </summary>
        /// <param name="context"></param>
        /// <param name="packageName"></param>
        /// <returns></returns>
        private Importance GetAppState(Context context, string packageName)
        {
            // Returns the importance of the running process whose name equals the package name; a
            // null list, no match or any exception all give Importance.Gone.
            try
            {
                var list = ((ActivityManager)context.GetSystemService(Service.ActivityService)).RunningAppProcesses;
                if (list != null)
                {
                    foreach (var process in list)
                    {
                        if (process.ProcessName.Equals(packageName))
                        {
                            return process.Importance;
                        }
                    }
                }
            }
            catch
            {
                // ignored
                return Importance.Gone;
            }
            return Importance.Gone;
        }
    }
}
