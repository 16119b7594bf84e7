// Stand-in for the Android platform (Xamarin.Android binding): Android.App.Notification, Notification.Builder,
// NotificationChannel, NotificationManager and their enums. The manager keeps the notifications posted, so
// that the device can show them; nothing reaches a status bar.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// How much a channel's notifications interrupt.
    /// </summary>
    public enum NotificationImportance
    {
        /// <summary>Not specified.</summary>
        Unspecified = -1000,
        /// <summary>Not shown.</summary>
        None = 0,
        /// <summary>Minimal.</summary>
        Min = 1,
        /// <summary>Low.</summary>
        Low = 2,
        /// <summary>Default.</summary>
        Default = 3,
        /// <summary>High.</summary>
        High = 4,
        /// <summary>Maximal.</summary>
        Max = 5,
    }

    /// <summary>
    /// How much of a notification shows on the lock screen.
    /// </summary>
    public enum NotificationVisibility
    {
        /// <summary>Hidden.</summary>
        Secret = -1,
        /// <summary>Only that there is one.</summary>
        Private = 0,
        /// <summary>In full.</summary>
        Public = 1,
    }

    /// <summary>
    /// Flags of a notification.
    /// </summary>
    [Flags]
    public enum NotificationFlags
    {
        /// <summary>No flags.</summary>
        None = 0,
        /// <summary>Ongoing.</summary>
        OngoingEvent = 2,
        /// <summary>Cannot be cleared.</summary>
        NoClear = 32,
        /// <summary>Removed when clicked.</summary>
        AutoCancel = 16,
        /// <summary>Of a foreground service.</summary>
        ForegroundService = 64,
    }

    /// <summary>
    /// A notification for the user.
    /// </summary>
    public partial class Notification : Java.Lang.Object
    {
        /// <summary>The extra with the title.</summary>
        public const string ExtraTitle = "android.title";

        /// <summary>The extra with the text.</summary>
        public const string ExtraText = "android.text";

        /// <summary>Creates an empty notification.</summary>
        public Notification()
        {
        }

        /// <summary>The extras (title, text, ...).</summary>
        public Bundle Extras { get; set; } = new Bundle();

        /// <summary>The flags.</summary>
        public NotificationFlags Flags { get; set; }

        /// <summary>The intent sent when clicked.</summary>
        public PendingIntent ContentIntent { get; set; }

        /// <summary>When the event happened (ms since 1970).</summary>
        public long When { get; set; }

        /// <summary>The channel.</summary>
        public string ChannelId { get; set; }

        /// <summary>The category.</summary>
        public string Category { get; set; }

        /// <summary>The buttons shown under the notification.</summary>
        public Action[] Actions { get; set; } = new Action[0];

        /// <summary>
        /// A button of a notification: its title and the intent it sends.
        /// </summary>
        public partial class Action : Java.Lang.Object
        {
            /// <summary>Creates a button.</summary>
            public Action(int icon, string title, PendingIntent intent)
            {
                Title = title;
                ActionIntent = intent;
            }

            /// <summary>The title.</summary>
            public string Title { get; set; }

            /// <summary>The intent sent when pressed.</summary>
            public PendingIntent ActionIntent { get; set; }
        }

        /// <summary>The visibility on the lock screen.</summary>
        public NotificationVisibility Visibility { get; set; }

        /// <summary>
        /// Builds a notification.
        /// </summary>
        public partial class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();

            /// <summary>Creates a builder.</summary>
            public Builder(Context context)
            {
            }

            /// <summary>Creates a builder for a channel.</summary>
            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            /// <summary>Sets the title.</summary>
            public Builder SetContentTitle(string title)
            {
                notification.Extras.PutString(ExtraTitle, title);
                return this;
            }

            /// <summary>Sets the text.</summary>
            public Builder SetContentText(string text)
            {
                notification.Extras.PutString(ExtraText, text);
                return this;
            }

            /// <summary>Sets the small icon.</summary>
            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            /// <summary>Sets the intent sent when clicked.</summary>
            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            /// <summary>Removes the notification when clicked.</summary>
            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.Flags = autoCancel ? notification.Flags | NotificationFlags.AutoCancel : notification.Flags & ~NotificationFlags.AutoCancel;
                return this;
            }

            /// <summary>Makes the notification ongoing.</summary>
            public Builder SetOngoing(bool ongoing)
            {
                notification.Flags = ongoing ? notification.Flags | NotificationFlags.OngoingEvent : notification.Flags & ~NotificationFlags.OngoingEvent;
                return this;
            }

            /// <summary>Sets the channel.</summary>
            public Builder SetChannelId(string channelId)
            {
                notification.ChannelId = channelId;
                return this;
            }

            /// <summary>Adds a button.</summary>
            public Builder AddAction(int icon, string title, PendingIntent intent)
            {
                notification.Actions = notification.Actions.Append(new Action(icon, title, intent)).ToArray();
                return this;
            }

            /// <summary>The notification.</summary>
            public Notification Build()
            {
                return notification;
            }
        }
    }

    /// <summary>
    /// A channel of notifications.
    /// </summary>
    public sealed partial class NotificationChannel : Java.Lang.Object
    {
        /// <summary>Creates a channel.</summary>
        public NotificationChannel(string id, string name, [Android.Runtime.GeneratedEnum] NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        /// <summary>The id.</summary>
        public string Id { get; }

        /// <summary>The name.</summary>
        public string Name { get; set; }

        /// <summary>The importance.</summary>
        public NotificationImportance Importance { get; set; }

        /// <summary>The description.</summary>
        public string Description { get; set; }

        /// <summary>The visibility on the lock screen.</summary>
        public NotificationVisibility LockscreenVisibility { get; set; }

        /// <summary>Sets the sound.</summary>
        public void SetSound(Android.Net.Uri sound, Java.Lang.Object audioAttributes)
        {
        }

    }

    /// <summary>
    /// A posted notification.
    /// </summary>
    public partial class StatusBarNotification : Java.Lang.Object
    {
        internal StatusBarNotification(string tag, int id, Notification notification)
        {
            Tag = tag;
            Id = id;
            Notification = notification;
        }

        /// <summary>The tag.</summary>
        public string Tag { get; }

        /// <summary>The id.</summary>
        public int Id { get; }

        /// <summary>The notification.</summary>
        public Notification Notification { get; }

        /// <summary>The package.</summary>
        public string PackageName => ApplicationHost.PackageName;
    }

    /// <summary>
    /// Posts notifications; keeps the ones posted and not cancelled.
    /// </summary>
    public partial class NotificationManager : Java.Lang.Object
    {
        private readonly List<StatusBarNotification> active = new List<StatusBarNotification>();
        private readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        internal NotificationManager()
        {
        }

        /// <summary>Posts a notification.</summary>
        public void Notify(int id, Notification notification)
        {
            Notify(null, id, notification);
        }

        /// <summary>Posts a notification with a tag.</summary>
        public void Notify(string tag, int id, Notification notification)
        {
            lock (active)
            {
                active.RemoveAll(n => n.Id == id && n.Tag == tag);
                active.Add(new StatusBarNotification(tag, id, notification));
            }
        }

        /// <summary>Cancels a notification.</summary>
        public void Cancel(int id)
        {
            Cancel(null, id);
        }

        /// <summary>Cancels a notification with a tag.</summary>
        public void Cancel(string tag, int id)
        {
            lock (active)
            {
                active.RemoveAll(n => n.Id == id && n.Tag == tag);
            }
        }

        /// <summary>Cancels every notification but those of the services running in the foreground.</summary>
        public void CancelAll()
        {
            var foreground = Foreground();
            lock (active)
            {
                active.RemoveAll(n => !foreground.Contains(n.Notification));
            }
        }

        /// <summary>The notifications of the services running in the foreground, which only their service removes.</summary>
        private static List<Notification> Foreground()
        {
            return ApplicationHost.Services.Select(s => s.ForegroundNotification).Where(n => n != null).ToList();
        }

        /// <summary>The notifications posted and not cancelled.</summary>
        public StatusBarNotification[] GetActiveNotifications()
        {
            lock (active)
            {
                return active.ToArray();
            }
        }

        /// <summary>Creates or updates a channel.</summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels)
            {
                channels[channel.Id] = channel;
            }
        }

        /// <summary>Deletes a channel and cancels its notifications (not a foreground service's).</summary>
        public void DeleteNotificationChannel(string channelId)
        {
            lock (channels)
            {
                channels.Remove(channelId);
            }

            var foreground = Foreground();
            lock (active)
            {
                active.RemoveAll(n => n.Notification.ChannelId == channelId && !foreground.Contains(n.Notification));
            }
        }

        /// <summary>A channel, or null.</summary>
        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (channels)
            {
                return channelId != null && channels.TryGetValue(channelId, out var channel) ? channel : null;
            }
        }

        /// <summary>Whether notifications are enabled (yes).</summary>
        public bool AreNotificationsEnabled()
        {
            return true;
        }
    }
}
