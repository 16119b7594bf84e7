/*
 * A LinearLayout whose click handler focuses an editor child, puts the caret at the end of its
 * text and shows the soft keyboard.
 */
using global::Android.Content;
using global::Android.Icu.Text;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using Debug = System.Diagnostics.Debug;

namespace MidaTo.Android
{
    /// <summary>
    /// Tapping anywhere in the layout moves focus to its first direct MidaToEditText child.
    /// Nested editors are not searched.
    /// </summary>
    public class MidaToLinearLayoutAutoFocus : LinearLayout
    {
        public MidaToLinearLayoutAutoFocus(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToLinearLayoutAutoFocus(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToLinearLayoutAutoFocus(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToLinearLayoutAutoFocus(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }


        protected void Initialize()
        {
            Click += MidaToLinearLayoutAutoFocus_Click;
        }

        /// <summary>
        /// Children are scanned in order and only the first match is used; with no MidaToEditText
        /// among them, a click does nothing.
        /// </summary>
        protected void MidaToLinearLayoutAutoFocus_Click(object sender, System.EventArgs e)
        {
            int itemCount = ChildCount;

            for (int i = 0; i < itemCount; i++)
            {
                if (GetChildAt(i) is MidaToEditText child)
                {
                    child.RequestFocus();
                    // The caret goes after the last character (for "Hello", index 5), so typing
                    // appends to the existing text.
                    child.SetSelection(child.Text.Length);
                    // The call relies on the default Implicit flag of ShowSoftKeyboard.
                    KeyboardManager.ShowSoftKeyboard(child);
                    break;
                }
            }
        }

    }
}
