/*
 * Lets the user edit the current external participant held by the shared SJAViewModel singleton.
 * Each keystroke in the two text fields is written straight into ViewModel.CurrentParticipant, and
 * an empty field is stored as null rather than an empty string. OK asks the view model to save the
 * participant and navigates back on success. On failure it shows an alarm toast whose callback
 * scrolls to the offending field and marks it. Close awaits the base page's Backward(true), and
 * the two cancel callbacks set in OnCreateView hand that decision back to
 * CancelCurrentParticipant.
 */
using System;
using System.Threading.Tasks;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.SafeJobAnalysis;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages.Mobile.SafeJobAnalysis {
    public class SJAExternalParticipantPage : BaseCancalablePage {
        MidaToFieldMultiLineEditView userNameSection;
        MidaToFieldMultiLineEditView companyNameSection;
        MidaToButton clearButton;
        MidaToButton okButton;
        FrameLayout closeButtonLayout;

        SJAViewModel ViewModel => SJAViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.SJA_external_participant_page, null);

            closeButtonLayout = view.FindViewById<FrameLayout>(Resource.Id.CloseButtonLayout);
            userNameSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.UserNamesSection);
            companyNameSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.CompanyNameSection);
            clearButton = view.FindViewById<MidaToButton>(Resource.Id.ClearButton);
            okButton = view.FindViewById<MidaToButton>(Resource.Id.OkButton);
            
            userNameSection.IsErasable = true;
            companyNameSection.IsErasable = true;

            // The soft cancel passes false and the forced cancel passes true. Both wrap the
            // synchronous result in a completed task to fit the async callback signature.
            TryCancelModelCallback = () => Task.FromResult(ViewModel.CancelCurrentParticipant(false));
            ForceCancelModelCallback = () => Task.FromResult(ViewModel.CancelCurrentParticipant(true));

            return view;
        }

        protected override void AssignEvents()
        {
            closeButtonLayout.Click += CloseButtonLayoutOnClick;
            userNameSection.ValueChanged += UserNameSectionOnValueChanged;
            companyNameSection.ValueChanged += CompanyNameSectionOnValueChanged;
            clearButton.Click += ClearButtonOnClick;
            okButton.Click += OkButtonOnClick;
        }

        protected override void UnassignEvents()
        {
            closeButtonLayout.Click -= CloseButtonLayoutOnClick;
            userNameSection.ValueChanged -= UserNameSectionOnValueChanged;
            companyNameSection.ValueChanged -= CompanyNameSectionOnValueChanged;
            clearButton.Click -= ClearButtonOnClick;
            okButton.Click -= OkButtonOnClick;
        }

        private async void CloseButtonLayoutOnClick(object sender, EventArgs e)
        {
            // Navigation happens only when Backward(true) returns true; otherwise the page stays
            // open with the participant unchanged.
            if (await Backward(true))
            {
                NavigationManager.Backward();
            }
        }

        void UserNameSectionOnValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // An empty field maps to null, so clearing a name of "Anna" leaves Name null and not
            // "".
            ViewModel.CurrentParticipant.Name = !string.IsNullOrEmpty(userNameSection.Value) ? userNameSection.Value : null;
        }

        void CompanyNameSectionOnValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            ViewModel.CurrentParticipant.CompanyName = !string.IsNullOrEmpty(companyNameSection.Value) ? companyNameSection.Value : null;
        }

        private void ClearButtonOnClick(object sender, EventArgs e)
        {
            // The participant is force-cancelled before the fields are blanked, so the view model
            // drops it even though the page stays open.
            ViewModel.CancelCurrentParticipant(true);
            userNameSection.Value = null;
            companyNameSection.Value = null;
        }

        private void OkButtonOnClick(object sender, EventArgs e)
        {   
            ExternalParticipantResult result = ViewModel.SaveCurrentParticipant();

            // Any status other than OK is treated as a validation failure; the page stays open and
            // the error text goes to the toast.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // The callback runs after the toast, so the scroll and highlight come after the
                // message. The table's Top is read here because a field's Top is relative to the
                // table and not to the scroll view.
                ToasterManager.Show(ToasterType.Alarm, result.Error, () => {
                    ScrollView scroll = View as ScrollView;
                    int tableTop = View.FindViewById<MidaToStackTableView>(Resource.Id.StackTable).Top;

                    if (scroll != null)
                    {
                        View targetView = null;

                        // Only the name and company errors, including their too-long variants,
                        // pick a field. Any other InvalidMemberType leaves targetView null, so the
                        // toast alone reports it.
                        switch (result.InvalidMemberType)
                        {
                            case SJAParticipantErrorType.Name:
                            case SJAParticipantErrorType.NameTooLong:
                                targetView = userNameSection;
                                break;
                            case SJAParticipantErrorType.CompanyName:
                            case SJAParticipantErrorType.CompanyNameTooLong:
                                targetView = companyNameSection;
                                break;
                        }

                        if (targetView != null)
                        {
                            // The target is the table offset plus the field offset, less one dp.
                            // With a table top of 200 px, a field top of 150 px and one dp at 3
                            // px, the view scrolls to 347.
                            scroll.SmoothScrollTo(0, tableTop + targetView.Top - ValueConverterManager.DpToPx(1));
                            (targetView as IValidationField).Alarm(true);
                        }
                    }
                });
            }
            else
            {
                NavigationManager.Backward();
            }
        }
    }
}
