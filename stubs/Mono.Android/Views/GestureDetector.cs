// Stand-in for the Android platform (Xamarin.Android binding): android.view.GestureDetector. It turns
// the touch events given to OnTouchEvent into down, single tap, long press and scroll calls of its
// listener (a down followed by an up is a single tap; a finger held down 500 ms, by the events' times, is a long press,
// told at its next event).
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    /// <summary>
    /// Finds gestures in touch events.
    /// </summary>
    public partial class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener listener;
        MotionEvent down;
        bool longPressed;

        /// <summary>Creates a detector calling a listener.</summary>
        public GestureDetector(IOnGestureListener listener)
        {
            this.listener = listener;
        }

        /// <summary>Creates a detector in a context calling a listener.</summary>
        public GestureDetector(Context context, IOnGestureListener listener)
            : this(listener)
        {
        }

        /// <summary>
        /// Gives a touch event to the detector; true when the listener handled it.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent ev)
        {
            if (listener == null)
            {
                return false;
            }
            if (down != null && !longPressed && ev.ActionMasked != MotionEventActions.Down && ev.EventTime - down.EventTime >= 500)
            {
                longPressed = true;
                listener.OnLongPress(down);
            }
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    down = MotionEvent.Obtain(ev);
                    longPressed = false;
                    return listener.OnDown(ev);
                case MotionEventActions.Move:
                    return down != null && listener.OnScroll(down, ev, down.GetX() - ev.GetX(), down.GetY() - ev.GetY());
                case MotionEventActions.Up when longPressed:
                    down = null;
                    return false;
                case MotionEventActions.Up:
                    bool handled = listener.OnSingleTapUp(ev);
                    if (listener is IOnDoubleTapListener doubleTap)
                    {
                        handled |= doubleTap.OnSingleTapConfirmed(ev);
                    }
                    down = null;
                    return handled;
                default:
                    return false;
            }
        }

        /// <summary>Listener of gestures.</summary>
        public partial interface IOnGestureListener : IJavaObject
        {
            /// <summary>A finger went down.</summary>
            bool OnDown(MotionEvent e);

            /// <summary>A fling.</summary>
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);

            /// <summary>A long press.</summary>
            void OnLongPress(MotionEvent e);

            /// <summary>A scroll.</summary>
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);

            /// <summary>A press shown.</summary>
            void OnShowPress(MotionEvent e);

            /// <summary>A tap ended.</summary>
            bool OnSingleTapUp(MotionEvent e);
        }

        /// <summary>Listener of double taps.</summary>
        public partial interface IOnDoubleTapListener : IJavaObject
        {
            /// <summary>A double tap.</summary>
            bool OnDoubleTap(MotionEvent e);

            /// <summary>A single tap that is not part of a double tap.</summary>
            bool OnSingleTapConfirmed(MotionEvent e);
        }

        /// <summary>
        /// A gesture listener whose calls do nothing, to override.
        /// </summary>
        public partial class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            /// <summary>Creates the listener.</summary>
            public SimpleOnGestureListener()
            {
            }

            /// <summary>A finger went down.</summary>
            public virtual bool OnDown(MotionEvent e)
            {
                return false;
            }

            /// <summary>A fling.</summary>
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                return false;
            }

            /// <summary>A long press.</summary>
            public virtual void OnLongPress(MotionEvent e)
            {
            }

            /// <summary>A scroll.</summary>
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                return false;
            }

            /// <summary>A press shown.</summary>
            public virtual void OnShowPress(MotionEvent e)
            {
            }

            /// <summary>A tap ended.</summary>
            public virtual bool OnSingleTapUp(MotionEvent e)
            {
                return false;
            }

            /// <summary>A double tap.</summary>
            public virtual bool OnDoubleTap(MotionEvent e)
            {
                return false;
            }

            /// <summary>A single tap that is not part of a double tap.</summary>
            public virtual bool OnSingleTapConfirmed(MotionEvent e)
            {
                return false;
            }
        }
    }
}
