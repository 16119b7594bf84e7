/*
 * Binds a list of strings to list rows, one text row per item, inflated from a layout and painted
 * grey when the adapter is built disabled.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Graphics;

namespace MidaTo.Android
{
	public class HidenFromFieldAdapter : MonoAdapter<string>
	{
		public bool IsEnabled { get; set; }


		public HidenFromFieldAdapter(Context context, IList<string> source, bool isEnabled)
			: base(context, source)
		{
			IsEnabled = isEnabled;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = this.objects[position];
			MidaToTextView row = null;

			// A recycled row keeps the colour it was given when first inflated; only its text is
			// replaced below.
			if (convertView == null)
			{
				row = (MidaToTextView)this.inflater.Inflate(Resource.Layout.custom_select_adapter_item, null);
				if (!this.IsEnabled) row.SetTextColor(Color.Rgb(121, 120, 121));
				row.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			}
			else row = (MidaToTextView)convertView;

			row.Text = item;

			return row;
		}
	}
}
