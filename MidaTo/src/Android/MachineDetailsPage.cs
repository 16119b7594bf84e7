/*
 * Shows a read-only detail view of the machine currently selected in the machines overview view
 * model, and lets the user open its fault reports, submitted forms, remarks, document link and
 * full-size picture, or replace that picture. OnCreateView looks up every row view and then calls
 * Initialize, which fills each row once from CurrentItem; rows are not refreshed later by this
 * code. The row click handlers added in AssignEvents call into the forms and machines view models
 * and then navigate. Taking a picture first checks runtime permissions, and pendingAction resumes
 * it from OnRequestPermissionsResult. OnActivityResult passes the returned photo path to the
 * cropper, which uploads the picture, and OnDestroy releases the placeholder bitmap.
 */
using System;
using System.Collections.Generic;
using Android;
using global::Android.App;
using global::Android.Graphics.Drawables;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Graphics;
using global::Android.Net;
using global::Android.Util;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;
using MidaTo.Android.Enums;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Android.Pages.Mobile.Forms;
using MidaTo.Android.Pages.Mobile.Machines;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.LocalCache;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.ViewModels;
using XamSvg;

namespace MidaTo.Android
{
	/// <summary>
	/// Implements Glide's IRequestListener so the machine image load reports back through
	/// OnResourceReady and OnLoadFailed.
	/// </summary>
	public class MachineDetailsPage : BasePage, IRequestListener
	{
		/// <summary>
		/// Placeholder bitmap for the machine image; it is created in MachineImageSection and
		/// recycled and disposed in OnDestroy.
		/// </summary>
		BitmapDrawable placeholder;
		
		MidaToTextView headerSection;
		MidaToImageView machineImageSection;
		SvgImageView takePictureSection;
		MidaToFieldIconView unusableSection;
		MidaToFieldIconView overdueServiceSection;
		MidaToFieldSingleLineEditView registrationNumberSection;
		MidaToFieldSingleLineEditView internalNumberSection;
		MidaToFieldMultiLineEditView descriptionSection;
		MidaToFieldSelectView locatedSection;
		MidaToFieldSingleLineEditView hoursUsedSection;
		MidaToFieldSingleLineEditView mileageSection;
		MidaToFieldSingleLineEditView maxTonSection;
		MidaToFieldSingleLineEditView maxM3Section;
		MidaToFieldSingleLineEditView machineCodeSection;
		MidaToFieldSingleLineEditView modelYearSection;
		MidaToFieldSelectView acquiredDateSection;
		MidaToFieldLinkToDocumentsEditView linkToDocumentsSection;
		MidaToFieldSelectView responsible1Section;
		MidaToFieldSelectView responsible2Section;
		MidaToFieldSelectView faultReportsSection;
		MidaToFieldSelectView formsSection;
		MidaToFieldDualLabelAlignRightView remarksSection;
		MidaToFieldMultiLineEditView noteSection;
		MidaToFieldListView hidenFromSection;

		/// <summary>
		/// Records which photo action was waiting on a permission request. It is set when a request
		/// is sent, and cleared when the camera is launched directly or any permission is denied.
		/// </summary>
		PendingAction pendingAction;

		/// <summary>
		/// Every section reads CurrentItem through the shared view model instance, so the page
		/// always shows whichever machine that singleton holds when Initialize runs.
		/// </summary>
		protected MachinesOverviewViewModel ViewModel => MachinesOverviewViewModel.Instance;
		protected FullMachine CurrentItem => ViewModel.CurrentItem;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Inflating with a null parent means the layout_ attributes on the root element are
			// not applied against the container.
			var root = inflater.Inflate(Resource.Layout.MachineDetailsLayout, null);

