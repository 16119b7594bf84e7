/*
 * Shows and edits the current safe job analysis held by the shared SJAViewModel singleton,
 * rendering its project, texts, reasons, participants, subtasks and action buttons from the item's
 * phase, lock state and the user's rights. Initialize reads the item into every section and runs
 * on each resume and after each save, remote push, erase, clear, template or edit switch. Text
 * edits write straight back into the item, while project, reason, participant and subtask choices
 * go to other pages through the view model's CollectionContext and are picked up on the next
 * resume. Where the page is rebuilt while it is live, event handlers are detached first and
 * attached again afterwards.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using MidaTo.Android.Adapters.SafeJobAnalysis;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.SafeJobAnalysis;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.SafeJobAnalysis
{
    /// <summary>
    /// Page fragment for one SJA; it listens to its own root view's attach and detach to keep the
    /// scroll offset across navigation.
    /// </summary>
    public class SJAEditPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        private MidaToFieldSelectView ProjectSection;

        private MidaToFieldSelectView SubprojectSection;

        private MidaToFieldSelectView reasonsEmptySection;

        private MidaToFieldMultiLineEditView titleSection;

        private MidaToFieldMultiLineEditView descriptionSection;

        private MidaToFieldMultiLineEditView responsibleCompanySection;

        private MidaToFieldMultiLineEditView otherReasonDescriptionSection;

        private MidaToMultiItemView reasonsSection;

        private MidaToMultiItemView participantsSection;

        private MidaToMultiItemView subtasksSection;

        private MidaToButton signButton;

        private MidaToButton saveButton;

        private MidaToButton useAsTemplateButton;

        private MidaToButton clearButton;

        private MidaToButton reviewButton;

        private MidaToButton optionsButton;

        private MidaToFieldSelectViewWithButton subtasksWithBtnSection;

        private FrameLayout firstButtonsSection;

        /// <summary>
        /// Hosts signButton; hidden for unsaved items and outside the Started phase.
        /// </summary>
        private FrameLayout SignPanelSection;

        private LinearLayout secondButtonsSection;

        /// <summary>
        /// Holds the reasons list and is shown instead of reasonsEmptySection only when the item
        /// has at least one reason.
        /// </summary>
        private LinearLayout reasonsFullSectionHost;

        /// <summary>
        /// One confirmation popup per created view, reused by both the save-signed and the
        /// edit-completed warnings with different title and message.
        /// </summary>
        private SJAEditPopup editPopup;

        private SJAMultiItemViewUniversalAdapter reasonsAdapter;

        private SJAMultiItemViewUniversalAdapter participantsAdapter;

        private SJAMultiItemViewUniversalAdapter subtasksAdapter;

        /// <summary>
        /// Set by InitButtonsSection for completed items and checked before adding participants or
        /// switching to edit from the options popup.
        /// </summary>
        private bool editingLocked;

        /// <summary>
        /// Popup button keys: passed to VerticalButtonsPopup as its entries and matched again in
        /// ButtonClick to pick the action.
        /// </summary>
        private const string ADD_PARTICIPANT_KEY = "AddParticipant";

        private const string EDIT_SJA_KEY = "Edit";

        private const string USE_SJA_AS_TEMPLATE_KEY = "UseSJAAsTemplate";

        /// <summary>
        /// Every read goes through the singleton, so this page and the selection pages it opens
        /// share the same CurrentItem and collection state.
        /// </summary>
        private SJAViewModel viewmodel => SJAViewModel.Instance;

        private SJAnalysis CurrentItem => viewmodel.CurrentItem;

        /// <summary>
        /// True only while the item is in the Edit lock state and not in sign-only mode; most
        /// fields take their Enabled flag from this.
        /// </summary>
        private bool EditingEnabled => CurrentItem.LockState == SJALockState.Edit && !CurrentItem.SignOnlyMode;

        /// <summary>
        /// Static, so the offset outlives this fragment instance and is shared by every
        /// SJAEditPage; saved on detach and restored on attach.
        /// </summary>
        public static int ScrollPosition { get; set; }

        /// <summary>
        /// Only looks up views and builds the popup; filling them with item data waits for
        /// OnResume.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_sja_edit, null);
            // Without this registration the scroll offset would not be saved on detach or restored
            // on attach.
            view.AddOnAttachStateChangeListener(this);
            ProjectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ProjectSection);
            SubprojectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.SubprojectSection);
            reasonsEmptySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.reasonsEmptySection);
            reasonsFullSectionHost = view.FindViewById<LinearLayout>(Resource.Id.reasonsFullSectionHost);
            titleSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.titleSection);
            descriptionSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.descriptionSection);
            // The description field is the only one switched out of single-line mode here.
            descriptionSection.SingleLine = false;
            otherReasonDescriptionSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.otherReasonDescriptionSection);
            responsibleCompanySection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.responsibleCompanySection);
            reasonsSection = view.FindViewById<MidaToMultiItemView>(Resource.Id.reasonsSection);
            participantsSection = view.FindViewById<MidaToMultiItemView>(Resource.Id.participantsSection);
            subtasksSection = view.FindViewById<MidaToMultiItemView>(Resource.Id.subtasksSection);
            subtasksWithBtnSection = view.FindViewById<MidaToFieldSelectViewWithButton>(Resource.Id.subtasksWithBtnSection);
            signButton = view.FindViewById<MidaToButton>(Resource.Id.signButton);
            firstButtonsSection = view.FindViewById<FrameLayout>(Resource.Id.firstButtonsSection);
            secondButtonsSection = view.FindViewById<LinearLayout>(Resource.Id.secondButtonsSection);
            SignPanelSection = view.FindViewById<FrameLayout>(Resource.Id.signPanelSection);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);
            useAsTemplateButton = view.FindViewById<MidaToButton>(Resource.Id.useAsTemplateButton);
            clearButton = view.FindViewById<MidaToButton>(Resource.Id.clearButton);
            reviewButton = view.FindViewById<MidaToButton>(Resource.Id.reviewButton);
            optionsButton = view.FindViewById<MidaToButton>(Resource.Id.optionsButton);
            editPopup = new SJAEditPopup(base.Activity);
            return view;
        }

        /// <summary>
        /// Runs Initialize on every resume, so values chosen on the project, reason, participant or
        /// subtask pages show up when the user returns.
        /// </summary>
        public override void OnResume()
        {
            Initialize();
            base.OnResume();
        }

        /// <summary>
        /// Rebuilds every section from CurrentItem; callers that run while events are attached
        /// detach them first so field writes here do not echo back through the ValueChanged
        /// handlers.
        /// </summary>
        private void Initialize()
        {
            InitProject();
            InitSubProject();
            titleSection.Value = CurrentItem.Title;
            titleSection.Enabled = EditingEnabled;
            // Clear buttons appear only on fields that can be edited.
            titleSection.IsErasable = titleSection.Enabled;
            titleSection.ValueHint = LocalizationManager.Translate("Enter");
            descriptionSection.Value = CurrentItem.Description;
            descriptionSection.Enabled = EditingEnabled;
            descriptionSection.IsErasable = descriptionSection.Enabled;
            descriptionSection.ValueHint = LocalizationManager.Translate("Enter");
            responsibleCompanySection.Value = CurrentItem.ResponsibleForActivity;
            responsibleCompanySection.Enabled = EditingEnabled;
            responsibleCompanySection.IsErasable = responsibleCompanySection.Enabled;
            // The participants, reasons, subtasks, buttons and sign panel sections each read lock
            // state, phase and user rights on their own.
            InitParticipantsSection();
            InitReasonsSection();
            InitSubtasksSection();
            InitButtonsSection();
            InitSignPanelSection();
            // Gives the base page two cancel actions, one plain and one forced, both delegating to
            // the view model.
            TryCancelModelCallback = async () => await viewmodel.CancelCurrentItemAsync();
            ForceCancelModelCallback = async () => await viewmodel.CancelCurrentItemAsync(force: true);
        }

        /// <summary>
        /// Participant editing depends on user rights, not on EditingEnabled: unrestricted users
        /// always may, guests never, and other restricted users only when user SJAs are allowed and
        /// the item is their own.
        /// </summary>
        private void InitParticipantsSection()
        {
            participantsAdapter = new SJAMultiItemViewUniversalAdapter(base.Activity, CurrentItem.Participants);
            bool canEditParticipants;
            if (viewmodel.RestrictedUser)
            {
                if (viewmodel.IsGuest)
                {
                    canEditParticipants = false;
                }
                else
                {
                    bool allowUserSja = viewmodel.AllowUserSja;
                    canEditParticipants = allowUserSja && CurrentItem.IsMine;
                }
            }
            else
            {
                canEditParticipants = true;
            }
            // One flag drives the item rows, the add button and the section itself so they never
            // disagree.
            bool participantsEnabled = canEditParticipants;
            participantsAdapter.ItemsEnabled = participantsEnabled;
            participantsSection.ShowAddBtn = participantsEnabled;
            participantsSection.Adapter = participantsAdapter;
            participantsSection.ContentLeftPadding = 7;
            participantsSection.ContentRightPadding = 7;
            participantsSection.Enabled = participantsEnabled;
        }

        /// <summary>
        /// Chooses between the full reasons list and the empty select field by reason count: with 0
        /// reasons only the empty field with a Select hint shows, with 1 or more only the list.
        /// </summary>
        private void InitReasonsSection()
        {
            if (CurrentItem.Reasons.Count > 0)
            {
                reasonsAdapter = new SJAMultiItemViewUniversalAdapter(base.Activity, CurrentItem.Reasons);
                reasonsAdapter.ItemsEnabled = EditingEnabled;
                reasonsSection.Adapter = reasonsAdapter;
                reasonsSection.Enabled = EditingEnabled;
                reasonsSection.ContentLeftPadding = 7;
                reasonsSection.ContentRightPadding = 7;
                reasonsFullSectionHost.Visibility = ViewStates.Visible;
                reasonsEmptySection.Visibility = ViewStates.Gone;
            }
            else
            {
                reasonsFullSectionHost.Visibility = ViewStates.Gone;
                reasonsEmptySection.Visibility = ViewStates.Visible;
                reasonsEmptySection.ValueHint = LocalizationManager.Translate("Select");
            }
            // The other-reason text is set up regardless of reason count; its visibility comes
            // from the item's own OtherReasonDescriptionVisible flag.
            otherReasonDescriptionSection.Enabled = EditingEnabled;
            otherReasonDescriptionSection.IsErasable = otherReasonDescriptionSection.Enabled;
            otherReasonDescriptionSection.Visibility = (CurrentItem.OtherReasonDescriptionVisible ? ViewStates.Visible : ViewStates.Gone);
            otherReasonDescriptionSection.Value = CurrentItem.OtherReasonDescription;
            otherReasonDescriptionSection.ValueHint = LocalizationManager.Translate("Enter");
        }

        /// <summary>
        /// Shows the sign panel only for saved items in the Started phase; Id 0 means the item has
        /// not been saved yet.
        /// </summary>
        private void InitSignPanelSection()
        {
            if (CurrentItem.Phase == SJAPhase.Started)
            {
                if (CurrentItem.Id == 0)
                {
                    SignPanelSection.Visibility = ViewStates.Gone;
                    return;
                }
                SignPanelSection.Visibility = ViewStates.Visible;
                // Below Signed the button leads to review and signing, enabled only when signing
                // is allowed and the Equals() check on the item passes; from Signed upward it
                // always offers SetToCompleted.
                if (CurrentItem.LockState < SJALockState.Signed)
                {
                    signButton.Text = LocalizationManager.Translate("ReviewSign");
                    signButton.Enabled = CurrentItem.AllowSigning && CurrentItem.Equals();
                }
                else
                {
                    signButton.Text = LocalizationManager.Translate("SetToCompleted");
                    signButton.Enabled = true;
                }
            }
            else
            {
                SignPanelSection.Visibility = ViewStates.Gone;
            }
        }

        private void InitProject()
        {
            // A missing project shows as an empty string rather than null.
            ProjectSection.Value = ((CurrentItem.Project == null) ? string.Empty : CurrentItem.Project.Name);
            ProjectSection.Enabled = EditingEnabled;
        }

        /// <summary>
        /// Leaves the subproject row alone when the registration rules disable subprojects,
        /// including its Value and IsErasable.
        /// </summary>
        private void InitSubProject()
        {
            if (!RegistrationRules.Instance.SubProject)
            {
                SubprojectSection.Visibility = ViewStates.Gone;
                return;
            }
            if (CurrentItem.Project == null)
            {
                // Without a project the row stays as it is in visibility but is disabled with a
                // hint to pick a project first.
                SubprojectSection.ValueHint = LocalizationManager.Translate("SelectProjectFirst");
                SubprojectSection.Enabled = false;
            }
            else
            {
                // Only projects of type 0 show the subproject row; any other type hides it but the
                // Enabled and Value lines below still run.
                if (CurrentItem.Project.ProjectType != 0)
                {
                    SubprojectSection.Visibility = ViewStates.Gone;
                }
                else
                {
                    SubprojectSection.Visibility = ViewStates.Visible;
                    // Hint order: no subprojects available wins over the mandatory Select hint;
                    // otherwise the hint is blank.
                    if (viewmodel.CurrentSubprojects.Count == 0)
                    {
                        SubprojectSection.ValueHint = LocalizationManager.Translate("NoSubprojectsAvailable");
                    }
                    else if (RegistrationRules.Instance.MandatorySubProjectSelection)
                    {
                        SubprojectSection.ValueHint = LocalizationManager.Translate("Select");
                    }
                    else
                    {
                        SubprojectSection.ValueHint = string.Empty;
                    }
                }
                // Disabled when the list is empty even in edit mode, so an empty selection page
                // cannot be opened.
                SubprojectSection.Enabled = EditingEnabled && viewmodel.CurrentSubprojects.Count > 0;
            }
            SubprojectSection.Value = ((CurrentItem.SubProject == null) ? string.Empty : CurrentItem.SubProject.Name);
            // Erasing is offered only when the subproject is optional and the row is enabled; e.g.
            // mandatory selection gives false even in edit mode.
            SubprojectSection.IsErasable = !RegistrationRules.Instance.MandatorySubProjectSelection && SubprojectSection.Enabled;
        }

        private void InitSubtasksSection()
        {
            subtasksSection.Enabled = EditingEnabled;
            // A null subtask list counts as empty through the null-conditional, so the add-button
            // variant is shown.
            if (CurrentItem.Subtasks?.Count > 0)
            {
                subtasksAdapter = new SJAMultiItemViewUniversalAdapter(base.Activity, CurrentItem.Subtasks);
                subtasksAdapter.ItemsEnabled = EditingEnabled;
                subtasksSection.Adapter = subtasksAdapter;
                subtasksWithBtnSection.Visibility = ViewStates.Gone;
                subtasksSection.Visibility = ViewStates.Visible;
                // The list's own add button follows EditingEnabled, set on the section just above.
                subtasksSection.ShowAddBtn = subtasksSection.Enabled;
                subtasksSection.ContentLeftPadding = 7;
                subtasksSection.ContentRightPadding = 7;
            }
            else
            {
                subtasksWithBtnSection.ValueHint = null;
                subtasksWithBtnSection.SetButtonTitleLocalizationKey("Add");
                subtasksWithBtnSection.Visibility = ViewStates.Visible;
                subtasksSection.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Items below the Locked state get the save/clear/template row; from Locked upward the
        /// review/options row is used instead.
        /// </summary>
        private void InitButtonsSection()
        {
            if (CurrentItem.LockState < SJALockState.Locked)
            {
                firstButtonsSection.Visibility = ViewStates.Visible;
                secondButtonsSection.Visibility = ViewStates.Gone;
                InitFirstButtonsSection();
                return;
            }
            firstButtonsSection.Visibility = ViewStates.Gone;
            secondButtonsSection.Visibility = ViewStates.Visible;
            if (CurrentItem.Phase == SJAPhase.Completed)
            {
                reviewButton.Visibility = ViewStates.Visible;
                // For completed items editingLocked is false for unrestricted users, true for
                // guests, and for other restricted users true unless user SJAs are allowed and the
                // item is theirs.
                if (!viewmodel.RestrictedUser)
                {
                    optionsButton.Visibility = ViewStates.Visible;
                    editingLocked = false;
                }
                else if (viewmodel.IsGuest)
                {
                    editingLocked = true;
                    optionsButton.Visibility = ViewStates.Invisible;
                }
                else
                {
                    editingLocked = !viewmodel.AllowUserSja || !CurrentItem.IsMine;
                    optionsButton.Visibility = ((!viewmodel.AllowUserSja) ? ViewStates.Invisible : ViewStates.Visible);
                }
            }
            else
            {
                reviewButton.Visibility = ViewStates.Invisible;
                // Options are hidden for guests and for restricted users without user SJA rights.
                bool optionsHidden = viewmodel.IsGuest || (viewmodel.RestrictedUser && !viewmodel.AllowUserSja);
                optionsButton.Visibility = ((!optionsHidden) ? ViewStates.Visible : ViewStates.Invisible);
                // reviewButton was made invisible just above, so this hides the whole row whenever
                // options are hidden too, leaving no empty bar.
                if (reviewButton.Visibility == ViewStates.Invisible && optionsHidden)
                {
                    secondButtonsSection.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Chooses between the template button and the save/clear pair; restricted users without
        /// user SJA rights see none of them.
        /// </summary>
        private void InitFirstButtonsSection()
        {
            if (viewmodel.RestrictedUser && !viewmodel.AllowUserSja)
            {
                firstButtonsSection.Visibility = ViewStates.Gone;
                return;
            }
            // The template button replaces save and clear only for a saved item (Id above 0) in
            // the Started phase whose Equals() check passes; re-run from CurrentItemChanged when
            // that may change.
            bool showTemplate = CurrentItem.Phase == SJAPhase.Started && CurrentItem.Id > 0 && CurrentItem.Equals();
            useAsTemplateButton.Visibility = (showTemplate ? ViewStates.Visible : ViewStates.Gone);
            clearButton.Visibility = (showTemplate ? ViewStates.Gone : ViewStates.Visible);
            saveButton.Visibility = (showTemplate ? ViewStates.Gone : ViewStates.Visible);
        }

        public void OnViewAttachedToWindow(View attachedView)
        {
            RetainScrollPosition(attachedView);
        }

        /// <summary>
        /// Stores the vertical offset of either the detached ScrollView itself or the child with id
        /// scroll; if neither exists the previous value stays.
        /// </summary>
        public void OnViewDetachedFromWindow(View detachedView)
        {
            if (detachedView is ScrollView)
            {
                ScrollPosition = detachedView.ScrollY;
                return;
            }
            ScrollView view = detachedView.FindViewById<ScrollView>(Resource.Id.scroll);
            if (view != null)
            {
                ScrollPosition = view.ScrollY;
            }
        }

        /// <summary>
        /// Subscribes to the item that is current at this moment; UnassignEvents detaches from
        /// whatever item is current then, so the item must not be swapped while events are
        /// attached.
        /// </summary>
        protected override void AssignEvents()
        {
            ProjectSection.RowClicked += ProjectSection_RowClicked;
            SubprojectSection.RowClicked += SubprojectSection_RowClicked;
            SubprojectSection.EraseClicked += SubprojectSection_EraseClicked;
            titleSection.ValueChanged += TitleSection_ValueChanged;
            descriptionSection.ValueChanged += DescriptionSection_ValueChanged;
            responsibleCompanySection.ValueChanged += ResponsibleCompanySection_ValueChanged;
            otherReasonDescriptionSection.ValueChanged += OtherReasonDescriptionSection_ValueChanged;
            reasonsSection.Click += ReasonsSection_Click;
            // The empty reasons field and the full list open the same reason selection page.
            reasonsEmptySection.RowClicked += ReasonsSection_Click;
            participantsSection.Click += ParticipantsSection_Click;
            subtasksSection.Click += SubtasksSection_Click;
            // The subtask list and its empty-state button share one handler, which decides by
            // subtask count where to go.
            subtasksWithBtnSection.ButtonClicked += SubtasksSection_Click;
            signButton.Click += SignButtonOnClick;
            saveButton.Click += SaveButton_Click;
            useAsTemplateButton.Click += UseAsTemplateButtonOnClick;
            clearButton.Click += ClearButton_Click;
            reviewButton.Click += ReviewButton_Click;
            optionsButton.Click += OptionsButtonOnClick;
            if (viewmodel.CurrentItem != null)
            {
                viewmodel.CurrentItem.EditStateChanged += CurrentItemChanged;
            }
            viewmodel.SJARemotelyCompleted += ViewmodelOnSJARemotelyCompleted;
            viewmodel.SJARemotelyUpdated += ViewmodelOnSJARemotelyUpdated;
        }

        protected override void UnassignEvents()
        {
            ProjectSection.RowClicked -= ProjectSection_RowClicked;
            SubprojectSection.RowClicked -= SubprojectSection_RowClicked;
            SubprojectSection.EraseClicked -= SubprojectSection_EraseClicked;
            titleSection.ValueChanged -= TitleSection_ValueChanged;
            descriptionSection.ValueChanged -= DescriptionSection_ValueChanged;
            responsibleCompanySection.ValueChanged -= ResponsibleCompanySection_ValueChanged;
            otherReasonDescriptionSection.ValueChanged -= OtherReasonDescriptionSection_ValueChanged;
            reasonsSection.Click -= ReasonsSection_Click;
            reasonsEmptySection.RowClicked -= ReasonsSection_Click;
            participantsSection.Click -= ParticipantsSection_Click;
            subtasksSection.Click -= SubtasksSection_Click;
            subtasksWithBtnSection.ButtonClicked -= SubtasksSection_Click;
            signButton.Click -= SignButtonOnClick;
            saveButton.Click -= SaveButton_Click;
            useAsTemplateButton.Click -= UseAsTemplateButtonOnClick;
            clearButton.Click -= ClearButton_Click;
            reviewButton.Click -= ReviewButton_Click;
            reviewButton.Click -= ReviewButton_Click;
            optionsButton.Click -= OptionsButtonOnClick;
            if (viewmodel.CurrentItem != null)
            {
                viewmodel.CurrentItem.EditStateChanged -= CurrentItemChanged;
            }
            viewmodel.SJARemotelyCompleted -= ViewmodelOnSJARemotelyCompleted;
            viewmodel.SJARemotelyUpdated -= ViewmodelOnSJARemotelyUpdated;
        }

        private void ProjectSection_RowClicked(object sender, EventArgs e)
        {
            // Passes the current project id, or -1 when none is set, so the selection page can
            // mark the existing choice.
            this.UniversalSelectPage(SJACollectionContext.Projects, NotificationType.SJA_NAVIGATION_PROJECTS, CurrentItem.Project == null ? (-1) : CurrentItem.Project.Id);
        }

        private void SubprojectSection_RowClicked(object sender, EventArgs e)
        {
            this.UniversalSelectPage(SJACollectionContext.Subprojects, NotificationType.SJA_NAVIGATION_SUBPROJECTS, CurrentItem.SubProject == null ? (-1) : CurrentItem.SubProject.Id);
        }

        /// <summary>
        /// Clears the subproject and redraws so the row shows empty with its hint.
        /// </summary>
        private void SubprojectSection_EraseClicked(object sender, EventArgs e)
        {
            CurrentItem.SubProject = null;
            Initialize();
        }

        private void ResponsibleCompanySection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Each text handler stores an empty field as null on the item rather than as an empty
            // string; the same holds for the three below.
            CurrentItem.ResponsibleForActivity = ((!string.IsNullOrEmpty(responsibleCompanySection.Value)) ? responsibleCompanySection.Value : null);
        }

        private void OtherReasonDescriptionSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.OtherReasonDescription = ((!string.IsNullOrEmpty(otherReasonDescriptionSection.Value)) ? otherReasonDescriptionSection.Value : null);
        }

        private void DescriptionSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.Description = ((!string.IsNullOrEmpty(descriptionSection.Value)) ? descriptionSection.Value : null);
        }

        private void TitleSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.Title = ((!string.IsNullOrEmpty(titleSection.Value)) ? titleSection.Value : null);
        }

        private void SubtasksSection_Click(object sender, EventArgs e)
        {
            // With no subtasks a new one is created before going to the subtask editor; otherwise
            // the overview of existing subtasks opens.
            if (CurrentItem.Subtasks.Count == 0)
            {
                viewmodel.CreateNewSubtask();
                NavigationManager.Forward(typeof(SJASubTaskPage));
            }
            else
            {
                NavigationManager.Forward(typeof(SJASubtaskOverviewPage));
            }
        }

        private void ParticipantsSection_Click(object sender, EventArgs e)
        {
            // Repeats the rights check from InitParticipantsSection without the IsMine part, so
            // the click is ignored for guests and for restricted users lacking user SJA rights.
            if (!viewmodel.IsGuest && (!viewmodel.RestrictedUser || viewmodel.AllowUserSja))
            {
                viewmodel.CollectionContext = SJACollectionContext.Participants;
                NavigationManager.Forward(typeof(SJASelectParticipantsPage));
            }
        }

        private void ReasonsSection_Click(object sender, EventArgs e)
        {
            // Opens the multi-select page for reasons with a push type of -1 cast to
            // NotificationType.
            UniverslaMultiSelectPage(SJACollectionContext.Reasons, (NotificationType)(-1), true, false);
        }

        /// <summary>
        /// Does nothing outside the Started phase; up to Locked it opens the review page for the
        /// current participants, above Locked it toggles completion on the server.
        /// </summary>
        private async void SignButtonOnClick(object sender, EventArgs e)
        {
            if (CurrentItem.Phase != SJAPhase.Started)
            {
                return;
            }
            if (CurrentItem.LockState <= SJALockState.Locked)
            {
                viewmodel.CollectionContext = SJACollectionContext.CurrentParticipants;
                NavigationManager.ForwardToSJAReviewPage(false);
            }
            else
            {
                // On success the page is rebuilt and a Completed toast is shown; on failure the
                // server's error text is shown and nothing is rebuilt.
                BaseResult result = await viewmodel.ToggleCompletionStateAsync();
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Initialize();
                    ToasterManager.Show(ToasterType.Successful, ViewModelBase.StringService.Completed);
                }
                else
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error);
                }
            }
        }

        /// <summary>
        /// Cancels the current item with force before reloading, so the page is rebuilt from
        /// whatever the view model holds after the cancel.
        /// </summary>
        private async void ClearButton_Click(object sender, EventArgs e)
        {
            await viewmodel.CancelCurrentItemAsync(true);
            Reload();
        }

        /// <summary>
        /// Full rebuild while live: handlers are off during Initialize, then the scroll offset is
        /// reset to 0 and applied, so the user lands at the top.
        /// </summary>
        private void Reload()
        {
            UnassignEvents();
            Initialize();
            ScrollPosition = 0;
            RetainScrollPosition(View);
            AssignEvents();
        }

        /// <summary>
        /// Accepts either a ScrollView or any view containing one with id scroll; the scroll is
        /// deferred through Post so it runs after pending layout work.
        /// </summary>
        private static void RetainScrollPosition(View view)
        {
            if (view is ScrollView)
            {
                view.Post(delegate
                {
                    view.ScrollTo(0, ScrollPosition);
                });
                return;
            }
            ScrollView scroll = view.FindViewById<ScrollView>(Resource.Id.scroll);
            if (scroll != null)
            {
                scroll.Post(delegate
                {
                    scroll.ScrollTo(0, ScrollPosition);
                });
            }
        }

        /// <summary>
        /// Raised by the item when its edited state changes: signing is blocked while there are
        /// unsaved changes, and the first button row is recalculated since template visibility
        /// depends on them.
        /// </summary>
        private void CurrentItemChanged(ref bool changed)
        {
            signButton.Enabled = !changed;
            signButton.Invalidate();
            if (CurrentItem.LockState < SJALockState.Locked)
            {
                InitFirstButtonsSection();
            }
        }

        /// <summary>
        /// Ignores the id and notification and rebuilds the whole page from the already-updated
        /// current item behind a progress indicator; the update handler below does the same.
        /// </summary>
        private void ViewmodelOnSJARemotelyCompleted(int sjaid, PushNotification notification)
        {
            ProgressManager.Message(string.Empty);
            UnassignEvents();
            Initialize();
            AssignEvents();
            ProgressManager.End();
        }

        private void ViewmodelOnSJARemotelyUpdated(int sjaid, PushNotification notification)
        {
            ProgressManager.Message(string.Empty);
            UnassignEvents();
            Initialize();
            AssignEvents();
            ProgressManager.End();
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // Only a saved item with at least one signed participant needs confirmation; each
            // participant is cast to SJAParticipant to read its signature.
            if (CurrentItem.Id > 0 && CurrentItem.Participants.Any((INamed x) => (x as SJAParticipant).Signature != null))
            {
                // A signed item outside the Started phase is not saved from here at all.
                if (CurrentItem.Phase != SJAPhase.Started)
                {
                    return;
                }
                editPopup.TitleHtmlKey = "ThisSJASigned";
                editPopup.MessageHtml = string.Format("<div style=\"text-align:center\">{0}</div>" + "<p style=\"text-align:center\"><strong>{1}</strong></p>", LocalizationManager.Translate("AllExistingSignaturesWillBeRemovedShort"), LocalizationManager.Translate("AreYouSureYouWantToEdit"));
                // Saves only on confirmation; the second, empty delegate makes declining just
                // close the popup.
                editPopup.Show(outsideTouchable: false, async delegate
                {
                    await SaveAsync();
                }, delegate
                {
                });
            }
            else
            {
                await SaveAsync();
            }
        }

        private void UseAsTemplateButtonOnClick(object sender, EventArgs e)
        {
            CreateReportFromTemplate();
        }

        /// <summary>
        /// Saves through the view model behind a progress indicator, ended before the result is
        /// checked so it never stays up after a failure.
        /// </summary>
        private async Task SaveAsync()
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            SJASaveResult result = await viewmodel.SaveCurrentItemAsync();
            ProgressManager.End();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ToasterManager.Show(ToasterType.Successful, string.Format(ViewModelBase.StringService.SavedFormated, ViewModelBase.StringService.SafeJobAnalysis));
                // Handlers are detached while the fields are refilled and attached again
                // afterwards, keeping exactly one subscription per event.
                UnassignEvents();
                Initialize();
                AssignEvents();
                return;
            }
            // On failure the toast gets a callback that scrolls to and marks the field named by
            // InvalidMemberType; error types not listed leave view null and nothing scrolls.
            ToasterManager.Show(ToasterType.Alarm, result.Error, delegate
            {
                ScrollView scrollView = View.FindViewById<ScrollView>(Resource.Id.scroll);
                int stackTop = View.FindViewById<MidaToStackTableView>(Resource.Id.stackLayout).Top;
                if (scrollView != null)
                {
                    View view = null;
                    switch (result.InvalidMemberType)
                    {
                        case SJAErrorType.ProjectIsRequired:
                            view = ProjectSection;
                            break;
                        case SJAErrorType.SubProjectIsRequired:
                            view = SubprojectSection;
                            break;
                        case SJAErrorType.TitleIsRequired:
                        case SJAErrorType.TitleMaxLength50:
                            view = titleSection;
                            break;
                        case SJAErrorType.DescriptionIsRequired:
                        case SJAErrorType.DescriptionMaxLength2500:
                            view = descriptionSection;
                            break;
                        case SJAErrorType.ResponsibleForActivityIsRequired:
                            view = responsibleCompanySection;
                            break;
                        case SJAErrorType.ReasonsIsRequired:
                            // Reason and subtask errors point at the empty-state fields, since
                            // those are the ones shown when the lists are empty.
                            view = reasonsEmptySection;
                            break;
                        case SJAErrorType.OtherReasonDescription:
                            view = otherReasonDescriptionSection;
                            break;
                        case SJAErrorType.ParticipantsIsRequired:
                            view = participantsSection;
                            break;
                        case SJAErrorType.SubtaskIsRequired:
                            view = subtasksWithBtnSection;
                            break;
                        case SJAErrorType.InactiveParticipant:
                            view = participantsSection;
                            break;
                        case SJAErrorType.InactiveResponsibleParticipantInSubtask:
                            view = subtasksSection;
                            break;
                    }
                    if (view != null)
                    {
                        // Target offset is the stack layout's top plus the field's top, minus 1
                        // dp; e.g. stack top 120 px, field top 400 px and 1 dp = 3 px scroll to
                        // 517. Every view mapped above must implement IValidationField for the
                        // cast to hold.
                        scrollView.SmoothScrollTo(0, stackTop + view.Top - ValueConverterManager.DpToPx(1));
                        ((IValidationField)view).Alarm(true);
                    }
                }
            });
        }

        /// <summary>
        /// Reached from the options popup; blocked when InitButtonsSection marked the item as
        /// locked for this user.
        /// </summary>
        private void AddParticipantButtonOnClick()
        {
            if (!editingLocked)
            {
                viewmodel.CollectionContext = SJACollectionContext.Participants;
                NavigationManager.Forward(typeof(SJASelectParticipantsPage));
            }
        }

        /// <summary>
        /// Opens the review page for current participants with true, while signing opens it with
        /// false.
        /// </summary>
        private void ReviewButton_Click(object sender, EventArgs e)
        {
            viewmodel.CollectionContext = SJACollectionContext.CurrentParticipants;
            NavigationManager.ForwardToSJAReviewPage(true);
        }

        private void OptionsButtonOnClick(object sender, EventArgs e)
        {
            VerticalButtonsPopup popup;
            // Restricted users looking at someone else's item are offered only the template
            // action; everyone else gets add participant, edit and template.
            if (viewmodel.RestrictedUser && !CurrentItem.IsMine)
            {
                popup = new VerticalButtonsPopup(base.Activity, "Options", null, ButtonClick, USE_SJA_AS_TEMPLATE_KEY);
            }
            else
            {
                popup = new VerticalButtonsPopup(base.Activity, "Options", null, ButtonClick, ADD_PARTICIPANT_KEY, EDIT_SJA_KEY, USE_SJA_AS_TEMPLATE_KEY);
            }
            popup.Show(true);
        }

        /// <summary>
        /// Unknown keys fall through and do nothing.
        /// </summary>
        private void ButtonClick(string key)
        {
            switch (key)
            {
                case ADD_PARTICIPANT_KEY:
                    AddParticipantButtonOnClick();
                    break;
                case EDIT_SJA_KEY:
                    EditButtonOnClick();
                    break;
                case USE_SJA_AS_TEMPLATE_KEY:
                    CreateReportFromTemplate();
                    break;
            }
        }

        /// <summary>
        /// Acts only above the Edit lock state: an item not yet completed is simply switched back
        /// to Edit and reloaded, while a completed item first needs confirmation that signatures
        /// will be removed.
        /// </summary>
        private void EditButtonOnClick()
        {
            if (editingLocked)
            {
                return;
            }
            if (CurrentItem.LockState > SJALockState.Edit)
            {
                if (CurrentItem.Phase != SJAPhase.Completed)
                {
                    CurrentItem.LockState = SJALockState.Edit;
                    Reload();
                    return;
                }
                // Adds an extra centered line when any participant is inactive, slotted into
                // placeholder {2} between the main message {0} and the bold question {1}.
                string message = (CurrentItem.Participants.Any((INamed t) => (t as SJAParticipant).Inactive) ? ("<div style=\"text-align:center\">" + LocalizationManager.Translate("InactiveParticipantInList") + "</div>") : string.Empty);
                editPopup.TitleHtmlKey = "ThisSJASignedAndCompleted";
                editPopup.MessageHtml = string.Format("<div style=\"text-align:center\">{0}</div>{2}" + "<p style=\"text-align:center\"><strong>{1}</strong></p>", LocalizationManager.Translate("AllExistingSignaturesWillBeRemovedMessage"), LocalizationManager.Translate("AreYouSureYouWantToEdit"), message);
                editPopup.Show(outsideTouchable: false, async delegate
                {
                    await EditAsync();
                }, delegate
                {
                });
            }
        }

        /// <summary>
        /// CreateFromTemplate runs synchronously; the page reloads only on OK, but the progress
        /// indicator ends in either case.
        /// </summary>
        private void CreateReportFromTemplate()
        {
            ProgressManager.Message(string.Empty);
            if (viewmodel.CreateFromTemplate().StatusCode == System.Net.HttpStatusCode.OK)
            {
                Reload();
            }
            ProgressManager.End();
        }

        /// <summary>
        /// Toggles the completed item back out of completion and reloads only when the server
        /// answers OK.
        /// </summary>
        private async Task EditAsync()
        {
            if ((await viewmodel.ToggleCompletionStateAsync()).StatusCode == System.Net.HttpStatusCode.OK)
            {
                Reload();
            }
        }

        private async void EditPopup_YesButtonClick(object sender, EventArgs e)
        {
            if (CurrentItem.Phase == SJAPhase.Completed)
            {
                if ((await viewmodel.ToggleCompletionStateAsync()).StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Reload();
                }
            }
            else
            {
                CurrentItem.LockState = SJALockState.Edit;
                Reload();
            }
            editPopup?.Dismiss();
        }

        private void EditPopup_NoButtonClick(object sender, EventArgs e)
        {
            editPopup?.Dismiss();
        }

        /// <summary>
        /// A context of 0 leaves the view model's current CollectionContext unchanged; the push
        /// type is always stored.
        /// </summary>
        private void UniverslaMultiSelectPage(SJACollectionContext context, NotificationType pushType, bool clearVisible = false, bool searchVisible = true)
        {
            if (context != 0)
            {
                viewmodel.CollectionContext = context;
            }
            viewmodel.CurrentNotificationType = pushType;
            SJAReasonsAdapter adapter = new SJAReasonsAdapter(base.Activity, viewmodel.ContextAwareCollection);
            // Each tap sets the selection in the view model and redraws the list so the toggled
            // state shows at once.
            Action<int> callback = delegate (int position)
            {
                viewmodel.ContextAwareSelectedIndex = position;
                adapter.NotifyDataSetChanged();
            };
            // Selections are kept pending in the view model until OK commits them or cancel
            // discards them.
            Action okCallback = async delegate
            {
                await viewmodel.CommitMultiSelectAsync();
            };
            Action cancel = delegate
            {
                viewmodel.DiscardMultiSelect();
                adapter.NotifyDataSetChanged();
            };
            // Searching only sets the term and returns the view model's collection, which is read
            // back with that term applied.
            SearchTermCallback searchTermCallback = delegate (string searchTerm)
            {
                viewmodel.ContextAwareSearchTerm = searchTerm;
                return viewmodel.ContextAwareCollection;
            };
            // On a failed refresh the error is shown in an alert, but the current collection is
            // still returned so the page keeps its list.
            RefreshCallback refreshCallback = async delegate
            {
                BaseResult baseResult = await viewmodel.RefreshContextAwareCollectionAsync();
                if (baseResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(baseResult.Title, baseResult.Error, LocalizationManager.Translate("Ok"), null);
                }
                return viewmodel.ContextAwareCollection;
            };
            // Opens the page with the reasons title, a visible clear button and no search field.
            NavigationManager.ForwardToUniversalMultiSelectPage(callback, okCallback, adapter, searchTermCallback, refreshCallback, cancel, viewmodel, LocalizationManager.Translate("Ok"), SelectionBehavior.Default, clearButtonVisible: true, null, searchVisible: false, LocalizationManager.Translate("SJAReasons"));
        }

        /// <summary>
        /// Single-choice variant: the selection callback only stores the index, and the adapter is
        /// told which id to mark as chosen, -1 when none.
        /// </summary>
        private void UniversalSelectPage(SJACollectionContext context, NotificationType pushType, int id = -1)
        {
            if (context != 0)
            {
                viewmodel.CollectionContext = context;
            }
            viewmodel.CurrentNotificationType = pushType;
            Action<int> callback = delegate (int position)
            {
                viewmodel.ContextAwareSelectedIndex = position;
            };
            SearchTermCallback searchTermCallback = delegate (string searchTerm)
            {
                viewmodel.ContextAwareSearchTerm = searchTerm;
                return viewmodel.ContextAwareCollection;
            };
            RefreshCallback refreshCallback = async delegate
            {
                BaseResult baseResult = await viewmodel.RefreshContextAwareCollectionAsync();
                if (baseResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(baseResult.Title, baseResult.Error, LocalizationManager.Translate("Ok"), null);
                }
                return viewmodel.ContextAwareCollection;
            };
            UniversalSelectAdapter universalSelectAdapter = new UniversalSelectAdapter(base.Activity, viewmodel.ContextAwareCollection);
            universalSelectAdapter.SelectedId = id;
            // The fifth argument is passed as null, and the view model itself is handed to the
            // page along with the callbacks.
            NavigationManager.ForwardToUniversalSelectPage(callback, universalSelectAdapter, searchTermCallback, refreshCallback, null, viewmodel);
        }
    }
}
