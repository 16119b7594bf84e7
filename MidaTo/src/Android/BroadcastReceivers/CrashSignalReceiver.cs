/*
 * On a crash signal, finishes the main page if one is running and starts ExceptionHandlerActivity
 * in a new task.
 */
using global::Android.Content;
using MidaTo.Android.Managers;
using MidaTo.Android.Managers.ExceptionHandler;
using MidaTo.Android.Pages;

namespace MidaTo.Android.BroadcastReceivers
{
    [BroadcastReceiver(Name = "no.midato.CrashSignalReceiver", Enabled = true, Exported = false)]
    public class CrashSignalReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var mainPage = MainPage.Instance;
            mainPage?.Finish();

            var exceptionHandlerIntent = new Intent(context, typeof(ExceptionHandlerActivity));
            // NewTask is needed because a receiver's context is not an activity. ClearTop and
            // SingleTop reuse an existing instance, and NoHistory keeps the activity off the back
            // stack once it is left.
            exceptionHandlerIntent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.SingleTop | ActivityFlags.NewTask | ActivityFlags.ClearTop);
            context.StartActivity(exceptionHandlerIntent);
        }
    }
}
