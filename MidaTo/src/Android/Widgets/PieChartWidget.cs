/*
 * Chart card holding a title and a pie chart. Initialize inflates the PieChartWidget layout into
 * this view and caches both child views. Title reads and writes the title text view, and SetSource
 * hands the series list straight to the pie chart, so both depend on Initialize having run; before
 * it the fields are null.
 */
using System;
using System.Collections.Generic;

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
    public class PieChartWidget : MidaToWidgetBase, IPieChartWidget, IWidget
    {
        private MidaToTextView titleTextView;
        private MidaToPieChartView pieChartView;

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

        public PieChartWidget(Context context) : base(context)
        {
        }

        public PieChartWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PieChartWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PieChartWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            LayoutInflater lv = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            // Passing this as the root attaches the inflated layout to this widget, so
            // FindViewById can locate the two children.
            lv.Inflate(Resource.Layout.PieChartWidget, this);
            titleTextView = FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            pieChartView = FindViewById<MidaToPieChartView>(Resource.Id.pieChartView);
        }

        public void SetSource(IList<MidaToPieChartSerie> source)
        {
            pieChartView.SetSource(source);
        }
    }
}
