// Stand-in for the Android platform (Xamarin.Android binding): android.view.WindowManager (IWindowManager),
// Display, ViewConfiguration and the system UI flags. The display reports the device metrics that
// Resources.System.DisplayMetrics holds; views added to the window manager are put on the screen.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Adds views to the screen and gives the display.
    /// </summary>
    public partial interface IWindowManager : IViewManager
    {
        /// <summary>The display of the window manager.</summary>
        Display DefaultDisplay { get; }
    }

    /// <summary>
    /// The window manager of the device.
    /// </summary>
    internal sealed partial class DeviceWindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();

        public void AddView(View view, ViewGroup.LayoutParams @params)
        {
            view.SetLayoutParametersQuietly(@params);
            Android.App.ApplicationHost.ShowWindow(view, view);
        }

        public void RemoveView(View view)
        {
            Android.App.ApplicationHost.HideWindow(view);
        }
    }

    /// <summary>
    /// Rotations of the screen.
    /// </summary>
    public enum SurfaceOrientation
    {
        /// <summary>Natural orientation.</summary>
        Rotation0 = 0,
        /// <summary>Turned 90 degrees.</summary>
        Rotation90 = 1,
        /// <summary>Turned 180 degrees.</summary>
        Rotation180 = 2,
        /// <summary>Turned 270 degrees.</summary>
        Rotation270 = 3,
    }

    /// <summary>
    /// The device's screen.
    /// </summary>
    public partial class Display : Java.Lang.Object
    {
        /// <summary>Creates the display of the device.</summary>
        internal Display()
        {
        }

        static DisplayMetrics Metrics => Resources.System.DisplayMetrics;

        /// <summary>The id of the display.</summary>
        public int DisplayId => 0;

        /// <summary>How the screen is turned.</summary>
        public SurfaceOrientation Rotation => Resources.System.Configuration.Orientation == Orientation.Landscape ? SurfaceOrientation.Rotation90 : SurfaceOrientation.Rotation0;

        /// <summary>The width in pixels.</summary>
        public int Width => Metrics.WidthPixels;

        /// <summary>The height in pixels.</summary>
        public int Height => Metrics.HeightPixels;

        /// <summary>Copies the display metrics into <paramref name="outMetrics"/>.</summary>
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            var metrics = Metrics;
            outMetrics.WidthPixels = metrics.WidthPixels;
            outMetrics.HeightPixels = metrics.HeightPixels;
            outMetrics.Density = metrics.Density;
            outMetrics.ScaledDensity = metrics.ScaledDensity;
            outMetrics.DensityDpi = metrics.DensityDpi;
            outMetrics.Xdpi = metrics.Xdpi;
            outMetrics.Ydpi = metrics.Ydpi;
        }

        /// <summary>Copies the real display metrics into <paramref name="outMetrics"/>.</summary>
        public void GetRealMetrics(DisplayMetrics outMetrics)
        {
            GetMetrics(outMetrics);
        }

        /// <summary>The size in pixels.</summary>
        public void GetSize(Point outSize)
        {
            outSize.X = Metrics.WidthPixels;
            outSize.Y = Metrics.HeightPixels;
        }

        /// <summary>The real size in pixels.</summary>
        public void GetRealSize(Point outSize)
        {
            GetSize(outSize);
        }
    }

    /// <summary>
    /// Sizes and times of the user interface.
    /// </summary>
    public partial class ViewConfiguration : Java.Lang.Object
    {
        ViewConfiguration()
        {
        }

        /// <summary>The configuration of a context.</summary>
        public static ViewConfiguration Get(Context context)
        {
            return new ViewConfiguration();
        }

        /// <summary>Whether the device has a menu key.</summary>
        public bool HasPermanentMenuKey => false;

        /// <summary>The distance a touch moves before it scrolls.</summary>
        public int ScaledTouchSlop => (int)(8 * Resources.System.DisplayMetrics.Density);
    }

    /// <summary>
    /// Flags of the system bars.
    /// </summary>
    [Flags]
    public enum SystemUiFlags
    {
        /// <summary>Visible.</summary>
        Visible = 0,
        /// <summary>Full screen.</summary>
        Fullscreen = 4,
        /// <summary>Light navigation bar.</summary>
        LightNavigationBar = 16,
        /// <summary>Stable layout.</summary>
        LayoutStable = 256,
        /// <summary>Immersive.</summary>
        Immersive = 2048,
    }

    /// <summary>
    /// Visibility flags of the status bar (the same numbers as SystemUiFlags).
    /// </summary>
    [Flags]
    public enum StatusBarVisibility
    {
        /// <summary>Visible.</summary>
        Visible = 0,
        /// <summary>Hidden.</summary>
        Hidden = 1,
    }

    public partial class View
    {
        /// <summary>
        /// The system bar flags asked for by the view.
        /// </summary>
        public virtual StatusBarVisibility SystemUiVisibility { get; set; }
    }
}

namespace Android.Views
{
    /// <summary>
    /// The nested types of android.view.WindowManager.
    /// </summary>
    public static partial class WindowManager
    {
        /// <summary>
        /// Layout parameters of a window.
        /// </summary>
        public partial class LayoutParams : WindowManagerLayoutParams
        {
        }
    }
}
