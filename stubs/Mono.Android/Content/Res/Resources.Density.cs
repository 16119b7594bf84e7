// Stand-in for the Android platform (Xamarin.Android binding): android.content.res.Resources, the
// screen density that dimension resources are converted with.
using System;

namespace Android.Content.Res
{
    public partial class Resources
    {
        /// <summary>
        /// Pixels per dp of the device's screen. Set by the device host; 2 by default.
        /// </summary>
        public static float Density { get; set; } = 2f;

        /// <summary>
        /// Pixels per sp of the device's screen. Set by the device host; 2 by default.
        /// </summary>
        public static float ScaledDensity { get; set; } = 2f;

        /// <summary>
        /// Width of the device's screen in pixels. Set by the device host.
        /// </summary>
        public static int ScreenWidthPixels { get; set; } = 720;

        /// <summary>
        /// Height of the device's screen in pixels. Set by the device host.
        /// </summary>
        public static int ScreenHeightPixels { get; set; } = 1280;
    }
}
