/*
 * Keeps one progress dialog and one screen wake lock in step, with every public method holding the
 * same lock. Message creates the dialog on the current activity when there is none or its native
 * handle is gone, acquires the wake lock and remembers the text, then shows the dialog if its
 * owner activity is still usable. End and OnStop dismiss and dispose the dialog and release the
 * wake lock. Suspend hides the dialog, and Restore shows it again or rebuilds it from the
 * remembered message. Restore calls Message while it already holds lockObject, which works because
 * a C# lock can be re-entered by the same thread.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;



using Vector.Xamarin;
using Vector.Xamarin.Plugins.CurrentActivity;

using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Media;

using System;


using global::Android.App;





using MidaTo.Geopositioning;

using System;





using global::Android.App;

namespace MidaTo.Android
{
    internal sealed class ProgressManagerManipulator
    {
        /// <summary>
        /// Guards dialog, wakeLock and lastMessage, and every public method locks on it.
        /// </summary>
        private readonly object lockObject = new object();
        private MidaToProgressDialog dialog;
        private PowerManager.WakeLock wakeLock;
        /// <summary>
        /// The text from the last Message call, cleared only by End; Restore uses it to rebuild the
        /// dialog after OnStop has disposed it.
        /// </summary>
        private string lastMessage;

        public void Message(string message, bool force = false)
        {
            lock (lockObject)
            {
                //skontrolujeme, že nemáme starý loading alebo vyhodený
                if (dialog == null || dialog.Handle == IntPtr.Zero)
                {
                    var currentActivity = Resolver.Resolve<ICurrentActivity>().Activity;
                    dialog = new MidaToProgressDialog(currentActivity);
                    // OwnerActivity records which activity the dialog belongs to, so OnStop can
                    // tear down only the dialog of the activity that is stopping.
                    dialog.OwnerActivity = currentActivity;
                    // With cancel turned off, neither back nor an outside tap closes the dialog;
                    // only End or OnStop do.
                    dialog.SetCancelable(false);
                    dialog.SetCanceledOnTouchOutside(false);
                }

                //zabezpecí, že sa display nevypne
                if (wakeLock == null)
                {
                    var pm = (PowerManager)Resolver.Resolve<ICurrentActivity>().Activity.GetSystemService(Context.PowerService);
                    // ScreenDim keeps the screen on at least dimmed, and OnAfterRelease resets the
                    // user-activity timer on release so the screen does not go off at once.
                    wakeLock = pm.NewWakeLock(
                        WakeLockFlags.ScreenDim
                        | WakeLockFlags.OnAfterRelease, "tag");
                }

                // Wake locks are reference-counted by default, so checking IsHeld makes repeated
                // Message calls acquire it only once, and a single Release in End frees it.
                if (!wakeLock.IsHeld)
                {
                    wakeLock.Acquire();
                }

                lastMessage = message;

                // On API 17 and above, a missing or destroyed owner means nothing is shown,
                // although the wake lock stays held and the message is kept; below 17 the check
                // stops before IsDestroyed is reached.
                if ((int)Build.VERSION.SdkInt >= 17 && (dialog.OwnerActivity == null || dialog.OwnerActivity.IsDestroyed))
                {
                }
                else if (!dialog.OwnerActivity.IsFinishing)
                {
                    dialog.Show();
                    // Setting the layout again on each call replaces the view, so text written by
                    // an earlier call goes back to the layout's default.
                    dialog.SetContentView(Resource.Layout.progressDialog);

                    // Text is written only when force is true and the message is not blank:
                    // Message("Saving") keeps the layout's text, while Message("Saving", true)
                    // shows "Saving".
                    if (!string.IsNullOrWhiteSpace(message) && force)
                    {
                        dialog.FindViewById<TextView>(Resource.Id.txtMessage).Text = message;
                    }
                }
            }
        }

        public void End()
        {
            lock (lockObject)
            {
                // Clearing this first means a later Restore will not reopen the dialog.
                lastMessage = null;

                if (dialog != null && dialog.Handle != IntPtr.Zero)
                {
                    if (dialog.IsShowing)
                    {
                        try
                        {
                            // Any exception from Dismiss is swallowed, so the dispose and the
                            // wake-lock release below still run.
                            dialog.Dismiss();
                        }
                        catch
                        {
                        }
                    }

                    // Disposing and clearing the field makes the next Message call build a new
                    // dialog.
                    dialog.Dispose();
                    dialog = null;
                }

                if (wakeLock != null && wakeLock.Handle != IntPtr.Zero)
                {
                    if (wakeLock.IsHeld)
                    {
                        wakeLock.Release();
                    }

                    wakeLock.Dispose();
                    wakeLock = null;
                }
            }
        }

        public void Suspend()
        {
            lock (lockObject)
            {
                if (dialog != null && dialog.Handle != IntPtr.Zero && dialog.IsShowing)
                {
                    // Hide keeps the dialog instance, so Restore can show it again without
                    // rebuilding it.
                    dialog.Hide();
                }
            }
        }

        public void Restore()
        {
            lock (lockObject)
            {
                if (dialog != null && dialog.Handle != IntPtr.Zero)
                {
                    dialog.Show();
                }
                else if (!string.IsNullOrEmpty(lastMessage))
                {
                    // Called without force, so the rebuilt dialog shows the layout's default text
                    // rather than lastMessage.
                    Message(lastMessage);
                }
            }
        }

        public void OnStop(Context context)
        {
            lock (lockObject)
            {
                // Only a dialog owned by the stopping activity is torn down. The wake lock is
                // released either way, and lastMessage is kept, so Restore can rebuild the dialog
                // later.
                if (dialog != null && dialog.Handle != IntPtr.Zero && dialog.OwnerActivity == context)
                {
                    if (dialog.IsShowing)
                    {
                        dialog.Dismiss();
                    }

                    dialog.Dispose();
                    dialog = null;
                }

                if (wakeLock != null && wakeLock.Handle != IntPtr.Zero)
                {
                    if (wakeLock.IsHeld)
                    {
                        wakeLock.Release();
                    }

                    wakeLock.Dispose();
                    wakeLock = null;
                }
            }
        }
    }
}
