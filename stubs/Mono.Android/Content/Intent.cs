// Stand-in for the Android platform (Xamarin.Android binding): android.content.Intent.
using System;

namespace Android.Content
{
    /// <summary>
    /// A description of an operation to be performed.
    /// </summary>
    public partial class Intent : Java.Lang.Object
    {
        /// <summary>
        /// Creates an empty intent.
        /// </summary>
        public Intent()
        {
        }

        /// <summary>
        /// Creates an intent with an action.
        /// </summary>
        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// Creates an intent for a specific component.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        /// <summary>
        /// The general action to be performed.
        /// </summary>
        public virtual string Action { get; set; }

        /// <summary>
        /// The .NET class of the component that the intent names (the device's way to resolve it).
        /// </summary>
        public Type ComponentType { get; set; }
    }
}
