// Stand-in for the Android platform (Xamarin.Android binding): android.app.Activity, its window manager
// (the device's IWindowManager, whose DefaultDisplay gives the display metrics).
using System;
using Android.Content;
using Android.Views;

namespace Android.App
{
    public partial class Activity
    {
        /// <summary>
        /// The window manager of the activity.
        /// </summary>
        public virtual IWindowManager WindowManager => (IWindowManager)GetSystemService(Context.WindowService);
    }
}
