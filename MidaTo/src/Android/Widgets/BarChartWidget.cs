/*
 * Chart card with a main title, two subtitles and a stacked bar chart. Initialize inflates the
 * BarChartWidget layout into this view and caches the four child views. The three text properties
 * read and write those views directly, so they, like AddSerie, work only after Initialize has run;
 * before that the cached fields are null. Each series goes straight to the stacked bar chart, and
 * before it is added the chart's label count is set to that series' point count.
 */
using System;
using System.Linq;

using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Widgets;
using MidaTo.Android.Widgets.Interfaces;
using global::Android.Util;

namespace MidaTo.Android.Widgets
{
    public class BarChartWidget : MidaToWidgetBase, IBarChartTwoTitleWidget
    {
        private MidaToTextView titleTextView;
        private MidaToTextView firstTitleTextView;
        private MidaToTextView secondTitleTextView;
        private MidaToStackedBarChart stackedBarChartView;

        public string FirstTitle
        {
            get
            {
                return firstTitleTextView.Text;
            }
            set
            {
                firstTitleTextView.Text = value;
            }
        }

        public string SecondTitle
        {
            get
            {
                return secondTitleTextView.Text;
            }
            set
            {
                secondTitleTextView.Text = value;
            }
        }

        public string Title
        {
            get
            {
                return titleTextView.Text;
            }
            set
            {
                titleTextView.Text = value;
            }
        }

        public BarChartWidget(Context context) : base(context)
        {
        }

        public BarChartWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public BarChartWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public BarChartWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            LayoutInflater lv = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            // Passing this as the root attaches the inflated views to this widget, which is where
            // the following FindViewById calls search.
            lv.Inflate(Resource.Layout.BarChartWidget, this);
            titleTextView = FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            firstTitleTextView = FindViewById<MidaToTextView>(Resource.Id.firstTitleTextView);
            secondTitleTextView = FindViewById<MidaToTextView>(Resource.Id.secondTitleTextView);
            stackedBarChartView = FindViewById<MidaToStackedBarChart>(Resource.Id.stackedBarChartView);
        }

        public void AddSerie(MidaToChartValueSerie serie)
        {
            // The label count follows the series being added: a series with 7 points sets 7
            // labels, and when several series are added the last call decides. A null serie or
            // point list throws NullReferenceException.
            stackedBarChartView.SetLabelMaxNum(serie.mPointList.Count);
            stackedBarChartView.AddSerie(serie);
        }
    }
}
