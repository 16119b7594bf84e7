// Stand-in for AndroidX Core (Xamarin.AndroidX.Core binding): androidx.core.app.NotificationCompat and
// its Builder and BigTextStyle. The builder keeps what the platform's builder keeps (title, text,
// the intent of a tap, its buttons, auto-cancel, channel), so the notification manager holds them;
// styles are not kept.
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
            private readonly Notification.Builder platform;

            /// <summary>
            /// Creates a builder.
            /// </summary>
            public Builder(Context context)
            {
                platform = new Notification.Builder(context);
            }

            /// <summary>
            /// Creates a builder for the channel <paramref name="channelId"/>.
            /// </summary>
            public Builder(Context context, string channelId)
            {
                platform = new Notification.Builder(context, channelId);
            }

            /// <summary>
            /// Adds an action button.
            /// </summary>
            public Builder AddAction(int icon, string title, PendingIntent intent)
            {
                platform.AddAction(icon, title, intent);
                return this;
            }

            /// <summary>
            /// Makes the notification.
            /// </summary>
            public Notification Build()
            {
                return platform.Build();
            }

            /// <summary>
            /// Whether tapping the notification dismisses it.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel)
            {
                platform.SetAutoCancel(autoCancel);
                return this;
            }

            /// <summary>
            /// Sets the channel.
            /// </summary>
            public Builder SetChannelId(string channelId)
            {
                platform.SetChannelId(channelId);
                return this;
            }

            /// <summary>
            /// Sets the intent sent when the notification is tapped.
            /// </summary>
            public Builder SetContentIntent(PendingIntent intent)
            {
                platform.SetContentIntent(intent);
                return this;
            }

            /// <summary>
            /// Sets the text.
            /// </summary>
            public Builder SetContentText(string text)
            {
                platform.SetContentText(text);
                return this;
            }

            /// <summary>
            /// Sets the title.
            /// </summary>
            public Builder SetContentTitle(string title)
            {
                platform.SetContentTitle(title);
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
