using global::Android.App;

namespace Vector.Xamarin.Plugins.CurrentActivity
{
    /// <summary>
    /// Keeps the activity on screen and the one before it; the activity lifecycle listener
    /// updates both.
    /// </summary>
    public class CurrentActivityImplementation : ICurrentActivity
    {
        /// <summary>
        /// The activity that was resumed last.
        /// </summary>
        public Activity Activity { get; set; }

        /// <summary>
        /// The activity that was current before <see cref="Activity"/> was resumed.
        /// </summary>
        public Activity PreviousActivity { get; set; }
    }
}
