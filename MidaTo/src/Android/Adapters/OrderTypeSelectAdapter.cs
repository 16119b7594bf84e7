/*
 * Shows named items as selectable rows and marks the row whose Id equals SelectedId as selected,
 * recording that row's view as SelectedView. Each row is a MidaToUniversalSelectItem wrapping an
 * inflated text view. Its holder sits in the item's Tag, and its Position is refreshed on every
 * bind.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using Newtonsoft.Json;
using MidaTo.Shared.Models;

namespace MidaTo.Android.Adapters
{
    public class OrderTypeSelectAdapter : MonoAdapter<INamed>, ISelectableViewAdapter
    {
        #region static fields

        #endregion

        #region static properties and methods

        #endregion

        #region fields
        /// <summary>
        /// Compared with each item's Id during binding. It defaults to 0, so an item whose Id is 0
        /// starts out selected.
        /// </summary>
        private int selectedId;
        private bool selectionEnabled = true;

        #endregion

        #region events

        #endregion

        #region properties

        /// <summary>
        /// Set to the item view whose row matched SelectedId at its last bind. Binding a row that
        /// does not match leaves it unchanged.
        /// </summary>
        public MidaToUniversalSelectItem SelectedView { get; set; }

        public int SelectedId
        {
            get { return selectedId; }
            set { selectedId = value; }
        }

        public bool SelectionEnabled
        {
            get { return selectionEnabled; }
            set { selectionEnabled = value; }
        }

        #endregion

        #region ctor

        public OrderTypeSelectAdapter(
            Context context,
            IList<INamed> source)
            : base(context, source)
        {
        }

        #endregion

        #region methods

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Only a MidaToUniversalSelectItem is reused; any other recycled view is ignored and
            // a new item is built.
            MidaToUniversalSelectItem midaToSelectItem = convertView as MidaToUniversalSelectItem;

            OrderTypeSelectItemHolder holder = null;

            INamed namedObj = this.objects[position];

            if (midaToSelectItem == null)
            {
                midaToSelectItem = new MidaToUniversalSelectItem(this.context, this);
                // The root of list_item_select_order_type must be a MidaToTextView, or this cast
                // throws.
                MidaToTextView nameTextView = (MidaToTextView)this.inflater.Inflate(Resource.Layout.list_item_select_order_type, null);
                midaToSelectItem.AddView(nameTextView);

                midaToSelectItem.LayoutParameters = new AbsListView.LayoutParams(LinearLayout.LayoutParams.MatchParent, ValueConverterManager.DpToPx(55));

                holder = new OrderTypeSelectItemHolder();

                holder.nameTextView = nameTextView;

                midaToSelectItem.Tag = holder;
            }
            else
            {
                holder = (OrderTypeSelectItemHolder)midaToSelectItem.Tag;
            }

            holder.nameTextView.Text = namedObj.Name;

            // The state is set on every bind, in both directions, so a recycled item never keeps
            // the selected look of an earlier row.
            if (namedObj.Id == this.selectedId)
            {
                midaToSelectItem.ChangeState(UniversalSelectItemState.Selected);
                this.SelectedView = midaToSelectItem;
            }
            else
            {
                midaToSelectItem.ChangeState(UniversalSelectItemState.Normal);
            }

            midaToSelectItem.Position = position;

            return midaToSelectItem;
        }


        #endregion
    }

    public class OrderTypeSelectItemHolder : Java.Lang.Object
    {
        public MidaToTextView nameTextView;
    }
}
