// Stand-in for the Android platform (Xamarin.Android binding): android.content.ActivityNotFoundException,
// thrown when no activity can handle an intent.
using System;
using Android.Runtime;

namespace Android.Content
{
    /// <summary>
    /// No activity was found to handle an intent.
    /// </summary>
    public partial class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        /// <summary>An exception without a message.</summary>
        public ActivityNotFoundException() { }

        /// <summary>An exception with <paramref name="message"/>.</summary>
        public ActivityNotFoundException(string message) : base(message) { }

        /// <summary>Wraps a Java exception.</summary>
        protected ActivityNotFoundException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
