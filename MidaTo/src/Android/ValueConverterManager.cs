using System;

namespace MidaTo.Android
{
    /// <summary>
    /// Converts between density-independent pixels, scaled pixels and screen pixels with the
    /// display's density.
    /// </summary>
    public static class ValueConverterManager
    {
        /// <summary>
        /// Density-independent pixels to screen pixels, rounded.
        /// </summary>
        public static int DpToPx(float dp)
        {
            return (int)Math.Round(dp * global::Android.App.Application.Context.Resources.DisplayMetrics.Density);
        }

        /// <summary>
        /// Screen pixels to density-independent pixels, rounded.
        /// </summary>
        public static int PxToDp(float px)
        {
            return (int)Math.Round(px / global::Android.App.Application.Context.Resources.DisplayMetrics.Density);
        }

        /// <summary>
        /// Scaled pixels (font sizes, which follow the user's font scale) to screen pixels, rounded.
        /// </summary>
        public static int SpToPx(float sp)
        {
            return (int)Math.Round(sp * global::Android.App.Application.Context.Resources.DisplayMetrics.ScaledDensity);
        }
    }
}
