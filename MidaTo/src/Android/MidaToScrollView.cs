/*
 * Scroll view with percent-of-display sizing that also takes focus away from a MidaTo edit field
 * when the user taps outside it. OnInterceptTouchEvent checks the end of each gesture the scroll
 * view lets through. If the focused view is a MidaToEditText and the release point lies outside
 * both the rectangle kept in its Tag and its own screen bounds, focus is cleared and the soft
 * keyboard hidden. The context must be an Activity, because the current focus is read from it.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToScrollView : ScrollView
    {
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

        public MidaToScrollView(Context context) 
            : base(context)
        {
            Initialize();
        }

        public MidaToScrollView(IntPtr javaReference, JniHandleOwnership transfer) 
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToScrollView(Context context, IAttributeSet attrs) 
            : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToScrollView(Context context, IAttributeSet attrs, int defStyle) 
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
            if (widthPercent > -1)
            {
                // As in the other MidaTo views, 720 pixels at 25 percent gives exactly 180, and
                // fractions round up.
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

        /// <summary>
        /// A missing attribute leaves the percent at -1, so layouts without it measure normally.
        /// Views built in code never run this, so their percents stay -1 until set.
        /// </summary>
        protected void ParseAttributes(IAttributeSet attrs)
        {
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

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // The base result is returned unchanged, so the focus handling never takes the touch
            // from the children. It runs only when the scroll view did not claim the gesture, such
            // as a tap rather than a drag.
            bool handled = base.OnInterceptTouchEvent(ev);

            if (!handled)
            {
                if (ev.Action == MotionEventActions.Up || ev.Action == MotionEventActions.Cancel)
                {
                    // The cast throws InvalidCastException if the view lives in a context that is
                    // not an Activity.
                    var focusable = ((Activity)Context).CurrentFocus;

                    if (focusable != null)
                    {
                        // The Tag rectangle is compared with raw screen coordinates, so it must be
                        // stored in screen pixels. A release inside it or inside the field keeps
                        // focus.
                        if (focusable is MidaToEditText &&
                            !(focusable.Tag is RectF && ((RectF)focusable.Tag).Contains(ev.RawX, ev.RawY)) &&
                            !IsPointInsideView(ev.RawX, ev.RawY, focusable))
                        {
                            focusable.ClearFocus();
                            KeyboardManager.HideSoftKeyboard(focusable.WindowToken);
                        }
                    }
                }
            }

            return handled;
        }

        /// <summary>
        /// Screen coordinates are used to match RawX and RawY, with strict bounds. A view at (100,
        /// 200) sized 300 x 50 accepts x only strictly between 100 and 400, so a tap exactly on an
        /// edge counts as outside.
        /// </summary>
        public bool IsPointInsideView(float x, float y, View view)
        {
            var location = new int[2];
            view.GetLocationOnScreen(location);
            int viewX = location[0];
            int viewY = location[1];

            if (x > viewX && x < (viewX + view.Width) && y > viewY && y < (viewY + view.Height))
            {
                return true;
            }

            return false;
        }
    }
}
