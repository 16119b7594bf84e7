// Stand-in for the Android platform (Xamarin.Android binding): Android.Views.WindowManagerLayoutParams,
// WindowManagerFlags and WindowFeatures, the settings of a window.
using System;

namespace Android.Views
{
    /// <summary>
    /// Flags of a window.
    /// </summary>
    [Flags]
    public enum WindowManagerFlags
    {
        /// <summary>Dim what is behind.</summary>
        DimBehind = 0x2,
        /// <summary>Not focusable.</summary>
        NotFocusable = 0x8,
        /// <summary>Not touchable.</summary>
        NotTouchable = 0x10,
        /// <summary>Keep the screen on.</summary>
        KeepScreenOn = 0x80,
        /// <summary>Extend past the screen.</summary>
        LayoutNoLimits = 0x200,
        /// <summary>Hide the status bar.</summary>
        Fullscreen = 0x400,
        /// <summary>Secure content.</summary>
        Secure = 0x2000,
        /// <summary>Show over the lock screen.</summary>
        ShowWhenLocked = 0x80000,
        /// <summary>Turn the screen on.</summary>
        TurnScreenOn = 0x200000,
        /// <summary>Translucent status bar.</summary>
        TranslucentStatus = 0x4000000,
        /// <summary>The window draws the system bar backgrounds.</summary>
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000),
    }

    /// <summary>
    /// Features of a window.
    /// </summary>
    [Flags]
    public enum WindowFeatures
    {
        /// <summary>Options panel.</summary>
        OptionsPanel = 0,
        /// <summary>No title.</summary>
        NoTitle = 1,
        /// <summary>Progress.</summary>
        Progress = 2,
        /// <summary>Action bar.</summary>
        ActionBar = 8,
    }

    /// <summary>
    /// The layout parameters of a window.
    /// </summary>
    public partial class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        /// <summary>Creates full-screen parameters.</summary>
        public WindowManagerLayoutParams()
            : base(MatchParent, MatchParent)
        {
        }

        /// <summary>The window flags.</summary>
        public WindowManagerFlags Flags { get; set; }

        /// <summary>How the window and the soft keyboard interact.</summary>
        public SoftInput SoftInputMode { get; set; }

        /// <summary>The gravity of the window.</summary>
        public GravityFlags Gravity { get; set; }

        /// <summary>The window animations style.</summary>
        public int WindowAnimations { get; set; }

        /// <summary>How much the window behind is dimmed.</summary>
        public float DimAmount { get; set; }

        /// <summary>The alpha of the window.</summary>
        public float Alpha { get; set; } = 1f;

        /// <summary>The x offset.</summary>
        public int X { get; set; }

        /// <summary>The y offset.</summary>
        public int Y { get; set; }

        /// <summary>Copies the parameters of <paramref name="o"/>; returns what changed (the stand-in: 0).</summary>
        public int CopyFrom(WindowManagerLayoutParams o)
        {
            Width = o.Width;
            Height = o.Height;
            Flags = o.Flags;
            SoftInputMode = o.SoftInputMode;
            Gravity = o.Gravity;
            WindowAnimations = o.WindowAnimations;
            DimAmount = o.DimAmount;
            Alpha = o.Alpha;
            X = o.X;
            Y = o.Y;
            return 0;
        }
    }
}
