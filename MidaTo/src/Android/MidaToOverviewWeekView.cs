/*
 * One week entry in an overview, with a title, an arrow image and a circle chart inflated from
 * overview_circle_item in every constructor. Clicks on the chart are raised again as
 * CircleChartClicked with this view as the sender. That sender carries the Position and Title the
 * caller set.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Graphics;

namespace MidaTo.Android
{
    public class MidaToOverviewWeekView : LinearLayout
    {
        private MidaToTextView titleTextView;
        private ImageView arrowImageView;
        private MidaToOverviewCircleChart circleChart;

        public int Position { get; set; }
        /// <summary>
        /// Reads and writes the inflated text view directly with no null check, so it depends on
        /// Initialize having found bitmap_content.
        /// </summary>
        public string Title { get { return titleTextView.Text; } set { titleTextView.Text = value; } }
        public event EventHandler CircleChartClicked;
        public Bitmap ArrowBitmap { set { arrowImageView.SetImageBitmap(value); } }
        public MidaToOverviewCircleChart CircleChart { get { return circleChart; } }

        public MidaToOverviewWeekView(Context context) : base(context) { Initialize(); }
        public MidaToOverviewWeekView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }
        public MidaToOverviewWeekView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public MidaToOverviewWeekView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }
        protected void Initialize()
        {
            var view = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.overview_circle_item, this);
            titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.bitmap_content);
            arrowImageView = view.FindViewById<ImageView>(Resource.Id.overview_arrow);
            circleChart = view.FindViewById<MidaToOverviewCircleChart>(Resource.Id.overview_circle_chart);
            // Subscribed once per instance, when the view is built.
            circleChart.Click += CircleChart_Click;
        }
        protected void CircleChart_Click(object sender, EventArgs e)
        {
            // With no subscribers the chart click is ignored.
            if (CircleChartClicked != null)
                CircleChartClicked(this, EventArgs.Empty);
        }
    }
}
