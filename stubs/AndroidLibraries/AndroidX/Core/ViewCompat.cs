// Stand-in for AndroidX Core (Xamarin.AndroidX.Core binding): androidx.core.view.ViewCompat,
// MotionEventCompat and GravityCompat. They hand the call to the platform view and motion event.
using Android.Runtime;
using Android.Views;

namespace AndroidX.Core.View
{
    /// <summary>
    /// View helpers that work on every Android version.
    /// </summary>
    [Register("androidx/core/view/ViewCompat", DoNotGenerateAcw = true)]
    public partial class ViewCompat : Java.Lang.Object
    {
        /// <summary>
        /// Whether <paramref name="v"/> can scroll in <paramref name="direction"/> (negative: up).
        /// </summary>
        public static bool CanScrollVertically(Android.Views.View v, int direction)
        {
            return v.CanScrollVertically(direction);
        }

        /// <summary>
        /// Runs <paramref name="action"/> on the UI thread at the next animation step.
        /// </summary>
        public static void PostOnAnimation(Android.Views.View view, Java.Lang.IRunnable action)
        {
            view.Post(action.Run);
        }
    }

    /// <summary>
    /// Motion event helpers that work on every Android version.
    /// </summary>
    [Register("androidx/core/view/MotionEventCompat", DoNotGenerateAcw = true)]
    public partial class MotionEventCompat : Java.Lang.Object
    {
        /// <summary>
        /// The action without the pointer index.
        /// </summary>
        public static int GetActionMasked(MotionEvent e)
        {
            return (int)e.ActionMasked;
        }

        /// <summary>
        /// The index of the pointer the action is about.
        /// </summary>
        public static int GetActionIndex(MotionEvent e)
        {
            return e.ActionIndex;
        }

        /// <summary>
        /// The id of the pointer at <paramref name="pointerIndex"/>.
        /// </summary>
        public static int GetPointerId(MotionEvent e, int pointerIndex)
        {
            return e.GetPointerId(pointerIndex);
        }

        /// <summary>
        /// The index of the pointer with <paramref name="pointerId"/>.
        /// </summary>
        public static int FindPointerIndex(MotionEvent e, int pointerId)
        {
            return e.FindPointerIndex(pointerId);
        }

        /// <summary>
        /// The X coordinate of the pointer at <paramref name="pointerIndex"/>.
        /// </summary>
        public static float GetX(MotionEvent e, int pointerIndex)
        {
            return e.GetX(pointerIndex);
        }

        /// <summary>
        /// The Y coordinate of the pointer at <paramref name="pointerIndex"/>.
        /// </summary>
        public static float GetY(MotionEvent e, int pointerIndex)
        {
            return e.GetY(pointerIndex);
        }
    }

    /// <summary>
    /// Gravity constants relative to the layout direction.
    /// </summary>
    [Register("androidx/core/view/GravityCompat", DoNotGenerateAcw = true)]
    public partial class GravityCompat : Java.Lang.Object
    {
        /// <summary>The start edge.</summary>
        public const int Start = 8388611;

        /// <summary>The end edge.</summary>
        public const int End = 8388613;
    }
}
