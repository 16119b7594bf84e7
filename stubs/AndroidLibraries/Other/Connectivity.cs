// Stand-in for Xam.Plugin.Connectivity (Plugin.Connectivity and Plugin.Connectivity.Abstractions).
// As the plugin does on Android, it reads the network state from the platform's ConnectivityManager
// and listens for its CONNECTIVITY_ACTION broadcast, raising ConnectivityChanged whenever the device
// reports a change; so switching the device's network runs the app's offline paths.
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// The arguments of ConnectivityChanged.
    /// </summary>
    public partial class ConnectivityChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Whether the device is connected now.
        /// </summary>
        public bool IsConnected { get; set; }
    }

    /// <summary>
    /// The handler of ConnectivityChanged.
    /// </summary>
    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    /// <summary>
    /// The network state of the device.
    /// </summary>
    public partial interface IConnectivity : IDisposable
    {
        /// <summary>
        /// Whether the device has a network connection.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Raised when the connection comes or goes.
        /// </summary>
        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    /// <summary>
    /// The connectivity plugin of the current platform.
    /// </summary>
    public static partial class CrossConnectivity
    {
        private static readonly Lazy<IConnectivity> Implementation = new Lazy<IConnectivity>(() => new ConnectivityImplementation());

        /// <summary>
        /// The plugin.
        /// </summary>
        public static IConnectivity Current
        {
            get { return Implementation.Value; }
        }
    }

    /// <summary>
    /// The Android implementation: the state from ConnectivityManager, the changes from its
    /// broadcast.
    /// </summary>
    internal sealed class ConnectivityImplementation : IConnectivity
    {
        private ConnectivityChangeReceiver receiver;
        private ConnectivityChangedEventHandler connectivityChanged;

        public bool IsConnected
        {
            get
            {
                var manager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                var info = manager.ActiveNetworkInfo;
                return info != null && info.IsConnected;
            }
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged
        {
            add
            {
                if (receiver == null)
                {
                    receiver = new ConnectivityChangeReceiver(this);
                    Application.Context.RegisterReceiver(receiver, new IntentFilter(ConnectivityManager.ConnectivityAction));
                }

                connectivityChanged += value;
            }

            remove
            {
                connectivityChanged -= value;
            }
        }

        internal void OnChanged()
        {
            connectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = IsConnected });
        }

        public void Dispose()
        {
            if (receiver != null)
            {
                Application.Context.UnregisterReceiver(receiver);
                receiver = null;
            }
        }

        /// <summary>
        /// Receives the platform's connectivity broadcast.
        /// </summary>
        private sealed class ConnectivityChangeReceiver : BroadcastReceiver
        {
            private readonly ConnectivityImplementation owner;

            public ConnectivityChangeReceiver(ConnectivityImplementation owner)
            {
                this.owner = owner;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                owner.OnChanged();
            }
        }
    }
}
