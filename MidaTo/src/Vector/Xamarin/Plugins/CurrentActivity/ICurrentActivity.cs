/*
 * Holds the current and previous Android Activity, both settable.
 */
using global::Android.App;

namespace Vector.Xamarin.Plugins.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Activity PreviousActivity { get; set; }
    }
}
