/*
 * Makes a ListView measure tall enough to show all its rows at once, so its height grows with its
 * content instead of scrolling.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.Animations;
using global::Android.Widget;
using Newtonsoft.Json;

namespace MidaTo.Android
{
    public class MidaToNonScrollableListView : ListView
    {
        public MidaToNonScrollableListView(Context context) : base(context)
        {
        }

        public MidaToNonScrollableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MidaToNonScrollableListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public MidaToNonScrollableListView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected MidaToNonScrollableListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // A measure spec packs its mode into the top two bits, so int.MaxValue >> 2 is the
            // largest size that fits. AtMost with that bound lets the list measure every row.
            int expandSpec = MeasureSpec.MakeMeasureSpec(int.MaxValue >> 2, MeasureSpecMode.AtMost);
            base.OnMeasure(widthMeasureSpec, expandSpec);

            ViewGroup.LayoutParams para = LayoutParameters;
            // LayoutParameters must already be non-null here. Its height is overwritten with the
            // full measured height.
            para.Height = MeasuredHeight;
        }
    }
}
