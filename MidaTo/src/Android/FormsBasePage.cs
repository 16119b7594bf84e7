/*
 * Shows one form from the shared FormsViewModel singleton as an Android page and writes the user's
 * edits straight back into that form. OnCreateView finds every section view and calls Initialize,
 * which fills and shows or hides each section from CurrentItem and adds one view per dynamic form
 * element. AssignEvents and UnassignEvents attach and detach the handlers. Those handlers either
 * copy a value into CurrentItem or open a selection, calendar, gallery or signature page whose
 * callbacks write back through the view model. The two save buttons call SaveCurrentItemAsync and
 * branch on the returned HTTP status, and failed image uploads loop through RetryUpload and the
 * UploadFailed event. The page also keeps its scroll offset in a static property across detach and
 * attach, and it restores the window's soft input mode when it is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Controls;
using MidaTo.Android.Controls.Fields.Dynamic.V2;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Android;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Forms;
using MidaTo.Shared.ViewModels;
using Application = global::Android.App.Application;
using TimeHelper = MidaTo.Shared.Helpers.TimeHelper;
using View = global::Android.Views.View;

namespace MidaTo.Android
{
	/// <summary>
	/// Registers itself as the attach listener of its own root view, so detaching stores the scroll
	/// offset and attaching restores it. The base class calls AssignEvents and UnassignEvents and
	/// uses TryCancelModelCallback and ForceCancelModelCallback, which Initialize sets.
	/// </summary>
	public class FormsBasePage : BaseCancalablePage, View.IOnAttachStateChangeListener
	{
		#region Data

		private MidaToTextView headerTextView;

		private MidaToTextView descriptionTextView;

		/// <summary>
		/// Its Top is added to a field's Top to get the scroll target when a save fails validation.
		/// </summary>
		private MidaToStackTableView stackTableView;

		private MidaToFieldSelectView projectSection;

		private MidaToFieldSelectView subprojectSection;

		private MidaToFieldMultiLineEditView subjectSection;

		private MidaToFieldSelectView machineSection;

		private MidaToFieldSelectView gpsFromSection;

		private MidaToFieldSelectView gpsToSection;

		/// <summary>
		/// Container that DynamicSection fills with a control view for each element, each followed
		/// by an inflated separator row, so its children alternate between controls and separators.
		/// </summary>
		private LinearLayout dynamicSection;

		private MidaToFieldCheckView copyToProjectManagerSection;

		private MidaToFieldCheckView copyToEmployerSection;

		private MidaToFieldCheckView followUpLaterSection;

		private MidaToFieldGalleryView photosSection;

		private MidaToFieldSelectView signSection;

		private MidaToTableButtonWithArrowView processFormSection;

		private MidaToTableButtonWithArrowView changeStatusSection;

		private FrameLayout footerPanelSection;

		private MidaToButton saveTemporaryButton;

		private MidaToButton saveButton;

		/// <summary>
		/// Visible only while the form is signed.
		/// </summary>
		private XamSvg.SvgImageView lockImage;

		/// <summary>
		/// Soft input mode of the activity window as it was before this page changed it.
		/// OnCreateView captures it and OnDestroy puts it back.
		/// </summary>
		private SoftInput inputMode;

		/// <summary>
		/// Signature of the UploadFailed event: the title and the rebuilt message for the next
		/// retry prompt.
		/// </summary>
		private delegate void OnUploadFailed(string title, string message);

		/// <summary>
		/// Raised from RetryUpload when some images still fail after a retry. Its handler posts a
		/// new RetryUpload call, so the prompt keeps coming back until every upload succeeds or the
		/// user answers No.
		/// </summary>
		private event OnUploadFailed UploadFailed;

		#endregion

		#region Properties

		/// <summary>
		/// Every access goes to the same singleton, which is how the selection, gallery and
		/// signature pages share state with this page.
		/// </summary>
		private FormsViewModel ViewModel => FormsViewModel.Instance;

		/// <summary>
		/// Read from the view model on every access rather than cached, and it may be null.
		/// Initialize skips all setup in that case.
		/// </summary>
		private Form CurrentItem => ViewModel.CurrentItem;

		/// <summary>
		/// Static, so a single offset is shared by every instance and survives the page being
		/// rebuilt. It is only reset through Erase.
		/// </summary>
		public static int ScrollPosition { get; set; }

		#endregion

		#region Methods
		#region Androidcycle

		public override void OnDestroy()
		{
			// Puts back the mode saved in OnCreateView before the base teardown runs.
			BaseManager.CurrentActivity.Window.SetSoftInputMode(inputMode);
			base.OnDestroy();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The current mode is saved first and then replaced with AdjustNothing, so the
			// keyboard does not resize or pan the form while this page is shown.
			inputMode = BaseManager.CurrentActivity.Window.Attributes.SoftInputMode;
			BaseManager.CurrentActivity.Window.SetSoftInputMode(SoftInput.AdjustNothing);

			// Inflated without a parent, so the returned view is the root that the fragment hosts.
			var view = inflater.Inflate(Resource.Layout.forms_page, null);
			// Attach and detach of this root drive OnViewAttachedToWindow and
			// OnViewDetachedFromWindow, which restore and store ScrollPosition.
			view.AddOnAttachStateChangeListener(this);

			headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.tableHeadlineView);
			lockImage = view.FindViewById<XamSvg.SvgImageView>(Resource.Id.outerLockImageView);
			descriptionTextView = view.FindViewById<MidaToTextView>(Resource.Id.descriptionTextView);
			stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.dynamicTable);
			projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.projectSection);
			subprojectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.subprojectSection);
			subjectSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.subjectSection);
			machineSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.machineSection);
			gpsFromSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.gpsFromSection);
			gpsToSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.gpsToSection);
			dynamicSection = view.FindViewById<LinearLayout>(Resource.Id.dynamicSection);
			copyToProjectManagerSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.copyToProjectManagerSection);
			copyToEmployerSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.copyToEmployerSection);
			followUpLaterSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.followUpLaterSection);
			photosSection = view.FindViewById<MidaToFieldGalleryView>(Resource.Id.photosSection);
			signSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.signSection);
			processFormSection = view.FindViewById<MidaToTableButtonWithArrowView>(Resource.Id.processFormSection);
			changeStatusSection = view.FindViewById<MidaToTableButtonWithArrowView>(Resource.Id.changeStatusSection);
			footerPanelSection = view.FindViewById<FrameLayout>(Resource.Id.footerPanelSection);
			saveTemporaryButton = view.FindViewById<MidaToButton>(Resource.Id.saveTemporaryButton);
			saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);

			// Runs only after every field is assigned, because each section method dereferences
			// its view field.
			Initialize();

			return view;
		}

		#endregion

		#region Events

		void FormsBasePage_UploadFailed(string title, string message)
		{
			// Posts to the application's synchronization context, so the next retry alert is shown
			// on the UI thread after the current alert callback has returned, rather than inside
			// it.
			Application.SynchronizationContext.Post(
				_ =>
				{
					RetryUpload(title, message);
				},
				null);
		}

		#endregion

		#region General

		private void Initialize()
		{
			// With no current form nothing is filled in and the cancel callbacks stay unset.
			if (CurrentItem == null) return;

			// DynamicSection appends to dynamicSection on every call, so running Initialize again
			// on the same view would add the dynamic controls a second time.
			HeaderTextViewSection();
			ProjectSection();
			SubprojectSection();
			SubjectSection();
			MachineSection();
			GpsFromSection();
			GpsToSection();
			DynamicSection();
			CopyToProjectManagerSection();
			CopyToEmployerSection();
			FollowUpLaterSection();
			PhotosSection();
			SignSection();
			ProcessFormSection();
			ChangeStatusSection();
			FooterPanelSection();

			// The two callbacks differ only in the first argument to CancelCurrentItemAsync: false
			// for the tentative cancel and true for the forced one.
			TryCancelModelCallback = () => Task.FromResult(ViewModel.CancelCurrentItemAsync(false, true));
			ForceCancelModelCallback = () => Task.FromResult(ViewModel.CancelCurrentItemAsync(true, true));
		}

		private void HeaderTextViewSection()
		{
			// CurrentItem cannot be null here because Initialize returns early in that case, which
			// makes the unguarded IsSigned read below valid.
			headerTextView.Text = CurrentItem?.Name;

			descriptionTextView.Text = CurrentItem?.Description;
			// A null or empty description removes the row from the layout entirely instead of
			// leaving a blank line.
			descriptionTextView.Visibility = string.IsNullOrEmpty(CurrentItem?.Description) ? ViewStates.Gone : ViewStates.Visible;

			lockImage.Visibility = CurrentItem.IsSigned ? ViewStates.Visible : ViewStates.Gone;
		}

		private void ProjectSection()
		{
			// Shown only in project mode. A submitted form always locks the row, otherwise
			// DisableChangeProject decides whether it is enabled.
			if (ViewModel.Mode == FormsMode.ProjectMode)
			{
				projectSection.Visibility = ViewStates.Visible;

				projectSection.Value = CurrentItem.Project != null ? CurrentItem.Project.Name : null;

				if (CurrentItem.IsSubmitted)
				{
					projectSection.Enabled = false;
				}
				else
				{
					projectSection.Enabled = !CurrentItem.DisableChangeProject;
				}
			}
			else
			{
				projectSection.Visibility = ViewStates.Gone;
			}
		}

		private void SubprojectSection()
		{
			// Shown only when the form asks for a sub-project and the page is in project mode. The
			// hint is picked in order: if a project without sub-projects is chosen, the hint is
			// "None" when the project is locked and "NoSubprojectRegistered" otherwise. Otherwise
			// a locked sub-project gives "None", no project gives "SelectProjectFirst", and any
			// other case gives "Select" only when sub-project selection is mandatory.
			if (CurrentItem.ShowSubProject && ViewModel.Mode == FormsMode.ProjectMode)
			{
				subprojectSection.Visibility = ViewStates.Visible;

				if (CurrentItem.Project != null && !CurrentItem.Project.HasSubProjects)
				{
					subprojectSection.ValueHint = CurrentItem.DisableChangeProject
						? LocalizationManager.Translate("None")
						: LocalizationManager.Translate("NoSubprojectRegistered");
				}
				else
				{
					if (CurrentItem.DisableChangeSubProject)
					{
						subprojectSection.ValueHint = LocalizationManager.Translate("None");
					}
					else if (CurrentItem.Project == null)
					{
						subprojectSection.ValueHint = LocalizationManager.Translate("SelectProjectFirst");
					}
					else
					{
						subprojectSection.ValueHint = RegistrationRules.Instance.MandatorySubProjectSelection ? LocalizationManager.Translate("Select") : null;
					}
				}

				subprojectSection.Value = CurrentItem.SubProject != null ? CurrentItem.SubProject.Name : null;

				if (CurrentItem.IsSubmitted)
				{
					subprojectSection.Enabled = false;
				}
				else
				{
					subprojectSection.Enabled = !CurrentItem.DisableChangeSubProject;
				}

				// Example: selection not mandatory, a sub-project set, form not submitted and
				// project changeable gives an erasable row. If any one of these four fails, the
				// erase control is off. Erasing goes to OnEraseSubProject_Click.
				subprojectSection.IsErasable = !RegistrationRules.Instance.MandatorySubProjectSelection && CurrentItem.SubProject != null && !CurrentItem.IsSubmitted && !CurrentItem.DisableChangeProject;
			}
			else
			{
				subprojectSection.Visibility = ViewStates.Gone;
			}
		}

		private void SubjectSection()
		{
			// The subject row exists only when the form enables it, and it becomes read-only once
			// the form is submitted.
			if (CurrentItem.ShowSubjectField)
			{
				subjectSection.Visibility = ViewStates.Visible;

				subjectSection.Value = CurrentItem.Subject;
				subjectSection.Enabled = !CurrentItem.IsSubmitted;
			}
			else
			{
				subjectSection.Visibility = ViewStates.Gone;
			}
		}

		private void MachineSection()
		{
			// The machine row appears only in machine mode, and it shows the chosen machine's name
			// or nothing.
			if (ViewModel.Mode == FormsMode.Machine)
			{
				machineSection.Visibility = ViewStates.Visible;

				machineSection.Value = CurrentItem.Machine != null ? CurrentItem.Machine.Name : null;

				machineSection.Enabled = !CurrentItem.IsSubmitted;
			}
			else
			{
				machineSection.Visibility = ViewStates.Gone;
			}
		}

		private void GpsFromSection()
		{
			// From and To are shown together whenever GPS tracking is allowed.
			if (CurrentItem.AllowGPStracking)
			{
				gpsFromSection.Visibility = ViewStates.Visible;

				// The "Select" hint on the From row appears only once a To time exists.
				// GpsToSection mirrors this, so choosing either end prompts for the other. The
				// nullable time is cast only after the null check and formatted with date and
				// time.
				gpsFromSection.ValueHint = CurrentItem.GpsTo != null ? LocalizationManager.Translate("Select") : null;
				gpsFromSection.Value = CurrentItem.GpsFrom != null ? TimeHelper.DisplayDateFormatWithTime((DateTime)CurrentItem.GpsFrom) : null;

				gpsFromSection.Enabled = !CurrentItem.IsSubmitted;
			}
			else
			{
				gpsFromSection.Visibility = ViewStates.Gone;
			}
		}

		private void GpsToSection()
		{
			if (CurrentItem.AllowGPStracking)
			{
				gpsToSection.Visibility = ViewStates.Visible;

				// Mirror of GpsFromSection: the To row shows the "Select" hint only once a From
				// time is set.
				gpsToSection.ValueHint = CurrentItem.GpsFrom != null ? LocalizationManager.Translate("Select") : null;
				gpsToSection.Value = CurrentItem.GpsTo != null ? TimeHelper.DisplayDateFormatWithTime((DateTime)CurrentItem.GpsTo) : null;

				gpsToSection.Enabled = !CurrentItem.IsSubmitted;
			}
			else
			{
				gpsToSection.Visibility = ViewStates.Gone;
			}
		}

		private void DynamicSection()
		{
			// Each non-null element becomes one view chosen by its ControlType and cast to the
			// matching control model. None and unknown types create no view and no separator.
			foreach (var element in CurrentItem.Elements)
			{
				if (element == null) continue;

				// A fresh set of image callbacks is made for each element. They route gallery
				// actions to the view model in the same way as the form-level photo gallery in
				// PhotosSection_RowClicked.
				Action resultCallback = () => { ViewModel.SaveImages(); };
				Action<ImageMetaData> addImageCallback = (result) => { ViewModel.AppendImage(result); };
				Action<int> deleteImageCallback = (result) => { ViewModel.RemoveImage(result); };
				Func<Task<BaseResult>> tryCancelCallback = () => { return Task.FromResult(ViewModel.ResetImages(false)); };
				Func<Task<BaseResult>> forceCancelCallback = () => { return Task.FromResult(ViewModel.ResetImages(true)); };

				View control = null;

				switch (element.ControlType)
				{
					case FormControlType.Headline:
						control = new HeadlineFormControlView(Activity, (HeadlineFormControl)element);
						break;

					case FormControlType.Description:
						control = new DescriptionFormControlView(Activity, (DescriptionFormControl)element);
						break;

					case FormControlType.Question:
						control = new QuestionFormControlView(Activity, (QuestionFormControl)element);
						break;

					case FormControlType.QuestionFullWidth:
						control = new QuestionFullWidthFormControlView(Activity, (QuestionFullWidthFormControl)element);
						break;

					case FormControlType.Checkbox:
						control = new CheckBoxFormControlView(Activity, (CheckBoxFormControl)element);
						break;

					case FormControlType.Dropdown:
						control = new DropdownFormControlView(Activity, (DropdownFormControl)element);
						break;

					case FormControlType.Datetime:
						control = new DateTimePickerFormControlView(Activity, (DateTimePickerFormControl)element);
						break;

					case FormControlType.Table:
						control = new TableFormControlView(Activity, (TableFormControl)element);
						break;

					case FormControlType.Radio:
						control = new RadioButtonFormControlView(Activity, (RadioButtonFormControl)element);
						break;

					case FormControlType.Signature:
						control = new SignatureFormControlView(Activity, (SignatureFormControl)element);
						break;
					case FormControlType.ProjectsList:
						control = new ProjectsListFormControlView(Activity, (ProjectsListFormControl)element);
						break;
					case FormControlType.MachinesList:
						control = new MachinesListFormsControlView(Activity, (MachinesMultiListFormsControl)element);
						break;
					case FormControlType.Machine:
						control = new MachineTimeDistanceFormControlView(Activity, (MachineTimeDistanceFormControl)element);
						break;
					case FormControlType.EmployeeList:
						control = new EmployeeListFormControlView(Activity, (EmployeeListFormControl)element);
						break;
					case FormControlType.None:
					default:
						break;
				}

				if (control != null)
				{
					// Only FormControlBaseView controls are locked on submitted forms and given
					// the image callbacks. Any other view is just added.
					if (control is FormControlBaseView)
					{
						FormControlBaseView field = (FormControlBaseView)control;

						field.DisableContent = CurrentItem.IsSubmitted;

						// Stores this field's FieldId in the view model when its pictures are
						// pressed. PhotosSection_RowClicked stores -1 instead for the form's own
						// gallery.
						field.PicturesPressed += (s, e) =>
						{
							ViewModel.ItemWithImagesContextId = field.FieldId;
						};

						field.ResultCallback = resultCallback;
						field.AddImageCallback = addImageCallback;
						field.DeleteImageCallback = deleteImageCallback;
						field.TryCancelCallback = tryCancelCallback;
						field.ForceCancelCallback = forceCancelCallback;
					}

					// The control is added first and the separator layout is then inflated
					// directly into the same container, so every control is followed by one
					// separator row.
					dynamicSection.AddView(control);

					LayoutInflater.FromContext(Context).Inflate(Resource.Layout.form_raw, dynamicSection);
				}
			}
		}

		private void CopyToProjectManagerSection()
		{
			// A submitted form hides the row. In project mode only the value and enabled state are
			// set, leaving label and visibility as the layout defines them. In other modes the row
			// is shown, with the "CopyTo" text formatted with ResponsibleUser1's name, only when
			// that user exists.
			if (CurrentItem.IsSubmitted)
			{
				copyToProjectManagerSection.Visibility = ViewStates.Gone;
			}
			else if (ViewModel.Mode == FormsMode.ProjectMode)
			{
				copyToProjectManagerSection.Value = CurrentItem.CopyToProjectManager;

				copyToProjectManagerSection.Enabled = !CurrentItem.IsSubmitted;
			}
			else
			{
				if (CurrentItem.ResponsibleUser1 != null)
				{
					copyToProjectManagerSection.LabelText = string.Format(
						LocalizationManager.Translate("CopyTo"),
						CurrentItem.ResponsibleUser1.Name);

					copyToProjectManagerSection.Value = CurrentItem.CopyToProjectManager;

					copyToProjectManagerSection.Enabled = !CurrentItem.IsSubmitted;

					copyToProjectManagerSection.Visibility = ViewStates.Visible;
				}
				else
				{
					copyToProjectManagerSection.Visibility = ViewStates.Gone;
				}
			}
		}

		private void CopyToEmployerSection()
		{
			// Same rules as CopyToProjectManagerSection, but it uses ResponsibleUser2 and
			// CopyToEmployer.
			if (CurrentItem.IsSubmitted)
			{
				copyToEmployerSection.Visibility = ViewStates.Gone;
			}
			else if (ViewModel.Mode == FormsMode.ProjectMode)
			{
				copyToEmployerSection.Value = CurrentItem.CopyToEmployer;

				copyToEmployerSection.Enabled = !CurrentItem.IsSubmitted;
			}
			else
			{
				if (CurrentItem.ResponsibleUser2 != null)
				{
					copyToEmployerSection.LabelText = string.Format(
						LocalizationManager.Translate("CopyTo"),
						CurrentItem.ResponsibleUser2.Name);

					copyToEmployerSection.Value = CurrentItem.CopyToEmployer;

					copyToEmployerSection.Enabled = !CurrentItem.IsSubmitted;

					copyToEmployerSection.Visibility = ViewStates.Visible;
				}
				else
				{
					copyToEmployerSection.Visibility = ViewStates.Gone;
				}
			}
		}

		private void FollowUpLaterSection()
		{
			followUpLaterSection
				.GoneIfTrue(CurrentItem.IsSubmitted);

			// The stored flag is applied even when the row is hidden for a submitted form.
			followUpLaterSection.Value = CurrentItem.FollowUpLater;

			followUpLaterSection.Enabled = !CurrentItem.IsSubmitted;
		}

		private void PhotosSection()
		{
			// Enabled when there is something to view or the form can still be edited. Example: a
			// submitted form with 3 images is enabled and shows "3", while a submitted form with 0
			// images is disabled and shows no value.
			var imageCount = CurrentItem.Images.Count;

			photosSection.Enabled = imageCount > 0 || !CurrentItem.IsSubmitted;

			photosSection.Value = imageCount > 0 ? imageCount.ToString() : null;
		}

		private void SignSection()
		{
			// The erase control is offered only for a stored signature on a form that is not yet
			// signed. AssignEvents likewise attaches the sign handlers only when the form is not
			// signed.
			signSection.ValueHint = null;

			if (CurrentItem != null && CurrentItem.Signature != null)
			{
				signSection.IsErasable = !CurrentItem.IsSigned;
				signSection.Value = CurrentItem.Signature.Name;
			}
			else
			{
				signSection.IsErasable = false;
				signSection.Value = null;
			}

			signSection.Enabled = !CurrentItem.IsSubmitted;
		}

		private void ProcessFormSection()
		{
		}

		private void ChangeStatusSection()
		{
		}

		private void FooterPanelSection()
		{
			// A submitted form cannot be saved again, so both save buttons are removed.
			if (CurrentItem.IsSubmitted)
			{
				saveTemporaryButton.Visibility = ViewStates.Gone;
				saveButton.Visibility = ViewStates.Gone;
			}
			else
			{
				saveTemporaryButton.Visibility = ViewStates.Visible;
				saveButton.Visibility = ViewStates.Visible;
			}
		}

		/// <summary>
		/// Opens the shared single-select page over the view model's context-aware collection.
		/// Passing FormsCollectionContext.None keeps the current context and notification type. A
		/// selection stores the chosen position in the view model, and a search term filters the
		/// collection the view model returns. A refresh awaits the server and shows an alert on any
		/// non-OK status, but still returns the current collection. The id marks the preselected
		/// row, and callers pass -1 for no selection.
		/// </summary>
		protected void UniversalSelectPage(
			int id,
			FormsCollectionContext collectionContext = FormsCollectionContext.None,
			NotificationType notificationType = NotificationType.None)
		{
			if (collectionContext != FormsCollectionContext.None)
			{
				ViewModel.CollectionContext = collectionContext;
				ViewModel.CurrentNotificationType = notificationType;
			}

			Action<int> resultCallback = (position) =>
			{
				ViewModel.ContextAwareSelectedIndex = position;
			};

			SearchTermCallback searchTermCallback = (searchTerm) =>
			{
				ViewModel.ContextAwareSearchTerm = searchTerm;
				return ViewModel.ContextAwareCollection;
			};

			RefreshCallback refreshCallback = async () =>
			{
				var result = await ViewModel.RefreshContextAwareCollectionAsync();

				if (result.StatusCode != HttpStatusCode.OK)
				{
					AlertManager.Show(
						result.Title,
						result.Error,
						LocalizationManager.Translate("Ok"),
						null,
						false);
				}

				return ViewModel.ContextAwareCollection;
			};

			UniversalSelectAdapter adapter = new UniversalSelectAdapter(
				Activity,
				ViewModel.ContextAwareCollection,
				Resource.Layout.universal_select_row_single_line);

			adapter.SelectedId = id;

			NavigationManager.ForwardToUniversalSelectPage(
				resultCallback,
				adapter,
				searchTermCallback,
				refreshCallback,
				null,
				ViewModel,
				null);
		}

		#endregion

		#region ClickEvents

		/// <summary>
		/// The sign handlers are attached only while the form is unsigned. UnassignEvents removes
		/// them unconditionally, which is harmless because removing a handler that was never added
		/// leaves a C# event unchanged.
		/// </summary>
		protected override void AssignEvents()
		{
			projectSection.RowClicked += ProjectSection_RowClicked;
			subprojectSection.RowClicked += SubprojectSection_RowClicked;
			subprojectSection.EraseClicked += OnEraseSubProject_Click;
			subjectSection.ValueChanged += SubjectSection_ValueChanged;
			machineSection.RowClicked += MachineSection_RowClicked;
			gpsFromSection.RowClicked += GpsFromSection_RowClicked;
			gpsToSection.RowClicked += GpsToSection_RowClicked;
			copyToProjectManagerSection.ValueChanged += CopyToProjectManagerSection_ValueChanged;
			copyToEmployerSection.ValueChanged += CopyToEmployerSection_ValueChanged;
			followUpLaterSection.ValueChanged += FollowUpLaterSection_ValueChanged;
			photosSection.RowClicked += PhotosSection_RowClicked;

			if (CurrentItem != null && !CurrentItem.IsSigned)
			{
				signSection.RowClicked += SignSection_RowClicked;
				signSection.EraseClicked += SignSection_Erase_Clicked;
			}

			processFormSection.RowClicked += ProcessFormSection_RowClicked;
			changeStatusSection.RowClicked += ChangeStatusSection_RowClicked;
			saveTemporaryButton.Click += SaveTemporaryButton_Click;
			saveButton.Click += SaveButton_Click;

			// Subscribing here lets RetryUpload reach FormsBasePage_UploadFailed through the
			// event.
			UploadFailed += FormsBasePage_UploadFailed;
		}

		protected override void UnassignEvents()
		{
			projectSection.RowClicked -= ProjectSection_RowClicked;
			subprojectSection.RowClicked -= SubprojectSection_RowClicked;
			subprojectSection.EraseClicked -= OnEraseSubProject_Click;
			subjectSection.ValueChanged -= SubjectSection_ValueChanged;
			machineSection.RowClicked -= MachineSection_RowClicked;
			gpsFromSection.RowClicked -= GpsFromSection_RowClicked;
			gpsToSection.RowClicked -= GpsToSection_RowClicked;
			copyToProjectManagerSection.ValueChanged -= CopyToProjectManagerSection_ValueChanged;
			copyToEmployerSection.ValueChanged -= CopyToEmployerSection_ValueChanged;
			followUpLaterSection.ValueChanged -= FollowUpLaterSection_ValueChanged;
			photosSection.RowClicked -= PhotosSection_RowClicked;
			signSection.RowClicked -= SignSection_RowClicked;
			signSection.EraseClicked -= SignSection_Erase_Clicked;
			processFormSection.RowClicked -= ProcessFormSection_RowClicked;
			changeStatusSection.RowClicked -= ChangeStatusSection_RowClicked;
			saveTemporaryButton.Click -= SaveTemporaryButton_Click;
			saveButton.Click -= SaveButton_Click;

			UploadFailed -= FormsBasePage_UploadFailed;
		}

		private void OnEraseSubProject_Click(object sender, EventArgs e)
		{
			// Clears the stored sub-project and then redraws the section, so the value, hint and
			// erase state match the new null selection.
			CurrentItem.SubProject = null;

			SubprojectSection();
		}

		private void ProjectSection_RowClicked(object sender, EventArgs e)
		{
			// The project's Id marks the current choice, or -1 when no project is set.
			UniversalSelectPage(
				CurrentItem.Project != null ? CurrentItem.Project.Id : -1,
				FormsCollectionContext.Projects,
				NotificationType.FormProject);
		}

		private void SubprojectSection_RowClicked(object sender, EventArgs e)
		{
			// With no project, or a project without sub-projects, the click does nothing.
			if (CurrentItem.Project != null && CurrentItem.Project.HasSubProjects)
			{
				UniversalSelectPage(
					CurrentItem.SubProject != null ? CurrentItem.SubProject.Id : -1,
					FormsCollectionContext.SubProjects,
					NotificationType.FormSubProject);
			}
		}

		private void SubjectSection_ValueChanged(object sender, TextChangedEventArgs e)
		{
			// Copied on every text change, so CurrentItem always holds the latest subject text.
			CurrentItem.Subject = subjectSection.Value;
		}

		/// <summary>
		/// Builds a two-level picker: categories and the machines under them. Every callback sets
		/// CollectionContext before reading ContextAwareCollection, because the view model returns
		/// a different list per context. Machine callbacks use Machines, and category callbacks use
		/// MachineCategories. The category result stores the picked position first and then
		/// switches the context and notification type to categories.
		/// </summary>
		private void MachineSection_RowClicked(object sender, EventArgs e)
		{
			// machine result callback
			Action<int> resultCallback = (position) =>
			{
				ViewModel.ContextAwareSelectedIndex = position;
			};

			// machine searchterm callback
			SearchTermCallback searchTermCallback = (searchTerm) =>
			{
				ViewModel.CollectionContext = FormsCollectionContext.Machines;
				ViewModel.ContextAwareSearchTerm = searchTerm;
				return ViewModel.ContextAwareCollection;
			};

			// machine refresh callback
			RefreshCallback refreshCallback = async () =>
			{
				var result = await ViewModel.RefreshContextAwareCollectionAsync();

				if (result.StatusCode != HttpStatusCode.OK)
				{
					AlertManager.Show(
						result.Title,
						result.Error,
						LocalizationManager.Translate("Ok"),
						null,
						false);
				}

				return ViewModel.ContextAwareCollection;
			};

			// get machines parameter list callback
			MachineSelectPageParameters.FetchCollectionCallback getMachinesCallback = () =>
			{
				ViewModel.CurrentNotificationType = NotificationType.FormMachines;
				ViewModel.CollectionContext = FormsCollectionContext.Machines;
				return ViewModel.ContextAwareCollection;
			};

			// category result callback
			Action<int> categoryResultCallback = (position) =>
			{
				ViewModel.ContextAwareSelectedIndex = position;
				ViewModel.CollectionContext = FormsCollectionContext.MachineCategories;
				ViewModel.CurrentNotificationType = NotificationType.FormMachineCategories;
			};

			// category searchterm callback
			SearchTermCallback categorySearchTermCallback = (searchTerm) =>
			{
				ViewModel.CollectionContext = FormsCollectionContext.MachineCategories;
				ViewModel.ContextAwareSearchTerm = searchTerm;
				return ViewModel.ContextAwareCollection;
			};

			// category refresh callback
			RefreshCallback categoryRefreshCallback = async () =>
			{
				var result = await ViewModel.RefreshContextAwareCollectionAsync();

				if (result.StatusCode != HttpStatusCode.OK)
				{
					AlertManager.Show(
						result.Title,
						result.Error,
						LocalizationManager.Translate("Ok"),
						null,
						false);
				}

				return ViewModel.ContextAwareCollection;
			};

			// category pressed callback
			MachineSelectPageParameters.FetchCollectionCallback categoryCickedCallback = () =>
			{
				ViewModel.CurrentNotificationType = NotificationType.FormMachines;
				ViewModel.CollectionContext = FormsCollectionContext.MachineCategories;
				return ViewModel.ContextAwareCollection;
			};

			// machine category
			MachineSelectPageParameters.GetGategory machineCategory = () =>
				new MachineCategoryData()
				{
					CategoryId = ViewModel.CurrentMachineCategory?.Id ?? -1,
					CategoryName = ViewModel.CurrentMachineCategory?.Name,
				};

			NavigationManager.ForwardToUniversalMachineSelectPage(
				new MachineSelectPageParameters()
				{
					SelectedId = CurrentItem.Machine != null ? CurrentItem.Machine.Id : -1,
					PushListener = ViewModel,

					// machine callbacks
					GetMachinesCallback = getMachinesCallback,
					ResultCallback = resultCallback,
					SearchTermCallback = searchTermCallback,
					RefreshCallback = refreshCallback,

					// category callback
					CategoryCickedCallback = categoryCickedCallback,
					CategoryResultCallback = categoryResultCallback,
					CategorySearchTermCallback = categorySearchTermCallback,
					CategoryRefreshCallback = categoryRefreshCallback,

					// category
					GetSelectedGategory = machineCategory,
				});
		}

		private void GpsFromSection_RowClicked(object sender, EventArgs e)
		{
			ResultDateTimeCallback resultCallback = async (result) =>
			{
				// The picked time is written straight into the form.
				CurrentItem.GpsFrom = result;
			};

			NavigationManager.ForwardToUniversalSingleChoiceCalendarWithTimePage(
				CurrentItem.GpsFrom != null ? (DateTime)CurrentItem.GpsFrom : DateTime.Now,
				resultCallback);
		}

		private void GpsToSection_RowClicked(object sender, EventArgs e)
		{
			ResultDateTimeCallback resultCallback = async (result) =>
			{
				CurrentItem.GpsTo = result;
			};

			NavigationManager.ForwardToUniversalSingleChoiceCalendarWithTimePage(
				CurrentItem.GpsTo != null ? (DateTime)CurrentItem.GpsTo : DateTime.Now,
				resultCallback);
		}

		private void CopyToProjectManagerSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			// Mirrors the checkbox into the form on every change.
			CurrentItem.CopyToProjectManager = copyToProjectManagerSection.Value;
		}

		private void CopyToEmployerSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			CurrentItem.CopyToEmployer = copyToEmployerSection.Value;
		}

		private void FollowUpLaterSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			CurrentItem.FollowUpLater = followUpLaterSection.Value;
		}

		private void PhotosSection_RowClicked(object sender, EventArgs e)
		{
			// A submitted form opens the gallery with no editing callbacks. Otherwise the image
			// context is set to -1 before the gallery opens with the same add, delete, save and
			// cancel callbacks as the dynamic fields.
			if (CurrentItem.IsSubmitted)
			{
				NavigationManager.ForwardToGalleryPageWRecycler(new GalleryAdapterRecycle(Activity, CurrentItem.Images));
			}
			else
			{
				ViewModel.ItemWithImagesContextId = -1;

				Action resultCallback = () => { ViewModel.SaveImages(); };
				Action<ImageMetaData> addImageCallback = (result) => { ViewModel.AppendImage(result); };
				Action<int> deleteImageCallback = (result) => { ViewModel.RemoveImage(result); };
				Func<Task<BaseResult>> tryCancelCallback = () => { return Task.FromResult(ViewModel.ResetImages(false)); };
				Func<Task<BaseResult>> forceCancelCallback = () => { return Task.FromResult(ViewModel.ResetImages(true)); };

				NavigationManager.ForwardToGalleryPageWRecycler(
					new GalleryAdapterRecycle(Activity, CurrentItem.Images),
					addImageCallback,
					deleteImageCallback,
					resultCallback,
					tryCancelCallback,
					forceCancelCallback);
			}
		}

		private void SignSection_RowClicked(object sender, EventArgs e)
		{
			NavigationManager.ForwardToSignatureDrawPage(
				(signature) =>
				{
					// The signature drawn on the signature page is stored on the form when that
					// page reports it.
					CurrentItem.Signature = signature;
				});
		}

		private void SignSection_Erase_Clicked(object sender, EventArgs e)
		{
			// After the reset, the handlers are detached and the section redrawn. AssignEvents
			// then runs again and re-checks IsSigned, so the sign handlers match the new state and
			// every other handler stays subscribed exactly once.
			ViewModel.ResetSignature();
			UnassignEvents();
			SignSection();
			AssignEvents();
		}

		private void ProcessFormSection_RowClicked(object sender, EventArgs e)
		{

		}

		private void ChangeStatusSection_RowClicked(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Saves the form as temporary. Handlers are detached for the whole save so taps are
		/// ignored. They are attached again only on failure, because success navigates away.
		/// </summary>
		private async void SaveTemporaryButton_Click(object sender, EventArgs e)
		{
			UnassignEvents();

			// True when any element carries at least one image. Together with any form image whose
			// status is neither Web nor Offline, it picks the "saving and uploading" text over
			// plain "saving". Example: all form images are Web and no element has images, so
			// SavingFormatted is used.
			var isImageTmp = false;
			for (int i = 0; i < ViewModel.CurrentItem.Elements.Count; i++)
			{
				var formControlBase = ViewModel.CurrentItem.Elements[i];
				if (formControlBase.Images != null && formControlBase.Images.Count > 0)
				{
					isImageTmp = true;
					break;
				}
			}
			
			ProgressManager.Message(string.Format((ViewModel.CurrentItem.Images.Any(x => x.Status != ImageStatus.Web && x.Status != ImageStatus.Offline) || isImageTmp)  ? ViewModelBase.StringService.SavingUploadingFormatted : ViewModelBase.StringService.SavingFormatted, ViewModelBase.StringService.Form), true);

			// The first argument is true here and false in SaveButton_Click, which is the only
			// difference between the two save calls.
			var result = await ViewModel.SaveCurrentItemAsync(true, true);

			if (result.StatusCode != HttpStatusCode.OK)
			{
				AssignEvents();

				ProgressManager.End();

				// A validation failure shows an alarm toaster with the error. When it finishes,
				// the page scrolls to the offending row and marks it. The target is
				// stackTableView.Top plus the row's Top, for example 120 + 480 scrolls to 600. The
				// scroll only happens when the root view is a ScrollView and a row was matched.
				if (result.StatusCode == HttpStatusCode.NotAcceptable)
				{
					ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
					{
						var scrollView = View as ScrollView;
						var stackTablePosition = stackTableView.Top;

						if (scrollView != null)
						{
							View goView = null;
							switch (result.InvalidMemberType)
							{
								case FormValidationErrorCode.ProjectIsMissing:
									{
										goView = projectSection as View;
										break;
									}
								case FormValidationErrorCode.MachineIsMissing:
									{
										goView = machineSection as View;
										break;
									}
								case FormValidationErrorCode.ModuleSubInstanceIdIsMissing:
									{
										goView = subprojectSection as View;
										break;
									}
								case FormValidationErrorCode.GPSFromIsMissing:
									{
										goView = gpsFromSection as View;
										break;
									}
								case FormValidationErrorCode.GPSToIsMissing:
									{
										goView = gpsToSection as View;
										break;
									}
								case FormValidationErrorCode.DataRequired:
									{
										// The failing dynamic field is found by comparing each
										// FieldId with result.DefinitionId. Separator rows fail
										// the cast and are skipped, and if several fields match,
										// the last one wins.
										var dynamicSectionChilds = dynamicSection.ChildCount;
										for (var i = 0; i < dynamicSectionChilds; i++)
										{
											var field = dynamicSection.GetChildAt(i) as FormControlBaseView;

											if (field != null && field.FieldId == result.DefinitionId)
											{
												var fieldView = field as View;
												if (fieldView != null)
												{
													goView = fieldView;
												}
											}
										}
										break;
									}
							}

							if (goView != null)
							{
								scrollView.SmoothScrollTo(0, stackTablePosition + goView.Top);

								((IValidationField)goView).Alarm(true);
							}
						}

					},
					2000);
				}
				else if (result.StatusCode == HttpStatusCode.MethodNotAllowed)
				{
					// This answer is offered only for a temporary save. Yes removes the signature
					// and starts the same temporary save again with a fresh call.
					ProgressManager.End();

					AlertManager.Show(
						result.Title,
						result.Message,
						LocalizationManager.Translate("Yes"),
						LocalizationManager.Translate("No"),
						() =>
						{
							// kan vara null
							try
							{
								// Any exception from building the URI or deleting the file is
								// ignored, so the signature reset and the new save still run.
								PhotoManager.DeleteImage(new System.Uri(CurrentItem.Signature.Url).AbsolutePath);
							}
							catch (Exception)
							{
							}
							// An empty Signature object replaces the old one and the signed flag
							// is cleared before the save is repeated.
							CurrentItem.Signature = new Signature();
							CurrentItem.IsSigned = false;
							SaveTemporaryButton_Click(null, EventArgs.Empty);
						},
						null);
				}
				else if (result.StatusCode == HttpStatusCode.PartialContent)
				{
					ProgressManager.End();
					// A PartialContent result leads straight to the retry prompt, using the
					// result's title and message.
					RetryUpload(result.Title, result.Message);
				}
				else
				{
					// Other errors on an offline form, or on one that is neither submitted nor
					// temporarily saved, get the registration alert whose callback reruns this
					// handler. All remaining forms get the edit alert with no retry.
					if (CurrentItem.Offline || (!CurrentItem.IsSubmitted && !CurrentItem.TemporarilySaved))
					{
						AlertManager.ShowFromRegistration(
							result,
							() =>
							{
								SaveTemporaryButton_Click(null, null);
							});
					}
					else
					{
						AlertManager.ShowFromRegistrationEdit(result, null);
					}
				}

                return;
			}

			// On success the toaster waits 200 ms. When it finishes, the page goes back
			// BackStepsCount + 1 steps, so a count of 0 goes back one page.
			View?.PostDelayed(
				() =>
				{
					ProgressManager.End();

					ToasterManager.Show(
						ToasterType.Successful,
						result.Message,
						async () =>
						{
							NavigationManager.Backward(step: result.BackStepsCount + 1);
						},
						2000);
				},
				200);
		}

		/// <summary>
		/// Same flow as SaveTemporaryButton_Click, but it calls SaveCurrentItemAsync with false as
		/// the first argument and has no MethodNotAllowed branch. A 405 status therefore ends in
		/// the general error branch here.
		/// </summary>
		private async void SaveButton_Click(object sender, EventArgs e)
		{
			UnassignEvents();

			var isImageTmp = false;
			for (int i = 0; i < ViewModel.CurrentItem.Elements.Count; i++)
			{
				var formControlBase = ViewModel.CurrentItem.Elements[i];
				if (formControlBase.Images != null && formControlBase.Images.Count > 0)
				{
					isImageTmp = true;
					break;
				}
			}
			ProgressManager.Message(string.Format((ViewModel.CurrentItem.Images.Any(x => x.Status != ImageStatus.Web && x.Status != ImageStatus.Offline) || isImageTmp) ? ViewModelBase.StringService.SavingUploadingFormatted : ViewModelBase.StringService.SavingFormatted, ViewModelBase.StringService.Form), true);

			// The first argument false is the only difference from the temporary save call.
			var result = await ViewModel.SaveCurrentItemAsync(false, true);

			if (result.StatusCode != HttpStatusCode.OK)
			{
				AssignEvents();

				ProgressManager.End();

				if (result.StatusCode == HttpStatusCode.NotAcceptable)
				{
					ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
					{
						var scrollView = View as ScrollView;
						var stackTablePosition = stackTableView.Top;

						if (scrollView != null)
						{
							View goView = null;
							switch (result.InvalidMemberType)
							{
								case FormValidationErrorCode.ProjectIsMissing:
									{
										goView = projectSection as View;
										break;
									}
								case FormValidationErrorCode.MachineIsMissing:
									{
										goView = machineSection as View;
										break;
									}
								case FormValidationErrorCode.ModuleSubInstanceIdIsMissing:
									{
										goView = subprojectSection as View;
										break;
									}
								case FormValidationErrorCode.GPSFromIsMissing:
									{
										goView = gpsFromSection as View;
										break;
									}
								case FormValidationErrorCode.GPSToIsMissing:
									{
										goView = gpsToSection as View;
										break;
									}
								case FormValidationErrorCode.DataRequired:
									{
										var dynamicSectionChilds = dynamicSection.ChildCount;
										for (var i = 0; i < dynamicSectionChilds; i++)
										{
											var field = dynamicSection.GetChildAt(i) as FormControlBaseView;

											if (field != null && field.FieldId == result.DefinitionId)
											{
												var fieldView = field as View;
												if (fieldView != null)
												{
													goView = fieldView;
												}
											}
										}
										break;
									}
							}

							if (goView != null)
							{
								scrollView.SmoothScrollTo(0, stackTablePosition + goView.Top);

								((IValidationField)goView).Alarm(true);
							}
						}

					},
					2000);
				}
				else if (result.StatusCode == HttpStatusCode.PartialContent)
				{
					ProgressManager.End();
					RetryUpload(result.Title, result.Message);
				}
				else
				{
					if (CurrentItem.Offline || (!CurrentItem.IsSubmitted && !CurrentItem.TemporarilySaved))
					{
						AlertManager.ShowFromRegistration(
							result,
							() =>
							{
								// The retry reruns this final save, not the temporary one.
								SaveButton_Click(null, null);
							});
					}
					else
					{
						AlertManager.ShowFromRegistrationEdit(result, null);
					}
				}

                return;
			}

			View?.PostDelayed(
				() =>
				{
					ProgressManager.End();

					// Success messages of type Email stay 5000 ms, and all others 2000 ms.
					var timeTillToasterFadesAway = (result.MessageType == SaveFormAdditionalErrorType.Email)
						? 5000
						: 2000;

					ToasterManager.Show(
						ToasterType.Successful,
						result.Message,
						() =>
						{
							NavigationManager.Backward(step: result.BackStepsCount + 1);
						},
						timeTillToasterFadesAway);
				},
				200);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Writes a message in popup to telling user to that some uploads
		/// at the moment is failing, asks if try again would help.
		/// Takes care of negative and positive response.
		/// </summary>
		private void RetryUpload(string title, string message)
		{
			// Yes re-sends the images, then counts the results that are not OK. With failures the
			// message is rebuilt, for example 2 failures use the plural word, lowercased.
			// UploadFailed is then raised, which shows this prompt again. With no failures, or
			// when the user answers No, the page closes and shows the temporarily-saved or
			// submitted text.
			List<BaseResult> retryResult = new List<BaseResult>();

			AlertManager.Show(
				title,
				message,
				LocalizationManager.Translate("Yes"),
				LocalizationManager.Translate("No"),
				// OnOkCallback
				async () =>
				{
					ProgressManager.Message("Loading", false);

					retryResult = await ViewModel.RetryImageUpload();

					ProgressManager.End();

					// Check for retry upload failure
					var retryResultCount = retryResult.Where(x => x.StatusCode != HttpStatusCode.OK).Count();
					if (retryResultCount > 0)
					{
						var retryMessage = retryResultCount == 1 ? ViewModelBase.StringService.Image : ViewModelBase.StringService.Images;
						message = string.Format(ViewModelBase.StringService.ImagesFailedToUploadRetry, retryResultCount, retryMessage.ToLower());

						// call self
						UploadFailed.Invoke(title, message);
					}
					// Upload successfull, close
					else
					{
						// The text is read from CurrentItem before CancelCurrentItemAsync is
						// started below, so it reflects the form that was just saved.
						string vmMessage = ViewModel.CurrentItem.TemporarilySaved ? ViewModelBase.StringService.FormTemporarilySaved : ViewModelBase.StringService.FormSubmitted;

						// A synthetic OK result is passed only so that the view model works out
						// how many pages to go back.
						var result = await ViewModel.ProcessBackStepsAsync(new SaveFormResult()
						{
							StatusCode = System.Net.HttpStatusCode.OK
						});

						// Not awaited, so the delayed toaster is scheduled right away.
						ViewModel.CancelCurrentItemAsync(true, true);

						View?.PostDelayed(
							() =>
							{
								ToasterManager.Show(
								ToasterType.Successful,
								vmMessage,
								async () =>
								{
									NavigationManager.Backward(step: result.BackStepsCount + 1);
								},
								2000);
							},
							200);
					}
				},
				// OnCancelCallback
				async () =>
				{
					// Close without retry
					var result = await ViewModel.ProcessBackStepsAsync(new SaveFormResult()
					{
						StatusCode = System.Net.HttpStatusCode.OK
					});

					// Read before the cancel call below, as in the Yes branch.
					string vmMessage = ViewModel.CurrentItem.TemporarilySaved ? ViewModelBase.StringService.FormTemporarilySaved : ViewModelBase.StringService.FormSubmitted;

					ViewModel.CancelCurrentItemAsync(true, true);

					View?.PostDelayed(
						() =>
						{
							ToasterManager.Show(
							ToasterType.Successful,
							vmMessage,
							async () =>
							{
								NavigationManager.Backward(step: result.BackStepsCount + 1);
							},
							2000);
						},
						200);
				},
				false);
		}

		#endregion

		/// <summary>
		/// Sets the shared offset back to zero, so the next attach starts at the top.
		/// </summary>
		public static void Erase()
		{
			ScrollPosition = 0;
		}

		public void OnViewAttachedToWindow(View attachedView)
		{
			// Posted so the scroll is applied once the view has been laid out.
			attachedView.Post(() =>
			{
				attachedView.ScrollTo(0, ScrollPosition);
			});
		}

		public void OnViewDetachedFromWindow(View detachedView)
		{
			// Stores the offset the root had when it left the window, for the next attach.
			ScrollPosition = detachedView.ScrollY;
		}

		#endregion
	}
}