			headerSection = root.FindViewById<MidaToTextView>(Resource.Id.Header);
			machineImageSection = root.FindViewById<MidaToImageView>(Resource.Id.MachineImage);
			takePictureSection = root.FindViewById<SvgImageView>(Resource.Id.TakePictureRow);
			unusableSection = root.FindViewById<MidaToFieldIconView>(Resource.Id.Unusable);
			overdueServiceSection = root.FindViewById<MidaToFieldIconView>(Resource.Id.Overdue);
			registrationNumberSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.RegistrationNumber);
			internalNumberSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.InternalNumber);
			descriptionSection = root.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.Description);
			locatedSection = root.FindViewById<MidaToFieldSelectView>(Resource.Id.Located);
			hoursUsedSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.HoursUsed);
			mileageSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.Mileage);
			maxTonSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.MaxTon);
			maxM3Section = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.MaxM3);
			machineCodeSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.MachineCode);
			modelYearSection = root.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.ModelYear);
			acquiredDateSection = root.FindViewById<MidaToFieldSelectView>(Resource.Id.AcquiredDate);
			linkToDocumentsSection = root.FindViewById<MidaToFieldLinkToDocumentsEditView>(Resource.Id.LinkToDocuments);
			responsible1Section = root.FindViewById<MidaToFieldSelectView>(Resource.Id.Responsible1);
			responsible2Section = root.FindViewById<MidaToFieldSelectView>(Resource.Id.Responsible2);
			faultReportsSection = root.FindViewById<MidaToFieldSelectView>(Resource.Id.FaultReports);
			formsSection = root.FindViewById<MidaToFieldSelectView>(Resource.Id.Forms);
			remarksSection = root.FindViewById<MidaToFieldDualLabelAlignRightView>(Resource.Id.Remarks);
			noteSection = root.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.Note);
			hidenFromSection = root.FindViewById<MidaToFieldListView>(Resource.Id.Hidden);

			// Must run after every FindViewById above, because each section method dereferences
			// its field straight away.
			Initialize();
			
			return root;
		}

		protected void Initialize()
		{
			HeaderSection();
			MachineImageSection();
			TakePictureSection();
			UnusableSection();
			OverdueServiceSection();
			RegistrationNumberSection();
			InternalNumberSection();
			DescriptionSection();
			LocatedSection();
			HoursUsedSection();
			MileageSection();
			MaxTonSection();
			MaxM3Section();
			MachineCodeSection();
			ModelYearSection();
			AcquiredDateSection();
			LinkToDocumentsSection();
			Responsible1Section();
			Responsible2Section();
			FormsSection();
			FaultReportsSection();
			RemarksSection();
			NoteSection();
			HidenFromSection();
		}

		/// <summary>
		/// The forms row is disabled when the machine has no forms. NavigateToSubmittedForms also
		/// returns early on zero, so a click cannot load an empty list.
		/// </summary>
		private void FormsSection()
		{
			formsSection.ValueHint = null;
			formsSection.Value = NumbersManager.Convert(CurrentItem.NumberOfForms);
			formsSection.Enabled = CurrentItem.NumberOfForms != 0;
		}

		/// <summary>
		/// A fully granted permission result re-runs the pending action, which re-checks the
		/// permissions itself. A denial clears the pending action instead of asking again.
		/// </summary>
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
			// An empty result array counts as a denial. The requestCode is not checked, so any
			// permission result delivered to this page resumes or clears the same pendingAction.
			if (grantResults.Length == 0 || Array.Exists(grantResults, r => r != Permission.Granted))
			{
				pendingAction = PendingAction.None;
			}

			switch (pendingAction)
			{
				case PendingAction.Camera:
					PerformCameraSelected();
					break;
				case PendingAction.Gallery:
					PerformGallerySelected();
					break;
			}

			// The base handler runs after the pending action has been dispatched.
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		/// <summary>
		/// Every handler subscribed here has a matching unsubscribe in UnassignEvents. Keep the two
		/// lists in step so that no handler is attached twice or left attached.
		/// </summary>
		protected override void AssignEvents()
		{
			machineImageSection.Click += MachineImageSection_Click;
			takePictureSection.Click += TakePictureSection_Click;
			unusableSection.RowClicked += UnusableSection_RowClicked;
			linkToDocumentsSection.GoToButtonClick += LinkToDocumentsSection_GoToButtonClick;
			formsSection.RowClicked += FormsSection_RowClicked;
			faultReportsSection.RowClicked += FaultReportsSection_RowClicked;
			remarksSection.RowClicked += RemarksSection_RowClicked;
		}

		protected override void UnassignEvents()
		{
			machineImageSection.Click -= MachineImageSection_Click;
			takePictureSection.Click -= TakePictureSection_Click;
			unusableSection.RowClicked -= UnusableSection_RowClicked;
			linkToDocumentsSection.GoToButtonClick -= LinkToDocumentsSection_GoToButtonClick;
			formsSection.RowClicked -= FormsSection_RowClicked;
			faultReportsSection.RowClicked -= FaultReportsSection_RowClicked;
			remarksSection.RowClicked -= RemarksSection_RowClicked;
		}

		private void HeaderSection()
		{
			headerSection.Text = CurrentItem.Name;
		}
		
		private void MachineImageSection()
		{
			// Renders the bundled machine icon SVG into a bitmap sized from 165 dp with fit mode.
			// Glide shows it while the real picture loads.
			placeholder = new BitmapDrawable(SvgFactory.GetBitmap(Resources, Resource.Raw.basemachineicon, -1, ValueConverterManager.DpToPx(165), null, XamSvg.Shared.Cross.SvgFillMode.Fit));
			// Loads CurrentItem.PictureURL into the image view, fit and center-cropped. Passing
			// this as the listener routes the outcome to OnResourceReady or OnLoadFailed.
			Glide.With(Activity)
				 .Load(CurrentItem.PictureURL)
				 .Apply(RequestOptions.FitCenterTransform().CenterCrop().Placeholder(placeholder))
				 .Listener(this)
				 .Into(machineImageSection);
		}

		private void TakePictureSection()
		{
			// The camera row is shown only when the view model allows adding a machine picture,
			// and that row is the only way into the photo flow.
			takePictureSection.Visibility = ViewModel.CanAddMachinePicture ? ViewStates.Visible : ViewStates.Gone;
		}

		private void UnusableSection()
		{
			unusableSection.Visibility = CurrentItem.IsUnusable ? ViewStates.Visible : ViewStates.Gone;
		}

		private void OverdueServiceSection()
		{
			// The overdue row appears only for a positive count, shown in parentheses after
			// NumbersManager formatting. A count of zero or less hides the row.
			if (CurrentItem.OverdueService > 0)
			{
				overdueServiceSection.Enabled = false;
				overdueServiceSection.Visibility = ViewStates.Visible;
				overdueServiceSection.Value = $"({NumbersManager.Convert(CurrentItem.OverdueService)})";
			}
			else
			{
				overdueServiceSection.Visibility = ViewStates.Gone;
			}
		}
		
		private void RegistrationNumberSection()
		{
			registrationNumberSection.Enabled = false;
			registrationNumberSection.Value = CurrentItem.RegistrationNo;
		}

		private void InternalNumberSection()
		{
			internalNumberSection.Enabled = false;
			internalNumberSection.Value = CurrentItem.InternalNumber;
		}

		private void DescriptionSection()
		{
			descriptionSection.Enabled = false;
			descriptionSection.Value = CurrentItem.Description;
		}

		private void LocatedSection()
		{
			locatedSection.Enabled = false;
			locatedSection.ValueHint = null;
			locatedSection.Value = CurrentItem.Location;
		}

		private void HoursUsedSection()
		{
			hoursUsedSection.Enabled = false;
			hoursUsedSection.Value = NumbersManager.Convert(CurrentItem.HoursUsed);
		}

		private void MileageSection()
		{
			mileageSection.Enabled = false;
			mileageSection.Value = NumbersManager.Convert(CurrentItem.Mileage);
		}

		private void MaxTonSection()
		{
			maxTonSection.Enabled = false;
			// A MaxTon of zero or less leaves the field empty instead of showing 0. MaxM3 below
			// follows the same rule.
			maxTonSection.Value = CurrentItem.MaxTon > 0 ? NumbersManager.Convert(CurrentItem.MaxTon) : null;
		}

		private void MaxM3Section()
		{
			maxM3Section.Enabled = false;
			maxM3Section.Value = CurrentItem.MaxM3 > 0 ? NumbersManager.Convert(CurrentItem.MaxM3) : null;
		}

		private void MachineCodeSection()
		{
			machineCodeSection.Enabled = false;
			machineCodeSection.Value = CurrentItem.MachineCode;
		}

		private void ModelYearSection()
		{
			modelYearSection.Enabled = false;
			// The field stays empty when ModelYear is null or not positive. Otherwise the year
			// goes through NumbersManager.Convert.
			modelYearSection.Value = CurrentItem.ModelYear.HasValue && CurrentItem.ModelYear.Value > 0 ? NumbersManager.Convert(CurrentItem.ModelYear.Value) : null;
		}

		private void AcquiredDateSection()
		{
			acquiredDateSection.Enabled = false;
			acquiredDateSection.ValueHint = null;
			// A missing acquisition date leaves the field empty. Otherwise TimeHelper formats the
			// date for display.
			acquiredDateSection.Value = CurrentItem.DateAcquired.HasValue ? TimeHelper.DisplayDateFormat(CurrentItem.DateAcquired.Value) : null;
		}

		private void LinkToDocumentsSection()
		{
			// The link row is hidden when no link is set. When a link is present, CanEdit is
			// false, so the user can only follow it through the go-to button.
			if (!string.IsNullOrEmpty(CurrentItem.LinkToDocuments))
			{
				linkToDocumentsSection.Visibility = ViewStates.Visible;
				linkToDocumentsSection.Value = CurrentItem.LinkToDocuments;
				linkToDocumentsSection.CanEdit = false;
				linkToDocumentsSection.IsEditing = true;
			}
			else
			{
				linkToDocumentsSection.Visibility = ViewStates.Gone;
			}
		}

		private void Responsible1Section()
		{
			responsible1Section.Enabled = false;
			responsible1Section.ValueHint = null;
			responsible1Section.LabelText = $"{LocalizationManager.Translate("Responsible")} 1";
			// Only the first two responsible users are shown. With one user the second row stays
			// empty, and with none both stay empty. ResponsibleUsers must not be null.
			responsible1Section.Value = CurrentItem.ResponsibleUsers.Count > 0 ? CurrentItem.ResponsibleUsers[0].Name : null;
		}

		private void Responsible2Section()
		{
			responsible2Section.Enabled = false;
			responsible2Section.ValueHint = null;
			responsible2Section.LabelText = $"{LocalizationManager.Translate("Responsible")} 2";
			responsible2Section.Value = CurrentItem.ResponsibleUsers.Count > 1 ? CurrentItem.ResponsibleUsers[1].Name : null;
		}

		private void FaultReportsSection()
		{
			faultReportsSection.ValueHint = null;
			faultReportsSection.Value = NumbersManager.Convert(CurrentItem.NumberOfFaultReports);
			// Like the forms row, this row is enabled only for a non-zero count, which matches the
			// early return in NavigateToFaultReports.
			faultReportsSection.Enabled = CurrentItem.NumberOfFaultReports != 0;
		}

		private void RemarksSection()
		{
			// Value1: # of Remarks
			int count = CurrentItem.Remarks.Count;
			// A "+" is appended once the count reaches the cache page size. With a PageSize of 20,
			// 20 remarks show as "20+" and 19 show as "19".
			remarksSection.Value1 = $"{count}{(count >= CollectionCache.Instance.PageSize ? "+" : string.Empty)}";
			
			// Value2: Time period
			remarksSection.Value2 = $"({CurrentItem.RemarksFilter.Period.Name.ToLower()})";
		}
		
		private void NoteSection()
		{
			noteSection.Enabled = false;
			noteSection.UseAutoLink = true;
			noteSection.Value = CurrentItem.Comment;
		}

		private void HidenFromSection()
		{
			// The two flags have opposite senses. HideInTransportation being true adds the
			// transportation entry, while ShowInWorkRegistration being false adds the work-hour
			// entry. The row is hidden when neither entry applies.
			var hidden = new List<string>();

			if (CurrentItem.HideInTransportation)
			{
				hidden.Add(LocalizationManager.Translate("TransportationRegistration"));
			}

			if (!CurrentItem.ShowInWorkRegistration)
			{
				hidden.Add(LocalizationManager.Translate("WorkhourRegistration"));
			}

			if (hidden.Count > 0)
			{
				hidenFromSection.Visibility = ViewStates.Visible;
				hidenFromSection.Adapter = new HidenFromFieldAdapter(Activity, hidden, false);
			}
			else
			{
				hidenFromSection.Visibility = ViewStates.Gone;
			}
		}

		#region IRequestListener Implementation - Machine Image

		/// <summary>
		/// Returning false lets Glide carry on with its default failure handling for the target.
		/// IsCompleted is not set when the load fails.
		/// </summary>
		public bool OnLoadFailed(GlideException p0, Java.Lang.Object p1, ITarget p2, bool p3)
		{
			return false;
		}

		public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, ITarget p2, Bumptech.Glide.Load.DataSource p3, bool p4)
		{
			// Marks the image view as loaded. Returning false lets Glide still place the resource
			// into the view itself.
			machineImageSection.IsCompleted = true;
			return false;
		}
		#endregion

		public override void OnDestroy()
		{
			// Runs after base teardown. The bitmap is recycled only if it has not been recycled
			// already. Setting the field to null makes a second call skip this block.
			base.OnDestroy();

			if (placeholder != null)
			{
				var bitmap = placeholder.Bitmap;
				if (bitmap != null && !bitmap.IsRecycled)
				{
					bitmap.Recycle();
					bitmap.Dispose();
				}

				placeholder.Dispose();
				placeholder = null;
			}
		}

		#region Events
		/// <summary>
		/// Opens the full-screen photo only when the machine has a picture URL. Otherwise the tap
		/// does nothing.
		/// </summary>
		private void MachineImageSection_Click(object sender, EventArgs e)
		{
			var url = CurrentItem.PictureURL;
			if (!string.IsNullOrEmpty(url))
			{
				NavigationManager.ForwardToPhotoFullScreenPage(url);
			}
		}

		private void TakePictureSection_Click(object sender, EventArgs e)
		{
			// When a picture already exists, the user must confirm the replacement. Choosing "No"
			// passes a null action, so nothing happens.
			if (!string.IsNullOrEmpty(CurrentItem.PictureURL))
			{
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("DoYouWantReplacePhoto"), LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"), () =>
				{
					TakePicture();
				}, null);
			}
			else
			{
				TakePicture();
			}
		}

		/// <summary>
		/// The picture row always goes through the camera path. The gallery path is reached only
		/// through a pending Gallery action.
		/// </summary>
		private void TakePicture()
		{
			PerformCameraSelected();
		}

		private void PerformCameraSelected()
		{
			// When MMOrHigher is reported, the needed permissions are checked at runtime. Storage
			// access also requires AccessMediaLocation on QOrHigher and WriteExternalStorage below
			// that. For example, with the camera granted, storage not granted and QOrHigher, the
			// request is ReadExternalStorage and AccessMediaLocation.
			if (PermissionManager.Instance.MMOrHigher)
			{
				var missingPermissions = new List<string>();

				if (!PermissionManager.Instance.CameraAllowed)
				{
					missingPermissions.Add(Manifest.Permission.Camera);
				}

				if (!PermissionManager.Instance.ExternalStorageAllowed)
				{
					missingPermissions.Add(Manifest.Permission.ReadExternalStorage);
					if (PermissionManager.Instance.QOrHigher)
					{
						missingPermissions.Add(Manifest.Permission.AccessMediaLocation);
					}
					else
					{
						missingPermissions.Add(Manifest.Permission.WriteExternalStorage);
					}
				}

				if (missingPermissions.Count > 0)
				{
					PermissionManager.Instance.RequestPermissions(Activity, missingPermissions.ToArray(), 2);
					// The result comes back later through OnRequestPermissionsResult, which calls
					// this method again to re-check the permissions before launching.
					pendingAction = PendingAction.Camera;
				}
				else
				{
					// Clearing the pending action here keeps a later permission result from
					// launching the camera a second time.
					pendingAction = PendingAction.None; 
					PhotoManager.DispatchTakePictureIntent(BaseManager.CurrentActivity, BaseManager.CurrentActivity.PackageManager, true, false);
				}
			}
			else
			{
				// Below MMOrHigher no runtime check is made and the camera intent is dispatched
				// directly.
				PhotoManager.DispatchTakePictureIntent(BaseManager.CurrentActivity, BaseManager.CurrentActivity.PackageManager, true, false);
			}
		}

		private void PerformGallerySelected()
		{
			if (PermissionManager.Instance.MMOrHigher)
			{
				if (!PermissionManager.Instance.ExternalStorageAllowed)
				{
					// Both storage permissions are always requested together, with the same choice
					// between QOrHigher and older versions as the camera path.
					var missingPermissions = new[] { Manifest.Permission.ReadExternalStorage, PermissionManager.Instance.QOrHigher ? Manifest.Permission.AccessMediaLocation : Manifest.Permission.WriteExternalStorage };
					PermissionManager.Instance.RequestPermissions(Activity, missingPermissions, PermissionManager.ExternalStorageRequest);
					pendingAction = PendingAction.Gallery;
				}
				else
				{
					PhotoManager.DispatchGalleryPictureIntent(BaseManager.CurrentActivity, BaseManager.CurrentActivity.PackageManager, true);
				}
			}
			else
			{
				PhotoManager.DispatchGalleryPictureIntent(BaseManager.CurrentActivity, BaseManager.CurrentActivity.PackageManager, true);
			}
		}

		/// <summary>
		/// The unusable banner opens fault reports with the cannot-be-used filter switched on. The
		/// fault reports row opens them with it off.
		/// </summary>
		private async void UnusableSection_RowClicked(object sender, EventArgs e)
		{
			await NavigateToFaultReports(true);
		}

		private void RemarksSection_RowClicked(object sender, EventArgs e)
		{
			NavigationManager.Forward(typeof(MachineRemarksListPage));
		}

		protected void LinkToDocumentsSection_GoToButtonClick(object sender, EventArgs e)
		{
			// The link is trimmed, and a missing link becomes an empty string, which fails the URL
			// pattern and shows the invalid-URL alert.
			string url = string.Empty;
			if (!string.IsNullOrEmpty(CurrentItem.LinkToDocuments))
			{
				url = CurrentItem.LinkToDocuments.Trim();
			}

			if (Patterns.WebUrl.Matcher(url).Matches())
			{
				if (!url.StartsWith("http://") && !url.StartsWith("https://"))
				{
					url = $"http://{url}";
				}

				// ActionView with a web URI hands the link to whichever app handles it, usually a
				// browser.
				Intent browserIntent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
				StartActivity(browserIntent);
			}
			else
			{
				AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("InvalidUrl"), LocalizationManager.Translate("Ok"), null);
			}
		}

		private async void FormsSection_RowClicked(object sender, EventArgs e)
		{
			await NavigateToSubmittedForms();
		}

		private async void FaultReportsSection_RowClicked(object sender, EventArgs e)
		{
			await NavigateToFaultReports(false);
		}

		/// <summary>
		/// Each step must succeed before the next one runs: initialize forms for machine mode, set
		/// the machine filter, then load the submitted forms. Any non-OK status ends the progress
		/// message and shows the view model's error. On success the page navigates forward without
		/// ending the progress message here.
		/// </summary>
		private async System.Threading.Tasks.Task NavigateToSubmittedForms()
		{
			if (CurrentItem.NumberOfForms == 0)
			{
				return;
			}

			ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

			var result = await FormsViewModel.Instance.GetInitializeAsync(FormsMode.Machine, FormType.Submitted);
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), result.Error, LocalizationManager.Translate("Ok"), null);
				return;
			}

			// When SetFilterMachineId returns false, nothing navigates and the progress message is
			// ended.
			if (FormsViewModel.Instance.SetFilterMachineId(CurrentItem.Id))
			{
				var submittedResult = await FormsViewModel.Instance.GetSubmittedFormsAsync(true);
				if (submittedResult.StatusCode != System.Net.HttpStatusCode.OK)
				{
					ProgressManager.End();
					AlertManager.Show(LocalizationManager.Translate("AlertInformation"), submittedResult.Error, LocalizationManager.Translate("Ok"), null);
					return;
				}

				NavigationManager.Forward(typeof(FormsSubmittedPage));
			}
			else
			{
				ProgressManager.End();
			}
		}
		
		/// <summary>
		/// Initializes the machines view model, switches it to fault-report mode, and filters the
		/// reports to this machine. The page opened depends on how many reports match. Several open
		/// the list page, exactly one is loaded and opened directly in the details page, and none
		/// shows a plain error alert.
		/// </summary>
		private async System.Threading.Tasks.Task NavigateToFaultReports(bool cannotBeUsed = false)
		{
			if (CurrentItem.NumberOfFaultReports == 0)
			{
				return;
			}

			ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

			var result = await MachinesViewModel.Instance.GetInitializeAsync(true);
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), result.Error, LocalizationManager.Translate("Ok"), null);
				return;
			}

			MachinesViewModel.Instance.ViewModelMode = MachinesViewModelMode.FaultReports;
			// Reset must come before the filter flags are set, otherwise it would clear
			// CannotBeUsed and SubmittedByVisible.
			MachinesViewModel.Instance.Filter.Reset();
			MachinesViewModel.Instance.Filter.CannotBeUsed = cannotBeUsed;
			MachinesViewModel.Instance.Filter.SubmittedByVisible = true;
			MachinesViewModel.Instance.ApplyFilterMachine(CurrentItem.Id);
			
			result = await MachinesViewModel.Instance.ApplyFilterAsync(true);
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), result.Error, LocalizationManager.Translate("Ok"), null);
				return;
			}

			var filtered = MachinesViewModel.Instance.FaultReportsPerMachine.Count;
			if (filtered > 1)
			{
				NavigationManager.Forward(typeof(MachineFaultReportsPage));
			}
			else if (filtered == 1)
			{
				// With a single match the list page is skipped. The report is made current first,
				// so the details page has data when it opens.
				result = await MachinesViewModel.Instance.SetCurrentFaultReportAsync(MachinesViewModel.Instance.FaultReportsPerMachine[0]);
				if (result.StatusCode != System.Net.HttpStatusCode.OK)
				{
					ProgressManager.End();
					AlertManager.Show(LocalizationManager.Translate("AlertInformation"), result.Error, LocalizationManager.Translate("Ok"), null);
					return;
				}

				// The details page's Erase runs before forwarding, so it is not left holding the
				// previous report.
				MachineFaultReportDetailsPage.Erase();
				NavigationManager.Forward(typeof(MachineFaultReportDetailsPage));
			}
			else
			{
				//this shouldn't happen
				AlertManager.Show("Error", "Fault reports for this machine not found", "Ok", null);
				ProgressManager.End();
			}
		}
		#endregion Events

		#region Machine Image Upload

		/// <summary>
		/// Handles only successful camera or gallery results. The "data" extra holds paths joined
		/// by '|', and empty pieces are dropped. "a|" gives the one path "a" and is used, while
		/// "a|b" gives two paths and leaves url empty, so nothing happens.
		/// </summary>
		public void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			if (resultCode == Result.Ok)
			{
				string photoPath = null;
				var actualPhotoPathArr = new string[] { };
				string url = string.Empty;

				switch (requestCode)
				{
					case PhotoManager.REQUEST_SELECTED_GALLERY_PHOTO:
					case PhotoManager.REQUEST_TAKE_PHOTO:
						if (data == null)
						{
							return;
						}

						photoPath = data.GetStringExtra("data");
						if (string.IsNullOrEmpty(photoPath))
						{
							return;
						}

						actualPhotoPathArr = photoPath.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
						if (actualPhotoPathArr.Length == 1)
						{
							url = actualPhotoPathArr[0];
						}
						break;
				}

				if (!string.IsNullOrEmpty(url))
				{
					// The cropper gets the selected path. Its callback stores the cropped path in
					// PictureURL and then uploads it. It returns false after an alert if the
					// upload fails and true if it succeeds, and the cropper uses that result.
					NavigationManager.ForwardToUniversalCropperPage(() => url, async (string path) =>
					{
						CurrentItem.PictureURL = path;
						var uploadImage = await ViewModel.UploadPicture();
						if (uploadImage.StatusCode != System.Net.HttpStatusCode.OK)
						{
							AlertManager.Show(uploadImage.Title, uploadImage.Error, LocalizationManager.Translate("Ok"), null);
							return false;
						}
						return true;
					}, true);
				}
			}
		}
		#endregion
	}
}
