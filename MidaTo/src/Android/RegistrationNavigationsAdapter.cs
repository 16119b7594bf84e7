/*
 * A list adapter that shows each SubsequentNavigationOption's name in a 56 dp row and raises
 * ItemClicked with the row's position when the name is tapped. Rows are reused. The click handler
 * is attached only when a row is first inflated, and the current position is written into the text
 * view's Tag on every bind, so a reused row reports its new position.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;

namespace MidaTo.Android
{
	public class RegistrationNavigationsAdapter : MonoAdapter<SubsequentNavigationOption>
	{
		public event EventHandler<int> ItemClicked;

		public RegistrationNavigationsAdapter(Context context, IList<SubsequentNavigationOption> source) : base(context, source)
		{
		} 

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var navigation = objects[position];
			TextView navigationTextView = null;
			if (convertView == null)
			{
				convertView = inflater.Inflate(Resource.Layout.Row_Multi_Item_Simple, null);
				convertView.LayoutParameters = new ViewGroup.LayoutParams(WindowManagerLayoutParams.MatchParent, ValueConverterManager.DpToPx(56));
				navigationTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.navigationTextView);
				navigationTextView.Click += OnItemClicked;
            }

			navigationTextView = navigationTextView ?? convertView.FindViewById<MidaToTextView>(Resource.Id.navigationTextView);
			navigationTextView.Text = navigation.Name;
			
			// The last row hides its divider line.
			if (position == Count - 1) 
			{
				convertView.FindViewById<View>(Resource.Id.line).Visibility = ViewStates.Gone;
			}

			navigationTextView.Tag = position;
			return convertView;
		}

		protected void OnItemClicked(object sender, EventArgs e)
		{
			// The Tag holds the position boxed as an int, and it is unboxed here.
			ItemClicked?.Invoke(this, (int)((View)sender).Tag);
		}
	}
}
