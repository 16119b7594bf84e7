/*
 * Runs a portrait camera screen that takes photos, stamps them with date, road and GPS text, and
 * returns the saved paths to the caller as one string. The activity starts from intent extras and
 * permission checks, wires up the views, and in OnResume starts the camera, the accelerometer
 * listener and location tracking. OnPause stops the camera and the listener, so that pair must
 * stay balanced. A capture runs from CaptureBtn_Click to the camera device, then OnPictureTaken
 * (watermark, file write, EXIF), then the PictureSaved event, which adds the file to the shared
 * GalleryProxy list. Gallery picks from the slide-up grid join that same list, and
 * SaveCaptureAndGoBack turns it into the activity result. In "ForceSingle" mode the location UI is
 * hidden and the first saved or picked image finishes the activity.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Hardware;
using global::Android.Media;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.Animations;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using MidaTo.Android.Adapters.Camera;
using MidaTo.Android.Adapters.PickCaptureAdapters;
using MidaTo.Android.Controls.Capture;
using MidaTo.Android.Helpers;
using MidaTo.Android.Managers;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.RoadRefV3;
using MidaTo.Shared.ViewModels;
using Debug = System.Diagnostics.Debug;
using Math = System.Math;
using File = Java.IO.File;
using FileNotFoundException = Java.IO.FileNotFoundException;
using IOException = Java.IO.IOException;
using Orientation = global::Android.Media.Orientation;

namespace MidaTo.Android.Pages.Mobile.Selectors
{
	[Activity(LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, Label = "CaptureActivity")]
	public class PhotoCaptureActivity : MidaToFragmentActivityBase, ISensorEventListener
	{
		/// <summary>
		/// Height of the system navigation bar in pixels, read from the platform dimen resource; it
		/// stays 0 when that resource is absent.
		/// </summary>
		private int navBarHeight;
		/// <summary>
		/// Set only when the legacy layout loads; it picks the alternate flash icon drawables used
		/// with that layout.
		/// </summary>
		private bool useCompatResource;
		/// <summary>
		/// Folder that photos are written to, taken from ExternalStorageManager when the activity
		/// is created.
		/// </summary>
		private string folderName;

		private StaggeredGridLayoutManager mSGLM;
		private RecyclerView feedList;
		private CameraCapturedAdapter adapter;

		private RelativeLayout gpsContentHost;
		private LinearLayout controlsHost;
		private LinearLayout dotsFlyout;
		private LinearLayout settingsHost;
		private LinearLayout settingsLayout;
		private LinearLayout roadsLayout;
		private LinearLayout settingsTitleHost;

		private LinearLayout galleryHost;

		private FrameLayout rotationHost;

		private MidaToTextView roadRefTextView;
		private MidaToTextView gpsTextView;
		private MidaToTextView accuracyTextView;

		private MidaToTextView titleTextView;

		private MidaToValidationTableRow roadRefRow;
		private MidaToValidationTableRow gpsRow;
		private MidaToValidationTableRow accuracyRow;
		private View accuracyView;
		private MidaToTableLayout rrTableLayout;

		private ListView roadsListView;

		private MidaToFieldCheckView GPSCoordsInPhotosField;
		private MidaToFieldCheckView RoadReferenceInPhotoField;
		private MidaToFieldCheckView DateTimeInPhotoField;

		private MidaToFieldSelectView SelectRoadSection;

		private const string PICTURE_FILENAME = "picture-{0}.jpg";

		private Button captureBtn;
		private Button switchBtn;
		private Button saveBtn;
		private Button flashBtn;
		private Button locationBtn;
		private Button dotsBtn;
		private Button galleryBtn;
		private Button backButton;
		private Button pinnedRoadButton;
		private MidaToButton btnSelect;

		private GridView imagesGrid;

		private TextView countTextView;
		private LinearLayout headerView;
		private ImageAdapter imageAdapter;
		private int count = 0;

		/// <summary>
		/// Localized format string with one placeholder for the selected-image count, loaded each
		/// time the gallery slides up.
		/// </summary>
		private string selected;
		private TranslateAnimation animateDown;
		private TranslateAnimation animateUp;

		private int numberOfCameras;

		private ICameraPreview cameraPreviewContainer;
		private ICameraDevice cameraDevice;

		private SensorManager sensorManager;
		private Orientation orientation;

		/// <summary>
		/// Picture rotation last sent to the camera device; -1 means no accelerometer reading has
		/// set it yet.
		/// </summary>
		private int rotation = -1;
		private const int cameraRotationDefaultValue = -1;

		/// <summary>
		/// Flash state index, cycled 0, 1, 2, 0 by the flash button and matched against
		/// FlashIdentifier members.
		/// </summary>
		private int flashIdentifier = 0;

		/// <summary>
		/// Angle the on-screen controls are currently turned to (0, 90 or 270). GetRotateAnimation
		/// uses it as the start angle, so it is updated only after the animation is built.
		/// </summary>
		private int degrees = 0;

		/// <summary>
		/// Sample text that is measured to get one glyph's width and height for laying out the
		/// watermark lines.
		/// </summary>
		private string measurment = "A";

		private RoadsAdapter roadsAdapter;

		/// <summary>
		/// Snapshot of the tracked road taken when the shutter is pressed, used for the watermark
		/// and EXIF comment, and cleared after each save attempt.
		/// </summary>
		private Road roadLink;

		public const string ForceSingleExtra = "ForceSingle";
		/// <summary>
		/// When true, location is not needed, the multi-photo UI is hidden, and the first saved or
		/// picked image ends the activity.
		/// </summary>
		private bool forceSingle;

		private bool haveNotch;

		/// <summary>
		/// Most recent location fix, stored by RefreshRoadRefAsync and read by the watermark and
		/// EXIF code; it stays null until a fix arrives.
		/// </summary>
		private LocationPoint lastAvailablePoint;
		/// <summary>
		/// Bottom margin in pixels that lifts the controls and gallery above the navigation bar;
		/// AnimateUp_AnimationEnd reapplies it.
		/// </summary>
		private int bottomMargin;
		/// <summary>
		/// Running count of checked gallery images shown in the header; ImageAdapter_IsChecked
		/// adjusts it by one for each check or uncheck.
		/// </summary>
		private int imgCount;

		/// <summary>
		/// Raised with the saved file path after a photo is written. Handlers are attached in
		/// OnResume and detached in OnPause.
		/// </summary>
		private event OnPictureSaved PictureSaved;
		
		
		public PhotoCaptureActivity() { }

		
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// The "ForceSingle" flag can only be switched on by the extra, so a missing or false
			// extra leaves multi-photo mode.
			var passThroughExtras = Intent.Extras;

			if (passThroughExtras != null)
		    {
			    var extract = passThroughExtras.GetBoolean(ForceSingleExtra);

			    if (extract)
			    {
				    this.forceSingle = extract;
			    }
		    }
            
			// A status bar taller than 24dp is taken as a sign of a display cutout. For example,
			// 32dp sets haveNotch, while exactly 24dp does not.
			var statusBarHeight = 0;
			var nativeStatusBarHeightResourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");
			if (nativeStatusBarHeightResourceId > 0)
			{
				statusBarHeight = Resources.GetDimensionPixelSize(nativeStatusBarHeightResourceId);
			}

			if (statusBarHeight > ValueConverterManager.DpToPx(24))
			{
				haveNotch = true;
			}

			// On Marshmallow and later the activity cancels at once if camera or storage
			// permission is missing; location is required only outside single-photo mode.
			if (PermissionManager.Instance.MMOrHigher)
			{
				if (!PermissionManager.Instance.CameraAllowed
				    || !PermissionManager.Instance.ExternalStorageAllowed
				    || (!forceSingle && !PermissionManager.Instance.LocationAllowed))
				{
					SetResult(Result.Canceled);
					Finish();
					return;
				}
			}

			// A pinned tracked road is reset through SetPinnedRoad(0) before the screen is built.
			if (ViewModelBase.RoadRefService.TrackableRoad != null && ViewModelBase.RoadRefService.TrackableRoad.IsPinned)
			{
				ViewModelBase.RoadRefService.SetPinnedRoad(0);
			}

			// The shared image list is cleared, so each capture session starts empty and returns
			// only its own photos.
			GalleryProxy.Instance.Clear();

			folderName = ExternalStorageManager.AvailableStoragePath;

			RequestWindowFeature(WindowFeatures.NoTitle);
			Window.AddFlags(WindowManagerFlags.Fullscreen);

			if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
			{
				Window.AddFlags(WindowManagerFlags.LayoutNoLimits);
			}

			// Versions above KitKat use the main layout. Older ones load the legacy layout, and if
			// that throws, the exception is swallowed and useCompatResource stays false.
			if ((int)Build.VERSION.SdkInt > (int)BuildVersionCodes.Kitkat)
			{
				SetContentView(Resource.Layout.activity_capture);
			}
			else
			{
				try
				{
					SetContentView(Resource.Layout.activity_capture_legacy);
					useCompatResource = true;
				}
				catch(Exception)
				{
				}
			}

			numberOfCameras = global::Android.Hardware.Camera.NumberOfCameras;

			cameraPreviewContainer = FindViewById<View>(Resource.Id.camera_preview) as ICameraPreview;

			dotsFlyout = FindViewById<LinearLayout>(Resource.Id.current_gps_container);
			controlsHost = FindViewById<LinearLayout>(Resource.Id.controls_host);

			settingsHost = FindViewById<LinearLayout>(Resource.Id.settings_host);
			settingsLayout = FindViewById<LinearLayout>(Resource.Id.settings_layout);
			roadsLayout = FindViewById<LinearLayout>(Resource.Id.roads_layout);
			galleryHost = FindViewById<LinearLayout>(Resource.Id.gallery_host);
			settingsTitleHost = FindViewById<LinearLayout>(Resource.Id.settings_title_host);
			backButton = FindViewById<Button>(Resource.Id.back_button);
			titleTextView = FindViewById<MidaToTextView>(Resource.Id.title_text);

			roadsListView = FindViewById<ListView>(Resource.Id.roads_list);

			captureBtn = FindViewById<Button>(Resource.Id.btnPicture);

			switchBtn = FindViewById<Button>(Resource.Id.btnSwitch);
			// The camera switch button is shown only when the device reports more than one camera.
			switchBtn.Visibility = numberOfCameras > 1 ? ViewStates.Visible : ViewStates.Gone;

			saveBtn = FindViewById<Button>(Resource.Id.btnSave);
			// Save stays disabled until at least one image is in GalleryProxy; AppendGalleryPick
			// and CaptureActivity_PictureSaved re-enable it.
			saveBtn.Enabled = false;

			flashBtn = FindViewById<Button>(Resource.Id.btnFlash);
			locationBtn = FindViewById<Button>(Resource.Id.btnLocation);
			dotsBtn = FindViewById<Button>(Resource.Id.btnDots);
			galleryBtn = FindViewById<Button>(Resource.Id.btnGallery);

			feedList = FindViewById<RecyclerView>(Resource.Id.feedList);

			mSGLM = new StaggeredGridLayoutManager(1, StaggeredGridLayoutManager.Horizontal);
			LinearLayoutManager _llm = new GridLayoutManager(this, 1, GridLayoutManager.Horizontal, false);
			feedList.SetLayoutManager(_llm);

			rotationHost = FindViewById<FrameLayout>(Resource.Id.rotation_host);
			gpsContentHost = FindViewById<RelativeLayout>(Resource.Id.gps_contents_host);
			rrTableLayout = FindViewById<MidaToTableLayout>(Resource.Id.rr_tablelayout);
			roadRefRow = FindViewById<MidaToValidationTableRow>(Resource.Id.road_ref_row);
			gpsRow = FindViewById<MidaToValidationTableRow>(Resource.Id.gps_row);
			accuracyRow = FindViewById<MidaToValidationTableRow>(Resource.Id.accuracy_row);

			pinnedRoadButton = FindViewById<Button>(Resource.Id.pinnedRoadButton);

			roadRefTextView = FindViewById<MidaToTextView>(Resource.Id.road_ref_textview);
			gpsTextView = FindViewById<MidaToTextView>(Resource.Id.gps_textview);
			accuracyTextView = FindViewById<MidaToTextView>(Resource.Id.accuracy_textview);
			accuracyView = FindViewById<View>(Resource.Id.accuracy_view);

			// The gallery host is measured before being hidden so that its MeasuredHeight is
			// available to SlideDown and AnimateDown_AnimationEnd. Measure(0, 0) passes
			// unspecified measure specs.
			galleryHost.Measure(0, 0);

			galleryHost.Visibility = ViewStates.Gone;
			btnSelect = FindViewById<MidaToButton>(Resource.Id.btnSelect);
			imagesGrid = FindViewById<GridView>(Resource.Id.grid);
			countTextView = FindViewById<TextView>(Resource.Id.countTextView);
			headerView = FindViewById<LinearLayout>(Resource.Id.header);

			SelectRoadSection = FindViewById<MidaToFieldSelectView>(Resource.Id.selectroadsection);
			SelectRoadSection.ValueHint = string.Empty;
			SelectRoadSection.ValueColor = Color.White;
			SelectRoadSection.LabelColor = Color.White;
			SelectRoadSection.ArrowVisible = true;
			SelectRoadSection.IsErasable = false;

			GPSCoordsInPhotosField = FindViewById<MidaToFieldCheckView>(Resource.Id.gpscoordsincamera);
			DateTimeInPhotoField = FindViewById<MidaToFieldCheckView>(Resource.Id.datetimeincamera);
			RoadReferenceInPhotoField = FindViewById<MidaToFieldCheckView>(Resource.Id.roadreferenceintcamera);

			// If the roads adapter cannot be built from the current road list, the exception is
			// swallowed and the list view gets a null adapter.
			try
			{
				roadsAdapter = new RoadsAdapter(this, ViewModelBase.RoadRefService.Roads);
			} catch (Exception)
			{
			}
			
			roadsListView.Adapter = roadsAdapter;
			
			captureBtn.Click += CaptureBtn_Click;
			switchBtn.Click += SwitchBtn_Click;
			saveBtn.Click += SaveBtn_Click;
			flashBtn.Click += flashBtn_Click;
			locationBtn.Click += locationBtn_Click;
			dotsBtn.Click += dotsBtn_Click;
			backButton.Click += BackButton_Click;
			galleryBtn.Click += GalleryBtn_Click;
			btnSelect.Click += CloseBtn_Click;
			pinnedRoadButton.Click += PinnedRoadButton_Click;
			roadRefRow.Click += RoadRefRow_Click;
			SelectRoadSection.RowClicked += SelectRoadSection_RowClicked;
			GPSCoordsInPhotosField.ValueChanged += GPSCoordsInPhotosField_ValueChanged;
			RoadReferenceInPhotoField.ValueChanged += RoadReferenceInPhotoField_ValueChanged;
			DateTimeInPhotoField.ValueChanged += DateTimeInPhotoField_ValueChanged;
			roadsListView.ItemClick += RoadsListView_ItemClick;

			// Single-photo mode hides saving, the thumbnail strip, the road reference table and
			// location settings, because the first photo ends the activity.
			if (forceSingle)
			{
				saveBtn.Visibility = ViewStates.Gone;
                feedList.Visibility = ViewStates.Gone;
				rrTableLayout.Visibility = ViewStates.Gone;
				locationBtn.Visibility = ViewStates.Gone;
			}

			ApplyNavBarMargin();

			// The camera device reports finished pictures to OnPictureTaken and flash support to
			// ToggleFlashButton. Both handlers are attached once for the activity's lifetime.
			cameraDevice = new CameraDeviceDeprecated(this, cameraPreviewContainer, true);
			cameraDevice.OnPictureTakenEvent += OnPictureTaken;
			cameraDevice.IsFlashEnabled += ToggleFlashButton;

			sensorManager = (SensorManager)GetSystemService(Context.SensorService);

			// The location subscription made here is removed in OnDestroy, not OnPause, so road
			// and GPS text keep updating while the activity is paused.
			LocationManager.Instance.OnLocationUpdated += Instance_LocationPointReceived;
        }


		/// <summary>
		/// Copies the checked gallery images into the shared list, slides the gallery away and
		/// refreshes the thumbnail strip. The strip's adapter exists only after OnResume has run.
		/// </summary>
		private void CloseBtn_Click(object sender, EventArgs e)
		{
			AppendGalleryPick();
			SlideDown(galleryHost);
			adapter.NotifyDataSetChanged();
		}

		public void SlideDown(View view)
		{
			// Moves the view down by its own measured height. FillAfter keeps it off-screen until
			// the end handler hides it and fixes its layout.
			animateDown = new TranslateAnimation(0.0f, 0.0f, 0.0f, (float)view.MeasuredHeight);
			animateDown.Duration = 300;
			animateDown.FillAfter = true;
			animateDown.FillEnabled = true;
			animateDown.AnimationEnd += AnimateDown_AnimationEnd;
			view.StartAnimation(animateDown);
		}

		/// <summary>
		/// The handler detaches itself because each slide creates a new animation object. It then
		/// hides the host and gives it a top margin equal to its height, so a later SlideUp starts
		/// from a hidden, off-screen state. The image adapter is disposed because SlideUp builds a
		/// fresh one.
		/// </summary>
		private void AnimateDown_AnimationEnd(object sender, Animation.AnimationEndEventArgs e)
		{
			animateDown.AnimationEnd -= AnimateDown_AnimationEnd;

			galleryHost.Visibility = ViewStates.Gone;
			galleryHost.ClearAnimation();

			var layoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
			(layoutParams).SetMargins(0, galleryHost.MeasuredHeight, 0, 0);

			galleryHost.LayoutParameters = layoutParams;
			imageAdapter.Dispose();
		}

		
		private void GalleryBtn_Click(object sender, EventArgs e)
		{
			SlideUp(galleryHost);
		}

		public void SlideUp(View view)
		{
			// OpenConnection must run before CheckCount is read, because it replaces imageAdapter
			// with a new instance.
			selected = LocalizationManager.Translate("CountSelected");

			OpenConnection();

			imgCount = imageAdapter.CheckCount;
			countTextView.Text = string.Format(selected, imgCount);
			// With nothing checked the select button is disabled here; ImageAdapter_IsChecked
			// enables it once the count goes above zero.
			if (imgCount <= 0)
			{
				btnSelect.Enabled = false;

			}

			// The animation starts at the bottom edge of the controls bar and slides up to its
			// resting place. The host is made visible first so the movement can be seen.
			animateUp = new TranslateAnimation(0.0f, 0.0f, (float)controlsHost.Bottom, 0.0f);
			animateUp.Duration = 300;
			animateUp.FillAfter = true;
			animateUp.FillEnabled = true;
			animateUp.AnimationEnd += AnimateUp_AnimationEnd;

			galleryHost.Visibility = ViewStates.Visible;
			view.StartAnimation(animateUp);
		}

		/// <summary>
		/// Once the slide ends, the animation is replaced by real layout parameters: aligned to the
		/// parent's top, with the navigation bar margin at the bottom.
		/// </summary>
		private void AnimateUp_AnimationEnd(object sender, Animation.AnimationEndEventArgs e)
		{
			animateUp.AnimationEnd -= AnimateUp_AnimationEnd;

			galleryHost.ClearAnimation();

			var layoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
			layoutParams.AddRule(LayoutRules.AlignParentTop);
			layoutParams.SetMargins(0, 0, 0, bottomMargin);
			galleryHost.LayoutParameters = layoutParams;
		}

		
		/// <summary>
		/// Builds a fresh ImageAdapter for the grid and attaches the check handler. The count
		/// header is hidden in single-photo mode, where the first check finishes the activity.
		/// </summary>
		private void OpenConnection()
		{
			countTextView = FindViewById<TextView>(Resource.Id.countTextView);

			headerView = FindViewById<LinearLayout>(Resource.Id.header);

			if (forceSingle)
			{
				headerView.Visibility = ViewStates.Gone;
			}
			else
			{
				headerView.Visibility = ViewStates.Visible;

			}
			imageAdapter = new ImageAdapter(this);
			imageAdapter.IsChecked += ImageAdapter_IsChecked;
			imagesGrid.Adapter = imageAdapter;
		}


		/// <summary>
		/// In single-photo mode any check copies the picks and returns at once. Otherwise the count
		/// moves by one per event; for example, 2 checked and one unchecked gives 1 with Select
		/// still enabled, and unchecking again gives 0 and disables it.
		/// </summary>
		private void ImageAdapter_IsChecked(bool isChecked)
		{
			if (forceSingle)
			{
				AppendGalleryPick();
				SaveCaptureAndGoBack();
			}
			else
			{
				var value = isChecked ? 1 : -1;

				imgCount = imgCount + value;
				countTextView.Text = string.Format(selected, imgCount);
				btnSelect.Enabled = imgCount > 0;
			}
		}

		
		/// <summary>
		/// Each checked image is copied by FileManager.CopyToPictures, and the returned URI is
		/// added to the shared list. The save button is then enabled when the list holds any image.
		/// </summary>
		private void AppendGalleryPick()
		{
			var count = imageAdapter.images.Count;
			for (var i = 0; i < count; i++)
			{
				if (imageAdapter.images[i].IsChecked)
				{
					var uri = FileManager.CopyToPictures(imageAdapter.images[i].ArrPath);
					GalleryProxy.Instance.Add(uri);
				}
			}

			saveBtn.Enabled = GalleryProxy.Instance.Images.Count > 0;
        }

		private void RoadRefRow_Click(object sender, EventArgs e)
		{
			OpenSettings();
			OpenRoadsList();
		}

		/// <summary>
		/// Resets the pinned road with SetPinnedRoad(0), refreshes the overlay toggles and button
		/// visibility, then shows the tracked road's name.
		/// </summary>
		private void PinnedRoadButton_Click(object sender, EventArgs e)
		{
			ViewModelBase.RoadRefService.SetPinnedRoad(0);

			InitCamAugmentedUI();
			roadRefTextView.Text = ViewModelBase.RoadRefService.TrackableRoad.DisplayName;
		}

		/// <summary>
		/// The tapped row's position is passed to SetPinnedRoad. CloseSettings also hides the dots
		/// flyout and shows the road reference table. The adapter is refreshed so the list reflects
		/// the new pin.
		/// </summary>
		private void RoadsListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			ViewModelBase.RoadRefService.SetPinnedRoad(e.Position);
			CloseRoadsList();
			CloseSettings();
			InitCamAugmentedUI();
			roadRefTextView.Text = ViewModelBase.RoadRefService.TrackableRoad.DisplayName;
			roadsAdapter.UpdateAll(ViewModelBase.RoadRefService.Roads);
		}

		private void DateTimeInPhotoField_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			Settings.Instance.CameraDateVisible = e.IsChecked;

			InitCamAugmentedUI();
        }

		/// <summary>
		/// Date display is forced on and locked whenever road reference or GPS text is shown. For
		/// example, RR on and GPS off gives date checked and disabled; both off leaves date
		/// unchecked and editable.
		/// </summary>
		private void InitDateTimeCheckBox(bool roadReferenceChecked, bool gpsCoordsChecked)
		{
			DateTimeInPhotoField.Value = roadReferenceChecked || gpsCoordsChecked;
			Settings.Instance.CameraDateVisible = roadReferenceChecked || gpsCoordsChecked;
			DateTimeInPhotoField.Enabled = !(roadReferenceChecked || gpsCoordsChecked);
		}

		/// <summary>
		/// The setting is stored first, then the date checkbox is recomputed from both current
		/// field values and the overlay rows are resynced.
		/// </summary>
		private void RoadReferenceInPhotoField_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			var isChecked = e.IsChecked;
			Settings.Instance.CameraRRVisible = isChecked;

			InitDateTimeCheckBox(RoadReferenceInPhotoField.Value, GPSCoordsInPhotosField.Value);
			InitCamAugmentedUI();
        }

		private void GPSCoordsInPhotosField_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			var isChecked = e.IsChecked;
			Settings.Instance.CameraGPSVisible = isChecked;
			

			InitDateTimeCheckBox(RoadReferenceInPhotoField.Value, GPSCoordsInPhotosField.Value);
			InitCamAugmentedUI();
        }

		private void SelectRoadSection_RowClicked(object sender, EventArgs e)
		{
			OpenRoadsList();
        }

		private void BackButton_Click(object sender, EventArgs e)
		{
			this.OnBackPressed();
		}

		/// <summary>
		/// Back closes the topmost layer first: the gallery, then the roads list inside settings,
		/// then settings, then the dots flyout. Only when none of these is open does the activity
		/// close.
		/// </summary>
		public override void OnBackPressed()
		{
			if (galleryHost.Visibility == ViewStates.Visible)
			{
				SlideDown(galleryHost);
				return;
			}

			if (settingsHost.Visibility == ViewStates.Visible)
			{
				if (roadsLayout.Visibility == ViewStates.Visible)
				{
					CloseRoadsList();
				}
				else
				{
					CloseSettings();
				}

				return;
			}

			if (dotsFlyout.Visibility == ViewStates.Visible)
			{
				HideDotsFlyout();

				// Closing the flyout brings the road reference table back, except in single-photo
				// mode, where the table stays hidden.
				if (!forceSingle)
				{
					ShowRRTable();
				}
				else
				{
					HideRRTable();
				}

				return;
			}

			base.OnBackPressed();
		}

		private void OpenSettings()
		{
			settingsHost.Visibility = ViewStates.Visible;

			titleTextView.Text = LocalizationManager.Translate("LocationSettings");
		}

		private void OpenRoadsList()
		{
			roadsLayout.Visibility = ViewStates.Visible;
			titleTextView.Text = LocalizationManager.Translate("SelectRoad");
		}

		private void CloseSettings()
		{
			settingsHost.Visibility = ViewStates.Gone;

			HideDotsFlyout();
			ShowRRTable();
		}

		private void CloseRoadsList()
		{
			roadsLayout.Visibility = ViewStates.Gone;
			titleTextView.Text = LocalizationManager.Translate("LocationSettings");
		}

		

		/// <summary>
		/// Fixes are ignored in single-photo mode and when null. Otherwise they drive the road
		/// lookup and the on-screen GPS and accuracy text.
		/// </summary>
		private async void Instance_LocationPointReceived(LocationPoint point)
		{
			if (forceSingle)
			{
				return;
			}

			if (point == null)
			{
				return;
			}
			
			UpdateBearing(point);
			await RefreshRoadRefAsync(point);
		}

		private void UpdateBearing(LocationPoint point)
		{
		}

		
		/// <summary>
		/// Keeps a clone of the fix for later watermarking and EXIF, asks the road service for
		/// nearby roads, and updates the road list on the UI thread. It then shows the tracked
		/// road's name, an accuracy dot and text, and coordinates to seven decimal places in the
		/// app culture.
		/// </summary>
		private async Task RefreshRoadRefAsync(LocationPoint point = null)
		{
			if (point == null)
			{
				return;
			}
			
			lastAvailablePoint = (LocationPoint)point.Clone();

            await ViewModelBase.RoadRefService.GetRoadsAsync(point);
			RunOnUiThread(() =>
			{
				roadsAdapter.UpdateAll(ViewModelBase.RoadRefService.Roads);
			});

			var roadLink = ViewModelBase.RoadRefService.TrackableRoad;

			if (roadLink != null)
			{
				roadRefTextView.Text = roadLink.DisplayName;
			}

			accuracyView.SetBackgroundResource(GetAccResId(point.Accuracy));
			accuracyTextView.Text = string.Format("{0} +/- {1}{2}", LocalizationManager.Translate("Accuracy"), point.Accuracy, LocalizationManager.Translate("MeterShort"));
			gpsTextView.Text = string.Format(MainViewModel.Instance.Culture, "{0:0.#######},{1:0.#######}", point.Lat, point.Lon);
		}

		
		protected override void OnDestroy()
		{
			LocationManager.Instance.OnLocationUpdated -= Instance_LocationPointReceived;

			base.OnDestroy();
		}

		/// <summary>
		/// Maps accuracy in meters to a dot colour: 1 to 30 is green, 31 to 100 is yellow, and
		/// anything else, including 0 and negatives, is red. For example, 45 gives yellow.
		/// </summary>
		private int GetAccResId(int accuracy)
		{
			if (accuracy > 0 && accuracy <= 30)
			{
				return Resource.Drawable.circle_green;
			}

			if (accuracy > 30 && accuracy <= 100)
			{
				return Resource.Drawable.circle_yellow;
			}

			return Resource.Drawable.circle_red;
		}

		/// <summary>
		/// Both visibilities are read before any change. The flyout and, outside single-photo mode,
		/// the road reference table are each flipped, so when they start in opposite states they
		/// swap places.
		/// </summary>
		private void dotsBtn_Click(object sender, EventArgs e)
		{
			var dotsVisible = dotsFlyout.Visibility;
			var tablelayoutVisible = rrTableLayout.Visibility;

			if (dotsVisible != ViewStates.Visible)
			{
				ShowDotsFlyout();
			}
			else
			{
				HideDotsFlyout();
			}

			if (!forceSingle)
			{
				if (tablelayoutVisible == ViewStates.Visible)
				{
					HideRRTable();
				}
				else
				{
					ShowRRTable();
				}
			}
		}

		/// <summary>
		/// Alpha is set along with visibility, so the element is fully transparent when hidden and
		/// opaque when shown again.
		/// </summary>
		private void HideRRTable()
		{
			rrTableLayout.Visibility = ViewStates.Gone;
			rrTableLayout.Alpha = 0f;
		}

		private void ShowRRTable()
		{
			rrTableLayout.Visibility = ViewStates.Visible;
			rrTableLayout.Alpha = 1f;
		}

		private void HideDotsFlyout()
		{
			dotsFlyout.Visibility = ViewStates.Gone;
			dotsFlyout.Alpha = 0f;
		}

		private void ShowDotsFlyout()
		{
			dotsFlyout.Visibility = ViewStates.Visible;
			dotsFlyout.Alpha = 1f;
		}


		private void locationBtn_Click(object sender, EventArgs e)
		{
			OpenSettings();
		}

		
		/// <summary>
		/// Marshals to the UI thread before touching the button. It shows or hides the flash button
		/// by support and resets its icon to the auto variant that matches the layout in use.
		/// </summary>
		private void ToggleFlashButton(bool flashEnabled)
		{
			RunOnUiThread(() =>
				{
					flashBtn.Visibility = flashEnabled ? ViewStates.Visible : ViewStates.Gone;
					flashBtn.Alpha = flashEnabled ? 1f : 0f;

                    if (useCompatResource)
                        flashBtn.SetBackgroundResource(Resource.Drawable.ic_flash_autowhite);
                    else
                        flashBtn.SetBackgroundResource(Resource.Drawable.ic_flash_auto_white);
                });
		}

		
		/// <summary>
		/// On Jelly Bean MR1 and later, a navigation bar is assumed when the real display size
		/// exceeds the usable size. For example, a real height of 2340 against a usable 2214 counts
		/// as a bar. Older versions assume a bar when the device has neither a menu key nor a back
		/// key.
		/// </summary>
		private void ApplyNavBarMargin()
		{
			var paramsCtrl = (RelativeLayout.LayoutParams)controlsHost.LayoutParameters;
			var paramsGal = (RelativeLayout.LayoutParams)galleryHost.LayoutParameters;

			bool hasNavBar = true;
			if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.JellyBeanMr1)
			{
				var realDisplay = WindowManager.DefaultDisplay;
				DisplayMetrics realMetrics = new DisplayMetrics();
				realDisplay.GetRealMetrics(realMetrics);
				int realHeight = realMetrics.HeightPixels;
				int realWidth = realMetrics.WidthPixels;

				DisplayMetrics displayMetrics = new DisplayMetrics();
				realDisplay.GetMetrics(displayMetrics);
				int displayHeight = displayMetrics.HeightPixels;
				int displayWidth = displayMetrics.WidthPixels;

				hasNavBar = realWidth - displayWidth > 0 || realHeight - displayHeight > 0;
			}
			else
			{
				var hasMenuKey = ViewConfiguration.Get(this).HasPermanentMenuKey;
				var hasBackKey = KeyCharacterMap.DeviceHasKey(Keycode.Back);

				hasNavBar = !hasMenuKey && !hasBackKey;
			}

			if (hasNavBar)
			{
				var resources = Resources;
				int navigationBarHeightResourceId = resources.GetIdentifier("navigation_bar_height", "dimen", "android");
				if (navigationBarHeightResourceId > 0)
				{
					navBarHeight = resources.GetDimensionPixelSize(navigationBarHeightResourceId);
				}

				// The navigation bar height in pixels is added to the bottom margin, which
				// SetMargins treats as pixels, so the controls and gallery are lifted above the bar.
				bottomMargin = paramsCtrl.BottomMargin + navBarHeight;

				paramsCtrl.SetMargins(
					paramsCtrl.LeftMargin,
					paramsCtrl.TopMargin,
					paramsCtrl.RightMargin,
					bottomMargin);

				paramsGal.SetMargins(
					paramsGal.LeftMargin,
					paramsGal.TopMargin,
					paramsGal.RightMargin,
					bottomMargin);
			}
		}

		/// <summary>
		/// Permissions are checked again because they can be revoked while the activity is paused.
		/// The sensor listener, PictureSaved handler and camera set up here are all undone in
		/// OnPause.
		/// </summary>
		protected override async void OnResume()
		{
			base.OnResume();

			if (PermissionManager.Instance.MMOrHigher)
			{
				if (!PermissionManager.Instance.CameraAllowed
				    || !PermissionManager.Instance.ExternalStorageAllowed
				    || (!forceSingle && !PermissionManager.Instance.LocationAllowed))
				{
					SetResult(Result.Canceled);
					Finish();
					return;
				}
			}

			HideSystemUI();
			
			PictureSaved += CaptureActivity_PictureSaved;

			sensorManager.RegisterListener(this, sensorManager.GetDefaultSensor(SensorType.Accelerometer), SensorDelay.Ui);

			// A new feed adapter is built over the shared image list on every resume, so photos
			// taken before a pause stay in the strip.
			adapter = new CameraCapturedAdapter(this, GalleryProxy.Instance.Images);
			feedList.SetAdapter(adapter);

			AcquireCamera();

			if (!forceSingle)
			{
                InitCamAugmentedUI();
            }

            // If location services are off, the system dialog is requested with code 701 and
            // tracking starts only if the user turns them on. The method then returns early,
            // skipping the gallery count refresh below.
            if (!LocationManager.Instance.IsEnabled)
            {
                Action<bool> onSettingsResult = async (bool turnedOn) =>
                {
                    if (turnedOn)
                    {
                        await LocationManager.Instance.StartInAppTracking();
                    }
                };
                await LocationManager.Instance.RequestLocationDialog(701, onSettingsResult);

                return;
            }

            if (!LocationManager.Instance.IsTracking)
            {
                await LocationManager.Instance.StartInAppTracking();
            }

			// If the gallery was open when paused, the header count is refreshed from the existing
			// image adapter.
			if (galleryHost.Visibility == ViewStates.Visible)
			{
				imgCount = imageAdapter.CheckCount;
				countTextView.Text = string.Format(selected, imgCount);
				
				if (imgCount <= 0)
				{
					btnSelect.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Adds fullscreen and stable-layout flags to the current ones. Screens with an aspect
		/// ratio under 1.78 go immersive; for example, 1920x1080 gives 1.777. Taller screens such
		/// as 2340x1080 (about 2.17) get a light navigation bar instead. On Lollipop and later the
		/// bar is tinted with the same yellow used for watermark text.
		/// </summary>
		private void HideSystemUI()
		{
			var decorView = this.Window.DecorView;

			var uiOptions = (int)decorView.SystemUiVisibility;
			uiOptions |= (int)SystemUiFlags.Fullscreen;
			uiOptions |= (int)SystemUiFlags.LayoutStable;
			
			var realDisplay = Resources.DisplayMetrics;
			int width = realDisplay.WidthPixels;
			int height = realDisplay.HeightPixels;
			float minSide = Math.Min(width, height);
			float ratio = Math.Max(width, height) / minSide;
			if (ratio < 1.78f)
			{
				uiOptions |= (int)SystemUiFlags.Immersive;
			}
			else
			{
				uiOptions |= (int)SystemUiFlags.LightNavigationBar;
			}

			decorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;

			if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Lollipop)
			{
				this.Window.SetNavigationBarColor(Color.Argb(170, 255, 220, 88));
			}
		}

		private void ShowSystemUI()
		{
			var decorView = this.Window.DecorView;

			var uiOptions = (int)decorView.SystemUiVisibility;
			uiOptions |= (int)SystemUiFlags.Fullscreen;
			uiOptions |= (int)SystemUiFlags.LayoutStable;

			decorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
		}

		/// <summary>
		/// Syncs the three checkboxes with the saved settings. The accuracy row is shown when
		/// either GPS or road reference is on, and the pinned road button only when the tracked
		/// road is pinned.
		/// </summary>
		private void InitCamAugmentedUI()
		{
			RoadReferenceInPhotoField.Value = Settings.Instance.CameraRRVisible;
			GPSCoordsInPhotosField.Value = Settings.Instance.CameraGPSVisible;
			DateTimeInPhotoField.Value = Settings.Instance.CameraDateVisible;

            roadRefRow.Visibility = Settings.Instance.CameraRRVisible ? ViewStates.Visible : ViewStates.Gone;
            gpsRow.Visibility = Settings.Instance.CameraGPSVisible ? ViewStates.Visible : ViewStates.Gone;
            accuracyRow.Visibility = Settings.Instance.CameraGPSVisible || Settings.Instance.CameraRRVisible ? ViewStates.Visible : ViewStates.Gone;
            pinnedRoadButton.Visibility = ViewModelBase.RoadRefService.TrackableRoad != null && ViewModelBase.RoadRefService.TrackableRoad.IsPinned ? ViewStates.Visible : ViewStates.Gone;
        }

		protected override void OnPause()
		{
			ReleaseCamera();

			PictureSaved -= CaptureActivity_PictureSaved;

			sensorManager.UnregisterListener(this);

			base.OnPause();
		}

		/// <summary>
		/// The camera is not restarted while a capture is still in progress.
		/// </summary>
		private void AcquireCamera()
		{
			if (!cameraDevice.IsTakingPicture)
			{
                cameraDevice.StartCamera();
            }
            
        }

		private void ReleaseCamera()
		{
			cameraDevice.StopCamera();
		}

		private void SaveBtn_Click(object sender, EventArgs e)
		{
			SaveCaptureAndGoBack();
        }
		
		private void flashBtn_Click(object sender, EventArgs e)
		{
			var flashButtonVisible = flashBtn.Visibility;

			if (flashButtonVisible != ViewStates.Visible)
			{
				return;
			}

			// Cycling is skipped when the camera reports no flash mode list or exactly one mode.
			// Otherwise the index advances 0, 1, 2, 0, and each step sets a matching icon and
			// camera flash mode.
			var modes = cameraDevice.GetFlashModes();

			if (modes == null || modes.Count == 1)
			{
				return;
			}

			flashIdentifier = flashIdentifier < 2 ? flashIdentifier + 1 : 0;

			switch (flashIdentifier)
			{
				case (int)FlashIdentifier.AutoOff:
                    if (useCompatResource)
                        flashBtn.SetBackgroundResource(Resource.Drawable.ic_flash_autowhite);
                    else
                        flashBtn.SetBackgroundResource(Resource.Drawable.ic_flash_auto_white);
					
					cameraDevice.ToggleCameraFlash((int)FlashIdentifier.AutoOff);

					break;
				case (int)FlashIdentifier.On:
                    if (useCompatResource)
                        flashBtn.SetBackgroundResource(Resource.Drawable.ic_flash_onwhite);
                    else
                        flashBtn.SetBackgroundResource(Resource.Drawable.ic_flash_white);
					
					cameraDevice.ToggleCameraFlash((int)FlashIdentifier.On);

					break;
				case (int)FlashIdentifier.Off:
                    if (useCompatResource)
                        flashBtn.SetBackgroundResource(Resource.Drawable.ic_flash_offwhite);
                    else
                        flashBtn.SetBackgroundResource(Resource.Drawable.ic_flash_off_white);
					
					cameraDevice.ToggleCameraFlash((int)FlashIdentifier.Off);

					break;
			}
        }

		/// <summary>
		/// Builds a string of image URLs, each followed by a pipe; for example, two images "a" and
		/// "b" give "a|b|". It is returned under the "data" extra with Ok. An empty list returns
		/// without finishing.
		/// </summary>
		private void SaveCaptureAndGoBack()
		{
			if (GalleryProxy.Instance.Images.Count == 0)
			{
				return;
			}

			var saveUri = string.Empty;
			for (var x = 0; x < GalleryProxy.Instance.Images.Count; x++)
			{
				saveUri += GalleryProxy.Instance.Images[x].Url + "|";
			}

			var returnIntent = new Intent();
			returnIntent.PutExtra("data", saveUri);
			SetResult(Result.Ok, returnIntent);
			this.Finish();
		}

		/// <summary>
		/// The current picture rotation is reapplied after switching, so the new camera uses the
		/// same orientation. It can still be -1 before the first accelerometer reading.
		/// </summary>
		private void SwitchBtn_Click(object sender, EventArgs e)
		{
			cameraDevice.SwitchCamera();
			cameraDevice.SetRotation(rotation);
        }

		private async void CaptureBtn_Click(object sender, EventArgs e)
		{
			// Outside single-photo mode a capture needs location services. If they are off, the
			// road text shows the not-available message and the settings dialog is requested
			// instead of taking a photo.
			if (!forceSingle)
			{
				if (!LocationManager.Instance.IsEnabled)
				{
					roadRefTextView.Text = ViewModelBase.StringService.RoadReferenceNotAvailable;

					Action<bool> onSettingsResult = async (bool turnedOn) =>
					{
						if (turnedOn)
						{
							await LocationManager.Instance.StartInAppTracking();
						}
					};
					await LocationManager.Instance.RequestLocationDialog(701, onSettingsResult);

					return;
				}
			}

			// The tracked road is cloned into the field at shutter time, so the watermark and EXIF
			// comment use the road as of the press. In single-photo mode the field stays null.
			var roadLink = ViewModelBase.RoadRefService.TrackableRoad;

			if (roadLink != null && !forceSingle)
			{
				this.roadLink = (Road)roadLink.Clone();
			}

            cameraDevice.TakePicture();
		}

		
		/// <summary>
		/// Runs after the camera delivers JPEG bytes. The bytes are always decoded, rotated upright
		/// and re-encoded, with text drawn only when at least one overlay setting is on. The result
		/// is then written to a timestamped file, tagged with EXIF, and announced through
		/// PictureSaved.
		/// </summary>
		public async void OnPictureTaken(byte[] data)
		{
			Stopwatch sw = new Stopwatch();
			sw.Start();
            
            if (Settings.Instance.CameraGPSVisible || Settings.Instance.CameraRRVisible || Settings.Instance.CameraDateVisible)
            {
                    CreateWatermarks(ref data);
            }
            else
            {
                    CreateWatermarks(ref data, true);
            }

            // The output folder is created on demand, including any missing parent folders.
            var folder = new File(folderName);
			if (!folder.Exists())
			{
				folder.Mkdirs();
			}

			try
			{
                
                DateTime localDate = DateTime.Now;
                // The name has millisecond resolution and no zero padding, so two shots within the
                // same second map to different file names.
                string date = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}", localDate.Year, localDate.Month, localDate.Day, localDate.Hour, localDate.Minute, localDate.Second, localDate.Millisecond);
                
                var fileName = folder + "/" + string.Format(PICTURE_FILENAME, date);

				// Create truncates an existing file with this name, so no trailing bytes remain
				// after the new JPEG.
				using (var fileOutputStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
				{
					const int bufferSize = 1024 * 8;
					// The .NET stream is wrapped by a Java buffered stream with an 8 KB buffer.
					// Both are closed before EXIF editing reopens the file.
					var bufferedOutputStream = new Java.IO.BufferedOutputStream(fileOutputStream, bufferSize);

					bufferedOutputStream.Write(data);

					bufferedOutputStream.Close();
					fileOutputStream.Close();
				}

				// EXIF is written after the file is closed because re-encoding the bitmap drops
				// the camera's original metadata.
				EditExif(fileName);

				// PictureSaved is raised only when the write and EXIF steps finish. Java and .NET
				// I/O failures are logged to the console, and the image is then not added.
				PictureSaved?.Invoke(fileName);
			}
			catch (FileNotFoundException e)
			{
				Console.Out.WriteLine(e.Message);
			}
			catch (IOException e)
			{
				Console.Out.WriteLine(e.Message);
			}
			catch (System.IO.IOException e)
			{
				Console.Out.WriteLine(e.Message);
			}
			finally
			{
				// The road snapshot is cleared whether or not the save succeeded, so the next
				// capture takes a new one.
				roadLink = null;
			}
            
			sw.Stop();
			var time = sw.Elapsed.TotalMilliseconds;
			if (Settings.Instance.ConsoleLogger)
			{
				MidaTo.Shared.ConsoleLogger.Instance.Warning($"data length {data.Length} bytes, save time {time} ms");
			}
		}

        private void CreateWatermarks(ref byte[] data, bool skipDrawing = false)
        {
            // The EXIF orientation is read from the original bytes. A nonzero value is passed as
            // the angle to rotate the pixels, since the re-encoded JPEG carries no orientation
            // tag.
            var originalOrientation = Exif.GetOrientation(ref data);

            var options = new BitmapFactory.Options();
            options.InMutable = true;

            var bmp = BitmapFactory.DecodeByteArray(data, 0, data.Length, options);

            if (originalOrientation != 0)
            {
                RotateBitmap(ref bmp, originalOrientation);
            }

            if (skipDrawing == false)
            {
                var canvas = new Canvas(bmp);

                float glyphWidth = 0.0f;
                float glyphHeight = 0.0f;
                TextInfoHelper.MeasureString(ref measurment, out glyphWidth, out glyphHeight);

                // Text is right-aligned at one glyph width from the right edge. The first line's
                // baseline starts 2.4 glyph heights above the bottom and moves up 1.5 heights for
                // each road or GPS line. For example, with a height of 3000 and a glyph height of
                // 40, both extra lines put the date at 2664, the road at 2712 and GPS at 2760.
                float x = bmp.Width - glyphWidth;
                float y = bmp.Height - glyphHeight * 2.4f;

                string roadRef = null;
                string gps = null;
                string roadDate = TimeHelper.DisplayDateFormatWithTimeWithSeconds(DateTime.Now);

                // The road line needs both the setting and a road snapshot taken at shutter time;
                // the GPS line needs both the setting and a stored fix.
                if (Settings.Instance.CameraRRVisible && roadLink != null)
                {
                    roadRef = roadLink.DisplayName;
                    y -= glyphHeight * 1.5f;
                }

                if (Settings.Instance.CameraGPSVisible && lastAvailablePoint != null)
                {
                    gps = string.Format(MainViewModel.Instance.Culture, "{0:0.######},{1:0.######}", lastAvailablePoint.Lat, lastAvailablePoint.Lon);
                    y -= glyphHeight * 1.5f;
                }

                // The shared measuring paint from TextInfoHelper is reused, and its colour and
                // alignment are changed here.
                var paint = TextInfoHelper.MeasurePaint;
                paint.Color = Color.Black;
                paint.TextAlign = Paint.Align.Right;

                // lineOffset is in glyph heights. Date, road reference and GPS are drawn
                // top to bottom in that order, and only the lines that are present move the ones
                // that follow.
                var lineOffset = 0.0f;

                if (Settings.Instance.CameraDateVisible)
                {
                    DrawPassDirect(ref canvas, ref roadDate, x, y + (glyphHeight * lineOffset), ref paint, ref glyphWidth);
                    lineOffset += 1.2f;
                }

                if (!string.IsNullOrEmpty(roadRef))
                {
                    DrawPassDirect(ref canvas, ref roadRef, x, y + (glyphHeight * lineOffset), ref paint, ref glyphWidth);
                    lineOffset += 1.2f;
                }

                if (!string.IsNullOrEmpty(gps))
                {

                    DrawPassDirect(ref canvas, ref gps, x, y + (glyphHeight * lineOffset), ref paint, ref glyphWidth);
                }

                lineOffset = 0.0f;
                // The second pass redraws the same lines in yellow, one pixel up and left of the
                // black pass, so the black shows as a shadow.
                paint.Color = new Color(255, 220, 88);

                if (Settings.Instance.CameraDateVisible)
                {
                    DrawPassDirect(ref canvas, ref roadDate, x - 1, y + (glyphHeight * lineOffset) - 1, ref paint, ref glyphWidth);
                    lineOffset += 1.2f;
                }

                if (!string.IsNullOrEmpty(roadRef))
                {
                    DrawPassDirect(ref canvas, ref roadRef, x - 1 , y + (glyphHeight * lineOffset) - 1, ref paint, ref glyphWidth);
                    lineOffset += 1.2f;
                }

                if (!string.IsNullOrEmpty(gps))
                {
                    DrawPassDirect(ref canvas, ref gps, x - 1, y + (glyphHeight * lineOffset) - 1, ref paint, ref glyphWidth);
                }
            }

            // Quality 95 JPEG replaces the caller's byte array. The bitmap is recycled afterwards
            // to free its pixel memory.
            using (var stream = new MemoryStream())
            {
                bmp.Compress(Bitmap.CompressFormat.Jpeg, 95, stream);
                data = stream.ToArray();
            }

            bmp.Recycle();
        }

		/// <summary>
		/// Draws the whole string at one point. With right-aligned paint, x marks where the text
		/// ends.
		/// </summary>
		private void DrawPassDirect(ref Canvas canvas, ref string text, float x, float y, ref Paint paint, ref float glyphWidth)
		{
			canvas.DrawText(text, x, y, paint);
        }

		/// <summary>
		/// Draws the text one character at a time from the last to the first, moving left by each
		/// measured width plus 4 pixels. A character that measures zero width uses the given
		/// glyphWidth instead.
		/// </summary>
		private void DrawPass(ref Canvas canvas, ref string text, float x, float y, ref Paint paint, ref float glyphWidth)
		{
			string glyph = null;
			float glyphMeasuredWidth = 0.0f;
			float glyphMeasuredHeight = 0.0f;

            for (var i = text.Length - 1; i >= 0; i--)
            {
                glyph = text.Substring(i, 1);
                TextInfoHelper.MeasureString(ref glyph, out glyphMeasuredWidth, out glyphMeasuredHeight);

                if (glyphMeasuredWidth <= 0.0f)
                {
                    glyphMeasuredWidth = glyphWidth;
                }

                x = x - glyphMeasuredWidth - 4;
                canvas.DrawText(glyph, x, y, paint);
            }
        }

		
		/// <summary>
		/// Replaces the referenced bitmap with a filtered, rotated copy. For 90 or 270 degrees the
		/// width and height swap.
		/// </summary>
		private void RotateBitmap(ref Bitmap bmp, float angle)
		{
			Matrix matrix = new Matrix();
			matrix.PostRotate(angle);
			bmp = Bitmap.CreateBitmap(bmp, 0, 0, bmp.Width, bmp.Height, matrix, true);
		}

		/// <summary>
		/// Tags are written only when a fix exists. Decimal degrees become degree, minute and
		/// milli-arcsecond rationals; for example, 52.3676 gives 52, 22 and 3360, written as
		/// "52/1,22/1,3360/1000". Hemisphere refs come from the signs, accuracy is stored as
		/// GPSDOP, and altitude is truncated to whole meters.
		/// </summary>
		private void EditExif(string filename)
		{
            ExifInterface exif = new ExifInterface(filename);

            if (lastAvailablePoint != null)
            {
                var lat = lastAvailablePoint.Lat;
                var lon = lastAvailablePoint.Lon;
                var absLat = Math.Abs(lat);
                var absLon = Math.Abs(lon);

                int latDegrees = (int)Math.Floor(absLat);
                int latMinutes = (int)Math.Floor((absLat - latDegrees) * 60.0);
                double latMilliSeconds = (absLat - ((latDegrees + (latMinutes / 60.0)))) * 3600000;
                int lonDegrees = (int)Math.Floor(absLon);
                int lonMinutes = (int)Math.Floor((absLon - lonDegrees) * 60.0);
                double lonMilliSeconds = (absLon - ((lonDegrees + (lonMinutes / 60.0)))) * 3600000;

                exif.SetAttribute("GPSVersionID", "2.200");

                string latitude = latDegrees.ToString() + "/1," + latMinutes.ToString() + "/1," + ((int)Math.Round(latMilliSeconds)).ToString() + "/1000";
                string longitude = lonDegrees.ToString() + "/1," + lonMinutes.ToString() + "/1," + ((int)Math.Round(lonMilliSeconds)).ToString() + "/1000";

                exif.SetAttribute("GPSLatitude", latitude);
                exif.SetAttribute("GPSLongitude", longitude);
                exif.SetAttribute("GPSDOP", $"{lastAvailablePoint.Accuracy}/1");
                exif.SetAttribute("GPSLatitudeRef", lat > 0 ? "N" : "S");
                exif.SetAttribute("GPSLongitudeRef", lon > 0 ? "E" : "W");
                exif.SetAttribute("GPSAltitude", $"{(int)lastAvailablePoint.Height}/1");
                
                DateTime localDate = DateTime.Now;

                exif.SetAttribute("DateTime", $"{localDate.Year:0000}-{localDate.Month:00}-{localDate.Day:00}T{localDate.Hour:00}:{localDate.Minute:00}:{localDate.Second:00}");

                exif.SetAttribute("Orientation", " ");

				// The road name from the shutter-time snapshot goes into UserComment when one was
				// taken.
				if (roadLink != null)
				{
					exif.SetAttribute("UserComment", roadLink.DisplayName);
				}

                exif.SaveAttributes();
            }
		}

		/// <summary>
		/// Adds the saved path to the shared list. In single-photo mode it returns to the caller at
		/// once; otherwise it refreshes the strip and enables Save.
		/// </summary>
		private void CaptureActivity_PictureSaved(string path)
		{
			GalleryProxy.Instance.Add(path);

			if (forceSingle)
			{
				SaveCaptureAndGoBack();
			}
            else
			{
				adapter.NotifyDataSetChanged();
				feedList.SmoothScrollToPosition(feedList.ScrollBarSize);
				saveBtn.Enabled = GalleryProxy.Instance.Images.Count > 0;
			}
		}

		public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
		{ }

		/// <summary>
		/// Uses accelerometer x and y to find which way is down. An x between -4 and 4 means
		/// upright or upside-down, decided by the sign of y; otherwise a y in that range means
		/// sideways, decided by the sign of x. Work is done only when the orientation changes. For
		/// example, x = 9 and y = 0 gives Rotate270, controls turned to 90 degrees, and picture
		/// rotation 270.
		/// </summary>
		public void OnSensorChanged(SensorEvent e)
		{
			var pictureRotation = cameraRotationDefaultValue;
			var sensorType = e.Sensor.Type;

			switch (sensorType)
			{
				case SensorType.Accelerometer:
					{
						RotateAnimation large = null;
						RotateAnimation small = null;
						RotateAnimation listItem = null;

						if (e.Values[0] < 4f && e.Values[0] > -4f)
						{
							if (e.Values[1] > 0 && orientation != Orientation.Normal)
							{
								orientation = Orientation.Normal;
								
								GetRotateAnimation(0.0f, out large, out small, out listItem);
								degrees = 0;
								pictureRotation = 0;
							}
							else if (e.Values[1] < 0 && orientation != Orientation.Rotate180)
							{
								// Upside-down keeps the controls at 0 degrees but asks the camera
								// for a 180 degree picture rotation.
								orientation = Orientation.Rotate180;
								
								GetRotateAnimation(0.0f, out large, out small, out listItem);
								degrees = 0;
								pictureRotation = 180;
							}
						}
						else if (e.Values[1] < 4f && e.Values[1] > -4f)
						{
							if (e.Values[0] > 0 && orientation != Orientation.Rotate270)
							{
								orientation = Orientation.Rotate270;
								
								GetRotateAnimation(90.0f, out large, out small, out listItem);
								degrees = 90;
								pictureRotation = 270;
							}
							else if (e.Values[0] < 0 && orientation != Orientation.Rotate90)
							{
								orientation = Orientation.Rotate90;
								
								GetRotateAnimation(270.0f, out large, out small, out listItem);
								degrees = 270;
								pictureRotation = 90;
							}
						}

						// The overlay host is resized on every accelerometer event, even when the
						// orientation has not changed.
						ResizeGPSHost(degrees);

						// The camera is updated only when a new orientation was found that differs
						// from the last one sent.
						if (pictureRotation != cameraRotationDefaultValue && pictureRotation != rotation)
						{
							rotation = pictureRotation;
							cameraDevice.SetRotation(rotation);
						}

						if (large != null)
						{
							captureBtn.StartAnimation(large);
						}

						if (small != null)
						{
							flashBtn.StartAnimation(small);
							switchBtn.StartAnimation(small);
							saveBtn.StartAnimation(small);
							locationBtn.StartAnimation(small);
							dotsBtn.StartAnimation(small);
							galleryBtn.StartAnimation(small);
						}

						// Each visible thumbnail in the strip gets the same rotation as the
						// buttons.
						if (listItem != null)
						{
							for (var i = 0; i < feedList.ChildCount; i++)
							{
								var child = feedList.GetChildAt(i);
								if (child != null)
								{
									child.StartAnimation(listItem);
								}
							}
						}

						break;
					}
			}
		}

		/// <summary>
		/// Rotates the GPS overlay, and for 90 or 270 degrees swaps its width and height, then
		/// shifts it so the rotated box stays centred. For example, 1080x1920 with 90 degrees gives
		/// a 1920 wide by 1080 high box translated by -420 on x and 420 on y.
		/// </summary>
		private void ResizeGPSHost(float degrees)
		{
			var width = rotationHost.Width;
			var height = rotationHost.Height;

			var rot = degrees;

			gpsContentHost.Rotation = rot;
			
			float targetX = 0f;
			float targetY = 0f;

			var layoutParams = gpsContentHost.LayoutParameters;
			if (((rot / 90) % 2) != 0)
			{
				targetX = (width - height) / 2;
				targetY = (height - width) / 2;
				layoutParams.Height = width;
				layoutParams.Width = height;
			}
			else
			{
				targetX = 0f;
				targetY = 0f;
				layoutParams.Height = height;
				layoutParams.Width = width;
			}

			gpsContentHost.TranslationX = targetX;
			gpsContentHost.TranslationY = targetY;

			gpsContentHost.RequestLayout();
			gpsContentHost.Invalidate();

		}

		/// <summary>
		/// Builds three matching 250 ms rotations around each view's centre, starting from the
		/// current angle. When the turn would exceed 180 degrees, the end is shifted by 360 to take
		/// the short way. For example, 270 to 0 becomes 270 to 360, and 0 to 270 becomes 0 to -90.
		/// FillAfter keeps the final angle.
		/// </summary>
		private void GetRotateAnimation(float toDegrees, out RotateAnimation large, out RotateAnimation small, out RotateAnimation listItem)
		{
			float compensation = 0.0f;

			if (Math.Abs(degrees - toDegrees) > 180.0f)
			{
				compensation = 360.0f;
			}

			if (toDegrees == 0.0f)
			{
				compensation = -compensation;
			}

			large = new RotateAnimation(degrees, toDegrees - compensation, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
			small = new RotateAnimation(degrees, toDegrees - compensation, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
			listItem = new RotateAnimation(degrees, toDegrees - compensation, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);

			large.Duration = 250;
			small.Duration = 250;
			listItem.Duration = 250;

			large.FillAfter = true;
			small.FillAfter = true;
			listItem.FillAfter = true;
		}
	}
}
