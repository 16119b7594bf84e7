using System;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content.Res;
using Android.Gms.Maps;

namespace MidaTo.Android
{
    /// <summary>
    /// Map that, when placed in ScrollView, keeps the scroll view from taking its drags.
    /// </summary>
    public class MidaToMapView : MapView
    {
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

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (ScrollView != null)
            {
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        // From touch down until up or cancel the parent may not intercept, so
                        // panning the map does not scroll the page.
                        ScrollView.RequestDisallowInterceptTouchEvent(true);
                        break;
                    case MotionEventActions.Up:
                    case MotionEventActions.Cancel:
                        ScrollView.RequestDisallowInterceptTouchEvent(false);
                        break;
                }
                base.DispatchTouchEvent(e);
                // The event is always reported as handled so the gesture stays with the map.
                return true;
            }
            return base.DispatchTouchEvent(e);
        }
    }
}
