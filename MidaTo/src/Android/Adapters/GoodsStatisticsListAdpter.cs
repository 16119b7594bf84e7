/*
 * Binds a list of goods statistics to rows of a classic Android list, one row per entry, showing
 * the commodity name and the amount with its unit. Rows are recycled: the first time a row is
 * inflated, a holder with its two text views is stored in the row's Tag, and later calls reuse
 * that holder. UpdateAll swaps in a whole new collection and asks the list to redraw.
 */
using System;
using System.Collections.ObjectModel;
using global::Android.App;
using global::Android.Views;
using global::Android.Widget;
using Java.Lang;
using MidaTo.Shared;
using MidaTo.Shared.Models.Goods.Transportation;
using Object = Java.Lang.Object;

namespace MidaTo.Android.Adapters
{
    public class GoodsStatisticsListAdpter : BaseAdapter
    {
        private readonly LayoutInflater inflater;

        /// <summary>
        /// Not readonly because UpdateAll replaces it; a null list makes Count report zero rows.
        /// </summary>
        private ObservableCollection<GoodsStatistics> list;

        private readonly Activity activity;

        public GoodsStatisticsListAdpter(Activity activity, ObservableCollection<GoodsStatistics> list)
        {
            this.activity = activity;
            inflater = LayoutInflater.FromContext(activity);
            this.list = list;
        }

        public class TransportationStatisticViewHolder : Object
        {
			public MidaToTextView Name { get; set; }

            public MidaToTextView Amount { get; set; }
        }

        public override int Count
        {
            get { return list != null ? list.Count : 0; }
        }

        public override Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // Row ids come from the commodity id, so every entry reached here needs a non-null
            // Commodity.
            return list[position].Commodity.Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TransportationStatisticViewHolder holder;
            // Only a brand-new row is inflated and has its text views looked up; a recycled row
            // brings its holder back through Tag.
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.listitem_goodstransportation_statistics, null);
                holder = new TransportationStatisticViewHolder()
                {
                    Name = convertView.FindViewById<MidaToTextView>(Resource.Id.goodstransportation_statistics_name_textview),
                    Amount = convertView.FindViewById<MidaToTextView>(Resource.Id.goodstransportation_statistics_amount_textview)
                };
                convertView.Tag = holder;
            }
            else
            {
                holder = (TransportationStatisticViewHolder)convertView.Tag;
            }

            var row = list[position];
            // Setting all values in listrow  
            if (row.Commodity != null)
                holder.Name.Text = row.Commodity.Name;
            // The amount is always rewritten. When Commodity is null the unit part is empty, so an
            // amount of 5 shows as "5 " with a trailing space.
            holder.Amount.Text = string.Format("{0} {1}", row.Amount.ToString(), row.Commodity != null ? row.Commodity.Unit.Name : string.Empty);

            return convertView;
        }

        public virtual void UpdateAll(ObservableCollection<GoodsStatistics> collection)
        {
            list = collection;
            NotifyDataSetChanged();
        }
    }
}
