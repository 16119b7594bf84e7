/*
 * Schedules and cancels wake-up alarms through the system AlarmManager, each firing one of two
 * services: the work-hours checker for online reminders and the offline checker for offline ones.
 * Alarms are keyed by request code: the weekday number 0 to 6 for online alarms and that number
 * times 100 for offline alarms, so each weekday holds at most one alarm of each kind. The DateTime
 * overloads convert local times to Unix milliseconds and derive the code; the int overloads put
 * the extras on the shared intent and register the alarm.
 */
using System;
using global::Android.Content;
using global::Android.App;
using MidaTo.Android.Services;

namespace MidaTo.Android
{
    public static class WorkhoursReminderManager
    {
        /// <summary>
        /// Created once in the static constructor and shared by all calls; the request code, not
        /// the extras, tells their pending intents apart.
        /// </summary>
        private static AlarmManager alarmManager;
        private static Intent intent;
        private static Intent offlineIntent;

        static WorkhoursReminderManager()
        {
            alarmManager = (AlarmManager)Application.Context.GetSystemService(Context.AlarmService);
            intent = new Intent(Application.Context, typeof(WorkhoursReminderCheckerService));
            offlineIntent = new Intent(Application.Context, typeof(OfflineCheckerService));
        }

        public static void SetReminder(DateTime time, string url = "", bool offline = false)
        {
            var dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Milliseconds since the Unix epoch in UTC, the value AlarmManager expects for
            // wall-clock alarms.
            double timeInMillis = time.ToUniversalTime().Subtract(dt).TotalMilliseconds;
            Console.WriteLine("SetReminder {0} Time: {1} : {2}", time.DayOfWeek, time, timeInMillis);
            // Example: an offline alarm on a Tuesday gets code 2 × 100 = 200, the same code
            // GetCodeForOfflineIntent gives and RemoveAllReminders cancels.
            SetReminder((int)time.DayOfWeek * (offline ? 100 : 1), (long)timeInMillis, url, offline);
        }

        public static void SetReminder(int requestCode, long timeInMillis, string url, bool offline)
        {
            PendingIntent alarmIntent;
            if (!offline)
            {
                intent.PutExtra("API_URL", url);
                intent.PutExtra("REQUEST_COE", requestCode);
                intent.PutExtra("TIME", timeInMillis);
                // UpdateCurrent reuses an existing pending intent with this code and replaces its
                // extras with the ones just set.
                alarmIntent = PendingIntent.GetService(Application.Context, requestCode, intent, PendingIntentFlags.UpdateCurrent);
            }
            else
            {
                offlineIntent.PutExtra("OFFLINE_REQUEST_CODE", requestCode);
                offlineIntent.PutExtra("OFFLINE_TIME", timeInMillis);
                alarmIntent = PendingIntent.GetService(Application.Context, requestCode, offlineIntent, PendingIntentFlags.UpdateCurrent);
            }

            // RtcWakeup fires at the given wall-clock time and wakes the device if it is asleep; a
            // new alarm for the same pending intent replaces the old one.
            alarmManager.Set(AlarmType.RtcWakeup, timeInMillis, alarmIntent);
        }

        public static void UpdateReminder(DateTime time, string url, bool offline)
        {
            var dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            double timeInMillis = time.ToUniversalTime().Subtract(dt).TotalMilliseconds;
            Console.WriteLine("UpdateReminder {0} Time: {1} : {2}", time.DayOfWeek, time, timeInMillis);
            UpdateReminder(offline ? GetCodeForOfflineIntent((int)time.DayOfWeek) : (int)time.DayOfWeek, (long)timeInMillis, url, offline);
        }

        public static void UpdateReminder(int requestCode, long timeInMillis, string url, bool offline)
        {
            PendingIntent alarmIntent;
            if (!offline)
            {
                intent.PutExtra("API_URL", url);
                intent.PutExtra("REQUEST_COE", requestCode);
                intent.PutExtra("TIME", timeInMillis);
                // CancelCurrent drops any existing pending intent with this code and creates a new
                // one, so the service gets the new extras.
                alarmIntent = PendingIntent.GetService(Application.Context, requestCode, intent, PendingIntentFlags.CancelCurrent);
            }
            else
            {
                offlineIntent.PutExtra("OFFLINE_REQUEST_CODE", requestCode);
                offlineIntent.PutExtra("OFFLINE_REQUEST_CODE", requestCode);
                offlineIntent.PutExtra("OFFLINE_TIME", timeInMillis);
                alarmIntent = PendingIntent.GetService(Application.Context, requestCode, offlineIntent, PendingIntentFlags.CancelCurrent);
            }

            alarmManager.Set(AlarmType.RtcWakeup, timeInMillis, alarmIntent);
        }

        public static void RemoveReminder(DateTime time, bool offline)
        {
            PendingIntent alarmIntent;
            if (!offline)
            {
                alarmIntent = PendingIntent.GetService(Application.Context, (int)time.DayOfWeek, intent, PendingIntentFlags.CancelCurrent);
            }
            else
            {
                alarmIntent = PendingIntent.GetService(Application.Context, (int)time.DayOfWeek, offlineIntent, PendingIntentFlags.CancelCurrent);
            }

            Console.WriteLine("RemoveReminder {0}", time);
            // The alarm manager cancels alarms whose pending intent matches the one built above
            // for this code.
            alarmManager.Cancel(alarmIntent);
        }

        public static void RemoveAllReminders(bool offline)
        {
            if (!offline)
            {
                // Codes 0 to 6 cover every weekday; the offline branch multiplies them by 100 to
                // reach the offline codes.
                for (var i = 0; i < 7; i++)
                {
                    var alarmIntent = PendingIntent.GetService(Application.Context, i, intent, PendingIntentFlags.CancelCurrent);
                    alarmManager.Cancel(alarmIntent);
                }
            }
            else
            {
                for (var i = 0; i < 7; i++)
                {
                    var alarmIntent = PendingIntent.GetService(Application.Context, GetCodeForOfflineIntent(i), offlineIntent, PendingIntentFlags.CancelCurrent);
                    alarmManager.Cancel(alarmIntent);
                }
            }
        }

        /// <summary>
        /// Turns a weekday number into its offline request code, for example 3 into 300.
        /// </summary>
        private static int GetCodeForOfflineIntent(int startCode)
        {
            return startCode * 100;
        }
    }

}
