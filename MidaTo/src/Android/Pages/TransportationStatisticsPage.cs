/*
 * Shows transport statistics from the shared GoodsViewModel for the period in its
 * StatisticsFilter, with a period selector and a close button. OnCreateView only looks up views.
 * OnResume sets the shared filter's GoodsType to transportation, loads statistics while a progress
 * message is shown, and then Initialize writes the period text and binds a new adapter over
 * ViewModel.GoodsStatistics. Choosing a new period updates the filter and reloads without
 * rebinding the list.
 */
using System;
using System.Linq;
using global::Android.App;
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
using MidaTo.Shared;

namespace MidaTo.Android.Pages
{
    public class TransportationStatisticsPage : BasePage
    {

        private ListView listView;
        private FrameLayout closeButton;
        private FrameLayout changePeriodView;
        
        private MidaToTextView changePerioDokTextView;
        private MidaToTextView periodTextView;
        private GoodsStatisticsListAdpter adapter;


        /// <summary>
        /// The same GoodsViewModel.Instance backs the consumption and production statistics pages,
        /// so GoodsStatistics holds whatever type was loaded most recently.
        /// </summary>
        public GoodsViewModel ViewModel { get { return GoodsViewModel.Instance; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.TransportationStatisticsPage, null);

            changePeriodView = view.FindViewById<FrameLayout>(Resource.Id.ChangePeriodView);
            changePerioDokTextView = view.FindViewById<MidaToTextView>(Resource.Id.ChangePeriodTextView);
            listView = view.FindViewById<ListView>(Resource.Id.ListView);
            closeButton = view.FindViewById<FrameLayout>(Resource.Id.CloseButton);
            periodTextView = view.FindViewById<MidaToTextView>(Resource.Id.PeriodTextView);

            return view;
        }

        public override async void OnResume()
        {
            base.OnResume();

            // The shared filter may still carry another page's GoodsType, so it is overwritten
            // before every load.
            ViewModel.StatisticsFilter.GoodsType = GoodsType.Transportation;

            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            await ViewModel.GetGoodsStatisticsAsync(GoodsType.Transportation);


            // The status returned by the load is not checked. The progress message simply ends
            // once the await returns.
            ProgressManager.End();

            // Runs only after loading, so the new adapter wraps the just-loaded statistics and the
            // period text reflects the filter used for that load.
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
            // Each resume replaces the previous adapter with a new one.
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



        void CloseButton_Click(object sender, EventArgs e)
        {
            // Goes back through NavigationManager, as the other statistics pages do.
            NavigationManager.Backward(false, 1);
        }


        void ChangePeriodView_Click(object sender, EventArgs e)
        {
            // The third callback argument is discarded. The chosen from and to values become the
            // shared filter's period, and transport statistics are reloaded without touching the
            // adapter or the period text, which only Initialize sets.
            NavigationManager.ForwardToGoodsStatisticsFilterPage(new DatePeriodCallback(async (from, to, _) =>
            {
                ViewModel.StatisticsFilter.PeriodStart = from;
                ViewModel.StatisticsFilter.PeriodEnd = to;

                await ViewModel.GetGoodsStatisticsAsync(GoodsType.Transportation);
            }));
        }
 
    }
}
