// Stand-in for the Android platform (Xamarin.Android binding): android.content.res.Configuration.
using System;

namespace Android.Content.Res
{
    /// <summary>
    /// The device configuration that the resources are read for.
    /// </summary>
    public partial class Configuration : Java.Lang.Object
    {
        /// <summary>
        /// Creates a portrait phone configuration.
        /// </summary>
        public Configuration()
        {
            Orientation = Orientation.Portrait;
            ScreenWidthDp = 360;
            ScreenHeightDp = 640;
            SmallestScreenWidthDp = 360;
            FontScale = 1f;
        }

        /// <summary>
        /// The orientation of the screen.
        /// </summary>
        public Orientation Orientation { get; set; }

        /// <summary>
        /// The width of the screen in dp.
        /// </summary>
        public int ScreenWidthDp { get; set; }

        /// <summary>
        /// The height of the screen in dp.
        /// </summary>
        public int ScreenHeightDp { get; set; }

        /// <summary>
        /// The smallest width of the screen in dp.
        /// </summary>
        public int SmallestScreenWidthDp { get; set; }

        /// <summary>
        /// The locale of the device.
        /// </summary>
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;

        /// <summary>
        /// The scale of fonts chosen by the user.
        /// </summary>
        public float FontScale { get; set; }
    }

    /// <summary>
    /// Screen orientations of a configuration.
    /// </summary>
    public enum Orientation
    {
        /// <summary>Not known.</summary>
        Undefined = 0,
        /// <summary>Taller than wide.</summary>
        Portrait = 1,
        /// <summary>Wider than tall.</summary>
        Landscape = 2,
        /// <summary>Square.</summary>
        Square = 3,
    }
}
