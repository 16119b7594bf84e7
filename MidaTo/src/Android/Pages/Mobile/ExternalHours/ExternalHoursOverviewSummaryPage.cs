/*
 * Shows the attestation summary from the shared ExternalHoursViewModel: the filter's period, a
 * selectable list of registrations and a breakdown. Both lists are adapters over collections on
 * ViewModel.CurrentItem, so a selection change in the model shows up in both once they are told to
 * redraw. Tapping a row toggles its selection. The approve-and-sign bar appears only while at
 * least one row is selected, and prepares approvers before opening the approver selection page.
 * Leaving through Backward clears the selection state.
 */
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Adapters.ExternalHours;
using MidaTo.Android.Interfaces;
using MidaTo.Android.Widgets;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.ExternalHours;
using MidaTo.Shared.ViewModels;
using System;
using MidaTo.Android.Managers;


namespace MidaTo.Android.Pages.Mobile.ExternalHours
{
    public class ExternalHoursOverviewSummaryPage : BasePage
    {
        private FrameLayout CloseButton;
        private MidaToTextView TxtHeader;

        private MidaToTextView infoTextView;
        private MidaToTextView instructionTextView;
        private MidaToTextView detailsTextView;
        private MidaToTextView approveAndSignTextView;
        private MidaToTextView selectionCountTextView;
        private MidaToTextView periodValueTextView;

        private MidaToMultiItemView summarySection;
        private MidaToMultiItemView breakdownSection;
        private LinearLayout approveAndSignView;

        private ExternalHoursOverviewAdapter summaryAdapter;
        private ExternalHoursSummaryAdapter breakdownAdapter;

        private ExternalHoursViewModel ViewModel => ExternalHoursViewModel.Instance;
        private ExternalHoursAttestation CurrentItem => ViewModel.CurrentItem;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = inflater.Inflate(Resource.Layout.ExternalHoursSummary, null);

            CloseButton = v.FindViewById<FrameLayout>(Resource.Id.CloseButton);
            TxtHeader = v.FindViewById<MidaToTextView>(Resource.Id.TxtHeader);

            infoTextView = v.FindViewById<MidaToTextView>(Resource.Id.infoTextView);
            instructionTextView = v.FindViewById<MidaToTextView>(Resource.Id.instructionTextView);
            periodValueTextView = v.FindViewById<MidaToTextView>(Resource.Id.periodValueTextView);
            detailsTextView = v.FindViewById<MidaToTextView>(Resource.Id.detailsTextView);
            summarySection = v.FindViewById<MidaToMultiItemView>(Resource.Id.summarySection);
            breakdownSection = v.FindViewById<MidaToMultiItemView>(Resource.Id.breakdownSection);
            approveAndSignView = v.FindViewById<LinearLayout>(Resource.Id.approveAndSignView);
            approveAndSignTextView = v.FindViewById<MidaToTextView>(Resource.Id.approveAndSignTextView);
            selectionCountTextView = v.FindViewById<MidaToTextView>(Resource.Id.selectionCountTextView);

            Initialize();

            return v;
        }

        private void Initialize()
        {
            var from = ViewModel.Filter.From;
            var to = ViewModel.Filter.To;
            // Formats both ends as day.month.year with two-digit day and month and a four-digit
            // year, so single-digit days and months get a leading zero.
            periodValueTextView.Text = $"{ from.Day:00}.{from.Month:00}.{from.Year:0000} - {to.Day:00}.{to.Month:00}.{to.Year:0000}";

            // Both adapters get the ElevatedUser flag. Their sections hide the header and drop the
            // side padding so the rows fill the width.
            summaryAdapter = new ExternalHoursOverviewAdapter(Activity, CurrentItem.SelectedWHRegistrations, ViewModel.Filter.ElevatedUser, Resource.Layout.ExternalHoursSummaryMultiLineSection);
            summarySection.Adapter = summaryAdapter;
            summarySection.HeaderVisible = false;
            summarySection.ContentLeftPadding = 0;
            summarySection.ContentRightPadding = 0;

            breakdownAdapter = new ExternalHoursSummaryAdapter(Activity, CurrentItem.Summary, ViewModel.Filter.ElevatedUser);
            breakdownSection.Adapter = breakdownAdapter;
            breakdownSection.HeaderVisible = false;
            breakdownSection.ContentLeftPadding = 0;
            breakdownSection.ContentRightPadding = 0;

            UpdateSelectionCount();
            UpdateInfoTextView();
        }

