// Stand-in for the Android platform (Xamarin.Android binding): android.content.Context.
using System;

namespace Android.Content
{
    /// <summary>
    /// Interface to the global information about an application environment.
    /// </summary>
    public abstract partial class Context : Java.Lang.Object
    {
        /// <summary>
        /// Creates a context.
        /// </summary>
        protected Context()
        {
        }

        /// <summary>
        /// Creates a context for a Java reference.
        /// </summary>
        protected Context(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
