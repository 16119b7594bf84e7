/*
 * Lets the user drag a view by rewriting its margin layout parameters. The view listens to its own
 * touches: Down stores the finger's offset from the current margins, and each Move sets the
 * margins so that offset is kept. After every event the optional _root view is invalidated to
 * redraw.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using static global::Android.Views.View;

namespace MidaTo.Android
{
	public class MidaToTouchMovableView : RelativeLayout, IOnTouchListener
    {
        public View _root;
        ViewGroup.MarginLayoutParams lp;
        int _xDelta;
        int _yDelta;

		public MidaToTouchMovableView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToTouchMovableView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToTouchMovableView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public MidaToTouchMovableView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        protected MidaToTouchMovableView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        void Initialize()
        {
            lp = LayoutParameters as ViewGroup.MarginLayoutParams;
            SetOnTouchListener(this);
        }

        public bool OnTouch(View view, MotionEvent e)
        {
            // Raw screen coordinates stay stable while the view itself moves, unlike view-relative
            // ones.
            var X = (int)e.RawX;
            var Y = (int)e.RawY;

            switch (e.Action & MotionEventActions.Mask)
            {
                case MotionEventActions.Down:
                    lp = view.LayoutParameters as ViewGroup.MarginLayoutParams;
                    if (lp != null)
                    {
                        // Example: a finger at (300, 500) with margins (100, 200) stores deltas
                        // (200, 300).
                        _xDelta = X - lp.LeftMargin;
                        _yDelta = Y - lp.TopMargin;
                    }
                    break;
                case MotionEventActions.Move:
                    lp = view.LayoutParameters as ViewGroup.MarginLayoutParams;
                    if (lp != null)
                    {
                        lp.LeftMargin = X - _xDelta;
                        // Continuing the example, moving to (350, 450) gives margins (150, 150),
                        // while moving to y 250 would give -50, so the top is held at 0. Only the
                        // top margin is clamped.
                        lp.TopMargin = (Y - _yDelta) < 0 ? 0 : Y - _yDelta;

                        // Reassigning the parameters makes the view lay out again at the new
                        // margins.
                        view.LayoutParameters = lp;
                    }
                    break;
            }

            if(_root != null){
                _root.Invalidate();
            }
            // Returning true for every event keeps the rest of the gesture coming to this
            // listener.
            return true;
        }
    }
}
