/*
 * Shows one goods consumption entry per 85dp row: the first commodity's name, the total cost, the
 * amount with its unit, the date and the user. Child views are cached in a holder kept in the
 * row's Tag. Each bind rewrites every text, so a recycled row carries nothing over from its
 * previous entry.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Android.Adapters
{
    public class OrderGoodsDetailsAdapter : MonoAdapter<GoodsConsumption>
    {
        #region static fields

        #endregion

        #region static properties and methods

        #endregion

        #region fields

        #endregion

        #region events

        #endregion

        #region properties

        #endregion

        #region ctor

        public OrderGoodsDetailsAdapter(
            Context context,
            IList<GoodsConsumption> source)
            : base(context, source)
        {
        }

        #endregion

        #region methods

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            OrderGoodsDetailsItemHolder holder = null;

            GoodsConsumption overtimeConsumption = this.objects[position];

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.list_item_overtime_details, null);
                convertView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(85));
                holder = new OrderGoodsDetailsItemHolder();

                // The holder fields map to ids that differ from their names: the name goes into
                // titleTextView and the total cost into rateTextView.
                holder.nameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
                holder.totalCostTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.rateTextView);
                holder.amountUnitTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.amountUnitTextView);
                holder.dateTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.dateTextView);
                holder.userNameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.userNameTextView);

                convertView.Tag = holder;
            }
            else
            {
                holder = (OrderGoodsDetailsItemHolder)convertView.Tag;
            }

            string name = string.Empty;
            string unitName = string.Empty;

            // Only the first commodity is shown. An empty Commodity list leaves both name and unit
            // empty, while a null list throws here. For example, commodities [Cement with unit kg,
            // Sand] show "Cement" with unit "kg".
            if (overtimeConsumption.Commodity.Count > 0)
            {
                var goodsItem = overtimeConsumption.Commodity[0];
                name = goodsItem.Name;
                if (goodsItem.Unit != null)
                {
                    unitName = goodsItem.Unit.Name;
                }
            }

            holder.nameTextView.Text = name;
            // Both numbers are formatted with the provider
            // CultureManager.CultureNumberDecimalSeparatorComma rather than the device's current
            // culture.
            holder.totalCostTextView.Text = overtimeConsumption.TotalCost.ToString(CultureManager.CultureNumberDecimalSeparatorComma);
            // Amount and unit are joined by one space, so amount 3 with unit "kg" gives "3 kg".
            // With no commodity or no unit, the text ends in that space.
            holder.amountUnitTextView.Text = string.Format("{0} {1}", overtimeConsumption.Amount.ToString(CultureManager.CultureNumberDecimalSeparatorComma), unitName);
            holder.dateTextView.Text = TimeHelper.DisplayDateFormat(overtimeConsumption.Date);
            var user = overtimeConsumption.User;
            // A missing user sets the field to empty rather than leaving stale text from a
            // recycled row.
            holder.userNameTextView.Text = user != null ? user.Name : string.Empty;

            return convertView;
        }

        #endregion

        #region private methods

        #endregion
    }

    /// <summary>
    /// Caches the five text views of one row, stored in the row's Tag so recycled rows are rebound
    /// without new lookups.
    /// </summary>
    public class OrderGoodsDetailsItemHolder : Java.Lang.Object
    {
        #region static fields

        #endregion

        #region static properties and methods

        #endregion

        #region fields

        #endregion

        #region events

        #endregion

        #region properties

        public MidaToTextView nameTextView;
        public MidaToTextView totalCostTextView;
        public MidaToTextView amountUnitTextView;
        public MidaToTextView dateTextView;
        public MidaToTextView userNameTextView;

        #endregion

        #region ctor

        #endregion

        #region methods

        #endregion

        #region private methods

        #endregion
    }
}
