/*
 * Lists Form entries by name in 55 dp rows, reusing rows through a holder kept in the view's Tag.
 * Each tap raises ItemClicked with the position of the tapped row.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.Forms;

namespace MidaTo.Android.Adapters
{
    public class FormsTemporarySavedListAdapter : MonoAdapter<Form>
    {
        private bool withNumberTitle;

        public event EventHandler<int> ItemClicked;

        public FormsTemporarySavedListAdapter(Context context, IList<Form> source, bool withNumberTitle = true) : base(context, source)
        {
            this.withNumberTitle = withNumberTitle;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            FormsWithoutNumberItemHolder holderWithoutNumber = null;
            var item = objects[position];

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.forms_item_without_number, null);
                convertView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));
                holderWithoutNumber = new FormsWithoutNumberItemHolder();
                holderWithoutNumber.nameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.txt_form_name);
                convertView.Tag = holderWithoutNumber;
                convertView.Click += ConvertView_Click;
            }
            else
            {
                holderWithoutNumber = (FormsWithoutNumberItemHolder)convertView.Tag;
            }

            holderWithoutNumber.nameTextView.Text = item.Name;
            // The position is rebound here so that the click handler, attached only when the row
            // was inflated, reports the row currently shown.
            holderWithoutNumber.position = position;

            return convertView;
        }

        private void ConvertView_Click(object sender, EventArgs e)
        {
            // The sender is the row view, and its Tag is the holder set in GetView.
            OnItemClicked(((FormsWithoutNumberItemHolder)((View)sender).Tag).position);
        }

        protected void OnItemClicked(int position)
        {
            ItemClicked?.Invoke(this, position);
        }
    }
}
