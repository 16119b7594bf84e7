// Stand-in for the Android platform (Xamarin.Android binding): Android.App.Service, IntentService,
// StartCommandResult and StartCommandFlags. The device (ApplicationHost) creates one instance per service
// class on StartService and calls OnCreate once and OnStartCommand for each start; an intent service handles
// its intents one at a time on a worker thread.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// What the system does when a started service is killed.
    /// </summary>
    public enum StartCommandResult
    {
        /// <summary>Restart with a null intent.</summary>
        Sticky = 1,
        /// <summary>Do not restart.</summary>
        NotSticky = 2,
        /// <summary>Restart with the last intent.</summary>
        RedeliverIntent = 3,
        /// <summary>Compatibility sticky.</summary>
        StickyCompatibility = 0,
    }

    /// <summary>
    /// Flags of OnStartCommand.
    /// </summary>
    [Flags]
    public enum StartCommandFlags
    {
        /// <summary>No flags.</summary>
        None = 0,
        /// <summary>The intent is delivered again.</summary>
        Redelivery = 1,
        /// <summary>The start is retried.</summary>
        Retry = 2,
    }

    /// <summary>
    /// How StopForeground treats the notification.
    /// </summary>
    [Flags]
    public enum StopForegroundFlags
    {
        /// <summary>Keep the notification.</summary>
        Detach = 2,
        /// <summary>Remove the notification.</summary>
        Remove = 1,
    }

    /// <summary>
    /// A component that runs without a screen.
    /// </summary>
    public abstract partial class Service : ContextWrapper
    {
        /// <summary>Creates a service.</summary>
        protected Service()
            : base(null)
        {
        }

        /// <summary>Creates a service for a Java reference.</summary>
        protected Service(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The application.</summary>
        public Application Application => ApplicationHost.Application;

        /// <summary>The notification shown while the service runs in the foreground.</summary>
        internal Notification ForegroundNotification { get; private set; }

        /// <summary>Called when the service is created.</summary>
        public virtual void OnCreate()
        {
        }

        /// <summary>Called for each StartService.</summary>
        public virtual StartCommandResult OnStartCommand(Intent intent, [Android.Runtime.GeneratedEnum] StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        /// <summary>Called when a client binds.</summary>
        public abstract IBinder OnBind(Intent intent);

        /// <summary>Called when the service is destroyed.</summary>
        public virtual void OnDestroy()
        {
        }

        private int foregroundId;

        /// <summary>Runs the service in the foreground with a notification, posted while it runs there.</summary>
        public void StartForeground(int id, Notification notification)
        {
            if (id == 0)
            {
                throw new Java.Lang.IllegalArgumentException("The notification id must not be 0.");
            }
            ForegroundNotification = notification;
            ((NotificationManager)GetSystemService(NotificationService)).Notify(foregroundId = id, notification);
        }

        /// <summary>Runs the service in the foreground with a notification.</summary>
        public void StartForeground(int id, Notification notification, [Android.Runtime.GeneratedEnum] Android.Content.PM.ForegroundService foregroundServiceType)
        {
            StartForeground(id, notification);
        }

        /// <summary>Takes the service out of the foreground.</summary>
        public void StopForeground(bool removeNotification)
        {
            ForegroundNotification = null;
            if (removeNotification)
            {
                ((NotificationManager)GetSystemService(NotificationService)).Cancel(foregroundId);
            }
        }

        /// <summary>Takes the service out of the foreground.</summary>
        public void StopForeground(StopForegroundFlags flags)
        {
            StopForeground(flags.HasFlag(StopForegroundFlags.Remove));
        }

        /// <summary>Stops the service.</summary>
        public void StopSelf()
        {
            ApplicationHost.StopService(GetType());
        }

    }

    /// <summary>
    /// A service that handles its intents one at a time on a worker thread and stops when done.
    /// </summary>
    public abstract partial class IntentService : Service
    {
        private readonly object gate = new object();
        private readonly Queue<Intent> intents = new Queue<Intent>();
        private bool working;

        /// <summary>Creates the service; <paramref name="name"/> names its worker thread.</summary>
        protected IntentService(string name)
        {
            Name = name;
        }

        /// <summary>Creates the service.</summary>
        protected IntentService()
            : this("IntentService")
        {
        }

        /// <summary>Creates the service for a Java reference.</summary>
        protected IntentService(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The name of the worker thread.</summary>
        internal string Name { get; }

        /// <summary>Handles one intent, on the worker thread.</summary>
        protected abstract void OnHandleIntent(Intent intent);

        /// <inheritdoc/>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        /// <summary>Queues the intent for the worker thread.</summary>
        public override StartCommandResult OnStartCommand(Intent intent, [Android.Runtime.GeneratedEnum] StartCommandFlags flags, int startId)
        {
            lock (gate)
            {
                intents.Enqueue(intent);
                if (working)
                {
                    return StartCommandResult.NotSticky;
                }
                working = true;
            }
            var thread = new System.Threading.Thread(Work) { IsBackground = true, Name = "IntentService[" + Name + "]" };
            thread.Start();
            return StartCommandResult.NotSticky;
        }

        private void Work()
        {
            while (true)
            {
                Intent next;
                lock (gate)
                {
                    if (intents.Count == 0)
                    {
                        working = false;
                        break;
                    }
                    next = intents.Dequeue();
                }
                try
                {
                    OnHandleIntent(next);
                }
                catch (Exception e)
                {
                    ApplicationHost.Report(e);
                }
            }
            ApplicationHost.Later(StopSelf);
        }
    }
}