        private void UpdateInfoTextView()
        {
            // SummaryInfoText is parsed as HTML, so markup in it is shown formatted.
            infoTextView.TextFormatted = Html.FromHtml(ViewModel.SummaryInfoText);

            // When machine hours are enabled, a space and the translated phrase fill the
            // instruction's format placeholder. Otherwise the placeholder gets an empty string.
            var andMachineHours = RegistrationRules.Instance.MachineHours ? $" {LocalizationManager.Translate("AndMachineHours")}" : string.Empty;
            instructionTextView.Text = string.Format(LocalizationManager.Translate("ExternalHoursSummaryInstruction"), andMachineHours);
        }

        private void UpdateSelectionCount()
        {
            var count = CurrentItem.SelectionCount;
            // A count of zero or less hides the approve-and-sign bar, so it cannot be used without
            // a selection.
            if (count > 0)
            {
                approveAndSignView.Visibility = ViewStates.Visible;
                selectionCountTextView.Text = string.Format(LocalizationManager.Translate("CountSelected"), count);
            }
            else approveAndSignView.Visibility = ViewStates.Gone;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Calls this page's Backward override first, which resets the selection, and then asks
            // the navigation manager to go back one page.
            Backward(false);
            NavigationManager.Backward(false, 1);
        }

        private void SummaryAdapter_ItemClicked(int position)
        {
            // The selection is changed in the model. Both adapters are then told to redraw, and
            // the count is refreshed so the approve bar follows the new selection.
            CurrentItem.ChangeItemSelection(position);
            summaryAdapter.NotifyDataSetChanged();
            breakdownAdapter.NotifyDataSetChanged();
            UpdateSelectionCount();
        }

        private void SummaryAdapter_CommentClicked(int position)
        {
            // The position indexes SelectedWHRegistrations, the same list the summary adapter
            // shows. The comment appears in a toast titled with the translated "Comments".
            ToasterManager.Show(ToasterType.None, CurrentItem.SelectedWHRegistrations[position].Comment, null, 0, LocalizationManager.Translate("Comments"));
        }

        private async void ApproveAndSignView_Click(object sender, EventArgs e)
        {
            // Approvers are prepared before navigating. On a non-OK status an alert is shown and
            // the page does not move.
            var result = await ViewModel.PrepareApproversAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result);
            }
            else
            {
                NavigationManager.Forward(typeof(ExternalHoursApproverSelectionPage), false);
            }
        }

        protected override void AssignEvents()
        {
            CloseButton.Click += CloseButton_Click;
            summaryAdapter.ItemClicked += SummaryAdapter_ItemClicked;
            summaryAdapter.CommentClicked += SummaryAdapter_CommentClicked;
            approveAndSignView.Click += ApproveAndSignView_Click;
        }

        protected override void UnassignEvents()
        {
            CloseButton.Click -= CloseButton_Click;
            summaryAdapter.ItemClicked -= SummaryAdapter_ItemClicked;
            summaryAdapter.CommentClicked -= SummaryAdapter_CommentClicked;
            approveAndSignView.Click -= ApproveAndSignView_Click;
        }

        /// <summary>
        /// Clears the selection on the attestation before the base navigation, so the next visit
        /// starts with nothing selected.
        /// </summary>
        public override System.Threading.Tasks.Task<bool> Backward(bool showCancelDialog = true)
        {
            ViewModel.CurrentItem.ResetSelectionState();

            return base.Backward(showCancelDialog);
        }
    }
}
