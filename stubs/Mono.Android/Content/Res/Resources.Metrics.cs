// Stand-in for the Android platform (Xamarin.Android binding): android.content.res.Resources, the
// display metrics of the device (a 720 x 1280 phone at 320 dpi unless the device host sets others on
// Resources.System.DisplayMetrics) and the members that convert dimension resources with them.
using System;
using Android.Util;

namespace Android.Content.Res
{
    public partial class Resources
    {
        DisplayMetrics displayMetrics;

        partial void InitializeMetrics(DisplayMetrics metrics)
        {
            displayMetrics = metrics ?? new DisplayMetrics
            {
                WidthPixels = 720,
                HeightPixels = 1280,
                Density = 2f,
                ScaledDensity = 2f,
                DensityDpi = DisplayMetricsDensity.Xhigh,
                Xdpi = 320f,
                Ydpi = 320f,
            };
        }

        /// <summary>
        /// The size and density of the device's display.
        /// </summary>
        public virtual DisplayMetrics DisplayMetrics => displayMetrics;

        /// <summary>
        /// Pixels per dp of the device's display.
        /// </summary>
        internal static float Density => System.displayMetrics.Density;

        /// <summary>
        /// Pixels per sp of the device's display.
        /// </summary>
        internal static float ScaledDensity => System.displayMetrics.ScaledDensity;

        /// <summary>
        /// The dimension resource with the given number, in pixels.
        /// </summary>
        public virtual float GetDimension(int id)
        {
            string value = ResourceTable.GetValue(id, "dimen");
            if (value == null)
            {
                throw new NotFoundException("Dimension resource ID #0x" + id.ToString("x"));
            }
            return ResourceTable.ParseDimension(ResourceTable.Resolve(value), displayMetrics.Density, displayMetrics.ScaledDensity);
        }

        /// <summary>
        /// The dimension resource with the given number, in whole pixels (rounded, at least 1 when not 0).
        /// </summary>
        public virtual int GetDimensionPixelSize(int id)
        {
            float value = GetDimension(id);
            int size = (int)(value + 0.5f);
            if (size == 0 && value != 0)
            {
                return value > 0 ? 1 : -1;
            }
            return size;
        }
    }
}
