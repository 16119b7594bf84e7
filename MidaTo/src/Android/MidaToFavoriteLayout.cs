/*
 * Builds a frame layout from its own layout resource and can block all touch input when asked.
 * Every constructor runs Initialize, which inflates the layout with this view as root. After that,
 * DispatchTouchEvent checks the DispatchTEvent flag on each touch before any normal dispatch.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    /// <summary>
    /// Frame layout that can swallow all touches meant for itself and its children.
    /// </summary>
    public class MidaToFavoriteLayout : FrameLayout
    {
        /// <summary>
        /// Starts false, so touches are dispatched normally until a caller sets it; a change
        /// applies from the next touch event on.
        /// </summary>
        public bool DispatchTEvent { get; set; }

        protected MidaToFavoriteLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFavoriteLayout(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFavoriteLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToFavoriteLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public MidaToFavoriteLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        private void Initialize()
        {
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.MidaToFavoriteLayout, this);
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // While DispatchTEvent is true every touch is reported as handled and none reaches the
            // children.
            if (DispatchTEvent)
                return true;
            // With the flag off, the frame layout's own dispatch delivers the touch to the
            // children.
            return base.DispatchTouchEvent(e);
        }
    }
}
