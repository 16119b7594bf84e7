/*
 * Binds a list of strings to popup menu rows that are 56 dp tall, and turns a tap on a row into an
 * ItemClicked event carrying that row's position. GetView inflates a row only when no recycled
 * view is passed in, and stores the current position in the text view's Tag on every bind.
 * OnItemClicked reads that Tag back.
 */
using System;
using System.Collections.Generic;
using global::Android.Views;

namespace MidaTo.Android
{
    public class ActionSuccessNavigationPopupAdapter : MonoAdapter<string>
    {
        public event EventHandler<int> ItemClicked;

        public ActionSuccessNavigationPopupAdapter(global::Android.Content.Context context, IList<string> source)
            : base(context, source)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            string str = objects[position];

            MidaToTextView itemView = null;
            // The click handler is attached only when a row is first inflated, so a recycled row
            // keeps its single subscription. The Tag set below on every bind is what makes it
            // report its current position.
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.merge_popup_select_menu_item, null);

                convertView.LayoutParameters = new ViewGroup.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ValueConverterManager.DpToPx(56)
                );

                itemView = convertView.FindViewById<MidaToTextView>(Resource.Id.itemView);
                itemView.Click += OnItemClicked;
            }
            else
            {
                itemView = convertView.FindViewById<MidaToTextView>(Resource.Id.itemView);
            }

            itemView.Text = str;

            if (position == Count - 1)
            {
                convertView.FindViewById<View>(Resource.Id.dividerView).Visibility = ViewStates.Gone;
            }

            itemView.Tag = position;

            return convertView;
        }

        protected void OnItemClicked(object sender, EventArgs e)
        {
            ItemClicked?.Invoke(this, (int)((View)sender).Tag);
        }
    }

}
