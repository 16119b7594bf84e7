// Stand-in for the Android platform (Xamarin.Android binding): android.app.Activity.
using System;
using Android.Content;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// A single screen of the application.
    /// </summary>
    public partial class Activity : ContextWrapper
    {
        /// <summary>
        /// Creates an activity.
        /// </summary>
        public Activity()
            : base(null)
        {
        }

        /// <summary>
        /// Creates an activity for a Java reference.
        /// </summary>
        protected Activity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Called when the activity is created.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }
    }
}
