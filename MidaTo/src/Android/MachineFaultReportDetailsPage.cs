/*
 * Shows and edits one machine fault report, which it reads from the shared MachinesViewModel
 * singleton. OnCreateView finds the field views, and Initialize copies the report's values into
 * them, with each field enabled by AllowEditBasicInfo or AllowEditRepairInfo. Change handlers
 * write user edits straight back onto the report. Pickers for status, repairer, machine, date and
 * photos are opened through NavigationManager with callbacks that change the view model's
 * CollectionContext and related state. A MachineFaultReportChanged pulse refills every field while
 * handlers are detached, and the update button saves the report and sends the result to a
 * validation scroll, an alert, or a success toast that goes back one page.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Machines.FaultReports;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    public class MachineFaultReportDetailsPage
        : BaseCancalablePage,
            View.IOnAttachStateChangeListener
    {
        /// <summary>
        /// All report and collection state lives in this singleton, so any other code using
        /// MachinesViewModel.Instance sees and changes the same data this page edits.
        /// </summary>
        protected MachinesViewModel ViewModel => MachinesViewModel.Instance;
        /// <summary>
        /// Read again on every access rather than cached, so after the view model switches
        /// CurrentFaultReport every later use on this page reaches the new report.
        /// </summary>
        protected FaultReport currentItem => ViewModel.CurrentFaultReport;
        private MidaToFieldCheckWithIconView canNotBeUsedSection;
        private MidaToFieldMultiLineEditView commentSection;
        private MidaToFieldSelectView dateSection;
        private MidaToFieldSelectView faultReportNumberSection;
        private MidaToFieldListView faultsSection;
        private MidaToFieldMultiLineEditView feedbackSection;
        private MidaToFieldSelectView machineSection;
        private LinearLayout notifyUsersSection;
        private MidaToFieldGalleryView photosSection;
        private MidaToFieldMultiLineEditView repairedBySection;
        private MidaToFieldSelectView repairedDateSection;
        private MidaToFieldCheckView responsible1Section;
        private MidaToFieldCheckView responsible2Section;
        private MidaToStackTableView stackTableView;
        private MidaToFieldSelectView statusSection;
        private MidaToFieldSelectView submittedBySection;
        private MidaToFieldCheckView submitterSection;
        private MidaToButton updateButton;
        private MidaToFieldSelectView beingRepairedBySection;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is inflated without a parent, and this root view is the one the attach
            // listener later scrolls.
            var view = inflater.Inflate(Resource.Layout.machine_fault_report_detail_page, null);

            // Registering the page as the attach listener is what makes OnViewAttachedToWindow and
            // OnViewDetachedFromWindow run for this view.
            view.AddOnAttachStateChangeListener(this);

            stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);
            dateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.dateSection);
            machineSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.machineSection);
            faultReportNumberSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.faultReportNumberSection);
            submittedBySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.submittedBySection);
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.commentSection);
            canNotBeUsedSection =
                view.FindViewById<MidaToFieldCheckWithIconView>(Resource.Id.canNotBeUsedSection);
            faultsSection = view.FindViewById<MidaToFieldListView>(Resource.Id.faultsSection);
            statusSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.statusSection);
            photosSection = view.FindViewById<MidaToFieldGalleryView>(Resource.Id.photosSection);
            repairedBySection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.repairedBySection);
            beingRepairedBySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.beingRepairedBySection);
            repairedDateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.repairedDateSection);
            notifyUsersSection = view.FindViewById<LinearLayout>(Resource.Id.notifyUsersSection);
            submitterSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.submitterSection);
            responsible1Section = view.FindViewById<MidaToFieldCheckView>(Resource.Id.responsible1Section);
            responsible2Section = view.FindViewById<MidaToFieldCheckView>(Resource.Id.responsible2Section);

            // These two-part labels stay in place only while the row is hidden; NotifyUsersSection
            // replaces them with the responsible user's name when it shows the row.
            responsible1Section.LabelText = LocalizationManager.Translate("Responsible") + " " + LocalizationManager.Translate("NumberShort") + " 1";
            responsible2Section.LabelText = LocalizationManager.Translate("Responsible") + " " + LocalizationManager.Translate("NumberShort") + " 2";

            feedbackSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.feedbackSection);
            updateButton = view.FindViewById<MidaToButton>(Resource.Id.updateButton);

            // Initialize dereferences every field looked up above, so it has to run after all the
            // FindViewById calls.
            Initialize();

            return view;
        }

        /// <summary>
        /// Pushes the current report into every field and sets each field's enabled state; it is
        /// run once on view creation and again on each MachineFaultReportChanged pulse.
        /// </summary>
        protected void Initialize()
        {
            // The button starts enabled only if the report already has unsaved changes; after
            // that, CurrentItem_EditStateChanged keeps it in step.
            updateButton.Enabled = currentItem.Changed;
            // The update button is hidden entirely when basic info cannot be edited.
            updateButton.VisibleIfTrue(currentItem.AllowEditBasicInfo);

            DateSection();
            MachineSection();
            FaultReportNumberSection();
            SubmittedBySection();
            CommentSection();
            CanNotBeUsedSection();
            FaultsSection();
            PhotosSection();
            StatusSection();
            RepairedBySection();
            BeingRepairedBySection();
            RepairedDateSection();
            FeedbackSection();
            NotifyUsersSection();
            // Both cancel callbacks pass preserve: true and differ only in force, so the base page
            // can first try a normal cancel and then a forced one.
            TryCancelModelCallback = () => ViewModel.CancelCurrentFaultReportAsync(force: false,
                preserve: true);
            ForceCancelModelCallback = () => ViewModel.CancelCurrentFaultReportAsync(force: true,
                preserve: true);
        }

        /// <summary>
        /// Shows the notification choices only when the report's status has changed, with up to two
        /// responsible-user rows plus the submitter row.
        /// </summary>
        private void NotifyUsersSection() {
            notifyUsersSection.VisibleIfTrue(ViewModel.CurrentFaultReport.StatusChanged);

            // Example: ResponsibleUsers holds one user and StatusChanged is true, so row 1 shows
            // that user's name and row 2 is hidden by the Count > 1 test below; a null list hides
            // both rows.
            if (MachinesViewModel.Instance.CurrentFaultReport.ResponsibleUsers != null &&
                MachinesViewModel.Instance.CurrentFaultReport.ResponsibleUsers.Count > 0 &&
                currentItem.StatusChanged) {
                responsible1Section.Visibility = ViewStates.Visible;
                responsible1Section.LabelText = currentItem.ResponsibleUsers[0].Name;
            }
            else {
                responsible1Section.Visibility = ViewStates.Gone;
            }

            // currentItem and MachinesViewModel.Instance.CurrentFaultReport are the same object,
            // so this null check also protects the Count read on the next line.
            if (currentItem.ResponsibleUsers != null &&
                MachinesViewModel.Instance.CurrentFaultReport.ResponsibleUsers.Count > 1 &&
                currentItem.StatusChanged) {
                responsible2Section.Visibility = ViewStates.Visible;
                responsible2Section.LabelText = currentItem.ResponsibleUsers[1].Name;
            }
            else {
                responsible2Section.Visibility = ViewStates.Gone;
            }

            // With no submitter the label is left empty, but the checkbox value is still copied
            // from SendSmsToSubmitter.
            submitterSection.LabelText = currentItem.SubmittedBy != null ? currentItem.SubmittedBy.Name : string.Empty;
            // The three checkbox states mirror the report's SMS flags; the OnSubmitter_Changed and
            // OnResponsive handlers write any toggle back onto those flags.
            submitterSection.Value = ViewModel.CurrentFaultReport.SendSmsToSubmitter;
            responsible1Section.Value = ViewModel.CurrentFaultReport.SendSmsToResponsible1;
            responsible2Section.Value = ViewModel.CurrentFaultReport.SendSmsToResponsible2;
        }

        /// <summary>
        /// Every subscription here has a matching removal in UnassignEvents; the two lists must
        /// stay in step, or the pulse refresh, which unassigns and then reassigns, would pile up
        /// duplicate handlers.
        /// </summary>
        protected override void AssignEvents() {
            statusSection.RowClicked += StatusSection_OnClick;
            repairedBySection.ValueChanged += RepairedBySection_ValueChanged;
            beingRepairedBySection.RowClicked += BeginRepairedBySection_OnClick;
            repairedDateSection.RowClicked += RepairedDateSection_OnClick;
            machineSection.RowClicked += MachineSection_OnClick;
            feedbackSection.ValueChanged += FeedbackSection_ValueChanged;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            canNotBeUsedSection.ValueChanged += CanNotBeUsed_ValueChanged;
            submitterSection.ValueChanged += OnSubmitter_Changed;
            responsible1Section.ValueChanged += OnResponsive1_Changed;
            responsible2Section.ValueChanged += OnResponsive2_Changed;
            ViewModel.PulseUpdate += ViewModel_PulseUpdate;

            // EditStateChanged is attached only when a report is present; the other subscriptions
            // do not depend on it.
            if (currentItem != null) {
                currentItem.EditStateChanged += CurrentItem_EditStateChanged;
            }

            updateButton.Click += UpdateButtonClick;
            photosSection.RowClicked += OnPhotosSection_RowClicked;
        }

        protected override void UnassignEvents() {
            statusSection.RowClicked -= StatusSection_OnClick;
            repairedBySection.ValueChanged -= RepairedBySection_ValueChanged;
            beingRepairedBySection.RowClicked -= BeginRepairedBySection_OnClick;
            repairedDateSection.RowClicked -= RepairedDateSection_OnClick;
            machineSection.RowClicked -= MachineSection_OnClick;
            feedbackSection.ValueChanged -= FeedbackSection_ValueChanged;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            canNotBeUsedSection.ValueChanged -= CanNotBeUsed_ValueChanged;
            submitterSection.ValueChanged -= OnSubmitter_Changed;
            responsible1Section.ValueChanged -= OnResponsive1_Changed;
            responsible2Section.ValueChanged -= OnResponsive2_Changed;
            ViewModel.PulseUpdate -= ViewModel_PulseUpdate;

            if (currentItem != null) {
                currentItem.EditStateChanged -= CurrentItem_EditStateChanged;
            }
            updateButton.Click -= UpdateButtonClick;
            photosSection.RowClicked -= OnPhotosSection_RowClicked;
        }

        /// <summary>
        /// The new state is read from the section's Value instead of the event args; the submitter
        /// and responsible 1 handlers work the same way.
        /// </summary>
        private void OnResponsive2_Changed(object sender, CompoundButton.CheckedChangeEventArgs e) {
            ViewModel.CurrentFaultReport.SendSmsToResponsible2 = responsible2Section.Value;
        }

        private void OnResponsive1_Changed(object sender, CompoundButton.CheckedChangeEventArgs e) {
            ViewModel.CurrentFaultReport.SendSmsToResponsible1 = responsible1Section.Value;
        }

        private void OnSubmitter_Changed(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            ViewModel.CurrentFaultReport.SendSmsToSubmitter = submitterSection.Value;
        }

        /// <summary>
        /// Opens the shared select page on fault report statuses, passing -1 as the id when the
        /// report has no status yet.
        /// </summary>
        private void StatusSection_OnClick(object sender, EventArgs e) {
            UniversalSelectPage(
                id: currentItem.ReportStatus != null ? currentItem.ReportStatus.Id : -1,
                collectionContext: CollectionContext.FaultReportStatuses);
        }

        /// <summary>
        /// FixedBy is overwritten with the full text on every text change, not only when editing
        /// ends.
        /// </summary>
        private void RepairedBySection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e) {
            currentItem.FixedBy = e.Text.ToString();
        }

        /// <summary>
        /// Preselection here goes by the repairer's AlternativeId rather than by numeric id, so id
        /// is fixed at -1; with no repairer the alternative id is null and UniversalSelectPage
        /// falls back to that -1.
        /// </summary>
        private void BeginRepairedBySection_OnClick(object sender, EventArgs e) {
            UniversalSelectPage(
                id: -1,
                collectionContext: CollectionContext.FaultReportBeingFixedBy,
                alternativeId: currentItem.BeingFixedBy != null ? currentItem.BeingFixedBy.AlternativeId : null,
                notificationType: NotificationType.MachineStaffListItemChanged);
        }

        /// <summary>
        /// On a MachineFaultReportChanged pulse the handlers are detached while Initialize refills
        /// the fields, so filling them cannot run the change handlers, and are then attached again;
        /// other notification types are ignored.
        /// </summary>
        private void ViewModel_PulseUpdate(NotificationType messageType) {
            if (messageType == NotificationType.MachineFaultReportChanged) {
                UnassignEvents();
                Initialize();
                AssignEvents();
            }
        }

        /// <summary>
        /// Opens a single-date calendar at the current repaired date with no upper limit; the
        /// chosen date is written straight to DateRepaired.
        /// </summary>
        private void RepairedDateSection_OnClick(object sender, EventArgs e) {
            ResultDateTimeCallback timeConfirmed = async (result) =>
            {
                currentItem.DateRepaired = result;
            };

            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(
                dateTime: currentItem.DateRepaired,
                resultDateTimeCallback: timeConfirmed,
                maxDate: null);
        }

        /// <summary>
        /// The machine picker moves between a category list and a machine list, and each callback
        /// first sets ViewModel.CollectionContext, and where needed CurrentNotificationType,
        /// because ContextAwareCollection, ContextAwareSearchTerm and ContextAwareSelectedIndex all
        /// act on whichever context is current.
        /// </summary>
        private void MachineSection_OnClick(object sender, EventArgs e) {
            // Stores the picked position as the selected index in whatever context is current when
            // the picker reports it.
            Action<int> resultCallback = (int position) => {
                ViewModel.ContextAwareSelectedIndex = position;
            };
            // Switches back to the Machines context before searching, since the category callbacks
            // may have left MachineCategories as the context.
            SearchTermCallback searchTermCallback = (searchTerm) =>
            {
                ViewModel.CollectionContext = CollectionContext.Machines;
                ViewModel.ContextAwareSearchTerm = searchTerm;

                return ViewModel.ContextAwareCollection;
            };

            // Refreshes whatever context is current and returns its collection; unlike the refresh
            // in UniversalSelectPage, a failed result is not shown to the user.
            RefreshCallback refreshCallback = async () =>
            {
                await ViewModel.RefreshContextAwareCollectionAsync();

                return ViewModel.ContextAwareCollection;
            };

            // Called when the category list is opened: it switches the context and the
            // notification type to machine categories and returns that list.
            MachineSelectPageParameters.FetchCollectionCallback fetchCategoriesColection =
                () =>
                {
                    ViewModel.CurrentNotificationType = NotificationType.MachineCategoriesListItemChanged;
                    ViewModel.CollectionContext = CollectionContext.MachineCategories;
                    return ViewModel.ContextAwareCollection;
                };

            // Order matters here: the index is stored while the context is still
            // MachineCategories, so it selects the category, and only then does the context switch
            // back to Machines.
            Action<int> categoryResultCallback = (int position) => {
                ViewModel.ContextAwareSelectedIndex = position;
                ViewModel.CollectionContext = CollectionContext.Machines;
                ViewModel.CurrentNotificationType = NotificationType.MachinesListItemChanged;
            };

            SearchTermCallback categorySearchTermCallback = (searchTerm) => {
                ViewModel.CollectionContext = CollectionContext.MachineCategories;
                ViewModel.ContextAwareSearchTerm = searchTerm;

                return ViewModel.ContextAwareCollection;
            };

            RefreshCallback categoryRefreshCallback = async () => {
                await ViewModel.RefreshContextAwareCollectionAsync();

                return ViewModel.ContextAwareCollection;
            };

            MachineSelectPageParameters.FetchCollectionCallback fetchMachinesColection =
                () =>
                {
                    ViewModel.CurrentNotificationType = NotificationType.MachinesListItemChanged;
                    ViewModel.CollectionContext = CollectionContext.Machines;
                    return ViewModel.ContextAwareCollection;
                };

            // Builds the selected category's id and name from the MachineCategories entry at
            // CurrentMachineCategoryIndex.
            MachineSelectPageParameters.GetGategory getCategory = () => {
                return new MachineCategoryData() {
                    CategoryId = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Id,
                    CategoryName = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Name
                };
            };

            // SelectedId is -1 when the report has no machine; ViewModel is passed as PushListener
            // next to the eleven callbacks above.
            NavigationManager.ForwardToUniversalMachineSelectPage(
                new MachineSelectPageParameters() {
                    SelectedId = currentItem.Machine?.Id ?? -1,
                    PushListener = ViewModel,
                    GetMachinesCallback = fetchMachinesColection,
                    ResultCallback = resultCallback,
                    SearchTermCallback = searchTermCallback,
                    RefreshCallback = refreshCallback,
                    CategoryCickedCallback = fetchCategoriesColection,
                    CategoryResultCallback = categoryResultCallback,
                    CategorySearchTermCallback = categorySearchTermCallback,
                    CategoryRefreshCallback = categoryRefreshCallback,
                    GetSelectedGategory = getCategory
                }
            );
        }

        /// <summary>
        /// Feedback, like Comments below, is replaced with the whole field text on every change.
        /// </summary>
        private void FeedbackSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e) {
            currentItem.Feedback = e.Text.ToString();
        }

        private void CommentSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e) {
            currentItem.Comments = e.Text.ToString();
        }

        /// <summary>
        /// The warning icon is hidden unless the box is checked, which matches the state
        /// CanNotBeUsedSection sets up.
        /// </summary>
        private void CanNotBeUsed_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e) {
            currentItem.CanNotBeUsed = e.IsChecked;
            canNotBeUsedSection.IsHideIcon = !e.IsChecked;
        }

        /// <summary>
        /// The report raises this with its changed flag, and the update button follows it, so
        /// unsaved edits enable the button.
        /// </summary>
        private void CurrentItem_EditStateChanged(ref bool changed) {
            updateButton.Enabled = changed;
        }

        /// <summary>
        /// Shared launcher for simple list pickers: it points the view model at one collection,
        /// builds an adapter that preselects by id or by alternative id, and opens the select page
        /// with callbacks bound to that context.
        /// </summary>
        protected void UniversalSelectPage(int id,
                                           CollectionContext collectionContext,
                                           string alternativeId = "",
                                           NotificationType notificationType = NotificationType.None) {
            // Context and notification type are set before the adapter is built, so
            // ContextAwareCollection below returns the list for this picker.
            ViewModel.CollectionContext = collectionContext;
            ViewModel.CurrentNotificationType = notificationType;

            Action<int> resultCallback = (int position) => {
                ViewModel.ContextAwareSelectedIndex = position;
            };
            SearchTermCallback searchTermCallback = (searchTerm) => {
                ViewModel.ContextAwareSearchTerm = searchTerm;

                return ViewModel.ContextAwareCollection;
            };

            RefreshCallback refreshCallback = async () => {
                var result = await ViewModel.RefreshContextAwareCollectionAsync();
                // A refresh whose status is not OK shows an alert with the result's title and
                // error, but the current collection is still returned so the list stays usable.
                if (result.StatusCode != System.Net.HttpStatusCode.OK) {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                }

                return ViewModel.ContextAwareCollection;
            };

            var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.universal_select_row);
            // A non-empty alternativeId takes precedence and switches the adapter to AltId
            // matching; otherwise the numeric id is used, and a report with no repairer therefore
            // ends up with SelectedId -1.
            if (!string.IsNullOrEmpty(alternativeId)) {
                adapter.PreselectType = PreselectType.AltId;
                adapter.AlternativeId = alternativeId;
            }
            else {
                adapter.SelectedId = id;
            }
            NavigationManager.ForwardToUniversalSelectPage(resultCallback, adapter, searchTermCallback, refreshCallback, null, ViewModel);
        }

        /// <summary>
        /// Opens the photo gallery over the report's Images, with view model callbacks for adding,
        /// removing, saving and resetting images.
        /// </summary>
        private void OnPhotosSection_RowClicked(object sender, EventArgs e) {
            Action saveImages = () => {
                ViewModel.SaveImages();
            };

            Action<ImageMetaData> appendImage = (ImageMetaData result) =>
            {
                ViewModel.AppendImage(result);
            };

            Action<int> removeImage = (int result) => {
                ViewModel.RemoveImage(result);
            };

            // ResetImages runs synchronously and its result is wrapped in a completed task; the
            // original-image reset passes force: false and the thumbnail reset passes force: true.
            Func<Task<BaseResult>> resetOrigImages = () => Task.FromResult(ViewModel.ResetImages(force: false));
            Func<Task<BaseResult>> resetThumbImages = () => Task.FromResult(ViewModel.ResetImages(force: true));

            // When basic info is not editable the gallery gets null instead of appendImage, while
            // the remove, save and reset callbacks are passed in both cases.
            if (currentItem.AllowEditBasicInfo) {
                NavigationManager.ForwardToGalleryPageWRecycler(
                    new GalleryAdapterRecycle(Activity, currentItem.Images),
                    appendImage,
                    removeImage,
                    saveImages,
                    resetOrigImages,
                    resetThumbImages
                );
            }
            else {
                NavigationManager.ForwardToGalleryPageWRecycler(
                       new GalleryAdapterRecycle(Activity, currentItem.Images),
                       null,
                       removeImage,
                       saveImages,
                       resetOrigImages,
                       resetThumbImages
                   );
            }
        }

        /// <summary>
        /// Saves the report behind a progress message, then either points at the invalid field,
        /// shows an error alert, or confirms success and goes back.
        /// </summary>
        private async void UpdateButtonClick(object sender, EventArgs e)
        {
            // Any image whose status is neither Web nor Offline selects the saving-and-uploading
            // format string; otherwise the plain saving format is used.
            var hasImagesToUpload =
                ViewModel.CurrentFaultReport.Images.Any(
                    x => x.Status != ImageStatus.Web && x.Status != ImageStatus.Offline) ?
                    ViewModelBase.StringService.SavingUploadingFormatted : ViewModelBase.StringService.SavingFormatted;

            ProgressManager.Message(
                string.Format(
                hasImagesToUpload,
                ViewModelBase.StringService.FaultReport));

            // ProgressManager.End runs only after the save task completes, so the progress message
            // covers the whole save.
            var result = await ViewModel.SaveCurrentFaultReportAsync();
            ProgressManager.End();

            // After any failure the button stays enabled so the user can retry; only an OK result
            // disables it.
            updateButton.Enabled = result.StatusCode != System.Net.HttpStatusCode.OK;

            // NotAcceptable carries a validation code in InvalidMemberType; after the alarm toast,
            // its callback scrolls to the matching field and marks it.
            if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable) {
                ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                {
                    var scroller = this.View as ScrollView;
                    // The scroll target is stackTableView.Top plus the field's own Top; for
                    // example 40 plus 300 scrolls to 340.
                    var defY = stackTableView.Top;

                    if (scroller != null) {
                        View scrollTo = null;

                        // The kilometers-or-hours and faulty-part codes map to no field here, so
                        // they show the toast without scrolling or marking anything.
                        switch (result.InvalidMemberType) {
                            case MachineValidationErrorCode.CommentIsMissing:
                                scrollTo = commentSection;
                                break;
                            case MachineValidationErrorCode.MachineIdIsMissing:
                            case MachineValidationErrorCode.MachineIsNotFound:
                                scrollTo = machineSection;
                                break;
                            case MachineValidationErrorCode.KilometersOrHoursAreMissing:
                                scrollTo = null;
                                break;
                            case MachineValidationErrorCode.FaultyPartMissing:
                                scrollTo = null;
                                break;
                            case MachineValidationErrorCode.DateRepairedIncorrect:
                                scrollTo = repairedDateSection;
                                break;
                        }

                        // The scroll and the Alarm call happen only for fields that implement
                        // IValidationField.
                        if (scrollTo != null && scrollTo is IValidationField) {
                            
                            scroller.SmoothScrollTo(0, defY + scrollTo.Top);
                            (scrollTo as IValidationField).Alarm(true);
                        }
                    }
                });
            }
            else if (result.StatusCode != System.Net.HttpStatusCode.OK) {
                // Any other status that is not OK is shown as a modal alert with the result's
                // title and error.
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
            }
            else {
                // On success a toast is shown, and its callback goes back one page.
                ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("FaultReportUpdated"), () =>
                {
                    NavigationManager.Backward(false, step: 1);
                });
            }
        }

        /// <summary>
        /// The creation date is always read-only and shown in TimeHelper's display format.
        /// </summary>
        private void DateSection() {
            dateSection.Enabled = false;
            dateSection.Value = TimeHelper.DisplayDateFormat(currentItem.DateCreated);
        }

        private void MachineSection() {
            machineSection.Enabled = currentItem.AllowEditBasicInfo;
            machineSection.Value = currentItem.Machine != null ? currentItem.Machine.Name : null;
        }

        private void FaultReportNumberSection() {
            faultReportNumberSection.Enabled = false;
            // The report number is read-only, and its value passes through
            // NumbersManager.Convert<int>.
            faultReportNumberSection.Value = NumbersManager.Convert<int>(currentItem.ErrorMessageNumber);
        }

        private void SubmittedBySection() {
            submittedBySection.Enabled = false;
            submittedBySection.Value = currentItem.SubmittedBy != null ? currentItem.SubmittedBy.Name : null;
        }

        private void CommentSection() {
            commentSection.UseAutoLink = true;
            commentSection.Enabled = currentItem.AllowEditBasicInfo;
            commentSection.Value = currentItem.Comments;
        }

        private void CanNotBeUsedSection() {
            canNotBeUsedSection.Enabled = currentItem.AllowEditBasicInfo;
            canNotBeUsedSection.IsHideIcon = !currentItem.CanNotBeUsed;
            canNotBeUsedSection.Value = currentItem.CanNotBeUsed;
        }

        private void FaultsSection() {
            faultsSection.Enabled = false;
            // The section is disabled, yet its list adapter is built with isEnabled: true over the
            // report's ErrorParts.
            faultsSection.Adapter = new FieldListViewSimpleAdapter(Activity, currentItem.ErrorParts, isEnabled: true);
        }

        private void RepairedDateSection() {
            repairedDateSection.Enabled = currentItem.AllowEditRepairInfo;
            repairedDateSection.ValueHint = string.Empty;
            // DateTime.MinValue stands for no repaired date and is shown as an empty field with no
            // hint.
            repairedDateSection.Value = currentItem.DateRepaired != DateTime.MinValue ? TimeHelper.DisplayDateFormat(currentItem.DateRepaired) : string.Empty;
        }

        private void PhotosSection() {
            photosSection.LabelText = LocalizationManager.Translate("Photos");
            // The photo count is shown only when it is above zero; with no photos the value is
            // left empty.
            photosSection.Value = currentItem.Images.Count > 0 ? currentItem.Images.Count.ToString() : string.Empty;
            photosSection.ButtonText = LocalizationManager.Translate("AddPhotos");
            // The gallery can be opened when there are photos to view or when basic info is
            // editable, so read-only users with no photos cannot open it.
            photosSection.Enabled = (currentItem.Images != null && currentItem.Images.Count > 0) || currentItem.AllowEditBasicInfo;
        }

        private void StatusSection() {
            statusSection.Enabled = currentItem.AllowEditRepairInfo;
            statusSection.Value = currentItem.ReportStatus != null ? currentItem.ReportStatus.Name : String.Empty;
        }

        private void RepairedBySection() {
            repairedBySection.Value = currentItem.FixedBy;
            repairedBySection.Enabled = currentItem.AllowEditRepairInfo;
        }

        private void BeingRepairedBySection() {
            beingRepairedBySection.ValueHint = "";
            beingRepairedBySection.Value = currentItem.BeingFixedBy != null ? currentItem.BeingFixedBy.Name : "";
            beingRepairedBySection.Enabled = currentItem.AllowEditRepairInfo;
        }

        private void FeedbackSection() {
            feedbackSection.UseAutoLink = true;
            feedbackSection.Value = currentItem.Feedback;
            feedbackSection.Enabled = currentItem.AllowEditRepairInfo;
        }

        /// <summary>
        /// Static, so the saved offset is shared by every instance of this page until Erase resets
        /// it.
        /// </summary>
        public static int ScrollPosition { get; set; }

        /// <summary>
        /// The scroll is posted instead of run at once, so it happens on a later pass of the UI
        /// thread after the view is attached.
        /// </summary>
        public void OnViewAttachedToWindow(View attachedView) {
            attachedView.Post(() => {
                attachedView.ScrollTo(0, ScrollPosition);
            });
        }

        /// <summary>
        /// The vertical offset is saved on detach so the next attach can restore it.
        /// </summary>
        public void OnViewDetachedFromWindow(View detachedView) {
            ScrollPosition = detachedView.ScrollY;
        }

        /// <summary>
        /// Resets the saved offset to 0, so the next attach scrolls to the top.
        /// </summary>
        public static void Erase() {
            ScrollPosition = 0;
        }
    }
}
