// Stand-in for the Android platform (Xamarin.Android binding): android.util.TypedValue and its
// complex unit constants (ComplexUnitType).
using System;
using Android.Runtime;

namespace Android.Util
{
    /// <summary>
    /// The unit of a dimension.
    /// </summary>
    public enum ComplexUnitType
    {
        /// <summary>Pixels.</summary>
        Px = 0,
        /// <summary>Density-independent pixels.</summary>
        Dip = 1,
        /// <summary>Scaled pixels.</summary>
        Sp = 2,
        /// <summary>Points.</summary>
        Pt = 3,
        /// <summary>Inches.</summary>
        In = 4,
        /// <summary>Millimetres.</summary>
        Mm = 5,
    }

    /// <summary>
    /// A typed resource value.
    /// </summary>
    [Register("android/util/TypedValue", DoNotGenerateAcw = true)]
    public partial class TypedValue : Java.Lang.Object
    {
        /// <summary>
        /// <paramref name="value"/> in <paramref name="unit"/> converted to pixels with <paramref name="metrics"/>.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Px:
                    return value;
                case ComplexUnitType.Dip:
                    return value * metrics.Density;
                case ComplexUnitType.Sp:
                    return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt:
                    return value * metrics.Xdpi * (1.0f / 72);
                case ComplexUnitType.In:
                    return value * metrics.Xdpi;
                case ComplexUnitType.Mm:
                    return value * metrics.Xdpi * (1.0f / 25.4f);
            }
            return 0;
        }
    }

    /// <summary>
    /// The size and density of the display.
    /// </summary>
    [Register("android/util/DisplayMetrics", DoNotGenerateAcw = true)]
    public partial class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Metrics of a medium-density (160 dpi) display of 1080 x 1920 pixels, until the device sets them.
        /// </summary>
        public DisplayMetrics()
        {
            WidthPixels = 1080;
            HeightPixels = 1920;
            Density = 1f;
            ScaledDensity = 1f;
            DensityDpi = DisplayMetricsDensity.Medium;
            Xdpi = 160f;
            Ydpi = 160f;
        }

        /// <summary>The logical density (1 at 160 dpi).</summary>
        public float Density { get; set; }

        /// <summary>The density in dots per inch.</summary>
        public DisplayMetricsDensity DensityDpi { get; set; }

        /// <summary>The height in pixels.</summary>
        public int HeightPixels { get; set; }

        /// <summary>The scale of font sizes.</summary>
        public float ScaledDensity { get; set; }

        /// <summary>The width in pixels.</summary>
        public int WidthPixels { get; set; }

        /// <summary>The horizontal pixels per inch.</summary>
        public float Xdpi { get; set; }

        /// <summary>The vertical pixels per inch.</summary>
        public float Ydpi { get; set; }
    }

    /// <summary>
    /// Display densities in dots per inch.
    /// </summary>
    public enum DisplayMetricsDensity
    {
        /// <summary>120 dpi.</summary>
        Low = 120,
        /// <summary>160 dpi.</summary>
        Medium = 160,
        /// <summary>160 dpi.</summary>
        Default = 160,
        /// <summary>213 dpi.</summary>
        Tv = 213,
        /// <summary>240 dpi.</summary>
        High = 240,
        /// <summary>320 dpi.</summary>
        Xhigh = 320,
        /// <summary>480 dpi.</summary>
        Xxhigh = 480,
        /// <summary>640 dpi.</summary>
        Xxxhigh = 640,
    }
}
