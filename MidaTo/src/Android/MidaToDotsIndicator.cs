/*
 * Draws a centered row of indicator dots, one per item, with the selected dot larger and darker.
 * Callers set ItemsCount and then SelectedIndex. OnMeasure records the available size, and OnDraw
 * lays the dots out from that size and the pixel sizes fixed at construction.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;

namespace MidaTo.Android
{
    public class MidaToDotsIndicator : View
    {
        /// <summary>
        /// Spacing and radii are converted from dp once, using the application's display density
        /// rather than the view's own context.
        /// </summary>
        private int dotsInterval = DpToPx(global::Android.App.Application.Context, 8);
        private int dotsRadius = DpToPx(global::Android.App.Application.Context, 5);
        private int dotsSelectedRadius = DpToPx(global::Android.App.Application.Context, 7);

        private int viewWidth;
        private int viewHeight;
        private int itemsCount;
        private int selectedIndex;
        private Paint defaultPaint;
        private Paint selectedPaint;

        public int ItemsCount
        {
            get { return itemsCount; }
            set { itemsCount = value; }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            // Values above the last index are clamped to it, so ItemsCount must be set first.
            // Lower values, including negatives, are kept, and a negative index highlights no dot.
            // This setter redraws, but setting ItemsCount alone does not.
            set { selectedIndex = value > itemsCount - 1 ? itemsCount - 1 : value; Invalidate(); }
        }

        protected MidaToDotsIndicator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToDotsIndicator(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToDotsIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToDotsIndicator(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public MidaToDotsIndicator(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        private void Initialize()
        {
            defaultPaint = new Paint
            {
                Color = Color.Gray
            };

            selectedPaint = new Paint
            {
                Color = Color.DarkGray
            };
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (itemsCount <= 0)
                return;

            // The width reserves room for one selected dot plus itemsCount - 1 normal dots and
            // their gaps. With 3 items, radius 5, selected radius 7 and interval 8 pixels, that is
            // 14 + 20 + 16 = 50, so in a 100-pixel view leftX starts at 25.
            int totalWidth = dotsSelectedRadius * 2 + (itemsCount - 1) * dotsRadius * 2 + (itemsCount - 1) * dotsInterval;
            int leftX = (viewWidth - totalWidth) / 2;
            int cy = viewHeight / 2;

            // leftX becomes each dot's center: 30, 48 and 66 in that example. The step is the same
            // for the selected dot, whose extra radius spreads into the gaps.
            for (int i = 0; i < itemsCount; i++)
            {
                if (i == 0)
                {
                    leftX += dotsRadius;
                }
                else {
                    leftX += dotsRadius * 2 + dotsInterval;
                }

                canvas.DrawCircle(leftX, cy, i == selectedIndex ? dotsSelectedRadius : dotsRadius, i == selectedIndex ? selectedPaint : defaultPaint);
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Only the spec sizes are kept for centering; the base call still settles the measured
            // size.
            viewWidth = MeasureSpec.GetSize(widthMeasureSpec);
            viewHeight = MeasureSpec.GetSize(heightMeasureSpec);

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        public static int DpToPx(Context c, int dp)
        {
            var metrics = c.Resources.DisplayMetrics;
            return (int)((dp * metrics.Density) - 0.5);
        }
    }
}
