/*
 * Binds an ObservableList<GoodsItem> to list rows, each showing the item's name without its unit
 * and its amount formatted by NumbersManager.Convert. Rows are inflated once and then recycled,
 * with their two text views cached in a holder kept in the view's Tag. UpdateAll swaps in a whole
 * new list and tells the list view to redraw.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;

namespace MidaTo.Android.Adapters
{
    public class ConsumptionCommodityListAdapter : BaseAdapter
    {
        readonly LayoutInflater inflater;

        /// <summary>
        /// Not readonly because UpdateAll replaces it; it may be null, and then Count reports 0
        /// rows.
        /// </summary>
        ObservableList<GoodsItem> list;
        readonly Activity activity;

        public ConsumptionCommodityListAdapter(Activity activity, ObservableList<GoodsItem> list) : base()
        {
            this.activity = activity;
            this.inflater = LayoutInflater.FromContext(activity);
            this.list = list;
        }

        /// <summary>
        /// Caches the two text views found when a row is first inflated, so recycled rows skip
        /// FindViewById. It derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        public class CommodityViewHolder : Java.Lang.Object
        {
            public MidaToTextView Name { get; set; }

            public MidaToTextView Amount { get; set; }
        }

        public override int Count
        {
            get
            {
                if (list != null)
                {
                    return list.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Always returns null, so callers read items from the list they passed in, and row ids
        /// come from GetItemId.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // Returns the goods item's own Id, not the position.
            return list[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            CommodityViewHolder viewHolder;

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.activity_consumption_row_commodity, null);
                viewHolder = new CommodityViewHolder()
                {
                    Name = convertView.FindViewById<MidaToTextView>(Resource.Id.ColumnName),
                    Amount = convertView.FindViewById<MidaToTextView>(Resource.Id.ColumnAmount)
                };
                convertView.Tag = viewHolder;
            }
            else
            {
                // A recycled row always carries the holder that was attached when it was first
                // inflated.
                viewHolder = (CommodityViewHolder)convertView.Tag;
            }

            var commodity = list[position];

            // For a null entry the texts are left untouched, so a recycled row keeps the values it
            // showed before.
            if (commodity != null)
            {
                viewHolder.Name.Text = commodity.NameWithoutUnit;

                viewHolder.Amount.Text = NumbersManager.Convert(commodity.Amount);
            }

            return convertView;
        }

        /// <summary>
        /// Replaces the list reference rather than its contents. NotifyDataSetChanged then makes
        /// the list view call Count and GetView again.
        /// </summary>
        public virtual void UpdateAll(ObservableList<GoodsItem> collection)
        {
            list = collection;
            NotifyDataSetChanged();
        }
    }
}
