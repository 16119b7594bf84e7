// Stand-in for the Android platform (Xamarin.Android binding): android.app.Application.
using System;
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// Base class for maintaining global application state.
    /// </summary>
    public partial class Application : ContextWrapper
    {
        /// <summary>
        /// Creates an application.
        /// </summary>
        public Application()
            : base(null)
        {
        }

        /// <summary>
        /// Creates an application for a Java reference.
        /// </summary>
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Called when the application starts.
        /// </summary>
        public virtual void OnCreate()
        {
        }
    }
}
