/*
 * Shows a two-column grid of photos and PDFs. In edit mode it also lets the user add images from
 * the camera, the gallery or the photo editor, and tags each added image with a position. Edit
 * mode is on exactly when AddImageCallback is set. The caller supplies the adapter and the
 * add/delete callbacks, so the page never holds the item list itself. OnCreateView binds the views
 * and then runs Initialize, whose location flow ends in AddNewImage, which can open the camera on
 * an empty grid. Permission requests record a pendingAction that OnRequestPermissionsResult
 * resumes, and returned images are geotagged on a background task before the adapter is refreshed
 * on the UI thread.
 */
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Locations;
using global::Android.Media;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Enums;
using MidaTo.Android.Interfaces;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using Application = global::Android.App.Application;
using Fragment = AndroidX.Fragment.App.Fragment;
using Location = global::Android.Locations.Location;

namespace MidaTo.Android
{
	public class GalleryPage : BaseCancalablePage, ICallbackSavingPage, ILocationTrackingPage
	{
		/// <summary>
		/// Road reference and timestamp read from the EXIF data of the image being processed.
		/// SetLatLonAltAcc writes them, and the ImageMetaData built right after reads them.
		/// </summary>
		private string roadRef = string.Empty;
		private string dateTime = string.Empty;
		
		#region Variables

		/// <summary>
		/// The action to resume when the permission dialog returns. OnRequestPermissionsResult
		/// switches on it.
		/// </summary>
		private PendingAction pendingAction;
		
		private MidaToTextView titleTextView;
		private MidaToTextView positionTextView;
		private RecyclerView photosRecycleView;
		private MidaToButton saveButton;
		private FrameLayout addFrameLayout;

		/// <summary>
		/// Set to true by Initialize and cleared the first time AddNewImage launches the camera, so
		/// the automatic camera opening happens at most once per Initialize. Passing force to
		/// AddNewImage bypasses it.
		/// </summary>
		private bool isAutoShowAddImage;
		/// <summary>
		/// Static, so these flags persist across page instances for the life of the process. Once
		/// the user has declined to turn location on, or the location permission has been asked
		/// for, later pages do not ask again.
		/// </summary>
		private static bool notRequestLocation;
		private static bool locationPermissionAsked;
		
		/// <summary>
		/// Position applied to the next added image. SetLatLonAltAcc overwrites these for each
		/// image, and the editor branch of OnActivityResult reuses whatever latitude and longitude
		/// were left from the last image.
		/// </summary>
		private double latitude;
		private double longitude;
		private double altitude;
		private double accuracy;

		/// <summary>
		/// The same column count feeds both the GridLayoutManager and the item decoration, so
		/// spacing and layout stay in step. The spacing is given in dp and converted to px.
		/// </summary>
		private const int galleryItemOffsetDp = 2;
		private const int galleryPageColumnNumber = 2;
		#endregion


		public IListAdapter Adapter { get; set; }
		public RecyclerAdapterBase RecyclerAdapter { get; set; }
		public Action ResultCallback { get; set; }
		public Action<ImageMetaData> AddImageCallback { get; set; }
		public Action<int> DeleteImageCallback { get; set; }
		public BackwardCallback BackwardCallback { get; set; }
		public Func<Task<BaseResult>> TryCancelCallback { get; set; }
		public Func<Task<BaseResult>> ForceCancelCallback { get; set; }
		
		public bool IsEditMode { get => AddImageCallback != null; }
		public string Title { get; set; }
		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			// The layout is inflated with a null parent, so it is not attached to the container
			// here.
			var view = inflater.Inflate(Resource.Layout.gallery_page, null);

			titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
			positionTextView = view.FindViewById<MidaToTextView>(Resource.Id.positionTextView);
			photosRecycleView = view.FindViewById<RecyclerView>(Resource.Id.photoGridView);
			addFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.addFrameLayout);
			saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);
			
			// Initialize reads the view fields assigned just above, so it must run after the
			// FindViewById calls.
			Initialize();
			
			return view;
		}

		/// <summary>
		/// The camera is opened only once camera and storage access are granted, so a refusal does
		/// not ask again. The gallery is retried and checks its own permissions again. A location
		/// request is retried only when the runtime permission has not yet been asked for.
		/// </summary>
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
			switch (pendingAction)
			{
				case PendingAction.Camera:
				{
					// Cleared before the retry. The camera is then opened only if both camera and
					// storage access were granted; the location permission is not required.
					pendingAction = PendingAction.None;
					if (PermissionManager.Instance.CameraAllowed && PermissionManager.Instance.ExternalStorageAllowed)
					{
						PerformCameraSelected();
					}
					break;
				}
				case PendingAction.Gallery: PerformGallerySelected(); break;
				case PendingAction.Location:
				{
					if (!locationPermissionAsked)
					{
						PerformLocationAction();
					}
					break;
				}
			}
			
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		#region Methods
		
		#region Initialization
		protected void Initialize()
		{
			isAutoShowAddImage = true;
			titleTextView.Text = string.IsNullOrWhiteSpace(Title) ? LocalizationManager.Translate("Photos") : Title;
			// The add area and the save button appear only in edit mode.
			addFrameLayout.Visibility = IsEditMode ? ViewStates.Visible : ViewStates.Gone;
			saveButton.Visibility = IsEditMode ? ViewStates.Visible : ViewStates.Gone;
			
			var layoutManager = new GridLayoutManager(Context, galleryPageColumnNumber);
			photosRecycleView.SetLayoutManager(layoutManager);
			photosRecycleView.AddItemDecoration(
				new GalleryItemDecoration(ValueConverterManager.DpToPx(galleryItemOffsetDp), galleryPageColumnNumber, true));  // galleryItemOffset dp
			// RecyclerAdapter comes from the caller and must be set before the view is created, or
			// the grid has no adapter and AddNewImage never fires automatically.
			photosRecycleView.SetAdapter(RecyclerAdapter);
			// Hands the caller's cancel callbacks to the base page's cancel handling.
			TryCancelModelCallback = TryCancelCallback;
			ForceCancelModelCallback = ForceCancelCallback;
			
			PerformLocationAction();
		}
		
		/// <summary>
		/// Has three outcomes. If the location service is off, the label is cleared and, unless the
		/// user declined earlier or the permission was already asked for, a dialog (request code
		/// 301) offers to turn it on. Its callback stores a refusal in notRequestLocation and
		/// re-runs this method. If the service is on but the runtime permission is missing, the
		/// first call requests it and returns, and later calls go straight to AddNewImage.
		/// Otherwise the position is updated first. isAutoShowAddImage keeps the repeated
		/// AddNewImage calls from opening the camera twice.
		/// </summary>
		protected async void PerformLocationAction()
		{
			if (!LocationManager.Instance.IsEnabled)
			{
				positionTextView.Text = string.Empty;
				if (!notRequestLocation && !locationPermissionAsked)
				{
					Action<bool> action = (turnedOn =>
					{
						notRequestLocation = !turnedOn;
						PerformLocationAction();
					});
					await LocationManager.Instance.RequestLocationDialog(301, action);
				}
			}
			else
			{
				if (PermissionManager.Instance.MMOrHigher)
				{
					if (!PermissionManager.Instance.LocationAllowed)
					{
						if (!locationPermissionAsked)
						{
							pendingAction = PendingAction.Location;
							locationPermissionAsked = true;
							PermissionManager.Instance.RequestPermissions(Activity, new[] { global::Android.Manifest.Permission.AccessFineLocation }, PermissionManager.LocationRequest);
							return;
						}
						else
						{
							AddNewImage(false);
							return;
						}
					}
					else
					{
						await UpdateLocation();
					}
				}
				else
				{
					await UpdateLocation();
				}
			}
			AddNewImage(false);
		}

		/// <summary>
		/// Does nothing outside edit mode. In edit mode the last known location shows a position at
		/// once while tracking starts with a 10-second interval. A fresh fix is awaited only when
		/// no last location exists.
		/// </summary>
		private async Task UpdateLocation()
		{
			Location location = null;
			if (IsEditMode)
			{
				location = LocationManager.Instance.GetLastLocation();
			}
			if (IsEditMode)
			{
				await LocationManager.Instance.UpdateIntervalAsync(TimeSpan.FromSeconds(10));
				// The handler is removed before it is added, so repeated calls leave exactly one
				// subscription.
				LocationManager.Instance.OnLocationUpdated -= Instance_LocationPointReceived;
				LocationManager.Instance.OnLocationUpdated += Instance_LocationPointReceived;
				await LocationManager.Instance.StartInAppTracking();
				if (location == null)
				{
					location = await LocationManager.Instance.GetLocationAsync();
				}
			}

			if (location != null)
			{
				UpdateLocationLabel(new LocationPoint()
					{ Lat = location.Latitude, Lon = location.Longitude, Height = location.Altitude, Accuracy = (int)location.Accuracy});
			}
		}

		private void UpdateLocationLabel(LocationPoint point)
		{
			// Posted to the application's synchronization context so the TextView is touched on
			// the main thread, even when called from a location event. For example, latitude
			// 52.5200066 is shown as 52.520007.
			Application.SynchronizationContext.Post(_ =>
			{
				positionTextView.Text = point != null
					? $"{LocalizationManager.Translate("Position")}: {Math.Round(point.Lat, 6)}, {Math.Round(point.Lon, 6)}"
					: string.Empty;
			}, null);
		}

		private void Instance_LocationPointReceived(LocationPoint point)
		{
			if (point != null)
			{
				UpdateLocationLabel(point);
			}
		}

		#endregion Initialization

		#region Events
		protected override void AssignEvents()
		{
			saveButton.Click += SaveButton_Click;
			if (RecyclerAdapter != null)
			{
				RecyclerAdapter.ItemClick += PhotosGridView_ItemClick;
			}

			// The add area is clickable only in edit mode. UnassignEvents removes this handler
			// without checking edit mode.
			if (IsEditMode)
			{
				addFrameLayout.Click += AddFrameLayout_Click;
			}
		}

		protected override void UnassignEvents()
		{
			saveButton.Click -= SaveButton_Click;
			if (RecyclerAdapter != null)
			{
				RecyclerAdapter.ItemClick -= PhotosGridView_ItemClick;
			}
			addFrameLayout.Click -= AddFrameLayout_Click;
		}
		
		protected void AddFrameLayout_Click(object sender, EventArgs e)
		{
			AddNewImage(true);
		}

		#region Add New Image

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, force alone is enough. Without force, the
		/// automatic flag must be set, the adapter present and the grid empty. The camera opens
		/// only when AddImageCallback is set.
		/// </summary>
		private void AddNewImage(bool force = false)
		{
			if (isAutoShowAddImage && photosRecycleView.GetAdapter() != null && photosRecycleView.GetAdapter().ItemCount == 0 || force)
			{
				if (AddImageCallback != null)
				{
					PerformCameraSelected();
					isAutoShowAddImage = false;
				}
			}
		}

		private void PerformGallerySelected()
		{
			if (PermissionManager.Instance.MMOrHigher)
			{
				if (!PermissionManager.Instance.ExternalStorageAllowed)
				{
					// On Android Q and later, media-location access replaces write access in the
					// request.
					string[] permissions = { 
						global::Android.Manifest.Permission.ReadExternalStorage, 
						PermissionManager.Instance.QOrHigher ? 
							global::Android.Manifest.Permission.AccessMediaLocation : global::Android.Manifest.Permission.WriteExternalStorage};
					
					PermissionManager.Instance.RequestPermissions(Activity, permissions, PermissionManager.ExternalStorageRequest);
					// If storage access is granted, the gallery retry in
					// OnRequestPermissionsResult leads to the picker intent.
					pendingAction = PendingAction.Gallery;
					return;
				}
				 
				PhotoManager.DispatchGalleryPictureIntent(Activity, Activity.PackageManager, false);
			}
			else
			{
				PhotoManager.DispatchGalleryPictureIntent(Activity, Activity.PackageManager, false);
			}
		}
		
		/// <summary>
		/// Collects only the permissions still missing and sends them in one request. Location is
		/// added at most once per process. For example, with the camera granted and storage missing
		/// on Q, the request is ReadExternalStorage plus AccessMediaLocation, plus
		/// AccessFineLocation the first time. When nothing is missing, the camera intent is sent
		/// directly.
		/// </summary>
		private void PerformCameraSelected()
		{
			if (PermissionManager.Instance.MMOrHigher)
			{
				var list = new List<string>();

				if (!PermissionManager.Instance.CameraAllowed)
				{
					list.Add(global::Android.Manifest.Permission.Camera);
				}

				if (!PermissionManager.Instance.ExternalStorageAllowed)
				{
					list.Add(global::Android.Manifest.Permission.ReadExternalStorage);
					
					if (PermissionManager.Instance.QOrHigher)
					{
						list.Add(global::Android.Manifest.Permission.AccessMediaLocation);
					}
					else
					{
						list.Add(global::Android.Manifest.Permission.WriteExternalStorage);
					}
					
				}
				
				if (!PermissionManager.Instance.LocationAllowed && !locationPermissionAsked)
				{
					locationPermissionAsked = true;
					list.Add(global::Android.Manifest.Permission.AccessFineLocation);
				}
				
				if (list.Count > 0)
				{
					PermissionManager.Instance.RequestPermissions(Activity, list.ToArray(), PermissionManager.CameraRequest);
					pendingAction = PendingAction.Camera;
				}
				else
				{
					pendingAction = PendingAction.None;
					PhotoManager.DispatchTakePictureIntent(Activity, Activity.PackageManager, true, true);
				}
			}
			else
			{
				 // Below Marshmallow there are no runtime permissions. Tracking is started on a
				 // background task and not awaited, so the camera opens at once.
				 Task.Run(async () =>
				{
					await LocationManager.Instance.UpdateIntervalAsync(TimeSpan.FromSeconds(10));
					LocationManager.Instance.OnLocationUpdated -= Instance_LocationPointReceived;
					LocationManager.Instance.OnLocationUpdated += Instance_LocationPointReceived;
					await LocationManager.Instance.StartInAppTracking();
				});
				 
				PhotoManager.DispatchTakePictureIntent(Activity, Activity.PackageManager, true, true);
			}
		}
		
		#endregion
		
		protected void SaveButton_Click(object sender, EventArgs e)
		{
			// Tracking is stopped whether or not the page is in edit mode. The result callback
			// runs only in edit mode, before one page is popped.
			StopLocationTracking();

			if (IsEditMode)
			{
				ResultCallback?.Invoke();
			}
			
			NavigationManager.Backward(false, 1);
		}
		
		protected void PhotosGridView_ItemClick(object sender, int position)
		{
			// The click position is captured by the popup callbacks, so Delete removes the item at
			// the index that was tapped.
			var adapterBase = RecyclerAdapter;
			if (adapterBase != null)
			{
				var itm = adapterBase.GetItem(position);

				if (itm is ImageMetaData imageMetaData)
				{
					switch (imageMetaData.Status)
					{
						// Local images respond only in edit mode, through a popup offering view,
						// edit and delete. Web and offline images open read-only with their own
						// status.
						case ImageStatus.Local:
						{
							if (IsEditMode)
							{
								var popup = new GalleryPhotoEditPopup(Activity);
								popup.ViewSelectedCallback = () =>
								{
									NavigationManager.ForwardToGalleryPhotoViewPage(imageMetaData.Url, false, ImageStatus.Local);
								};
								popup.EditSelectedCallback = () =>
								{
									NavigationManager.ForwardToGalleryPhotoEditorPage(imageMetaData.Url);
								};
								popup.DeleteSelectedCallback = () =>
								{
									DeleteImageCallback?.Invoke(position);
									adapterBase.NotifyDataSetChanged();
								};
								popup.ShowAsDropDown();
							}
							break;
						}
						case ImageStatus.Web:
						case ImageStatus.Offline:
						{
							NavigationManager.ForwardToGalleryPhotoViewPage(imageMetaData.Url, false, imageMetaData.Status);
							break;
						}
					}
				}
				else if (itm is PDFMetaData pdfMetaData)
				{
					NavigationManager.ForwardToGalleryPDFViewPage(pdfMetaData.Url);
				}
			}
		}

		public override void OnResume()
		{
			base.OnResume();
			
			if (IsEditMode)
			{
				// Retries the automatic camera opening when the page comes back. This has no
				// effect once the camera has been launched, because isAutoShowAddImage is then
				// false.
				AddNewImage();
			}
		}

		/// <summary>
		/// Handles only Ok results. Gallery and camera results may carry several paths, and editor
		/// results carry one edited path.
		/// </summary>
		public void OnActivityResult(int requestCode, global::Android.App.Result resultCode, Intent data)
		{
			if (resultCode == global::Android.App.Result.Ok)
			{
				string imagePath = string.Empty;
				string[] imagesPath = null;

				void NotifyDataSetHelper(object o)
				{
					RecyclerAdapter.NotifyDataSetChanged();
					ProgressManager.End();
				}

				switch (requestCode)
				{
					case PhotoManager.REQUEST_SELECTED_GALLERY_PHOTO:
					case PhotoManager.REQUEST_TAKE_PHOTO:
					{
						if (data == null)
						{
							return;
						}

						string sourcePath = data.GetStringExtra("data");
						if (string.IsNullOrEmpty(sourcePath))
						{
							return;
						}
						
						// The "data" extra holds paths joined by '|', and empty entries are
						// dropped. For example, "a.jpg|b.jpg|" yields two paths.
						imagesPath = sourcePath.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
						imagePath = null;
						
						// Copying and EXIF reads run off the UI thread. Only the progress message
						// and the final refresh are posted back to it.
						Task.Run(() =>
						{
							Application.SynchronizationContext.Post(_ =>
							{
								ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
							}, null);
				
							for (int i = 0; i < imagesPath.Length; i++)
							{
								imagePath = imagesPath[i];
								var path = imagePath;
								try
								{
								// Gallery picks are copied into the pictures folder, and a path of
								// length one or less is used as given. Camera paths are always
								// used as given. An empty copy result skips the image.
								if (requestCode == PhotoManager.REQUEST_SELECTED_GALLERY_PHOTO && imagePath.Length > 1)
								{
									path = FileManager.CopyToPictures(imagePath);	
								}
								
								if (!string.IsNullOrEmpty(path))
								{
									// SetLatLonAltAcc fills the shared position fields that the
									// next statement reads. The loop runs sequentially on one
									// task, so each image gets its own values.
									SetLatLonAltAcc(path);
									AddImageCallback?.Invoke(new ImageMetaData()
									{
										Url = path, Status = ImageStatus.Local, Latitude =latitude,
										Longitude = longitude, Altitude = altitude, Accuracy = accuracy,
										RoadReference = roadRef, DateTimeStr = dateTime
									});
								}
								}
								catch (Exception)
								{
									// An unreadable or missing file is skipped so the remaining images still load.
								}
							}
							// Runs after the whole loop, even if some images were skipped, so the
							// progress indicator is always ended.
							Application.SynchronizationContext.Post(NotifyDataSetHelper, null);

						});
						
						break;
					}

					// If no ImageMetaData in the adapter already has the edited path, it is added
					// as a new local image with the current latitude and longitude only. In both
					// cases the adapter is refreshed.
					case GalleryPhotoEditorPage.EDITOR_REQUEST_CODE:
					{
						imagePath = data.GetStringExtra("EDITOR_URI");
						
						var adapter = RecyclerAdapter;
						var notContains = true;

						var itemCount = adapter.ItemCount;
						var newList = new List<ImageMetaData>();
						for (var i = 0; i < itemCount; i++)
						{
							var item = adapter.GetItem(i);
							if (item is ImageMetaData imageMetaData)
							{
								if (imageMetaData.Url.Equals(imagePath))
								{
									notContains = false;
								}

								newList.Add(imageMetaData);
							}
						}

						if (notContains)
						{
							AddImageCallback?.Invoke(new ImageMetaData()
							{
								Url = imagePath, Status = ImageStatus.Local, Latitude = latitude,
								Longitude = longitude
							});
						}

						if (adapter != null)
						{
							if (notContains)
							{
								adapter.NotifyDataSetChanged();
							}
							else
							{
								adapter.NotifyDataSetChanged();
							}
						}
						break;
					}
				}
				
			}
		}

		/// <summary>
		/// Fills latitude, longitude, altitude, accuracy, roadRef and dateTime for one image. EXIF
		/// GPS comes first, then the device's last known location, then zeros. When EXIF has no
		/// GPS, roadRef and dateTime are left empty.
		/// </summary>
		private void SetLatLonAltAcc(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return;
			}

			roadRef = string.Empty;
			dateTime = string.Empty;
			bool isLocationFound = false;
			// Any exception from reading the file is caught by the loop in OnActivityResult, which
			// skips that image.
			var metaDataFromFile = new ExifInterface(path);
			if (metaDataFromFile != null)
			{
				var metaLatLong = new float[2];
				// GetLatLong fills the array with latitude then longitude in decimal degrees and
				// returns false when the GPS tags are missing.
				if (metaDataFromFile.GetLatLong(metaLatLong))
				{
					altitude = metaDataFromFile.GetAttributeDouble(ExifInterface.TagGpsAltitude, 0);
					// The GPS DOP tag is stored as the accuracy value, with 0 when it is absent.
					var accuracy = metaDataFromFile.GetAttributeDouble(ExifInterface.TagGpsDop, 0);
					this.accuracy = accuracy;
					latitude = metaLatLong[0];
					longitude = metaLatLong[1];
					isLocationFound = true;

					roadRef = metaDataFromFile.GetAttribute(ExifInterface.TagUserComment);
					dateTime = metaDataFromFile.GetAttribute(ExifInterface.TagDatetime);
				}
			}

			var lastLocationLoaded = false;
			if (!isLocationFound)
			{
				// The fallback has no EXIF road reference or date, so those stay empty.
				var location = LocationManager.Instance.GetLastLocation();
				if (location != null)
				{
					latitude = location.Latitude;
					longitude = location.Longitude;
					altitude = location.Altitude;
					accuracy = location.Accuracy;
					lastLocationLoaded = true;
				}
			}

			// With no position from either source, everything is reset to 0 so that values from an
			// earlier image are not reused. roadRef and dateTime are cleared at the start of each call.
			if (!isLocationFound && !lastLocationLoaded)
			{
				latitude = 0;
				longitude = 0;
				altitude = 0;
				accuracy = 0;
				roadRef = string.Empty;
			}
		}
		
		/// <summary>
		/// The handler is removed before tracking stops, so no label update arrives afterwards. The
		/// method always returns true.
		/// </summary>
		public async Task<bool> StopLocationTracking()
		{
			LocationManager.Instance.OnLocationUpdated -= Instance_LocationPointReceived;
			
			await LocationManager.Instance.StopInAppTracking();
			return true;
		}
		
		#endregion

		#endregion
	}
}
