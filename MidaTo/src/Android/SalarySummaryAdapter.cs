/*
 * Shows salary summary groups as one flat list: each Summary contributes its Items, and Count is
 * the total across all groups. GetView maps a flat position back to a group index and an item
 * index. It shows the group's name as a section title on that group's first item and darkens the
 * last item of the first group. Row views are recycled with a view holder stored in the view's
 * Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaTo.Shared.Models.WorkHours;
using global::Android.Widget;
using global::Android.Views;
using global::Android.Content;
using global::Android.Graphics;

namespace MidaTo.Android
{
    /// <summary>
    /// Salary Summary ListView adapter.
    /// </summary>
    internal class SalarySummaryAdapter : BaseAdapter
    {

        /// <summary>
        /// Default gray for names and values; sumTextColor is darker and used only for the last row
        /// of the first group.
        /// </summary>
        private static readonly Color regularTextColor = new Color(102, 102, 102);
        private static readonly Color sumTextColor = new Color(54, 54, 54);

        private LayoutInflater inflater;
        private List<Summary> list;

        public SalarySummaryAdapter(LayoutInflater inflater, List<Summary> list)
        {
            this.inflater = inflater;
            this.list = list;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            SalarySummaryViewHolder viewHolder;
            if (view == null)
            {
                view = this.inflater.Inflate(Resource.Layout.mobile_salary_summary_item, null);

                // Looks up the child views once per inflated row; recycled rows reuse the holder
                // stored in Tag.
                viewHolder = new SalarySummaryViewHolder
                {
                    TopSeparator = view.FindViewById<View>(Resource.Id.topSeparatorView),
                    TopSpace = view.FindViewById<View>(Resource.Id.topSpaceView),
                    SectionTitleLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.sectionTitleLinearLayout),
                    SectionTitleTextView = view.FindViewById<MidaToTextView>(Resource.Id.sectionTitleTextView),
                    TitleTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView),
                    ValueTextView = view.FindViewById<MidaToTextView>(Resource.Id.valueTextView)
                };

                view.Tag = viewHolder;
            }
            else
            {
                viewHolder = (SalarySummaryViewHolder)view.Tag;
            }

            //Find out group and item index with position.
            int groupIndex = 0;
            int itemIndex = 0;
            int count = 0;

            // Adds each group's item count until the running total passes position, then subtracts
            // the current group so count holds the items before it. Example: for groups of 3 and 4
            // items and position 5, 5 < 3 fails, then 5 < 7 holds, giving groupIndex 1, count 3
            // and itemIndex 2.
            foreach (Summary sum in this.list)
            {
                count = count + sum.Items.Count;
                if (position < count)
                {
                    count = count - sum.Items.Count;
                    break;
                }

                groupIndex++;
            }

            itemIndex = position - count;

            WageSummaryItem item = this.list[groupIndex].Items[itemIndex];

            //Check whether display section title.
            if (itemIndex == 0)
            {
                // Inside this branch itemIndex is 0, so this is true only for the first group: the
                // very first row has no separator or space above its title.
                viewHolder.TopSeparator.Visibility = itemIndex == groupIndex && groupIndex == 0 ? ViewStates.Gone : ViewStates.Visible;
                viewHolder.TopSpace.Visibility = itemIndex == groupIndex && groupIndex == 0 ? ViewStates.Gone : ViewStates.Visible;

                viewHolder.SectionTitleLinearLayout.Visibility = ViewStates.Visible;
                viewHolder.SectionTitleTextView.Text = list[groupIndex].Name;
            }
            else
            {
                viewHolder.SectionTitleLinearLayout.Visibility = ViewStates.Gone;
            }

            // Rows with neither a name nor a value hide both texts, but the row itself stays in
            // the list.
            bool hidden = string.IsNullOrWhiteSpace(item.Name) && string.IsNullOrWhiteSpace(item.DisplayValue);
            // Only the last item of the first group gets the darker color; for example, with 3
            // items in group 0, the row with itemIndex 2.
            bool sumLabel = groupIndex == 0 && itemIndex + 1 == this.list[0].Items.Count;

            viewHolder.TitleTextView.SetTextColor(sumLabel ? sumTextColor : regularTextColor);
            viewHolder.ValueTextView.SetTextColor(sumLabel ? sumTextColor : regularTextColor);

            viewHolder.TitleTextView.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            viewHolder.ValueTextView.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;

            viewHolder.TitleTextView.Text = item.Name;
            viewHolder.ValueTextView.Text = item.DisplayValue;

            return view;
        }

        public override int Count
        {
            get
            {
                // Recomputed on every call. An empty group adds nothing, and the walk in GetView
                // skips it, so its title is never shown.
                return this.list.Sum(i => i.Items.Count);
            }
        }

        /// <summary>
        /// Holds a row's child views; it derives from Java.Lang.Object so it can be stored in
        /// View.Tag.
        /// </summary>
        class SalarySummaryViewHolder : Java.Lang.Object
        {
            public LinearLayout SectionTitleLinearLayout { get; set; }

            public View TopSeparator { get; set; }

            public View TopSpace { get; set; }

            public MidaToTextView SectionTitleTextView { get; set; }

            public MidaToTextView TitleTextView { get; set; }

            public MidaToTextView ValueTextView { get; set; }
        }
    }
}
