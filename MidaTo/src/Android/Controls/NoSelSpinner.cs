/*
 * Spinner that reports a selection even when the current position is chosen again.
 * SetSelection(int) calls the listener itself in that case with the current view and item id, and
 * otherwise defers to Spinner.
 */
using global::Android.Content;
using global::Android.Widget;
using global::Android.Util;

namespace MidaTo.Android.Controls
{
	public class NoSelSpinner : Spinner
	{
		public NoSelSpinner(Context context) : base(context) { }

		public NoSelSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public NoSelSpinner(Context context, SpinnerMode mode) : base(context, mode) { }

		public NoSelSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		public NoSelSpinner(Context context, IAttributeSet attrs, int defStyleAttr, SpinnerMode mode) : base(context, attrs, defStyleAttr, mode) { }

		public NoSelSpinner(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes, SpinnerMode mode) : base(context, attrs, defStyleAttr, defStyleRes, mode) { }

		public NoSelSpinner(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes, SpinnerMode mode, global::Android.Content.Res.Resources.Theme popupTheme) : base(context, attrs, defStyleAttr, defStyleRes, mode, popupTheme) { }

		protected NoSelSpinner(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override void SetSelection(int position)
		{
			// With position 2 already selected, SetSelection(2) calls OnItemSelected(this,
			// SelectedView, 2, SelectedItemId) directly, while SetSelection(3) goes through the
			// base. With no listener, reselection does nothing.
			if (position == this.SelectedItemPosition)
			{
				if (base.OnItemSelectedListener != null)
					base.OnItemSelectedListener.OnItemSelected(this, SelectedView, position, SelectedItemId);
			}
			else {
				base.SetSelection(position);
			}
		}

		/// <summary>
		/// This overload passes straight to the base and does not add the reselection callback.
		/// </summary>
		public override void SetSelection(int position, bool animate)
		{
			base.SetSelection(position, animate);
		}
	}
}
