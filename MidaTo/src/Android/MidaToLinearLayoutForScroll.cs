/*
 * A LinearLayout that copies WidthOnScreen from its parent when the parent implements
 * IWidthOnScreen, so views below it can read the visible width of an enclosing scroll view; its
 * own measurement is left unchanged.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToLinearLayoutForScroll : LinearLayout, IWidthOnScreen
    {
        public int WidthOnScreen { get; set; }

        public MidaToLinearLayoutForScroll(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToLinearLayoutForScroll(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToLinearLayoutForScroll(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToLinearLayoutForScroll(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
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
            // Parents measure before their children, so a parent that sets WidthOnScreen ahead of
            // its base measure, like the horizontal scroll view, has it current here. Any other
            // parent leaves the value as it was.
            if (Parent != null)
            {
                if(Parent is IWidthOnScreen parent)
                {
                    WidthOnScreen = parent.WidthOnScreen;
                }
            }

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }
}
