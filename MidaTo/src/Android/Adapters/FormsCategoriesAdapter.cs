/*
 * Binds form categories to list rows that show each category's name and its converted form count,
 * and turns a tap on a row into an ItemClicked event carrying that row's position. A new row gets
 * a holder in its Tag and one click handler. Every later bind of a reused row only refreshes its
 * texts and stored position, so the click handler always reports the position the row was last
 * bound to.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Pages.Mobile.Forms;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Forms;

namespace MidaTo.Android.Adapters
{
    public class FormsCategoriesAdapter : MonoAdapter<FormCategory>
    {
        public event EventHandler<int> ItemClicked;

        public FormsCategoriesAdapter(Context context, IList<FormCategory> source) : base(context, source)
        { }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            FormsItemHolder itemHolder = null;
            var item = objects[position];

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.listitem_formcategory, null);

                var layoutParams = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent);

                convertView.LayoutParameters = layoutParams;

                itemHolder = new FormsItemHolder();
                itemHolder.nameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.name);
                itemHolder.numberTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.textView_numberOfForms);
                convertView.Tag = itemHolder;
                // The handler is attached only when the view is first inflated; attaching it on
                // every reuse would stack handlers and raise ItemClicked several times per tap.
                convertView.Click += ConvertView_Click;
            }
            else
            {
                itemHolder = convertView.Tag as FormsItemHolder;
            }

            itemHolder.nameTextView.Text = item.Name;
            itemHolder.numberTextView.Text = NumbersManager.Convert(item.AmountOfForms);
            // Recycled rows move between positions, so the position is rewritten on every bind for
            // ConvertView_Click to read.
            itemHolder.position = position;
            return convertView;
        }

        void ConvertView_Click(object sender, EventArgs e)
        {
            // The sender is the row view itself, whose Tag holds the holder set up in GetView.
            this.OnItemClicked(((sender as View).Tag as FormsItemHolder).position);
        }

        protected void OnItemClicked(int position)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave a null invocation.
            var handler = ItemClicked;

            if (handler != null)
            {
                handler(this, position);
            }
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so an instance can be stored in View.Tag.
    /// </summary>
    public class FormsItemHolder : Java.Lang.Object
    {
        public MidaToTextView nameTextView;
        public MidaToTextView numberTextView;
        public int position;
    }
}
