/*
 * Binds each form definition to a fixed-height row that shows only its name, and turns a tap on a
 * row into an event carrying that row's list position. Rows are recycled: the holder in the view's
 * Tag is refreshed on every bind, so the click handler attached at creation always reads the row
 * the view currently shows.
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
    public class FormsAdapter : MonoAdapter<FormDefinition>
    {
        private bool withNumberTitle = false;

        /// <summary>
        /// Declared with new, so it hides the base adapter's member of the same name, and only
        /// handlers attached through a FormsAdapter reference receive these clicks.
        /// </summary>
        public new event EventHandler<int> ItemClicked;

        public FormsAdapter(
            Context context,
            IList<FormDefinition> source,
            bool withNumberTitle = true)
            : base(context, source)
        {
            this.withNumberTitle = withNumberTitle;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            FormsWithoutNumberItemHolder holder = null;

            FormDefinition form = this.objects[position];

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.list_item_markedprojects, null);
                convertView.LayoutParameters = new AbsListView.LayoutParams(LinearLayout.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));

                holder = new FormsWithoutNumberItemHolder();

                holder.nameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.nameTextView);

                convertView.Tag = holder;
                // Attached only when the view is first inflated, so a recycled view never gains a
                // second handler and one tap raises one event.
                convertView.Click += ConvertView_Click;
            }
            else
            {
                holder = (FormsWithoutNumberItemHolder)convertView.Tag;
            }

            holder.nameTextView.Text = form.Name;
            // Refreshed on every bind, because a recycled view would otherwise report the position
            // of the row it showed before.
            holder.position = position;

            return convertView;
        }

        private void ConvertView_Click(object sender, EventArgs e)
        {
            View convertView = (View)sender;

            FormsWithoutNumberItemHolder holder = (FormsWithoutNumberItemHolder)convertView.Tag;

            OnItemClicked(holder.position);
        }

        protected void OnItemClicked(int position)
        {
            // Copied to a local first, so a handler removed between the null test and the call
            // cannot cause a null call.
            var handler = ItemClicked;
            if (handler != null)
            {
                handler(this, position);
            }
        }
    }

    public class FormsWithoutNumberItemHolder : Java.Lang.Object
    {
        public MidaToTextView nameTextView;

        public int position;
    }
}
