/*
 * A reusable period picker. The caller sets Periods and ResultCallback before the page is shown.
 * It lists the periods through DatePeriodsAdapter and forwards the chosen start, end and period
 * type to ResultCallback. Unlike the goods filter page, it does not navigate on its own, so
 * leaving the page is up to the callback.
 */
using System;
using System.Collections.Generic;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters.WorkhoursSummary;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Android.Pages.Mobile.Selectors
{
    public class PeriodSelectionPage : BaseCancalablePage
    {
        private ListView periodListView;
        private MidaToTextView titleView;

        // Settings
        private DatePeriodsAdapter adapter;

        public DatePeriodCallback ResultCallback { get; set; }
        public IList<Period> Periods { get; set; }

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            // Reuses the goods filter layout but binds only its period list and title.
            View outerView = inflater.Inflate(Resource.Layout.GoodsFilterOverlayPage, null);

            this.periodListView = outerView.FindViewById(Resource.Id.goodsFilterOverlay_periodListView) as ListView;
            this.titleView = outerView.FindViewById(Resource.Id.goodsFilterOverlay_titleView) as MidaToTextView;

            this.Initialize();
            return outerView;
        }

        private void Initialize()
        {
            this.titleView.Text = LocalizationManager.Translate("SetPeriod");
            this.adapter = new DatePeriodsAdapter(this.Activity, this.Periods);

            this.periodListView.Adapter = this.adapter;
        }

        private void Adapter_OnDatePeriodCallback(DateTime start, DateTime end, PeriodType periodType)
        {
            // With no ResultCallback set, the chosen period is dropped.
            this.ResultCallback?.Invoke(start, end, periodType);
        }

        protected override void AssignEvents()
        {
            // The adapter is created in Initialize, which OnCreateView calls. AssignEvents
            // therefore has to run after OnCreateView, or it dereferences a null adapter.
            this.adapter.OnDatePeriodCallback += this.Adapter_OnDatePeriodCallback;
        }

        protected override void UnassignEvents()
        {
            this.adapter.OnDatePeriodCallback -= this.Adapter_OnDatePeriodCallback;
        }
    }
}
