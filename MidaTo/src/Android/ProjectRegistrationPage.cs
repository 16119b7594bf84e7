/*
 * Android fragment that shows one project from the shared projects view model as a form, for
 * creating a new project or viewing and editing a saved one. OnCreateView inflates the layout,
 * looks up every section view, adds number filters and calls Initialize, which runs one method per
 * section to copy CurrentItem into the views and to set visibility and enabled state from
 * IsEditing, CanEdit, PrivilegedUser and the item's Show flags. Event handlers write each user
 * edit straight back into CurrentItem, and the item's EditStateChanged event keeps the save and
 * cancel buttons in step with unsaved changes. Selection rows open shared select, multi-select,
 * calendar, map and subproject pages whose callbacks update the view model. Scroll offset and
 * expand states live in static properties that are written on detach, read on attach and reset by
 * Erase, and Reload rebuilds the whole form with events detached.
 */
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Content;
using global::Android.Runtime;
using System.Threading.Tasks;
using System;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.PushNotifications;
using global::Android.Text.Method;
using MidaTo.Shared.Enums;
using MidaTo.Android.Controls.Filters;
using MidaTo.Android.Adapters;
using global::Android.Util;
using Java.IO;
using global::Android.Graphics;
using global::Android.Views.InputMethods;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    /// <summary>
    /// Holds no project data of its own. Everything is read through ViewModel.CurrentItem, so any
    /// section method can be rerun at any time to repaint its views. The attach-state listener
    /// interface is what lets the page save and restore its scroll offset and expand states.
    /// </summary>
    public class ProjectRegistrationPage : MidaTo.Android.Pages.BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        #region sections
        /// <summary>
        /// Every section field is filled by FindViewById in OnCreateView. The section methods and
        /// handlers use them without null checks, so none of them may run before the layout has
        /// been inflated.
        /// </summary>
        private MidaToFieldSelectViewWithButton sendSmsSection;
        private MidaToTextView headerTextView;
        private MidaToFieldSingleLineEditView projectNameSection;
        private MidaToFieldFindNumberEditView projectNumberSection;
        private MidaToFieldMultiLineEditView commentSection;
        private MidaToFieldSingleLineEditView invoiceCalculationNoteSection;
        private MidaToFieldPositionView positionSection;
        private MidaToFieldLinkToDocumentsEditView linkToDocumentsSection;
        private MidaToFieldLinkToDocumentsEditView documentsSection;
        private MidaToFieldMultiLineEditView projectPlaceSection;

        /// <summary>
        /// Selection rows open picker pages when tapped. The four numeric edit fields below them
        /// get input filters in OnCreateView and are parsed back into nullable numbers by their
        /// ValueChanged handlers.
        /// </summary>
        private MidaToFieldSelectView customerSection;
        private MidaToFieldSelectView departmentSection;
        private MidaToFieldSelectView startDateSection;
        private MidaToFieldSelectView endDateSection;
        private MidaToFieldSingleLineEditView calculatedHourConsumptionSection;
        private MidaToFieldSingleLineEditView hourConsumptionSection;
        private MidaToFieldSingleLineEditView hourlyRateSection;
        private MidaToFieldSingleLineEditView internalCostPerHourSection; 

        /// <summary>
        /// Visibility of these rows depends on PrivilegedUser, IsEditing and the Show flags of
        /// CurrentItem, as decided in the matching section methods.
        /// </summary>
        private MidaToFieldSelectView permissionsSection;
        private MidaToFieldSelectView activitiesSection;
        private MidaToFieldCheckView finishedSection; 
        private MidaToFieldCheckView doneSection;
        private MidaToFieldCheckView absenceSection;
        private MidaToFieldSelectView showSubProjectsSection;

        /// <summary>
        /// Expandable contact blocks with name, email and phone inputs. Their expanded state is
        /// saved in ManagerExpanded and EmployerExpanded.
        /// </summary>
        private MidaToFieldExpandableInfoEditType1View projectManagerSection;
        private MidaToFieldExpandableInfoEditType1View employerSection;

        /// <summary>
        /// The details panel's Top and HeaderHeight are added to the scroll offset when a
        /// validation error points at a field inside it. stackTableView.Top is the base of that
        /// offset. FooterSection shows or hides footerPanelSection as a whole.
        /// </summary>
        private MidaToFieldExpandableView detailsExpandableView;
        private FrameLayout footerPanelSection;
        private MidaToStackTableView stackTableView;
        private MidaToButton saveButton;
        private MidaToButton cancelButton;
        #endregion 

        #region properties
        /// <summary>
        /// Always the shared singleton, so this page and every picker it opens act on the same view
        /// model and the same CurrentItem.
        /// </summary>
        public ProjectsViewModel ViewModel
        {
            get { return ProjectsViewModel.Instance; }
        }
        public bool IsEditing
        {
            // A new, unsaved project has an Id of 0 or less. Most sections switch between create
            // and edit behaviour on this value.
            get { return CurrentItem.Id > 0; }
        }
        /// <summary>
        /// Read through the view model on every access and never cached. Whatever item the view
        /// model holds at the moment is what the next section method or handler works on.
        /// </summary>
        public FullProject CurrentItem
        {
            get { return ViewModel.CurrentItem; }
        }
        /// <summary>
        /// Asks the package manager for the telephony feature. Devices without it still show the
        /// UEcode row, just without the send button.
        /// </summary>
        private bool isAllowSendSms
        {
            get { return Context.PackageManager.HasSystemFeature("android.hardware.telephony"); }
        }

        /// <summary>
        /// Static, so one value is shared by every instance of the page and outlives each of them.
        /// OnViewDetachedFromWindow writes these, OnViewAttachedToWindow and UpdateExpandedState
        /// read them, and Erase resets them to 0 and false.
        /// </summary>
        public static int ScrollPosition { get; set; }
        public static bool DetailsExpanded { get; set; }
        public static bool ManagerExpanded { get; set; }
        public static bool EmployerExpanded { get; set; }
        #endregion

        #region ovveride
        /// <summary>
        /// Builds the view tree, wires filters and fills the form. It does not subscribe any edit
        /// handlers itself; those are added in AssignEvents.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // With a null parent the inflated root is not attached to any container here, so
            // attach and detach happen later and trigger the listener registered next.
            View root = inflater.Inflate(Resource.Layout.ProjectRegistrationLayout, null);
            // Registered on the root, so the root is the view passed to OnViewAttachedToWindow and
            // OnViewDetachedFromWindow, and its ScrollY is the offset that gets saved.
            root.AddOnAttachStateChangeListener(this);

            // Each lookup must find its view in ProjectRegistrationLayout. A missing id leaves the
            // field null, and the first section method that touches it would throw.
            headerTextView = root.FindViewById<MidaToTextView>(Resource.Id.HeaderTextView);
            stackTableView = root.FindViewById<MidaToStackTableView>(Resource.Id.StackTableView);
            projectNameSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.ProjectNameSection);
            projectNumberSection = root.FindViewById<MidaToFieldFindNumberEditView>(Resource.Id.ProjectNumberSection);
            commentSection = root.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.CommentSection);
            invoiceCalculationNoteSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.InvoiceCalculationNoteSection);
            positionSection = root.FindViewById<MidaToFieldPositionView>(Resource.Id.PositionSection);
            linkToDocumentsSection = root.FindViewById<MidaToFieldLinkToDocumentsEditView>(Resource.Id.LinkToDocumentsSection);
            documentsSection = root.FindViewById<MidaToFieldLinkToDocumentsEditView>(Resource.Id.DocumentsSection);
            projectPlaceSection = root.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.ProjectPlaceSection);
            
            customerSection = root.FindViewById<MidaToFieldSelectView>(Resource.Id.CustomerSection);
            departmentSection = root.FindViewById<MidaToFieldSelectView>(Resource.Id.DepartmentSection);
            startDateSection = root.FindViewById<MidaToFieldSelectView>(Resource.Id.StartDateSection);
            endDateSection = root.FindViewById<MidaToFieldSelectView>(Resource.Id.EndDateSection);
            calculatedHourConsumptionSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.CalculatedHourConsumptionSection);
            hourConsumptionSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.HourConsumptionSection);
            hourlyRateSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.HourlyRateSection);
            internalCostPerHourSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.InternalCostPerHourSection);
           
            permissionsSection = root.FindViewById<MidaToFieldSelectView>(Resource.Id.PermissionsSection);
            activitiesSection = root.FindViewById<MidaToFieldSelectView>(Resource.Id.ActivitiesSection);
            finishedSection = root.FindViewById<MidaToFieldCheckView>(Resource.Id.FinishedSection);
            doneSection = root.FindViewById<MidaToFieldCheckView>(Resource.Id.DoneSection);
            absenceSection = root.FindViewById<MidaToFieldCheckView>(Resource.Id.AbsenceSection);
            showSubProjectsSection = root.FindViewById<MidaToFieldSelectView>(Resource.Id.ShowSubProjectsSection);
            
            projectManagerSection = root.FindViewById<MidaToFieldExpandableInfoEditType1View>(Resource.Id.ProjectManagerSection);
            employerSection = root.FindViewById<MidaToFieldExpandableInfoEditType1View>(Resource.Id.EmployerSection);
            footerPanelSection = root.FindViewById<FrameLayout>(Resource.Id.FooterSection);
            
            detailsExpandableView = root.FindViewById<MidaToFieldExpandableView>(Resource.Id.DetailsExpandableView);

            sendSmsSection = root.FindViewById<MidaToFieldSelectViewWithButton>(Resource.Id.SendSmsSection);
            saveButton = root.FindViewById<MidaToButton>(Resource.Id.SaveButton);
            cancelButton = root.FindViewById<MidaToButton>(Resource.Id.CancelButton);
            // The calculated hours accept only whole numbers from zero up to int.MaxValue. Both
            // rate fields accept at most 13 integer digits and 2 decimal places.
            calculatedHourConsumptionSection.AddInputFilter(new NumberBoundFilter(0, int.MaxValue));
            // The rate filters are added before Initialize writes the stored rates into the
            // fields, so loaded values pass through the same limits as typed ones.
            hourlyRateSection.AddInputFilter(new DecimalDigitsInputFilter(13, 2, true));
            internalCostPerHourSection.AddInputFilter(new DecimalDigitsInputFilter(13, 2, true));

            // Runs only after every lookup and filter is in place, because the section methods
            // write into all of these views.
            Initialize();

            return root;
        }

        /// <summary>
        /// Runs every section method in layout order, then sets the two cancel callbacks. Each
        /// section method only reads CurrentItem and writes views, so Initialize can be run again,
        /// as Reload does, to repaint the whole form from the current item.
        /// </summary>
        protected void Initialize()
        {
            HeaderSection();
            ProjectNameSection();
            ProjectNumberSection();
            CommentSection();
            InvoiceCalculationNoteSection();
            PositionSection();
            ProjectPlaceSection();
            SendSmsSection();
            CustomerSection();
            DepartmentSection();
            ProjectManagerSection();
            EmployerSection();
            StartDateSection();
            EndDateSection();
            CalculatedHourConsumptionSection();
            HourConsumptionSection();
            HourlyRateSection();
            InternalCostPerHourSection();
            PermissionsSection();
            ActivitiesSection();
            LinkToDocumentsSection();
            DocumentsSection();
            FinishedSection();
            DoneSection();
            AbsenceSection();
            ShowSubProjectsSection();
            FooterSection();

            // A try-cancel and a forced cancel differ only in the second flag passed to
            // CancelCurrentItemAsync.
            TryCancelModelCallback = () => { return this.ViewModel.CancelCurrentItemAsync(true, false); };
            ForceCancelModelCallback = () => { return this.ViewModel.CancelCurrentItemAsync(true, true); };
        }

        /// <summary>
        /// Only saved projects can show the documents row, and new projects always hide it. Its
        /// go-to button runs DocumentsSection_GoToButtonClick, which creates the project's root
        /// folder first when it is missing.
        /// </summary>
        private void DocumentsSection()
        {
            if(IsEditing)
            {
                // The nullable bool is compared with "== false" and "== true" below. Here it is
                // never null, so the comparisons act like plain bool tests.
                bool? rootFolderExists = !string.IsNullOrWhiteSpace(CurrentItem.DCProjectRootNodeId);
                // The role is read from the current user on each call, so a role change shows up
                // the next time the section is initialised.
                int userRole = Settings.Instance.GetCurrentUser().Role;
                // Roles 2 through 5 count as not allowed to edit. For example, role 1 or role 6
                // gives true. An editing user whose project has no root folder gets the section
                // hidden. A user without that role still sees it, with the button set to "Create".
                bool hasRoleToEdit = userRole < 2 || userRole > 5;
            
                if(rootFolderExists == false && hasRoleToEdit)
                {
                    documentsSection.Visibility = ViewStates.Gone;
                    return;
                }

                // After the early return, the section appears only when the document center is
                // enabled. It is read-only, but the go-to button is always shown.
                documentsSection.Visibility = RegistrationRules.Instance.UseDocumentCenter ? ViewStates.Visible : ViewStates.Gone;
                documentsSection.CanEdit = false;
                documentsSection.IsEditing = true;
                documentsSection.GoToForceVisible = true;
                // The button text tells whether tapping it will open the existing root folder or
                // first create one. HandleClickAsync makes the same check on DCProjectRootNodeId.
                documentsSection.GoToButtonText = rootFolderExists == true ? LocalizationManager.Translate("GoTo") : LocalizationManager.Translate("Create");
            }
            else
            {
                // New projects have no Id to create a document center for, and the row is hidden.
                documentsSection.Visibility = ViewStates.Gone;
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // Manager and employer sections are refreshed on resume so that contact data changed
            // on another page shows up when returning.
            ProjectManagerSection();
            EmployerSection();
        }
        #endregion

        #region init
        /// <summary>
        /// Picks one of three headers: new project, editing when CanEdit is true, or a read-only
        /// details header otherwise.
        /// </summary>
        protected void HeaderSection()
        {
            if (IsEditing)
            {
				if (CurrentItem.CanEdit)
					headerTextView.Text = LocalizationManager.Translate("ProjectEdit");
				else
					headerTextView.Text = LocalizationManager.Translate("ProjectDetails");
            }
            else
            {
                headerTextView.Text = LocalizationManager.Translate("ProjectNew");
            }
        }

        /// <summary>
        /// The hint text is the translated result of ViewModel.Get for the Name property. A null or
        /// empty name is shown as empty text. PermissionForEdit runs last, so the enabled state
        /// follows the mode: always on for a new project, CanEdit for a saved one.
        /// </summary>
        protected void ProjectNameSection()
        {
            ChangeState(true, this.projectNameSection);
            projectNameSection.ValueHint = LocalizationManager.Translate(ViewModel.Get(() => CurrentItem.Name));
            projectNameSection.Value = !string.IsNullOrEmpty(CurrentItem.Name) ? CurrentItem.Name : string.Empty;

            PermissionForEdit(projectNameSection);
        }

        /// <summary>
        /// The find-number button is offered only for new projects. Once a project is saved, its
        /// number can only be typed, and only when CanEdit allows it.
        /// </summary>
        protected void ProjectNumberSection()
        {
            ChangeState(true, this.projectNumberSection);
            // Tapping this button runs ProjectNumberSection_FindNumberAction, which fetches a
            // number from the view model.
            projectNumberSection.ShowFindNumberButton = !IsEditing;
            projectNumberSection.ValueHint = LocalizationManager.Translate(ViewModel.Get(() => CurrentItem.Number));
            projectNumberSection.Value = !string.IsNullOrEmpty(CurrentItem.Number) ? CurrentItem.Number : string.Empty;

            PermissionForEdit(projectNumberSection);
        }

        protected void CommentSection()
        {
            ChangeState(true, this.commentSection);
            // Links inside the comment are made clickable only for saved projects. A new project's
            // comment stays plain text while it is being typed.
            commentSection.UseAutoLink = IsEditing;

			// The comment is assigned as is, null included, whereas name and number are first
			// turned into empty strings.
			commentSection.Value = CurrentItem.Comment;

            PermissionForEdit(commentSection);
        }

        protected void InvoiceCalculationNoteSection()
        {
            ChangeState(true, this.invoiceCalculationNoteSection);
            // No PermissionForEdit call follows here, so this section's enabled state is not
            // changed by this method.
            invoiceCalculationNoteSection.Value = !string.IsNullOrEmpty(CurrentItem.InvoiceCalculationNote) ? CurrentItem.InvoiceCalculationNote : string.Empty;
        }

        protected void PositionSection()
        {
            ChangeState(true, this.positionSection);
            // Same rule as PermissionForEdit, but stored in the view's own CanEdit property, and
            // the same value is passed to the map picker in PositionSection_SetPositionClicked.
            positionSection.CanEdit = this.CurrentItem.CanEdit || !this.IsEditing;

            var position = this.CurrentItem.MapPosition;
            if (position != null)
            {
                positionSection.SetCoordinates(position.Lat, position.Lon);
            }
            else
            {
                // A null MapPosition clears the view. Reload reruns this method, so a view reused
                // after a cancel does not keep coordinates from the earlier item.
                positionSection.Erase();
            }
        }

        protected void LinkToDocumentsSection()
        {
            ChangeState(true, this.linkToDocumentsSection);
            linkToDocumentsSection.Value = CurrentItem.LinkToDocuments;
            // CanEdit is copied directly here, without the rule that new projects are always
            // editable. The IsEditing flag is passed on so the view can tell a saved project from
            // a new one.
            linkToDocumentsSection.CanEdit = CurrentItem.CanEdit;
            linkToDocumentsSection.IsEditing = IsEditing;
        }

        protected void ProjectPlaceSection()
        {
            ChangeState(true, projectPlaceSection);
            projectPlaceSection.Value = CurrentItem.ProjectPlace;
            // Same pattern as the comment section: the raw value is written, then the enabled
            // state is set from the mode.
            PermissionForEdit(projectPlaceSection);
        }

        protected void SendSmsSection()
        {
            var isByggekortAvailable = false;
            // The null-conditional chain yields null when the user object, company or options is
            // missing. That leaves isByggekortAvailable false, which hides the row.
            var smartCard = Settings.Instance.UserObject?.Company?.Options?.SmartCard;

            if (smartCard != null)
            {
                isByggekortAvailable = smartCard.Byggekort;
            }

            // The SMS row appears only when the company's smart card option enables Byggekort and
            // the project has a UEcode. The send button additionally requires telephony hardware
            // on the device.
            this.sendSmsSection.Visibility = isByggekortAvailable && !string.IsNullOrEmpty(CurrentItem.UEcode) ? ViewStates.Visible : ViewStates.Gone;
            this.sendSmsSection.IsShownFieldButton = isAllowSendSms;
            this.sendSmsSection.SetButtonTitleLocalizationKey("SendSms");
            this.sendSmsSection.ValueMarginLayoutParams.LeftMargin = -6;
            // The UEcode shown here is also what SendSmsSection_SendSmsButtonClick reads back from
            // the view and puts into the SMS body.
            this.sendSmsSection.Value = this.CurrentItem.UEcode;
        }

        protected void CustomerSection()
        {
            // When ShowCustomer is false the row is only hidden. Nothing else is touched, so its
            // enabled state and value stay as they were.
            if (CurrentItem.ShowCustomer)
            {
                ChangeState(true, this.customerSection);
                customerSection.ValueHint = null;

                // A project without a customer shows a null value, and the hint is cleared, so the
                // row is simply blank.
                customerSection.Value = CurrentItem.Customer != null ? CurrentItem.Customer.Name : null;

                PermissionForEdit(customerSection);
            }
            else
            {
                ChangeState(false, this.customerSection);
            }
        }

        protected void DepartmentSection()
        {
            if (CurrentItem.ShowDepartment)
            {
                ChangeState(true, this.departmentSection);
                // A single department shows its name, several show a count, and none shows empty
                // text.
                int dCount = CurrentItem.Departments.Count;
                departmentSection.ValueHint = null;

                if (dCount == 0)
                {
                    departmentSection.Value = string.Empty;
                }
                else if (dCount == 1)
                {
                    departmentSection.Value = CurrentItem.Departments[0].Name;
                }
                else
                {
                    departmentSection.Value = string.Format(LocalizationManager.Translate("CountSelected"), dCount);
                }

                PermissionForEdit(departmentSection);
            }
            else
            {
                ChangeState(false, this.departmentSection);
            }
        }

        /// <summary>
        /// The row is always visible. A missing start date gives a null value, and a set one is
        /// formatted with TimeHelper.DisplayDateFormat. Tapping the row opens the calendar through
        /// StartDateSection_RowClicked.
        /// </summary>
        protected void StartDateSection()
        {
            ChangeState(true, this.startDateSection);
            this.startDateSection.ValueHint = null;

            this.startDateSection.Value = CurrentItem.StartDate.HasValue ? TimeHelper.DisplayDateFormat(CurrentItem.StartDate.Value) : null;

            this.PermissionForEdit(this.startDateSection);
        }

        /// <summary>
        /// Same as the start date, for EndDate. The page never compares the two dates itself; an
        /// end date before the start date comes back from the save as a validation error.
        /// </summary>
        protected void EndDateSection()
        {
            ChangeState(true, this.endDateSection);
            this.endDateSection.ValueHint = null;

            this.endDateSection.Value = CurrentItem.EndDate.HasValue ? TimeHelper.DisplayDateFormat(CurrentItem.EndDate.Value) : null;

            this.PermissionForEdit(this.endDateSection);
        }

        protected void CalculatedHourConsumptionSection()
        {
            // Users who are not privileged and are editing get no value loaded and no edit
            // permission applied. Visibility is still decided separately by
            // ShowCalculatedHourConsumption. The same pattern is used for the rate, cost and
            // permissions sections.
            if (!this.IsEditing || this.CurrentItem.PrivilegedUser)
            {
                // The int is turned into text with ToString, unlike the rate fields, which use
                // NumbersManager.Convert. A whole number such as 120 shows as "120", which the
                // NumberBoundFilter on this field accepts.
                this.calculatedHourConsumptionSection.Value = CurrentItem.CalculatedHourConsumption.HasValue ? CurrentItem.CalculatedHourConsumption.Value.ToString() : string.Empty;
                this.PermissionForEdit(this.calculatedHourConsumptionSection);
            }

            // Visibility is applied last and from its own flag, so a section can be visible but
            // unfilled, or filled but hidden.
            this.ChangeState(this.CurrentItem.ShowCalculatedHourConsumption, this.calculatedHourConsumptionSection);
        }

        protected void HourConsumptionSection()
        {
            // Shown only for saved projects that report ShowHourConsumption. AssignEvents
            // subscribes no handler to this field, so nothing here ever writes back into
            // CurrentItem.
            if (this.IsEditing && CurrentItem.ShowHourConsumption)
            {
                this.ChangeState(true, this.hourConsumptionSection);
                this.hourConsumptionSection.ValueHint = null;

                // A missing value gives null text, while the rate fields fall back to an empty
                // string.
                this.hourConsumptionSection.Value = CurrentItem.HourConsumption.HasValue
                    ? NumbersManager.Convert(CurrentItem.HourConsumption.Value)
                    : null;
				// Consumed hours are display-only, so the field is disabled no matter what CanEdit
				// says.
				this.hourConsumptionSection.Enabled = false;
			}
            else
            {
                this.ChangeState(false, this.hourConsumptionSection);
            }
        }

        protected void HourlyRateSection()
        {
            if (!this.IsEditing || this.CurrentItem.PrivilegedUser)
            {
                // NumbersManager.Convert formats the stored rate, and
                // HourlyRateSection_ValueChanged parses it back with ConvertToNullable<double>.
                // The two have to agree on the format for a loaded rate to survive an unchanged
                // round trip.
                hourlyRateSection.Value = CurrentItem.HourlyRate.HasValue ? NumbersManager.Convert(CurrentItem.HourlyRate.Value) : string.Empty;
                this.PermissionForEdit(hourlyRateSection);
            }

            ChangeState(this.CurrentItem.ShowHourlyRate, this.hourlyRateSection);
        }

        protected void InternalCostPerHourSection()
        {
            if (!this.IsEditing || CurrentItem.PrivilegedUser)
            {
                // Formatted and parsed the same way as the hourly rate, through
                // InternalCostPerHourSection_ValueChanged.
                internalCostPerHourSection.Value = CurrentItem.InternalCostPerHour.HasValue ? NumbersManager.Convert(CurrentItem.InternalCostPerHour.Value) : string.Empty;
                this.PermissionForEdit(internalCostPerHourSection);
            }

            ChangeState(this.CurrentItem.ShowInternalCostPerHour, this.internalCostPerHourSection);
        }

        protected void PermissionsSection()
        {
            if (!IsEditing || CurrentItem.PrivilegedUser)
            {
                // A field that is hidden still exists. The value is only populated when the field
                // can be shown, and the last line sets visibility regardless.
                permissionsSection.ValueHint = null;

                // Users must be non-null here, because Count is read directly. With zero users the
                // value is null, with one it is that user's name, and with more it is the
                // CountSelected text.
                var pCount = CurrentItem.Users.Count;
                permissionsSection.ValueHint = null;
                if (pCount == 0)
                {
                    permissionsSection.Value = null;
                }
                else if (pCount == 1)
                {
                    permissionsSection.Value = CurrentItem.Users[0].Name;
                }
                else
                {
                    permissionsSection.Value = string.Format(LocalizationManager.Translate("CountSelected"), pCount);
                }

                PermissionForEdit(permissionsSection);
            }

            ChangeState(this.CurrentItem.ShowPermissions, this.permissionsSection);
        }

        protected void ActivitiesSection()
        {
            // The hint is cleared before the branch, so it is empty whether the row ends up shown
            // or hidden.
            activitiesSection.ValueHint = null;
            // Unlike the rate and permission sections, an editor who is not privileged gets this
            // row hidden outright, not just left unfilled. Otherwise ShowWorkDedscription decides.
            if (!IsEditing || CurrentItem.PrivilegedUser)
            {
                if (CurrentItem.ShowWorkDedscription)
                {
                    ChangeState(true, this.activitiesSection);

                    // WorkDescriptions must be non-null when the row is shown. The count picks
                    // between empty, a single name and the CountSelected text, as in
                    // DepartmentSection.
                    var qCount = CurrentItem.WorkDescriptions.Count;
                    if (qCount == 0)
                    {
                        this.activitiesSection.Value = null;
                    }
                    else if (qCount == 1)
                    {
                        this.activitiesSection.Value = CurrentItem.WorkDescriptions[0].Name;
                    }
                    else
                    {
                        this.activitiesSection.Value = string.Format(LocalizationManager.Translate("CountSelected"), qCount);
                    }

                    PermissionForEdit(this.activitiesSection);
                }
                else
                {
                    ChangeState(false, this.activitiesSection);
                }
            }
            else
            {
                ChangeState(false, this.activitiesSection);
            }
        }

        protected void FinishedSection()
        {
            // Only saved projects show the Finished check. Its state is written back by
            // FinishedSection_ValueChanged.
            if (IsEditing)
            {
                ChangeState(true, this.finishedSection);
                this.finishedSection.Value = this.CurrentItem.Finished;
                this.PermissionForEdit(this.finishedSection);
            }
            else
            {
                ChangeState(false, this.finishedSection);
            }
        }

        protected void DoneSection()
        {
            // This check is bound to CurrentItem.Inactive, not to a property named after the
            // section. Only privileged users editing a saved project see it, and
            // DoneSection_ValueChanged writes it back to Inactive.
            if (IsEditing && CurrentItem.PrivilegedUser)
            {
                ChangeState(true, this.doneSection);
                this.doneSection.Value = this.CurrentItem.Inactive;
                this.PermissionForEdit(this.doneSection);
            }
            else
            {
                ChangeState(false, this.doneSection);
            }
        }

        protected void AbsenceSection()
        {
            // Unlike Finished and Done, this check depends only on ShowAbsence, so it can appear
            // for new projects too.
            if (this.CurrentItem.ShowAbsence)
            {
                ChangeState(true, this.absenceSection);
                this.absenceSection.Value = this.CurrentItem.IsAbsence;
                this.PermissionForEdit(this.absenceSection);
            }
            else
            {
                ChangeState(false, this.absenceSection);
            }
        }

        protected void ShowSubProjectsSection()
        {
            if (IsEditing && CurrentItem.ShowSubprojects)
            {
                ChangeState(true, this.showSubProjectsSection);
                // Shows the view model's SubProjectCount. The row is enabled even when CanEdit is
                // false, because tapping it only loads and opens the subproject list.
                this.showSubProjectsSection.Value = this.ViewModel.SubProjectCount.ToString();
                this.showSubProjectsSection.Enabled = true;
            }
            else
            {
                ChangeState(false, this.showSubProjectsSection);
            }
        }

        /// <summary>
        /// OnResume runs this again, so whatever contact data CurrentItem holds at that moment
        /// replaces what the section showed.
        /// </summary>
        protected void ProjectManagerSection()
        {
            this.ChangeState(true, this.projectManagerSection);
            // Auto-linking of the contact fields is turned off for roles 1 and 7 and on for every
            // other role. The employer section uses the same rule.
            this.projectManagerSection.UseAutoLink = Settings.Instance.UserObject.User.Role != 1 && Settings.Instance.UserObject.User.Role != 7;
            // With a display name the title becomes the translated label, a space and the name in
            // brackets. Without one it is the label and a space. TitleMaxLines of 2 lets a long
            // name wrap onto a second line.
            this.projectManagerSection.Title = $"{LocalizationManager.Translate("ProjectManager")} {(string.IsNullOrEmpty(CurrentItem.ProjectManagerDisplayName) ? string.Empty : $"({CurrentItem.ProjectManagerDisplayName})")}";
            this.projectManagerSection.TitleMaxLines = 2;
            this.projectManagerSection.Name = CurrentItem.ProjectManagerName;
            this.projectManagerSection.Email = CurrentItem.ProjectManagerEmail;
            this.projectManagerSection.Phone = CurrentItem.ProjectManagerPhone;
            // Edit permission is passed through the section's own PermissionForEdit property
            // instead of Enabled. It uses the same rule as the page method: new projects are
            // always editable, saved ones follow CanEdit.
            this.projectManagerSection.PermissionForEdit = !IsEditing || CurrentItem.CanEdit;
        }

        /// <summary>
        /// Same layout and rules as ProjectManagerSection, using the employer fields and the
        /// Employer label.
        /// </summary>
        protected void EmployerSection()
        {
            this.ChangeState(true, this.employerSection);
            this.employerSection.Title = $"{LocalizationManager.Translate("Employer")} {(string.IsNullOrEmpty(CurrentItem.EmployerDisplayName) ? string.Empty : $"({CurrentItem.EmployerDisplayName})")}";
            this.employerSection.TitleMaxLines = 2;
            this.employerSection.UseAutoLink = Settings.Instance.UserObject.User.Role != 1 && Settings.Instance.UserObject.User.Role != 7;
            this.employerSection.Name = CurrentItem.EmployerName;
            this.employerSection.Email = CurrentItem.EmployerEmail;
            this.employerSection.Phone = CurrentItem.EmployerPhone;
            this.employerSection.PermissionForEdit = !IsEditing || CurrentItem.CanEdit;
        }

        protected void FooterSection()
        {
            // For a saved project without CanEdit the whole footer is hidden, so read-only users
            // see neither save nor cancel. New projects always show it, and the save text tells
            // creating apart from updating.
            if (IsEditing)
            {
                this.saveButton.Text = LocalizationManager.Translate("SaveChanges");
                this.ChangeState(CurrentItem.CanEdit, this.footerPanelSection);
            }
            else
            {
                this.saveButton.Text = LocalizationManager.Translate("Save");
                this.ChangeState(true, this.footerPanelSection);
            }
            
            // The button states start from CurrentItem.Changed. After that, EditStateChanged keeps
            // them in sync.
            this.saveButton.Enabled = CurrentItem.Changed;
            this.cancelButton.Visibility = CurrentItem.Changed ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Every += here needs a matching -= in UnassignEvents. Reload unassigns and then assigns
        /// again, so a handler missing from UnassignEvents would end up attached twice and run
        /// twice per change.
        /// </summary>
        protected override void AssignEvents()
        {
            projectNameSection.ValueChanged += ProjectNameSection_ValueChanged;
            projectNumberSection.ValueChanged += ProjectNumberSection_ValueChanged;
            projectNumberSection.FindNumberAction += ProjectNumberSection_FindNumberAction;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            invoiceCalculationNoteSection.ValueChanged += InvoiceCalculationNoteSection_ValueChanged;
            positionSection.SetPositionClicked += PositionSection_SetPositionClicked;
            sendSmsSection.ButtonClicked += SendSmsSection_SendSmsButtonClick;
            linkToDocumentsSection.ValueChanged += LinkToDocumentsSection_ValueChanged;
            projectPlaceSection.ValueChanged += ProjectPlaceSection_ValueChanged;
            customerSection.RowClicked += CustomerSection_RowClicked;
            departmentSection.RowClicked += DepartmentSection_RowClicked;
            startDateSection.RowClicked += StartDateSection_RowClicked;
            endDateSection.RowClicked += EndDateSectionn_RowClicked;
            calculatedHourConsumptionSection.ValueChanged += CalculatedHourConsumptionSection_ValueChanged;
            hourlyRateSection.ValueChanged += HourlyRateSection_ValueChanged;
            internalCostPerHourSection.ValueChanged += InternalCostPerHourSection_ValueChanged;
            permissionsSection.RowClicked += PermissionsSection_RowClicked;
            activitiesSection.RowClicked += ActivitiesSection_RowClicked;
            finishedSection.ValueChanged += FinishedSection_ValueChanged;
            doneSection.ValueChanged += DoneSection_ValueChanged;
            absenceSection.ValueChanged += AbsenceSection_ValueChanged;
            showSubProjectsSection.RowClicked += ShowSubProjectsSection_RowClicked;
            projectManagerSection.ValueChanged += ProjectManagerSection_ValueChanged;
            employerSection.ValueChanged += EmployerSection_ValueChanged;
            // Both go-to buttons are subscribed, even though DocumentsSection may have left its
            // row hidden.
            linkToDocumentsSection.GoToButtonClick += LinkToDocumentsSection_GoToButtonClick;
            documentsSection.GoToButtonClick += DocumentsSection_GoToButtonClick;

            cancelButton.Click += CancelButton_Click;
            saveButton.Click += SaveButton_Click;

            // CurrentItem can be absent here, so the edit-state subscription is guarded.
            // UnassignEvents must stay symmetric with this.
            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged += ViewModel_CurrentItem_EditStateChanged;
            }
        }

        /// <summary>
        /// Mirror of AssignEvents, handler for handler, including the guarded EditStateChanged
        /// subscription on the item current at this moment.
        /// </summary>
        protected override void UnassignEvents()
        {
            projectNameSection.ValueChanged -= ProjectNameSection_ValueChanged;
            projectNumberSection.ValueChanged -= ProjectNumberSection_ValueChanged;
            projectNumberSection.FindNumberAction -= ProjectNumberSection_FindNumberAction;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            invoiceCalculationNoteSection.ValueChanged -= InvoiceCalculationNoteSection_ValueChanged;
            positionSection.SetPositionClicked -= PositionSection_SetPositionClicked;
            linkToDocumentsSection.ValueChanged -= LinkToDocumentsSection_ValueChanged;
            projectPlaceSection.ValueChanged -= ProjectPlaceSection_ValueChanged;
            sendSmsSection.ButtonClicked -= SendSmsSection_SendSmsButtonClick;
            customerSection.RowClicked -= CustomerSection_RowClicked;
            departmentSection.RowClicked -= DepartmentSection_RowClicked;
            startDateSection.RowClicked -= StartDateSection_RowClicked;
            endDateSection.RowClicked -= EndDateSectionn_RowClicked;
            calculatedHourConsumptionSection.ValueChanged -= CalculatedHourConsumptionSection_ValueChanged;
            hourlyRateSection.ValueChanged -= HourlyRateSection_ValueChanged;
            internalCostPerHourSection.ValueChanged -= InternalCostPerHourSection_ValueChanged;
            permissionsSection.RowClicked -= PermissionsSection_RowClicked;
            activitiesSection.RowClicked -= ActivitiesSection_RowClicked;
            finishedSection.ValueChanged -= FinishedSection_ValueChanged;
            doneSection.ValueChanged -= DoneSection_ValueChanged;
            absenceSection.ValueChanged -= AbsenceSection_ValueChanged;
            showSubProjectsSection.RowClicked -= ShowSubProjectsSection_RowClicked;
            projectManagerSection.ValueChanged -= ProjectManagerSection_ValueChanged;
            employerSection.ValueChanged -= EmployerSection_ValueChanged;
            linkToDocumentsSection.GoToButtonClick -= LinkToDocumentsSection_GoToButtonClick;
            documentsSection.GoToButtonClick -= DocumentsSection_GoToButtonClick;

            cancelButton.Click -= CancelButton_Click;
            saveButton.Click -= SaveButton_Click;

            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged -= ViewModel_CurrentItem_EditStateChanged;
            }
        }

        /// <summary>
        /// The map picker is opened on the current position. A result only replaces MapPosition
        /// when selectedFromMap is true; otherwise the stored position is left as it was.
        /// </summary>
        protected void PositionSection_SetPositionClicked(object sender, EventArgs e)
        {
            // Only a position picked on the map is stored. A result that is not a LocationPoint
            // becomes null through the "as" cast. The picker is editable for new projects or when
            // CanEdit is set.
            NavigationManager.ForwardToUniversalGPSPage((result, selectedFromMap) =>
                                                        {
            if (selectedFromMap)
            {
                // this view only allows to set a LocationPoint
                CurrentItem.MapPosition = result as LocationPoint;
            }
        },
                                                        CurrentItem.MapPosition,
                                                        !this.IsEditing || this.CurrentItem.CanEdit,
                                                        true);
        }

        protected void CustomerSection_RowClicked(object sender, EventArgs e)
        {
            // The plus-button callback for the customer list. It prepares a new customer in the
            // view model and opens NewCustomerPage only after CreateNewCustomerAsync has
            // completed.
            var createCustomerCallback = new Action(async () =>
                                                    {
                await this.ViewModel.CreateNewCustomerAsync();

                NavigationManager.Forward(typeof(NewCustomerPage<ProjectsViewModel>));
            });

            // -1 means no customer is selected yet. The collection context depends on whether the
            // project already has an id.
            this.UniversalSelectPage(CurrentItem.Customer != null ? CurrentItem.Customer.Id : -1,
                                     CurrentItem.Id > 0 ? CollectionContext.Customers : CollectionContext.CustomersActive,
                                     NotificationType.Projects__Customers,
                                     LocalizationManager.Translate("Customers"),
                                     createCustomerCallback);
        }

        /// <summary>
        /// Departments use the shared multi-select with their own context and notification type, so
        /// the picker lists and toggles departments.
        /// </summary>
        protected void DepartmentSection_RowClicked(object sender, EventArgs e)
        {
            this.UniversalMultiSelectPage(CollectionContext.Departments, NotificationType.Projects__Departments);
        }

        protected void StartDateSection_RowClicked(object sender, EventArgs e)
        {
            ResultDateTimeCallback resultDateTimeCallback = new ResultDateTimeCallback(async (DateTime result) =>
                                                                                       {
                // The chosen date is written straight into CurrentItem with no check against
                // EndDate. An end-before-start error only shows up on save, as
                // EndDateShouldBeBiggerThanStartDate.
                CurrentItem.StartDate = result;
            });

            // DateTime.MinValue is passed when no date is set, so the calendar has a value to open
            // on.
            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(CurrentItem.StartDate.HasValue ? CurrentItem.StartDate.Value : DateTime.MinValue, 
                                                                         resultDateTimeCallback);
        }

        protected void EndDateSectionn_RowClicked(object sender, EventArgs e)
        {
            ResultDateTimeCallback resultDateTimeCallback = new ResultDateTimeCallback(async (DateTime result) =>
                                                                                       {
                // Same as the start date callback, writing EndDate.
                CurrentItem.EndDate = result;
            });

            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(CurrentItem.EndDate.HasValue ? CurrentItem.EndDate.Value : DateTime.MinValue, 
                                                                         resultDateTimeCallback);
        }

        protected void PermissionsSection_RowClicked(object sender, EventArgs e)
        {
            // Permissions set MultipleCollectionContext directly and call the multi-select with no
            // arguments, so CollectionContext and the notification type stay as they were.
            ViewModel.MultipleCollectionContext = CollectionContext.Permissions;
            this.UniversalMultiSelectPage();
        }

        /// <summary>
        /// Activities map to the WorkDescriptions context of the shared multi-select.
        /// </summary>
        protected void ActivitiesSection_RowClicked(object sender, EventArgs e)
        {
            this.UniversalMultiSelectPage(CollectionContext.WorkDescriptions, NotificationType.Projects__WorkDescriptions);
        }

        /// <summary>
        /// The three check handlers copy IsChecked straight into CurrentItem. Finished writes
        /// Finished, Done writes Inactive, and Absence writes IsAbsence.
        /// </summary>
        protected void FinishedSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CurrentItem.Finished = e.IsChecked;
        }

        protected void DoneSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CurrentItem.Inactive = e.IsChecked;
        }

        protected void AbsenceSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CurrentItem.IsAbsence = e.IsChecked;
        }

        protected async void ShowSubProjectsSection_RowClicked(object sender, EventArgs e)
        {
            var subProjectViewModel = SubProjectsViewModel.Instance;
            // The current project is handed to the subprojects view model singleton before
            // GetInitializeAsync is called on the same instance.
            subProjectViewModel.SetCurrentProjectForSubprojects(this.CurrentItem);

            var result = await subProjectViewModel.GetInitializeAsync();
            // On failure the progress indicator is ended, although this handler never started one.
            // The alert is shown and the page does not navigate.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            // Navigation happens only after the subproject load succeeded.
            // SubprojectSource.ProjectDetails is passed on so the overview page knows it was
            // opened from here.
            NavigationManager.Forward(typeof(SubProjectOverviewPage), false, SubprojectSource.ProjectDetails);
        }

        protected async void ProjectNumberSection_FindNumberAction(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            // The field is refreshed from CurrentItem.Number after a successful call, so the
            // fetched number is expected in CurrentItem, not in the result. Setting the field then
            // fires ProjectNumberSection_ValueChanged, which writes the same number back.
            var result = await ViewModel.GetProjectNumber();

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // ProgressManager.End is called in both branches before any UI follows, so the
                // indicator never stays up after the request.
                ProgressManager.End();
                this.projectNumberSection.Value = CurrentItem.Number;

            }
            else
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
        }

        protected void LinkToDocumentsSection_GoToButtonClick(object sender, EventArgs e)
        {
            string url = string.Empty;

            if (!string.IsNullOrEmpty(CurrentItem.LinkToDocuments))
            {
                url = CurrentItem.LinkToDocuments.Trim();
            }
    
            if (global::Android.Util.Patterns.WebUrl.Matcher(url).Matches())
            {
                 // If the url does not contain http -> add http.
                if(!url.StartsWith("http://") && !url.StartsWith("https://"))
                    url = $"http://{url}";

                // The URL is handed to whatever app handles ACTION_VIEW for it, usually a browser.
                Intent i = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
                StartActivity(i);
            }
            else
            {
                AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("InvalidUrl"), LocalizationManager.Translate("Ok"));
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// The text handlers copy the field's whole current value into CurrentItem on every text
        /// change, not just the typed delta.
        /// </summary>
        protected void ProjectNameSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Name = projectNameSection.Value;
        }

        private void SendSmsSection_SendSmsButtonClick(object sender, EventArgs e)
        {
            try
            {
                var intent = new Intent(Intent.ActionView);
                // An empty sms: URI with an sms_body extra opens a messaging app with the code
                // prefilled and no recipient. If no app can handle the intent, the exception is
                // caught and a toast is shown.
                intent.SetData(global::Android.Net.Uri.Parse("sms:"));
                intent.PutExtra("sms_body", this.sendSmsSection.Value);
                StartActivity(intent);
            }
            catch (Exception)
            {
                Toast.MakeText(global::Android.App.Application.Context, ViewModelBase.StringService.UnexpectedError, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Also fires when ProjectNumberSection_FindNumberAction sets the fetched number into the
        /// field.
        /// </summary>
        protected void ProjectNumberSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Number = projectNumberSection.Value;
        }

        protected void CommentSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Comment = commentSection.Value;
        }

        /// <summary>
        /// Writes the note even though InvoiceCalculationNoteSection never sets this field's
        /// enabled state.
        /// </summary>
        protected void InvoiceCalculationNoteSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.InvoiceCalculationNote = invoiceCalculationNoteSection.Value;
        }

        /// <summary>
        /// e.Input says which of the three inner inputs changed. The matching CurrentItem property
        /// is updated, and any other input value only rebuilds the title.
        /// </summary>
        protected void ProjectManagerSection_ValueChanged(object sender, MidaToFieldExpandableInfoEditType1View.ValueChangedEventArgs e)
        {
            switch (e.Input)
            {
                case MidaToFieldExpandableInfoEditType1View.Input.Name:
                    CurrentItem.ProjectManagerName = e.Text;
                    break;
                case MidaToFieldExpandableInfoEditType1View.Input.Email:
                    CurrentItem.ProjectManagerEmail = e.Text;
                    break;
                case MidaToFieldExpandableInfoEditType1View.Input.Phone:
                    CurrentItem.ProjectManagerPhone = e.Text;
                    break;
            }
            // The title is rebuilt after every edit because the display name in brackets is read
            // from CurrentItem, and an empty display name drops the brackets. The trailing space
            // stays.
            this.projectManagerSection.Title = $"{LocalizationManager.Translate("ProjectManager")} {(string.IsNullOrEmpty(CurrentItem.ProjectManagerDisplayName) ? string.Empty : $"({CurrentItem.ProjectManagerDisplayName})")}";
        }

        /// <summary>
        /// Mirror of ProjectManagerSection_ValueChanged, writing the employer name, email and phone
        /// and rebuilding the Employer title.
        /// </summary>
        protected void EmployerSection_ValueChanged(object sender, MidaToFieldExpandableInfoEditType1View.ValueChangedEventArgs e)
        {
            switch (e.Input)
            {
                case MidaToFieldExpandableInfoEditType1View.Input.Name:
                    CurrentItem.EmployerName = e.Text;
                    break;
                case MidaToFieldExpandableInfoEditType1View.Input.Email:
                    CurrentItem.EmployerEmail = e.Text;
                    break;
                case MidaToFieldExpandableInfoEditType1View.Input.Phone:
                    CurrentItem.EmployerPhone = e.Text;
                    break;
            }
            
            this.employerSection.Title = $"{LocalizationManager.Translate("Employer")} {(string.IsNullOrEmpty(CurrentItem.EmployerDisplayName) ? string.Empty : $"({CurrentItem.EmployerDisplayName})")}";
        }

        /// <summary>
        /// Stores the raw text. Trimming and adding a scheme happen only when the go-to button is
        /// tapped.
        /// </summary>
        protected void LinkToDocumentsSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            this.CurrentItem.LinkToDocuments = linkToDocumentsSection.Value;
        }

        /// <summary>
        /// The progress message is empty, so only the indicator shows. End runs before the result
        /// check, so it stops on both paths. On failure the error, including the localized
        /// root-folder message from HandleClickAsync, goes to an alarm toast with a 2000 duration.
        /// </summary>
        private async void DocumentsSection_GoToButtonClick(object sender, EventArgs e)
        {
            ProgressManager.Message("");
            var result = await this.HandleClickAsync();
            ProgressManager.End();

            if(result.StatusCode == System.Net.HttpStatusCode.OK)
                NavigationManager.ForwardToDocumentsUniversalPage(ViewModel);
            else
                ToasterManager.Show(ToasterType.Alarm, result.Error, null, 2000);
        }

        /// <summary>
        /// A root folder is created first when the project has none. A failed creation replaces the
        /// server error with a localized message and returns before any folder lookup. In both
        /// paths the folder is then fetched.
        /// </summary>
        private async Task<BaseResult> HandleClickAsync()
        {
            BaseResult result = new BaseResult();
            bool success = false;
            if (string.IsNullOrWhiteSpace(CurrentItem.DCProjectRootNodeId))
            {
                // Uses the saved project's Id. This path is reached only from the documents row,
                // which is hidden for new projects.
                var createfolder = await ViewModel.CreateDocumentCenter(this.CurrentItem.Id);
                if (createfolder.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    createfolder.Error = LocalizationManager.Translate("RootCouldNotBeCreated");
                    return createfolder;
                }
                success = true;
            }
            else
            {
                success = true;
            }

            if(success)
            {
                // The folder result is returned as is, so its status decides whether
                // DocumentsSection_GoToButtonClick navigates or shows the error.
                result = await ViewModel.GetProjectFolderAsync();
            }
            return result;
        }

        protected void ProjectPlaceSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.ProjectPlace = this.projectPlaceSection.Value;
        }

        /// <summary>
        /// Empty text clears the stored value to null. Other text goes through
        /// ConvertToNullable&lt;int&gt;, and the NumberBoundFilter has already kept typed input to
        /// whole numbers from 0 to int.MaxValue.
        /// </summary>
        protected void CalculatedHourConsumptionSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.calculatedHourConsumptionSection.Value))
            {
                this.CurrentItem.CalculatedHourConsumption = null;
            }
            else
            {
                this.CurrentItem.CalculatedHourConsumption = NumbersManager.ConvertToNullable<int>(this.calculatedHourConsumptionSection.Value);
            }
        }

        /// <summary>
        /// Empty text stores null. Other text is parsed as a double after the
        /// DecimalDigitsInputFilter has limited input, so a value like 1234.56 gets through.
        /// </summary>
        protected void HourlyRateSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(hourlyRateSection.Value))
            {
                CurrentItem.HourlyRate = null;
            }
            else
            {
                CurrentItem.HourlyRate = NumbersManager.ConvertToNullable<double>(hourlyRateSection.Value);
            }
        }

        /// <summary>
        /// Same empty-to-null rule and double parsing as the hourly rate.
        /// </summary>
        protected void InternalCostPerHourSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(internalCostPerHourSection.Value))
            {
                CurrentItem.InternalCostPerHour = null;
            }
            else
            {
                CurrentItem.InternalCostPerHour = NumbersManager.ConvertToNullable<double>(internalCostPerHourSection.Value);
            }
        }

        /// <summary>
        /// Receives the flag by ref from CurrentItem's EditStateChanged event and only reads it.
        /// Save is enabled and Cancel is shown exactly while there are unsaved changes, which
        /// continues the start state set in FooterSection.
        /// </summary>
        public void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
        {
            this.saveButton.Enabled = changed;
            this.cancelButton.Visibility = changed ? ViewStates.Visible : ViewStates.Gone;
        }

        protected void CancelButton_Click(object sender, EventArgs e)
        {
            // A confirmation dialog with No and Yes buttons. The first action is null, so choosing
            // No only closes the dialog and keeps the edits.
            AlertManager.Show(LocalizationManager.Translate("Warning"),
                              LocalizationManager.Translate("CancelTransportationRegistrationAlert"),
                              LocalizationManager.Translate("No"), LocalizationManager.Translate("Yes"), null, async () =>
                                                                                                                     {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                // Same arguments as ForceCancelModelCallback. On success Reload repaints the form
                // from the item as the view model now holds it.
                var result = await ViewModel.CancelCurrentItemAsync(true, true);

                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    this.Reload();
                }
                else
                {
                    ProgressManager.End();
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
            });
        }

        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            // Save is disabled while the request runs so a second tap cannot start a parallel
            // save. It is re-enabled only on failure. On success the page either navigates back or
            // reloads.
            this.saveButton.Enabled = false;
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            // SaveCurrentItemAsync sends CurrentItem as the handlers filled it. The page does no
            // validation of its own and relies on a NotAcceptable result to point at a field.
            var result = await ViewModel.SaveCurrentItemAsync();

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The success UI is wrapped in an Action so it can be posted. ProgressManager.End
                // runs inside it, so the indicator stays up through the 200 delay.
                var del = new Action(() =>
                                     {
                    ProgressManager.End();

                    // IsEditing is read after the save, so its value depends on CurrentItem.Id at
                    // that moment. An edited project goes back one page. A new project reloads the
                    // form.
                    if (IsEditing)
                    {
                        ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("ProjectUpdated"), () => { NavigationManager.Backward(false, 1); }, 2000);
                    }
                    else
                    {
                        ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("ProjectSaved"), () => { this.Reload(); }, 2000);
                    }
                });
                // The success toast is posted with a short delay and goes through View?. If the
                // fragment has lost its view by then, nothing is shown.
                View?.PostDelayed(del, 200);
            }
            else
            {
                ProgressManager.End();
                this.saveButton.Enabled = true;
                
                // NotAcceptable is treated as a field validation failure carrying
                // InvalidMemberType. Every other failure status is shown only as a generic alert.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                                                                          {
                        // The scroll target is built from offsets relative to parents.
                        // stackTableView.Top is the base offset. Sections inside the details panel
                        // also add that panel's Top and HeaderHeight, because their own Top is
                        // measured inside the panel. For example, with a table at 40, a panel at
                        // 300 with a header of 56, and endDate at 120, the scroll goes to
                        // 40+300+56+120 = 516.
                        var scrollView = this.View as ScrollView;
                        var adjust = this.stackTableView.Top;

                        if (scrollView != null)
                        {
                            View adjustView = null;

                            switch (result.InvalidMemberType)
                            {
                                case ProjectValidationErrorCode.ProjectNameIsRequired:
                                    adjustView = this.projectNameSection;
                                    break;
                                case ProjectValidationErrorCode.ProjectNumberIsRequired:
                                    adjustView = this.projectNumberSection;
                                    break;
                                case ProjectValidationErrorCode.ProjectNumberIsAlreadyInUse:
                                    adjustView = this.projectNumberSection;
                                    break;
                                case ProjectValidationErrorCode.EndDateShouldBeBiggerThanStartDate:
                                    // This field sits inside the expandable details panel, so the
                                    // panel's offset and header height are added.
                                    adjust = adjust + this.detailsExpandableView.Top + this.detailsExpandableView.HeaderHeight;
                                    adjustView = this.endDateSection;
                                    break;
                                case ProjectValidationErrorCode.InvalidCustomer:
                                    adjust = adjust + this.detailsExpandableView.Top + this.detailsExpandableView.HeaderHeight;
                                    adjustView = this.customerSection;
                                    break;
                                case ProjectValidationErrorCode.ClientCompanyEmailIsInvalid:
                                    // For the contact blocks, AlarmField picks which inner input
                                    // gets marked, here the email input, before Alarm is called
                                    // below.
                                    this.employerSection.AlarmField = MidaToFieldExpandableInfoEditType1View.Input.Email;
                                    adjust = adjust + this.detailsExpandableView.Top + this.detailsExpandableView.HeaderHeight;
                                    adjustView = this.employerSection;
                                    break;
                                case ProjectValidationErrorCode.ProjectOwnerEmailIsInvalid:
                                    this.projectManagerSection.AlarmField = MidaToFieldExpandableInfoEditType1View.Input.Email;
                                    adjust = adjust + this.detailsExpandableView.Top + this.detailsExpandableView.HeaderHeight;
                                    adjustView = this.projectManagerSection;
                                    break;
                            }

                            // Validation codes not listed above leave adjustView null. In that
                            // case the page neither scrolls nor marks any field.
                            if (adjustView != null)
                            {
                                // The target is the accumulated parent offset plus the field's own
                                // Top. The ChangeState calls hide rows as Gone, so hidden sections
                                // add nothing to these Top values.
                                scrollView.SmoothScrollTo(0, adjust + adjustView.Top);

                                (adjustView as IValidationField).Alarm(true);
                            }
                        }
                    },
                    2000);
                }
                else
                {
                    // Any non-OK status other than NotAcceptable shows the server's title and
                    // error in a plain alert, and the form stays as it was with Save enabled
                    // again.
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
            }
        }

        /// <summary>
        /// Called after a successful save of a new project and after a confirmed cancel. It
        /// rebuilds every section from the current CurrentItem and scrolls back to the top.
        /// </summary>
        public void Reload()
        {
            // Order matters here. The static view state is cleared first so UpdateExpandedState
            // collapses everything. Events are unassigned before Initialize so that writing
            // section values does not fire ValueChanged handlers that would push the same values
            // back into CurrentItem and mark it changed. Events are reassigned only at the end.
            Erase();
            this.UnassignEvents();

            // Initialize also resets both cancel callbacks, which is harmless because they capture
            // only this page.
            this.Initialize();
            this.UpdateExpandedState();

            var scrollView = this.View as ScrollView;
            if (scrollView != null)
            {
                // The scroll is posted so it runs after the re-initialised sections have been laid
                // out. Otherwise the target offset would refer to the old layout.
                scrollView.Post(() =>
                {
                    scrollView.SmoothScrollTo(0, 0);
                });
            }

            // The handlers come back only after all values are written, including the
            // EditStateChanged subscription on the item current at this point.
            this.AssignEvents();
        }
        #endregion

        #region additional ui logic
        /// <summary>
        /// Uses Gone rather than Invisible, so hidden sections take no space and later sections
        /// move up. The scroll maths in SaveButton_Click reads Top values that depend on this.
        /// </summary>
        protected void ChangeState(bool isAvailable, View section)
        {
            section.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// New projects are always editable. Existing ones follow CurrentItem.CanEdit.
        /// </summary>
        protected void PermissionForEdit(View view)
        {
            if (IsEditing)
            {
                view.Enabled = CurrentItem.CanEdit;
            }
            else
            {
                view.Enabled = true;
            }
        }

        /// <summary>
        /// Callers that pass CollectionContext.None keep whatever context the view model already
        /// has. The callbacks toggle, commit or reset selections in the view model's context-aware
        /// collection.
        /// </summary>
        protected void UniversalMultiSelectPage(CollectionContext collectionContext = CollectionContext.None, NotificationType notificationType = (NotificationType)(-1))
        {
            if (collectionContext != CollectionContext.None)
            {
                // The notification type is only set together with the context. When the context is
                // None both keep their earlier values, which PermissionsSection_RowClicked depends
                // on.
                ViewModel.CollectionContext = collectionContext;
                ViewModel.CurrentNotificationType = notificationType;
            }

            Action<int> itemSelectedCallback = (int position) =>
                                               {
                // The position is an index into the collection as it is currently filtered, so it
                // is only valid against the same search term.
                var node = ViewModel.ContextAwareMultipleCollection[position];
                // Each tap toggles the node, so tapping a selected entry deselects it.
                ViewModel.ContextAwareMultipleCollectionChangeSelectState(node, !node.LogicAttributeIsSelected);
            };

            Action acceptCollectionChangeCallback = () =>
                                                    {
                // Commit keeps the toggled selection and Reset discards it. The multi-select page
                // decides which of the two to call.
                ViewModel.ContextAwareMultipleCollectionCommit();
            };

            Action rollBackCollectionChangeCallback = () =>
                                                      {
                ViewModel.ContextAwareMultipleCollectionReset();
            };

            SearchTermCallback searchTermCallback = (string searchTerm) =>
                                                    {
                // The term is stored before the collection is read, so the page gets the
                // collection as it stands after the term was set.
                ViewModel.ContextAwareMultipleSearchTerm = searchTerm;
                return ViewModel.ContextAwareMultipleCollection;
            };

            RefreshCallback refreshCallback = new RefreshCallback(async () =>
                                                                   {
                var result = await ViewModel.RefreshContextAwareMultipleCollectionAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }

                // The collection is returned even after a failed refresh, so the list keeps its
                // current contents.
                return ViewModel.ContextAwareMultipleCollection;
            });

            // The adapter starts on the collection as it is now. Later changes reach the page
            // through the search and refresh callbacks.
            var adapter = new UniversalMultiSelectAdapter(Activity, ViewModel.ContextAwareMultipleCollection);
            NavigationManager.ForwardToUniversalMultiSelectPage(itemSelectedCallback,
                                                                acceptCollectionChangeCallback,
                                                                adapter,
                                                                searchTermCallback,
                                                                refreshCallback,
                                                                rollBackCollectionChangeCallback,
                                                                pushListener: ViewModel);
        }

        /// <summary>
        /// Single-select counterpart of UniversalMultiSelectPage. id marks the chosen entry in the
        /// adapter, with -1 for none. The title goes to the page header, and titleIconCallback is
        /// wired to its plus button.
        /// </summary>
        protected void UniversalSelectPage(int id, CollectionContext collectionContext = CollectionContext.None, NotificationType notificationType = (NotificationType)(-1), string title = "", Action titleIconCallback = null)
        {
            if (collectionContext != CollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
                ViewModel.CurrentNotificationType = notificationType;
            }

            Action<int> itemSelectedCallback = (int position) =>
                                               {
                // Only the index into the current, filtered ContextAwareCollection is stored. Any
                // change to CurrentItem that follows from it happens inside the view model.
                ViewModel.ContextAwareSelectedIndex = position;
            };


            SearchTermCallback searchTermCallback = (string searchTerm) =>
                                                    {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            RefreshCallback refreshCallback = new RefreshCallback(async () =>
                                                                  {
                var result = await ViewModel.RefreshContextAwareCollectionAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }

                // As with the multi-select refresh, the collection is returned even after an
                // alert, so the list keeps showing its current entries.
                return ViewModel.ContextAwareCollection;
            });

            // The single-select adapter uses the UniversalSelectRow layout, and SelectedId lets it
            // mark the entry matching id.
            var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.UniversalSelectRow);
            adapter.SelectedId = id;
            NavigationManager.ForwardToUniversalSelectPage(itemSelectedCallback,
                                                           adapter,
                                                           searchTermCallback,
                                                           refreshCallback,
                                                           pushListener: ViewModel,
                                                           headerString: title,
                                                           plusClickCallback: titleIconCallback);
        }
        #endregion

        #region expandableView

        public void OnViewAttachedToWindow(View attachedView)
        {
            // Applied before layout as well as in the posted block, so the panel already has its
            // saved state on the first layout pass.
            this.detailsExpandableView.IsExpanded = DetailsExpanded;

            // The expanded state is applied again after a post because child positions are only
            // known once layout has run. The saved scroll offset is then restored one more post
            // later, so it is measured against the expanded or collapsed heights rather than the
            // pre-layout ones.
            this.detailsExpandableView.Post(() =>
            {
                this.UpdateExpandedState();
                attachedView.Post(() =>
                {
                    // attachedView is the root that registered the listener, so this restores the
                    // offset saved in ScrollPosition on the page's scroll container.
                    attachedView.ScrollTo(0, ScrollPosition);
                });
            });
        }

        /// <summary>
        /// Reads only the static flags. After Erase it collapses the details panel and both contact
        /// blocks.
        /// </summary>
        private void UpdateExpandedState()
        {
            this.detailsExpandableView.IsExpanded = DetailsExpanded;
            this.projectManagerSection.IsExpanded = ManagerExpanded;
            this.employerSection.IsExpanded = EmployerExpanded;
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            // The scroll offset and expand states are kept in static properties so they outlive
            // this fragment instance. Coming back to the page therefore reopens it where the user
            // left it, until Erase resets them.
            ScrollPosition = detachedView.ScrollY;
            // Read from the views, so a panel the user toggled is saved in its new state.
            DetailsExpanded = this.detailsExpandableView.IsExpanded;
            ManagerExpanded = this.projectManagerSection.IsExpanded;
            EmployerExpanded = this.employerSection.IsExpanded;
        }

        /// <summary>
        /// Static, so the saved state can be reset without a page instance. Reload calls it before
        /// rebuilding, which makes a reloaded form open at the top with every panel collapsed.
        /// </summary>
        public static void Erase()
        {
            ScrollPosition = 0;
            DetailsExpanded = false;
            ManagerExpanded = false;
            EmployerExpanded = false;
        }
        #endregion
    }
}
