/*
 * Table row that takes every touch for itself and hides the soft keyboard when clicked, so its
 * children never receive touch events.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class MidaToTableRowClickable : global::Android.Widget.TableRow
    {
        public MidaToTableRowClickable(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToTableRowClickable(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToTableRowClickable(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected void Initialize()
        {
            this.Click += MidaToTableRowAutoFocus_Click;
        }

        protected void MidaToTableRowAutoFocus_Click(object sender, EventArgs e)
        {
            KeyboardManager.HideSoftKeyboard(this.WindowToken);
        }

        /// <summary>
        /// Returning true intercepts every touch, so taps go to the row's own click handling
        /// instead of any child view.
        /// </summary>
        public override bool OnInterceptTouchEvent(global::Android.Views.MotionEvent ev)
        {
            return true;
        }

    }
}
