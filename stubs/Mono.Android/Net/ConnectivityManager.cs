// Stand-in for the Android platform (Xamarin.Android binding): Android.Net.ConnectivityManager, NetworkInfo and
// Proxy. The device is online (the host runs the app against a server on the loopback address) unless the host
// sets it offline, which also sends the CONNECTIVITY_CHANGE broadcast.
using System;
using Android.Content;

namespace Android.Net
{
    /// <summary>
    /// The kinds of networks.
    /// </summary>
    public enum ConnectivityType
    {
        /// <summary>Mobile data.</summary>
        Mobile = 0,
        /// <summary>Wi-Fi.</summary>
        Wifi = 1,
        /// <summary>Ethernet.</summary>
        Ethernet = 9,
    }

    /// <summary>
    /// The state of a network.
    /// </summary>
    public partial class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(bool connected)
        {
            IsConnected = connected;
        }

        /// <summary>Whether the network is connected.</summary>
        public bool IsConnected { get; }

        /// <summary>Whether the network is available.</summary>
        public bool IsAvailable => IsConnected;

        /// <summary>The kind of network (Wi-Fi).</summary>
        public ConnectivityType Type => ConnectivityType.Wifi;

    }

    /// <summary>
    /// Tells whether the device is online.
    /// </summary>
    public partial class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>The broadcast sent when the connectivity changes.</summary>
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

        private static volatile bool online = true;

        internal ConnectivityManager()
        {
        }

        /// <summary>
        /// Sets the device online or offline; a change sends the CONNECTIVITY_CHANGE broadcast.
        /// </summary>
        public static void SetOnline(bool value)
        {
            if (online == value)
            {
                return;
            }
            online = value;
            var context = Android.App.Application.Context;
            context?.SendBroadcast(new Intent(ConnectivityAction));
        }

        /// <summary>The active network, or null when offline.</summary>
        public NetworkInfo ActiveNetworkInfo => online ? new NetworkInfo(true) : null;
    }

    /// <summary>
    /// The device's HTTP proxy (none).
    /// </summary>
    public sealed partial class Proxy : Java.Lang.Object
    {
        private Proxy()
        {
        }

        /// <summary>The default proxy host (none).</summary>
        public static string DefaultHost => null;

        /// <summary>The default proxy port (none).</summary>
        public static int DefaultPort => -1;

        /// <summary>The proxy host for a context (none).</summary>
        public static string GetHost(Context ctx)
        {
            return null;
        }

        /// <summary>The proxy port for a context (none).</summary>
        public static int GetPort(Context ctx)
        {
            return -1;
        }
    }
}
