/*
 * Shows and edits one absence registration, the current item of the shared WorkHoursViewModel
 * singleton, on an Android page. OnCreateView looks up every view and calls Initialize, which
 * copies the item into the rows and shows or hides each section according to the item's flags.
 * AssignEvents and UnassignEvents wire and unwire the handlers. Those handlers write edits
 * straight back into the item, or open calendar and selection pages whose callbacks change the
 * same item. Saving goes through SaveChangesAsync. A chart of the day's other registrations is
 * drawn, a switch turns the draft into an hour registration, and a static offset carries the
 * scroll position between page instances.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using global::Android.Graphics;
using global::Android.OS;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;

using static global::Android.Views.View;

namespace MidaTo.Android
{
    /// <summary>
    /// An absence editor page built on the base cancelable page. It listens to its own root view
    /// attaching to and detaching from the window, so it can save and restore the scroll offset or
    /// jump to the change log.
    /// </summary>
    public class AbsenceRegistrationPage : BaseCancalablePage, IOnAttachStateChangeListener
    {
        /// <summary>
        /// Every access reads the singleton, so the current item, lists and flags used here are
        /// shared state and outlive this page instance.
        /// </summary>
        public WorkHoursViewModel ViewModel => WorkHoursViewModel.Instance;

        /// <summary>
        /// The lifted comparison is false when CurrentItem is null, so a missing item counts as
        /// new. For example, an item with Id 57 is being edited, while one with Id 0 is new.
        /// </summary>
        public bool IsEditing => ViewModel.CurrentItem?.Id > 0;

        /// <summary>
        /// Set to true when the calendar returns a single-day time range, and cleared only in
        /// CancelButton_Click. On new items it is handed back to the calendar page each time that
        /// page is opened.
        /// </summary>
        bool fromToTimeWasChanged;

        #region Separators

        /// <summary>
        /// Separators are shown and hidden together with their section by ChangeState. The chart
        /// offset view is hidden together with the chart for a series.
        /// </summary>
        View fromToSeparator;
        View totalHoursSeparator;
        View hourPerDaySeparator;
        View areaSeparator;
        View activityCategorySectionSeparator;
        View activitySeparator;
        View salaryTypeSeparator;
        View additionsSeparator;
        View salaryTypeCommentSeparator;
        View commentsSeparator;
        View workhourChartViewOffset;

        #endregion

        #region ImageViews

        /// <summary>
        /// Status icons in the header. They are given bitmaps only while an existing item is being
        /// edited.
        /// </summary>
        ImageView commentsImageView;
        ImageView notesImageView;
        ImageView lockImageView;

        #endregion

        /// <summary>
        /// The enabled state of these buttons is set in several places: OnCreateView, the
        /// edit-state handler, Reload, CancelButton_Click and SaveChangesAsync. A change to the
        /// rule has to be made in all of them.
        /// </summary>
        MidaToButton saveButton;
        MidaToButton cancelButton;

        #region Layouts

        /// <summary>
        /// Rows of the field table. SaveChangesAsync scrolls to one of these and raises its alarm
        /// when validation names the matching field.
        /// </summary>
        MidaToValidationTableRow periodSection;
        MidaToValidationTableRow fromToSection;
        MidaToValidationTableRow totalHoursSection;
        MidaToValidationTableRow hourPerDaySection;
        MidaToFieldSelectView projectSection;
        MidaToFieldSelectView subProjectSection;
        MidaToValidationTableRow areaSection;
        MidaToValidationTableRow activityCategorySection;
        MidaToValidationTableRow activitySection;
        MidaToValidationTableRow salaryTypeSection;
        MidaToValidationTableRow salaryTypeCommentSection;
        MidaToValidationTableRow commentsSection;
        LinearLayout statusSection;

        #endregion

        #region TextViews

        MidaToTextView headerTextView;
        MidaToTextView periodTextView;
        MidaToTextView fromToTextView;
        MidaToTextView totalHoursTextView;
        MidaToTextView hourPerDayTextView;
        MidaToTextView areaTextView;
        MidaToTextView activityTextView;
        MidaToTextView activityCategorySectionTextView;
        MidaToTextView salaryTypeTextView;
        MidaToTextView adminCommentsTextView;
        MidaToEditText commentsEditText;
        MidaToEditText salaryTypeCommentEditText;

        #endregion

        MidaToMultiItemSimpleView changeLogMultiItemSimpleView;
        LinearLayout switchRegistrationTypeButton;

        /// <summary>
        /// Expandable sections. The change log section is also expanded from OnViewAttachedToWindow
        /// when the view model asks for a scroll to the bottom.
        /// </summary>
        MidaToExpandableWithIconField adminCommentSection;
        MidaToExpandableWithIconField changeLogSection;

        /// <summary>
        /// The chart of the day's registrations, with its spinner and container. They are filled by
        /// InitializeChart.
        /// </summary>
        MidaToWorkhourChartView workhourChartView;
        SDProgressView workhourChartProgressBar;
        FrameLayout workhourChartViewSection;
        /// <summary>
        /// Its Top is the base offset added to a row's Top when scrolling to an invalid field.
        /// </summary>
        MidaToTableLayout fieldsTableLayout;

        /// <summary>
        /// Kept so that SetFieldsLockedState can walk the whole view tree after OnCreateView has
        /// returned.
        /// </summary>
        View rootView;

        /// <summary>
        /// Computed at the start of each Initialize from the item's IsLocked flag, and passed on to
        /// the change log adapter.
        /// </summary>
        bool isFieldsLocked;

        /// <summary>
        /// Created only when the change log is shown. It is reused across Initialize calls, so its
        /// lock flag is refreshed at the end of Initialize.
        /// </summary>
        ChangeLogAdapter changeLogAdapter;

        /// <summary>
        /// Captured before the draft is cancelled, so SwitchToHours creates the hour item on the
        /// date the user had, whatever the cancel does to the current item.
        /// </summary>
        DateTime PresavedDate;

        /// <summary>
        /// Matched against the ids of MainPage's navigation items when the page is opened for a new
        /// entry or for editing.
        /// </summary>
        public static readonly int PageNavigationId = 102;
        public static readonly int EditPageNavigationId = -2;
        /// <summary>
        /// Written on every detach and read on the next attach, including by another instance of
        /// this page.
        /// </summary>
        public static int ScrollPosition { get; set; }

        /// <summary>
        /// Views are looked up before Initialize because Initialize writes to all of them. Event
        /// handlers are not attached here; that is left to the AssignEvents override.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.page_AbsenceRegistration, null);
            this.rootView = rootView;
            // The root view is the view passed to the attach and detach callbacks, where it is
            // cast to ScrollView.
            rootView.AddOnAttachStateChangeListener(this);

            #region Header

            // Header title and status icons.
            headerTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.page_absenceRegistration_headerTextView);

            commentsImageView = rootView.FindViewById<ImageView>(Resource.Id.header_commentsImageView);
            notesImageView = rootView.FindViewById<ImageView>(Resource.Id.header_notesImageView);
            lockImageView = rootView.FindViewById<ImageView>(Resource.Id.header_lockImageView);
            statusSection = rootView.FindViewById<LinearLayout>(Resource.Id.page_workHours_statusSectionLayout);

            #endregion

            #region Date

            periodSection = rootView.FindViewById<MidaToValidationTableRow>(Resource.Id.page_absenceRegistration_periodSection);
            periodTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.page_absenceRegistration_periodTextView);

            #endregion

            #region FromTo

            fromToSection = rootView.FindViewById<MidaToValidationTableRow>(Resource.Id.page_absenceRegistration_fromToSection);
            fromToTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.page_absenceRegistration_fromToTextView);
            fromToSeparator = rootView.FindViewById<View>(Resource.Id.page_absenceRegistration_fromToSection_separator);

            #endregion

            #region TotalHours

            totalHoursSection = rootView.FindViewById<MidaToValidationTableRow>(Resource.Id.page_absenceRegistration_totalHoursSection);
            totalHoursTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.page_absenceRegistration_totalHoursTextView);
            totalHoursSeparator = rootView.FindViewById<View>(Resource.Id.page_absenceRegistration_totalHoursSection_separator);

            #endregion

            #region HourPerDay

            hourPerDaySection = rootView.FindViewById<MidaToValidationTableRow>(Resource.Id.page_absenceRegistration_hourPerDaySection);
            hourPerDayTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.page_absenceRegistration_hourPerDayTextView);
            hourPerDaySeparator = rootView.FindViewById<View>(Resource.Id.page_absenceRegistration_hourPerDaySection_separator);

            #endregion

            #region Project

            projectSection = rootView.FindViewById<MidaToFieldSelectView>(Resource.Id.page_absenceRegistration_projectSection);

            #endregion

            #region Subproject
            subProjectSection = rootView.FindViewById<MidaToFieldSelectView>(Resource.Id.page_absenceRegistration_subProjectSection);
            #endregion

            #region Area

            areaSection= rootView.FindViewById<MidaToValidationTableRow>(Resource.Id.page_absenceRegistration_areaSection);
            areaTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.page_absenceRegistration_areaTextView);
            areaSeparator = rootView.FindViewById<View>(Resource.Id.page_absenceRegistration_areaSection_separator);

            #endregion

            #region ActivityPerformed

            activitySection = rootView.FindViewById<MidaToValidationTableRow>(Resource.Id.page_absenceRegistration_activitySection);
            activityTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.page_absenceRegistration_activityTextView);
            activitySeparator = rootView.FindViewById<View>(Resource.Id.page_absenceRegistration_activitySection_separator);

            #endregion

            #region ActivityCategory

            activityCategorySection = rootView.FindViewById<MidaToValidationTableRow>(Resource.Id.page_absenceRegistration_activityCategorySection);
            activityCategorySectionTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.page_absenceRegistration_activityCategoryTextView);
            activityCategorySectionSeparator = rootView.FindViewById<View>(Resource.Id.page_absenceRegistration_activityCategorySection_separator);

            #endregion

            #region SalaryType

            salaryTypeSection = rootView.FindViewById<MidaToValidationTableRow>(Resource.Id.page_absenceRegistration_salaryTypeSection);
            salaryTypeTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.page_absenceRegistration_salaryTypeTextView);
            salaryTypeSeparator = rootView.FindViewById<View>(Resource.Id.page_absenceRegistration_salaryTypeSection_separator);

            #endregion

            #region SalaryTypeComment

            salaryTypeCommentSection = rootView.FindViewById<MidaToValidationTableRow>(Resource.Id.page_absenceRegistration_salaryTypeCommentSection);
            salaryTypeCommentEditText = rootView.FindViewById<MidaToEditText>(Resource.Id.page_absenceRegistration_salaryTypeCommentSection_editText);
            salaryTypeCommentSeparator = rootView.FindViewById<View>(Resource.Id.page_absenceRegistration_salaryTypeCommentSection_separator);

            #endregion

            #region Comments

            adminCommentSection = rootView.FindViewById<MidaToExpandableWithIconField>(Resource.Id.page_absenceRegistration_adminCommentSection);
            adminCommentsTextView = rootView.FindViewById<MidaToTextView>(Resource.Id.page_absenceRegistration_adminCommentSection_button_textView);

            commentsEditText = rootView.FindViewById<MidaToEditText>(Resource.Id.page_absenceRegistration_commentsSection_expandingEditText);
            commentsSection = rootView.FindViewById<MidaToValidationTableRow>(Resource.Id.page_absenceRegistration_commentsSection);
            commentsSeparator = rootView.FindViewById<View>(Resource.Id.page_absenceRegistration_commentsSection_separator);

            additionsSeparator = rootView.FindViewById<View>(Resource.Id.page_absenceRegistration_additionsSection_separator);

            changeLogSection = rootView.FindViewById<MidaToExpandableWithIconField>(Resource.Id.page_absenceRegistration_changeLogSection);
            changeLogMultiItemSimpleView = rootView.FindViewById<MidaToMultiItemSimpleView>(Resource.Id.page_absenceRegistration_notesSection_multiItemSimpleView);

            #endregion

            // The button that turns this absence draft into an hour registration. It is shown only
            // for a new item.
            switchRegistrationTypeButton = rootView.FindViewById<LinearLayout>(Resource.Id.page_absenceRegistration_switchRegistrationTypeSection);



            #region Chart

            workhourChartView = rootView.FindViewById<MidaToWorkhourChartView>(Resource.Id.page_workHours_chartView);
            workhourChartProgressBar = rootView.FindViewById<SDProgressView>(Resource.Id.page_workHours_chart_progressBar);
            workhourChartProgressBar.ApplyColorFilter(new Color(0, 0, 0, 0));
            workhourChartViewSection = rootView.FindViewById<FrameLayout>(Resource.Id.page_workHours_chart_section);
            workhourChartViewOffset = rootView.FindViewById<View>(Resource.Id.page_workHours_chartViewOffset);
            #endregion
            // The table that holds all field rows. It is used as the scroll base for validation
            // errors.
            fieldsTableLayout = rootView.FindViewById<MidaToTableLayout>(Resource.Id.page_absenceRegistration_fieldsTableLayout);

            #region Buttons

            saveButton = rootView.FindViewById<MidaToButton>(Resource.Id.page_absenceRegistration_saveButton);
            cancelButton = rootView.FindViewById<MidaToButton>(Resource.Id.page_absenceRegistration_cancelButton);

            #endregion

            // Initialize sets only content and visibility. The enabled states are set right after
            // it for the first display.
            Initialize();

            // A new item can always be saved. An existing item can only be saved after it has
            // changed. The same rule is applied again in ViewModel_CurrentItem_EditStateChanged.
            saveButton.Enabled = ViewModel.CurrentItem.Changed || !IsEditing;
            cancelButton.Enabled = ViewModel.CurrentItem.Changed;

            // Input length caps for the two editable texts. The limits come from the shared field
            // restrictions.
            this.SetFieldRestrinctions(commentsEditText, HRFieldsRestrinctions.Comment);
            this.SetFieldRestrinctions(salaryTypeCommentEditText, HRFieldsRestrinctions.WageComment);

            return rootView;
        }

        /// <summary>
        /// Greys out text, disables edit boxes and makes rows and validation fields not clickable.
        /// It only locks and never unlocks, so an item that later becomes unlocked keeps these
        /// settings until the view is recreated.
        /// </summary>
        void SetFieldsLockedState()
        {
            // The local copy of the root view shadows the field.
            var rootView = this.rootView;

            if (isFieldsLocked)
            {
                // Every non-button text is greyed out, and edit boxes are also disabled so the
                // keyboard can no longer change the item.
                var textViews = rootView.GetAllTextViewsWithoutButtons();
                Color disabledColor = new Color(102, 102, 102);
                Color lockedColor = new Color(54, 54, 54);
                foreach (var tV in textViews)
                {
                    tV.SetTextColor(disabledColor);

                    if (tV is EditText)
                    {
                        (tV as EditText).Enabled = false;
                    }
                }

                // The header gets a darker colour than the rest, so the title stands out from the
                // greyed fields.
                headerTextView.SetTextColor(lockedColor);
                headerTextView.SetTextColor(lockedColor);

                // Making the rows and validation fields not clickable backs up AssignEvents, which
                // already skips the editing handlers for a locked item.
                var rows = rootView.GetAllViewsByType<TableRow>();

                foreach (var row in rows)
                {
                    row.Clickable = false;
                }

                var fields = rootView.GetAllViewsByType<MidaToValidationField>();

                foreach (var field in fields)
                {
                    field.Clickable = false;
                }
            }
        }

        /// <summary>
        /// Caps input length. Calling SetFilters replaces any input filters already on the field.
        /// </summary>
        void SetFieldRestrinctions(EditText editText, int maxCharacters)
        {
            // For example, with a cap of 200, a 201st typed character is dropped by the filter.
            editText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(maxCharacters) });
        }

        /// <summary>
        /// Called when the current item's dirty state changes. It keeps the buttons in step: save
        /// is on if the item changed or is new, and cancel is on only if it changed.
        /// </summary>
        public void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
        {
            // changed is passed by reference because of the event's delegate type; it is only read
            // here.
            saveButton.Enabled = changed || !IsEditing;
            cancelButton.Enabled = changed;
        }

        /// <summary>
        /// Only the end of loading is handled. While loading, InitializeChart itself shows the
        /// spinner, and it is called again here once the chart items are ready.
        /// </summary>
        protected void ViewModel_ChartLoadingChanged(bool loading)
        {
            if (!loading)
            {
                this.InitializeChart();
            }
        }

        /// <summary>
        /// When the view model asks for it, the change log section is expanded and the page scrolls
        /// to the bottom once the expand animation has finished. The flag is cleared so this
        /// happens only once. Otherwise the scroll position saved on detach is restored.
        /// </summary>
        public void OnViewAttachedToWindow(View attachedView)
        {
            // If the flag is set but the root is not a ScrollView, or the change log is hidden,
            // nothing is scrolled and the flag stays set for the next attach.
            if (ViewModel.NeedToScrollDown)
            {
                var scrollView = attachedView as ScrollView;

                if (scrollView != null && ViewModel.CurrentItem.ShowChangeLog)
                {
                    // Selecting the section expands it, which is what makes the change log content
                    // tall enough to need the scroll.
                    this.changeLogSection.Selected = true;

                    // The delay matches the section's selection animation. Scrolling earlier would
                    // stop short of the expanded content.
                    scrollView.PostDelayed(() =>
                    {
                        scrollView.FullScroll(FocusSearchDirection.Down);
                    }, this.changeLogSection.SelectionAnimationDuration);

                    ViewModel.NeedToScrollDown = false;
                    return;
                }
            }
            else
            {
                // ScrollTo is posted so that it runs after layout. Before layout, the content
                // height is not known yet.
                attachedView.Post(() =>
                {
                    attachedView.ScrollTo(0, ScrollPosition);
                });
            }
        }

        /// <summary>
        /// The offset is stored in a static, so it carries over to the next instance of this page.
        /// Navigation code resets it to 0 when a fresh start is wanted.
        /// </summary>
        public void OnViewDetachedFromWindow(View detachedView)
        {
            // ScrollY of the root view, in pixels, saved for the next attach.
            ScrollPosition = detachedView.ScrollY;
        }

        /// <summary>
        /// Rewrites every row, icon, hint and visibility from the current item without touching
        /// event handlers. It is called from OnCreateView, Reload, ViewModel_CurrentItemUpdated,
        /// and the chart popup when the chosen entry is the one already open.
        /// </summary>
        protected void Initialize()
        {
            // A null current item counts as unlocked. Most of the code below still dereferences
            // CurrentItem, so this method expects it to be set.
            isFieldsLocked = ViewModel.CurrentItem != null && ViewModel.CurrentItem.IsLocked;

            // Applied right after the flag is computed, so it reflects the item being loaded.
            SetFieldsLockedState();

            // Hint for the comment box. It is used only when a comment is mandatory.
            string nullString = LocalizationManager.Translate("Enter");

            // Cancel is first tried without force, then forced. These two delegates are used by
            // the base cancelable page.
            TryCancelModelCallback = () => ViewModel.CancelCurrentItemAsync(true, false);
            ForceCancelModelCallback = () => ViewModel.CancelCurrentItemAsync(true, true);

            // Text shown when an area or wage row is visible but nothing is chosen.
            string unsettedString = string.Empty;
            string selectHint = LocalizationManager.Translate("Select");

            // The item is read once here, and every section below is filled from this reference.
            var workhourItem = ViewModel.CurrentItem;

            #region Header

            // Changing the registration type is offered only for a new item; an existing absence
            // keeps its type on this page.
            HeaderState(IsEditing);
            SwitchRegistrationTypeState(!IsEditing);

            #endregion

            #region Chart

            this.InitializeChart();

            #endregion

            #region Status

            // The three status icons each have a normal and a disabled bitmap, chosen by
            // IsCommented, HasChangeLog and IsLocked.
            if (IsEditing)
            {
                statusSection.Visibility = ViewStates.Visible;

                if (workhourItem.IsCommented)
                {
                    commentsImageView.SetImageBitmap(OverviewAdapterIcons.CommentsNormal);
                }
                else
                {
                    commentsImageView.SetImageBitmap(OverviewAdapterIcons.CommentsDisable);
                }

                if (workhourItem.HasChangeLog)
                {
                    notesImageView.SetImageBitmap(OverviewAdapterIcons.NotesNormal);
                }
                else
                {
                    notesImageView.SetImageBitmap(OverviewAdapterIcons.NotesDisable);
                }

                if (workhourItem.IsLocked)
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

            #endregion

            #region Date

            // A series covers a date range with a daily hour amount, so the from/to and total rows
            // are hidden and the hours-per-day row is shown instead. A series is expected to have
            // SeriesEndDate set.
            if (workhourItem.IsSeries)
            {
                periodTextView.Text = string.Format("{0} - {1}", workhourItem.Date.DisplayDateFormat(), workhourItem.SeriesEndDate.Value.DisplayDateFormatTotalHours());
                this.FromToState(false);
                this.TotalHoursState(false);
                this.HourPerDayState(true);

                // The row stays empty when the series has no daily hours yet.
                hourPerDayTextView.Text = workhourItem.DailyWorkingHours.HasValue ? workhourItem.DailyWorkingHours.Value.DisplayTimeRegistrationFormat() : string.Empty;
            }
            else
            {
                // A single-day item shows its date, a from/to row and a total row, and hides the
                // hours-per-day row.
                periodTextView.Text = workhourItem.Date.DisplayDateFormat();
                this.FromToState(true);

                string breakTitle = string.Empty;
                bool breakExistForTimespan = false;

                // The break name is added to the time range only when a configured break has
                // exactly the same length as the item's break.
                if (ViewModel.CurrentItem.UseBreak)
                {
                    // Breaks are checked in list order, and the first one whose length equals the
                    // item's break length gives the title.
                    for (int i = 0; i < ViewModel.Breaks.Count; i++)
                    {
                        var hoursDayBreakItem = ViewModel.Breaks[i];

                        if (workhourItem.BreakLength.Equals(hoursDayBreakItem.Value))
                        {
                            breakTitle = hoursDayBreakItem.Name;
                            breakExistForTimespan = true;
                            break;
                        }
                    }
                }

                // The text is the from time, a dash and the to time, with the break title in
                // parentheses when one matched. A to time of zero shows the translated NotSet text
                // instead, for example "from - NotSet".
                fromToTextView.Text = string.Format("{0} - {1}{2}", workhourItem.TimeFrom.DisplayTimeFormat(),
                    (workhourItem.TimeTo > TimeSpan.Zero) ? workhourItem.TimeTo.DisplayTimeFormatTotalHours() : LocalizationManager.Translate("NotSet"),
                    breakExistForTimespan ? string.Format(" ({0})", breakTitle) : string.Empty);

                this.TotalHoursState(true);
                // The total comes from the item and is not recomputed from the times on this page.
                totalHoursTextView.Text = workhourItem.TimeTotal.DisplayTimeRegistrationFormat();
                this.HourPerDayState(false);
            }

            #endregion

            // The project row shows the chosen project's name. With no project, its hint says
            // whether there is anything to pick.
            if (workhourItem.Project != null)
            {
                projectSection.Value = workhourItem.Project.Name;
            }
            else if (ViewModel.Projects.Count > 0)
            {
                projectSection.ValueHint = LocalizationManager.Translate("Select");
            }
            else
            {
                projectSection.ValueHint = LocalizationManager.Translate("NoProjects");
            }

            #region Subproject
            // The subproject row is shown only when the item asks for it. Its hint appears only
            // when a subproject must be chosen.
            if (workhourItem.ShowSubProject)
            {
                this.SubProjectState(true);

                subProjectSection.Value = workhourItem.SubProject != null ? workhourItem.SubProject.Name : null;
                subProjectSection.ValueHint = RegistrationRules.Instance.MandatorySubProjectSelection ? selectHint : null;
                // The subproject can be cleared only when its selection is optional and a value is
                // currently set.
                subProjectSection.IsErasable = !RegistrationRules.Instance.MandatorySubProjectSelection && workhourItem.SubProject != null;
            }
            else
            {
                this.SubProjectState(false);
            }
            #endregion

            #region Area

            // A visible area row with no area chosen shows an empty text.
            if (workhourItem.ShowArea)
            {
                this.AreaState(true);
                if (workhourItem.Area != null)
                {
                    areaTextView.Text = workhourItem.Area.Name;
                }
                else
                {
                    areaTextView.Text = unsettedString;
                }
            }
            else
            {
                this.AreaState(false);
            }

            #endregion Area

            #region ActivityCategory

            // The category row and its separator are toggled with VisibleIfTrue rather than
            // ChangeState. Its text and hint are still set while it is hidden.
            activityCategorySection.VisibleIfTrue(workhourItem.ShowWorkDescriptionCategory);
            activityCategorySectionSeparator.VisibleIfTrue(workhourItem.ShowWorkDescriptionCategory);

            // The hint is offered only when there are categories to pick from.
            activityCategorySectionTextView.Hint = ViewModel.WorkDescriptionCategories.Count > 0 ? LocalizationManager.Translate("Select") : "";
            activityCategorySectionTextView.Text = workhourItem.WorkDescriptionCategory != null ? workhourItem.WorkDescriptionCategory.Name : "";

            #endregion ActivityCategory

            #region ActivityPerformed

            // The activity row is shown only when the item asks for a work description.
            if (workhourItem.ShowWorkDescription)
            {
                this.ActivityState(true);
                activityTextView.Text = workhourItem.WorkDescription != null ? workhourItem.WorkDescription.Name : null;
                // When categories are in use, an activity can be chosen only after a category has
                // been picked.
                activitySection.Enabled = !workhourItem.ShowWorkDescriptionCategory ||
                    (workhourItem.ShowWorkDescriptionCategory && workhourItem.WorkDescriptionCategory != null);
            }
            else
            {
                this.ActivityState(false);
            }

            #endregion

            #region SalaryType

            // The wage row is shown only when the item says wages are visible to the user.
            if (workhourItem.ShowWageToUser)
            {
                this.SalaryTypeState(true);
                salaryTypeTextView.Text = workhourItem.Wage != null ? workhourItem.Wage.Name : unsettedString;
            }
            else
            {
                this.SalaryTypeState(false);
            }

            #endregion

            #region SalaryTypeComment

            // The wage comment box is filled from the item whenever it is shown.
            if (workhourItem.ShowWageComment)
            {
                this.SalaryTypeCommentState(true);
                salaryTypeCommentEditText.Text = workhourItem.WageComment;
            }
            else
            {
                this.SalaryTypeCommentState(false);
            }

            #endregion

            #region Comments

            // The comment box is filled from the item, with a hint only when a comment is
            // mandatory.
            if (workhourItem.ShowComment)
            {
                this.CommentState(true);
                commentsEditText.Text = workhourItem.Comment;
                commentsEditText.Hint = RegistrationRules.Instance.MandatoryComment ? nullString : null;
            }
            else
            {
                this.CommentState(false);
            }

            if (workhourItem.ShowAdminComment)
            {
                this.AdminCommentState(true);
                // This sets the process-wide Java default locale, not just this view's locale.
                Java.Util.Locale.Default = new Java.Util.Locale("en", "us");

                adminCommentsTextView.Text = workhourItem.AdministrativeComment;
            }
            else
            {
                this.AdminCommentState(false);
            }

            // A new adapter is built over the item's change log on each call while the section is
            // shown.
            if (workhourItem.ShowChangeLog)
            {
                this.ChangeLogState(true);
                this.changeLogAdapter = new ChangeLogAdapter(this.Activity, workhourItem.ChangeLog);
                this.changeLogMultiItemSimpleView.Adapter = this.changeLogAdapter;
            }
            else
            {
                this.ChangeLogState(false);
            }

            #endregion

            // Hides both buttons for a locked item and picks the save text by editing state.
            this.SaveButtonState(IsEditing);

            // The adapter stays from an earlier Initialize even when the change log is now hidden,
            // so it is only updated, never recreated here.
            if(this.changeLogAdapter != null)
            {
                this.changeLogAdapter.IsFieldsLocked = this.isFieldsLocked;
            }
        }

        /// <summary>
        /// The type switch and the chart stay interactive on a locked item. Every editing handler
        /// after the early return is skipped.
        /// </summary>
        protected override void AssignEvents()
        {
            // The registration type switch is wired even on a locked item.
            this.switchRegistrationTypeButton.Click += this.RegistrationTypeSwitchButton_CheckedChanged;

            // The chart click is wired even on a locked item, so other entries can still be opened
            // from the chart.
            this.workhourChartView.RegistrationClick += this.WorkhourChartView_RegistrationClick;

            if (ViewModel.CurrentItem != null && ViewModel.CurrentItem.IsLocked)
            {
                return;
            }

            // The period, total-hours and hours-per-day rows all open the calendar focused on
            // dates. Only the from/to row opens it focused on time.
            this.periodSection.Click += this.EditDateSection_Click;

            this.fromToSection.Click += this.EditFromToDateSection_Click;

            this.totalHoursSection.Click += this.EditDateSection_Click;

            this.hourPerDaySection.Click += this.EditDateSection_Click;

            // Selection pages are wired only when there is something to choose from, so an empty
            // list leaves its row inert.
            if (ViewModel.Projects.Count > 0)
            {
                projectSection.RowClicked += this.ProjectSection_Click;
            }

            if (ViewModel.CurrentSubprojects.Count > 0)
            {
                subProjectSection.RowClicked += this.SubProjectSection_Click;
            }

            if (ViewModel.CurrentAreas.Count > 0)
            {
                this.areaSection.Click += this.AreaSection_Click;
            }

            // The category row is wired whether or not any categories exist, unlike the other
            // selection rows.
            this.activityCategorySection.Click += this.ActivityCategorySection_Click;

            if (ViewModel.WorkDescriptions.Count > 0)
            {
                this.activitySection.Click += this.ActivitySection_Click;
            }

            if (ViewModel.Wages.Count > 0)
            {
                this.salaryTypeSection.Click += this.SalaryTypeSection_Click;
            }

            this.cancelButton.Click += this.CancelButton_Click;
            this.saveButton.Click += this.SaveButton_Click;

            // These handlers copy the box text into the item on every change.
            this.commentsEditText.TextChanged += this.CommentsEditText_TextChanged;
            this.salaryTypeCommentEditText.TextChanged += this.SalaryTypeCommentEditText_TextChanged;

            // The erase handler is wired on every non-locked assignment. Whether the erase control
            // is offered depends on IsErasable, set in Initialize.
            this.subProjectSection.EraseClicked += OnSubProjectErase;

            var currentItem = ViewModel.CurrentItem;
            if (currentItem != null)
            {
                // This subscribes to the item current at this moment. If CurrentItem is replaced
                // before UnassignEvents runs, the old item keeps this handler.
                currentItem.EditStateChanged += ViewModel_CurrentItem_EditStateChanged;
            }
            // Like the editing handlers, these two view model events are not subscribed for a
            // locked item.
            ViewModel.ChartLoadingChanged += ViewModel_ChartLoadingChanged;
            ViewModel.CurrentItemUpdated += ViewModel_CurrentItemUpdated;
        }


        /// <summary>
        /// When the item is updated elsewhere, handlers are detached before Initialize runs so they
        /// are not attached twice, and are then attached again for the new state.
        /// </summary>
        void ViewModel_CurrentItemUpdated()
        {
            // Handlers are removed before Initialize so that its text writes do not raise
            // TextChanged into the item.
            UnassignEvents();
            Initialize();
            AssignEvents();

            // The user is told that the item was updated while the page was open.
            Toast.MakeText(global::Android.App.Application.Context, LocalizationManager.Translate("WorkhourWasUpdated"), ToastLength.Short).Show();
        }

        /// <summary>
        /// Every handler is removed without any condition. Removing a handler that was never added
        /// has no effect, so this also matches the conditional wiring in AssignEvents.
        /// </summary>
        protected override void UnassignEvents()
        {
            this.switchRegistrationTypeButton.Click -= this.RegistrationTypeSwitchButton_CheckedChanged;
            this.workhourChartView.RegistrationClick -= this.WorkhourChartView_RegistrationClick;

            this.periodSection.Click -= this.EditDateSection_Click;

            this.fromToSection.Click -= this.EditFromToDateSection_Click;

            this.totalHoursSection.Click -= this.EditDateSection_Click;

            this.hourPerDaySection.Click -= this.EditDateSection_Click;

            this.projectSection.RowClicked -= this.ProjectSection_Click;

            this.subProjectSection.RowClicked -= this.SubProjectSection_Click;
            this.subProjectSection.EraseClicked -= OnSubProjectErase;

            this.areaSection.Click -= this.AreaSection_Click;

            this.activityCategorySection.Click -= this.ActivityCategorySection_Click;

            this.activitySection.Click -= this.ActivitySection_Click;

            this.salaryTypeSection.Click -= this.SalaryTypeSection_Click;

            this.cancelButton.Click -= this.CancelButton_Click;
            this.saveButton.Click -= this.SaveButton_Click;

            this.commentsEditText.TextChanged -= this.CommentsEditText_TextChanged;
            this.salaryTypeCommentEditText.TextChanged -= this.SalaryTypeCommentEditText_TextChanged;

            // The handler is removed from the item that is current now, which is the same item
            // only if CurrentItem has not been replaced since AssignEvents.
            var currentItem = ViewModel.CurrentItem;
            if (currentItem != null)
            {
                currentItem.EditStateChanged -= ViewModel_CurrentItem_EditStateChanged;
            }
            ViewModel.ChartLoadingChanged -= ViewModel_ChartLoadingChanged;
            ViewModel.CurrentItemUpdated -= ViewModel_CurrentItemUpdated;
        }

        /// <summary>
        /// Resets the form to the current item in a clean state: cancel is off and save follows the
        /// new-versus-editing rule. The page then scrolls back to the top.
        /// </summary>
        public void Reload()
        {
            // Handlers are removed first so that Initialize setting the edit texts does not fire
            // TextChanged back into the item, and so handlers are not doubled when AssignEvents
            // runs again.
            UnassignEvents();
            cancelButton.Enabled = false;
            // Cancel starts disabled. Save is enabled only for a new item, matching the rule used
            // when the page is first created.
            saveButton.Enabled = !IsEditing;
            Initialize();
            // View is the root returned by OnCreateView. The scroll is posted so it runs after
            // Initialize's changes have been laid out.
            var scrollView = this.View as ScrollView;

            if (scrollView != null)
            {
                scrollView.Post(() =>
                       {
                           scrollView.SmoothScrollTo(0, 0);
                       });
            }
            AssignEvents();
        }

        #region Initialize

        /// <summary>
        /// Picks the header title for editing or new entry.
        /// </summary>
        protected void HeaderState(bool isEditing)
        {
            if (isEditing)
            {
                this.headerTextView.Text = LocalizationManager.Translate("AbsenceRegistrationEdit");
            }
            else
            {
                this.headerTextView.Text = LocalizationManager.Translate("AbsenceRegistrationNew");
            }
        }

        /// <summary>
        /// Clears the subproject in both the item and the row. The erase control is turned off
        /// because nothing is left to erase. The hint returns only when a subproject is mandatory.
        /// </summary>
        void OnSubProjectErase(object sender, EventArgs e)
        {
            var hint = LocalizationManager.Translate("Select");

            ViewModel.CurrentItem.SubProject = null;
            subProjectSection.Value = null;
            subProjectSection.ValueHint = RegistrationRules.Instance.MandatorySubProjectSelection ? hint : null;
            subProjectSection.IsErasable = false;
        }

        /// <summary>
        /// A locked item cannot be saved or cancelled from here, so both buttons are hidden. The
        /// save text follows the editing state.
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
        /// The switch has no separator, so only the button itself is shown or hidden.
        /// </summary>
        protected void SwitchRegistrationTypeState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.switchRegistrationTypeButton);
        }

        /// <summary>
        /// The chart is hidden for a series. While loading, only the spinner is shown, and
        /// ViewModel_ChartLoadingChanged calls this again when loading finishes.
        /// </summary>
        protected void InitializeChart()
        {
            if (ViewModel.CurrentItem.IsSeries)
            {
                workhourChartViewSection.Visibility = ViewStates.Gone;
                workhourChartViewOffset.Visibility = ViewStates.Gone;
                return;
            }

            // Non-series items always show the chart area, either with the spinner while loading
            // or with the segments.
            workhourChartViewSection.Visibility = ViewStates.Visible;
            workhourChartViewOffset.Visibility = ViewStates.Visible;

            if (ViewModel.IsLoadingChart)
            {
                workhourChartProgressBar.Visibility = ViewStates.Visible;
                return;
            }

            var workhourItem = ViewModel.CurrentItem;

            // The chart is given the item's date and times before any segments are added.
            this.workhourChartView.SetDate(workhourItem.Date, workhourItem.TimeFrom, workhourItem.TimeTo);

            // When ChartItems is null, no segments are added, but the spinner is still hidden and
            // the chart is told to update.
            var chartItems = ViewModel.ChartItems;

            if (chartItems != null)
            {
                for (int i = 0; i < chartItems.Count; i++)
                {
                    var item = chartItems[i];

                    // The item being edited is skipped in this loop and drawn last in its own
                    // highlight colour, so it sits on top of the other entries.
                    if (item.Id != workhourItem.Id)
                    {
                        string projectName = item.Project != null ? item.Project.Name : string.Empty;
                        // Other entries get a random colour on every call, so their colours can
                        // change each time the chart is rebuilt.
                        MidaToColor colorToUse = ColorHelper.GetRandomColor();
                        this.AddChartSegment(item.Date, item.TimeFrom, item.TimeTo, projectName, item.Id, colorToUse, false);
                    }
                }

                MidaToColor currentColor = ColorHelper.GetSpecificColor(SpecificColorType.WorkhourRegistrationSelfOnChart);
                string currentName = workhourItem.Project != null ? workhourItem.Project.Name : string.Empty;
                this.AddChartSegment(workhourItem.Date, workhourItem.TimeFrom, workhourItem.TimeTo, currentName, workhourItem.Id, currentColor, true);
            }

            workhourChartProgressBar.Visibility = ViewStates.Gone;
            // Called last, after every segment has been added.
            workhourChartView.UpdateRegistrations();
        }

        /// <summary>
        /// Turns a date and a time range into start and end DateTimes, then hands the segment to
        /// the chart view.
        /// </summary>
        protected void AddChartSegment(DateTime date, TimeSpan from, TimeSpan to, string projectName, int id, MidaToColor color, bool isCurrent)
        {
            // Only the hour and minute of the offset are used, so seconds in the start time are
            // dropped. The segment is anchored on the calendar day of the date.
            DateTime? startTime = new DateTime(date.Year, date.Month, date.Day, from.Hours, from.Minutes, 0);

            // If the end time is earlier than the start time, the entry runs past midnight. For
            // example, 22:00 to 02:00 gives -4h, and adding 24h makes it 4h, so the segment ends
            // at 02:00 the next day.
            TimeSpan timeSpan = to.Subtract(from);

            if (timeSpan.TotalMinutes < 0)
            {
                // Equal start and end times give a zero-length segment, not a 24h one, because
                // only a strictly negative span is wrapped.
                timeSpan = TimeSpan.FromHours(24) + timeSpan;
            }

            // The end time is the start plus the wrapped span. For example, date the 5th with
            // 22:00 to 02:00 starts on the 5th at 22:00 and ends on the 6th at 02:00.
            var endTime = startTime.Value.Add(timeSpan);

            // The MidaToColor channels are packed into an Android ARGB int. isCurrent is passed
            // through for the highlighted segment.
            this.workhourChartView.AddRegistration(id, projectName, startTime.Value, endTime, Color.Argb(color.A, color.R, color.G, color.B), isCurrent);
        }

        /// <summary>
        /// Each of these helpers shows or hides one section, and its separator where it has one,
        /// through ChangeState.
        /// </summary>
        protected void FromToState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.fromToSection, this.fromToSeparator);
        }

        protected void TotalHoursState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.totalHoursSection, this.totalHoursSeparator);
        }

        protected void HourPerDayState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.hourPerDaySection, this.hourPerDaySeparator);
        }

        protected void ProjectState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.projectSection);
        }

        protected void SubProjectState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.subProjectSection);
        }

        protected void AreaState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.areaSection, this.areaSeparator);
        }

        protected void ActivityState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.activitySection, this.activitySeparator);
        }

        protected void SalaryTypeState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.salaryTypeSection, this.salaryTypeSeparator);
        }

        protected void AdminCommentState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.adminCommentSection);
        }

        protected void ChangeLogState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.changeLogSection);
        }

        protected void SalaryTypeCommentState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.salaryTypeCommentSection, this.salaryTypeCommentSeparator);
        }

        protected void CommentState(bool isAvailable)
        {
            this.ChangeState(isAvailable, this.commentsSection, this.commentsSeparator);
        }

        /// <summary>
        /// Gone is used rather than Invisible, so hidden rows take no space in the table. A null
        /// separator is skipped.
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

        /// <summary>
        /// The current draft is cancelled before the page switches to hour registration. If a
        /// normal cancel fails, the user is asked whether to force it. The date is saved first so
        /// the new hour item starts on the same day.
        /// </summary>
        protected async void RegistrationTypeSwitchButton_CheckedChanged(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            PresavedDate = ViewModel.CurrentItem.Date;
            BaseResult result = await ViewModel.CancelCurrentItemAsync(true, false);

            // On failure, progress is ended before the alert, and only the Yes answer has a
            // callback.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();

                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"), async () =>
                {
                    ProgressManager.Message(LocalizationManager.Translate("Loading"));

                    // The forced result is not checked. The switch goes ahead whatever it returns.
                    result = await ViewModel.CancelCurrentItemAsync(true, true);

                    // SwitchRegistrationType decides whether the switch happens. When it returns
                    // false, no hour item is created and the page stays.
                    if (ViewModel.SwitchRegistrationType(HoursRegistrationType.Hours))
                    {
                        await this.SwitchToHours();
                    }
                });

                return;
            }

            if (ViewModel.SwitchRegistrationType(HoursRegistrationType.Hours))
            {
                await this.SwitchToHours();
            }
        }

        /// <summary>
        /// Wraps the navigation manager's cancel of the current page in a progress message, and
        /// returns whether the page may be left.
        /// </summary>
        async Task<bool> TrySwitch()
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            var isSwitch = await NavigationManager.TryCancelCurrentPage();
            ProgressManager.End();
            return isSwitch;
        }

        /// <summary>
        /// Creates the hour item on the saved date. Progress is ended here for every caller, before
        /// the result is checked.
        /// </summary>
        async Task SwitchToHours()
        {
            WorkhourItemResult result = await ViewModel.CreateWorkoutItemAsync(HoursRegistrationType.Hours, PresavedDate);

            ProgressManager.End();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));

                return;
            }

            // Resets the hour page's saved scroll offset so it opens at the top.
            HourRegistrationPage.ScrollPosition = 0;

            // The navigation item for a new hour entry is looked up by its id and passed to the
            // switch.
            var navPageItem = MainPage.Instance.NavigationItems.Find(item => item.Id == HourRegistrationPage.PageNavigationId);
            NavigationManager.SwitchAndSaveStartPage(typeof(HourRegistrationPage), navigationItem: navPageItem);
        }

        /// <summary>
        /// Opens the hour editor for the item that is now current in the view model. That page's
        /// saved scroll offset is reset first.
        /// </summary>
        async void SwitchToHoursEdit()
        {
            HourRegistrationPage.ScrollPosition = 0;

            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            var navPageItem = MainPage.Instance.NavigationItems.Find(item => item.Id == HourRegistrationPage.EditPageNavigationId);
            NavigationManager.SwitchAndSaveStartPage(typeof(HourRegistrationPage), navigationItem: navPageItem);

            ProgressManager.End();
        }

        /// <summary>
        /// Opens this page again in edit mode. The shared static offset is reset, so the new
        /// instance does not restore the old scroll position.
        /// </summary>
        async void SwitchToAbsenceEdit()
        {
            ScrollPosition = 0;

            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            var navPageItem = MainPage.Instance.NavigationItems.Find(item => item.Id == EditPageNavigationId);
            NavigationManager.SwitchAndSaveStartPage(typeof(AbsenceRegistrationPage), navigationItem: navPageItem);

            ProgressManager.End();
        }

        /// <summary>
        /// Looks up the clicked segment's id among the chart items. For each match, it shows a
        /// popup with the project, time range and total, anchored to MainPage.MenuView.
        /// </summary>
        protected void WorkhourChartView_RegistrationClick(object sender, RegistrationClickEventArgs e)
        {
            var chartItems = ViewModel.ChartItems;

            if (chartItems != null)
            {
                for (int i = 0; i < chartItems.Count; i++)
                {
                    var registration = chartItems[i];

                    // Empty chart slots and items without a matching id are ignored. Ids are
                    // expected to be unique, but every match would open its own popup.
                    if (registration != null &&
                       !registration.IsEmpty &&
                       registration.Id == e.Id)
                    {
                        // The popup's edit callback captures this registration and runs only when
                        // the user chooses to edit from the popup.
                        var editRegistrationPopup = new ChartTimePopup(this.Activity)
                        {
                            EditRegistrationCallback = async () =>
                            {
                                // Leaving this page requires cancelling the current edit first. If
                                // that is declined, nothing changes.
                                if (!await this.TrySwitch())
                                {
                                    return;
                                }

                                // Choosing the entry that is already open only refreshes the form.
                                // Any other entry is loaded and opens on the absence or hour
                                // editor, depending on its type.
                                if (registration.Id != ViewModel.CurrentItem.Id)
                                {
                                    ProgressManager.Message(LocalizationManager.Translate("Loading"));
                                    var result = await ViewModel.SetCurrentItemAsync(registration);

                                    if (result.StatusCode != System.Net.HttpStatusCode.OK)
                                    {
                                        ProgressManager.End();

                                        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));

                                        return;
                                    }

                                    if (registration.IsAbsence)
                                    {
                                        // The page for the chosen entry is picked by its IsAbsence
                                        // flag, not by the type of the page that is open now.
                                        SwitchToAbsenceEdit();
                                    }
                                    else
                                    {
                                        SwitchToHoursEdit();
                                    }
                                }
                                else
                                {
                                    this.Initialize();
                                }
                            },
                            ProjectTitle = registration.Project != null ? registration.Project.Name : LocalizationManager.Translate("None"),
                            WorkhoursTitle = string.Format("{0} {1} - {2}", LocalizationManager.Translate("Workhours"), registration.TimeFrom.DisplayTimeFormat(), registration.TimeTo.DisplayTimeFormat()),
                            TimeTitle = string.Format("{0} {1}", LocalizationManager.Translate("Time"), registration.TimeTotal.DisplayTimeRegistrationFormat())
                        };

                        editRegistrationPopup.ShowAsDropDown(MainPage.MenuView, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// The from/to row opens the calendar with the time part focused.
        /// </summary>
        void EditFromToDateSection_Click(object sender, EventArgs e)
        {
            this.ShowCalendar(true);
        }

        /// <summary>
        /// Shared by the period, total-hours and hours-per-day rows, which open the calendar on
        /// dates.
        /// </summary>
        protected void EditDateSection_Click(object sender, EventArgs e)
        {
            this.ShowCalendar();
        }

        /// <summary>
        /// Builds the calendar callbacks and opens the period calendar. The arguments depend on
        /// whether an existing item, a new single-day item or a new series is being set.
        /// </summary>
        protected void ShowCalendar(bool focusOnTime = false)
        {
            // The period and time callbacks write into this captured item. The day-change callback
            // writes to whatever CurrentItem is when it runs.
            var source = ViewModel.CurrentItem;

            // Called when the calendar's day changes, to get the default absence times for the new
            // day.
            ResultDayChangeCallback resultDayChangeCallback = (DateTime start, ref TimeSpan from, ref TimeSpan to, ref TimeSpan breakLenght) =>
            {
                ViewModel.GetFromToTimeForAbsence(start, ref from, ref to, ref breakLenght);
                // The item's date follows the calendar's day as soon as it changes, even if no
                // period is confirmed afterwards.
                ViewModel.CurrentItem.Date = start;
            };

            // Writes the picked time straight into the item and returns its break length. The
            // break itself is not recalculated here.
            RegistrationTimeAutoBreakCallback RegistrationTimeAutoBreakCallback = (TimeSpan time, RegistrationTimePageFocus type) =>
            {
                switch (type)
                {
                    case RegistrationTimePageFocus.From:
                        source.TimeFrom = time;
                        break;

                    case RegistrationTimePageFocus.To:
                        source.TimeTo = time;
                        break;
                }

                return source.BreakLength;
            };

            // An existing item can only be edited as a single day. Choosing a range turns it into
            // a series only for new items.
            if (this.IsEditing)
            {
                // For an existing item, the end date, the one-day flag and the weekend flag from
                // the calendar are ignored, and the item is forced back to a single day.
                ResultPeriodWithTimeCallback resultPeriodWithTimeCallback = (DateTime start, DateTime end, TimeSpan fromTimespan, TimeSpan toTimespan, bool isOneDay, bool includeWeekends, TimeSpan? breakAmount) =>
                {
                    source.IsSeries = false;
                    this.fromToTimeWasChanged = true;
                    source.Date = start;
                    source.TimeFrom = fromTimespan;
                    source.TimeTo = toTimespan;
                    if (breakAmount.HasValue)
                    {
                        source.BreakLength = breakAmount.Value;
                    }
                };

                // Start and end are both the item's date, so the calendar opens on a single day.
                NavigationManager.ForwardToUniversalPeriodCalendarPage(source.Date, source.Date,
                 source.TimeFrom,
                  source.TimeTo, false, source.IncludeWeekend, resultPeriodWithTimeCallback, resultDayChangeCallback, true, focusOnTime, ViewModel.CurrentItem.UseBreak, ViewModel.CurrentItem.BreakLength, RegistrationTimeAutoBreakCallback);
            }
            else
            {
                ResultPeriodWithTimeCallback resultPeriodWithTimeCallback = (DateTime start, DateTime end, TimeSpan fromTimespan, TimeSpan toTimespan, bool isOneDay, bool includeWeekends, TimeSpan? breakAmount) =>
                {
                    if (isOneDay)
                    {
                        source.IsSeries = false;
                        this.fromToTimeWasChanged = true;
                        source.Date = start;
                        source.TimeFrom = fromTimespan;
                        source.TimeTo = toTimespan;
                        if (breakAmount.HasValue)
                        {
                            source.BreakLength = breakAmount.Value;
                        }

                        return;
                    }

                    // For a series, TimeFrom and TimeTo are left as they were, and
                    // fromToTimeWasChanged is not set.
                    source.IsSeries = true;
                    source.Date = start;
                    source.SeriesEndDate = end;
                    source.IncludeWeekend = includeWeekends;
                    // For a series, the calendar returns the daily hours in the "from" slot.
                    source.DailyWorkingHours = fromTimespan;
                };

                // A new single-day item opens on its own date, with its times and break settings.
                if (!source.IsSeries)
                {
                    NavigationManager.ForwardToUniversalPeriodCalendarPage(source.Date, source.Date,
                    source.TimeFrom,
                     source.TimeTo, true, source.IncludeWeekend, resultPeriodWithTimeCallback, resultDayChangeCallback, this.fromToTimeWasChanged, focusOnTime, ViewModel.CurrentItem.UseBreak, ViewModel.CurrentItem.BreakLength, RegistrationTimeAutoBreakCallback);
                }
                else
                {
                    // The calendar is reopened with the series range and daily hours. Time focus
                    // and break handling are turned off for a series.
                    NavigationManager.ForwardToUniversalPeriodCalendarPage(source.Date, source.SeriesEndDate.Value, source.DailyWorkingHours ?? TimeSpan.Zero,
                     source.TimeTo, true, source.IncludeWeekend, resultPeriodWithTimeCallback, resultDayChangeCallback, this.fromToTimeWasChanged, false, false, null, null);
                }
            }
        }

        /// <summary>
        /// An id of -1 tells the select page that nothing is chosen. The context and notification
        /// type are set inside UniversalSelectPage.
        /// </summary>
        protected void ProjectSection_Click(object sender, EventArgs e)
        {
            UniversalSelectPage(ViewModel.CurrentItem.Project != null ? ViewModel.CurrentItem.Project.Id : -1,
                Shared.Models.WorkHours.CollectionContext.Projects,
                Shared.Models.PushNotifications.NotificationType.Project);
        }

        protected void SubProjectSection_Click(object sender, EventArgs e)
        {
            // The list shown is the current subproject collection, picked by the SubProjects
            // context.
            UniversalSelectPage(ViewModel.CurrentItem.SubProject != null ? ViewModel.CurrentItem.SubProject.Id : -1,
                CollectionContext.SubProjects,
                Shared.Models.PushNotifications.NotificationType.SubProject);
        }

        protected void AreaSection_Click(object sender, EventArgs e)
        {
            // The context is set here because UniversalSelectPage only changes the context for
            // values other than None.
            ViewModel.CollectionContext = Shared.Models.WorkHours.CollectionContext.Areas;
            UniversalSelectPage(ViewModel.CurrentItem.Area != null ? ViewModel.CurrentItem.Area.Id : -1,
                CollectionContext.None);
        }

        private void ActivityCategorySection_Click(object sender, EventArgs e)
        {
            // Categories use the same flow, with their own context and notification type.
            UniversalSelectPage(ViewModel.CurrentItem.WorkDescriptionCategory != null ? ViewModel.CurrentItem.WorkDescriptionCategory.Id : -1,
              Shared.Models.WorkHours.CollectionContext.WorkDescriptionCategories,
              Shared.Models.PushNotifications.NotificationType.WorkDescriptionCategory);
        }

        protected void ActivitySection_Click(object sender, EventArgs e)
        {
            UniversalSelectPage(ViewModel.CurrentItem.WorkDescription != null ? ViewModel.CurrentItem.WorkDescription.Id : -1,
                Shared.Models.WorkHours.CollectionContext.WorkDescriptions,
                Shared.Models.PushNotifications.NotificationType.WorkDescription);
        }

        /// <summary>
        /// The same flow as UniversalSelectPage, plus a back callback that returns to the editor
        /// matching the item's type.
        /// </summary>
        protected void SalaryTypeSection_Click(object sender, EventArgs e)
        {
            this.ViewModel.CollectionContext = CollectionContext.Wages;
            this.ViewModel.CurrentNotificationType = Shared.Models.PushNotifications.NotificationType.Wage;

            // The chosen list position is written to the view model. What it selects depends on
            // the CollectionContext set just above.
            var selectCallback = (Action<int>)((int position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            });

            // Going back from the wage list must land on the editor for the item's registration
            // type. The back-stack entry is replaced if it points to the other page.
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

                // Backward is called after any replacement, so it lands on the page that matches
                // the item's type.
                NavigationManager.Backward();
            };

            // The term is set first, then ContextAwareCollection is read, so the list returned is
            // the one for that term.
            var searchCallback = (SearchTermCallback)((string searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            });

            // On a failed refresh, an alert is shown and the collection is still returned as it
            // stands.
            var refreshCallback = (RefreshCallback)(async () =>
            {
                var result = await ViewModel.RefreshContextAwareCollectionAsync();

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }

                return ViewModel.ContextAwareCollection;
            });

            // The adapter starts from the collection as it is when the page opens. Later searches
            // and refreshes return new collections through the callbacks.
            var adapter = new UniversalSelectAdapter(this.Activity,
                ViewModel.ContextAwareCollection, Resource.Layout.component_selectItem);

            adapter.SelectedId = ViewModel.CurrentItem.Wage != null ? ViewModel.CurrentItem.Wage.Id : -1;

            NavigationManager.ForwardToUniversalSelectPage(selectCallback, adapter, searchCallback, refreshCallback, backCallback, ViewModel);
        }

        /// <summary>
        /// The id is marked as selected in the list, and -1 means nothing is selected. With None,
        /// the view model's existing context and notification type are kept.
        /// </summary>
        protected void UniversalSelectPage(int id, Shared.Models.WorkHours.CollectionContext collectionContext = Shared.Models.WorkHours.CollectionContext.None,
                                            Shared.Models.PushNotifications.NotificationType notificationType = Shared.Models.PushNotifications.NotificationType.None)
        {
            if (collectionContext != Shared.Models.WorkHours.CollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
                ViewModel.CurrentNotificationType = notificationType;
            }

            // The selection, search and refresh callbacks all go through the view model's
            // context-aware members, so one method serves every list.
            var selectCallback = (Action<int>)((int position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            });

            var searchCallback = (SearchTermCallback)((string searchTerm) =>
             {
                 ViewModel.ContextAwareSearchTerm = searchTerm;
                 return ViewModel.ContextAwareCollection;
             });

            var refreshCallback = (RefreshCallback)(async () =>
               {
                   var result = await ViewModel.RefreshContextAwareCollectionAsync();

                   if (result.StatusCode != System.Net.HttpStatusCode.OK)
                   {
                       AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                   }

                   return ViewModel.ContextAwareCollection;
               });

            var adapter = new UniversalSelectAdapter(this.Activity,
                ViewModel.ContextAwareCollection, Resource.Layout.component_selectItem);

            adapter.SelectedId = id;

            // No back callback is passed, so the select page goes back in its own way.
            NavigationManager.ForwardToUniversalSelectPage(selectCallback, adapter, searchCallback, refreshCallback, null, ViewModel);
        }

        protected void CommentsEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // The whole text is copied into the item on each change.
            ViewModel.CurrentItem.Comment = this.commentsEditText.Text;
        }

        protected void SalaryTypeCommentEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // The wage comment is copied into the item on each change, like the main comment.
            ViewModel.CurrentItem.WageComment = this.salaryTypeCommentEditText.Text;
        }

        protected async void CancelButton_Click(object sender, EventArgs e)
        {
            // Save is set back to the new-versus-editing rule before the cancel request. After a
            // successful cancel, an hour item being edited goes to its own editor, and anything
            // else reloads this form.
            saveButton.Enabled = !IsEditing;

            // TryCancel comes from the base page. When it fails, nothing after this runs and save
            // keeps the state set above.
            if (await this.TryCancel(true))
            {
                if (IsEditing && !ViewModel.CurrentItem.IsAbsence)
                {
                    this.SwitchToHoursEdit();
                }
                else
                {
                    // The flag is cleared so the calendar on the reloaded form is opened with
                    // false again.
                    this.fromToTimeWasChanged = false;
                    this.Reload();
                    ProgressManager.End();
                }
            }
        }

        /// <summary>
        /// Saves the current item and handles four outcomes: status 300 asks for confirmation,
        /// status 406 points the user at the invalid field, any other non-OK shows an alert, and OK
        /// shows a delayed success toaster.
        /// </summary>
        async Task<WorkhourItemSaveResult> SaveChangesAsync(bool force = false)
        {
            // The enabled state from before the save is kept so that the "No" answer in the
            // confirmation popup can restore it.
            bool prevButtonState = saveButton.Enabled;
            // A new item (Id 0, or not editing) keeps the save button enabled during the request.
            // An existing item has it disabled until a result comes back.
            saveButton.Enabled = ViewModel.CurrentItem.Id == 0 || !IsEditing;

            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            // force is true only on the repeat call made from the confirmation popup.
            var result = await ViewModel.SaveWorkhourItemAsync(force);
            
            ProgressManager.End();

            // The server asks for confirmation before removing an external signature. "Yes"
            // repeats the save with force set, which recurses into this method. The result
            // returned here is the unconfirmed one.
            if (result.StatusCode == System.Net.HttpStatusCode.MultipleChoices)
            {
                TwoButtonsPopup popup = new TwoButtonsPopup(this.Activity,
                    LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"),
                    async () =>
                    {
                        await this.SaveChangesAsync(true);
                    }, () =>
                    {
                        saveButton.Enabled = prevButtonState;
                    });
                popup.SetTitleTextWithHtml(LocalizationManager.Translate("ExternalSignatureRemovalNoticeOnChange"));
                popup.Show(false);

                return result;
            }
            else if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // On any failure the button is enabled again, whatever its earlier state was, so
                // the user can retry.
                saveButton.Enabled = true;

                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    // The scroll and alarm run inside the action passed to the toaster, not right
                    // away.
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                    {
                        var scrollView = this.View as ScrollView;

                        // The table's top is read when the action runs, so it matches the current
                        // layout.
                        var tableYPosition = fieldsTableLayout.Top;

                        if (scrollView != null)
                        {
                            View viewForScroll = null;

                            // Error codes not listed here leave viewForScroll null, so only the
                            // toaster is shown and no row is scrolled to or highlighted.
                            switch (result.InvalidMemberType)
                            {
                                case ValidationErrorCode.Date:
                                case ValidationErrorCode.TimeOverlapOnSingleDay:
                                case ValidationErrorCode.DoubleAbsence:
                                case ValidationErrorCode.DateForwardBackward:
                                    viewForScroll = periodSection;
                                    break;

                                case ValidationErrorCode.TimeFrom:
                                case ValidationErrorCode.TimeTo:
                                case ValidationErrorCode.TimeToNotSet:
                                    viewForScroll = fromToSection;
                                    break;

                                case ValidationErrorCode.TotalHours:
                                    viewForScroll = totalHoursSection;
                                    break;

                                case ValidationErrorCode.HoursPerDay:
                                    viewForScroll = hourPerDaySection;
                                    break;

                                case ValidationErrorCode.Project:
                                    viewForScroll = projectSection;
                                    break;

                                case ValidationErrorCode.Subproject:
                                    viewForScroll = subProjectSection;
                                    break;

                                case ValidationErrorCode.ActivityCategory:
                                    viewForScroll = activityCategorySection;
                                    break;

                                case ValidationErrorCode.WorkDescription:
                                    viewForScroll = activitySection;
                                    break;

                                case ValidationErrorCode.SalaryType:
                                    viewForScroll = salaryTypeSection;
                                    break;

                                case ValidationErrorCode.SalaryTypeComment:
                                    viewForScroll = salaryTypeCommentSection;
                                    break;

                                case ValidationErrorCode.Comment:
                                    viewForScroll = commentsSection;
                                    break;
                            }

                            // For example, a table top of 400px, a row top of 120px and 1dp equal
                            // to 2px give a scroll target of 518px.
                            if (viewForScroll != null)
                            {
                                // The scroll target is the row's offset inside the field table
                                // plus the table's own top, minus 1dp so the row's top edge stays
                                // visible. The cast below assumes that every view chosen by the
                                // switch implements IValidationField.
                                scrollView.SmoothScrollTo(0, tableYPosition + viewForScroll.Top - ValueConverterManager.DpToPx(1));

                                ((IValidationField)viewForScroll).Alarm(true);
                            }
                        }
                    });

                    return result;
                }

                // Any other failure is shown as a plain alert with the server's title and message.
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));

                return result;
            }

            ProgressManager.End();

            // The success toaster is posted after a short delay, and only if the view still
            // exists. After an edit, the page navigates back. After a new entry, the form is
            // reloaded for the next one.
            View?.PostDelayed(() =>
            {
                // IsEditing is evaluated when the delayed action runs, 200ms after the save
                // returned, not at the moment of the save.
                if (IsEditing)
                {
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("AbsenceUpdated"), () =>
                    {
                        NavigationManager.Backward();
                    });
                }
                else
                {
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("AbsenceSaved"), () =>
                    {
                        this.Reload();
                    });
                }
            }, 200);

            return result;
        }

        /// <summary>
        /// The result is discarded here. Every outcome, including errors, is handled inside
        /// SaveChangesAsync.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            await SaveChangesAsync();
        }
    }
}
