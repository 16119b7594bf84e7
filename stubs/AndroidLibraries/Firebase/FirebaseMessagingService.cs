// Stand-in for Firebase Messaging (Xamarin.Firebase.Messaging binding): com.google.firebase.messaging
// FirebaseMessagingService and RemoteMessage. Push is not rebuilt, but a message handed to the service
// reaches the app: a service started with the action com.google.firebase.MESSAGING_EVENT makes a
// RemoteMessage of the intent's extras, as Firebase does, and calls OnMessageReceived.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Firebase.Messaging
{
    /// <summary>
    /// A service that receives push messages.
    /// </summary>
    [Register("com/google/firebase/messaging/FirebaseMessagingService", DoNotGenerateAcw = true)]
    public partial class FirebaseMessagingService : Service
    {
        /// <summary>
        /// The action of the intent that carries a message.
        /// </summary>
        internal const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

        /// <summary>
        /// Creates the service.
        /// </summary>
        public FirebaseMessagingService()
        {
        }

        /// <summary>
        /// Creates the service for a Java reference.
        /// </summary>
        protected FirebaseMessagingService(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Called with each message received.
        /// </summary>
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        /// <summary>
        /// Called when the app gets a new push token.
        /// </summary>
        public virtual void OnNewToken(string token)
        {
        }

        /// <summary>
        /// Hands a message intent to OnMessageReceived.
        /// </summary>
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            if (intent != null && intent.Action == MessagingEvent)
            {
                OnMessageReceived(new RemoteMessage(intent.Extras ?? new Bundle()));
            }

            return StartCommandResult.NotSticky;
        }

        /// <summary>
        /// The service is not bound to.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }
    }

    /// <summary>
    /// A push message.
    /// </summary>
    [Register("com/google/firebase/messaging/RemoteMessage", DoNotGenerateAcw = true)]
    public sealed partial class RemoteMessage : Java.Lang.Object
    {
        private readonly Bundle bundle;

        /// <summary>
        /// Makes the message of <paramref name="bundle"/>: the keys gcm.notification.title and
        /// gcm.notification.body give the notification, and the other keys (not reserved by
        /// Firebase) the data.
        /// </summary>
        public RemoteMessage(Bundle bundle)
        {
            this.bundle = bundle;
        }

        /// <summary>
        /// The data of the message.
        /// </summary>
        public IDictionary<string, string> Data
        {
            get
            {
                var data = new Dictionary<string, string>();
                foreach (var key in bundle.KeySet())
                {
                    if (key.StartsWith("google.", StringComparison.Ordinal) || key.StartsWith("gcm.", StringComparison.Ordinal)
                        || key == "from" || key == "message_type" || key == "collapse_key")
                    {
                        continue;
                    }

                    data[key] = bundle.GetString(key);
                }

                return data;
            }
        }

        /// <summary>
        /// The notification part of the message, or null for a data-only message.
        /// </summary>
        public Notification GetNotification()
        {
            var title = bundle.GetString("gcm.notification.title");
            var body = bundle.GetString("gcm.notification.body");
            if (title == null && body == null)
            {
                return null;
            }

            return new Notification(title, body);
        }

        /// <summary>
        /// The notification part of a message.
        /// </summary>
        [Register("com/google/firebase/messaging/RemoteMessage$Notification", DoNotGenerateAcw = true)]
        public partial class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            /// <summary>The title.</summary>
            public string Title { get; private set; }

            /// <summary>The body text.</summary>
            public string Body { get; private set; }
        }
    }
}
