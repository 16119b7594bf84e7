using System;
using global::Android.App;
using global::Android.Runtime;
using TinyIoC;
using Vector.XamarinForms.DroidCore;

namespace Vector.Xamarin.Droid
{
    /// <summary>
    /// The application class base: on create it builds the dependency container, lets the setup
    /// of type <typeparamref name="TSetup"/> register into it, and makes it the
    /// <see cref="Resolver"/> of the application.
    /// </summary>
    public abstract class ApplicationBase<TSetup> : global::Android.App.Application
        where TSetup : ApplicationSetupBase, new()
    {
        /// <summary>
        /// Constructor that the runtime calls to create the application.
        /// </summary>
        protected ApplicationBase(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Runs the setup and sets the resolver before the subclass's own start-up.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();

            var container = new TinyContainer(new TinyIoCContainer());
            new TSetup().Setup(container);
            Resolver.SetResolver(container.GetResolver());
        }
    }
}
