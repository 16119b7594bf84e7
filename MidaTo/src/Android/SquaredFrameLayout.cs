/*
 * Frame layout that measures itself as a square whose side is the smaller of the two offered
 * sizes. Both dimensions get the same measure spec, so children are laid out inside that square.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using Vector.XamarinForms.DroidCore;

namespace MidaTo.Android
{
    public class SquaredFrameLayout : FrameLayout
    {
        public SquaredFrameLayout(Context context) : base(context)
        {
            Initialize();
        }

        public SquaredFrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public SquaredFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SquaredFrameLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected void Initialize()
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var widthMode = MeasureSpec.GetMode(widthMeasureSpec);
            var widthSize = MeasureSpec.GetSize(widthMeasureSpec);
            var heightMode = MeasureSpec.GetMode(heightMeasureSpec);
            var heightSize = MeasureSpec.GetSize(heightMeasureSpec);

            var size = widthSize;
            var mode = widthMode;

            // Width larger: the height size and its mode are used, so 400 by 300 gives 300 with
            // the height's mode. Otherwise the width is the smaller side and is forced to Exactly,
            // so 300 by 500 gives 300 Exactly.
            if (widthSize > heightSize)
            {
                size = heightSize;
                mode = heightMode;
            }
            else
            {
                size = Math.Min(widthSize, heightSize);
                mode = MeasureSpecMode.Exactly;
            }

            var finalMeasureMode = MeasureSpec.MakeMeasureSpec(size, mode);
            base.OnMeasure(finalMeasureMode, finalMeasureMode);
        }
    }
}
