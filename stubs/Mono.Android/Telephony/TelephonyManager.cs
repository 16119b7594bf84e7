// Stand-in for the Android platform (Xamarin.Android binding): Android.Telephony.TelephonyManager. The device has
// no phone.
using System;

namespace Android.Telephony
{
    /// <summary>
    /// Information about the phone (the device has none).
    /// </summary>
    public partial class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager()
        {
        }

    }
}
