/*
 * Shows a WorkhourSummary as an expandable list in which each entry of model.Items becomes a group
 * header. A group's children are a chart row at position zero followed by the group's items, each
 * shifted down by one position. GetChildType picks the row kind from the child position, and
 * GetChildView keeps that kind under a separate tag key so it can tell whether a recycled view
 * fits, while the holder sits in the plain Tag. Pie slices come from the group's TopItems and are
 * coloured by index from a five-colour palette. The expand and collapse callbacks write IsExpanded
 * onto the model, and GetGroupView reads it to turn the arrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Android.Adapters.WorkhoursSummary
{
    /// <summary>
    /// An expandable list where each group shows a pie chart row first, followed by one row per
    /// item of the group.
    /// </summary>
    public class WorkhoursSummaryAdapter : BaseExpandableListAdapter
    {
        /// <summary>
        /// Used to get the layout inflater service in both the group and the child view methods.
        /// </summary>
        private Context context;
        private WorkhourSummary model;
        private IList<Color> palette;
        private string CHILD_TYPE_TAG;
        /// <summary>
        /// These values are stored under the child_type_tag key and returned by GetChildType, so
        /// they must stay within zero to ChildTypeCount minus one.
        /// </summary>
        private const int CHILD_TYPE_CHART = 0;
        private const int CHILD_TYPE_DATA = 1;
        /// <summary>
        /// Converted to pixels through DpToPx on each bind and used as the height of both group
        /// headers and data rows.
        /// </summary>
        private const int ROW_HEIGHT_DP = 60;

        public WorkhoursSummaryAdapter(Context context, WorkhourSummary model)
        {
            this.context = context;
            this.model = model;
            // The palette must exist before any chart row binds, because ColorFromPalette reads
            // it.
            InitializePalette();
        }

        /// <summary>
        /// The child index is an index into the group's item list, not a list child position;
        /// GetChildView passes childPosition minus one. A new ChildModel is built with the name and
        /// display value on each call.
        /// </summary>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            var child = this.model.Items[groupPosition].Items[childPosition];
            var model = new ChildModel
            {
                Name = child.Name,
                Value = child.DisplayValue
            };

            return model;
        }

        /// <summary>
        /// Ids are positions within a group, so different groups share the same ids.
        /// </summary>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // One extra child is counted for the chart row at position zero.
            return this.model.Items[groupPosition].Items.Count + 1;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            ChildViewHolder childViewHolder = null;
            ChildChartViewHolder childChartViewHolder = null;

            var childType = GetChildType(groupPosition, childPosition);

            // A recycled view is only reused when its type tag matches; otherwise a chart view
            // could be bound as a data row, or the other way round.
            if (convertView == null || (int)convertView.GetTag(Resource.Id.child_type_tag) != childType)
            {
                // The inflater is only fetched when a new view has to be created.
                var inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);

                switch (childType)
                {
                    case CHILD_TYPE_CHART:
                        convertView = inflater.Inflate(Resource.Layout.listitem_summary_extended_chart, null);

                        childChartViewHolder = new ChildChartViewHolder()
                        {
                            PieChartView = convertView.FindViewById<MidaToPieChartView>(Resource.Id.pieChartView),
                            LegendContainer = convertView.FindViewById<FrameLayout>(Resource.Id.legend_container),
                            ListView = convertView.FindViewById<MidaToUntochuableListView>(Resource.Id.listView)
                        };

                        // The type is kept under its own resource key so that the plain Tag stays
                        // free for the holder.
                        convertView.SetTag(Resource.Id.child_type_tag, CHILD_TYPE_CHART);
                        convertView.Tag = childChartViewHolder;
                        break;

                    case CHILD_TYPE_DATA:
                        convertView = inflater.Inflate(Resource.Layout.listitem_workhours_summary, null);

                        childViewHolder = new ChildViewHolder()
                        {
                            NameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.name),
                            ValueTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.valueTextView)
                        };

                        // Data rows get a fixed height of 60 dp, whether or not the inflated view
                        // already has layout parameters.
                        if (convertView.LayoutParameters == null)
                        {
                            convertView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(ROW_HEIGHT_DP));
                        }
                        else
                        {
                            convertView.LayoutParameters.Height = ValueConverterManager.DpToPx(ROW_HEIGHT_DP);
                        }

                        convertView.SetTag(Resource.Id.child_type_tag, CHILD_TYPE_DATA);
                        convertView.Tag = childViewHolder;
                        break;
                };
            }
            else
            {
                switch (childType)
                {
                    case CHILD_TYPE_CHART:
                        // The cast uses as, so a Tag that is not the expected holder leaves it
                        // null and the binding below skips the row.
                        childChartViewHolder = convertView.Tag as ChildChartViewHolder;
                        break;

                    case CHILD_TYPE_DATA:
                        childViewHolder = convertView.Tag as ChildViewHolder;
                        break;
                }
            }

            switch (childType)
            {
                case CHILD_TYPE_CHART:
                    // The slice list is rebuilt each time the chart row binds, so it follows the
                    // current TopItems.
                    var pieSource = GetSourceForPieChart(groupPosition);
                    if (childChartViewHolder != null)
                    {
                        childChartViewHolder.PieChartView.SetSource(pieSource);
                        // With no pie slices the legend is made invisible but keeps its space in
                        // the layout.
                        if (pieSource.Count == 0)
                        {
                            childChartViewHolder.LegendContainer.Visibility = ViewStates.Invisible;
                        }
                        else
                        {
                            childChartViewHolder.LegendContainer.Visibility = ViewStates.Visible;
                            // When there are slices, the legend is made to fill its parent's
                            // height.
                            childChartViewHolder.LegendContainer.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;
                        }

                        // Both views are invalidated so they redraw with the new source.
                        childChartViewHolder.ListView.Invalidate();
                        childChartViewHolder.LegendContainer.Invalidate();
                    }
                    break;

                case CHILD_TYPE_DATA:
                    // The index is lowered by one because position zero is the chart row, so data
                    // row 1 shows item 0.
                    var model = (ChildModel)GetChild(groupPosition, childPosition - 1);
                    if (childViewHolder != null)
                    {
                        childViewHolder.NameTextView.Text = model.Name;
                        childViewHolder.ValueTextView.Text = model.Value;
                    };
                    break;
            };

            // Children are disabled so tapping a row does nothing, even though IsChildSelectable
            // returns true.
            convertView.Enabled = false;
            return convertView;
        }

        /// <summary>
        /// Builds one slice for each TopItems entry, in order, and slice i takes palette colour i;
        /// with seven top items, the sixth and seventh slices are white.
        /// </summary>
        private IList<MidaToPieChartSerie> GetSourceForPieChart(int groupPosition)
        {
            var retVal = new List<MidaToPieChartSerie>();

            for (int i = 0; i < this.model.Items[groupPosition].TopItems.Count; ++i)
            {
                var pieSerie = new MidaToPieChartSerie()
                {
                    Title = this.model.Items[groupPosition].TopItems[i].Name,
                    Value = this.model.Items[groupPosition].TopItems[i].Value,
                    Color = ColorFromPalette(i)
                };
                retVal.Add(pieSerie);
            }
            return retVal;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            // The group name is returned as the group object; GetGroupView casts it back to a
            // string.
            return this.model.Items[groupPosition].Name;
        }

        public override long GetGroupId(int groupPosition)
        {
            // Group ids are positions, which matches HasStableIds returning false.
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            GroupViewHolder holder;

            if (convertView == null)
            {
                var inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
                convertView = inflater.Inflate(Resource.Layout.listitem_summary_expandable_group, null);

                var textView = convertView.FindViewById<MidaToTextView>(Resource.Id.textView);
                var svgImageView = convertView.FindViewById<XamSvg.SvgImageView>(Resource.Id.svgImageView);

                holder = new GroupViewHolder()
                {
                    GroupTextView = textView,
                    SvgImageView = svgImageView
                };

                convertView.Tag = holder;
            }
            else
            {
                // This is a direct cast, which holds because a single group view type means every
                // recycled group view was built here with a GroupViewHolder.
                holder = (GroupViewHolder)convertView.Tag;
            }

            string groupText = (string)GetGroup(groupPosition);
            holder.GroupTextView.Text = groupText;
            // The arrow is turned 180 degrees for open groups, using the expanded state kept on
            // the model.
            holder.SvgImageView.Rotation = (this.model.Items[groupPosition].IsExpanded) ? 180 : 0;

            // Headers get the same fixed 60 dp height as data rows.
            if (convertView.LayoutParameters == null)
            {
                convertView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(ROW_HEIGHT_DP));
            }
            else
            {
                convertView.LayoutParameters.Height = ValueConverterManager.DpToPx(ROW_HEIGHT_DP);
            }

            convertView.Invalidate();

            return convertView;
        }

        public override int GetChildType(int groupPosition, int childPosition)
        {
            // Position zero is always the chart row, even for a group with no items, where the
            // chart is its only child.
            if (childPosition == 0)
                return CHILD_TYPE_CHART;
            else
                return CHILD_TYPE_DATA;
        }

        public override void OnGroupCollapsed(int groupPosition)
        {
            base.OnGroupCollapsed(groupPosition);

            // The expanded flag is stored on the model so the arrow state is redrawn correctly
            // when the view is reused.
            this.model.Items[groupPosition].IsExpanded = false;
        }

        public override void OnGroupExpanded(int groupPosition)
        {
            base.OnGroupExpanded(groupPosition);

            // Sets the flag after the base call, the same way OnGroupCollapsed clears it.
            this.model.Items[groupPosition].IsExpanded = true;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        public override int GroupTypeCount
        {
            get
            {
                // With one group type, any recycled header view passed to GetGroupView came from
                // this method.
                return 1;
            }
        }

        public override int ChildTypeCount
        {
            get
            {
                // Two view types, the chart row and the data row, must match the values returned
                // by GetChildType.
                return 2;
            }
        }

        public override int GroupCount
        {
            get
            {
                return this.model.Items.Count;
            }
        }

        public override bool HasStableIds
        {
            get
            {
                // Ids are positions and are not tied to the data, so the list is told they are not
                // stable.
                return false;
            }
        }

        private void InitializePalette()
        {
            // Five colours, used in order for the first five pie slices of a group.
            this.palette = new List<Color>()
            {
                Color.Rgb(120, 181, 92),
                Color.Rgb(207, 207, 207),
                Color.Rgb(255, 220, 88),
                Color.Rgb(62, 176, 255),
                Color.Rgb(121, 120, 121)
            };
        }

        private Color ColorFromPalette(int index)
        {
            // An index past the end of the palette gives white; with five colours, index 5 and
            // higher are white.
            if (index >= this.palette.Count)
                return Color.White;

            return this.palette[index];
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so GetChild can return it as the child object.
    /// </summary>
    public class ChildModel : Java.Lang.Object
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
