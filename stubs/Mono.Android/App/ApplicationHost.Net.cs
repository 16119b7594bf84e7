// Stand-in for the Android platform: the device's network services.
using System;
using Android.Content;

namespace Android.App
{
    public static partial class ApplicationHost
    {
        /// <summary>
        /// Each name yields one shared, lazily created manager.
        /// </summary>
        static partial void RegisterNetServices()
        {
            SystemServices[Context.ConnectivityService] = c => Shared(Context.ConnectivityService, () => new Android.Net.ConnectivityManager());
            SystemServices[Context.WifiService] = c => Shared(Context.WifiService, () => new Android.Net.Wifi.WifiManager());
        }
    }
}
