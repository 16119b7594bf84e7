/*
 * A Google Maps MapView that can be given an enclosing ScrollView. From finger-down until
 * finger-up or cancel, it stops that ScrollView from intercepting touches, so dragging inside the
 * map pans the map instead of scrolling the page.
 */
using System;

using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Graphics;
using global::Android.Content.Res;
using global::Android.Gms.Maps;

namespace MidaTo.Android
{
    public class MidaToMapView : MapView
    {
        /// <summary>
        /// Optional; when null, touch dispatch is exactly the base MapView's.
        /// </summary>
        public ScrollView ScrollView { get; set; }
        public MidaToMapView(Context context) : base(context)
        {
             
        }

        public MidaToMapView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            
        }

        public MidaToMapView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            
        }

        public MidaToMapView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            
        }

        /// <summary>
        /// Down blocks interception by the ScrollView and Up or Cancel releases it, so the
        /// ScrollView only takes gestures that start outside the map.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (ScrollView != null)
            {
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        ScrollView.RequestDisallowInterceptTouchEvent(true);
                        break;
                    case MotionEventActions.Up:
                    case MotionEventActions.Cancel:
                        ScrollView.RequestDisallowInterceptTouchEvent(false);
                        break;
                }
                base.DispatchTouchEvent(e);
                // Returning true whatever the base result keeps the rest of the gesture coming to
                // the map after Down.
                return true;
            }
            return base.DispatchTouchEvent(e);
        }
    }
}
