/*
 * Edits one deviation report, held by the shared ProjectsViewModel singleton, through a form of
 * field views. OnCreateView looks up every field and calls Initialize, which copies the report's
 * values into them. AssignEvents and UnassignEvents, overrides of the base page, attach and detach
 * the handlers that write each edit back into CurrentItem. Select rows set the view model's
 * CollectionContext and open a generic selection page, while the date and photo rows open calendar
 * and gallery pages. Saving goes through the view model and then either points at the invalid
 * field, offers a retry, or shows a success toast that reloads the form; the scroll offset
 * survives detach and reattach in a static property.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Pages;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Services;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    /// <summary>
    /// Implements the attach-state listener only to save the scroll offset on detach and restore it
    /// on attach.
    /// </summary>
    public class DeviationReportPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        MidaToFieldSelectView projectSection;
        MidaToFieldSelectView dateDetectedSection;
        MidaToFieldSingleLineEditView reportedBySection;
        MidaToFieldSelectView reasonSection;
        MidaToFieldSelectView relationSection;
        MidaToFieldSingleLineEditView topicSection;
        MidaToFieldMultiLineEditView descriptionSection;
        MidaToFieldSingleLineEditView actionsSection;
        MidaToFieldSingleLineEditView estCostSection;
        MidaToFieldSelectView severitySection;
        MidaToFieldGalleryView photosSection;
        MidaToFieldCheckView emailPmSection;
        MidaToFieldCheckView emailTheClientSection;

        MidaToStackTableView stackTableView;
        MidaToButton saveButton;

        /// <summary>
        /// CurrentItem reads ViewModel.DeviationReport on every access, so if the view model swaps
        /// in another report, the next Initialize or Reload shows that report.
        /// </summary>
        protected ProjectsViewModel ViewModel => ProjectsViewModel.Instance;
        protected DeviationReport CurrentItem => ViewModel.DeviationReport;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.page_deviation_report, null);

            // Registers the page itself, so OnViewAttachedToWindow and OnViewDetachedFromWindow
            // below receive the root view's attach and detach events.
            view.AddOnAttachStateChangeListener(this);

            stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);
            projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.projectSection);
            dateDetectedSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.dateDetectedSection);
            reportedBySection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.reportedBySection);
            // Caps the reported-by text at 50 characters as it is typed.
            reportedBySection.AddInputFilter(new InputFilterLengthFilter(50));
            reasonSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.reasonSection);
            relationSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.relationSection);
            topicSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.topicSection);
            // Caps the topic at 100 characters.
            topicSection.AddInputFilter(new InputFilterLengthFilter(100));
            descriptionSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.descriptionSection);
            actionsSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.actionsSection);
            estCostSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.estCostSection);
            severitySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.severitySection);
            photosSection = view.FindViewById<MidaToFieldGalleryView>(Resource.Id.photosSection);
            emailPmSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.emailPmSection);
            emailTheClientSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.emailTheClientSection);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);
            // Must run after all lookups above, because each section method writes into one of
            // these fields.
            Initialize();

            return view;
        }
        protected void Initialize()
        {
            ProjectSection();
            DateDetectedSection();
            ReportedBySection();
            ReasonSection();
            RelationSection();
            TopicSection();
            DescriptionSection();
            ActionsSection();
            EstCostSection();
            SeveritySection();
            PhotosSection();
            EmailPmSection();
            EmailTheClientSection();

            // Handed to the base page; the flag passed to CancelDeviationReportAsync is false for
            // a normal cancel and true for a forced one.
            TryCancelModelCallback = () => Task.FromResult(ViewModel.CancelDeviationReportAsync(false));
            ForceCancelModelCallback = () => Task.FromResult(ViewModel.CancelDeviationReportAsync(true));
        }

        /// <summary>
        /// Refills the form from CurrentItem and scrolls back to the top; the success toast after a
        /// save uses it.
        /// </summary>
        public void Reload()
        {
            // Handlers come off before the refill so that values written into the fields do not
            // reach the ValueChanged handlers, which copy field values back into CurrentItem; they
            // are reattached at the end.
            UnassignEvents();
            Initialize();

            // Post queues the scroll behind pending UI work on the view, such as relayout after
            // the refill.
            if (View is ScrollView scrollView  )
                scrollView.Post(() => scrollView.SmoothScrollTo(0, 0));

            AssignEvents();
        }

        private void ProjectSection()
        {
            projectSection.Value = CurrentItem.Project?.Name;
        }

        private void DateDetectedSection()
        {
            // A missing date leaves the field empty rather than showing a default date.
            dateDetectedSection.Value = CurrentItem.Date.HasValue ? TimeHelper.DisplayDateFormat(CurrentItem.Date.Value) : null;
        }

        private void ReportedBySection()
        {
            reportedBySection.Value = CurrentItem.ReportedBy;
        }

        private void ReasonSection()
        {
            reasonSection.Value = CurrentItem.Reason?.Name;
        }

        private void RelationSection()
        {
            relationSection.Value = CurrentItem.Relation?.Name;
        }

        private void TopicSection()
        {
            topicSection.ValueHint = LocalizationManager.Translate("Enter");
            topicSection.Value = CurrentItem.Topic;
        }

        private void DescriptionSection()
        {

            descriptionSection.ValueHint = LocalizationManager.Translate("Enter");
            descriptionSection.Value = CurrentItem.Description;
        }

        private void ActionsSection()
        {
            actionsSection.Value = CurrentItem.Actions;
        }

        private void EstCostSection()
        {

            // Without a cost the field gets an empty string, whereas most other sections here use
            // null for an absent value.
            estCostSection.Value = CurrentItem.EstimatedCost.HasValue ? NumbersManager.Convert<double>(CurrentItem.EstimatedCost.Value) : string.Empty;
        }

        private void SeveritySection()
        {
            severitySection.Value = CurrentItem.Severity?.Name;
        }

        private void PhotosSection()
        {
            var imageCount = CurrentItem.Images.Count;
            // Shows the image count as text, e.g. 3 images give "3"; with no images the field is
            // left empty.
            photosSection.Value = imageCount > 0 ? imageCount.ToString() : null;
        }

        private void EmailPmSection()
        {
            emailPmSection.Value = CurrentItem.SendEmailToProjectManager;
        }

        private void EmailTheClientSection()
        {
            emailTheClientSection.Value = CurrentItem.SendEmailToClient;
        }


        /// <summary>
        /// id is the currently selected item's Id, or -1 when nothing is selected.
        /// CollectionContext and the notification type are written only when they differ from None,
        /// so a context a caller set beforehand stays in place. The selection page gets four
        /// callbacks: a pick stores its position in ContextAwareSelectedIndex, a search stores the
        /// term and returns ContextAwareCollection, and a refresh reloads the collection, shows an
        /// alert on any non-OK status, and still returns the collection.
        /// </summary>
        protected void UniversalSelectPage(int id, CollectionContext collectionContext = CollectionContext.None,
            NotificationType notificationType = NotificationType.None)
        {
            if (collectionContext != CollectionContext.None)
                ViewModel.CollectionContext = collectionContext;

            if (notificationType != NotificationType.None)
                ViewModel.CurrentNotificationType = notificationType;

            Action forwardToUniversalSelectPage = () =>
            {
                // The adapter starts from the view model's context-aware collection and marks the
                // item whose Id equals id.
                var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.view_text_left_checked)
                {
                    SelectedId = id
                };

                NavigationManager.ForwardToUniversalSelectPage((position) => { ViewModel.ContextAwareSelectedIndex = position; },
                    adapter,
                    (searchTerm) =>
                    {
                        ViewModel.ContextAwareSearchTerm = searchTerm;
                        return ViewModel.ContextAwareCollection;

                    }, async () =>
                    {
                        var result = await ViewModel.RefreshContextAwareCollectionAsync();
                        if (result.StatusCode != System.Net.HttpStatusCode.OK)
                            AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));

                        return ViewModel.ContextAwareCollection;
                    }, null, ViewModel);
            };

            forwardToUniversalSelectPage.Invoke();
        }

        protected override void AssignEvents()
        {
            projectSection.RowClicked += ProjectSection_RowClicked;
            dateDetectedSection.RowClicked += DateDetectedSection_RowClicked;
            reportedBySection.ValueChanged += ReportedBySection_ValueChanged;
            reasonSection.RowClicked += ReasonSection_RowClicked;
            relationSection.RowClicked += RelationSection_RowClicked;
            topicSection.ValueChanged += TopicSection_ValueChanged;
            descriptionSection.ValueChanged += DescriptionSection_ValueChanged;
            actionsSection.ValueChanged += ActionsSection_ValueChanged;
            estCostSection.ValueChanged += EstCostSection_ValueChanged;
            severitySection.RowClicked += SeveritySection_RowClicked;
            photosSection.RowClicked += PhotosSection_RowClicked;
            
            emailPmSection.ValueChanged += EmailPmSection_ValueChanged;
            emailTheClientSection.ValueChanged += EmailTheClientSection_ValueChanged;
            
            saveButton.Click += SaveButton_Click;
        }


        protected override void UnassignEvents()
        {
            projectSection.RowClicked -= ProjectSection_RowClicked;
            dateDetectedSection.RowClicked -= DateDetectedSection_RowClicked;
            reportedBySection.ValueChanged -= ReportedBySection_ValueChanged;
            reasonSection.RowClicked -= ReasonSection_RowClicked;
            relationSection.RowClicked -= RelationSection_RowClicked;
            topicSection.ValueChanged -= TopicSection_ValueChanged;
            descriptionSection.ValueChanged -= DescriptionSection_ValueChanged;
            actionsSection.ValueChanged -= ActionsSection_ValueChanged;
            estCostSection.ValueChanged -= EstCostSection_ValueChanged;
            severitySection.RowClicked -= SeveritySection_RowClicked;
            photosSection.RowClicked -= PhotosSection_RowClicked;

            emailPmSection.ValueChanged -= EmailPmSection_ValueChanged;
            emailTheClientSection.ValueChanged -= EmailTheClientSection_ValueChanged;

            saveButton.Click -= SaveButton_Click;
        }

        /// <summary>
        /// Only the project picker passes a notification type; the reason, relation and severity
        /// pickers leave it at None, so CurrentNotificationType keeps its previous value for them.
        /// </summary>
        private void ProjectSection_RowClicked(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = CollectionContext.DeviationProjects;
            UniversalSelectPage(CurrentItem.Project != null ? CurrentItem.Project.Id : -1, notificationType: NotificationType.DeviationProject);
        }

        private void DateDetectedSection_RowClicked(object sender, EventArgs e)
        {
            // Takes only the day from the picked value and keeps the hours and minutes of the
            // earlier date, with seconds set to zero. For example, an earlier value at 14:35:20
            // and a new day picked give that new day at 14:35:00. With no earlier date, the time
            // becomes midnight.
            async Task Callback(DateTime result)
            {

                var currentTimeOfDay = CurrentItem.Date.HasValue ? CurrentItem.Date.Value.TimeOfDay : TimeSpan.Zero;
                CurrentItem.Date = new DateTime(result.Year, result.Month, result.Day, currentTimeOfDay.Hours, currentTimeOfDay.Minutes, 0);
            }

            // The calendar opens on the stored date, or on the current time when none is set.
            var dateTime = CurrentItem.Date ?? DateTime.Now;
            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(dateTime, Callback);
        }

        private void ReportedBySection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.ReportedBy = reportedBySection.Value;
        }

        private void ReasonSection_RowClicked(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = CollectionContext.DeviationReasons;
            UniversalSelectPage(CurrentItem.Reason != null ? CurrentItem.Reason.Id : -1);
        }

        private void RelationSection_RowClicked(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = CollectionContext.DeviationRelations;
            UniversalSelectPage(CurrentItem.Relation != null ? CurrentItem.Relation.Id : -1);
        }

        private void TopicSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.Topic = topicSection.Value;
        }

        private void DescriptionSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.Description = descriptionSection.Value;
        }

        private void ActionsSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.Actions = actionsSection.Value;
        }

        private void SeveritySection_RowClicked(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = CollectionContext.DeviationSeverities;
            UniversalSelectPage(CurrentItem.Severity != null ? CurrentItem.Severity.Id : -1);
        }

        /// <summary>
        /// Converts the text on every change, so CurrentItem.EstimatedCost follows the field as it
        /// is typed.
        /// </summary>
        private void EstCostSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.EstimatedCost = NumbersManager.Convert<double>(estCostSection.Value);
        }

        /// <summary>
        /// The local functions only forward to the view model. The two reset callbacks differ only
        /// in the flag given to ResetImages: false for a normal reset and true for a full reset.
        /// Each result is wrapped in an already completed Task to match the gallery page's callback
        /// types.
        /// </summary>
        private void PhotosSection_RowClicked(object sender, EventArgs e)
        {
            void saveImages()
            {
                ViewModel.SaveImages();
            }

            void appendImage(ImageMetaData result)
            {
                ViewModel.AppendImage(result);
            }

            void removeImage(int result)
            {
                ViewModel.RemoveImage(result);
            }

            Task<BaseResult> resetImages()
            {
                return Task.FromResult(ViewModel.ResetImages(false));
            }

            Task<BaseResult> resetAllImages()
            {
                return Task.FromResult(ViewModel.ResetImages(true));
            }

            // The adapter gets the report's own Images list, the same list that PhotosSection
            // counts and that SaveButton_Click checks.
            NavigationManager.ForwardToGalleryPageWRecycler(new GalleryAdapterRecycle(Activity, ViewModel.DeviationReport.Images), appendImage, removeImage, saveImages, resetImages, resetAllImages);
        }

        private void EmailPmSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CurrentItem.SendEmailToProjectManager = emailPmSection.Value;
        }

        private void EmailTheClientSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CurrentItem.SendEmailToClient = emailTheClientSection.Value;
        }

        /// <summary>
        /// Disables the button so repeated taps cannot start a second save while one is running. On
        /// failure the button is re-enabled, and on success it stays disabled until Reload.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            saveButton.Enabled = false;

            // Picks the uploading message when any image has a status other than Web or Offline;
            // otherwise the plain saving message is shown. Both are formatted with the report's
            // display name.
            ProgressManager.Message(string.Format(ViewModel.DeviationReport.Images.Any(x => x.Status != ImageStatus.Web && x.Status != ImageStatus.Offline)
                ? ViewModelBase.StringService.SavingUploadingFormatted
                : ViewModelBase.StringService.SavingFormatted, ViewModelBase.StringService.DeviationReport));

            var result = await ViewModel.SaveDeviationReportAsync();
            // Any non-OK status ends the progress indicator, re-enables the button and returns
            // before the success path.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();

                saveButton.Enabled = true;
                // NotAcceptable is handled as a validation failure: result.InvalidMemberType names
                // the field, and the toast's action scrolls to that field and calls Alarm on it.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                    {
                        var scrollView = View as ScrollView;
                        // The scroll target is the table's Top plus the field's Top; for example,
                        // a table at 40 and a field at 300 give 340.
                        int top = stackTableView.Top;
                        if (scrollView != null)
                        {
                            View field = null;
                            // A code not listed here leaves field null, so the toast action
                            // neither scrolls nor raises an alarm.
                            switch (result.InvalidMemberType)
                            {
                                case DeviationReportValidationErrorCode.DateIsRequired:
                                    field = dateDetectedSection;
                                    break;
                                case DeviationReportValidationErrorCode.DescriptionIsRequired:
                                    field = descriptionSection;
                                    break;
                                case DeviationReportValidationErrorCode.ProjectIdIsRequired:
                                    field = projectSection;
                                    break;
                                case DeviationReportValidationErrorCode.ReasonIsRequired:
                                    field = reasonSection;
                                    break;
                                case DeviationReportValidationErrorCode.RelationIsRequired:
                                    field = relationSection;
                                    break;
                                case DeviationReportValidationErrorCode.SeverityIsRequired:
                                    field = severitySection;
                                    break;
                                case DeviationReportValidationErrorCode.TopicIsRequired:
                                    field = topicSection;
                                    break;
                            }

                            if (field != null)
                            {
                                scrollView.SmoothScrollTo(0, top + field.Top);
                                ((IValidationField)field).Alarm();
                            }
                        }
                    });
                }
                else
                {
                    // Any other failure shows an alert whose action runs this handler again with
                    // null arguments, which starts the whole save over, including the progress
                    // message.
                    AlertManager.ShowFromRegistration(result, () =>
                    {
                        SaveButton_Click(null, null);
                    });
                }
                return;
            }

            ProgressManager.End();


            // The success toast is posted 200 ms later; View? skips it when the page has no view
            // by then. Tapping the toast calls Reload.
            View?.PostDelayed(() =>
            {
                ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("DeviationSaved"), () => Reload());
            }, 200);
        }

        /// <summary>
        /// Static, so one offset is shared by every instance of this page; Erase sets it back to
        /// zero.
        /// </summary>
        public static int ScrollPosition { get; set; } = 0;

        public void OnViewAttachedToWindow(View attachedView)
        {
            // The restore is posted so that it runs after the newly attached view has been queued
            // for layout.
            attachedView.Post(() => attachedView.ScrollTo(0, ScrollPosition));
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            // Saves the root view's vertical offset when it leaves the window, for the next attach
            // to restore.
            ScrollPosition = detachedView.ScrollY;
        }

        public static void Erase()
        {
            ScrollPosition = 0;
        }
    }
}
