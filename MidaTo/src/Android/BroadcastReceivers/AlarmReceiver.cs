/*
 * Handles the alarm that ends a snooze. When the incoming bundle is marked as a snoozed remote
 * notification, it rebuilds the notification from the title, message, tag and id in that bundle
 * and posts it again. Tapping the notification opens MainPage with an opened-and-clicked bundle.
 * Its snooze action sends the same bundle to SnoozeReceiver, which cancels the notification and
 * schedules this receiver again.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using AndroidX.Core.App;
using MidaTo.Android.Constants;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using static AndroidX.Core.App.NotificationCompat;

namespace MidaTo.Android.BroadcastReceivers
{
    [BroadcastReceiver(Name = "no.midato.AlarmReceiver", Enabled = true, Exported = false)]
    public class AlarmReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Asks the system to close open system dialogs, such as the notification shade, before
            // the notification is shown.
            var it = new Intent("android.intent.action.CLOSE_SYSTEM_DIALOGS");
            context.SendBroadcast(it);

            var notificationContext = Application.Context;

            // Get the notification ID and type so we can send it along with the Intents
            // that we are creating/sending.
            Bundle bundle = intent.GetBundleExtra(ValueConstants.Bundle);
            // Any other type is ignored, and so is a missing bundle; a missing type reads as -1.
            if (bundle != null && bundle.GetInt(ValueConstants.NOTIFICATION_TYPE, -1) == ((int)RemoteNotificationsTypes.RemoteNotificationSnoozed))
            {
                var title = bundle.GetString(ValueConstants.Title);
                var message = bundle.GetString(ValueConstants.Message);
                string tag = bundle.GetString(ValueConstants.Tag);
                int id = bundle.GetInt(ValueConstants.Id);

                // Instantiate the builder and set notification elements:
                Builder builder = new Builder(notificationContext, "Sja_Signatures_CH_ID");
                builder.SetAutoCancel(true);
                builder.SetSmallIcon(Resource.Drawable.ic_notification_small);
                builder.SetTicker("REMOTE NOTIFICATION");
                builder.SetContentTitle(title);
                builder.SetContentText(message);
                builder.SetStyle(new BigTextStyle().BigText(message));
                builder.SetPriority(PriorityMax);
                builder.SetDefaults(DefaultAll);

                //NotificationContentIntent
                Intent fillInIntent = new Intent(Application.Context, typeof(MainPage));
                Bundle forPendingIntent = new Bundle();
                forPendingIntent.PutIntArray("IDS", new[] { id });
                forPendingIntent.PutInt(ValueConstants.NOTIFICATION_TYPE, (int)RemoteNotificationsTypes.RemoteNotificationOpened);
                forPendingIntent.PutInt(ValueConstants.NOTIFICATION_ACTION, (int)RemoteNotificationsActions.RemoteNotificationClicked);
                fillInIntent.PutExtra(ValueConstants.Bundle, forPendingIntent);
                fillInIntent.SetFlags(ActivityFlags.NewTask);
                // The notification id is also the PendingIntent request code, so each id gets its
                // own tap intent, and CancelCurrent replaces an earlier one with the same id.
                builder.SetContentIntent(PendingIntent.GetActivity(notificationContext, id, fillInIntent, PendingIntentFlags.CancelCurrent));

                //NotificationSnoozeIntent, button that snoozes notifications
                Intent snoozeIntent = new Intent(notificationContext, typeof(SnoozeReceiver));
                // The received bundle is forwarded, still marked as snoozed, so SnoozeReceiver
                // passes its type check and finds the tag and id.
                bundle.PutInt(ValueConstants.NOTIFICATION_TYPE, (int)RemoteNotificationsTypes.RemoteNotificationSnoozed);
                snoozeIntent.PutExtra(ValueConstants.Bundle, bundle);
                // Uses the fixed request code 10, so with CancelCurrent any earlier matching
                // snooze broadcast is cancelled and replaced.
                PendingIntent dismissIntent = PendingIntent.GetBroadcast(notificationContext, 10, snoozeIntent, PendingIntentFlags.CancelCurrent);
                builder.AddAction(Resource.Drawable.snooze, "Remind me in 1 hour", dismissIntent);

                var notification = builder.Build();
                NotificationManager notificationManager = Application.Context.GetSystemService(Context.NotificationService) as NotificationManager;
                // The tag and id pair is what SnoozeReceiver passes to Cancel, so both must come
                // from the same bundle.
                notificationManager.Notify(tag, id, notification);
            }
        }
    }
}
