/*
 * Lists orders with their name, number and creation date in full-width, wrap-content rows. The
 * first time a row is used, the adapter inflates the layout and caches the three text views in an
 * OrderOverviewItemHolder kept in the row's Tag. Recycled rows take the holder back from Tag and
 * are rebound from objects[position].
 */
using System;
using System.Collections.Generic;

using global::Android.Content;
using global::Android.Widget;
using global::Android.Runtime;
using global::Android.Renderscripts;
using global::Android.Views;

using MidaTo.Shared;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Helpers;

using Java.Lang;

namespace MidaTo.Android.Adapters
{
    public class OrderOverviewAdapter : MonoAdapter<Order>
    {
        public OrderOverviewAdapter(Context context, IList<Order> source) : base(context, source)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            OrderOverviewItemHolder holder = null;
            var item = objects[position];
            if (convertView == null)
            {
                // Create a view if it doesn't exist
                convertView = inflater.Inflate(Resource.Layout.listitem_order_overview, null);
                // Layout params are set here because inflating with a null parent applies none
                // from the layout's root.
                convertView.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, AbsListView.LayoutParams.WrapContent);

                holder = new OrderOverviewItemHolder();
                holder.nameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.order_listview_name_textview);
                holder.numberTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.order_listview_number_textview);
                // The date view is looked up under the news date id, so the order row layout must
                // define that id.
                holder.dateTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.news_listitem_date_textview);

                convertView.Tag = holder;
            }
            else
            {
                holder = (OrderOverviewItemHolder)convertView.Tag;
            }
            holder.nameTextView.Text = (item.Name);
            holder.numberTextView.Text = (item.Number);
            // The creation date goes through the shared TimeHelper date format, the same on every
            // bind.
            holder.dateTextView.Text = TimeHelper.DisplayDateFormat(item.CreatedDate);
            
            return convertView;
        }
    }

    /// <summary>
    /// Holds the three text views of an order row; it derives from Java.Lang.Object so it can be
    /// kept in a View's Tag.
    /// </summary>
    public class OrderOverviewItemHolder : Java.Lang.Object
    {
        public MidaToTextView nameTextView;
        public MidaToTextView numberTextView;
        public MidaToTextView dateTextView;
    }
}
