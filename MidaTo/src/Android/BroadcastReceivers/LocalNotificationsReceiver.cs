/*
 * Opens the app when a handbook local notification fires. If the handbook page is in front, it
 * starts that page with the notification type changed to a sync-and-open remote type. Otherwise it
 * starts MainPage with the bundle unchanged. Any other notification type is ignored.
 */
using global::Android.App;
using global::Android.Content;
using MidaTo.Android.Constants;
using MidaTo.Android.Pages;
using MidaTo.Android.Pages.Mobile.Handbook;
using MidaTo.Shared;
using MidaTo.Android.Managers;

namespace MidaTo.Android.BroadcastReceivers
{
    [BroadcastReceiver(Name = "no.midato.LocalNotificationsReceiver", Enabled = true, Exported = false)]
    public class LocalNotificationsReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            //since android 12 with the intention been immutable, we have to send broadcast with "android.intent.action.CLOSE_SYSTEM_DIALOGS" before opening app
            var sentIntent = new Intent("android.intent.action.CLOSE_SYSTEM_DIALOGS");

            if (context != null)
            {
                context.SendBroadcast(sentIntent);
            }

            var extras = intent.GetBundleExtra(ValueConstants.Bundle);
            if (extras != null && extras.GetInt(ValueConstants.NOTIFICATION_TYPE, -1) == ((int)LocalNotificationsTypes.LocalNotificationHandbok))
            {
                Intent sendToPageIntent = null;
                // The target depends on the activity BaseManager currently reports as in front.
                if (BaseManager.CurrentActivity is HandbookMainPage)
                {
                    sendToPageIntent = new Intent(Application.Context, typeof(HandbookMainPage));
                    // The type is changed in the received bundle itself, which is then attached to
                    // the intent below.
                    extras.PutInt(ValueConstants.NOTIFICATION_TYPE, (int)RemoteNotificationsTypes.RemoteNotificationSyncHandbookAndOpen);
                }
                else
                {
                    sendToPageIntent = new Intent(Application.Context, typeof(MainPage));
                }

                sendToPageIntent.PutExtra(ValueConstants.Bundle, extras);
                // NewTask is needed because the activity is started from the application context,
                // not from an activity.
                sendToPageIntent.SetFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(sendToPageIntent);
            }
        }
    }
}
