// Stand-in for the Android platform (Xamarin.Android binding): android.view.MotionEvent.
using System;
using Android.Runtime;

namespace Android.Views
{
    /// <summary>
    /// A touch event: its action and the positions of its pointers.
    /// </summary>
    public sealed partial class MotionEvent : InputEvent
    {
        float[] xs;
        float[] ys;
        float rawOffsetX;
        float rawOffsetY;

        MotionEvent(long downTime, long eventTime, MotionEventActions action, float[] xs, float[] ys)
        {
            DownTime = downTime;
            EventTime = eventTime;
            Action = action;
            this.xs = xs;
            this.ys = ys;
        }

        /// <summary>
        /// Makes a one-pointer touch event.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            return new MotionEvent(downTime, eventTime, action, new[] { x }, new[] { y });
        }

        /// <summary>
        /// Makes a one-pointer touch event.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
        {
            return Obtain(downTime, eventTime, action, x, y, (int)metaState);
        }

        /// <summary>
        /// Copies a touch event.
        /// </summary>
        public static MotionEvent Obtain(MotionEvent other)
        {
            var copy = new MotionEvent(other.DownTime, other.EventTime, other.Action, (float[])other.xs.Clone(), (float[])other.ys.Clone());
            copy.rawOffsetX = other.rawOffsetX;
            copy.rawOffsetY = other.rawOffsetY;
            return copy;
        }

        /// <summary>
        /// Gives the event back; nothing to free here.
        /// </summary>
        public void Recycle()
        {
        }

        /// <summary>
        /// The action, with the pointer index bits.
        /// </summary>
        public MotionEventActions Action { get; set; }

        /// <summary>
        /// The action without the pointer index bits.
        /// </summary>
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;

        /// <summary>
        /// The index of the pointer that a pointer-down or pointer-up action is about.
        /// </summary>
        public int ActionIndex => ((int)Action & (int)MotionEventActions.PointerIndexMask) >> (int)MotionEventActions.PointerIndexShift;

        /// <summary>
        /// When the first pointer went down, in milliseconds of uptime.
        /// </summary>
        public long DownTime { get; }

        /// <summary>
        /// When the event happened, in milliseconds of uptime.
        /// </summary>
        public override long EventTime { get; }

        /// <summary>
        /// The number of pointers.
        /// </summary>
        public int PointerCount => xs.Length;

        /// <summary>
        /// The number of historical points; none here.
        /// </summary>
        public int HistorySize => 0;

        /// <summary>
        /// X of the first pointer, relative to the view.
        /// </summary>
        public float GetX()
        {
            return xs[0];
        }

        /// <summary>
        /// X of a pointer, relative to the view.
        /// </summary>
        public float GetX(int pointerIndex)
        {
            return xs[pointerIndex];
        }

        /// <summary>
        /// Y of the first pointer, relative to the view.
        /// </summary>
        public float GetY()
        {
            return ys[0];
        }

        /// <summary>
        /// Y of a pointer, relative to the view.
        /// </summary>
        public float GetY(int pointerIndex)
        {
            return ys[pointerIndex];
        }

        /// <summary>
        /// X of the first pointer on the screen.
        /// </summary>
        public float RawX => xs[0] + rawOffsetX;

        /// <summary>
        /// Y of the first pointer on the screen.
        /// </summary>
        public float RawY => ys[0] + rawOffsetY;

        /// <summary>
        /// The id of a pointer (its index here).
        /// </summary>
        public int GetPointerId(int pointerIndex)
        {
            return pointerIndex;
        }

        /// <summary>
        /// The index of a pointer id, or -1.
        /// </summary>
        public int FindPointerIndex(int pointerId)
        {
            return pointerId >= 0 && pointerId < xs.Length ? pointerId : -1;
        }

        /// <summary>
        /// Moves the event's positions by the given amounts.
        /// </summary>
        public void OffsetLocation(float deltaX, float deltaY)
        {
            for (int i = 0; i < xs.Length; i++)
            {
                xs[i] += deltaX;
                ys[i] += deltaY;
            }
            rawOffsetX -= deltaX;
            rawOffsetY -= deltaY;
        }

        /// <summary>
        /// Moves the first pointer to the given position.
        /// </summary>
        public void SetLocation(float x, float y)
        {
            OffsetLocation(x - xs[0], y - ys[0]);
        }

        /// <summary>
        /// Describes the event.
        /// </summary>
        public override string ToString()
        {
            return "MotionEvent { action=" + Action + ", x=" + xs[0] + ", y=" + ys[0] + " }";
        }
    }

    /// <summary>
    /// An input event.
    /// </summary>
    public abstract partial class InputEvent : Java.Lang.Object
    {
        /// <summary>
        /// Creates an input event.
        /// </summary>
        internal InputEvent()
        {
        }

        /// <summary>
        /// When the event happened, in milliseconds of uptime.
        /// </summary>
        public abstract long EventTime { get; }
    }

    /// <summary>
    /// Actions of a touch event.
    /// </summary>
    [Flags]
    public enum MotionEventActions
    {
        /// <summary>A pointer went down.</summary>
        Down = 0,
        /// <summary>The last pointer went up.</summary>
        Up = 1,
        /// <summary>A pointer moved.</summary>
        Move = 2,
        /// <summary>The gesture was cancelled.</summary>
        Cancel = 3,
        /// <summary>The touch was outside the view.</summary>
        Outside = 4,
        /// <summary>Another pointer went down.</summary>
        PointerDown = 5,
        /// <summary>A pointer other than the last went up.</summary>
        PointerUp = 6,
        /// <summary>A scroll.</summary>
        Scroll = 8,
        /// <summary>Mask of the action bits.</summary>
        Mask = 0xff,
        /// <summary>Mask of the pointer index bits.</summary>
        PointerIndexMask = 0xff00,
        /// <summary>Shift of the pointer index bits.</summary>
        PointerIndexShift = 8,
        /// <summary>The first pointer went down.</summary>
        Pointer1Down = 5,
        /// <summary>The second pointer went down.</summary>
        Pointer2Down = 0x105,
        /// <summary>The first pointer went up.</summary>
        Pointer1Up = 6,
        /// <summary>The second pointer went up.</summary>
        Pointer2Up = 0x106,
    }

    /// <summary>
    /// Meta key states of an event.
    /// </summary>
    [Flags]
    public enum MetaKeyStates
    {
        /// <summary>No meta key.</summary>
        None = 0,
    }
}
