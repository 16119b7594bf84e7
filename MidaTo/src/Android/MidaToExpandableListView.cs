/*
 * Expandable list that can be sized as a percentage of the whole display and that reports
 * overscroll to C# subscribers. The percents come from the MidaToSizeInPercents layout attributes
 * or from the properties. OnMeasure turns any value of 0 or more into an exact size before the
 * base measure runs.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToExpandableListView : ExpandableListView
    {
        /// <summary>
        /// The handler's parameters mirror those of OnOverScrolled, with the list passed as sender.
        /// </summary>
        public delegate void OverScrollHandler(object sender, int scrollX, int scrollY, bool clampedX, bool clampedY);
        public event OverScrollHandler OverScrolled;

        private int widthPercent = -1;
        private int heightPercent = -1;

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

        public MidaToExpandableListView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToExpandableListView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) 
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToExpandableListView(Context context, IAttributeSet attrs) 
            : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToExpandableListView(Context context, IAttributeSet attrs, int defStyle) 
            : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // -1 means "not set"; views built in code start at -1 and measure normally until
            // the percent is set.
            if (widthPercent > -1)
            {
                // The percent is of the display, not of the parent: 1080 pixels at 33 percent
                // gives 356.4, rounded up to exactly 357. A value of 0 gives an exact size of 0,
                // and values above 100 are not capped.
                int actualWidth = (int)Math.Ceiling(Resources.DisplayMetrics.WidthPixels / 100f * widthPercent);
                widthMeasureSpec = MeasureSpec.MakeMeasureSpec(actualWidth, MeasureSpecMode.Exactly);
            }

            if (heightPercent > -1)
            {
                int actualHeight = (int)Math.Ceiling(Resources.DisplayMetrics.HeightPixels / 100f * heightPercent);
                heightMeasureSpec = MeasureSpec.MakeMeasureSpec(actualHeight, MeasureSpecMode.Exactly);
            }

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
            // A missing attribute keeps -1, so the view measures normally. Recycle hands the typed
            // array back for reuse once both values are read.
            using (var a = Context.ObtainStyledAttributes(
                attrs, Resource.Styleable.MidaToSizeInPercents))
            {
                widthPercent = a.GetInt(
                    Resource.Styleable.MidaToSizeInPercents_WidthPercent, -1);

                heightPercent = a.GetInt(
                    Resource.Styleable.MidaToSizeInPercents_HeightPercent, -1);

                a.Recycle();
            }
        }

        /// <summary>
        /// The base handling runs first. The event is then raised with the same arguments, but only
        /// when something has subscribed.
        /// </summary>
        protected override void OnOverScrolled(int scrollX, int scrollY, bool clampedX, bool clampedY)
        {             
            base.OnOverScrolled(scrollX, scrollY, clampedX, clampedY);

            if (OverScrolled != null)
            {
                OverScrolled(this, scrollX, scrollY, clampedX, clampedY);
            }
        }
    }
}
