/*
 * Shows a machine report held by the shared MachinesViewModel, either as an editable new entry (Id
 * 0) or as a read-only view of a saved one (Id above 0). OnCreateView finds the field views and
 * calls Initialize, which fills every section from CurrentItem and enables editing only for new
 * reports. Text-change handlers write edited values back into the report, while row clicks give
 * callbacks to selection pages that work on the view model's context-aware collection. Saving goes
 * through the view model: a NotAcceptable result scrolls to and flags the invalid field, other
 * failures show an alert, and success shows a toast that reloads the page.
 */
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Pages;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using System;
using System.Linq.Expressions;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    /// <summary>
    /// Registers itself as the attach-state listener of its own root view so the static
    /// ScrollPosition can be saved on detach and restored on attach.
    /// </summary>
    public class MachineNewLogEntryPage : BaseCancalablePage, global::Android.Views.View.IOnAttachStateChangeListener
    {
        private MidaToTextView headerTextView;

        private MidaToFieldSelectView machineSection;
        private MidaToFieldSelectView workDoneSection;
        private MidaToFieldSelectView submitterName;
        private MidaToFieldSelectView submittedDate;

        private MidaToFieldMultiLineEditView topicSection;
        private MidaToFieldMultiLineEditView descriptionSection;

        private MidaToFieldSingleLineEditView hoursUsedSection;
        private MidaToFieldSingleLineEditView odometerSection;

        private MidaToStackTableView stackTableView;

        private MidaToButton saveButton;

        /// <summary>
        /// Every read goes to the singleton, so all state this page shows or edits lives in the
        /// view model and is shared with the selection pages it opens.
        /// </summary>
        protected MachinesViewModel ViewModel 
        {
            get => MachinesViewModel.Instance;
        }

        /// <summary>
        /// Re-read on each access rather than cached, so when the view model swaps in another
        /// report, Initialize and the change handlers work on the new one.
        /// </summary>
        protected MachineReport CurrentItem 
        {
            get => ViewModel.CurrentMachineReport;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The listener must be added before the view is attached so that
            // OnViewAttachedToWindow runs for the first attach as well.
            var view = inflater.Inflate(Resource.Layout.machine_new_log_entry_page, null);
            view.AddOnAttachStateChangeListener(this);

            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.header_textview);

            stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stack_table_view);
            submitterName = view.FindViewById<MidaToFieldSelectView>(Resource.Id.submitter_name);
            submittedDate = view.FindViewById<MidaToFieldSelectView>(Resource.Id.submitted_date);

            machineSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.machine_select_section);
            topicSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.topic_select_section);
            workDoneSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.work_done_section);
            descriptionSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.description_multiline_edit);

            odometerSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.odometer_singleline_edit);
            hoursUsedSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.hours_used_singleline_edit);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.save_button);

            // Initialize needs every field found above, so it runs only after all the FindViewById
            // calls.
            Initialize();

            return view;
        }

        /// <summary>
        /// Id greater than zero marks a report that already has an id, and that report is shown
        /// read-only; Id 0 is a new report that can be edited and saved.
        /// </summary>
        protected void Initialize()
        {
            if (CurrentItem.Id > 0)
            {
                headerTextView.Text = LocalizationManager.Translate("ViewMachineRemark");
            }

            ExistingItemSection();

            MachineSection();
            TopicSection();
            WorkDoneSection();
            DescriptionSection();

            OdometerSection();
            HoursUsedSection();

            // Only a new report can be saved; for a saved one the button is removed from layout,
            // not just hidden.
            saveButton.Visibility = CurrentItem.Id == 0 ? ViewStates.Visible : ViewStates.Gone;

            // Both callbacks call the same view model method and differ only in the first
            // argument, false for the try path and true for the forced one.
            TryCancelModelCallback = () => ViewModel.CancelCurrentMachineReportAsync(false, true);
            ForceCancelModelCallback = () => ViewModel.CancelCurrentMachineReportAsync(true, true);
        }

        /// <summary>
        /// Submitter and submission date are shown only for saved reports, and are filled and
        /// disabled so they can't be changed; for new reports both rows are collapsed.
        /// </summary>
        private void ExistingItemSection()
        {
            if (CurrentItem.Id > 0)
            {
                submitterName.Visibility = ViewStates.Visible;
                submittedDate.Visibility = ViewStates.Visible;

                submitterName.Value = CurrentItem.SubmitterName;
                submitterName.Enabled = false;

                submittedDate.Value = TimeHelper.DisplayDateFormatWithTime(CurrentItem.SubmittedDate);
                submittedDate.Enabled = false;
            }
            else
            {
                submitterName.Visibility = ViewStates.Gone;
                submittedDate.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Events are detached while Initialize refills the fields, so no ValueChanged raised
        /// during the refill writes display values back into CurrentItem, and they are attached
        /// again afterwards.
        /// </summary>
        public void Reload()
        {
            UnassignEvents();
            Initialize();

            // The scroll is posted so it runs after the refilled views have been laid out; if the
            // root is not a ScrollView nothing scrolls.
            if (View is ScrollView scrollView)
            {
                scrollView.Post(() => scrollView.SmoothScrollTo(0, 0));
            }

            AssignEvents();
        }

        private void MachineSection()
        {
            // The hint text is the result of ViewModel.Get for the Machine property expression,
            // passed through the translator; the value is the machine name, or null when no
            // machine is set.
            this.machineSection.ValueHint = LocalizationManager.Translate(ViewModel.Get<Machine>(() => CurrentItem.Machine));
            this.machineSection.Value = CurrentItem.Machine != null ? CurrentItem.Machine.Name : null;

            this.machineSection.Enabled = CurrentItem.Id == 0;
        }

        private void WorkDoneSection()
        {
            // The inner row is switched to wrap-content height with a 54dp minimum so a multi-line
            // work-done list can grow beyond one row.
            var rowView = this.workDoneSection.FindViewById<MidaToStackRowView>(Resource.Id.stack_row_view);
            if (rowView != null)
            {
                var rowViewLayout = rowView.LayoutParameters;
                rowViewLayout.Height = ViewGroup.LayoutParams.WrapContent;
                rowView.LayoutParameters = rowViewLayout;

                rowView.SetMinimumHeight(ValueConverterManager.DpToPx(54));
            }

            this.workDoneSection.Multiline = true;

            var valueHint = ViewModel.Get(() => CurrentItem.WorkDoneCollection);
            this.workDoneSection.ValueHint = LocalizationManager.Translate(valueHint);
            this.workDoneSection.Value = CurrentItem.WorkDoneCollectionDisplayMember;

            this.workDoneSection.LabelText = LocalizationManager.Translate("WorkDone");

            // With more than three entries the label sits at the top left, because the row is now
            // tall; for example 4 entries give Top|Left, while 3 or fewer stay centred vertically.
            if (CurrentItem.WorkDoneCollection.Count > 3)
            {
                this.workDoneSection.LabelControlGravity = GravityFlags.Top | GravityFlags.Left;
                this.workDoneSection.LabelContentGravity = GravityFlags.Top | GravityFlags.Left;
            }
            else
            {
                this.workDoneSection.LabelControlGravity = GravityFlags.CenterVertical | GravityFlags.Left;
                this.workDoneSection.LabelContentGravity = GravityFlags.CenterVertical | GravityFlags.Left;
            }

            this.workDoneSection.Enabled = CurrentItem.Id == 0;
        }

        private void DescriptionSection()
        {
            var valueHint = ViewModel.Get(() => CurrentItem.Comments);
            this.descriptionSection.ValueHint = LocalizationManager.Translate(valueHint);
            this.descriptionSection.Value = CurrentItem.Comments;

            this.descriptionSection.Enabled = CurrentItem.Id == 0;
        }

        private void TopicSection()
        {
            var valueHint = ViewModel.Get(() => CurrentItem.Topic);
            this.topicSection.ValueHint = LocalizationManager.Translate(valueHint);
            this.topicSection.Value = CurrentItem.Topic;

            this.topicSection.Enabled = CurrentItem.Id == 0;
        }

        private void OdometerSection()
        {
            // A missing or non-positive kilometre value shows an empty field, so 0 and null both
            // look blank; for example 1200 is shown as whatever NumbersManager.Convert makes of
            // 1200.
            odometerSection.Value = !CurrentItem.Kilometers.HasValue || CurrentItem.Kilometers <= 0 ? string.Empty :
                NumbersManager.Convert(CurrentItem.Kilometers.Value);

            this.odometerSection.Enabled = CurrentItem.Id == 0;
        }

        private void HoursUsedSection()
        {
            // Same rule as the odometer: null or values of 0 or less show an empty field.
            hoursUsedSection.Value = !CurrentItem.Hours.HasValue || CurrentItem.Hours <= 0 ? string.Empty :
                NumbersManager.Convert(CurrentItem.Hours.Value);

            this.hoursUsedSection.Enabled = CurrentItem.Id == 0;
        }

        /// <summary>
        /// Each handler added here has a matching removal in UnassignEvents; keep the two lists in
        /// step, or a handler may run twice after Reload.
        /// </summary>
        protected override void AssignEvents()
        {
            this.machineSection.RowClicked += this.MachineSection_RowClicked;
            this.workDoneSection.RowClicked += WorkDoneSection_RowClicked;
            this.topicSection.ValueChanged += TopicSection_ValueChanged;
            this.descriptionSection.ValueChanged += DescriptionSection_ValueChanged;
            this.odometerSection.ValueChanged += OdometerSection_ValueChanged;
            this.hoursUsedSection.ValueChanged += HoursUsedSection_ValueChanged;

            this.saveButton.Click += this.SaveButton_Click;
        }

        protected override void UnassignEvents()
        {
            this.machineSection.RowClicked -= this.MachineSection_RowClicked;
            this.workDoneSection.RowClicked -= WorkDoneSection_RowClicked;
            this.topicSection.ValueChanged -= TopicSection_ValueChanged;
            this.descriptionSection.ValueChanged -= DescriptionSection_ValueChanged;
            this.odometerSection.ValueChanged -= OdometerSection_ValueChanged;
            this.hoursUsedSection.ValueChanged -= HoursUsedSection_ValueChanged;

            this.saveButton.Click -= this.SaveButton_Click;
        }

        /// <summary>
        /// Mode and collection context are set before the adapter is built, so
        /// ContextAwareCollection at that moment is the work-done list the adapter shows.
        /// </summary>
        private void WorkDoneSection_RowClicked(object sender, EventArgs e)
        {
            ViewModel.ViewModelMode = MachinesViewModelMode.Other;

            ViewModel.CollectionContext = CollectionContext.WorkDone;

            // The search callback sets the search term on the view model and returns the same
            // ContextAwareCollection, now read under that term.
            SearchTermCallback searchTermCallback = (searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            Action<int> selectedResultCallback = (position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            // Saving and cancelling are both left to the view model: SaveWorkDone on save,
            // RestoreWorkDone when the selection is cancelled.
            Action saveResultCallback = () => ViewModel.SaveWorkDone();

            RefreshCallback refreshCallback = async () =>
            {
                await ViewModel.RefreshContextAwareCollectionAsync();
                return ViewModel.ContextAwareCollection;
            };

            UniversalMultiSelectAdapter adapter = new UniversalMultiSelectAdapter(this.Activity, ViewModel.ContextAwareCollection);

            Action tryCancelCallback = () => { ViewModel.RestoreWorkDone(); };

            NavigationManager.ForwardToUniversalMultiSelectPage(
               selectedResultCallback,
               saveResultCallback,
               adapter,
               searchTermCallback,
               refreshCallback,
               tryCancelCallback,
               ViewModel,
               LocalizationManager.Translate("Save"));
        }

        /// <summary>
        /// Opens a two-level picker of categories and then machines; since both levels share the
        /// one ContextAwareCollection, most callbacks set CollectionContext themselves before
        /// reading it.
        /// </summary>
        private void MachineSection_RowClicked(object sender, EventArgs e)
        {
            ViewModel.ViewModelMode = MachinesViewModelMode.Other;

            Action<int> selectedResultCallback = (position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            // Forces the Machines context before searching, because the category callbacks may
            // have left it on MachineCategories.
            SearchTermCallback searchTermCallback = (searchTerm) =>
            {
                ViewModel.CollectionContext = CollectionContext.Machines;
                ViewModel.ContextAwareSearchTerm = searchTerm;

                return ViewModel.ContextAwareCollection;
            };

            RefreshCallback refreshCallback = async () =>
            {
                await ViewModel.RefreshContextAwareCollectionAsync();
                return ViewModel.ContextAwareCollection;
            };

            // Called when the category list is opened: switches the view model to categories and
            // to the MachineFromCategory notification type.
            MachineSelectPageParameters.FetchCollectionCallback fetchMachinesCollectionCallback = () =>
            {
                ViewModel.CurrentNotificationType = NotificationType.MachineFromCategory;

                ViewModel.CollectionContext = CollectionContext.MachineCategories;
                return ViewModel.ContextAwareCollection;
            };

            // Picking a category stores its position, then switches the context back to Machines
            // and the notification type to MachineSelect so the next list shows machines.
            Action<int> categorySelectedResultCallback = (position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
                ViewModel.CollectionContext = CollectionContext.Machines;

                ViewModel.CurrentNotificationType = NotificationType.MachineSelect;
            };

            SearchTermCallback categorySearchTermCallback = (searchTerm) =>
            {
                ViewModel.CollectionContext = CollectionContext.MachineCategories;
                ViewModel.ContextAwareSearchTerm = searchTerm;

                return ViewModel.ContextAwareCollection;
            };

            // Sets the starting context to Machines before navigating, so the picker opens on the
            // machine list.
            ViewModel.CollectionContext = CollectionContext.Machines;
            RefreshCallback categoryRefreshCallback = async () =>
            {
                await ViewModel.RefreshContextAwareCollectionAsync();
                return ViewModel.ContextAwareCollection;
            };

            MachineSelectPageParameters.FetchCollectionCallback getMachinesCallback = () =>
            {
                ViewModel.CurrentNotificationType = NotificationType.MachineSelect;
                ViewModel.CollectionContext = CollectionContext.Machines;
                return ViewModel.ContextAwareCollection;
            };

            // Uses CurrentMachineCategoryIndex both as the CategoryId and as the index into
            // MachineCategories to read the name.
            MachineSelectPageParameters.GetGategory getGategory = () => new MachineCategoryData() 
            { 
                CategoryId = ViewModel.CurrentMachineCategoryIndex, 
                CategoryName = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Name 
            };

            // SelectedId falls back to 0 when the report has no machine yet; the view model is
            // passed as the push listener.
            MachineSelectPageParameters parameters = new MachineSelectPageParameters
            {
                SelectedId = ViewModel.CurrentMachineReport.Machine?.Id ?? 0,
                PushListener = ViewModel,

                GetMachinesCallback = getMachinesCallback,
                ResultCallback = selectedResultCallback,
                SearchTermCallback = searchTermCallback,
                RefreshCallback = refreshCallback,

                CategoryCickedCallback = fetchMachinesCollectionCallback,
                CategoryResultCallback = categorySelectedResultCallback,
                CategorySearchTermCallback = categorySearchTermCallback,
                CategoryRefreshCallback = categoryRefreshCallback,

                GetSelectedGategory = getGategory
            };

            NavigationManager.ForwardToUniversalMachineSelectPage(parameters);
        }

        /// <summary>
        /// Each edit copies the field's current text straight into the report, so CurrentItem
        /// always holds what is on screen.
        /// </summary>
        private void TopicSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Topic = this.topicSection.Value;
        }

        private void DescriptionSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Comments = this.descriptionSection.Value;
        }

        private void HoursUsedSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // The text is parsed with NumbersManager.Convert<int> on every change.
            CurrentItem.Hours = NumbersManager.Convert<int>(this.hoursUsedSection.Value);
        }

        private void OdometerSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Kilometers = NumbersManager.Convert<int>(this.odometerSection.Value);
        }

        /// <summary>
        /// The button is disabled first so it can't be pressed again while the save request is
        /// awaited.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            this.saveButton.Enabled = false;

            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            // The base save result is cast to SaveMachineReportResult to reach its status code,
            // error text and invalid-member code.
            var saveResultBase = await ViewModel.SaveCurrentMachineReportAsync();
            var result = saveResultBase as SaveMachineReportResult;
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();

                this.saveButton.Enabled = true;
                // NotAcceptable is treated as a validation failure: the error is shown in a toast,
                // and its callback leads the user to the invalid field.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () => 
                    {
                        var scrollView = View as ScrollView;
                        // Field offsets are measured from stackTableView's top, so the target is
                        // the table's Top plus the field's Top; for example 120 plus 300 scrolls
                        // to 420.
                        var scrollViewerTop = stackTableView.Top;

                        if (scrollView != null)
                        {
                            View fieldSelectView = null;
                            switch (result.InvalidMemberType)
                            {
                                case MachineValidationErrorCode.MachineIdIsMissing:
                                    fieldSelectView = this.machineSection;
                                    break;
                                case MachineValidationErrorCode.KilometersOrHoursAreMissing:
                                    fieldSelectView = this.odometerSection;
                                    break;
                                case MachineValidationErrorCode.CommentIsMissing:
                                    fieldSelectView = this.descriptionSection;
                                    break;
                                case MachineValidationErrorCode.TopciMissing:
                                    fieldSelectView = this.topicSection;
                                    break;
                                case MachineValidationErrorCode.WorkDoneMissing:
                                    fieldSelectView = this.workDoneSection;
                                    break;
                                // These two codes have no matching field on this page, so only the
                                // toast is shown and nothing is scrolled or flagged.
                                case MachineValidationErrorCode.FaultyPartMissing:
                                    break;
                                case MachineValidationErrorCode.DateRepairedIncorrect:
                                    break;
                            }
                                
                            // The chosen field is cast to IValidationField to call Alarm(true);
                            // every field this switch can pick must implement that interface.
                            if (fieldSelectView != null)
                            {
                                scrollView.SmoothScrollTo(0, scrollViewerTop + fieldSelectView.Top);

                                ((IValidationField)fieldSelectView).Alarm(true);
                            }
                        }
                    }, 2000); return;
                }
                else
                {
                    // Any other non-OK status shows a modal alert with the result's title and
                    // error text instead of a toast.
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                }

                return;
            }

            this.saveButton.Enabled = true;

            ProgressManager.End();

            // On success the toast is shown 200 ms later, and only when the page still has a view.
            View?.PostDelayed(() =>
            {
                ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("Saved"), () => 
                { 
                    // Reload after the toast refills the page from CurrentItem.
                    Reload(); 
                }, 2000);
            }, 200);
        }

        #region MaintainState
        /// <summary>
        /// Static, so the position outlives this page instance and is shared by all of them until
        /// Erase resets it.
        /// </summary>
        public static int ScrollPosition { get; set; }

        public void OnViewAttachedToWindow(View attachedView)
        {
            // Posted so the scroll is applied after layout, when the content height lets the saved
            // position be reached.
            attachedView.Post(() => attachedView.ScrollTo(0, ScrollPosition));
        }

        /// <summary>
        /// Stores the vertical scroll offset at detach for the next attach to restore.
        /// </summary>
        public void OnViewDetachedFromWindow(View detachedView)
        {
            ScrollPosition = detachedView.ScrollY;
        }

        /// <summary>
        /// Resets the stored position so the next attach starts at the top.
        /// </summary>
        public static void Erase()
        {
            ScrollPosition = 0;
        }
        #endregion
    }
}
