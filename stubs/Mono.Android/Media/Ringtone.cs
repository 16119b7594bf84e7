// Stand-in for the Android platform (Xamarin.Android binding): Android.Media.RingtoneManager and RingtoneType.
using System;

namespace Android.Media
{
    /// <summary>
    /// The kinds of ringtones.
    /// </summary>
    [Flags]
    public enum RingtoneType
    {
        /// <summary>The ringtone.</summary>
        Ringtone = 1,
        /// <summary>The notification sound.</summary>
        Notification = 2,
        /// <summary>The alarm sound.</summary>
        Alarm = 4,
        /// <summary>All kinds.</summary>
        All = 7,
    }

    /// <summary>
    /// Gives the device's sounds.
    /// </summary>
    public partial class RingtoneManager : Java.Lang.Object
    {
        /// <summary>The URI of the default sound of a kind.</summary>
        public static Android.Net.Uri GetDefaultUri(RingtoneType type)
        {
            return Android.Net.Uri.Parse("content://settings/system/" + (type == RingtoneType.Notification ? "notification_sound" : type == RingtoneType.Alarm ? "alarm_alert" : "ringtone"));
        }
    }
}
