/*
 * Shows one tool from ToolsViewModel.Instance as a mostly read-only form, loads its picture
 * through Glide, and lets the user toggle the tool's selection, open its document link, or take a
 * replacement photo. OnCreateView looks up every section view and then calls Initialize, whose
 * section methods copy values from CurrentItem into those views. AssignEvents and UnassignEvents
 * attach and detach the click and change handlers. A camera or gallery request first checks
 * runtime permissions; if some are missing it records a pending action, which
 * OnRequestPermissionsResult replays once the user answers. OnActivityResult takes the returned
 * photo path to the cropper, whose callback stores the path on the item and uploads it.
 */
using System;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;
using Java.IO;
using Java.Lang;
using MidaTo.Android.Enums;
using MidaTo.Android.Helpers;
using MidaTo.Android.Pages;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Tools;
using MidaTo.Shared.ViewModels;
using XamSvg;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	/// <summary>
	/// Implementing IRequestListener lets the Glide request report its success or failure back to
	/// this page through OnResourceReady and OnLoadFailed.
	/// </summary>
	public class ToolsDetailsPage : BasePage, IRequestListener
	{
		private BitmapDrawable placeholder;

		private MidaToImageView toolImageSection;
		private SvgImageView takePictureSection;
		private MidaToFieldCheckView selectToolSection;
		private MidaToFieldSelectView toolNumberSection;
		private MidaToFieldSelectView nameSection;
		private MidaToFieldSelectView categorySection;
		private MidaToFieldSelectView locatedSection;
		private MidaToFieldSelectView retrievedBySection;
		private MidaToFieldSelectView dateRetrievedSection;
		private MidaToFieldMultiLineEditView commentSection;
		private MidaToFieldMultiLineEditView moveLogSection;
		private MidaToFieldSelectView purchasedDateSection;
		private MidaToFieldSelectView purchasedPlaceSection;
		private MidaToFieldLinkToDocumentsEditView linkToDocumentsSection;

		/// <summary>
		/// Remembers which flow, camera or gallery, was waiting on a permission prompt; None means
		/// nothing is replayed.
		/// </summary>
		private PendingAction pendingAction;

		/// <summary>
		/// Static, so the value is shared by every instance of the page and stays readable after
		/// the page is gone.
		/// </summary>
		public static int ToolsID { get; set; }

		
		/// <summary>
		/// Both properties read the singleton on every access, so they always show whichever item
		/// the view model holds at that moment.
		/// </summary>
		public ToolsViewModel ViewModel => ToolsViewModel.Instance;

		public Tool CurrentItem => ViewModel.CurrentItem;


		/// <summary>
		/// The views must be found before Initialize runs, because every section method writes into
		/// these fields.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.tools_details_fragment, null);

			toolImageSection = view.FindViewById<MidaToImageView>(Resource.Id.tools_details_toolImage_imageView);
			takePictureSection = view.FindViewById<SvgImageView>(Resource.Id.tools_details_takePicture_svgImageView);
			selectToolSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.tools_details_selectTool_fieldCheckView);
			toolNumberSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.tools_details_toolNumber_fieldSelectView);
			nameSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.tools_details_name_fieldSelectView);
			categorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.tools_details_category_fieldSelectView);
			locatedSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.tools_details_located_fieldSelectView);
			retrievedBySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.tools_details_retrievedBy_fieldSelectView);
			dateRetrievedSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.tools_details_dateReceived_fieldSelectView);
			commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.tools_details_comment_fieldMultiLineEditView);
			moveLogSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.tools_details_moveLog_fieldMultiLineEditView);
			purchasedDateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.tools_details_purchasedDate_fieldSelectView);
			purchasedPlaceSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.tools_details_purchasedPlace_fieldSelectView);
			linkToDocumentsSection = view.FindViewById<MidaToFieldLinkToDocumentsEditView>(Resource.Id.tools_details_linkToDocuments_fieldLinkToDocumentsView);

			Initialize();

			return view;
		}

		/// <summary>
		/// The pending action is repeated only when every permission was granted; the Perform methods check the
		/// permissions again and ask once more if any is still missing.
		/// </summary>
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
		{
			// For example, results of [Granted, Denied] or an empty array clear the pending
			// action, so the switch below runs neither case.
			if (grantResults == null || grantResults.Length == 0 || !System.Array.TrueForAll(grantResults, g => g == global::Android.Content.PM.Permission.Granted))
				this.pendingAction = PendingAction.None;

			switch (this.pendingAction)
			{
				case PendingAction.Camera:
					this.PerformCameraSelected();
					break;
				case PendingAction.Gallery:
					this.PerformGallerySelected();
					break;
			}
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		protected void Initialize()
		{
			// Reset to -1 each time the view is built; it is set to the tool id only once the
			// selection checkbox changes.
			ToolsID = -1;

			// Each section method reads CurrentItem, so the view model must already hold the tool
			// to show before the view is created.
			ToolImageSection();
			TakePictureSection();
			SelectToolSection();
			ToolNumberSection();
			NameSection();
			CategorySection();
			LocatedSection();
			RetrievedBySection();
			DateRetrievedSection();
			CommentSection();
			MoveLogSection();
			PurchasedDateSection();
			PurchasedPlaceSection();
			LinkToDocumentsSection();
		}

		/// <summary>
		/// Every handler attached here is detached in UnassignEvents; keep the two lists in step,
		/// or a handler may fire twice or outlive the page.
		/// </summary>
		protected override void AssignEvents()
		{
			toolImageSection.Click += ToolImageSection_Click;
			takePictureSection.Click += TakePictureSection_Click;
			selectToolSection.ValueChanged += SelectToolSection_ValueChanged;
			linkToDocumentsSection.GoToButtonClick += LinkToDocumentsSection_GoToButtonClick;
		}

		protected override void UnassignEvents()
		{
			toolImageSection.Click -= ToolImageSection_Click;
			takePictureSection.Click -= TakePictureSection_Click;
			selectToolSection.ValueChanged -= SelectToolSection_ValueChanged;
			linkToDocumentsSection.GoToButtonClick -= LinkToDocumentsSection_GoToButtonClick;
		}

		private void ToolImageSection()
		{
			var url = CurrentItem.PictureUrl;

			// The placeholder bitmap is kept in a field so OnDestroy can recycle it; Glide does
			// not own it.
			placeholder = new BitmapDrawable(SvgFactory.GetBitmap(Resources, Resource.Raw.logo_orange, width: ValueConverterManager.DpToPx(165)));

			// FitCenter scales the picture to fit inside the view without cropping it,
			// Listener(this) routes the outcome to this page, and Into starts the load.
			Glide
				.With(Activity)
				.Load(url)
				.Apply(RequestOptions.FitCenterTransform().Placeholder(placeholder))
				.Listener(this)
				.Into(toolImageSection);
		}

		private void TakePictureSection()
		{
			// Gone removes the icon and its space from the layout when the view model does not
			// allow adding a picture.
			takePictureSection.Visibility = ViewModel.CanAddPicture ? ViewStates.Visible : ViewStates.Gone;
		}

		private void SelectToolSection()
		{
			selectToolSection.Value = CurrentItem.LogicAttributeIsSelected;
		}

		private void ToolNumberSection()
		{
			// The sections from here on are disabled, so selection, the picture and the document
			// link are the only things the user can act on.
			toolNumberSection.Enabled = false;
			toolNumberSection.Value = CurrentItem.InternalNumber;
		}

		private void NameSection()
		{
			nameSection.Enabled = false;
			nameSection.Value = CurrentItem.Name;
			nameSection.Multiline = true;
		}

		private void CategorySection()
		{
			categorySection.Enabled = false;
			// A tool with no category shows an empty field instead of failing on the null
			// reference.
			categorySection.Value = CurrentItem.Category != null ? CurrentItem.Category.Name : null;
		}

		private void LocatedSection()
		{
			locatedSection.Enabled = false;
			locatedSection.Value = CurrentItem.Location != null ? CurrentItem.Location.Name : null;
		}

		private void RetrievedBySection()
		{
			retrievedBySection.Enabled = false;
			retrievedBySection.Value = CurrentItem.RetrievedBy;
		}

		private void DateRetrievedSection()
		{
			dateRetrievedSection.Enabled = false;
			// The date is formatted only when present; without one the field is given null.
			dateRetrievedSection.Value = CurrentItem.RetrievedDate.HasValue ? Shared.Helpers.TimeHelper.DisplayDateFormat(CurrentItem.RetrievedDate.Value) : null;
		}

		private void CommentSection()
		{
			commentSection.Enabled = false;
			commentSection.Value = CurrentItem.Comment;
		}

		private void MoveLogSection()
		{
			moveLogSection.Enabled = false;
			moveLogSection.Value = CurrentItem.MoveLogString;
		}

		private void PurchasedDateSection()
		{
			purchasedDateSection.Enabled = false;
			// The empty hint keeps an unset purchase date from showing placeholder text in a field
			// the user cannot edit.
			purchasedDateSection.ValueHint = string.Empty;
			purchasedDateSection.Value = CurrentItem.PurchasedDate.HasValue ? Shared.Helpers.TimeHelper.DisplayDateFormat(CurrentItem.PurchasedDate.Value) : null;
		}

		private void PurchasedPlaceSection()
		{
			purchasedPlaceSection.Enabled = false;
			purchasedPlaceSection.ValueHint = string.Empty;
			purchasedPlaceSection.Value = CurrentItem.PurchasedPlace;
		}

		private void LinkToDocumentsSection()
		{
			var link = CurrentItem.LinkToDocuments;
			if (!string.IsNullOrEmpty(link))
			{
				// The link section is shown only for a non-empty link and is hidden from the
				// layout otherwise.
				VisibilityState(true, linkToDocumentsSection);

				linkToDocumentsSection.Value = link;
				linkToDocumentsSection.CanEdit = false;
				linkToDocumentsSection.IsEditing = true;
			}
			else VisibilityState(false, linkToDocumentsSection);
		}

		private void VisibilityState(bool isVisible, View section)
		{
			section.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// Glide calls this when the load fails; toolImageSection.IsCompleted is not set here, so
		/// the view keeps its unloaded look.
		/// </summary>
		public bool OnLoadFailed(GlideException p0, Java.Lang.Object p1, ITarget p2, bool p3)
		{
			// Returning false lets Glide go on with its own handling, such as showing the
			// placeholder.
			return false;
		}

		public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, ITarget p2, Bumptech.Glide.Load.DataSource p3, bool p4)
		{
			// Marks the image as loaded so the image view stops drawing its grey overlay and
			// cross; on failure the cross stays.
			toolImageSection.IsCompleted = true;

			return false;
		}

		private void SelectToolSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			// ToolsID records the id of the tool whose selection changed, before the view model
			// toggles it.
			ToolsID = CurrentItem.Id;


			// Toggles the tool's selected state in the view model; the count checked below
			// reflects that change.
			ViewModel.ChangeSelectedStateForTool(CurrentItem.Id);


			// When no tools remain selected the back stack is cleared and the search page restarts
			// fresh; otherwise the user goes back one page.
			if (ViewModel.SelectedToolsCount == 0)
			{
				NavigationManager.EraseBackStack();
				ToolsSearchPage.Erase();

				NavigationManager.Forward(typeof(ToolsSearchPage));
			}
			else NavigationManager.Backward();
		}

		protected void LinkToDocumentsSection_GoToButtonClick(object sender, EventArgs e)
		{
			var url = CurrentItem.LinkToDocuments;
			var lowerUrl = string.IsNullOrEmpty(url) ? url : url.ToLower();

			// Text that does not look like a web address is not opened, and a warning is shown
			// instead.
			if (global::Android.Util.Patterns.WebUrl.Matcher(lowerUrl).Matches())
			{
				if (!lowerUrl.StartsWith("http://") && !lowerUrl.StartsWith("https://"))
					url = string.Format("http://{0}", url);

				// ActionView with the parsed URI leaves the choice of app to the system.
				var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
				this.StartActivity(intent);
			}
			else AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("InvalidUrl"), LocalizationManager.Translate("Ok"));
		}

		public override void OnDestroy()
		{
			// The base cleanup runs first, and the placeholder is released afterwards.
			base.OnDestroy();

			// Recycling only a bitmap that is not yet recycled avoids an error on a second call;
			// the field is cleared afterwards so it cannot be used again.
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

		private void ToolImageSection_Click(object sender, EventArgs e)
		{
			// Opens the full-screen photo page only when the tool has a picture URL.
			var url = CurrentItem.PictureUrl;
			if (!string.IsNullOrEmpty(url))
			{
				NavigationManager.ForwardToPhotoFullScreenPage(url);
			}
		}

		private void TakePictureSection_Click(object sender, EventArgs e)
		{
			// An existing photo is replaced only after the user confirms; with no photo the camera
			// opens straight away.
			if (!string.IsNullOrEmpty(CurrentItem.PictureUrl))
			{
				AlertManager.Show(
					LocalizationManager.Translate("AlertInformation"),
					LocalizationManager.Translate("DoYouWantReplacePhotoTools"),
					LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"),
					() => TakePicture(),
					null
				);
			}
			else TakePicture();
		}

		private void TakePicture()
		{
			this.PerformCameraSelected();
		}

		private void PerformCameraSelected()
		{
			// Below Marshmallow, permissions are granted at install time, so the camera intent is
			// sent without any runtime check.
			if (Managers.PermissionManager.Instance.MMOrHigher)
			{
				var perm = new System.Collections.Generic.List<string>();
				if (!Managers.PermissionManager.Instance.CameraAllowed) perm.Add(global::Android.Manifest.Permission.Camera);

				// Storage permissions differ by version: from Q on, media location access is asked
				// instead of write access.
				if (!Managers.PermissionManager.Instance.ExternalStorageAllowed)
				{
					perm.Add(global::Android.Manifest.Permission.ReadExternalStorage);
					if (Managers.PermissionManager.Instance.QOrHigher) perm.Add(global::Android.Manifest.Permission.AccessMediaLocation);
					else perm.Add(global::Android.Manifest.Permission.WriteExternalStorage);
				}

				// On Marshmallow or later the camera opens only once every missing permission has
				// been granted.
				if (perm.Count > 0)
				{
					// Missing permissions are gathered into one request, so the user answers a
					// single prompt under the CameraRequest code.
					Managers.PermissionManager.Instance.RequestPermissions(Activity, perm.ToArray(), Managers.PermissionManager.CameraRequest);
					// The action is recorded so that OnRequestPermissionsResult can carry it on
					// once the user answers.
					pendingAction = PendingAction.Camera;
				}
				else
				{
					pendingAction = PendingAction.None;
					PhotoManager.DispatchTakePictureIntent(Managers.BaseManager.CurrentActivity, Managers.BaseManager.CurrentActivity.PackageManager, true);
				}
			}
			else PhotoManager.DispatchTakePictureIntent(Managers.BaseManager.CurrentActivity, Managers.BaseManager.CurrentActivity.PackageManager, true);
		}

		private void PerformGallerySelected()
		{
			// The gallery flow asks only for storage access and never for the camera.
			if (Managers.PermissionManager.Instance.MMOrHigher)
			{
				if (!Managers.PermissionManager.Instance.ExternalStorageAllowed)
				{
					// The same version rule as the camera flow picks the second permission: media
					// location from Q on, write access before it.
					var perm = new string[] { global::Android.Manifest.Permission.ReadExternalStorage, Managers.PermissionManager.Instance.QOrHigher ? global::Android.Manifest.Permission.AccessMediaLocation : global::Android.Manifest.Permission.WriteExternalStorage };
					Managers.PermissionManager.Instance.RequestPermissions(Activity, perm, Managers.PermissionManager.ExternalStorageRequest);
					pendingAction = PendingAction.Gallery;
				}
				else PhotoManager.DispatchGalleryPictureIntent(Managers.BaseManager.CurrentActivity, Managers.BaseManager.CurrentActivity.PackageManager, true);
			}
			else PhotoManager.DispatchGalleryPictureIntent(Managers.BaseManager.CurrentActivity, Managers.BaseManager.CurrentActivity.PackageManager, true);
		}

		public void OnActivityResult(int requestCode, global::Android.App.Result resultCode, Intent data)
		{
			// Cancelled or failed results are ignored, and nothing changes on the page.
			if (resultCode == global::Android.App.Result.Ok)
			{
				string result = null;
				string[] items = null;
				// url starts empty and stays empty when no usable path is found, in which case the
				// cropper is not opened.
				string url = string.Empty;

				switch (requestCode)
				{
					case PhotoManager.REQUEST_SELECTED_GALLERY_PHOTO:
					case PhotoManager.REQUEST_TAKE_PHOTO:
						// Gallery and camera results carry their path in the "data" extra; without
						// an intent or that extra the method returns early.
						if (data == null) return;
						result = data.GetStringExtra("data");
						if (string.IsNullOrEmpty(result)) return;
						items = result.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
						// The returned extra is split on '|'; a path is used only when there is
						// exactly one part, so several parts are ignored.
						if (items.Length == 1) url = items[0];
						break;
					default:
						// Other request codes take the path the camera wrote to through
						// PhotoManager.
						url = PhotoManager.CurrentPhotoPath;
						break;
				}

				if (!string.IsNullOrEmpty(url))
				{
					// The cropper receives the source path through a function and a callback for
					// the cropped path; the callback's boolean reports whether the upload
					// succeeded.
					NavigationManager.ForwardToUniversalCropperPage(
						() => url,
						async (string path) =>
						{
							// The new path is set on the item before upload, and it stays set even
							// if the upload fails.
							CurrentItem.PictureUrl = path;

							ImagesResult res = await ViewModel.UploadPicture();

							// Any status other than OK shows the server's title and error to the
							// user and reports failure to the cropper.
							if (res.StatusCode != System.Net.HttpStatusCode.OK)
							{
								AlertManager.Show(res.Title, res.Error, LocalizationManager.Translate("Ok"));
								return false;
							}

							return true;
						},
						true
					);
				}
			}
		}
	}
}
