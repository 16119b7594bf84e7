/*
 * Measures the physical display and keeps the results in static properties for the rest of the
 * app. Initialize must run before any property is read, because until then every value is zero and
 * IsTablet is false. SetRealDeviceSize reads the full panel size, the status bar height and the
 * density values. It then corrects the reported dpi when it is far below the density-derived dpi,
 * and turns pixels and dpi into a diagonal in inches, which Initialize compares with 7.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;

namespace MidaTo.Android
{
    /// <summary>
    /// Manager for retrieving real device dimensions
    /// http://stackoverflow.com/questions/2193457/can-i-get-the-device-display-size/2193542#2193542 (http://stackoverflow.com/a/2193542)
    /// </summary>
    public static class DeviceManager
    {
        public static int WidthPixelsReal { get; private set; }

        public static int HeightPixelsReal { get; private set; }

        public static int StatusBarHeight { get; private set; }

        public static float XDpi { get; private set; }

        public static float YDpi { get; private set; }

        public static DisplayMetricsDensity DensityDpi { get; private set; }

        public static float Density { get; private set; }

        public static float ScaledDensity { get; private set; }

        public static float SugestedDpi { get; private set; }

        public static double ScreenInches { get; private set; }

        public static bool IsTablet { get; private set; }

        public static void Initialize(Context context)
        {
            // SetRealDeviceSize fills ScreenInches, so it has to run first; in the other order the
            // check would read the default 0 and no device would count as a tablet.
            SetRealDeviceSize(context);
            IsTablet = ScreenInches >= 7.0;
        }

        private static void SetRealDeviceSize(Context context)
        {
            var display = context.GetSystemService("window").JavaCast<global::Android.Views.IWindowManager>().DefaultDisplay;
            DisplayMetrics metrics = new DisplayMetrics();
            display.GetMetrics(metrics);
            StatusBarHeight = 0;

            try
            {
                int resourceIdStatusBarHeight = context.Resources.GetIdentifier("status_bar_height", "dimen", "android");
                if (resourceIdStatusBarHeight > 0)
                {
                    StatusBarHeight = context.Resources.GetDimensionPixelSize(resourceIdStatusBarHeight);
                }
            }
            catch (Exception)
            {
            }   

            // GetRealSize gives the whole panel including system bars. If it throws, the metrics
            // size is used instead, and the status bar height is added to its height as an
            // approximation.
            try
            {
                global::Android.Graphics.Point realSize = new global::Android.Graphics.Point();
                display.GetRealSize(realSize);
                WidthPixelsReal = realSize.X;
                HeightPixelsReal = realSize.Y;
            }
            catch (Exception)
            {
                WidthPixelsReal = metrics.WidthPixels;                                                
                HeightPixelsReal = metrics.HeightPixels;
                HeightPixelsReal += StatusBarHeight;
            }

            XDpi = metrics.Xdpi;
            YDpi = metrics.Ydpi;
            DensityDpi = metrics.DensityDpi;            
            ScaledDensity = metrics.ScaledDensity;
            Density = metrics.Density;

            // Density in dpi as derived from Density, which does not depend on the user's font
            // scale. Example: 2.0 gives 320.
            SugestedDpi = Density * 160f;

            float fixedXdpi = metrics.Xdpi;
            float fixedYdpi = metrics.Ydpi;

            // When the density-derived dpi exceeds the reported X dpi by more than 80, both axes
            // move halfway toward it. Example: Density 2.0 gives 320, and Xdpi 200 differs by 120,
            // so fixedXdpi becomes 260. Ydpi moves by its own half difference, though only X is
            // tested.
            if (SugestedDpi - XDpi > 80f)
            {
                float fixedXdpiDiff = (SugestedDpi - XDpi) / 2f; // Half from the non scaling distortion
                float fixedYdpiDiff = (SugestedDpi - YDpi) / 2f; // Half from the non scaling distortion

                fixedXdpi = XDpi + fixedXdpiDiff;
                fixedYdpi = YDpi + fixedYdpiDiff;
            }

            // Diagonal by Pythagoras: 1080 x 1920 pixels at 400 dpi gives 2.7 and 4.8 inches, and
            // sqrt(7.29 + 23.04) is about 5.5, so this is not a tablet.
            double x = Math.Pow(WidthPixelsReal / fixedXdpi, 2);          
            double y = Math.Pow(HeightPixelsReal / fixedYdpi, 2);                                 
            ScreenInches = Math.Sqrt(x + y);
        }
    }
}
