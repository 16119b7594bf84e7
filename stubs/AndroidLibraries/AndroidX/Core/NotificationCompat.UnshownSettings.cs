// Stand-in for AndroidX Core (Xamarin.AndroidX.Core binding): NotificationCompat.Builder.SetGroup.
namespace AndroidX.Core.App
{
    public partial class NotificationCompat
    {
        public partial class Builder
        {
            /// <summary>
            /// Puts the notification into a group; nothing is shown on this device.
            /// </summary>
            public Builder SetGroup(string groupKey)
            {
                return this;
            }

            /// <summary>
            /// Whether the notification stays while its work runs; nothing is shown on this device.
            /// </summary>
            public Builder SetOngoing(bool ongoing)
            {
                return this;
            }

            /// <summary>
            /// The small text under the title; nothing is shown on this device.
            /// </summary>
            public Builder SetSubText(string text)
            {
                return this;
            }
        }

        public partial class BigTextStyle
        {
            /// <summary>
            /// The long text shown when the notification is expanded (styled text); nothing is shown on this device.
            /// </summary>
            public BigTextStyle BigText(Java.Lang.ICharSequence text)
            {
                return this;
            }
        }
    }
}
