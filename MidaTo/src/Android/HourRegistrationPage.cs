/*
 * Drives the Android screen for creating or editing one work-hour registration, held as
 * CurrentItem in the shared WorkHoursViewModel singleton. OnCreateView looks up every section view
 * and then calls Initialize, which copies the item into the views and shows or hides each optional
 * section from the item's Show* flags. AssignEvents and UnassignEvents wire the handlers, and
 * Reload and item updates always run unassign, Initialize, assign in that order. Field handlers
 * either write straight into CurrentItem or open selection, time or calendar pages whose callbacks
 * write back into it. Saving calls SaveWorkhourItemAsync and branches on the returned HTTP status
 * code into confirmation popups, highlighting of the invalid field, or follow-up navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using Plugin.Connectivity.Abstractions;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
    /// <summary>
    /// Implements the time-set listener so the single shared timePicker reports back here, and the
    /// attach-state listener so the scroll position is stored when the root view leaves the window
    /// and restored when it returns.
    /// </summary>
    public class HourRegistrationPage : BaseCancalablePage, TimePickerDialog.IOnTimeSetListener, View.IOnAttachStateChangeListener
    {
        /// <summary>
        /// Navigation item id that the switch helpers look up in MainPage.Instance.NavigationItems
        /// to open this page for a brand-new registration.
        /// </summary>
        public static readonly int PageNavigationId = 101;
        /// <summary>
        /// Looked up by SwitchToHoursEdit to open this page for an existing registration;
        /// AbsenceRegistrationPage has a matching pair of ids that SwitchToAbsenceEdit and
        /// SwitchToAbsence use.
        /// </summary>
        public static readonly int EditPageNavigationId = -1; //This should be -1 as the menu items are not added in the menu
        /// <summary>
        /// Static, so it outlives individual page instances: OnViewDetachedFromWindow stores the
        /// root's ScrollY here and OnViewAttachedToWindow scrolls back to it, while the navigation
        /// helpers set it to 0 so the next opening starts at the top.
        /// </summary>
        public static int ScrollPosition { get; set; }

        #region View reference
        /// <summary>
        /// Each separator is shown or hidden together with its section by ChangeState; sections
        /// that have no separator pass null there instead.
        /// </summary>
        private View breakSeparator;
        private View typeOfRegSeparator;
        private View departmentSeparator;
        private View areaSeparator;
        private View activitySeparator;
        private View salaryTypeSeparator;
        private View additionsSeparator;
        private View unitAdditionsSeparator;
        private View perDiemSeparator;
        private View machineHoursSeparator;
        private View allHourBankSeparator;
        private View perDiemCommentSeparator;
        private View salaryTypeCommentSeparator;
        private View typeOfRegCommentSeparator;
        private View commentsSeparator;
        private View dailyWorkAmountSeparator;
        private ImageView commentsImageView;
        private ImageView notesImageView;
        private ImageView lockImageView;
        /// <summary>
        /// The enabled state of save and cancel is recomputed in several places (Initialize,
        /// Reload, the EditStateChanged handler, the cancel and save handlers), each time from
        /// whether the item is new (Id 0) or has unsaved changes.
        /// </summary>
        private MidaToButton saveButton;
        private MidaToButton cancelButton;
        private MidaToValidationField dateSection;
        private MidaToValidationField fromSection;
        private MidaToValidationField fromToSection;
        private MidaToValidationField toSection;
        private MidaToValidationField breakSection;
        private LinearLayout hourBankSection;
        private LinearLayout transferAllSection;
        private MidaToValidationTableRow dailyWorkAmountSection;
        private MidaToValidationTableRow typeOfRegSection;
        private MidaToValidationTableRow typeOfRegCommentSection;
        private MidaToValidationTableRow departmentSection;
        private MidaToFieldSelectView projectSection;
        private MidaToFieldSelectView subProjectSection;
        private MidaToFieldSelectView areaSection;
        private MidaToValidationTableRow activitySection;
        private MidaToValidationTableRow salaryTypeSection;
        private MidaToValidationTableRow salaryTypeCommentSection;
        private MidaToValidationTableRow commentsSection;
        private MidaToCheckBox revertCommentCheckbox;
        private LinearLayout revertCommentCheckView;
        private MidaToValidationTableRow perDiemSection;
        private MidaToValidationTableRow perDiemCommentSection;
        private MidaToValidationTableRow additionsEmptySection;
        private MidaToValidationTableRow unitAdditionsEmptySection;
        private MidaToValidationTableRow machineHoursEmptySection;
        private LinearLayout allHourBankSection;
        private LinearLayout statusSection;
        private LinearLayout viewParent;
        private MidaToTextView headerTextView;
        private MidaToTextView dateTextView;
        private MidaToTextView fromTextView;
        private MidaToTextView toTextView;
        private MidaToTextView breakTextView;
        private MidaToTextView sumTextView;
        private MidaToTextView hourBankTextView;
        private MidaToTextView dailyWorkAmountTextView;
        private MidaToTextView typeOfRegTextView;
        private MidaToTextView departmentTextView;
        private MidaToTextView activityTextView;
        private MidaToTextView salaryTypeTextView;
        private MidaToTextView perDiemTextView;
        private MidaToTextView adminCommentsTextView;
        private MidaToTextView machineHoursEmptyTextVuew;
        private MidaToEditText commentsEditText;
        private MidaToEditText typeOfRegCommentEditText;
        private MidaToEditText salaryTypeCommentEditText;
        private MidaToEditText perDiemCommentEditText;
        private MidaToMultiItemView additionsNormalSection;
        private MidaToMultiItemView machineHoursNormalSection;
        private MidaToMultiItemView unitAdditionsNormalSection;
        private MidaToMultiItemSimpleView changeLogMultiItemSimpleView;
        private LinearLayout switchRegistrationTypeButton;
        private MidaToExpandableWithIconField adminCommentSection;
        private MidaToExpandableWithIconField changeLogSection;
        private MidaToWorkhourChartView workhourChartView;
        /// <summary>
        /// One dialog instance serves both the hour-bank and the daily-work-amount fields;
        /// currentTimePickerType tells OnTimeSet which field a chosen time belongs to.
        /// </summary>
        private MidaToTimePickerDialog timePicker;
        /// <summary>
        /// Set by ShowTimePicker right before the dialog is shown and read in OnTimeSet when the
        /// user confirms a time.
        /// </summary>
        private TimePickerType currentTimePickerType;
        /// <summary>
        /// Made visible by InitializeChart while the view model is still loading chart data, and
        /// hidden again once the segments have been added.
        /// </summary>
        private SDProgressView workhourChartProgressBar;
        #endregion


        /// <summary>
        /// Always returns the singleton, so this page reads and edits the same CurrentItem as any
        /// other code that uses WorkHoursViewModel.Instance.
        /// </summary>
        public WorkHoursViewModel ViewModel { get { return WorkHoursViewModel.Instance; } }

        public bool IsEditing
        {
            get
            {
                // True only for an item with a positive Id; a null CurrentItem gives a null int?,
                // and the lifted comparison null > 0 is false, as is Id 0 for an unsaved item.
                return ViewModel.CurrentItem?.Id > 0;
            }
        }

        /// <summary>
        /// Every FindViewById below must run before Initialize, because Initialize writes into
        /// these fields; the length filters for the three free-text fields are applied afterwards.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without a parent, so the layout_* attributes on the layout's root element
            // are not tied to the container here.
            View view = inflater.Inflate(Resource.Layout.HourRegistrationPage, null);
            // Stored because SetFieldsLockedState walks the whole view tree starting from this
            // root.
            rootView = view;

            // The attach and detach callbacks save and restore ScrollPosition;
            // OnViewAttachedToWindow only scrolls down to the change log when this root turns out
            // to be a ScrollView.
            view.AddOnAttachStateChangeListener(this);

            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            viewParent = view.FindViewById<LinearLayout>(Resource.Id.hourRegistrationViewParent);
            viewParent.MotionEventSplittingEnabled = false; // detecting nested clicking in multi-touch (SDK 23)
            commentsImageView = view.FindViewById<ImageView>(Resource.Id.commentsImageView);
            notesImageView = view.FindViewById<ImageView>(Resource.Id.notesImageView);
            lockImageView = view.FindViewById<ImageView>(Resource.Id.lockImageView);

            statusSection = view.FindViewById<LinearLayout>(Resource.Id.statusSection);
            dateSection = view.FindViewById<MidaToValidationField>(Resource.Id.dateSection);
            dateTextView = view.FindViewById<MidaToTextView>(Resource.Id.dateTextView);
            fromToSection = view.FindViewById<MidaToValidationField>(Resource.Id.timeSection);
            fromSection = view.FindViewById<MidaToValidationField>(Resource.Id.fromSection);
            fromTextView = view.FindViewById<MidaToTextView>(Resource.Id.fromTextView);
            toSection = view.FindViewById<MidaToValidationField>(Resource.Id.toSection);
            toTextView = view.FindViewById<MidaToTextView>(Resource.Id.toTextView);
            breakSection = view.FindViewById<MidaToValidationField>(Resource.Id.breakSection);
            breakTextView = view.FindViewById<MidaToTextView>(Resource.Id.breakTextView);
            breakSeparator = view.FindViewById<View>(Resource.Id.breakSeparator);
            sumTextView = view.FindViewById<MidaToTextView>(Resource.Id.hoursSumTextView);
            allHourBankSection = view.FindViewById<LinearLayout>(Resource.Id.allHourBankSection);
            hourBankSection = view.FindViewById<LinearLayout>(Resource.Id.hourBankSection);
            hourBankTextView = view.FindViewById<MidaToTextView>(Resource.Id.hourBankTextView);
            transferAllSection = view.FindViewById<LinearLayout>(Resource.Id.transferAllSection);
            allHourBankSeparator = view.FindViewById<View>(Resource.Id.allHourBankSeparator);
            dailyWorkAmountSection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.dailyWorkAmountSection);
            dailyWorkAmountTextView = view.FindViewById<MidaToTextView>(Resource.Id.dailyWorkAmountTextView);
            dailyWorkAmountSeparator = view.FindViewById<View>(Resource.Id.dailyWorkAmountSeparator);
            typeOfRegSection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.typeOfRegSection);
            typeOfRegTextView = view.FindViewById<MidaToTextView>(Resource.Id.typeOfRegTextView);
            typeOfRegSeparator = view.FindViewById<View>(Resource.Id.typeOfRegSeparator);
            typeOfRegCommentSection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.typeOfRegCommentSection);
            typeOfRegCommentEditText = view.FindViewById<MidaToEditText>(Resource.Id.typeOfRegCommentEditText);
            typeOfRegCommentSeparator = view.FindViewById<View>(Resource.Id.typeOfRegCommentSeparator);
            departmentSection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.departmentSection);
            departmentTextView = view.FindViewById<MidaToTextView>(Resource.Id.departmentTextView);
            departmentSeparator = view.FindViewById<View>(Resource.Id.departmentSeparator);
            projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.projectSection);
            subProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.subProjectSection);
            areaSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.areaSection);
            areaSeparator = view.FindViewById<View>(Resource.Id.areaSeparator);
            activitySection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.activitySection);
            activityTextView = view.FindViewById<MidaToTextView>(Resource.Id.activityTextView);
            activitySeparator = view.FindViewById<View>(Resource.Id.activitySeparator);

            // The activity-category, element and day-time views are declared further down and are
            // looked up here in the same way as the other sections, each with its text view and
            // separator.
            this.activityCategorySection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.activityCategorySection);
            this.activityCategorySectionTextView = view.FindViewById<MidaToTextView>(Resource.Id.activityCategorySectionTextView);
            this.activityCategorySectionSeparator = view.FindViewById<View>(Resource.Id.activityCategorySectionSeparator);

            this.elementSection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.elementSection);
            this.elementSectionTextView = view.FindViewById<MidaToTextView>(Resource.Id.elementSectionTextView);
            this.elementSectionSeparator = view.FindViewById<View>(Resource.Id.elementSectionSeparator);

            this.dayTimeCauseSection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.dayTimeCauseSection);
            this.dayTimeCauseSectionTextView = view.FindViewById<MidaToTextView>(Resource.Id.dayTimeCauseSectionTextView);
            this.dayTimeCauseSectionSeparator = view.FindViewById<View>(Resource.Id.dayTimeCauseSectionSeparator);

            salaryTypeSection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.salaryTypeSection);
            salaryTypeTextView = view.FindViewById<MidaToTextView>(Resource.Id.salaryTypeTextView);
            salaryTypeSeparator = view.FindViewById<View>(Resource.Id.salaryTypeSeparator);
            salaryTypeCommentSection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.salaryTypeCommentSection);
            commentsSeparator = view.FindViewById<View>(Resource.Id.commentsSeparator);
            commentsSection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.commentsSection);
            revertCommentCheckbox = view.FindViewById<MidaToCheckBox>(Resource.Id.revertCommentCheckbox);
            revertCommentCheckbox.TouchEnabled = true;
            revertCommentCheckView = view.FindViewById<LinearLayout>(Resource.Id.revertCommentCheckView);
            salaryTypeCommentEditText = view.FindViewById<MidaToEditText>(Resource.Id.salaryTypeCommentEditText);
            salaryTypeCommentSeparator = view.FindViewById<View>(Resource.Id.salaryTypeCommentSeparator);
            adminCommentSection = view.FindViewById<MidaToExpandableWithIconField>(Resource.Id.adminCommentSection);
            adminCommentsTextView = view.FindViewById<MidaToTextView>(Resource.Id.adminCommentsTextView);
            commentsEditText = view.FindViewById<MidaToEditText>(Resource.Id.commentsEditText);
            perDiemSection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.perDiemSection);
            perDiemTextView = view.FindViewById<MidaToTextView>(Resource.Id.perDiemTextView);
            perDiemSeparator = view.FindViewById<View>(Resource.Id.perDiemSeparator);
            perDiemCommentSection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.perDiemCommentSection);
            perDiemCommentEditText = view.FindViewById<MidaToEditText>(Resource.Id.perDiemCommentEditText);
            perDiemCommentSeparator = view.FindViewById<View>(Resource.Id.perDiemCommentSeparator);
            additionsNormalSection = view.FindViewById<MidaToMultiItemView>(Resource.Id.additionsNormalSection);
            additionsEmptySection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.additionsEmptySection);
            additionsSeparator = view.FindViewById<View>(Resource.Id.additionsSeparator);
            machineHoursNormalSection = view.FindViewById<MidaToMultiItemView>(Resource.Id.machineHoursNormalSection);
            machineHoursEmptySection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.machineHoursEmptySection);
            machineHoursSeparator = view.FindViewById<View>(Resource.Id.machineHoursSeparator);
            machineHoursEmptyTextVuew = view.FindViewById<MidaToTextView>(Resource.Id.machineHoursEmptyTextVuew);
            unitAdditionsNormalSection = view.FindViewById<MidaToMultiItemView>(Resource.Id.workhoursUnitAdditionsNormalSection);
            unitAdditionsEmptySection = view.FindViewById<MidaToValidationTableRow>(Resource.Id.workhoursUnitAdditionsEmptySection);
            unitAdditionsSeparator = view.FindViewById<View>(Resource.Id.workhoursUnitAdditionsSeparator);
            changeLogSection = view.FindViewById<MidaToExpandableWithIconField>(Resource.Id.changeLogSection);
            changeLogMultiItemSimpleView = view.FindViewById<MidaToMultiItemSimpleView>(Resource.Id.changeLogMultiItemSimpleView);
            switchRegistrationTypeButton = view.FindViewById<LinearLayout>(Resource.Id.switchRegistrationTypeButton);
            workhourChartView = view.FindViewById<MidaToWorkhourChartView>(Resource.Id.workhourChartView);
            workhourChartProgressBar = view.FindViewById<SDProgressView>(Resource.Id.workhourChartProgressBar);
            workhourChartProgressBar.ApplyColorFilter();

            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);
            cancelButton = view.FindViewById<MidaToButton>(Resource.Id.cancelButton);
            timePicker = new MidaToTimePickerDialog(Activity, 3, this, 0, 0, true);

            // Fills all sections from CurrentItem; no event handlers are attached at this point,
            // so writing into the edit texts does not copy anything back into the item.
            Initialize();

            // HRFieldsRestrinctions supplies the maximum character count for the comment, wage
            // comment and allowance comment fields.
            SetFieldRestrinctions(commentsEditText, HRFieldsRestrinctions.Comment);
            SetFieldRestrinctions(salaryTypeCommentEditText, HRFieldsRestrinctions.WageComment);
            SetFieldRestrinctions(perDiemCommentEditText, HRFieldsRestrinctions.AllowanceComment);

            return view;
        }

        /// <summary>
        /// Acts only when isFieldsLocked is true; when it is false nothing is changed. For a locked
        /// item it greys every text view except buttons, disables every EditText, and makes table
        /// rows, validation fields and the hour-bank parts unclickable.
        /// </summary>
        private void SetFieldsLockedState()
        {
            View view = rootView;

            if (isFieldsLocked)
            {
                var allViews = UIHelper.GetAllTextViewsWithoutButtons(view);

                Color textColor = BasePage.disabledTextFieldsColor;
                Color headerTextColor = BasePage.headerColor;

                foreach (var tv in allViews)
                {
                    tv.SetTextColor(textColor);
                    if (tv is EditText)
                    {
                        (tv as EditText).Enabled = false;
                    }
                }

                // The header gets its own header color back, since the loop above may have
                // recolored it along with every other text view in the tree.
                headerTextView.SetTextColor(headerTextColor);

                var tl = UIHelper.GetAllViewsByType<TableRow>(view);
                foreach (var tr in tl)
                {
                    tr.Clickable = false;
                }

                var validationFields = UIHelper.GetAllViewsByType<MidaToValidationField>(view);
                foreach (var f in validationFields)
                {
                    f.Clickable = false;
                }

                // The hour-bank row and its parts are LinearLayouts and text views, not TableRows
                // or validation fields, so the two type-based sweeps above do not reach them and
                // they are switched off one by one.
                allHourBankSection.Clickable = false;
                sumTextView.Clickable = false;
                allHourBankSection.Clickable = false;
                hourBankSection.Clickable = false;
                hourBankTextView.Clickable = false;
                transferAllSection.Clickable = false;
                allHourBankSeparator.Clickable = false;
            }
        }

        /// <summary>
        /// SetFilters replaces the view's whole filter array with a single length filter, so typed
        /// or pasted text beyond maxCharacters is cut off at that length.
        /// </summary>
        private void SetFieldRestrinctions(EditText editText, int maxCharacters)
        {
            editText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(maxCharacters) });
        }

        /// <summary>
        /// Handler for CurrentItem.EditStateChanged. A new item (Id 0, which also makes IsEditing
        /// false) can always be saved; for a saved item both buttons follow changed. Example: Id 42
        /// with changed true enables save and cancel, and undoing the edit so changed becomes false
        /// disables both. The ref argument is only read.
        /// </summary>
        public void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
        {
            saveButton.Enabled = ViewModel.CurrentItem.Id == 0 || !IsEditing ? true : changed;
            cancelButton.Enabled = changed;
        }

        /// <summary>
        /// Rebuilds the chart once the view model reports that loading has finished; a call with
        /// loading true is ignored here.
        /// </summary>
        protected void ViewModel_ChartLoadingChanged(bool loading)
        {
            if (!loading)
            {
                InitializeChart();
            }
        }

        /// <summary>
        /// Root view from OnCreateView; SetFieldsLockedState walks it.
        /// </summary>
        private View rootView;
        /// <summary>
        /// The list adapters are recreated by Initialize whenever their section is shown, and
        /// Initialize then copies isFieldsLocked into every adapter that exists, including ones
        /// left over from an earlier call.
        /// </summary>
        private AdditionsAdapter aditionsAdapter;
        private UnitAdditionsAdapter unitAditionsAdapter;
        private MachineHoursAdapter machineHoursAdapter;
        private ChangeLogAdapter changeLogAdapter;
        /// <summary>
        /// Snapshot of CurrentItem.IsLocked taken at the start of each Initialize; a null
        /// CurrentItem counts as unlocked.
        /// </summary>
        private bool isFieldsLocked;
        /// <summary>
        /// Keeps the item's date across CancelCurrentItemAsync in
        /// RegistrationTypeSwitchButton_CheckedChanged, so SwitchToAbsence creates the absence on
        /// the same day without reading CurrentItem after the cancel.
        /// </summary>
        private DateTime PresavedDate;
        private MidaToValidationTableRow activityCategorySection;
        private MidaToValidationTableRow elementSection;
        private MidaToValidationTableRow dayTimeCauseSection;
        private MidaToTextView activityCategorySectionTextView;
        private View activityCategorySectionSeparator;
        private MidaToTextView elementSectionTextView;
        private View elementSectionSeparator;
        private MidaToTextView dayTimeCauseSectionTextView;
        private View dayTimeCauseSectionSeparator;

        /// <summary>
        /// Two modes. When the view model asks for a scroll down and the item shows its change log,
        /// the change-log section is expanded and the scroll to the bottom waits for the section's
        /// SelectionAnimationDuration, so it lands after the expansion has grown the content.
        /// Otherwise the stored ScrollPosition is restored. If NeedToScrollDown is set but the
        /// change log is hidden, no scroll happens and the flag stays set.
        /// </summary>
        public void OnViewAttachedToWindow(View attachedView)
        {
            if (ViewModel.NeedToScrollDown)
            {
                var scrollView = attachedView as ScrollView;
                if (scrollView != null && ViewModel.CurrentItem.ShowChangeLog)
                {
                    changeLogSection.Selected = true;
                    scrollView.PostDelayed(() =>
                    {
                        scrollView.FullScroll(FocusSearchDirection.Down);
                    }, changeLogSection.SelectionAnimationDuration);
                    // Cleared only once the scroll has actually been scheduled.
                    ViewModel.NeedToScrollDown = false;
                }
            }
            else
            {
                // Post defers the scroll until the view has been laid out, so the scroll view
                // knows its content height before ScrollTo runs.
                attachedView.Post(() =>
                {
                    attachedView.ScrollTo(0, ScrollPosition);
                });
            }
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            // Saved when the root leaves the window so that a later attach, possibly of a new page
            // instance, can restore it through the static property.
            ScrollPosition = detachedView.ScrollY;
        }

        /// <summary>
        /// Copies CurrentItem into every section. Most optional sections follow one pattern: the
        /// item's Show* flag picks visible or gone through a *State helper, which also disables the
        /// section for a locked item, and the text falls back to an empty string, null or a
        /// localized hint when the linked object is null. After the lock check, item is
        /// dereferenced without a null check, so CurrentItem has to be set before the page is
        /// shown.
        /// </summary>
        protected void Initialize()
        {
            isFieldsLocked = ViewModel.CurrentItem != null && ViewModel.CurrentItem.IsLocked;
            // Must follow the line above, which fills isFieldsLocked.
            SetFieldsLockedState();

            // Cancel callbacks for the cancelable base page: the try variant calls
            // CancelCurrentItemAsync with false as its second argument and the force variant with
            // true, the same pair of calls that the registration-type switch makes.
            TryCancelModelCallback = () => ViewModel.CancelCurrentItemAsync(true, false);
            ForceCancelModelCallback = () => ViewModel.CancelCurrentItemAsync(true, true);

            var emptyString = string.Empty;
            var selectHint = LocalizationManager.Translate("Select");
            var enterHint = LocalizationManager.Translate("Enter");
            var item = ViewModel.CurrentItem;
            
            HeaderState(IsEditing);
            // Switching to an absence is offered only for an unsaved item whose AllowAbsence is
            // true; a saved registration cannot switch its type from this page.
            SwitchRegistrationTypeState(!IsEditing && item.AllowAbsence);
            
            InitializeChart();

            // The comment, change-log and lock icons are shown only for saved items, each with the
            // normal or disabled bitmap chosen by its flag.
            if (IsEditing)
            {
                statusSection.Visibility = ViewStates.Visible;

                if (item.IsCommented)
                {
                    commentsImageView.SetImageBitmap(OverviewAdapterIcons.CommentsNormal);
                }
                else
                {
                    commentsImageView.SetImageBitmap(OverviewAdapterIcons.CommentsDisable);
                }

                if (item.HasChangeLog)
                {
                    notesImageView.SetImageBitmap(OverviewAdapterIcons.NotesNormal);
                }
                else
                {
                    notesImageView.SetImageBitmap(OverviewAdapterIcons.NotesDisable);
                }

                if (item.IsLocked)
                {
                    lockImageView.SetImageBitmap(OverviewAdapterIcons.LockNormal);
                }
                else
                {
                    lockImageView.SetImageBitmap(OverviewAdapterIcons.LockDisable);
                }
            }
            else
            {
                statusSection.Visibility = ViewStates.Gone;
            }

            dateTextView.Text = TimeHelper.DisplayDateFormat(item.Date);
            fromTextView.Text = TimeHelper.DisplayTimeFormat(item.TimeFrom);
            // A TimeTo of zero means no end time has been entered yet, so the field is left empty
            // instead of showing a zero time.
            toTextView.Text = item.TimeTo > TimeSpan.Zero ? TimeHelper.DisplayTimeFormatTotalHours(item.TimeTo) : string.Empty;

            if (item.UseBreak)
            {
                BreakState(true);
                breakTextView.Text = TimeHelper.DisplayTimeRegistrationFormat(item.BreakLength);
            }
            else
            {
                BreakState(false);
            }
            // Shows the sum twice: in the registration format, then in decimal hours with two
            // places and the localized hour suffix. For a TimeSum of 7 h 30 min, TotalMinutes is
            // 450 and 450 / 60 gives 7.50.
            sumTextView.Text = $"{TimeHelper.DisplayTimeRegistrationFormat(item.TimeSum)} ({(item.TimeSum.TotalMinutes / 60):0.00}{ViewModelBase.StringService.H})";

            if (item.ShowHourBank)
            {
                AllHourBankState(true);
                // The HourBank translation is a format string whose {0} receives the formatted
                // hours being moved to the hour bank.
                hourBankTextView.Text = string.Format(LocalizationManager.Translate("HourBank"), TimeHelper.DisplayTimeRegistrationFormat(item.HoursToHourBank));
            }
            else
            {
                AllHourBankState(false);
            }

            if (item.ShowDailyWorkingHours)
            {
                DailyWorkAmountState(true);
                // DailyWorkingHours is nullable; null leaves the field empty.
                dailyWorkAmountTextView.Text = item.DailyWorkingHours.HasValue ? TimeHelper.DisplayTimeRegistrationFormat(item.DailyWorkingHours.Value) : emptyString;
            }
            else
            {
                DailyWorkAmountState(false);
            }

            if (item.ShowWorkhourType)
            {
                RegistrationTypeState(true);
                this.typeOfRegTextView.Text = item.Type != null ? item.Type.Name : emptyString;
            }
            else
            {
                RegistrationTypeState(false);
            }

            if (item.ShowDccNumber)
            {
                this.TypeOfRegCommentState(true);
                this.typeOfRegCommentEditText.Text = item.DccNumber;
            }
            else
            {
                this.TypeOfRegCommentState(false);
            }

            if (item.ShowDepartment)
            {
                DepartmentState(true);
                departmentTextView.Text = item.Department != null ? item.Department.Name : null;
            }
            else
            {
                DepartmentState(false);
            }

            // Initialize never hides the project section. Without a project, the hint tells
            // whether there is anything to pick (Select) or not (NoProjects), based on the size of
            // ViewModel.Projects.
            if (item.Project != null)
            {
                projectSection.Value = item.Project.Name;
            }
            else
            {
                projectSection.ValueHint = ViewModel.Projects.Count > 0 ? 
                    LocalizationManager.Translate("Select") 
                    : LocalizationManager.Translate("NoProjects");
            }

            if (item.ShowSubProject)
            {
                SubProjectState(true);
                subProjectSection.Value = item.SubProject != null ? item.SubProject.Name : null;
                // With a mandatory sub-project the hint asks for a selection and the erase button
                // stays hidden, so a required sub-project cannot be cleared; otherwise erase is
                // offered only while a sub-project is set.
                subProjectSection.ValueHint = RegistrationRules.Instance.MandatorySubProjectSelection ? selectHint : null;
                subProjectSection.IsErasable = !RegistrationRules.Instance.MandatorySubProjectSelection && item.SubProject != null;
            }
            else
            {
                SubProjectState(false);
            }

            if (item.ShowArea)
            {
                AreaState(true);

                if (item.Area != null)
                {
                    areaSection.Value = item.Area.Name;
                }
                else
                {
                    // Hint and value are both cleared, so text from a previously shown item does
                    // not remain after Reload re-runs this method.
                    areaSection.ValueHint = emptyString;
                    areaSection.Value = emptyString;
                }
            }
            else
            {
                AreaState(false);
            }

            if (item.ShowWorkDescription)
            {
                ActivityState(true);
                activityTextView.Text = item.WorkDescription != null ? item.WorkDescription.Name : null;
            }
            else
            {
                ActivityState(false);
            }

            if (item.ShowWageToUser)
            {
                SalaryTypeState(true);
                salaryTypeTextView.Hint = selectHint;
                salaryTypeTextView.Text = item.Wage != null ? item.Wage.Name : emptyString;
            }
            else
            {
                SalaryTypeState(false);
            }

            if (item.ShowWageComment)
            {
                SalaryTypeCommentState(true);
                salaryTypeCommentEditText.Text = item.WageComment;
            }
            else
            {
                SalaryTypeCommentState(false);
            }

            if (item.ShowWageAddition)
            {
                AdditionsState(true);

                // AdditionsState(true) has just made both the list view and the empty placeholder
                // row visible; exactly one of them is hidden again here, the list when there are
                // no additions and the placeholder when there are.
                List<Addition> additions = item.WageAdditions;
                if (additions.Count == 0)
                {
                    additionsNormalSection.Visibility = ViewStates.Gone;
                }
                else
                {
                    additionsEmptySection.Visibility = ViewStates.Gone;
                }
                // The adapter is created even for an empty list.
                aditionsAdapter = new AdditionsAdapter(Activity, additions);
                additionsNormalSection.Adapter = aditionsAdapter;
            }
            else
            {
                AdditionsState(false);
            }

            if (item.ShowUnitAddition)
            {
                UnitAdditionsState(true);

                // Same visible/empty split as the wage additions above, applied to the unit
                // additions list.
                List<UnitAddition> additions = item.UnitAdditions;
                if (additions.Count == 0)
                {
                    unitAdditionsNormalSection.Visibility = ViewStates.Gone;
                }
                else
                {
                    unitAdditionsEmptySection.Visibility = ViewStates.Gone;
                }
                unitAditionsAdapter = new UnitAdditionsAdapter(Activity, additions);
                unitAdditionsNormalSection.Adapter = unitAditionsAdapter;
            }
            else
            {
                UnitAdditionsState(false);
            }

            // These three sections are switched with VisibleIfTrue instead of ChangeState, so the
            // IsLocked-based Enabled setting in ChangeState is not applied to them here. Each hint
            // reads Select only when its view model collection has items.
            this.activityCategorySection.VisibleIfTrue(item.ShowWorkDescriptionCategory);
            this.activityCategorySectionSeparator.VisibleIfTrue(item.ShowWorkDescriptionCategory);
            this.activityCategorySectionTextView.Hint = ViewModel.WorkDescriptionCategories.Count > 0 ? LocalizationManager.Translate("Select") : "";
            this.activityCategorySectionTextView.Text = item.WorkDescriptionCategory != null ? item.WorkDescriptionCategory.Name : "";

            this.dayTimeCauseSection.VisibleIfTrue(item.ShowDayTime);
            this.dayTimeCauseSectionSeparator.VisibleIfTrue(item.ShowDayTime);
            this.dayTimeCauseSectionTextView.Hint = ViewModel.DaytimeItems.Count > 0 ? LocalizationManager.Translate("Select") : "";
            this.dayTimeCauseSectionTextView.Text = item.DayTime != null ? item.DayTime.Name : "";

            this.elementSection.VisibleIfTrue(item.ShowElement);
            this.elementSectionSeparator.VisibleIfTrue(item.ShowElement);
            this.elementSectionTextView.Hint = ViewModel.WorkDescriptionCategories.Count > 0 ? LocalizationManager.Translate("Select") : "";
            this.elementSectionTextView.Text = item.Element != null ? item.Element.Name : "";

            if (item.ShowAllowance)
            {
                PerDiemState(true);
                perDiemTextView.Text = item.Allowance != null ? item.Allowance.Name : emptyString;
            }
            else
            {
                PerDiemState(false);
            }

            if (item.ShowAllowanceComment)
            {
                PerDiemCommentState(true);
                perDiemCommentEditText.Text = item.AllowanceComment;
            }
            else
            {
                PerDiemCommentState(false);
            }

            if (item.ShowComment)
            {
                CommentState(true);
                revertCommentCheckbox.Checked = item.IsRestoreComment;
                // Writing Text here does not reach CommentsEditText_TextChanged, because
                // Initialize runs while that handler is detached.
                commentsEditText.Text = item.Comment;
                // The hint appears only when the registration rules make a comment mandatory.
                commentsEditText.Hint = RegistrationRules.Instance.MandatoryComment ? enterHint : null;
            }
            else
            {
                CommentState(false);
            }

            if (item.ShowMachineHours)
            {
                // MachineHoursSection makes the section visible itself and then fills it.
                MachineHoursSection();
            }
            else
            {
                MachineHoursState(false);
            }

            if (item.ShowAdminComment)
            {
                AdminCommentState(true);
                Java.Util.Locale.Default = new Java.Util.Locale("en", "us");
                adminCommentsTextView.Text = item.AdministrativeComment;
            }
            else
            {
                AdminCommentState(false);
            }

            if (item.ShowChangeLog)
            {
                ChangeLogState(true);
                changeLogAdapter = new ChangeLogAdapter(Activity, item.ChangeLog);
                changeLogMultiItemSimpleView.Adapter = changeLogAdapter;
            }
            else
            {
                ChangeLogState(false);
            }

            // Hides both buttons for a locked item and labels save with SaveChanges while editing,
            // Save otherwise.
            SaveButtonState(IsEditing);
            
            // Adapters left from an earlier Initialize also receive the flag, even if their
            // section is now hidden.
            if (aditionsAdapter != null)
            {
                aditionsAdapter.IsFieldsLocked = isFieldsLocked;
            }
            if (unitAditionsAdapter != null)
            {
                unitAditionsAdapter.IsFieldsLocked = isFieldsLocked;
            }
            if (machineHoursAdapter != null)
            {
                machineHoursAdapter.IsFieldsLocked = isFieldsLocked;
            }
            if (changeLogAdapter != null)
            {
                changeLogAdapter.IsFieldsLocked = isFieldsLocked;
            }

            // Same rule as the EditStateChanged handler, read from CurrentItem.Changed: a new item
            // can always be saved, a saved one only after a change. Id 0 and !IsEditing overlap,
            // since IsEditing is false whenever Id is not above 0.
            saveButton.Enabled = ViewModel.CurrentItem.Id == 0 || !IsEditing || ViewModel.CurrentItem.Changed;
            cancelButton.Enabled = ViewModel.CurrentItem.Changed;
        }

        /// <summary>
        /// Subscribes the UI and view-model handlers. Removing them again is left to
        /// UnassignEvents, and Reload and ViewModel_CurrentItemUpdated call that first, so each
        /// handler is attached once.
        /// </summary>
        protected override void AssignEvents()
        {
            switchRegistrationTypeButton.Click += RegistrationTypeSwitchButton_CheckedChanged;
            workhourChartView.RegistrationClick += WorkhourChartView_RegistrationClick;

            // The registration-type switch and chart clicks above work on locked items too. For a
            // locked item this return also skips every field handler and the view-model
            // subscriptions below, so a locked item gets no chart reload, message or update
            // callbacks.
            if (ViewModel.CurrentItem != null && ViewModel.CurrentItem.IsLocked)
            {
                return;
            }

            dateSection.Click += DateSection_Click;
            fromSection.Click += FromSection_Click;
            toSection.Click += ToSection_Click;
            breakSection.Click += BreakSection_Click;
            hourBankSection.Click += HourSection_Click;
            transferAllSection.Click += TransferAllSection_Click;
            dailyWorkAmountSection.Click += DailyWorkAmountSection_Click;
            // Selection rows are wired only when their source collection has items, so with an
            // empty list the row does not react to taps and no empty picker is opened.
            if (ViewModel.WorkHourTypes.Count > 0)
            {
                typeOfRegSection.Click += TypeOfRegSection_Click;
            }
            if (ViewModel.Departments.Count > 0)
            {
                departmentSection.Click += DepartmentSection;
            }
            if (ViewModel.Projects.Count > 0)
            {
                projectSection.RowClicked += ProjectSection_Click;
            }
            if (ViewModel.CurrentSubprojects.Count > 0)
            {
                subProjectSection.RowClicked += SubProjectSection_Click;
            }
            if (ViewModel.CurrentAreas.Count > 0)
            {
                areaSection.RowClicked += AreaSection_Click;
            }
            if (ViewModel.WorkDescriptions.Count > 0)
            {
                activitySection.Click += ActivitySection_Click;
            }

            // These three rows are wired without checking their collections.
            this.activityCategorySection.Click += this.ActivityCategorySection_Click;
            this.elementSection.Click += this.ElementSection_Click;
            this.dayTimeCauseSection.Click += this.DayTimeCauseSection_Click;

            if (ViewModel.Wages.Count > 0)
            {
                salaryTypeSection.Click += SalaryTypeSection_Click;
            }
            if (ViewModel.Allowances.Count > 0)
            {
                perDiemSection.Click += PerDiemSection_Click;
            }
            if (ViewModel.WageAdditions.Count > 0)
            {
                additionsNormalSection.Click += AdditionsMultiItemView_Click;
                additionsEmptySection.Click += AdditionsMultiItemView_Click;
            }
            if (ViewModel.UnitAdditions.Count > 0)
            {
                unitAdditionsNormalSection.Click += UnitAdditionsMultiItemView_Click;
                unitAdditionsEmptySection.Click += UnitAdditionsMultiItemView_Click;
            }
            if (ViewModel.Machines.Count > 0)
            {
                machineHoursNormalSection.Click += MachineHoursSection_Click;
                machineHoursEmptySection.Click += MachineHoursSection_Click;
            }

            cancelButton.Click += CancelButton_Click;
            saveButton.Click += SaveButton_Click;
            // The text handlers copy every change of their edit text into the matching property of
            // CurrentItem.
            commentsEditText.TextChanged += CommentsEditText_TextChanged;
            revertCommentCheckbox.Click += RevertCommentCheckBox_Click;
            perDiemCommentEditText.TextChanged += PerDiemCommentEditText_TextChanged;
            typeOfRegCommentEditText.TextChanged += TypeOfRegCommentEditText_TextChanged;
            salaryTypeCommentEditText.TextChanged += SalaryTypeCommentEditText_TextChanged;
            subProjectSection.EraseClicked += OnSubProjectErase;

            // EditStateChanged belongs to the item instance, so the handler is attached to
            // whichever object is CurrentItem right now; UnassignEvents removes it from whatever
            // CurrentItem is when it runs.
            if (ViewModel.CurrentItem != null)
            {
                ViewModel.CurrentItem.EditStateChanged += ViewModel_CurrentItem_EditStateChanged;
            }
            ViewModel.ChartLoadingChanged += ViewModel_ChartLoadingChanged;
            ViewModel.MessageReceived += ViewModelMessageReceived;

            if (ViewModel.CurrentItem != null)
            {
                // SuppressTimeMessage is false only while this page has its events assigned;
                // UnassignEvents sets it back to true. The sum is recalculated and the hour-bank
                // text redrawn from the item right after.
                ViewModel.CurrentItem.SuppressTimeMessage = false;
                ViewModel.CurrentItem.CalculateSum();
                hourBankTextView.Text = string.Format(LocalizationManager.Translate("HourBank"), TimeHelper.DisplayTimeRegistrationFormat(ViewModel.CurrentItem.HoursToHourBank));    
            }

            // Subscribed last; its handler re-runs the unassign, Initialize, assign cycle and
            // shows a toast.
            ViewModel.CurrentItemUpdated += ViewModel_CurrentItemUpdated;
        }

        /// <summary>
        /// Clears the sub-project from the item and the view, restores the same hint rule
        /// Initialize uses, and hides the erase button because nothing is left to erase.
        /// </summary>
        void OnSubProjectErase(object sender, EventArgs e)
        {
            string selectHint = LocalizationManager.Translate("Select");
            this.ViewModel.CurrentItem.SubProject = null;
            this.subProjectSection.Value = null;
            this.subProjectSection.ValueHint = RegistrationRules.Instance.MandatorySubProjectSelection ? selectHint : null;
            this.subProjectSection.IsErasable = false;
        }

        /// <summary>
        /// Mirror of AssignEvents. It removes every handler without the conditions AssignEvents
        /// checked; removing a delegate that was never added leaves a C# event unchanged.
        /// </summary>
        protected override void UnassignEvents()
        {
            switchRegistrationTypeButton.Click -= RegistrationTypeSwitchButton_CheckedChanged;
            workhourChartView.RegistrationClick -= WorkhourChartView_RegistrationClick;

            dateSection.Click -= DateSection_Click;
            fromSection.Click -= FromSection_Click;
            toSection.Click -= ToSection_Click;
            breakSection.Click -= BreakSection_Click;
            hourBankSection.Click -= HourSection_Click;
            transferAllSection.Click -= TransferAllSection_Click;
            dailyWorkAmountSection.Click -= DailyWorkAmountSection_Click;
            typeOfRegSection.Click -= TypeOfRegSection_Click;
            departmentSection.Click -= DepartmentSection;
            projectSection.RowClicked -= ProjectSection_Click;
           
            subProjectSection.RowClicked -= SubProjectSection_Click;
            subProjectSection.EraseClicked -= OnSubProjectErase;
            areaSection.RowClicked -= AreaSection_Click;
            activitySection.Click -= ActivitySection_Click;
            salaryTypeSection.Click -= SalaryTypeSection_Click;
            perDiemSection.Click -= PerDiemSection_Click;
            additionsNormalSection.Click -= AdditionsMultiItemView_Click;
            additionsEmptySection.Click -= AdditionsMultiItemView_Click;
            unitAdditionsNormalSection.Click -= UnitAdditionsMultiItemView_Click;
            unitAdditionsEmptySection.Click -= UnitAdditionsMultiItemView_Click;
            machineHoursNormalSection.Click -= MachineHoursSection_Click;
            machineHoursEmptySection.Click -= MachineHoursSection_Click;
            cancelButton.Click -= CancelButton_Click;
            saveButton.Click -= SaveButton_Click;
            commentsEditText.TextChanged -= CommentsEditText_TextChanged;
            revertCommentCheckbox.Click -= RevertCommentCheckBox_Click;
            perDiemCommentEditText.TextChanged -= PerDiemCommentEditText_TextChanged;
            typeOfRegCommentEditText.TextChanged -= TypeOfRegCommentEditText_TextChanged;
            salaryTypeCommentEditText.TextChanged -= SalaryTypeCommentEditText_TextChanged;

            if (ViewModel.CurrentItem != null)
            {
                ViewModel.CurrentItem.EditStateChanged -= ViewModel_CurrentItem_EditStateChanged;
            }
            ViewModel.ChartLoadingChanged -= ViewModel_ChartLoadingChanged;
            ViewModel.MessageReceived -= ViewModelMessageReceived;

            if (ViewModel.CurrentItem != null)
            {
                // Set back to true once the page stops listening.
                ViewModel.CurrentItem.SuppressTimeMessage = true;
            }
            ViewModel.CurrentItemUpdated -= ViewModel_CurrentItemUpdated;

            this.activityCategorySection.Click -= this.ActivityCategorySection_Click;
            this.elementSection.Click -= this.ElementSection_Click;
            this.dayTimeCauseSection.Click -= this.DayTimeCauseSection_Click;
        }

        /// <summary>
        /// -1 stands for no current selection. This row and the element row pass no notification
        /// type, so the default None is stored with their context.
        /// </summary>
        private void DayTimeCauseSection_Click(object sender, EventArgs e)
        {
            this.UniversalSelectPage(this.ViewModel.CurrentItem.DayTime != null ? this.ViewModel.CurrentItem.DayTime.Id : -1, Shared.Models.WorkHours.CollectionContext.DaytimeItems);
        }

        private void ElementSection_Click(object sender, EventArgs e)
        {
            this.UniversalSelectPage(this.ViewModel.CurrentItem.Element != null ? this.ViewModel.CurrentItem.Element.Id : -1, Shared.Models.WorkHours.CollectionContext.Elements);
        }

        /// <summary>
        /// Same as the rows above but also records the WorkDescriptionCategory notification type
        /// with the context.
        /// </summary>
        private void ActivityCategorySection_Click(object sender, EventArgs e)
        {
            this.UniversalSelectPage(this.ViewModel.CurrentItem.WorkDescriptionCategory != null ? this.ViewModel.CurrentItem.WorkDescriptionCategory.Id : -1, Shared.Models.WorkHours.CollectionContext.WorkDescriptionCategories, NotificationType.WorkDescriptionCategory);
        }

        // Force re-populate the page.
        public void Reload()
        {
            // Handlers come off first so that Initialize's text and checkbox writes do not fire
            // back into the item, and AssignEvents at the end attaches exactly one copy of each.
            UnassignEvents();

            // Buttons are reset to the new-item state here; Initialize then recomputes both from
            // CurrentItem.Changed.
            cancelButton.Enabled = false;
            saveButton.Enabled = ViewModel.CurrentItem.Id == 0;

            Initialize();
            // The scroll to the top is posted so it runs after the re-populated layout has been
            // measured.
            var scrollView = View as ScrollView;
            if (scrollView != null)
            {
                scrollView.Post(() =>
                {
                    scrollView.SmoothScrollTo(0, 0);
                });
            }
            AssignEvents();
        }

        /// <summary>
        /// Runs the same unassign, Initialize, assign sequence as Reload but keeps the scroll
        /// position and shows a short toast built with the application context.
        /// </summary>
        private void ViewModel_CurrentItemUpdated()
        {
            UnassignEvents();
            Initialize();
            AssignEvents();
            Toast.MakeText(global::Android.App.Application.Context, LocalizationManager.Translate("WorkhourWasUpdated"), ToastLength.Short).Show();
        }

        protected void HeaderState(bool isEditing)
        {
            if (isEditing)
            {
                headerTextView.Text = LocalizationManager.Translate("HourRegistrationEdit");
            }
            else
            {
                headerTextView.Text = LocalizationManager.Translate("HourRegistrationNew");
            }
        }

        /// <summary>
        /// Visibility depends only on IsLocked; the isEditing argument only chooses the save label.
        /// </summary>
        protected void SaveButtonState(bool isEditing)
        {
            if (ViewModel.CurrentItem.IsLocked)
            {
                cancelButton.Visibility = ViewStates.Gone;
                saveButton.Visibility = ViewStates.Gone;
            }
            else
            {
                cancelButton.Visibility = ViewStates.Visible;
                saveButton.Visibility = ViewStates.Visible;
            }

            if (isEditing)
            {
                saveButton.Text = LocalizationManager.Translate("SaveChanges");
            }
            else
            {
                saveButton.Text = LocalizationManager.Translate("Save");
            }
        }

        /// <summary>
        /// The switch button has no separator; ChangeState accepts null for it.
        /// </summary>
        protected void SwitchRegistrationTypeState(bool isAvailable)
        {
            ChangeState(isAvailable, switchRegistrationTypeButton, null);
        }

        /// <summary>
        /// While the view model is still loading, only the spinner is shown and the method returns
        /// early, which also skips UpdateRegistrations; ViewModel_ChartLoadingChanged calls it
        /// again once loading ends. Otherwise it sets the chart's date and time window, adds one
        /// segment for every other chart item, and adds the current item last in a fixed color
        /// marked as current.
        /// </summary>
        protected void InitializeChart()
        {
            if (ViewModel.IsLoadingChart)
            {
                workhourChartProgressBar.Visibility = ViewStates.Visible;
                return;
            }
            else
            {
                WorkhourItem workhourItem = ViewModel.CurrentItem;
                var chatItems = ViewModel.ChartItems;
                
                // Open from calendar. From and To not set and there are text items on chart.
                if (chatItems != null &&
                    chatItems.Count > 0 &&
                    workhourItem.TimeFrom == TimeSpan.Zero && workhourItem.TimeTo == TimeSpan.Zero)
                {
                    // shows as basis the earlier record

                    var orderedItems = chatItems.OrderBy(compact => compact.TimeFrom);
                    // OrderBy sorts ascending by TimeFrom, so First is the earliest start; the
                    // Count > 0 check above keeps First from throwing on an empty list.
                    WorkhourItemCompact firstCompactItem = orderedItems.First();

                    workhourChartView.SetDate(firstCompactItem.Date, firstCompactItem.TimeFrom, firstCompactItem.TimeTo);
                }
                else
                {
                    // as current item
                    workhourChartView.SetDate(workhourItem.Date, workhourItem.TimeFrom, workhourItem.TimeTo);
                }

                // Initialize chart items
                if (chatItems != null)
                {
                    for (int i = 0; i < chatItems.Count; i++)
                    {
                        WorkhourItemCompact registration = chatItems[i];

                        // The current item is skipped here because it is added separately below
                        // with its own color and the isCurrent flag.
                        if (registration.Id != workhourItem.Id)
                        {
                            string reigstrationProjectName = registration.Project != null ? registration.Project.Name : string.Empty;
                            MidaToColor color = ColorHelper.GetRandomColor();
                            AddChartSegment(registration.Date, registration.TimeFrom, registration.TimeTo, reigstrationProjectName, registration.Id, color, false);
                        }
                    }

                    // Other registrations get their color from ColorHelper.GetRandomColor; only
                    // the current item uses the WorkhourRegistrationSelfOnChart color.
                    MidaToColor createColor = ColorHelper.GetSpecificColor(SpecificColorType.WorkhourRegistrationSelfOnChart);
                    string projectName = workhourItem.Project != null ? workhourItem.Project.Name : string.Empty;
                    // Added even when chatItems has entries but the item has no times yet; with
                    // from and to both zero, AddChartSegment gives a zero-length segment at
                    // midnight of the item's date.
                    AddChartSegment(workhourItem.Date, workhourItem.TimeFrom, workhourItem.TimeTo, projectName, workhourItem.Id, createColor, true);
                }

                workhourChartProgressBar.Visibility = ViewStates.Gone;
            }

            // Skipped during loading by the early return; after a completed load it redraws the
            // chart from the segments added above.
            workhourChartView.UpdateRegistrations();
        }

        /// <summary>
        /// Turns a date plus from and to times into a start and end DateTime for one chart segment,
        /// handling registrations that run past midnight or last a full day; id, projectName, color
        /// and isCurrent are passed through to the chart unchanged.
        /// </summary>
        protected void AddChartSegment(DateTime date, TimeSpan from, TimeSpan to, string projectName, Int32 id, MidaToColor color, Boolean isCurrent)
        {
            // TimeSpan.Hours is 0 to 23 and seconds are set to 0, so any whole-day part or seconds
            // in from are not carried into dateStart.
            DateTime dateStart = new DateTime(date.Year, date.Month, date.Day, from.Hours, from.Minutes, 0);
            // The difference uses the full TimeSpans, so a to value past 24 hours works without
            // the wrap below: from 22:00 to 30:00 gives 8 hours.
            TimeSpan timeSpan = to.Subtract(from);

            // A negative length means the shift crosses midnight, so 24 hours are added: from
            // 22:00 to 06:00 gives -16 h, plus 24 h makes 8 h, ending at 06:00 the next day.
            if (timeSpan.TotalMinutes < 0)
            {
                timeSpan = TimeSpan.FromHours(24).Add(timeSpan);
            }
            else if (timeSpan.TotalMinutes == 0 && from.Hours == to.Hours && from.Hours != 0)
            {
                // Reached when from and to are equal with a nonzero hour, e.g. 08:00 to 08:00,
                // which counts as a full 24-hour registration; 00:00 to 00:00 is excluded and
                // stays zero length.
                timeSpan = TimeSpan.FromHours(24);
            }

            DateTime dateEnd = dateStart.Add(timeSpan);

            // The custom color's channels are converted into an Android Color; isCurrent marks the
            // segment of the item being edited.
            workhourChartView.AddRegistration(id, projectName, dateStart, dateEnd, Color.Argb(color.A, color.R, color.G, color.B), isCurrent);
        }

        #region MachineHours methods

        /// <summary>
        /// Called from Initialize and again from HandleHoursPopupResult after the hours are applied
        /// to the machines. With no machines the empty placeholder row stays, with a Select hint
        /// only when a machine hour is mandatory; otherwise the list view is kept. A footer with
        /// the total machine hours is attached only when more than one machine is listed.
        /// </summary>
        private void MachineHoursSection()
        {
            MachineHoursState(true);
            ObservableList<Machine> machines = ViewModel.CurrentItem.Machines;
            if (machines.Count == 0)
            {
                machineHoursEmptyTextVuew.Hint = RegistrationRules.Instance.MandatoryMachineHour ? LocalizationManager.Translate("Select") : null;
                machineHoursEmptyTextVuew.Text = null;
                machineHoursNormalSection.Visibility = ViewStates.Gone;
            }
            else
            {
                machineHoursEmptySection.Visibility = ViewStates.Gone;
            }

            // A new adapter is built on every call, replacing the previous one on the list view.
            machineHoursAdapter = new MachineHoursAdapter(Activity, machines);
            machineHoursNormalSection.Adapter = machineHoursAdapter;

            // For two or more machines a sum footer is inflated without a parent and its right
            // label shows MachinesTotalHours.
            if (machines.Count > 1)
            {
                View footerView = LayoutInflater.FromContext(Activity).Inflate(Resource.Layout.OnlyChildrenMachineListRowFooter, null);
                footerView.FindViewById<MidaToTextView>(Resource.Id.machineListRowFooterLeftLabel).Text = LocalizationManager.Translate("SumNoSemicolon");
                footerView.FindViewById<MidaToTextView>(Resource.Id.machineListRowFooterRightLabel).Text = TimeHelper.DisplayTimeFormatTotalHoursWithLetters(ViewModel.CurrentItem.MachinesTotalHours);
                machineHoursNormalSection.FooterView = footerView;
            }
        }

        #endregion

        #region Control Visibility

        protected void BreakState(bool isAvailable)
        {
            ChangeState(isAvailable, breakSection, breakSeparator);
        }

        protected void DailyWorkAmountState(bool isAvailable)
        {
            ChangeState(isAvailable, dailyWorkAmountSection, dailyWorkAmountSeparator);
        }


        protected void AllHourBankState(bool isAvailable)
        {
            ChangeState(isAvailable, allHourBankSection, allHourBankSeparator);
        }

        protected void RegistrationTypeState(bool isAvailable)
        {
            ChangeState(isAvailable, typeOfRegSection, typeOfRegSeparator);
        }

        protected void DepartmentState(bool isAvailable)
        {
            ChangeState(isAvailable, departmentSection, departmentSeparator);
        }

        protected void ProjectState(bool isAvailable)
        {
            ChangeState(isAvailable, projectSection, null);
        }

        protected void SubProjectState(bool isAvailable)
        {
            ChangeState(isAvailable, subProjectSection, null);
        }

        protected void AreaState(bool isAvailable)
        {
            ChangeState(isAvailable, areaSection, areaSeparator);
        }

        protected void ActivityState(bool isAvailable)
        {
            ChangeState(isAvailable, activitySection, activitySeparator);
        }

        protected void SalaryTypeState(bool isAvailable)
        {
            ChangeState(isAvailable, salaryTypeSection, salaryTypeSeparator);
        }

        protected void AdditionsState(bool isAvailable)
        {
            // Both views are shown or hidden together; Initialize then hides whichever one does
            // not fit the list being empty or not.
            ChangeState(isAvailable, additionsNormalSection, additionsSeparator);
            ChangeState(isAvailable, additionsEmptySection, null);
        }

        protected void UnitAdditionsState(bool isAvailable)
        {
            ChangeState(isAvailable, unitAdditionsNormalSection, unitAdditionsSeparator);
            ChangeState(isAvailable, unitAdditionsEmptySection, null);
        }

        protected void PerDiemState(bool isAvailable)
        {
            ChangeState(isAvailable, perDiemSection, perDiemSeparator);
        }

        protected void MachineHoursState(bool isAvailable)
        {
            // Same paired switch as the additions: the list and the empty placeholder row change
            // together, and MachineHoursSection hides one of them afterwards.
            ChangeState(isAvailable, machineHoursNormalSection, machineHoursSeparator);
            ChangeState(isAvailable, machineHoursEmptySection, null);
        }

        protected void AdminCommentState(bool isAvailable)
        {
            ChangeState(isAvailable, adminCommentSection, null);
        }

        protected void ChangeLogState(bool isAvailable)
        {
            ChangeState(isAvailable, changeLogSection, null);
        }

        protected void PerDiemCommentState(bool isAvailable)
        {
            ChangeState(isAvailable, perDiemCommentSection, perDiemCommentSeparator);
        }

        protected void CommentState(bool isAvailable)
        {
            ChangeState(isAvailable, commentsSection, commentsSeparator);
            // The revert-comment checkbox row is shown only while the item is unlocked, even when
            // the comment section itself is visible.
            ChangeState(isAvailable && !ViewModel.CurrentItem.IsLocked, revertCommentCheckView, null);
        }

        protected void SalaryTypeCommentState(bool isAvailable)
        {
            ChangeState(isAvailable, salaryTypeCommentSection, salaryTypeCommentSeparator);
        }

        protected void TypeOfRegCommentState(bool isAvailable)
        {
            ChangeState(isAvailable, typeOfRegCommentSection, typeOfRegCommentSeparator);
        }

        /// <summary>
        /// Shows or hides a section and its optional separator. Only the visible path sets Enabled,
        /// from !IsLocked; hiding leaves Enabled as it was. Gone is used rather than Invisible, so
        /// hidden rows take no space in the layout.
        /// </summary>
        protected void ChangeState(bool isAvailable, View sectionView, View separatorView = null)
        {
            if (isAvailable)
            {
                sectionView.Visibility = ViewStates.Visible;

                if (separatorView != null)
                {
                    separatorView.Visibility = ViewStates.Visible;
                }

                sectionView.Enabled = !ViewModel.CurrentItem.IsLocked;
            }
            else
            {
                sectionView.Visibility = ViewStates.Gone;

                if (separatorView != null)
                {
                    separatorView.Visibility = ViewStates.Gone;
                }
            }
        }
        #endregion

        #region Event Handlers

        #region TimePicker
        /// <summary>
        /// Callback from the shared timePicker; currentTimePickerType, set in ShowTimePicker,
        /// decides which field receives the time, and nothing is stored when the picker view is not
        /// shown.
        /// </summary>
        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            if (view.IsShown)
            {
                TimeSpan resultTime = new TimeSpan(hourOfDay, minute, 0);

                switch (this.currentTimePickerType)
                {
                    case TimePickerType.HourBank:
                        // The hour bank cannot take more than the registration's total: with a
                        // TimeSum of 7:30 a pick of 8:00 raises the alert and leaves
                        // HoursToHourBank unchanged, while exactly 7:30 is accepted.
                        if (resultTime > ViewModel.CurrentItem.TimeSum)
                        {
                            // The hour bank's custom name fills the alert's placeholder; without
                            // hour-bank data an empty string is used.
                            string customName = ViewModel.HourBank != null ? ViewModel.HourBank.Status.HourBankCustomName : string.Empty;
                            AlertManager.Show(LocalizationManager.Translate("AlertInformation"), string.Format(LocalizationManager.Translate("CannotRegisterHourBank"), customName), LocalizationManager.Translate("Ok"));
                        }
                        else
                        {
                            hourBankTextView.Text = string.Format(LocalizationManager.Translate("HourBank"), TimeHelper.DisplayTimeRegistrationFormat(resultTime));
                            ViewModel.CurrentItem.HoursToHourBank = resultTime;
                        }

                        break;
                    case TimePickerType.DailyWorkAmount:
                        dailyWorkAmountTextView.Text = TimeHelper.DisplayTimeRegistrationFormat(resultTime);
                        // No range check here; any picked time is stored as the daily working
                        // hours.
                        ViewModel.CurrentItem.DailyWorkingHours = resultTime;
                        break;
                }
            }
        }
        #endregion

        #region Activity switch
        /// <summary>
        /// Switches a new registration over to an absence. It first tries a non-forced cancel of
        /// the current item; when that fails the returned error is shown with Yes and No, and Yes
        /// repeats the cancel with force before switching. SwitchRegistrationType decides whether
        /// the switch may happen; when it returns false only the progress indicator is closed.
        /// </summary>
        protected async void RegistrationTypeSwitchButton_CheckedChanged(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            // Read before the cancel and handed to SwitchToAbsence through PresavedDate.
            this.PresavedDate = ViewModel.CurrentItem.Date;

            var result = await ViewModel.CancelCurrentItemAsync(true, false);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                // The progress indicator is ended before the alert appears; only a Yes callback is
                // given, which starts its own loading message.
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"),
                    async () =>
                    {
                        ProgressManager.Message(LocalizationManager.Translate("Loading"));
                        result = await ViewModel.CancelCurrentItemAsync(true, true);
                        if (ViewModel.SwitchRegistrationType(HoursRegistrationType.Absence))
                        {
                            await this.SwitchToAbsence();
                        }
                        else
                        {
                            ProgressManager.End();
                        }
                    });
            }
            else
            {
                // The non-forced cancel succeeded, so the switch proceeds without asking.
                if (ViewModel.SwitchRegistrationType(HoursRegistrationType.Absence))
                {
                    await this.SwitchToAbsence();
                }
                else
                {
                    ProgressManager.End();
                }
            }
        }
        #endregion

        #region Chart
        /// <summary>
        /// Finds the chart item whose Id matches the tapped segment, skipping null and empty items,
        /// and shows a ChartTimePopup anchored to the main menu view with its project, time range
        /// and total. Editing from the popup first asks the navigation manager to leave the current
        /// page and stops if that is refused. A different registration is loaded with
        /// SetCurrentItemAsync and opened on the hours or absence edit page by IsAbsence; tapping
        /// the current item just re-runs Initialize.
        /// </summary>
        protected void WorkhourChartView_RegistrationClick(object sender, RegistrationClickEventArgs e)
        {
            var list = ViewModel.ChartItems;

            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    WorkhourItemCompact registration = list[i];

                    if (registration != null && !registration.IsEmpty && registration.Id == e.Id)
                    {
                        new ChartTimePopup(Activity)
                        {
                            EditRegistrationCallback = async () =>
                            {
                                
                                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                                
                                // TrySwitch ends the progress indicator in every case, so an early
                                // return here leaves no spinner behind.
                                if (!await TrySwitch()) 
                                {
                                    return;
                                }

                                // Loading is needed only when the tapped registration is not the
                                // one already on this page.
                                if (registration.Id != ViewModel.CurrentItem.Id)
                                {
                                    WorkhourItemResult res = await ViewModel.SetCurrentItemAsync(registration);

                                    if(res.StatusCode != System.Net.HttpStatusCode.OK)
                                    {
                                        ProgressManager.End();
                                        AlertManager.Show(res.Title, res.Error, LocalizationManager.Translate("Ok"));
                                        return; // The new item could not be set
                                    }

                                    if (registration.IsAbsence)
                                    {
                                        this.SwitchToAbsenceEdit();
                                    }
                                    else
                                    {
                                        this.SwitchToHoursEdit();
                                    }
						        }
						        else
						        {
							        ProgressManager.End();
							        // The tapped registration is already current, so the page is
							        // just re-filled from the item.
							        Initialize();
						        }
                            },
                            ProjectTitle = registration.Project != null ? registration.Project.Name : LocalizationManager.Translate("None"),
                            WorkhoursTitle = $"{LocalizationManager.Translate("Workhours")} {TimeHelper.DisplayTimeFormat(registration.TimeFrom)} - {TimeHelper.DisplayTimeFormatTotalHours(registration.TimeTo)}",
                            TimeTitle = $"{LocalizationManager.Translate("Time")} {TimeHelper.DisplayTimeRegistrationFormat(registration.TimeTotal)}"
                        }.ShowAsDropDown(MainPage.MenuView, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new absence registration for PresavedDate, then opens the absence page through
        /// its navigation item and stores it as the start page. On an error the alert is shown and
        /// this page stays. ProgressManager.End runs before the status check, so the indicator
        /// closes in both cases.
        /// </summary>
        private async Task SwitchToAbsence()
        {

            // Makes the absence page open at the top.
            AbsenceRegistrationPage.ScrollPosition = 0;
            WorkhourItemResult result = await ViewModel.CreateWorkoutItemAsync(HoursRegistrationType.Absence, PresavedDate);

            ProgressManager.End();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            var item = MainPage.Instance.NavigationItems.Find(pageItem => pageItem.Id == AbsenceRegistrationPage.PageNavigationId);
            NavigationManager.SwitchAndSaveStartPage(typeof(AbsenceRegistrationPage), item);
        }

        /// <summary>
        /// Returns the navigation manager's verdict on leaving the current page and closes the
        /// progress indicator that the caller opened, whatever the answer.
        /// </summary>
        private async Task<Boolean> TrySwitch()
        {
			bool result = await NavigationManager.TryCancelCurrentPage();
			ProgressManager.End();
			return result;
        }

        /// <summary>
        /// Resets this page's scroll and opens it through the new-registration navigation item,
        /// then ends the progress indicator.
        /// </summary>
        private async void SwitchToHours()
        {
            ScrollPosition = 0;

            var item = MainPage.Instance.NavigationItems.Find(pageItem => pageItem.Id == HourRegistrationPage.PageNavigationId);
            NavigationManager.SwitchAndSaveStartPage(typeof(HourRegistrationPage), item);

            ProgressManager.End();
        }

        /// <summary>
        /// Same as SwitchToHours but looks up the edit navigation id, for a registration loaded
        /// from the chart.
        /// </summary>
        private async void SwitchToHoursEdit()
        {
            ScrollPosition = 0;

            var item = MainPage.Instance.NavigationItems.Find(pageItem => pageItem.Id == HourRegistrationPage.EditPageNavigationId);
            NavigationManager.SwitchAndSaveStartPage(typeof(HourRegistrationPage), item);

            ProgressManager.End();
        }

        /// <summary>
        /// Opens the absence page in edit mode at the top, used when the chosen or cancelled item
        /// is an absence.
        /// </summary>
        private async void SwitchToAbsenceEdit()
        {

            AbsenceRegistrationPage.ScrollPosition = 0;

            var item = MainPage.Instance.NavigationItems.Find(pageItem => pageItem.Id == AbsenceRegistrationPage.EditPageNavigationId);
            NavigationManager.SwitchAndSaveStartPage(typeof(AbsenceRegistrationPage), item);

            ProgressManager.End();
        }
        #endregion

        #region Fields sections
        /// <summary>
        /// Opens the calendar at the item's date; the callback writes the picked date straight into
        /// the item, and the page shows it the next time Initialize runs.
        /// </summary>
        protected void DateSection_Click(object sender, EventArgs e)
        {
            ResultDateTimeCallback callback = async delegate (DateTime result)
            {
                ViewModel.CurrentItem.Date = result;
            };
            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(ViewModel.CurrentItem.Date, callback);
        }

        protected void FromSection_Click(object sender, EventArgs e)
        {
            SetRegistrationTime(RegistrationTimePageFocus.From);
        }

        protected void ToSection_Click(object sender, EventArgs e)
        {
            SetRegistrationTime(RegistrationTimePageFocus.To);
        }

        /// <summary>
        /// Fills breaksCollection from SuggestionCache through a ref argument, then opens the break
        /// list with the current break marked. On selection the break is written into the item and
        /// auto-break is turned off for it; if the resulting TimeSum is negative the user is
        /// alerted and the break falls back to zero.
        /// </summary>
        protected void BreakSection_Click(object sender, EventArgs e)
        {
            var breaksCollection = new ObservableCollection<WorkhourDayBreak>();
            SuggestionCache.Instance.GetBreaks(ref breaksCollection);
            Action<int> selectCallback = delegate (int position)
            {
                ViewModel.CurrentItem.BreakLength = breaksCollection[position].Value;
                // Stops the item from replacing the break the user has just picked by hand.
                ViewModel.CurrentItem.SuppressAutoBreak = true;
                if (ViewModel.CurrentItem.TimeSum.TotalMinutes < 0)
                {
                    AlertManager.Show(LocalizationManager.Translate("AlertInformation"),
                        LocalizationManager.Translate("WHError44"), LocalizationManager.Translate("Ok"));
                    ViewModel.CurrentItem.BreakLength = TimeSpan.Zero;
                }
            };
            BreakSelectAdapter adapter = new BreakSelectAdapter(Activity, breaksCollection)
            {
                SelectedTime = ViewModel.CurrentItem.BreakLength
            };
            NavigationManager.ForwardToBreakSelectPage(selectCallback, adapter);
        }

        /// <summary>
        /// Opens the shared registration time page focused on From or To. resultCallback applies
        /// break, from and to when the page confirms, and SuppressAutoBreak is set only when the
        /// user picked a break explicitly. autoBreakCallback writes one end time into the item as
        /// it changes and hands back the item's current BreakLength, so the page shows whatever
        /// break the item now holds.
        /// </summary>
        protected void SetRegistrationTime(RegistrationTimePageFocus fieldType)
        {
            WorkhourItem source = ViewModel.CurrentItem;
            ResultRegistrationTimeCallback resultCallback = delegate (TimeSpan fromTime, TimeSpan toTime, TimeSpan breakLengthTime, Boolean breakSelected)
            {
                if (breakSelected)
                {
                    source.SuppressAutoBreak = true;
                }
                source.BreakLength = breakLengthTime;
                source.TimeFrom = fromTime;
                source.TimeTo = toTime;
            };
            RegistrationTimeAutoBreakCallback autoBreakCallback = delegate (TimeSpan time, RegistrationTimePageFocus type)
            {
                switch (type)
                {
                    case RegistrationTimePageFocus.From: source.TimeFrom = time; break;
                    case RegistrationTimePageFocus.To: source.TimeTo = time; break;
                }
                return source.BreakLength;
            };
            NavigationManager.ForwardToUnivarsalRegistrationTimePage(source.TimeFrom, source.TimeTo, source.BreakLength, source.UseBreak, resultCallback, fieldType, autoBreakCallback);
        }

        /// <summary>
        /// The picker starts at the hours already moved to the hour bank.
        /// </summary>
        protected void HourSection_Click(object sender, EventArgs e)
        {
            TimeSpan setTime = TimeSpan.Zero;
            setTime = ViewModel.CurrentItem.HoursToHourBank;

            ShowTimePicker(setTime, TimePickerType.HourBank);
        }

        /// <summary>
        /// Lets the view model move all hours to the hour bank, then redraws the section;
        /// ShowHourBank is read again because it may have changed with the transfer.
        /// </summary>
        protected void TransferAllSection_Click(object sender, EventArgs e)
        {
            ViewModel.TransferAllToHourBank();
            WorkhourItem item = ViewModel.CurrentItem;
            if (item.ShowHourBank)
            {
                AllHourBankState(true);
                hourBankTextView.Text = string.Format(LocalizationManager.Translate("HourBank"), TimeHelper.DisplayTimeRegistrationFormat(item.HoursToHourBank));
            }
            else
            {
                AllHourBankState(false);
            }
        }

        /// <summary>
        /// A null DailyWorkingHours opens the picker at 0:00.
        /// </summary>
        protected void DailyWorkAmountSection_Click(object sender, EventArgs e)
        {
            TimeSpan setTime = TimeSpan.Zero;
            WorkhourItem item = ViewModel.CurrentItem;
            if(item.DailyWorkingHours != null)
            {
                setTime = (TimeSpan)item.DailyWorkingHours;
            }

            ShowTimePicker(setTime, TimePickerType.DailyWorkAmount);
        }

        /// <summary>
        /// Sets CollectionContext itself and then calls UniversalSelectPage with the default None
        /// context, which leaves CollectionContext and CurrentNotificationType as they are.
        /// </summary>
        protected void TypeOfRegSection_Click(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = Shared.Models.WorkHours.CollectionContext.WorkHourTypes;
            this.UniversalSelectPage(ViewModel.CurrentItem.Type != null ? ViewModel.CurrentItem.Type.Id : -1);
        }

        /// <summary>
        /// Picks a department from the Departments collection, recording the DepartmentExpired
        /// notification type with it.
        /// </summary>
        protected void DepartmentSection(object sender, EventArgs e)
        {
            this.UniversalSelectPage(ViewModel.CurrentItem.Department != null ? ViewModel.CurrentItem.Department.Id : -1, Shared.Models.WorkHours.CollectionContext.Departments, NotificationType.DepartmentExpired);
        }

        protected void ProjectSection_Click(object sender, EventArgs e)
        {
            this.UniversalSelectPage(ViewModel.CurrentItem.Project != null ? ViewModel.CurrentItem.Project.Id : -1, Shared.Models.WorkHours.CollectionContext.Projects, NotificationType.Project);
        }

        protected void SubProjectSection_Click(object sender, EventArgs e)
        {
            this.UniversalSelectPage(ViewModel.CurrentItem.SubProject != null ? ViewModel.CurrentItem.SubProject.Id : -1, Shared.Models.WorkHours.CollectionContext.SubProjects, NotificationType.SubProject);
        }

        /// <summary>
        /// Same pattern as the registration-type row: the context is set here and
        /// UniversalSelectPage is called without one.
        /// </summary>
        protected void AreaSection_Click(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = Shared.Models.WorkHours.CollectionContext.Areas;
            this.UniversalSelectPage(ViewModel.CurrentItem.Area != null ? ViewModel.CurrentItem.Area.Id : -1);
        }

        protected void ActivitySection_Click(object sender, EventArgs e)
        {
            this.UniversalSelectPage(ViewModel.CurrentItem.WorkDescription != null ? ViewModel.CurrentItem.WorkDescription.Id : -1, Shared.Models.WorkHours.CollectionContext.WorkDescriptions, NotificationType.WorkDescription);
        }

        /// <summary>
        /// Same flow as UniversalSelectPage with one addition, a backCallback that controls where
        /// the back step from the selection list leads.
        /// </summary>
        protected void SalaryTypeSection_Click(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = Shared.Models.WorkHours.CollectionContext.Wages;
            ViewModel.CurrentNotificationType = NotificationType.Wage;

            Action<int> selectCallback = delegate (int position)
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };
            // Before going back, makes sure the page below is the registration page matching the
            // item's RegType, replacing it if it is not; any other RegType goes back without a
            // check.
            Action backCallback = () =>
                {
                    switch (ViewModel.CurrentItem.RegType)
                    {
                        case HoursRegistrationType.Hours:
                            if (NavigationManager.BackwardPageType != typeof(HourRegistrationPage))
                            {
                                NavigationManager.ReplaceBackwardPage(typeof(HourRegistrationPage));
                            }

                            break;
                        case HoursRegistrationType.Absence:
                            if (NavigationManager.BackwardPageType != typeof(AbsenceRegistrationPage))
                            {
                                NavigationManager.ReplaceBackwardPage(typeof(AbsenceRegistrationPage));
                            }

                            break;
                    }
                    NavigationManager.Backward();
                };
            // The search term is stored on the view model, which then returns
            // ContextAwareCollection for that term.
            SearchTermCallback searchCallback = delegate (string searchTerm)
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };
            // A failed refresh shows the error, but the collection is still returned, so the list
            // keeps what it already holds.
            RefreshCallback refreshCallback = async delegate ()
            {
                BaseResult result = await ViewModel.RefreshContextAwareCollectionAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                return ViewModel.ContextAwareCollection;
            };
            // The current wage is marked as selected, -1 when none is set.
            UniversalSelectAdapter adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.UniversalSelectPageRow)
            {
                SelectedId = ViewModel.CurrentItem.Wage != null ? ViewModel.CurrentItem.Wage.Id : -1
            };
            NavigationManager.ForwardToUniversalSelectPage(
                selectCallback,
                adapter,
                searchCallback,
                refreshCallback,
                backCallback,
                ViewModel);
        }

        protected void PerDiemSection_Click(object sender, EventArgs e)
        {
            this.UniversalSelectPage(ViewModel.CurrentItem.Allowance != null ? ViewModel.CurrentItem.Allowance.Id : -1, Shared.Models.WorkHours.CollectionContext.Allowances, NotificationType.Allowance);
        }

        /// <summary>
        /// Runs on every change and copies the whole text into the item.
        /// </summary>
        protected void CommentsEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.CurrentItem.Comment = commentsEditText.Text;
        }

        // On reverse comment checkbox click
        void RevertCommentCheckBox_Click(object sender, EventArgs e)
        {
            // When restore is being switched on while the item already has a non-blank comment,
            // the user must confirm before the comment is replaced: confirming stores the checkbox
            // state and lets UpdateComment fill the text, cancelling unchecks both the box and the
            // flag. In every other case the checkbox state is applied at once and the edit text is
            // reloaded from the item.
            if ((ViewModel.CurrentItem.IsRestoreComment == false) && !String.IsNullOrWhiteSpace(ViewModel.CurrentItem.Comment))
            {
                // when checkbox is active and it was clicked - raise popup
                AlertManager.Show(LocalizationManager.Translate("AlertInformation"),
                    LocalizationManager.Translate("GetPreviousComment"),
                    LocalizationManager.Translate("GetComment"), LocalizationManager.Translate("Cancel"),
                    delegate ()
                    {
                        ViewModel.CurrentItem.IsRestoreComment = revertCommentCheckbox.Checked;
                        ViewModel.UpdateComment();
                        // Writing Text fires CommentsEditText_TextChanged, which writes the same
                        // value back into Comment.
                        commentsEditText.Text = ViewModel.CurrentItem.Comment;
                    },
                    delegate ()
                    {
                        // The chained assignment sets the checkbox to false and then gives
                        // IsRestoreComment that same false.
                        ViewModel.CurrentItem.IsRestoreComment = revertCommentCheckbox.Checked = false;
                        ViewModel.UpdateComment();
                    });
            }
            else
            {
                ViewModel.CurrentItem.IsRestoreComment = revertCommentCheckbox.Checked;
                ViewModel.UpdateComment();
                commentsEditText.Text = ViewModel.CurrentItem.Comment;
            }
        }

        /// <summary>
        /// Copies the allowance comment into the item on every change.
        /// </summary>
        protected void PerDiemCommentEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.CurrentItem.AllowanceComment = perDiemCommentEditText.Text;
        }

        protected void TypeOfRegCommentEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.CurrentItem.DccNumber = this.typeOfRegCommentEditText.Text;
        }

        protected void SalaryTypeCommentEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.CurrentItem.WageComment = salaryTypeCommentEditText.Text;
        }
        #endregion

        #region Universal select
        /// <summary>
        /// Shared entry to the single-choice list. A non-None context switches the view model's
        /// active collection and notification type first; the adapter, search and refresh callbacks
        /// all read ViewModel.ContextAwareCollection for whichever context is active, so this must
        /// happen before the adapter is built. Selection writes ContextAwareSelectedIndex, id marks
        /// the current choice (-1 for none), and the view model is also passed as the push
        /// listener.
        /// </summary>
        protected void UniversalSelectPage(Int32 id, CollectionContext collectionContext = CollectionContext.None, NotificationType notificationType = NotificationType.None)
        {
            // With None the caller has already set the context, as the registration-type and area
            // rows do.
            if (collectionContext != CollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
                ViewModel.CurrentNotificationType = notificationType;
            }
            Action<int> selectCallback = delegate (int position)
            {
                ViewModel.ContextAwareSelectedIndex = position;
			};
            SearchTermCallback searchCallback = delegate (string searchTerm)
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };
            RefreshCallback refreshCallback = async delegate ()
            {
                BaseResult result = await ViewModel.RefreshContextAwareCollectionAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                return ViewModel.ContextAwareCollection;
            };
            // Built over the collection for the context set above, so that step has to come first.
            UniversalSelectAdapter adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.UniversalSelectPageRow)
            {
                SelectedId = id
            };
            NavigationManager.ForwardToUniversalSelectPage(
                resultCallback: selectCallback,
                adapter: adapter,
                searchTermCallback: searchCallback,
                refreshCallback: refreshCallback,
                pushListener: ViewModel);
        }
        #endregion

        #region Mobile additions
        /// <summary>
        /// Sets AdditionType on the shared view model to Wage before opening MobileAdditionsPage.
        /// </summary>
        protected void AdditionsMultiItemView_Click(object sender, EventArgs e)
        {
            ViewModel.AdditionType = AdditionType.Wage;
            NavigationManager.Forward(typeof(MobileAdditionsPage), false);
        }

        /// <summary>
        /// Unit additions use their own page and set AdditionType to Unit first.
        /// </summary>
        protected void UnitAdditionsMultiItemView_Click(object sender, EventArgs e)
        {
            ViewModel.AdditionType = AdditionType.Unit;
            NavigationManager.Forward(typeof(WorkhoursUnitAdditionsPage), false);
        }
        #endregion

        #region New Machine Hours
        protected void MachineHoursSection_Click(object sender, EventArgs e)
        {
            //Suggest new machines based on projects
            ViewModel.SuggestMachine();

            // Both scroll statics of the machine page are reset so it opens at the top.
            MobileMachineHoursPage.ScrollPosition = 0;
            MobileMachineHoursPage.ScrollPositionOffsetTop = 0;

            NavigationManager.Forward(typeof(MobileMachineHoursPage), false);
        }
        #endregion

        #region Bottom buttons
        /// <summary>
        /// Ignored while a progress operation is running, so a second tap cannot start another
        /// cancel. After TryCancel returns true, an edited absence item moves to the absence edit
        /// page; any other item has its page reloaded from the reverted item.
        /// </summary>
        protected async void CancelButton_Click(object sender, EventArgs e)
        {
            if (ProgressManager.ProgressStarted)
            {
                return;
            }

            // Save is set to the new-item rule before cancelling; Reload recomputes it afterwards.
            saveButton.Enabled = ViewModel.CurrentItem.Id == 0 || !IsEditing;

            if (await TryCancel(true))
            {
                if (IsEditing && ViewModel.CurrentItem.IsAbsence)
                {
                    this.SwitchToAbsenceEdit();
                }
                else
                {
                    Reload();
                    ProgressManager.End();
                }
            }
        }

        /// <summary>
        /// Saves the current item and acts on the status code: 300 asks to confirm a notice about
        /// external signature removal, 428 asks about applying the hours to the machines, 406 shows
        /// an alarm toaster whose callback scrolls to and flashes the invalid field, and other
        /// failures show an alert. On success it offers follow-up options or shows a toast and then
        /// navigates. force and skipHoursCheck are passed to SaveWorkhourItemAsync for the retries
        /// started from the popups.
        /// </summary>
        private async Task<WorkhourItemSaveResult> SaveChangesAsync(bool force = false, bool skipHoursCheck = false)
        {
            // Reports a missing item to App Center crash tracking.
            if (ViewModel.CurrentItem == null)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(new Exception("HourRegistrationPage.SaveButton_Click ViewModel.CurrentItem = null!"));
            }

            // Kept so the No answer of the signature popup can restore the button as it was before
            // this save.
            var prevButtonState = saveButton.Enabled;
            saveButton.Enabled = ViewModel.CurrentItem.Id == 0 || !IsEditing;

            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            WorkhourItemSaveResult result = await ViewModel.SaveWorkhourItemAsync(force, skipHoursCheck);
            ProgressManager.End();
            // Yes retries with force; the result of that retry goes nowhere, and this first result
            // is returned.
            if (result.StatusCode == System.Net.HttpStatusCode.MultipleChoices)
            {
                var popup = new TwoButtonsPopup(
                        Activity,
                        LocalizationManager.Translate("Yes"),
                        LocalizationManager.Translate("No"),
                        async () => await SaveChangesAsync(true, false),
                        () => saveButton.Enabled = prevButtonState
                    );

                popup.SetTitleTextWithHtml(LocalizationManager.Translate("ExternalSignatureRemovalNoticeOnChange"));
                popup.Show();
                return result;
            }
            // The popup shows the server message. Yes runs HandleHoursPopupResult, No saves again
            // with both force and skipHoursCheck set without touching the machines.
            if (result.StatusCode == System.Net.HttpStatusCode.PreconditionRequired)
            {
                var popup = new TwoButtonsPopup(
                    Activity,
                    LocalizationManager.Translate("Yes"),
                    LocalizationManager.Translate("No"),
                    HandleHoursPopupResult,
                    async () => await SaveChangesAsync(true, true)
                );
                popup.SetTitleTextWithHtml(result.Message);
                popup.Show();
                return result;
            }
            // Save is re-enabled so the user can correct the input and try again.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                saveButton.Enabled = true;
                
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                    {
                        var scroll = this.View as ScrollView;
                        // Offset of the table holding most of the fields; the date and time rows
                        // sit in hourRegistrationViewParent instead, so those cases replace it
                        // with that layout's Top.
                        int viewParentTop = this.View.FindViewById<MidaToTableLayout>(Resource.Id.universalTable).Top;

                        if (scroll != null)
                        {
                            View attendedView = null;
                            switch (result.InvalidMemberType)
                            {
                                case ValidationErrorCode.Date:
                                case ValidationErrorCode.DateForwardBackward:
                                    attendedView = dateSection;
                                    viewParentTop = View.FindViewById<LinearLayout>(Resource.Id.hourRegistrationViewParent).Top;
                                    break;
                                case ValidationErrorCode.TimeOverlapOnSingleDay:
                                {
                                    viewParentTop = View.FindViewById<LinearLayout>(Resource.Id.hourRegistrationViewParent).Top;
                                    attendedView = fromToSection;
                                    break;
                                }
                                case ValidationErrorCode.TimeFrom:
                                {
                                    attendedView = fromSection;
                                    break;
                                }
                                case ValidationErrorCode.TimeTo:
                                case ValidationErrorCode.TimeToNotSet:
                                {
                                    attendedView = toSection;
                                    break;
                                }
                                case ValidationErrorCode.BreakTime:
                                {
                                    attendedView = breakSection;
                                    break;
                                }
                                case ValidationErrorCode.DailyWorkAmount:
                                {
                                    attendedView = dailyWorkAmountSection;
                                    break;
                                }
                                case ValidationErrorCode.Department:
                                {
                                    attendedView = departmentSection;
                                    break;
                                }
                                case ValidationErrorCode.Project:
                                {
                                    attendedView = projectSection;
                                    break;
                                }
                                case ValidationErrorCode.Subproject:
                                {
                                    attendedView = subProjectSection;
                                    break;
                                }
                                case ValidationErrorCode.WorkDescription:
                                {
                                    attendedView = activitySection;
                                    break;
                                }
                                case ValidationErrorCode.SalaryType:
                                {
                                    attendedView = salaryTypeSection;
                                    break;
                                }
                                case ValidationErrorCode.SalaryTypeComment:
                                {
                                    attendedView = salaryTypeCommentSection;
                                    break;
                                }
                                case ValidationErrorCode.Comment:
                                {
                                    attendedView = commentsSection;
                                    break;
                                }
                                case ValidationErrorCode.PerDiem:
                                {
                                    attendedView = perDiemSection;
                                    break;
                                }
                                case ValidationErrorCode.PerDiemComment:
                                {
                                    attendedView = perDiemCommentSection;
                                    break;
                                }

                                case ValidationErrorCode.Element:
                                {
                                    attendedView = this.elementSection;
                                    break;
                                }
                                case ValidationErrorCode.DayTimeRequired:
                                {
                                    attendedView = this.dayTimeCauseSection;
                                    break;
                                }
                                // Any of the five machine error codes scrolls to the empty machine
                                // placeholder row.
                                case ValidationErrorCode.Machine1:
                                case ValidationErrorCode.Machine2:
                                case ValidationErrorCode.Machine3:
                                case ValidationErrorCode.Machine4:
                                case ValidationErrorCode.Machine5:
                                {
                                    attendedView = machineHoursEmptySection;
                                    break;
                                }
                            }

                            // Error codes without a matching case leave attendedView null, so
                            // there is no scroll or highlight.
                            if (attendedView != null)
                            {
                                // Target y is the container's top plus the row's top inside it,
                                // minus 1 dp: with the container at 400 px, the row at 250 px and
                                // 1 dp being 3 px on a 3x screen, the scroll goes to 647.
                                scroll.SmoothScrollTo(0, viewParentTop + attendedView.Top - ValueConverterManager.DpToPx(1));
                                (attendedView as IValidationField).Alarm();
                            }
                        }
                    }, 2000);
                }
                else
                {
                    // Errors other than 406 have no field to point at and are shown as a plain
                    // alert.
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                return result;
            }

            /* 
             * PostDelayed to avoid SamsungGalaxyS5 crash.
             * FragmentTransaction popped too fast after toaster is closed with callback.
             */
            View?.PostDelayed(() =>
            {
                // With more than one follow-up option a choice popup is shown; otherwise a success
                // toast appears and its callback goes back (edit) or reloads for a new entry.
                if (ViewModel.SubsequentOptions.Count > 1)
                {
                    var popup = new RegistrationSavePopup(this.Activity);
                    popup.SetSource(this.ViewModel.SubsequentOptions);
                    popup.ItemClickedCallback = new System.Action<int>(position =>
                    {
                        switch (this.ViewModel.SubsequentOptions[position].Target)
                        {
                            // Registering nothing more ends the same way as the toast paths: back
                            // for an edit, Reload for a new item.
                            case SubsequentNavigationTarget.None:
                                if (IsEditing)
                                {
                                    NavigationManager.Backward();
                                }
                                else
                                {
                                    Reload();
                                }
                                break;
                            // The goods targets start a new registration of that kind with the
                            // ProjectParam returned by the save.
                            case SubsequentNavigationTarget.ConsumptionOfGoods:
                                this.ConsumptionRegistration(result.ProjectParam);
                                break;
                            case SubsequentNavigationTarget.ProductionOfGoods:
                                this.ProductionRegistration(result.ProjectParam);
                                break;
                            case SubsequentNavigationTarget.TransportationOfGoods:
                                this.TransportationRegistration(result.ProjectParam);
                                break;
                            default:
                                break;
                        }
                    });

                    popup.ShowAsDropDown(MainPage.MenuView);
                }
                else if (IsEditing)
                {
                    // After updating an existing item, the toast's callback returns to the
                    // previous page.
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("WorkhourUpdated"), () =>
					{
						NavigationManager.Backward();
					}, 2000);
                }
                else
                {
                    // After saving a new item the page reloads, ready for the next registration.
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("WorkhourSaved"), () =>
					{
						Reload();
					}, 2000);
                }
            }, 200);
            
            // Returned as soon as the follow-up step is scheduled; the popup or toast appears 200
            // ms later.
            return result;
        }
        
        /// <summary>
        /// Yes handler of the hours-check popup: calls ApplyHoursToMachines, redraws the machine
        /// section including its sum footer, and saves with both force flags set.
        /// </summary>
        private async void HandleHoursPopupResult()
        {
            ViewModel.ApplyHoursToMachines();
            MachineHoursSection();
            await SaveChangesAsync(true, true);
        }

        /// <summary>
        /// Detaches itself during the save so repeated taps cannot start a second save, and
        /// reattaches once SaveChangesAsync returns, including when it returns with a popup still
        /// open.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            saveButton.Click -= SaveButton_Click;

            await SaveChangesAsync();

            saveButton.Click += SaveButton_Click;
        }

        /// <summary>
        /// Loads the goods data, creates a new transportation registration for the given project
        /// parameter, clears the back stack, resets that page's state and scroll, and opens it.
        /// Either failure ends the progress indicator, shows an alert and stays on this page.
        /// </summary>
        protected async void TransportationRegistration(ProjectParam param = null)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            GoodsViewModel viewModel = GoodsViewModel.Instance;

            BaseResult result = await viewModel.GetInitializeAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            result = await viewModel.CreateNewAsync(GoodsMode.EditTransportationMode, -1, param);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            // The back stack is erased before the goods page is pushed.
            NavigationManager.EraseBackStack(0);
            TransportationRegistrationPage.Erase();
            TransportationRegistrationPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(TransportationRegistrationPage), false);
        }

        /// <summary>
        /// Same sequence as TransportationRegistration, in consumption mode, opening the
        /// consumption registration page.
        /// </summary>
        protected async void ConsumptionRegistration(ProjectParam param = null)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            GoodsViewModel viewModel = GoodsViewModel.Instance;

            BaseResult result = await viewModel.GetInitializeAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            result = await viewModel.CreateNewAsync(GoodsMode.EditConsumptionMode, -1, param);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            NavigationManager.EraseBackStack(0);
            ConsumptionRegistrationPage.Erase();
            ConsumptionRegistrationPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(ConsumptionRegistrationPage), false);
        }

        /// <summary>
        /// Same sequence as TransportationRegistration, in production mode, ending on the
        /// production registration page.
        /// </summary>
        protected async void ProductionRegistration(ProjectParam param = null)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            GoodsViewModel viewModel = GoodsViewModel.Instance;

            BaseResult result = await viewModel.GetInitializeAsync();
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            result = await viewModel.CreateNewAsync(GoodsMode.EditProductionMode, -1, param);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            NavigationManager.EraseBackStack(0);
            ConsumptionRegistrationPage.Erase();
            ProductionRegistrationPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(ProductionRegistrationPage), false);
        }
        #endregion
        #endregion

        #region Other
        /// <summary>
        /// Records which field the picker is for before showing it, since OnTimeSet reads
        /// currentTimePickerType, and clears the dialog title.
        /// </summary>
        protected void ShowTimePicker(TimeSpan setTime, TimePickerType type)
        {
            this.currentTimePickerType = type;
            // Only the hour and minute parts of setTime are used, so a value of 25:30 would open
            // the picker at 1:30.
            timePicker.UpdateTime(setTime.Hours, setTime.Minutes);
            timePicker.SetTitle(string.Empty);
            timePicker.Show();
        }

        /// <summary>
        /// Shows messages from the view model as a plain alert; it is subscribed only while the
        /// page's events are assigned, which never happens for a locked item.
        /// </summary>
        private void ViewModelMessageReceived(string message, string title)
        {
            AlertManager.Show(title, message, LocalizationManager.Translate("Ok"));
        }
        #endregion
    }
}
