/*
 * Lists tools with their name, internal number, location, category and a selection check box, and
 * reports two kinds of taps by list position. A tap on the row body raises ItemClick, while a tap
 * on the select area or the check box raises CheckBoxClick. The holder is stored in the Tags of
 * the row, the row body, the select area and the check box, so each handler can find the row's
 * current position from whichever view fired. The check box mirrors each tool's
 * LogicAttributeIsSelected on every bind, and this adapter never writes that flag.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Tools;

namespace MidaTo.Android.Adapters
{
    public class ToolsSearchAdapter : MonoAdapter<Tool>
    {
        #region static fields

        public const int ROW_HEIGHT = 111;

        #endregion

        #region static properties and methods

        #endregion

        #region fields

        #endregion

        #region events

        /// <summary>
        /// Both events hide base members of the same name with new, so they reach only handlers
        /// attached through a ToolsSearchAdapter reference.
        /// </summary>
        public new event EventHandler<int> ItemClick;
        public new event EventHandler<int> CheckBoxClick;

        #endregion

        #region properties

        #endregion

        #region ctor

        public ToolsSearchAdapter(
            Context context,
            IList<Tool> source)
            : base(context, source)
        {
        }

        #endregion

        #region methods

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ToolsSearchItemHolder holder = null;

            Tool tool = this.objects[position];

            if (convertView == null)
            {
                convertView = this.inflater.Inflate(Resource.Layout.list_item_tools_search, null);
                convertView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                holder = new ToolsSearchItemHolder();

                holder.nameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.nameLabel);
                holder.numberTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.numberTextView);
                holder.locationTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.locationTextView);
                holder.categoryTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.categoryTextView);
                holder.selectedCheckBox = convertView.FindViewById<MidaToCheckBox>(Resource.Id.selectedCheckBox);
                holder.selectedCheckBox.Tag = holder; // will use this for events to get info in which list items the checkbox was clicked.
                convertView.Tag = holder;

                View itemView = convertView.FindViewById<LinearLayout>(Resource.Id.itemLinearLayout);
                itemView.Tag = holder; // will use this for events to get info in which list items the checkbox was clicked.
                // Click handlers are attached only here, when the row is first inflated, so
                // recycled rows do not collect extra handlers.
                itemView.Click += ItemLinearLayout_Click;

                View selectView = convertView.FindViewById<FrameLayout>(Resource.Id.selectFrameLayout);
                selectView.Tag = holder; // will use this for events to get info in which list items the checkbox was clicked.
                selectView.Click += SelectedFrameLayout_Click;
            }
            else
            {
                holder = (ToolsSearchItemHolder)convertView.Tag;
            }

            holder.nameTextView.Text = tool.Name;
            holder.numberTextView.Text = tool.InternalNumber;
            holder.locationTextView.Text = tool.Location != null ? tool.Location.Name : string.Empty;
            holder.categoryTextView.Text = tool.Category != null ? tool.Category.Name : string.Empty;
            // The handler is detached while Checked is set from the model and then attached again.
            // Without this, rebinding a recycled row would raise CheckBoxClick for a change the
            // user never made.
            holder.selectedCheckBox.CheckedChange -= SelectedCheckBox_CheckedChange;
            holder.selectedCheckBox.Checked = tool.LogicAttributeIsSelected;
            holder.selectedCheckBox.CheckedChange += SelectedCheckBox_CheckedChange;
            // Refreshed on every bind, so all Tags that share this holder report the row now
            // shown.
            holder.position = position;

            return convertView;
        }

        private void ItemLinearLayout_Click(object sender, EventArgs e)
        {
            LinearLayout clickedView = sender as LinearLayout;
            if (clickedView != null)
            {
                ToolsSearchItemHolder holder = clickedView.Tag as ToolsSearchItemHolder;
                if (holder != null)
                {
                    OnItemClick(holder.position);
                }
            }
        }

        /// <summary>
        /// Toggling Checked fires CheckedChange, which raises CheckBoxClick, so a tap on the frame
        /// is reported the same way as a tap on the box itself.
        /// </summary>
        private void SelectedFrameLayout_Click(object sender, EventArgs e)
        {
            FrameLayout clickedView = sender as FrameLayout;
            if (clickedView != null)
            {
                ToolsSearchItemHolder holder = clickedView.Tag as ToolsSearchItemHolder;
                if (holder != null)
                {
                    holder.selectedCheckBox.Checked = !holder.selectedCheckBox.Checked;
                }
            }
        }

        /// <summary>
        /// Only the position is passed on. A subscriber that wants the check to survive recycling
        /// must update the tool's LogicAttributeIsSelected, because GetView resets the box from it.
        /// </summary>
        private void SelectedCheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            MidaToCheckBox checkBox = sender as MidaToCheckBox;
            if (checkBox != null)
            {
                ToolsSearchItemHolder holder = checkBox.Tag as ToolsSearchItemHolder;
                if (holder != null)
                {
                    OnCheckBoxClick(holder.position);
                }
            }
        }

        protected void OnItemClick(int position)
        {
            var handler = ItemClick;
            if (handler != null)
            {
                handler(this, position);
            }
        }

        protected void OnCheckBoxClick(int position)
        {
            var handler = CheckBoxClick;
            if (handler != null)
            {
                handler(this, position);
            }
        }

        #endregion
    }

    /// <summary>
    /// Shared by the row and three of its child views through their Tags; position is the only
    /// field reassigned when the row is rebound.
    /// </summary>
    public class ToolsSearchItemHolder : Java.Lang.Object
    {
        public MidaToTextView nameTextView;
        public MidaToTextView numberTextView;
        public MidaToTextView locationTextView;
        public MidaToTextView categoryTextView;
        public MidaToCheckBox selectedCheckBox;

        public int position;
    }
}
