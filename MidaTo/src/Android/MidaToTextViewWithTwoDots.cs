/*
 * A text view that appends a colon to any text set through this SetText overload.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToTextViewWithTwoDots : MidaToTextView
    {
        public MidaToTextViewWithTwoDots(Context context) : base(context)
        {
        }

        public MidaToTextViewWithTwoDots(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MidaToTextViewWithTwoDots(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MidaToTextViewWithTwoDots(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public override void SetText(Java.Lang.ICharSequence text, TextView.BufferType type)
        {
            // Concatenation turns the text into a plain string, so any styling spans are lost;
            // null text yields just ":".
            base.SetText(text + ":", type);
        }
    }
}
