/*
 * Android application setup that registers ActivityLifecycleListener as a singleton, then runs the
 * base setup registrations.
 */
using Vector.Xamarin;
using Vector.Xamarin.Droid;
using Vector.XamarinForms.DroidCore;

namespace MidaTo.Android
{
    public class DroidAppSetup : ApplicationSetupBase
    {
        public override void Setup(IDependencyContainer ioc)
        {            
            ioc.RegisterAsSingleton<ActivityLifecycleListener, ActivityLifecycleListener>();
            base.Setup(ioc);
        }
    }
}
