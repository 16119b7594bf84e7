/*
 * A LinearLayout that takes every touch for itself and hides the soft keyboard when clicked.
 */
using global::Android.Content;
using global::Android.Icu.Text;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;
using Debug = System.Diagnostics.Debug;

namespace MidaTo.Android
{
    public class MidaToLinearLayoutClickable : LinearLayout
    {
        public MidaToLinearLayoutClickable(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToLinearLayoutClickable(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToLinearLayoutClickable(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToLinearLayoutClickable(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }


        protected void Initialize()
        {
            Click += MidaToLinearLayoutAutoFocus_Click;
        }

        protected void MidaToLinearLayoutAutoFocus_Click(object sender, System.EventArgs e)
        {
            // HideSoftKeyboard also moves focus onto a page view before it hides the keyboard.
            KeyboardManager.HideSoftKeyboard(WindowToken);
        }

        /// <summary>
        /// Returning true intercepts each touch, so child views receive no touch events. The
        /// layout's own click handler, registered in Initialize, then handles taps anywhere over
        /// its children.
        /// </summary>
        public override bool OnInterceptTouchEvent(global::Android.Views.MotionEvent ev)
        {
            return true;
        }
    }
}
