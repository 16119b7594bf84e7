using System.Collections.Generic;

using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;

using MidaTo.Shared.Models;

namespace MidaTo.Android
{
	/// <summary>
	/// Plain text rows, one per string in the source.
	/// </summary>
	public class PerDiemAdapter : MonoAdapter<string>
	{
		public PerDiemAdapter (Context context, IList<string> source) : base(context, source)
		{
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var item = objects [position];
			MidaToTextView view = null;
			
			if (convertView == null) {
				view = (MidaToTextView)inflater.Inflate (Resource.Layout.PerDiem_row, null);
				// -2 is WrapContent for both width and height. The row layout's root must be a
				// MidaToTextView, or the cast fails.
				view.LayoutParameters = new LinearLayout.LayoutParams(-2, -2);
			} else {
				view = (MidaToTextView)convertView;
			}

			view.Text = item;

			return view;
		}
	}
}
