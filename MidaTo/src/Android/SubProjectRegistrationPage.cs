/*
 * Create and edit form for one subproject, bound to SubProjectsViewModel.Instance.CurrentItem.
 * Initialize fills each field section from CurrentItem and sets visibility and enabled state from
 * IsEditing and CanEdit. Each ValueChanged handler writes its edit straight back into CurrentItem,
 * and CurrentItem's EditStateChanged event switches the save and cancel buttons. Project selection
 * opens a select page whose callbacks read the view model's context-aware collection, and the
 * position field opens a GPS page. Saving calls SaveCurrentItemAsync, scrolls to the offending
 * field on validation errors, and on success goes back or reloads depending on the source
 * parameter and edit mode.
 */
using System;
using System.Linq;
using global::Android.App;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using Newtonsoft.Json;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Results;
using global::Android.Graphics.Drawables;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.SubProjects;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Net;
using global::Android.Util;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Android.Pages;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class SubProjectRegistrationPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        #region  Properties

        public SubProjectsViewModel ViewModel => SubProjectsViewModel.Instance;

        public FullSubProject CurrentItem => ViewModel.CurrentItem;

        /// <summary>
        /// A new item can always be edited. An existing one can be edited only when it has a
        /// Project whose CanEdit is true; for example, Id 5 with a null Project gives false.
        /// </summary>
        public bool CanEdit => !IsEditing || (CurrentItem.Project != null && CurrentItem.Project.CanEdit);

        /// <summary>
        /// An Id above 0 marks an existing subproject; 0 or below means a new one.
        /// </summary>
        public bool IsEditing => CurrentItem.Id > 0;

        /// <summary>
        /// True when the device reports the telephony feature; it decides whether the SMS button is
        /// shown.
        /// </summary>
        private bool isAllowSendSms
        {
            get
            {
                PackageManager pm = this.Context.PackageManager;
                return pm.HasSystemFeature(PackageManager.FeatureTelephony);
            }
        }

        /// <summary>
        /// Static, so the value is shared by every instance of this page and survives a new
        /// instance: it is written when the view detaches and applied again when it attaches.
        /// </summary>
        public static int ScrollPosition {get;set;}

        #endregion

        private MidaToFieldSelectView projectSection;
        private MidaToFieldSelectView hoursSection;
        private MidaToFieldSingleLineEditView nameSection;
        private MidaToFieldSingleLineEditView invoiceCalculationNoteSection;
        private MidaToFieldFindNumberEditView subprojectNumberSection;
        private MidaToFieldLinkToDocumentsEditView linkToDocumentsSection;
        private MidaToFieldMultiLineEditView commentSection;
        private MidaToFieldPositionView positionSection;
        private MidaToStackTableView fieldsStackTableView;
        private MidaToTextView headerTextView;
        private MidaToButton saveButton;
        private MidaToButton cancelButton;
        private FrameLayout footerPanelSection;
        private MidaToFieldSelectViewWithButton sendSmsSection;

        #region Initialize

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.SubProjectRegistrationPage, null);
            // Registering the page as attach listener is what drives ScrollPosition saving and
            // restoring.
            view.AddOnAttachStateChangeListener(this);
            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.headerText);
            projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.projectSection);
            nameSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.nameSection);
            invoiceCalculationNoteSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.invoiceCalculationNoteSection);
            subprojectNumberSection = view.FindViewById<MidaToFieldFindNumberEditView>(Resource.Id.subprojectNumberSection);
            linkToDocumentsSection = view.FindViewById<MidaToFieldLinkToDocumentsEditView>(Resource.Id.linkToDocumentsSection);
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.commentSection);
            positionSection = view.FindViewById<MidaToFieldPositionView>(Resource.Id.positionSection);
            hoursSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.hoursSection);
            footerPanelSection = view.FindViewById<FrameLayout>(Resource.Id.footerPanelSection);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);
            cancelButton = view.FindViewById<MidaToButton>(Resource.Id.cancelButton);
            fieldsStackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.fieldsStackTableView);
            sendSmsSection = view.FindViewById<MidaToFieldSelectViewWithButton>(Resource.Id.sendSmsSection);

            Initialize();

            return view;
        }

        public void OnViewAttachedToWindow(View attachedView)
        {
            // Post queues the scroll on the view's message queue so it runs after the attach pass,
            // once the content has been laid out and can scroll.
            attachedView.Post(() =>  {
                attachedView.ScrollTo (0, ScrollPosition);
                });
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            ScrollPosition = detachedView.ScrollY;
        }

        /// <summary>
        /// Each section reads CurrentItem, so this must run after the view model holds the intended
        /// item. The cancel callbacks are set again on every call, so Reload refreshes them too.
        /// The two callbacks differ only in the second argument to CancelCurrentItemAsync. A
        /// loading message started here is ended by ViewModel_ProjectLoadingStateChanged.
        /// </summary>
        protected void Initialize()
        {
            HeaderSection();
            ProjectSection();
            SubProjectNameSection();
            SubProjectNumberSection();
            LinkToDocumentsSection();
            CommentSection();
            InvoiceCalculationNoteSection();
            PositionVisibilitySection();
            SendSmsSection();
            HoursVisibilitySection();
            FooterSection();

            TryCancelModelCallback = () => ViewModel.CancelCurrentItemAsync(true, false);
            ForceCancelModelCallback = () => ViewModel.CancelCurrentItemAsync(true, true);

            if (ViewModel.LoadingProject)
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            }
        }

        protected void FooterSection()
        {
            // For an existing item the footer shows only when it can be edited; for a new item it
            // always shows. Save needs both AllowAddSubProject and unsaved changes. For example,
            // editing an editable item with no changes shows the footer with Save disabled and
            // Cancel hidden.
            if (IsEditing)
            {
                saveButton.Text = LocalizationManager.Translate("SaveChanges");
                ChangeState(CanEdit, footerPanelSection);
            }
            else
            {
                saveButton.Text = LocalizationManager.Translate("Save");
                ChangeState(true, footerPanelSection);
            }

            saveButton.Enabled = ViewModel.AllowAddSubProject && CurrentItem.Changed;
            cancelButton.Visibility = CurrentItem.Changed ? ViewStates.Visible : ViewStates.Gone;
        }

        #endregion
        #region Subscribe View
        
        protected override void AssignEvents()
        {
            projectSection.RowClicked += ProjectSection_RowClicked;
            nameSection.ValueChanged += NameSection_ValueChanged;
            subprojectNumberSection.ValueChanged += SubprojectNumberSection_ValueChanged;
            subprojectNumberSection.FindNumberAction += SubprojectNumberSection_FindNumberAction;
            linkToDocumentsSection.ValueChanged += LinkToDocumentsSection_ValueChanged;
            linkToDocumentsSection.GoToButtonClick += LinkToDocumentsSection_GoToButtonClick;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            invoiceCalculationNoteSection.ValueChanged += InvoiceCalculationNoteSection_ValueChanged;
            positionSection.SetPositionClicked += PositionSection_RowClicked;
            sendSmsSection.ButtonClicked += SendSmsSection_SendSmsButtonClick;
            cancelButton.Click += CancelButton_Click;
            saveButton.Click += SaveButton_Click;

            // EditStateChanged keeps the buttons in step with edits made through the write-back
            // handlers below.
            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged += ViewModel_CurrentItem_EditStateChanged;
            }

            ViewModel.ProjectLoadingStateChanged += ViewModel_ProjectLoadingStateChanged;
        }

        protected override void UnassignEvents()
        {
            projectSection.RowClicked -= ProjectSection_RowClicked;
            nameSection.ValueChanged -= NameSection_ValueChanged;
            subprojectNumberSection.ValueChanged -= SubprojectNumberSection_ValueChanged;
            subprojectNumberSection.FindNumberAction -= SubprojectNumberSection_FindNumberAction;
            linkToDocumentsSection.ValueChanged -= LinkToDocumentsSection_ValueChanged;
            linkToDocumentsSection.GoToButtonClick -= LinkToDocumentsSection_GoToButtonClick;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            invoiceCalculationNoteSection.ValueChanged -= InvoiceCalculationNoteSection_ValueChanged;
            positionSection.SetPositionClicked -= PositionSection_RowClicked;
            sendSmsSection.ButtonClicked -= SendSmsSection_SendSmsButtonClick;
            cancelButton.Click -= CancelButton_Click;
            saveButton.Click -= SaveButton_Click;

            // This detaches from whatever CurrentItem is at this moment, so the handler is only
            // removed from the same object if CurrentItem has not been replaced since
            // AssignEvents.
            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged -= ViewModel_CurrentItem_EditStateChanged;
            }

            ViewModel.ProjectLoadingStateChanged -= ViewModel_ProjectLoadingStateChanged;
        }

        /// <summary>
        /// Handlers are detached while Initialize writes values into the fields, so those writes do
        /// not run the ValueChanged handlers and copy them back into CurrentItem. They are attached
        /// again at the end.
        /// </summary>
        public void Reload()
        {
            UnassignEvents();
            Initialize();

            var scrollView = View as ScrollView;
            if (scrollView != null)
            {
                // Posted so the scroll to the top runs after the refreshed sections have been laid
                // out.
                scrollView.Post(() => scrollView.SmoothScrollTo(0, 0));
            }

            AssignEvents();
        }
        #endregion


        #region  Events

        private void ProjectSection_RowClicked(object sender, EventArgs e)
        {
            // The project can be picked only for a new subproject and only when the view model has
            // no current project preset.
            if (IsEditing || ViewModel.CurrentProject != null)
            {
                return;
            }

            // Switching the context makes ContextAwareCollection and the refresh and search
            // callbacks serve projects rather than subprojects.
            this.ViewModel.CollectionContext = Shared.Models.WorkHours.CollectionContext.Projects;
            // Preselects the item's project when it has an Id above 0, otherwise passes -1 so that
            // no row is selected.
            UniversalSelectPage(CurrentItem.Project != null && CurrentItem.Project.Id > 0 ? CurrentItem.Project.Id : -1, Shared.Models.PushNotifications.NotificationType.SubProject);
        }
        #endregion


		#region  Methods

        protected void HeaderSection()
        {
            // For example, an existing item that cannot be edited gets "SubProjectDetails", and a
            // new item gets "SubProjectNew".
            headerTextView.Text = LocalizationManager.Translate(IsEditing ? (CanEdit ? "SubProjectEdit" : "SubProjectDetails") : "SubProjectNew");
        }

        protected void ProjectSection()
        {
            ChangeState(true, projectSection);
            INamed project = null;
            if (CurrentItem.Project != null)
            {
                // The shown name comes from the view model's Projects list by Id, so a project
                // missing from that list leaves the field empty even when CurrentItem.Project is
                // set.
                project = ViewModel.Projects.FirstOrDefault(x => x.Id == CurrentItem.Project.Id);
            }

            projectSection.Value = project != null ? project.Name : null;
            PermissionForEdit(projectSection);
            if (ViewModel.LoadingProject)
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            }
        }

        protected void SubProjectNameSection()
        {
            ChangeState(true, nameSection);
            nameSection.ValueHint = LocalizationManager.Translate(ViewModel.Get(() => CurrentItem.Name));
            nameSection.Value = !string.IsNullOrEmpty(CurrentItem.Name) ? CurrentItem.Name : string.Empty;
            PermissionForEdit(nameSection);
        }

        protected void SubProjectNumberSection()
        {
            ChangeState(true, subprojectNumberSection);
            // The find-number button is offered only when creating a subproject.
            subprojectNumberSection.ShowFindNumberButton = !IsEditing;
            subprojectNumberSection.ValueHint = LocalizationManager.Translate(ViewModel.Get(() => CurrentItem.Number));
            subprojectNumberSection.Value = !string.IsNullOrEmpty(CurrentItem.Number) ? CurrentItem.Number : string.Empty;
            PermissionForEdit(subprojectNumberSection);
        }

        protected void LinkToDocumentsSection()
        {
            ChangeState(true, linkToDocumentsSection);
            linkToDocumentsSection.Value = CurrentItem.LinkToDocuments;
            // This section gets CanEdit and IsEditing directly and does not go through
            // PermissionForEdit.
            linkToDocumentsSection.CanEdit = CanEdit;
            linkToDocumentsSection.IsEditing = IsEditing;
        }

        protected void CommentSection()
        {
            ChangeState(true, commentSection);
            // Comment links become tappable only for existing items.
            commentSection.UseAutoLink = IsEditing;
            commentSection.Value = CurrentItem.Comment;
            PermissionForEdit(commentSection);
        }

        protected void InvoiceCalculationNoteSection()
        {
            ChangeState(true, invoiceCalculationNoteSection);
            // Only the value is set; this section's enabled state is not touched here.
            invoiceCalculationNoteSection.Value = !string.IsNullOrEmpty(CurrentItem.InvoiceCalculationNote) ? CurrentItem.InvoiceCalculationNote : string.Empty;
        }

        protected void PositionVisibilitySection()
        {
            ChangeState(true, positionSection);
            // New items and editable existing items can change the position.
            positionSection.CanEdit = CanEdit || !IsEditing;

            var mapPosition = CurrentItem.MapPosition;
            if (mapPosition != null)
            {
                positionSection.SetCoordinates(mapPosition.Lat, mapPosition.Lon);
            }
            else
            {
                // Erasing clears coordinates left over from an earlier item, which matters when
                // Reload rebinds the form.
                positionSection.Erase();
            }
        }

        protected void SendSmsSection()
        {
            // Shown only when UEcode has a value; the send button also needs telephony support.
            sendSmsSection.Visibility = !string.IsNullOrEmpty(CurrentItem.UEcode) ? ViewStates.Visible : ViewStates.Gone;
            sendSmsSection.IsShownFieldButton = isAllowSendSms;
            sendSmsSection.SetButtonTitleLocalizationKey("SendSms");
            sendSmsSection.ValueMarginLayoutParams.LeftMargin = -6;
            sendSmsSection.Value = CurrentItem.UEcode;
        }

        protected void HoursVisibilitySection()
        {
            // Hours are shown only for existing items that have ShowHours set.
            if (CurrentItem.ShowHours && IsEditing)
            {
                ChangeState(true, hoursSection);
                hoursSection.Value = CurrentItem.Hours.ToString();
                PermissionForEdit(hoursSection);
            }
            else
            {
                ChangeState(false, hoursSection);
            }
        }

        protected void ChangeState(bool isAvailable, View section)
        {
            section.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// New items are always enabled; existing ones follow CanEdit.
        /// </summary>
        protected void PermissionForEdit(View view)
        {
            if (IsEditing)
            {
                view.Enabled = CanEdit;
            }
            else
            {
                view.Enabled = true;
            }
        }

        #endregion


        #region Events


        protected void NameSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // The ValueChanged handlers write straight into CurrentItem, which is what can raise
            // EditStateChanged and enable Save.
            CurrentItem.Name = nameSection.Value;
        }

        protected void SubprojectNumberSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Number = subprojectNumberSection.Value;
        }

        protected async void SubprojectNumberSection_FindNumberAction(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            // On success the new number is read back from CurrentItem.Number below, so the view
            // model stores it there.
            var result = await ViewModel.GetSubProjectNumber();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            ProgressManager.End();
            // Setting the field raises ValueChanged, which writes the same number back into
            // CurrentItem.
            subprojectNumberSection.Value = CurrentItem.Number;
        }

        protected void LinkToDocumentsSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.LinkToDocuments = linkToDocumentsSection.Value;
        }

        protected void LinkToDocumentsSection_GoToButtonClick(object sender, EventArgs e)
        {
            // Null or empty links stay an empty string, which does not match the URL pattern and
            // leads to the InvalidUrl alert.
            var urlString = string.Empty;

            if (!string.IsNullOrEmpty(CurrentItem.LinkToDocuments))
            {
                urlString = CurrentItem.LinkToDocuments.Trim();
            }

            if (Patterns.WebUrl.Matcher(urlString).Matches())
            {
                if (!urlString.StartsWith("http://") && !urlString.StartsWith("https://"))
                {
                    urlString = string.Format("http://{0}", urlString);
                }

                var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(urlString));
                StartActivity(intent);
            }
            else
            {
                AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("InvalidUrl"), LocalizationManager.Translate("Ok"));
            }
        }

        protected void CommentSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Comment = commentSection.Value;
        }

        protected void InvoiceCalculationNoteSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.InvoiceCalculationNote = invoiceCalculationNoteSection.Value;
        }

        protected void PositionSection_RowClicked(object sender, EventArgs e)
        {
            // Only a position chosen on the map is stored. The as cast gives null for any
            // LocationBase that is not a LocationPoint, and that null clears the position.
            OnUniversalMapCallback mapCallback = ((Shared.Models.LocationBase result, bool selectedFromMap) =>
            {
                if(selectedFromMap)
                {
                    CurrentItem.MapPosition =  result as LocationPoint;
                }
            });

            var project = CurrentItem.Project;

            // The edit flag passed to the GPS page uses the same rule as CanEdit.
            NavigationManager.ForwardToUniversalGPSPage(mapCallback, CurrentItem.MapPosition, !IsEditing || (project != null && project.CanEdit), true);
        }

        void SendSmsSection_SendSmsButtonClick(object sender, EventArgs e)
        {
            try
            {
                // Opens the SMS app with an empty recipient and the UEcode as the message body. If
                // starting the activity throws, for example because no app handles sms:, a toast
                // is shown instead.
                Intent sendIntent = new Intent(Intent.ActionView);
                sendIntent.SetData(global::Android.Net.Uri.Parse("sms:"));
                sendIntent.PutExtra("sms_body", sendSmsSection.Value);
                StartActivity(sendIntent);
            }
            catch (Exception)
            {
                Toast.MakeText(global::Android.App.Application.Context, ViewModelBase.StringService.UnexpectedError, ToastLength.Short).Show();
            }
        }

		#endregion


        #region  Navigations
        /// <summary>
        /// The notification type is changed only when one is given, so None leaves the view model's
        /// previous value. The callbacks route selection, search and refresh through the view
        /// model's context-aware collection. A failed refresh shows an alert but still returns the
        /// current collection, so the list keeps its old rows.
        /// </summary>
        protected void UniversalSelectPage(int id, NotificationType notificationType = NotificationType.None)
        {
            if (notificationType != NotificationType.None)
            {
                ViewModel.CurrentNotificationType = notificationType;
            }

            var moveToSelectedIndex = new Action<int>((position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            });

            var searchTermCallback = new SearchTermCallback((searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            });

            var refreshCallback = new RefreshCallback(async () =>
            {
                var result = await ViewModel.RefreshContextAwareCollectionAsync();

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                return ViewModel.ContextAwareCollection;
            });

			var universalSelectAdapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.UniversalSelectPage_Row)
			{
				SelectedId = id
			};

            NavigationManager.ForwardToUniversalSelectPage(moveToSelectedIndex, universalSelectAdapter, searchTermCallback, refreshCallback, pushListener: ViewModel);
        }

        #endregion

		#region Subscriber actions

        /// <summary>
        /// Uses the same button rules as FooterSection, but does not change the footer panel's
        /// visibility. The non-short-circuit &amp; gives the same result as &amp;&amp; for these
        /// bools.
        /// </summary>
        public void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
		{
			saveButton.Enabled = ViewModel.AllowAddSubProject & changed;
			cancelButton.Visibility = changed ? ViewStates.Visible : ViewStates.Gone;
		}

		void ViewModel_ProjectLoadingStateChanged(bool loading)
		{
			// When loading ends, the progress message shown by Initialize is ended, and the footer
			// is applied again so it reflects the item's state once loading is done.
			if (!loading)
			{
				ProgressManager.End();
				FooterSection();
			}
		}

		protected void CancelButton_Click(object sender, EventArgs e)
		{
			// The callback given after null runs the cancel. It uses the forced cancel and then
			// Reload rebinds the form to the item the view model holds afterwards.
			AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("CancelTransportationRegistrationAlert"), LocalizationManager.Translate("No"), LocalizationManager.Translate("Yes"), null, async () =>
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

                var result = await ViewModel.CancelCurrentItemAsync(true, true);
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                    return;
                }
				ProgressManager.End();
                Reload();
            }, false);
		}

		protected async void SaveButton_Click(object sender, EventArgs e)
		{
			// Disabled at once so a second tap cannot send another save; it is enabled again on
			// every failure path.
			saveButton.Enabled = false;
			ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

			var result = await ViewModel.SaveCurrentItemAsync();
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();
				saveButton.Enabled = true;

                // NotAcceptable carries a validation error. Tapping the toaster scrolls to the
                // field named by InvalidMemberType and marks it; codes not listed move nothing.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
				{
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                    {
                        var scrollView = View as ScrollView;
                        var lastScrollPos = fieldsStackTableView.Top;
                        if (scrollView != null)
                        {
                            View invalidField = null;
                            switch (result.InvalidMemberType)
                            {
                                case SubProjectValidationErrorCode.ProjectNotFound:
                                case SubProjectValidationErrorCode.UserDoesNotHaveAccess:
                                case SubProjectValidationErrorCode.ProjectIdRequired:
                                    invalidField = projectSection;
                                    break;
                                case SubProjectValidationErrorCode.SubProjectNumberIsRequired:
                                case SubProjectValidationErrorCode.InvalidSubProject:
                                case SubProjectValidationErrorCode.SubProjectNumberExists:
                                    invalidField = subprojectNumberSection;
                                    break;
                                case SubProjectValidationErrorCode.SubProjectNameIsRequired:
                                    invalidField = nameSection;
                                    break;
                                default:
                                    break;
                            }
                            if (invalidField != null)
                            {
                                // Field tops are relative to the stack table inside the scroll
                                // view, so the table's top is added and 1dp is taken off. For
                                // example, a table top of 120 px, a field top of 300 px and 1dp =
                                // 3 px give 417.
                                scrollView.SmoothScrollTo(0, lastScrollPos + invalidField.Top - ValueConverterManager.DpToPx(1));
                                (invalidField as IValidationField).Alarm(true);
                            }
                        }
                    });
					return;
				}

				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				return;
			}
			ProgressManager.End();

            // Runs after 200 ms, and not at all if the page has no view by then.
            View?.PostDelayed(()=>{
                
                // Parameter must be null or a boxed SubprojectSource; a value of any other type
                // throws when it is unboxed.
                var source = Parameter != null ? (SubprojectSource?)(SubprojectSource)Parameter : null;
                if(source == SubprojectSource.TransportationRegistration)
                {
                    ToasterManager.Show(ToasterType.Successful, IsEditing ? LocalizationManager.Translate("SubProjectUpdated") : LocalizationManager.Translate("SubProjectSaved"), async () =>
                {
                    // The subproject list is reloaded first. On success the previous page is
                    // removed from the back stack before going back one page.
                    var getSubprojectResult = await ViewModel.GetSubprojectsAsync(false);
                        if (getSubprojectResult.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            AlertManager.Show(getSubprojectResult.Title, getSubprojectResult.Error, LocalizationManager.Translate("Ok"));
                            return;
                        }
                        NavigationManager.RemovePreviousBackwardPage();
						NavigationManager.Backward(false, 1);
                });
                }
                else if(IsEditing)
                {
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("SubProjectUpdated"), () =>
                    {
                        NavigationManager.Backward(false, 1);
                    });
                }
                else
                {
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("SubProjectSaved"), () =>
                    {
                        // A newly saved item stays on this page, and Reload rebinds the form to
                        // the view model's CurrentItem.
                        Reload();
                    });
                }
            }, 200);
		}
		#endregion
    }
}
