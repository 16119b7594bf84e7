/*
 * A RelativeLayout that takes WidthOnScreen from an IWidthOnScreen parent and measures itself at
 * exactly that width, whatever width the parent offered.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
	public class MidaToRelativeLayoutWidthOnScreen : RelativeLayout, IWidthOnScreen
	{
        public int WidthOnScreen { get; set; }

		public MidaToRelativeLayoutWidthOnScreen(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToRelativeLayoutWidthOnScreen(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToRelativeLayoutWidthOnScreen(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToRelativeLayoutWidthOnScreen(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
            
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {

        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (Parent != null)
            {
                if (Parent is IWidthOnScreen parent)
                {
                    WidthOnScreen = parent.WidthOnScreen;
                    // Replaces the incoming spec: a parent reporting 360 yields EXACTLY 360, and a
                    // parent not yet measured reports 0, giving an exact width of 0. Without an
                    // IWidthOnScreen parent the original spec is used unchanged.
                    widthMeasureSpec = MeasureSpec.MakeMeasureSpec(WidthOnScreen, MeasureSpecMode.Exactly);
                }
            }
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
	}
}
