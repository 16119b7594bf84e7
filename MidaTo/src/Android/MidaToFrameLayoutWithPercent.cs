/*
 * Sizes a FrameLayout as a percentage of the whole display rather than of its parent. Percentages
 * come from the MidaToSizeInPercents styleable attributes when the view is inflated from XML, or
 * from the WidthPercent and HeightPercent properties. OnMeasure replaces the incoming measure
 * specs with exact pixel sizes before it hands them to FrameLayout.
 */
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;
using System;
using global::Android.Views;

namespace MidaTo.Android
{
    public class MidaToFrameLayoutWithPercent : FrameLayout
    {
        /// <summary>
        /// The constructors without attributes leave these at 0, which makes OnMeasure force a zero
        /// size. Layouts parsed from XML get -1 when the attribute is absent, which keeps the
        /// parent's spec.
        /// </summary>
        private int widthPercent = 0;
        private int heightPercent = 0;

        public int WidthPercent
        {
            get { return widthPercent; }
            set { widthPercent = value; }
        }

        public int HeightPercent
        {
            get { return heightPercent; }
            set { heightPercent = value; }
        }

        public MidaToFrameLayoutWithPercent(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToFrameLayoutWithPercent(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFrameLayoutWithPercent(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToFrameLayoutWithPercent(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Any value of 0 or more overrides the spec. Example: a 1080 px display width and 33
            // percent give 10.8 * 33 = 356.4, rounded up to 357 px and measured as Exactly.
            if (this.widthPercent > -1)
            {
                widthMeasureSpec = MeasureSpec.MakeMeasureSpec((int)Math.Ceiling(this.Resources.DisplayMetrics.WidthPixels / 100f * this.widthPercent), MeasureSpecMode.Exactly);
            }
            if (this.heightPercent > -1)
            {
                heightMeasureSpec = MeasureSpec.MakeMeasureSpec((int)Math.Ceiling(this.Resources.DisplayMetrics.HeightPixels / 100f * this.heightPercent), MeasureSpecMode.Exactly);
            }
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            using (var a = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToSizeInPercents))
            {
                this.widthPercent = a.GetInt(Resource.Styleable.MidaToSizeInPercents_wid, -1);
                this.heightPercent = a.GetInt(Resource.Styleable.MidaToSizeInPercents_hei, -1);
                a.Recycle();
            }
        }
    }
}
