// Stand-in for the Android platform (Xamarin.Android binding): android.widget.ScrollView and
// HorizontalScrollView: frame layouts whose content scrolls (the offsets are kept, not drawn).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A frame layout whose one child scrolls vertically.
    /// </summary>
    public partial class ScrollView : FrameLayout
    {
        /// <summary>Creates a scroll view in the given context.</summary>
        public ScrollView(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a scroll view from the attributes of a layout XML element.</summary>
        public ScrollView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            FillViewport = (attrs as LayoutAttributeSet)?.GetBoolean("android:fillViewport", false) ?? false;
        }

        /// <summary>Creates a scroll view from the attributes of a layout XML element with a default style.</summary>
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates a scroll view for a Java reference.</summary>
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Whether the child is stretched to fill the viewport.
        /// </summary>
        public virtual bool FillViewport { get; set; }

        /// <summary>
        /// Scrolls to the top or the bottom.
        /// </summary>
        public virtual bool FullScroll(FocusSearchDirection direction)
        {
            if (direction == FocusSearchDirection.Up)
            {
                ScrollTo(ScrollX, 0);
            }
            else if (direction == FocusSearchDirection.Down)
            {
                var child = GetChildAt(0);
                ScrollTo(ScrollX, child == null ? 0 : Math.Max(0, child.Height - Height));
            }
            return true;
        }

        /// <summary>
        /// Scrolls to the given offsets.
        /// </summary>
        public void SmoothScrollTo(int x, int y)
        {
            ScrollTo(x, y);
        }

        /// <summary>
        /// Whether the view can scroll vertically in the given direction.
        /// </summary>
        public override bool CanScrollVertically(int direction)
        {
            return direction < 0 ? ScrollY > 0 : GetChildAt(0) != null && ScrollY < GetChildAt(0).Height - Height;
        }
    }

    /// <summary>
    /// A frame layout whose one child scrolls horizontally.
    /// </summary>
    public partial class HorizontalScrollView : FrameLayout
    {
        /// <summary>Creates a horizontal scroll view in the given context.</summary>
        public HorizontalScrollView(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a horizontal scroll view from the attributes of a layout XML element.</summary>
        public HorizontalScrollView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Creates a horizontal scroll view from the attributes of a layout XML element with a default style.</summary>
        public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Creates a horizontal scroll view for a Java reference.</summary>
        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Scrolls to the start or the end.
        /// </summary>
        public virtual bool FullScroll(FocusSearchDirection direction)
        {
            if (direction == FocusSearchDirection.Left)
            {
                ScrollTo(0, ScrollY);
            }
            else if (direction == FocusSearchDirection.Right)
            {
                var child = GetChildAt(0);
                ScrollTo(child == null ? 0 : Math.Max(0, child.Width - Width), ScrollY);
            }
            return true;
        }

        /// <summary>
        /// Scrolls to the given offsets.
        /// </summary>
        public void SmoothScrollTo(int x, int y)
        {
            ScrollTo(x, y);
        }

        /// <summary>
        /// Whether the view can scroll horizontally in the given direction.
        /// </summary>
        public override bool CanScrollHorizontally(int direction)
        {
            return direction < 0 ? ScrollX > 0 : GetChildAt(0) != null && ScrollX < GetChildAt(0).Width - Width;
        }
    }
}
