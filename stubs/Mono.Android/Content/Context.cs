// Stand-in for the Android platform (Xamarin.Android binding): Android.Content.Context. The device's own
// context: every member works against the device host (Android.App.ApplicationHost): its data folder, its
// system services, its activity stack, its services and its broadcast receivers.
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// How a file or preferences file is created.
    /// </summary>
    [Flags]
    public enum FileCreationMode
    {
        /// <summary>Only this app may read and write.</summary>
        Private = 0,
        /// <summary>Append to an existing file.</summary>
        Append = 0x8000,
        /// <summary>Several processes may use the preferences.</summary>
        MultiProcess = 4,
    }

    /// <summary>
    /// Flags of BindService.
    /// </summary>
    [Flags]
    public enum Bind
    {
        /// <summary>No flags.</summary>
        None = 0,
        /// <summary>Create the service if needed.</summary>
        AutoCreate = 1,
    }

    /// <summary>
    /// Flags of RegisterReceiver.
    /// </summary>
    [Flags]
    public enum ReceiverFlags
    {
        /// <summary>Other apps may send to the receiver.</summary>
        Exported = 2,
        /// <summary>Only this app may send to the receiver.</summary>
        NotExported = 4,
    }

    /// <summary>
    /// Interface to the global information about an application environment.
    /// </summary>
    public abstract partial class Context : Java.Lang.Object
    {
        /// <summary>The activity manager service.</summary>
        public const string ActivityService = "activity";
        /// <summary>The alarm manager service.</summary>
        public const string AlarmService = "alarm";
        /// <summary>The clipboard service.</summary>
        public const string ClipboardService = "clipboard";
        /// <summary>The connectivity manager service.</summary>
        public const string ConnectivityService = "connectivity";
        /// <summary>The download manager service.</summary>
        public const string DownloadService = "download";
        /// <summary>The input method manager service.</summary>
        public const string InputMethodService = "input_method";
        /// <summary>The layout inflater service.</summary>
        public const string LayoutInflaterService = "layout_inflater";
        /// <summary>The location manager service.</summary>
        public const string LocationService = "location";
        /// <summary>The notification manager service.</summary>
        public const string NotificationService = "notification";
        /// <summary>The power manager service.</summary>
        public const string PowerService = "power";
        /// <summary>The sensor manager service.</summary>
        public const string SensorService = "sensor";
        /// <summary>The telephony manager service.</summary>
        public const string TelephonyService = "phone";
        /// <summary>The Wi-Fi manager service.</summary>
        public const string WifiService = "wifi";
        /// <summary>The window manager service.</summary>
        public const string WindowService = "window";

        /// <summary>Creates a context.</summary>
        protected Context()
        {
        }

        /// <summary>Creates a context for a Java reference.</summary>
        protected Context(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The context of the whole application.</summary>
        public virtual Context ApplicationContext => (Context)ApplicationHost.Application ?? this;

        /// <summary>The name of the app's package.</summary>
        public virtual string PackageName => ApplicationHost.PackageName;

        /// <summary>Information about the application.</summary>
        public virtual Android.Content.PM.ApplicationInfo ApplicationInfo => Android.Content.PM.ApplicationInfo.Current;

        /// <summary>The package manager.</summary>
        public virtual Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;

        /// <summary>The content resolver.</summary>
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        /// <summary>The looper of the main thread.</summary>
        public virtual Looper MainLooper => Looper.MainLooper;

        /// <summary>A system service by name, or null.</summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return ApplicationHost.GetSystemService(this, name);
        }

        /// <summary>The preferences file <paramref name="name"/>, kept in the device's data folder.</summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return SharedPreferences.Get(name);
        }

        /// <summary>Starts the activity an intent names.</summary>
        public virtual void StartActivity(Intent intent)
        {
            ApplicationHost.StartActivity(this, intent, -1, null);
        }

        /// <summary>Starts the activity an intent names.</summary>
        public virtual void StartActivity(Intent intent, Bundle options)
        {
            ApplicationHost.StartActivity(this, intent, -1, options);
        }

        /// <summary>Starts an activity of the app.</summary>
        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        /// <summary>Starts (or sends a new command to) the service an intent names.</summary>
        public virtual ComponentName StartService(Intent service)
        {
            return ApplicationHost.StartService(this, service);
        }

        /// <summary>Starts a service that will show a notification.</summary>
        public virtual ComponentName StartForegroundService(Intent service)
        {
            return ApplicationHost.StartService(this, service);
        }

        /// <summary>Stops the service an intent names.</summary>
        public virtual bool StopService(Intent name)
        {
            return ApplicationHost.StopService(name);
        }

        /// <summary>Binds to the service an intent names.</summary>
        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            return ApplicationHost.BindService(this, service, conn);
        }

        /// <summary>Unbinds from a service.</summary>
        public virtual void UnbindService(IServiceConnection conn)
        {
            ApplicationHost.UnbindService(conn);
        }

        /// <summary>Sends a broadcast to the receivers whose filter matches.</summary>
        public virtual void SendBroadcast(Intent intent)
        {
            ApplicationHost.SendBroadcast(this, intent);
        }

        /// <summary>Registers a receiver for the broadcasts that match <paramref name="filter"/>.</summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            return ApplicationHost.RegisterReceiver(this, receiver, filter);
        }

        /// <summary>Registers a receiver for the broadcasts that match <paramref name="filter"/>.</summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags)
        {
            return ApplicationHost.RegisterReceiver(this, receiver, filter);
        }

        /// <summary>Unregisters a receiver.</summary>
        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            ApplicationHost.UnregisterReceiver(this, receiver);
        }

        /// <summary>Whether the app holds a permission (the device grants every permission).</summary>
        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission)
        {
            return Android.Content.PM.Permission.Granted;
        }

    }
}
