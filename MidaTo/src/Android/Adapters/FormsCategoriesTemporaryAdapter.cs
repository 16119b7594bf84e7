/*
 * Shows FormCategory entries as 55 dp rows with the category name and its form count formatted by
 * NumbersManager.Convert. Rows are recycled through a holder kept in the view's Tag. A tap raises
 * ItemClicked with the row position read from the holder of the tapped view.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Models.Forms;

namespace MidaTo.Android.Adapters
{
    public class FormsCategoriesTemporaryAdapter : MonoAdapter<FormCategory>
    {
        public event EventHandler<int> ItemClicked;

        public FormsCategoriesTemporaryAdapter(Context context, IList<FormCategory> source) : base(context, source)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            FormsItemHolder holder = null;
            var item = objects[position];

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.forms_item_category, null);
                convertView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));
                holder = new FormsItemHolder();
                holder.nameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.txt_form_name);
                holder.numberTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.txt_num_of_forms);
                convertView.Tag = holder;
                // The click handler is attached once per inflated view. Because it reads the
                // position from the holder, it stays correct after the view is rebound to another
                // row.
                convertView.Click += ConvertView_Click;
            }
            else
            {
                holder = (FormsItemHolder)convertView.Tag;
            }

            holder.nameTextView.Text = item.Name;
            holder.numberTextView.Text = NumbersManager.Convert(item.AmountOfForms);
            // Must be updated on every bind, because ConvertView_Click reports this value.
            holder.position = position;

            return convertView;
        }

        private void ConvertView_Click(object sender, EventArgs e)
        {
            OnItemClicked(((FormsItemHolder)((View)sender).Tag).position);
        }

        protected void OnItemClicked(int position)
        {
            // Raised with the adapter as sender; when nothing is subscribed, nothing happens.
            ItemClicked?.Invoke(this, position);
        }
    }
}
