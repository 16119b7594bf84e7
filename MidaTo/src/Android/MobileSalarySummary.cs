/*
 * Builds the work-hour statistics screen from the shared WorkHoursViewModel singleton.
 * OnCreateView finds the views and calls Initialize, which sets the title and the From - To period
 * text. It then either binds an expandable list adapter to WorkhourSummary or shows the empty
 * message. Tapping the change-period layout opens the period picker with the view model's Periods.
 * Its callback stores the chosen dates on the model, awaits a new summary fetch under a progress
 * message, and then navigates back one step. The click handler is attached in AssignEvents and
 * removed in UnassignEvents.
 */
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters.WorkhoursSummary;
using MidaTo.Android.Pages.Mobile.Selectors;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using System;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    /// <summary>
    /// Shows the work-hour summary for the view model's current period, with an option to pick
    /// another period.
    /// </summary>
    public class MobileSalarySummary : BasePage
    {
        #region Variables

        private MidaToTextView emptyHereTextView;
        private MidaToTextView titleTextView;
        private MidaToTextView periodTextView;

        private MidaToTextView changePerioDokTextView;
        private FrameLayout changePeriodView;
        private FrameLayout changePeriodLayout;

        private ListView listView;
        private ExpandableListView expandableListView;

        #endregion

        #region Properties

        /// <summary>
        /// Each read returns the shared singleton, so the page shows whatever summary was last
        /// stored there, whether by another screen or by the period callback below.
        /// </summary>
        private WorkHoursViewModel viewModel
        {
            get
            {
                return WorkHoursViewModel.Instance;
            }
        }

        #endregion

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.mobile_salary_summary, null);

            this.emptyHereTextView = view.FindViewById<MidaToTextView>(Resource.Id.emptyHereTextView);

            this.changePeriodView = view.FindViewById<FrameLayout>(Resource.Id.changePeriodView);
            this.titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            this.periodTextView = view.FindViewById<MidaToTextView>(Resource.Id.periodTextView);
            this.expandableListView = view.FindViewById<ExpandableListView>(Resource.Id.expandableListView);
            this.changePerioDokTextView = view.FindViewById<MidaToTextView>(Resource.Id.changePerioDokTextView);
            this.changePeriodLayout = view.FindViewById<FrameLayout>(Resource.Id.changePeriodLayout);

            this.Initialize();

            return view;
        }
        #endregion

        #region Private

        private void Initialize()
        {
            this.titleTextView.Text = LocalizationManager.Translate("WorkhourStatistics");
            // WorkhourSummary and its Period are read with no null check, so both must be set
            // before this page is created. The text is the two dates formatted by TimeHelper and
            // joined by " - ".
            this.periodTextView.Text = string.Format("{0} - {1}",
                TimeHelper.DisplayDateFormat(viewModel.WorkhourSummary.Period.From),
                TimeHelper.DisplayDateFormat(viewModel.WorkhourSummary.Period.To));
            this.changePerioDokTextView.Text = LocalizationManager.Translate("ChangePeriod");

            // With a null or empty Items list the empty message is shown instead of the list.
            if (viewModel.WorkhourSummary.Items != null && viewModel.WorkhourSummary.Items.Count > 0)
            {
                // The adapter gets the whole summary object, the same instance whose Items the
                // loop below reads for the expanded flags.
                var adapter = new WorkhoursSummaryAdapter(this.Context, this.viewModel.WorkhourSummary);
                this.expandableListView.SetAdapter(adapter);

                // Restores each group's expanded state from the model, because a new adapter
                // starts with all groups collapsed.
                for (int i = 0; i < viewModel.WorkhourSummary.Items.Count; i++)
                {
                    if (this.viewModel.WorkhourSummary.Items[i].IsExpanded)
                    {
                        this.expandableListView.ExpandGroup(i);
                    }
                }
            }
            else
            {
                this.expandableListView.Visibility = ViewStates.Gone;
                this.emptyHereTextView.Visibility = ViewStates.Visible;
                this.emptyHereTextView.Text = "It's empty here, try changing the dates range **** TRANSLATE ME ****";
            }
        }

        #endregion

        protected override void AssignEvents()
        {
            this.changePeriodLayout.Click += ChangePeriodLayoutOnClick;
        }

        private void PeriodClickHandler()
        {
            // The period page calls this delegate with the chosen start, end and period type. Here
            // periodType is not used.
            DatePeriodCallback callback = async delegate (DateTime start, DateTime end, PeriodType periodType)
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                // The period is written to the model before the fetch, so the displayed dates
                // match the request even while it is loading.
                viewModel.WorkhourSummary.Period.From = start;
                viewModel.WorkhourSummary.Period.To = end;

                // The fetch gets a new Period built from the same start and end, not the model's
                // own Period object.
                await this.viewModel.GetWorkhourSummaryAsync(new Period { From = start, To = end });

                // This runs only after the await completes. If the fetch throws, ending the
                // progress message and navigating back are both skipped.
                ProgressManager.End();

                // Goes back one step, leaving the period picker.
                NavigationManager.Backward(false, 1);
            };

            NavigationManager.ForwardToChangePeriodPage(this.viewModel.Periods, callback);
        }

        protected override void UnassignEvents()
        {
            this.changePeriodLayout.Click -= ChangePeriodLayoutOnClick;
        }

        /// <summary>
        /// A named handler rather than a lambda, so the same delegate can be removed in
        /// UnassignEvents.
        /// </summary>
        private void ChangePeriodLayoutOnClick(object sender, EventArgs eventArgs)
        {
            this.PeriodClickHandler();
        }
    }
}
