using System;
using global::Android.App;
using global::Android.OS;
using Vector.Xamarin.Plugins.CurrentActivity;

namespace Vector.Xamarin.Droid
{
    /// <summary>
    /// Receives the lifecycle callbacks of every activity of the application: keeps the current
    /// and the previous activity, tells whether the current one is finishing, and raises events on
    /// resume and stop.
    /// </summary>
    public class ActivityLifecycleListener : Java.Lang.Object, global::Android.App.Application.IActivityLifecycleCallbacks
    {
        private readonly ICurrentActivity currentActivity;
        private Activity lastResumedActivity;

        /// <summary>
        /// Raised after an activity is resumed.
        /// </summary>
        public event Action<Activity> OnActivityResumedEvent;

        /// <summary>
        /// Raised after an activity is stopped.
        /// </summary>
        public event Action<Activity> OnActivityStoppedEvent;

        /// <summary>
        /// Creates the listener on the current-activity holder of the container.
        /// </summary>
        public ActivityLifecycleListener(ICurrentActivity currentActivity)
        {
            this.currentActivity = currentActivity;
        }

        /// <summary>
        /// True from the moment a finishing activity is paused until an activity is created or
        /// resumed.
        /// </summary>
        public bool IsActivityFinishing { get; private set; }

        #region IActivityLifecycleCallbacks

        /// <summary>
        /// The created activity becomes the current one.
        /// </summary>
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            IsActivityFinishing = false;
            currentActivity.Activity = activity;
        }

        /// <summary>
        /// Nothing is kept for a destroyed activity.
        /// </summary>
        public void OnActivityDestroyed(Activity activity)
        {
        }

        /// <summary>
        /// Notes whether the paused activity is finishing.
        /// </summary>
        public void OnActivityPaused(Activity activity)
        {
            IsActivityFinishing = activity.IsFinishing;
        }

        /// <summary>
        /// The resumed activity becomes the current one, and the one resumed before it the previous.
        /// </summary>
        public void OnActivityResumed(Activity activity)
        {
            IsActivityFinishing = false;
            currentActivity.PreviousActivity = lastResumedActivity;
            currentActivity.Activity = activity;
            lastResumedActivity = activity;
            OnActivityResumedEvent?.Invoke(activity);
        }

        /// <summary>
        /// Nothing is saved for an activity.
        /// </summary>
        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        /// <summary>
        /// The started activity becomes the current one.
        /// </summary>
        public void OnActivityStarted(Activity activity)
        {
            currentActivity.Activity = activity;
        }

        /// <summary>
        /// Raises <see cref="OnActivityStoppedEvent"/>.
        /// </summary>
        public void OnActivityStopped(Activity activity)
        {
            OnActivityStoppedEvent?.Invoke(activity);
        }

        #endregion
    }
}
