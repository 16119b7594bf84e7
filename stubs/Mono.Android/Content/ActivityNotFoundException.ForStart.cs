// Stand-in for the Android platform (Xamarin.Android binding): android.content.ActivityNotFoundException.
using System;
using Android.Runtime;

namespace Android.Content
{
    /// <summary>
    /// Thrown when no activity answers an intent.
    /// </summary>
    [Register("android/content/ActivityNotFoundException", DoNotGenerateAcw = true)]
    public partial class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        /// <summary>An exception without a message.</summary>
        public ActivityNotFoundException()
        {
        }

        /// <summary>An exception with <paramref name="message"/>.</summary>
        public ActivityNotFoundException(string message)
            : base(message)
        {
        }
    }
}
