// Stand-in for the Android platform (Xamarin.Android binding): Android.OS.Build, Build.VERSION and
// BuildVersionCodes. The device reports itself as an Android 13 (API 33) stand-in.
using System;

namespace Android.OS
{
    /// <summary>
    /// The Android API levels.
    /// </summary>
    public enum BuildVersionCodes
    {
        /// <summary>Android 1.0.</summary>
        Base = 1,
        /// <summary>Android 4.1.</summary>
        JellyBean = 16,
        /// <summary>Android 4.2.</summary>
        JellyBeanMr1 = 17,
        /// <summary>Android 4.3.</summary>
        JellyBeanMr2 = 18,
        /// <summary>Android 4.4.</summary>
        Kitkat = 19,
        /// <summary>Android 4.4W.</summary>
        KitkatWatch = 20,
        /// <summary>Android 5.0.</summary>
        Lollipop = 21,
        /// <summary>Android 5.1.</summary>
        LollipopMr1 = 22,
        /// <summary>Android 6.0.</summary>
        M = 23,
        /// <summary>Android 7.0.</summary>
        N = 24,
        /// <summary>Android 7.1.</summary>
        NMr1 = 25,
        /// <summary>Android 8.0.</summary>
        O = 26,
        /// <summary>Android 8.1.</summary>
        OMr1 = 27,
        /// <summary>Android 9.</summary>
        P = 28,
        /// <summary>Android 10.</summary>
        Q = 29,
        /// <summary>Android 11.</summary>
        R = 30,
        /// <summary>Android 12.</summary>
        S = 31,
        /// <summary>Android 12L.</summary>
        SV2 = 32,
        /// <summary>Android 13.</summary>
        Tiramisu = 33,
    }

    /// <summary>
    /// Information about the device.
    /// </summary>
    public partial class Build : Java.Lang.Object
    {
        /// <summary>
        /// The version of the system.
        /// </summary>
        public partial class VERSION : Java.Lang.Object
        {
            /// <summary>The API level.</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;

            /// <summary>The user-visible version.</summary>
            public static string Release { get; set; } = "13";
        }

        /// <summary>The maker of the device.</summary>
        public static string Manufacturer { get; set; } = "Stand-in";

        /// <summary>The model of the device.</summary>
        public static string Model { get; set; } = "Device stand-in";

        /// <summary>The name of the device.</summary>
        public static string Device { get; set; } = "standin";

    }
}
