// Stand-in for the Android platform (Xamarin.Android binding): the enums of android.view that
// Xamarin.Android makes from View and Gravity constants (ViewStates, GravityFlags, MeasureSpecMode, ...).
using System;

namespace Android.Views
{
    /// <summary>
    /// Visibility of a view.
    /// </summary>
    public enum ViewStates
    {
        /// <summary>Shown.</summary>
        Visible = 0,
        /// <summary>Hidden but taking space.</summary>
        Invisible = 4,
        /// <summary>Hidden and taking no space.</summary>
        Gone = 8,
    }

    /// <summary>
    /// Modes of a measure spec.
    /// </summary>
    public enum MeasureSpecMode
    {
        /// <summary>The parent sets no bound.</summary>
        Unspecified = 0,
        /// <summary>The parent sets the exact size.</summary>
        Exactly = 0x40000000,
        /// <summary>The parent sets the largest size.</summary>
        AtMost = unchecked((int)0x80000000),
    }

    /// <summary>
    /// Placement of content within its space.
    /// </summary>
    [Flags]
    public enum GravityFlags
    {
        /// <summary>No gravity.</summary>
        None = 0,
        /// <summary>Centered horizontally.</summary>
        CenterHorizontal = 0x01,
        /// <summary>Left.</summary>
        Left = 0x03,
        /// <summary>Right.</summary>
        Right = 0x05,
        /// <summary>Filling horizontally.</summary>
        FillHorizontal = 0x07,
        /// <summary>Mask of the horizontal bits.</summary>
        HorizontalGravityMask = 0x07,
        /// <summary>Centered vertically.</summary>
        CenterVertical = 0x10,
        /// <summary>Top.</summary>
        Top = 0x30,
        /// <summary>Bottom.</summary>
        Bottom = 0x50,
        /// <summary>Centered both ways.</summary>
        Center = 0x11,
        /// <summary>Filling both ways.</summary>
        Fill = 0x77,
        /// <summary>Relative to the layout direction.</summary>
        RelativeLayoutDirection = 0x00800000,
        /// <summary>Start.</summary>
        Start = 0x00800003,
        /// <summary>End.</summary>
        End = 0x00800005,
    }

    /// <summary>
    /// Layer types of a view.
    /// </summary>
    public enum LayerType
    {
        /// <summary>No layer.</summary>
        None = 0,
        /// <summary>A software layer.</summary>
        Software = 1,
        /// <summary>A hardware layer.</summary>
        Hardware = 2,
    }

    /// <summary>
    /// Over-scroll modes of a view.
    /// </summary>
    public enum OverScrollMode
    {
        /// <summary>Never over-scroll.</summary>
        Never = 2,
    }

    /// <summary>
    /// Directions of a focus search.
    /// </summary>
    public enum FocusSearchDirection
    {
        /// <summary>Backward.</summary>
        Backward = 1,
        /// <summary>Forward.</summary>
        Forward = 2,
        /// <summary>Left.</summary>
        Left = 17,
        /// <summary>Up.</summary>
        Up = 33,
        /// <summary>Right.</summary>
        Right = 66,
        /// <summary>Down.</summary>
        Down = 130,
    }

    /// <summary>
    /// Layout directions of a view.
    /// </summary>
    public enum LayoutDirection
    {
        /// <summary>From the locale.</summary>
        Locale = 3,
    }

    /// <summary>
    /// Soft input modes of a window.
    /// </summary>
    [Flags]
    public enum SoftInput
    {
        /// <summary>No state given.</summary>
        StateUnspecified = 0,
        /// <summary>Resize the window for the keyboard.</summary>
        AdjustResize = 0x10,
        /// <summary>Pan the window for the keyboard.</summary>
        AdjustPan = 0x20,
        /// <summary>Do nothing for the keyboard.</summary>
        AdjustNothing = 0x30,
    }
}
