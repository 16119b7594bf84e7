/*
 * A RelativeLayout that never measures taller than a maxHeight read from XML, applied by rewriting
 * the height spec before normal measurement runs.
 */
using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class RelativeLayoutMaxHeight : RelativeLayout
    {
        private int maxHeight;

        public RelativeLayoutMaxHeight(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public RelativeLayoutMaxHeight(Context context) : base(context)
        {

        }

        public RelativeLayoutMaxHeight(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ParseAttributes(attrs);
        }

        public RelativeLayoutMaxHeight(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            ParseAttributes(attrs);
        }

        public RelativeLayoutMaxHeight(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            ParseAttributes(attrs);
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (TypedArray a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.RelativeLayoutMaxHeight))
            {
                // GetDimension returns pixels; the default 0 leaves the cap off, as do the
                // constructors that receive no attributes.
                maxHeight = (int)a.GetDimension(Resource.Styleable.RelativeLayoutMaxHeight_maxHeight, 0);
                a.Recycle();
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Unspecified becomes AtMost maxHeight, AtMost keeps the smaller bound, and Exactly
            // keeps its mode with the smaller size. Example: AtMost 800 with a 300 cap gives
            // AtMost 300; Exactly 200 stays Exactly 200.
            if (maxHeight > 0)
            {
                int height = MeasureSpec.GetSize(heightMeasureSpec);
                MeasureSpecMode specMode = MeasureSpec.GetMode(heightMeasureSpec);

                switch (specMode)
                {
                    case MeasureSpecMode.Unspecified:
                        heightMeasureSpec = MeasureSpec.MakeMeasureSpec(maxHeight, MeasureSpecMode.AtMost);
                        break;
                    case MeasureSpecMode.AtMost:
                        heightMeasureSpec = MeasureSpec.MakeMeasureSpec(Math.Min(height, maxHeight), MeasureSpecMode.AtMost);
                        break;
                    case MeasureSpecMode.Exactly:
                        heightMeasureSpec = MeasureSpec.MakeMeasureSpec(Math.Min(height, maxHeight), MeasureSpecMode.Exactly);
                        break;
                }
            }
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }
}
