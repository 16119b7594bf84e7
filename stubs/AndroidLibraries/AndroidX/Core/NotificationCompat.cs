// Stand-in for AndroidX Core (Xamarin.AndroidX.Core binding): androidx.core.app.NotificationCompat and
// its Builder and BigTextStyle. Notifications are not shown on this device: the builder's settings
// are not kept and Build returns a plain platform Notification.
using Android.App;
using Android.Content;
using Android.Runtime;

namespace AndroidX.Core.App
{
    /// <summary>
    /// Notification building that works on every Android version.
    /// </summary>
    [Register("androidx/core/app/NotificationCompat", DoNotGenerateAcw = true)]
    public partial class NotificationCompat : Java.Lang.Object
    {
        /// <summary>Use every default: sound, vibration and lights.</summary>
        public const int DefaultAll = -1;

        /// <summary>The highest priority.</summary>
        public const int PriorityMax = 2;

        /// <summary>
        /// Builds a notification.
        /// </summary>
        [Register("androidx/core/app/NotificationCompat$Builder", DoNotGenerateAcw = true)]
        public partial class Builder : Java.Lang.Object
        {
            /// <summary>
            /// Creates a builder.
            /// </summary>
            public Builder(Context context)
            {
            }

            /// <summary>
            /// Creates a builder for the channel <paramref name="channelId"/>.
            /// </summary>
            public Builder(Context context, string channelId)
            {
            }

            /// <summary>
            /// Adds an action button.
            /// </summary>
            public Builder AddAction(int icon, string title, PendingIntent intent)
            {
                return this;
            }

            /// <summary>
            /// Makes the notification.
            /// </summary>
            public Notification Build()
            {
                return new Notification();
            }

            /// <summary>
            /// Whether tapping the notification dismisses it.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel)
            {
                return this;
            }

            /// <summary>
            /// Sets the channel.
            /// </summary>
            public Builder SetChannelId(string channelId)
            {
                return this;
            }

            /// <summary>
            /// Sets the intent sent when the notification is tapped.
            /// </summary>
            public Builder SetContentIntent(PendingIntent intent)
            {
                return this;
            }

            /// <summary>
            /// Sets the text.
            /// </summary>
            public Builder SetContentText(string text)
            {
                return this;
            }

            /// <summary>
            /// Sets the title.
            /// </summary>
            public Builder SetContentTitle(string title)
            {
                return this;
            }

            /// <summary>
            /// Sets which defaults (sound, vibration, lights) are used.
            /// </summary>
            public Builder SetDefaults(int defaults)
            {
                return this;
            }

            /// <summary>
            /// Sets the priority.
            /// </summary>
            public Builder SetPriority(int priority)
            {
                return this;
            }

            /// <summary>
            /// Sets the small icon.
            /// </summary>
            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            /// <summary>
            /// Sets the sound played.
            /// </summary>
            public Builder SetSound(Android.Net.Uri sound)
            {
                return this;
            }

            /// <summary>
            /// Sets the expanded style.
            /// </summary>
            public Builder SetStyle(Style style)
            {
                return this;
            }

            /// <summary>
            /// Sets the text shown when the notification arrives.
            /// </summary>
            public Builder SetTicker(string tickerText)
            {
                return this;
            }
        }

        /// <summary>
        /// An expanded look of a notification.
        /// </summary>
        [Register("androidx/core/app/NotificationCompat$Style", DoNotGenerateAcw = true)]
        public abstract partial class Style : Java.Lang.Object
        {
        }

        /// <summary>
        /// An expanded look with a large block of text.
        /// </summary>
        [Register("androidx/core/app/NotificationCompat$BigTextStyle", DoNotGenerateAcw = true)]
        public partial class BigTextStyle : Style
        {
            /// <summary>
            /// Sets the large block of text.
            /// </summary>
            public BigTextStyle BigText(string text)
            {
                return this;
            }
        }
    }
}
