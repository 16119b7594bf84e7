/*
 * A frame layout that is always as tall as it is wide: OnMeasure replaces the measured height with
 * the measured width after the normal pass. Children are still measured against the original
 * height spec, so they may not fill the square.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Widget;
using global::Android.Runtime;


namespace MidaTo.Android
{
    public class MidaToSquaredFrameLayout : FrameLayout
    {
        public MidaToSquaredFrameLayout(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToSquaredFrameLayout(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToSquaredFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToSquaredFrameLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected void Initialize()
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // For example, a measured size of 320x200 becomes 320x320.
            SetMeasuredDimension(MeasuredWidth, MeasuredWidth);
        }
    }
}
