/*
 * Shows production statistics from the shared GoodsViewModel for the period held in its
 * StatisticsFilter, with a period selector and a close button. Views are looked up in
 * OnCreateView, but no data is bound there. Every OnResume marks the shared filter as production,
 * awaits GetGoodsStatisticsAsync behind a progress message, and then calls Initialize to fill the
 * period text and bind a fresh adapter over ViewModel.GoodsStatistics. The period selector only
 * changes the filter and reloads, and the list is rebuilt the next time Initialize runs.
 */
using System;
using System.Linq;
using global::Android.App;
using global::Android.Content.PM;
using global::Android.Net;
using global::Android.OS;
using global::Android.Provider;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using Java.IO;
using Newtonsoft.Json;
using MidaTo.Android.Adapters;
using MidaTo.Android.Helpers;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Android.Pages.Mobile.Selectors;
using MidaTo.Android;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Contacts;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Transportation;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using Environment = global::Android.OS.Environment;
using String = System.String;
using Uri = global::Android.Net.Uri;

namespace MidaTo.Android.Pages
{
    public class ProductionStatisticsPage : BasePage
    {

        private ListView listView;
        private FrameLayout closeButton;
        private FrameLayout changePeriodView;
        
        private MidaToTextView changePerioDokTextView;
        private MidaToTextView periodTextView;
        private GoodsStatisticsListAdpter adapter;

        /// <summary>
        /// The singleton is shared with the consumption and transportation statistics pages, so
        /// GoodsStatistics and StatisticsFilter hold whichever goods type was loaded last.
        /// </summary>
        public GoodsViewModel ViewModel { get { return GoodsViewModel.Instance; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Uses its own ProductionStatisticsPage layout, but the ids it looks up match those
            // used by the other statistics pages.
            var view = inflater.Inflate(Resource.Layout.ProductionStatisticsPage, null);

            listView = view.FindViewById<ListView>(Resource.Id.ListView);
            closeButton = view.FindViewById<FrameLayout>(Resource.Id.CloseButton);
            changePeriodView = view.FindViewById<FrameLayout>(Resource.Id.ChangePeriodView);
            changePerioDokTextView = view.FindViewById<MidaToTextView>(Resource.Id.ChangePeriodTextView);
            periodTextView = view.FindViewById<MidaToTextView>(Resource.Id.PeriodTextView);

            return view;
        }

        public override async void OnResume()
        {
            base.OnResume();
            // GoodsType is written before the load on each resume, because another statistics page
            // may have left the shared filter set to its own type.
            ViewModel.StatisticsFilter.GoodsType = GoodsType.Production;
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            await ViewModel.GetGoodsStatisticsAsync(GoodsType.Production);


            // The progress message ends once the await completes. The load's result is not
            // inspected here.
            ProgressManager.End();

            // Initialize must follow the load so that it binds the newly loaded GoodsStatistics
            // rather than the previous contents.
            Initialize();
        }


        public override void OnPause()
        {
            base.OnPause();
        }

        void Initialize()
        {
            changePerioDokTextView.Text = LocalizationManager.Translate("ChangePeriod");
            // Constructing the adapter before setting the period text is harmless; the list is
            // only bound on the last line.
            adapter = new GoodsStatisticsListAdpter(Activity, ViewModel.GoodsStatistics);
            periodTextView.Text = ViewModel.StatisticsFilter.PeriodDisplay;
            listView.Adapter = adapter;
        }



        protected override void AssignEvents()
        {
            changePeriodView.Click += ChangePeriodView_Click;
            closeButton.Click += CloseButton_Click;
        }

        protected override void UnassignEvents()
        {
            changePeriodView.Click -= ChangePeriodView_Click;
            closeButton.Click -= CloseButton_Click;
        }

        void ChangePeriodView_Click(object sender, EventArgs e)
        {
            // The third callback argument is discarded. The chosen dates overwrite PeriodStart and
            // PeriodEnd on the shared filter before production statistics are reloaded, and the
            // adapter and period text are left as they are.
            NavigationManager.ForwardToGoodsStatisticsFilterPage(new DatePeriodCallback(async (from, to, _) =>
            {
                ViewModel.StatisticsFilter.PeriodStart = from;
                ViewModel.StatisticsFilter.PeriodEnd = to;
                await ViewModel.GetGoodsStatisticsAsync(GoodsType.Production);
            }));
        }

        void CloseButton_Click(object sender, EventArgs e)
        {
            // Closing goes back through NavigationManager rather than finishing the activity.
            NavigationManager.Backward(false, 1);
        }
    }
}
