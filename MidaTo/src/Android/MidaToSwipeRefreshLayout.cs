/*
 * Adds a callback that gets the final say on whether the refresh layout takes over a touch
 * gesture, so its owner can limit pull-to-refresh to states it chooses.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using AndroidX.SwipeRefreshLayout.Widget;

namespace MidaTo.Android
{
    public class MidaToSwipeRefreshLayout : SwipeRefreshLayout
    {
        public InterceptDelegate InterceptCallback { get; set; }

        public MidaToSwipeRefreshLayout(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToSwipeRefreshLayout(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected void Initialize()
        {

        }

        /// <summary>
        /// Intercepts only when the base layout would and the callback returns true; with no
        /// callback set it never intercepts.
        /// </summary>
        public override bool OnInterceptTouchEvent(global::Android.Views.MotionEvent ev)
        {
            var baseInterrupt = base.OnInterceptTouchEvent(ev);
            var interruptMethod = InterceptCallback;
            return interruptMethod != null && baseInterrupt ? interruptMethod() : false;
        }
    }
}
