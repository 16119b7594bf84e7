// Stand-in for the Android platform: the device's hardware services.
using System;
using Android.Content;

namespace Android.App
{
    public static partial class ApplicationHost
    {
        /// <summary>
        /// Each name yields one shared, lazily created manager.
        /// </summary>
        static partial void RegisterHardwareServices()
        {
            SystemServices[Context.SensorService] = c => Shared(Context.SensorService, () => new Android.Hardware.SensorManager());
            SystemServices[Context.TelephonyService] = c => Shared(Context.TelephonyService, () => new Android.Telephony.TelephonyManager());
        }
    }
}
