namespace MidaTo.Android.Constants
{
    /// <summary>
    /// Names of the extras that notification intents carry: the "bundle" extra and the keys
    /// inside it.
    /// </summary>
    public static class ValueConstants
    {
        /// <summary>
        /// The intent extra that holds the notification's bundle.
        /// </summary>
        public const string Bundle = "bundle";

        /// <summary>
        /// The notification type, an int.
        /// </summary>
        public const string NOTIFICATION_TYPE = "NOTIFICATION_TYPE";

        /// <summary>
        /// The notification action, an int.
        /// </summary>
        public const string NOTIFICATION_ACTION = "NOTIFICATION_ACTION";

        /// <summary>
        /// The title of a notification to post again.
        /// </summary>
        public const string Title = "title";

        /// <summary>
        /// The text of a notification to post again.
        /// </summary>
        public const string Message = "message";

        /// <summary>
        /// The tag of the posted notification.
        /// </summary>
        public const string Tag = "tag";

        /// <summary>
        /// The id of the posted notification.
        /// </summary>
        public const string Id = "id";
    }
}
