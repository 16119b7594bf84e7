// Stand-in for the Android platform (Xamarin.Android binding): Android.Net.Wifi.WifiManager, WifiInfo and
// WifiConfiguration. The device's Wi-Fi is off.
using System;
using System.Collections.Generic;

namespace Android.Net.Wifi
{
    /// <summary>
    /// A saved Wi-Fi network.
    /// </summary>
    public partial class WifiConfiguration : Java.Lang.Object
    {
        /// <summary>Creates a configuration.</summary>
        public WifiConfiguration()
        {
        }

        /// <summary>The network id.</summary>
        public int NetworkId { get; set; } = -1;

    }

    /// <summary>
    /// The current Wi-Fi connection.
    /// </summary>
    public partial class WifiInfo : Java.Lang.Object
    {
        internal WifiInfo()
        {
        }

        /// <summary>The network id (-1: none).</summary>
        public int NetworkId => -1;

        /// <summary>The SSID.</summary>
        public string SSID => "<unknown ssid>";
    }

    /// <summary>
    /// Controls Wi-Fi (off on the device).
    /// </summary>
    public partial class WifiManager : Java.Lang.Object
    {
        internal WifiManager()
        {
        }

        /// <summary>Whether Wi-Fi is on (no).</summary>
        public bool IsWifiEnabled => false;

        /// <summary>The current connection.</summary>
        public WifiInfo ConnectionInfo => new WifiInfo();

        /// <summary>The saved networks (none).</summary>
        public IList<WifiConfiguration> ConfiguredNetworks => new List<WifiConfiguration>();
    }
}
