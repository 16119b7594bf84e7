/*
 * Lists tools as single-text rows of the form "Name (InternalNumber)", with each tool's Id as its
 * row id and a holder kept in the row's Tag. UpdateAll swaps the backing list and asks the list
 * view to rebind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using global::Android.App;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.Tools;

namespace MidaTo.Android.Adapters.Tools
{
    class MoveToolsAdapter : BaseAdapter
    {
        private readonly LayoutInflater inflater;
        private IList<Tool> list;

        private readonly Activity activity;

        public MoveToolsAdapter(Activity activity, IList<Tool> list)
            : base()
        {
            this.activity = activity;
            this.inflater = LayoutInflater.FromContext(this.activity);
            this.list = list;
        }

        /// <summary>
        /// A null list counts as empty, so the adapter can be attached before any data is set.
        /// </summary>
        public override int Count
        {
            get
            {
                if (this.list != null)
                    return this.list.Count;

                return 0;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // Row ids come from the tool, not from the position.
            return list[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            CommodityViewHolder holder;

            if (convertView == null)
            {
                convertView = this.inflater.Inflate(Resource.Layout.listitem_text, null);

                holder = new CommodityViewHolder()
                {
                    Name = convertView.FindViewById<MidaToTextView>(Resource.Id.name)
                };

                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as CommodityViewHolder;
            }

            var commodity = this.list[position];

            // A null entry is skipped, leaving whatever text the reused row already had.
            if (commodity != null)
            {
                // For example, Name "Drill" and InternalNumber 12 give "Drill (12)".
                holder.Name.Text = $"{commodity.Name} ({commodity.InternalNumber})";
            }

            return convertView;
        }

        public virtual void UpdateAll(ObservableCollection<Tool> collection)
        {
            // The collection is kept by reference, so later changes to it show up at the next
            // rebind.
            this.list = collection;
            this.NotifyDataSetChanged();
        }

        public class CommodityViewHolder : Java.Lang.Object
        {
            public MidaToTextView Name { get; set; }
        }
    }
}
