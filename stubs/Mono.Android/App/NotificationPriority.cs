// Stand-in for the Android platform (Xamarin.Android binding): the notification priority and defaults
// constants of android.app.Notification, as Xamarin gives them (NotificationPriority, NotificationDefaults).
using System;

namespace Android.App
{
    /// <summary>
    /// How prominent a notification is.
    /// </summary>
    public enum NotificationPriority
    {
        /// <summary>The lowest.</summary>
        Min = -2,
        /// <summary>Low.</summary>
        Low = -1,
        /// <summary>The default.</summary>
        Default = 0,
        /// <summary>High.</summary>
        High = 1,
        /// <summary>The highest.</summary>
        Max = 2,
    }

    /// <summary>
    /// Which of the system's defaults a notification uses.
    /// </summary>
    [Flags]
    public enum NotificationDefaults
    {
        /// <summary>Every default.</summary>
        All = -1,
        /// <summary>The default sound.</summary>
        Sound = 1,
        /// <summary>The default vibration.</summary>
        Vibrate = 2,
        /// <summary>The default lights.</summary>
        Lights = 4,
    }
}
