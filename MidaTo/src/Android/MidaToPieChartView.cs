/*
 * Draws a pie chart with a legend list next to it. MidaToPieChartView inflates its layout, and its
 * SetSource passes the series to MidaToPieChart. The chart sums the values, turns each value into
 * a whole-degree Angle and paints the wedges clockwise from the top. MidaToPieChartViewAdapter
 * fills the legend with one coloured row per series. An empty series list shows the None label
 * over a single grey full circle.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToPieChartView : LinearLayout
    {
        private MidaToPieChart pieChart;

        private MidaToUntochuableListView pieChartLegends;

        public MidaToTextView LabelNone;

        public MidaToPieChartView(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToPieChartView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToPieChartView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToPieChartView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetGravity(GravityFlags.Center);

            // Child weights in the inflated layout are divided against a total of 2.
            WeightSum = 2;
            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            // Inflating with this view as the root attaches the layout's views as its children, so
            // the FindViewById calls below can find them.
            inflater.Inflate(Resource.Layout.MidaToPieChartView, this);

            pieChart = FindViewById<MidaToPieChart>(Resource.Id.pieChart);
            LabelNone = FindViewById<MidaToTextView>(Resource.Id.labelNone);
            pieChartLegends = FindViewById<MidaToUntochuableListView>(Resource.Id.pieChartLegends);

            // The None label stays hidden until SetSource receives an empty list.
            LabelNone.Visibility = ViewStates.Gone;
            LabelNone.Text = LocalizationManager.Translate("None");
        }

        public void SetSource(IList<MidaToPieChartSerie> source)
        {
            // The legend adapter is replaced on every call, so an empty source leaves an empty
            // legend.
            if (source.Count > 0)
            {
                pieChart.SetSource(source);
                pieChartLegends.Adapter = new MidaToPieChartViewAdapter(Context, source);
                LabelNone.Visibility = ViewStates.Gone;
            }
            else
            {
                LabelNone.Visibility = ViewStates.Visible;
                pieChartLegends.Adapter = new MidaToPieChartViewAdapter(Context, source);

                // With no data, one grey slice of value 1 is drawn so the chart shows a full
                // circle; Calculate recomputes its Angle from 1 out of a total of 1 as 360.
                var serie = new List<MidaToPieChartSerie>();
                serie.Add(new MidaToPieChartSerie { Angle = 360, Color = global::Android.Graphics.Color.Rgb(207, 207, 207), Value = 1 });

                pieChart.SetSource(serie);
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var size = MeasureSpec.GetSize(heightMeasureSpec);

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }

    public class MidaToPieChart : global::Android.Views.View
    {
        /// <summary>
        /// Sum of all series values from the last Calculate, used as the divisor for every slice's
        /// share.
        /// </summary>
        private double maxValue = 0;

        private global::Android.Graphics.Paint seriePaint;

        private global::Android.Graphics.RectF rectOval;

        private IList<MidaToPieChartSerie> series;

        public MidaToPieChart(global::Android.Content.Context context) : base(context)
        {
            Initialize();
        }

        public MidaToPieChart(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToPieChart(global::Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToPieChart(global::Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            series = new List<MidaToPieChartSerie>();

            seriePaint = new global::Android.Graphics.Paint();
            seriePaint.AntiAlias = true;
            seriePaint.Dither = true;
            seriePaint.SetStyle(global::Android.Graphics.Paint.Style.Fill);

            rectOval = new global::Android.Graphics.RectF();
        }

        public void SetSource(IList<MidaToPieChartSerie> source)
        {
            series = source;
            Calculate();

            Invalidate();
        }

        /// <summary>
        /// Draw reads only Angle, so this must run whenever the series change; SetSource calls it
        /// before Invalidate.
        /// </summary>
        protected void Calculate()
        {
            maxValue = 0;

            for (int i = 0; i < series.Count; i++)
            {
                maxValue += series[i].Value;
            }

            for (int i = 0; i < series.Count; i++)
            {
                var serie = series[i];
                // This works out to round(360 * Value / total). For example, values 1, 2 and 1
                // give a total of 4 and angles of 90, 180 and 90. The angle is written onto the
                // series objects that were passed to SetSource.
                serie.Angle = (int)Math.Round(360f / 100 * (serie.Value / (maxValue / 100)));
            }
        }

        public override void Draw(global::Android.Graphics.Canvas canvas)
        {
            // The oval takes the clip bounds, so the pie spans the whole drawable area.
            rectOval.Set(canvas.ClipBounds);

            // Android arc angles start at 3 o'clock and grow clockwise, so -90 puts the first
            // wedge at 12 o'clock; each later wedge starts where the previous one ended.
            int start = -90;
            int sweep = 0;

            for (int i = 0; i < series.Count; i++)
            {
                var serie = series[i];

                seriePaint.Color = serie.Color;

                sweep = serie.Angle;

                // Passing true for useCenter closes each arc through the centre, which draws a
                // filled wedge instead of a ring segment.
                canvas.DrawArc(rectOval, start, sweep, true, seriePaint);
                start += sweep;
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The width spec is passed for both dimensions, so the height is measured under the
            // same constraint as the width and an exact spec yields a square chart.
            base.OnMeasure(widthMeasureSpec, widthMeasureSpec);
        }
    }

    public class MidaToPieChartSerie
    {
        public double Value { get; set; }

        public global::Android.Graphics.Color Color { get; set; }

        public string Title { get; set; }

        public object Info { get; set; }

        /// <summary>
        /// Calculate overwrites this from Value and the series total on every SetSource, so any
        /// value set beforehand is replaced before drawing.
        /// </summary>
        public int Angle { get; set; }
    }

    public class MidaToPieChartViewAdapter : MonoAdapter<MidaToPieChartSerie>
    {
        public MidaToPieChartViewAdapter(Context context, IList<MidaToPieChartSerie> source) : base(context, source)
        {

        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // objects and inflater are inherited from the MonoAdapter base; position indexes the
            // list that was given to the constructor.
            var item = objects[position];

            if (convertView == null)
            {
                // Rows are inflated without a parent, so the layout's root size is dropped and a
                // full-width, 32 dp high row size is set here instead; recycled rows keep it.
                convertView = inflater.Inflate(Resource.Layout.MidaToPieChartViewAdapter, null);

                convertView.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ValueConverterManager.DpToPx(32));
            }

            // Only the colour swatch and the title depend on the item, so these two are rebound on
            // every call, including for recycled rows.
            convertView.FindViewById<View>(Resource.Id.pieChartLegendRectangle).SetBackgroundColor(item.Color);
            convertView.FindViewById<MidaToTextView>(Resource.Id.pieChartLegendText).Text = item.Title;

            return convertView;
        }
    }
}
