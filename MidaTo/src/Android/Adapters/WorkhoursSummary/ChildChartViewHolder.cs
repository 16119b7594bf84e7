/*
 * Holds a chart row's pie chart, list view and legend container so a reused row can be refilled
 * from its Tag.
 */
using System;
using global::Android.Graphics.Drawables;
using global::Android.Widget;
using Java.Lang;

namespace MidaTo.Android.Adapters.WorkhoursSummary
{
    public class ChildChartViewHolder : Java.Lang.Object
    {
        public MidaToPieChartView PieChartView { get; set; }
        public MidaToUntochuableListView ListView { get; set; }
        public FrameLayout LegendContainer { get; set; }
    }
}
