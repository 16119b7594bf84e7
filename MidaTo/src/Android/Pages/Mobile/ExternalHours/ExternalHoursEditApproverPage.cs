/*
 * Edits one external approver, the CurrentApprover held by the shared ExternalHoursViewModel
 * singleton. The fields are filled from that object once when the view is created, and every text
 * change is written straight back into it, so the view model holds the only copy of the edited
 * state. The mobile row's button asks the view model for an SMS code, and the prefix row opens the
 * shared select page on the country collection. Saving sends the approver to the view model. On
 * failure, a toast points to the field named in the error; a new approver then goes to the
 * signature page. ExecuteAsync takes a signature URL, stores it on the attestation and saves that
 * attestation.
 */
using System;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Interfaces;
using MidaTo.Android.Widgets;
using MidaTo.Shared;
using MidaTo.Shared.Models.ExternalHours;
using MidaTo.Shared.Models.Results.ExternalHours;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.ExternalHours
{
    public class ExternalHoursEditApproverPage : BaseCancalablePage, IActionExecutable
    {
        /// <summary>
        /// Each field view is looked up in OnCreateView. Its handlers are attached in AssignEvents
        /// and detached in UnassignEvents, so the handlers only run between those two calls.
        /// </summary>
        private MidaToFieldMultiLineEditView EmailSection;
        private MidaToFieldSingleLineEditView NameSection;
        private MidaToFieldSingleLineEditView CompanySection;
        private MidaToFieldSingleLineEditView CodeSection;
        private MidaToFieldSelectView PrefixSection;
        private MidaToFieldEditButtonView MobileSection;
        private MidaToStackTableView fieldsStackTableView;
        private MidaToButton InfoButton;
        private MidaToButton SaveButton;

        private FrameLayout CloseButton;
        private MidaToTextView TxtHeader;

        /// <summary>
        /// Both properties read through on every access. So CurrentItem is always whatever approver
        /// the view model holds at that moment, not one captured when the page was built.
        /// </summary>
        private ExternalHoursViewModel ViewModel => ExternalHoursViewModel.Instance;
        private ExternalApprover CurrentItem => ViewModel.CurrentApprover;


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = inflater.Inflate(Resource.Layout.ExternalHoursEditApprover, null);

            TxtHeader = v.FindViewById<MidaToTextView>(Resource.Id.TxtHeader);
            fieldsStackTableView = v.FindViewById<MidaToStackTableView>(Resource.Id.fieldsStackTableView);
            NameSection = v.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.NameSection);
            CompanySection = v.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.CompanySection);
            EmailSection = v.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.EmailSection);
            PrefixSection = v.FindViewById<MidaToFieldSelectView>(Resource.Id.PrefixSection);
            MobileSection = v.FindViewById<MidaToFieldEditButtonView>(Resource.Id.MobileSection);
            CodeSection = v.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.CodeSection);

            CloseButton = v.FindViewById<FrameLayout>(Resource.Id.CloseButton);
            InfoButton = v.FindViewById<MidaToButton>(Resource.Id.InfoButton);
            SaveButton = v.FindViewById<MidaToButton>(Resource.Id.SaveButton);

            // Must run after all the FindViewById calls above, because it writes model values into
            // those views.
            Initialize();

            return v;
        }

        private void Initialize()
        {
            // An Id above zero counts as an existing approver and gets the "EditApprover" title.
            // An Id of 0 gets "NewApprover".
            string header = CurrentItem.Id > 0 ? "EditApprover" : "NewApprover";
            TxtHeader.Text = LocalizationManager.Translate(header);

            NameSection.Value = CurrentItem.Name;
            CompanySection.Value = CurrentItem.Company;
            EmailSection.Value = CurrentItem.Email;
            EmailSection.ValueHint = LocalizationManager.Translate("EnterYourEmailAddress");

            PrefixSection.Value = CurrentItem.Prefix;
            MobileSection.Value = CurrentItem.MobileNumber;

            // Prefix and mobile are locked once the approver has a positive Id or a non-empty
            // AlternativeId. They stay editable only for an approver with Id 0 or less and no
            // AlternativeId. Nothing here re-enables them.
            if (CurrentItem.Id > 0 || !string.IsNullOrEmpty(CurrentItem.AlternativeId))
            {
                PrefixSection.Enabled = false;
                MobileSection.Enabled = false;
            }

            // The base cancellable page uses these two callbacks. They differ only in the first
            // flag: false for a tentative cancel, true for a forced one.
            TryCancelModelCallback = () => ViewModel.CancelCurrentApproverAsync(false, true);
            ForceCancelModelCallback = () => ViewModel.CancelCurrentApproverAsync(true, true);
        }

        protected override void AssignEvents()
        {
            NameSection.ValueChanged += NameSection_ValueChanged;
            CompanySection.ValueChanged += CompanySection_ValueChanged;
            EmailSection.ValueChanged += EmailSection_ValueChanged;
            PrefixSection.RowClicked += PrefixSection_Click;
            CodeSection.ValueChanged += CodeSection_ValueChanged;
            MobileSection.ValueChanged += MobileSection_ValueChanged;
            // This is assigned rather than subscribed. Calling AssignEvents again replaces it
            // instead of stacking it, and UnassignEvents leaves it in place.
            MobileSection.ButtonClickAction = HandleSendCodeButton;

            CloseButton.Click += CloseButton_Click;
            SaveButton.Click += SaveButton_Click;
            InfoButton.Click += InfoButton_Click;
        }

        /// <summary>
        /// RequestSMSCodeAsync works from the approver state in the view model, which the
        /// ValueChanged handlers keep current. Only an OK status counts as success.
        /// </summary>
        private async void HandleSendCodeButton()
        {
            var result = await ViewModel.RequestSMSCodeAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
                ToasterManager.Show(LocalizationManager.Translate("SMSSent"), null, null);
            else
            {
                // The toast callback maps result.InvalidMemberType to one of the six field views.
                // Any other value leaves viewToScrollTo null, so the page neither scrolls nor
                // marks a field.
                ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                {
                    // Scrolling only happens when the page's root view is a ScrollView. Otherwise
                    // the callback does nothing.
                    if (View is ScrollView scrollView)
                    {
                        var offest = fieldsStackTableView.Top;
                        View viewToScrollTo = null;
                        switch (result.InvalidMemberType)
                        {
                            case ApproverErrorType.Name:
                                viewToScrollTo = NameSection;
                                break;
                            case ApproverErrorType.Company:
                                viewToScrollTo = CompanySection;
                                break;
                            case ApproverErrorType.Email:
                                viewToScrollTo = EmailSection;
                                break;
                            case ApproverErrorType.Prefix:
                                viewToScrollTo = PrefixSection;
                                break;
                            case ApproverErrorType.Mobile:
                                viewToScrollTo = MobileSection;
                                break;
                            case ApproverErrorType.Code:
                                viewToScrollTo = CodeSection;
                                break;
                        }
                        if (viewToScrollTo != null)
                        {
                            // The target is the table's Top plus the field's Top, minus 1 dp. For
                            // example, a table at 300 px, a field at 120 px and 1 dp = 3 px give a
                            // scroll to 417. The field is then cast to IValidationField and marked
                            // with Alarm(true).
                            scrollView.SmoothScrollTo(0, offest + viewToScrollTo.Top - ValueConverterManager.DpToPx(1));
                            (viewToScrollTo as IValidationField).Alarm(true);
                        }
                    }
                }, 2000, null);
            }
        }

        /// <summary>
        /// Mirrors AssignEvents for every event subscription. ButtonClickAction is a plain
        /// assignment and is not undone here.
        /// </summary>
        protected override void UnassignEvents()
        {
            NameSection.ValueChanged -= NameSection_ValueChanged;
            CompanySection.ValueChanged -= CompanySection_ValueChanged;
            EmailSection.ValueChanged -= EmailSection_ValueChanged;
            PrefixSection.RowClicked -= PrefixSection_Click;
            MobileSection.ValueChanged -= MobileSection_ValueChanged;
            CodeSection.ValueChanged -= CodeSection_ValueChanged;

            CloseButton.Click -= CloseButton_Click;
            SaveButton.Click -= SaveButton_Click;
            InfoButton.Click -= InfoButton_Click;
        }

        /// <summary>
        /// A context of None keeps whatever CollectionContext the view model already has. The three
        /// callbacks all go through the view model's context-aware members: selection stores the
        /// chosen position, search stores the term and returns the filtered collection, and refresh
        /// reloads. A failed refresh shows an alert but still returns the current collection.
        /// SelectedId tells the adapter which item to mark.
        /// </summary>
        protected void UniversalSelectPage(int id, ExternalHoursCollectionContext collectionContext = ExternalHoursCollectionContext.None)
        {
            if (collectionContext != ExternalHoursCollectionContext.None)
                ViewModel.CollectionContext = collectionContext;

            Action<int> chooseSelectedItem = position =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            SearchTermCallback searchTermCallback = (searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            RefreshCallback RefreshCallback = async () =>
            {
                var result = await ViewModel.RefreshContextAwareCollectionAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);

                return ViewModel.ContextAwareCollection;
            };

            var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.UniversalCommonSelectLayout) { SelectedId = id };

            NavigationManager.ForwardToUniversalSelectPage(chooseSelectedItem, adapter, searchTermCallback, RefreshCallback, null, ViewModel, null, "", null);
        }

        private void PrefixSection_Click(object sender, EventArgs e)
        {
            // When the approver has no Country, -1 is passed, so the select page opens with no
            // item marked.
            UniversalSelectPage(CurrentItem.Country == null ? -1 : CurrentItem.Country.Id, ExternalHoursCollectionContext.Countries);
        }

        /// <summary>
        /// Each ValueChanged handler copies the field's whole value into CurrentItem on every text
        /// change. The model is therefore up to date whenever RequestSMSCodeAsync or
        /// SaveApproverAsync reads it.
        /// </summary>
        private void CodeSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.VerificationCode = CodeSection.Value;
        }

        private void MobileSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.MobileNumber = MobileSection.Value;
        }

        private void EmailSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.Email = EmailSection.Value;
        }

        private void CompanySection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.Company = CompanySection.Value;
        }

        private void NameSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.Name = NameSection.Value;
        }

        private void InfoButton_Click(object sender, EventArgs e)
        {
            // Builds the popup body from three translated paragraphs; the third is wrapped in
            // bold. The popup's content setter receives it as HTML.
            var infoHtmlString = $@"<p>{LocalizationManager.Translate("InformationParagraph1")}</p><p>{LocalizationManager.Translate("InformationParagraph2")}</p><p><b>{LocalizationManager.Translate("InformationParagraph3")}</b></p>";

            var popup = new ExtHoursAproverInfoPopup(Context, null, null, null, null);
            popup.SetTitleTextWithHtml(LocalizationManager.Translate("AlertInformation"));
            popup.SetContentTextWithHtml(infoHtmlString, true);
            popup.Show(true);
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // Recorded before the await, so the branch after saving depends on the approver's
            // state when the user tapped Save. Only an Id of exactly 0 counts as new here.
            var isNew = CurrentItem.Id == 0;
            // All handlers are detached while the save is awaited, so field edits and repeated
            // taps on Save, Close or Info are ignored until the result arrives. They are attached
            // again right after the progress indicator closes.
            UnassignEvents();
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            var result = await ViewModel.SaveApproverAsync(true);

            ProgressManager.End();
            AssignEvents();

            // The failure path matches HandleSendCodeButton: an alarm toast whose callback scrolls
            // to and marks the field named by InvalidMemberType.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                {
                    if (View is ScrollView scrollView)
                    {
                        var offest = fieldsStackTableView.Top;
                        View viewToScrollTo = null;
                        switch (result.InvalidMemberType)
                        {
                            case ApproverErrorType.Name:
                                viewToScrollTo = NameSection;
                                break;
                            case ApproverErrorType.Company:
                                viewToScrollTo = CompanySection;
                                break;
                            case ApproverErrorType.Email:
                                viewToScrollTo = EmailSection;
                                break;
                            case ApproverErrorType.Prefix:
                                viewToScrollTo = PrefixSection;
                                break;
                            case ApproverErrorType.Mobile:
                                viewToScrollTo = MobileSection;
                                break;
                            case ApproverErrorType.Code:
                                viewToScrollTo = CodeSection;
                                break;
                        }
                        if (viewToScrollTo != null)
                        {
                            scrollView.SmoothScrollTo(0, offest + viewToScrollTo.Top - ValueConverterManager.DpToPx(1));
                            (viewToScrollTo as IValidationField).Alarm(true);
                        }
                    }
                }, 2000, null);
            }
            else
            {
                // A new approver continues to the signature drawing page, which receives the
                // approver's name. An edited approver just goes back one page.
                if (isNew)
                {
                    NavigationManager.ForwardToSignatureDrawPage(null, true, true, ViewModel.CurrentApprover.Name);
                }
                else
                    NavigationManager.Backward(false, 1);
            }
        }

        /// <summary>
        /// Expects at least one argument: an empty array throws, and a null first element throws on
        /// ToString. The URL is stored on the attestation (ViewModel.CurrentItem), not on the
        /// approver. The method returns true whether or not the save succeeded.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> ExecuteAsync(params object[] args)
        {
            var signatureUrl = args[0].ToString();

            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            ViewModel.CurrentItem.SignatureUrl = signatureUrl;

            var result = await ViewModel.SaveAttestationAsync();

            ProgressManager.End();
            // An OK status opens the thank-you page. Any other status is shown as an alert, and
            // the page stays where it is.
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
                NavigationManager.Forward(typeof(ExternalHoursThankYouPage), false, null, false);
            else
                AlertManager.Show(result);
            return true;
        }

        private async void CloseButton_Click(object sender, EventArgs e)
        {
            // TryCancel comes from the base page. Navigation back and closing the progress
            // indicator happen only when it reports true.
            if (await TryCancel(true))
            {
                HandleCancel();
                ProgressManager.End();
            }
        }

        private void HandleCancel()
        {
            NavigationManager.Backward(false, 1);
        }
    }
}
