using MidaTo.Shared.Models.PushNotifications;

namespace MidaTo.Android.Constants
{
    /// <summary>
    /// Notification types that the app's own receivers put in and read from a notification
    /// bundle; the values are those of <see cref="NotificationType"/>.
    /// </summary>
    public enum RemoteNotificationsTypes
    {
        /// <summary>
        /// A tapped signature reminder: opens the signature request.
        /// </summary>
        RemoteNotificationOpened = (int)NotificationType.SJASignatureRequest,

        /// <summary>
        /// "Remind me in 1 hour" on a signature request.
        /// </summary>
        RemoteNotificationSnoozed = (int)NotificationType.SJARemindMeLater,

        /// <summary>
        /// The handbook page syncs and opens again.
        /// </summary>
        RemoteNotificationSyncHandbookAndOpen = (int)NotificationType.HandbookVersionUpdatePulse
    }

    /// <summary>
    /// Notification types that a local notification receiver handles.
    /// </summary>
    public enum LocalNotificationsTypes
    {
        /// <summary>
        /// A handbook update.
        /// </summary>
        LocalNotificationHandbok = (int)NotificationType.HandbookVersionUpdate
    }

    /// <summary>
    /// Notification actions that the app's own receivers put in a notification bundle; the values
    /// are those of <see cref="PushNotificationAction"/>.
    /// </summary>
    public enum RemoteNotificationsActions
    {
        /// <summary>
        /// The notification was tapped.
        /// </summary>
        RemoteNotificationClicked = (int)PushNotificationAction.Created
    }
}
