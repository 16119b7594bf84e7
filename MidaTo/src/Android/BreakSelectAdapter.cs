/*
 * Supplies list rows for WorkhourDayBreak items, each drawn as a MidaToUniversalSelectItem that
 * shows the break's Name and is marked selected when the break's Value equals SelectedTime.
 * GetView either builds a new row or reuses a recycled one, keeping a
 * UniversalSelectAdapterItemHolder in the row's Tag so a reused row only needs its text, position
 * and state reset. The adapter reads the caller's list directly, and UpdateAll swaps in a new list
 * and asks the list view to redraw. SelectedView is set as a side effect of drawing the matching
 * row.
 */
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using System;
using System.Collections.Generic;
using AndroidX.Core.Util;
using MidaTo.Shared.Models;

namespace MidaTo.Android
{
	public class BreakSelectAdapter : BaseAdapter<WorkhourDayBreak>, ISelectableViewAdapter
	{
        /// <summary>
        /// Row height in dp, converted to pixels in GetView; being public, static and mutable, a
        /// change affects only rows created after it.
        /// </summary>
        public static int ITEM_HEIGHT = 55;
        private bool selectionEnabled = true;
        private LayoutInflater inflater;
        private Context context;       
        private TimeSpan selectedTime;
        /// <summary>
        /// The caller's list itself, read by Count, the indexer and GetView, so changes to it show
        /// only once NotifyDataSetChanged runs.
        /// </summary>
        private IList<WorkhourDayBreak> objects;

        /// <summary>
        /// Assigned only while GetView draws the row that matches SelectedTime and never cleared
        /// here, so it holds the last matching row rendered.
        /// </summary>
        public MidaToUniversalSelectItem SelectedView { get; set; }
        /// <summary>
        /// Setting this does not redraw anything; the new value is compared on the next GetView
        /// call, for example after NotifyDataSetChanged.
        /// </summary>
        public TimeSpan SelectedTime
        {
            get
            {
                return this.selectedTime;
            }
            set
            {
                this.selectedTime = value;
            }
        }
        public override int Count => this.objects.Count;
        public bool SelectionEnabled
        {
            get
            {
                return this.selectionEnabled;
            }
            set
            {
                this.selectionEnabled = value;
            }
        }

        public override WorkhourDayBreak this[int index] => this.objects[index];

        public WorkhourDayBreak GetItem(int position)
        {
            return this.objects[position];
        }
        public BreakSelectAdapter(Context context, IList<WorkhourDayBreak> source)
        {
            inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            this.context = context;
            objects = source;
        }

        /// <summary>
        /// Recycled rows are reused only when convertView is a MidaToUniversalSelectItem;
        /// anything else gets a new row and holder.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = convertView as MidaToUniversalSelectItem;
            UniversalSelectAdapterItemHolder holder = null;
            var source = objects[position];            
            if (item == null)
            {
                item = new MidaToUniversalSelectItem(this.context, this);
                // Inflated without a parent and then wrapped in the select item; the container
                // layout is hidden so only the title is visible.
                var view = inflater.Inflate(Resource.Layout.universal_select_item, null);
                var itemContainerLayout = view.FindViewById<MidaToFavoriteLayout>(Resource.Id.field_select_container_layout);
                var title = view.FindViewById<MidaToTextView>(Resource.Id.field_select_item_title_tv);
                item.AddView(view);
                itemContainerLayout.Visibility = ViewStates.Gone;
                // -1 is MatchParent for the width; the height is ITEM_HEIGHT dp passed through
                // DpToPx.
                item.LayoutParameters = new AbsListView.LayoutParams(-1, ValueConverterManager.DpToPx(ITEM_HEIGHT));
                holder = new UniversalSelectAdapterItemHolder();
                holder.title = title;
                item.Tag = holder;
            }
            else
            {
                holder = item.Tag as UniversalSelectAdapterItemHolder;
            }
            // TimeSpan equality compares ticks, so a break of 00:30 matches a selectedTime of
            // 00:30; both branches set the state because a recycled row keeps whatever state it
            // was last given.
            if (source.Value == this.selectedTime)
            {
                item.ChangeState(UniversalSelectItemState.Selected);
                this.SelectedView = item;
            }
            else
            {
                item.ChangeState(UniversalSelectItemState.Normal);
            }
            holder.title.Text = source.Name;
            holder.position = position;
            item.Position = position;
            return item;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Stores the reference, not a copy; passing null makes the next Count read throw a
        /// NullReferenceException.
        /// </summary>
        public virtual void UpdateAll(IList<WorkhourDayBreak> collection)
        {
            objects = collection;
            NotifyDataSetChanged();
        }
    }
}
