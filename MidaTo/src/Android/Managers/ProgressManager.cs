/*
 * Forwards progress-indicator requests to a single shared manipulator on the main thread and keeps
 * a flag saying whether progress should be visible. Each public call updates that flag
 * immediately, then posts the real work to the application synchronization context. Init must run
 * once to hook activity lifecycle events: a resume restores progress if the flag is set, and a
 * stop hides it in the manipulator without clearing the flag.
 */
using global::Android.App;
using global::Android.Content;

using System.Threading;

namespace MidaTo.Android.Managers
{
    public class ProgressManager : BaseManager
    {
        static ProgressManagerManipulator manipulator = new ProgressManagerManipulator();
        /// <summary>
        /// Updated synchronously, before the posted work runs, so it reflects the latest request
        /// even while the manipulator has not yet acted.
        /// </summary>
        public static bool ProgressStarted { get; private set; }

        /// <summary>
        /// Subscribes once; calling it again would add duplicate handlers and so duplicate restores
        /// and stops.
        /// </summary>
        public static void Init()
        {
            var activityLifecycleListener = Vector.Xamarin.Resolver.Resolve<Vector.Xamarin.Droid.ActivityLifecycleListener>();
            activityLifecycleListener.OnActivityStoppedEvent += OnActivityStopped;
            activityLifecycleListener.OnActivityResumedEvent += OnActivityResumed;
        }

        /// <summary>
        /// Re-shows progress that was running when the previous activity stopped.
        /// </summary>
        private static void OnActivityResumed(Activity activity)
        {
            if(ProgressStarted)
                Restore();
        }

        /// <summary>
        /// Calls the manipulator directly and leaves ProgressStarted set, unlike the public OnStop,
        /// so the next resume restores the progress.
        /// </summary>
        private static void OnActivityStopped(Activity activity)
        {
            manipulator.OnStop(activity);
        }

        public static void Message(string message, bool force = false)
        {
            ProgressStarted = true;
            Application.SynchronizationContext.Post(new SendOrPostCallback((result) =>
            {
                manipulator.Message(message, force);
            }), null);
        }

        public static void End()
        {
            ProgressStarted = false;
            Application.SynchronizationContext.Post(new SendOrPostCallback((result) =>
            {
                manipulator.End();
            }), null);
        }

        public static void Suspend()
        {
            ProgressStarted = false;
            Application.SynchronizationContext.Post(new SendOrPostCallback((result) =>
            {
                manipulator.Suspend();
            }), null);
        }

        public static void Restore()
        {
            ProgressStarted = true;
            Application.SynchronizationContext.Post(new SendOrPostCallback((result) =>
            {
                manipulator.Restore();
            }), null);
        }

        /// <summary>
        /// Clears ProgressStarted, so a later resume does not bring the progress back.
        /// </summary>
        public static void OnStop(Context context)
        {
            ProgressStarted = false;
            Application.SynchronizationContext.Post(new SendOrPostCallback((result) =>
            {
                manipulator.OnStop(context);
            }), null);
        }
    }
}
