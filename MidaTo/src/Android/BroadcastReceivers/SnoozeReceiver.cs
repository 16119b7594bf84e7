using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using MidaTo.Android.Constants;
using MidaTo.Shared;

namespace MidaTo.Android.BroadcastReceivers
{
    [BroadcastReceiver(Name = "no.midato.SnoozeReceiver", Enabled = true, Exported = false)]
    public class SnoozeReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Handles the snooze button: cancels the shown reminder and schedules AlarmReceiver to
        /// show it again in one hour.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            //since android 12 with the intention been immutable, we have to send broadcast with "android.intent.action.CLOSE_SYSTEM_DIALOGS" before opening app
            var sentIntent = new Intent("android.intent.action.CLOSE_SYSTEM_DIALOGS");
            context.SendBroadcast(sentIntent);

            // Get the notification ID and type so we can send it along with the Intents
            // that we are creating/sending.
            Bundle bundle = intent.GetBundleExtra(ValueConstants.Bundle);
            if (bundle != null && bundle.GetInt(ValueConstants.NOTIFICATION_TYPE, -1) == (int)RemoteNotificationsTypes.RemoteNotificationSnoozed)
            {
                //Close notification
                NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                if (notificationManager != null)
                {
                    string tag = bundle.GetString(ValueConstants.Tag);
                    int id = bundle.GetInt(ValueConstants.Id);
                    // Uses the same tag and id pair that AlarmReceiver passed to Notify.
                    notificationManager.Cancel(tag, id);
                }

                //Set alarm to activate again in 1 hour
                Intent snoozeReceiver = new Intent(context, typeof(AlarmReceiver));
                snoozeReceiver.PutExtra(ValueConstants.Bundle, bundle);
                // Request code 10 with CancelCurrent means a new snooze replaces any pending one,
                // so only one snoozed reminder is scheduled at a time.
                PendingIntent alarmIntent = PendingIntent.GetBroadcast(context, 10, snoozeReceiver, PendingIntentFlags.CancelCurrent);
                // Elapsed realtime plus 3,600,000 ms (1000 * 60 * 60); this clock is not affected
                // by wall-clock changes and ElapsedRealtimeWakeup wakes the device.
                long oneHourIntervall = SystemClock.ElapsedRealtime() + (1000 * 60 * 60);
                ((AlarmManager)context.GetSystemService(Context.AlarmService)).Set(AlarmType.ElapsedRealtimeWakeup, oneHourIntervall, alarmIntent);
            }
        }
    }
}
