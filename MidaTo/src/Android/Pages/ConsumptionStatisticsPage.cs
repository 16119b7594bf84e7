/*
 * Shows consumption statistics from the shared GoodsViewModel for the period held in its
 * StatisticsFilter, with a button to pick another period and a close button. OnCreateView only
 * looks up the views. Each OnResume marks the filter as consumption, loads statistics behind a
 * progress message, and then calls Initialize, which sets the period text and builds a new adapter
 * over ViewModel.GoodsStatistics. The list therefore has no adapter until the first load has
 * finished.
 */
using System;
using System.Linq;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Helpers;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Android.Pages.Mobile.Selectors;
using MidaTo.Shared.Models.Goods.Transportation;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages
{
    public class ConsumptionStatisticsPage : BasePage
    {
        private ListView listView;
        private GoodsStatisticsListAdpter adapter;
        private FrameLayout closeButton;
        private FrameLayout changePeriodView;

        private MidaToTextView changePerioDokTextView;
        private MidaToTextView periodTextView;

        public GoodsViewModel ViewModel { get { return GoodsViewModel.Instance; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.GoodsStatisticsPage, null);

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
            // The same filter object is used by the production and transportation statistics
            // pages, which set their own GoodsType, so it is set again on every resume before
            // loading.
            ViewModel.StatisticsFilter.GoodsType = GoodsType.Consumption;
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            await ViewModel.GetGoodsStatisticsAsync(GoodsType.Consumption);


            ProgressManager.End();

            // Initialize runs after the await, so the adapter is built over the freshly loaded
            // GoodsStatistics and the period text reflects the current filter.
            Initialize();
        }


        public override void OnPause()
        {
            base.OnPause();
        }

        void Initialize()
        {
            changePerioDokTextView.Text = LocalizationManager.Translate("ChangePeriod");
            periodTextView.Text = ViewModel.StatisticsFilter.PeriodDisplay;
            // A new adapter is created on each call, replacing the one from the previous resume.
            adapter = new GoodsStatisticsListAdpter(Activity, ViewModel.GoodsStatistics);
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
            // The callback ignores its third argument. It writes the chosen start and end into the
            // shared filter and reloads consumption statistics. It does not rebuild the adapter or
            // the period text, because only Initialize sets those.
            NavigationManager.ForwardToGoodsStatisticsFilterPage(new DatePeriodCallback(async (from, to,_) =>
            {
                ViewModel.StatisticsFilter.PeriodStart = from;
                ViewModel.StatisticsFilter.PeriodEnd = to;

                await ViewModel.GetGoodsStatisticsAsync(GoodsType.Consumption);
            }));
        }

        void CloseButton_Click(object sender, EventArgs e)
        {
            NavigationManager.Backward(false, 1);
        }
    }
}
