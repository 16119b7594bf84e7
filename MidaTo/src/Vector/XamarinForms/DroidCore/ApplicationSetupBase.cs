using Vector.Xamarin;
using Vector.Xamarin.Plugins.CurrentActivity;

namespace Vector.XamarinForms.DroidCore
{
    /// <summary>
    /// Registers the services of the framework into the application's container; an application
    /// setup derives from it and adds its own registrations.
    /// </summary>
    public abstract class ApplicationSetupBase
    {
        /// <summary>
        /// Registers the holder of the current activity.
        /// </summary>
        public virtual void Setup(IDependencyContainer ioc)
        {
            ioc.RegisterAsSingleton<ICurrentActivity, CurrentActivityImplementation>();
        }
    }
}
