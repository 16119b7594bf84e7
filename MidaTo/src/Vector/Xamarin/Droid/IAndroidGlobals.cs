using System.Reflection;
using global::Android.Content;

namespace Vector.Xamarin.Droid
{
    /// <summary>
    /// Gives access to the executing assembly, its namespace and the application Context.
    /// </summary>
    public interface IAndroidGlobals
    {
        /// <summary>
        /// Namespace of the executable
        /// </summary>
        string ExecutableNamespace { get; }

        /// <summary>
        /// Assembly Information From the Executing Assembly
        /// </summary>
        /// <value>The executable assembly.</value>
        Assembly ExecutableAssembly { get; }


        /// <summary>
        /// Application Context. Be aware that if you use this context when creating applications you must use the option NEW_TASK since this is the application
        /// and not an activity context.
        /// </summary>
        /// <value>The application context.</value>
        Context ApplicationContext { get; }


    }
}
