/*
 * Shows one page of a DayTool list as a horizontal row of day cells, using the page start and size
 * given by its owner. OnCreateView makes the row, Initialize fills it, and Update empties and
 * refills the same row from the list. A tapped cell is forwarded to the adapter, which reads the
 * cell's list index from its Tag.
 */
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using AndroidX.Fragment.App;
using MidaTo.Geopositioning;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Widgets;
using System;
using System.Collections.Generic;
using XamSvg;

namespace MidaTo.Android
{
    public class TabletToolsTopBarWidgetItem : AndroidX.Fragment.App.Fragment
    {
        private IList<DayTool> source;
        private int startIndex;
        private int itemsPerPage;
        private IClickableAdapter adapter;
        private global::Android.Widget.LinearLayout currentView;

        public int Position { get; set; }

        /// <summary>
        /// Every field keeps its default here, so itemsPerPage is zero, the loop in Initialize
        /// never runs, and the page is an empty row.
        /// </summary>
        public TabletToolsTopBarWidgetItem() : base()
        {
        }

        public TabletToolsTopBarWidgetItem(IList<DayTool> source, int startIndex, int itemsPerPage, IClickableAdapter adapter) : base()
        {
            this.source = source;
            this.startIndex = startIndex;
            this.itemsPerPage = itemsPerPage;
            this.adapter = adapter;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Each cell has weight 1 against a WeightSum of itemsPerPage, so a cell gets one
            // page-slot share of the space left after the fixed-width dividers, even when the page
            // is short.
            currentView = new global::Android.Widget.LinearLayout(Activity) { WeightSum = itemsPerPage };
            currentView.ScaleX = -1;
            currentView.SetGravity(GravityFlags.Right);
            return Initialize(currentView);
        }

        View Initialize(global::Android.Widget.LinearLayout view)
        {
            if (view != null)
            {
                for (int i = 0; i < itemsPerPage; i++)
                {
                    var idx = startIndex + i;
                    if (idx >= source.Count)
                        return view;

                    var currentWorkhourItem = BuildWorkhourItem(source[idx]);
                    // Absolute index into source rather than the position on this page, so the
                    // click handler needs no page offset.
                    currentWorkhourItem.Tag = idx;
                    currentWorkhourItem.Click += WorkhourItem_Click;

                    view.AddView(currentWorkhourItem, 0);

                    if (idx < source.Count - 1 && i < itemsPerPage - 1)
                        view.AddView(BuildSeparator(), 0);
                }
            }

            return view;
        }

        public void Update()
        {
            // Clears first because Initialize only adds views; without it every refresh would
            // append a second copy of the cells.
            currentView.RemoveAllViews();
            Initialize(currentView);
        }

        protected void WorkhourItem_Click(object sender, EventArgs e)
        {
            if (adapter != null)
                adapter.PerformItemClick(sender);
        }

        public MidaToWorkhourItem BuildWorkhourItem(DayTool source)
        {
            return new MidaToWorkhourItem(Activity, source.AmountName, source.DayName, source.Date.ToString("ddd"))
            {
                LayoutParameters = new global::Android.Widget.LinearLayout.LayoutParams(0, global::Android.Widget.LinearLayout.LayoutParams.MatchParent) { Weight = 1 },
                IsToday = !DeviceManager.IsTablet,
                IsHighlighted = source.Date.DayOfWeek == DayOfWeek.Sunday,
            };
        }

        public View BuildSeparator()
        {
            View view = new View(Activity);
            // The divider is 1 dp wide with no weight, so it takes fixed space before the weighted
            // cells share the rest.
            var layoutParams = new global::Android.Widget.LinearLayout.LayoutParams(ValueConverterManager.DpToPx(1), global::Android.Widget.LinearLayout.LayoutParams.MatchParent);
            layoutParams.TopMargin = ValueConverterManager.DpToPx(20);
            layoutParams.BottomMargin = ValueConverterManager.DpToPx(11);
            view.LayoutParameters = layoutParams;
            view.SetBackgroundColor(Color.Argb(38, 75, 76, 76));

            return view;
        }
    }
}
