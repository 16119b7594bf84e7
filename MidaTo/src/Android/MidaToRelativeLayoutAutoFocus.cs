/*
 * Tapping this layout gives focus to its first direct EditText child, moves the caret to the end
 * of that child's text and asks KeyboardManager to show the soft keyboard. Every constructor runs
 * Initialize, which hooks up the click handler.
 */
using System;

using global::Android.App;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
	/// <summary>
	/// Tapping anywhere on this row focuses its first EditText and opens the keyboard.
	/// </summary>
	public class MidaToRelativeLayoutAutoFocus : LinearLayout
	{
		public MidaToRelativeLayoutAutoFocus(Context context) : base(context)
		{
			Initialize();
		}

		public MidaToRelativeLayoutAutoFocus(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public MidaToRelativeLayoutAutoFocus(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public MidaToRelativeLayoutAutoFocus(Context context, IAttributeSet attrs, Int32 defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		protected void Initialize()
		{
			this.Click += MidaToLinearLayoutAutoFocus_Click;
		}

		/// <summary>
		/// If there is no EditText child, the tap does nothing.
		/// </summary>
		protected void MidaToLinearLayoutAutoFocus_Click(object sender, EventArgs e)
		{
		    // Only direct children are searched, so an EditText nested deeper is never found.
		    for (int childCount = this.ChildCount, i = 0; i < childCount; i++)
		    {
				var view = this.GetChildAt(i);

				if (view != null && view is EditText)
				{
					// Focus comes first, then the caret is placed after the last character, so
					// typing appends.
					view.RequestFocus();
					((EditText)view).SetSelection(((EditText)view).Text.Length);
					KeyboardManager.ShowSoftKeyboard(view, global::Android.Views.InputMethods.ShowFlags.Implicit);
					// Returning here means only the first EditText found is focused.
					return;
				}
			}
		}

	        
	}
}
