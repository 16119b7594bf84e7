/*
 * Resolves the current Android activity from the ICurrentActivity service on every access.
 */
using global::Android.App;
using Vector.Xamarin;
using Vector.Xamarin.Plugins.CurrentActivity;

namespace MidaTo.Android.Managers
{
    public class BaseManager
    {
        public static Activity CurrentActivity => Resolver.Resolve<ICurrentActivity>().Activity;
    }
}
