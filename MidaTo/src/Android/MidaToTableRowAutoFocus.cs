/*
 * Every constructor runs Initialize, which subscribes the row's own click handler. That handler
 * starts a recursive walk over the row's descendants in FindEditText and acts on a visible
 * MidaToEditText found there.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.InputMethods;

using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    /// <summary>
    /// Table row that, when tapped, focuses its first visible MidaToEditText and opens the
    /// keyboard.
    /// </summary>
    public class MidaToTableRowAutoFocus : MidaToValidationTableRow
    {
        public MidaToTableRowAutoFocus(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToTableRowAutoFocus(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToTableRowAutoFocus(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected void Initialize()
        {
            // ViewGroups skip their own drawing by default; clearing that flag lets this row draw
            // itself.
            this.SetWillNotDraw(false);

            this.Click += MidaToTableRowAutoFocus_Click;
        }

        protected void MidaToTableRowAutoFocus_Click(object sender, EventArgs e)
        {
            FindEditText(this);
        }

        public void FindEditText(ViewGroup view)
        {
            int childCount = view.ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                View child = view.GetChildAt(i);
                // A nested group is searched before the siblings that follow it, so the walk is
                // depth-first in child order.
                if (child is ViewGroup)
                {
                    FindEditText((ViewGroup)child);
                }
                else if (child != null)
                {
                    // Only the field's own Visibility is checked, so a field inside a hidden group
                    // still matches.
                    if (child is MidaToEditText && child.Visibility == ViewStates.Visible)
                    {
                        child.RequestFocus();
                        ((MidaToEditText)child).SetSelection(((MidaToEditText)child).Text.Length);
                        KeyboardManager.ShowSoftKeyboard(child, ShowFlags.Implicit);
                        break;
                    }
                }
            }
        }

    }
}
