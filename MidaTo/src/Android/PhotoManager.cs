/*
 * Turns photos picked from the gallery or taken with the camera into resized JPEG bytes plus a
 * small thumbnail. ToPath resolves content and document URIs to a file path. ToBytes then
 * downloads or sample-decodes the image, corrects its EXIF rotation, scales it and compresses it.
 * The dispatch methods check free storage, create the target file and start the picker or capture
 * activity with the request codes declared here. The result comes back in the calling activity's
 * OnActivityResult. The static photoFile and CurrentPhotoPath carry the capture target between
 * CreateImageFile and later code. MidaToEditBitmapPool keeps at most one decoded bitmap per screen
 * orientation so LoadRotatedBitmap can decode into it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content.PM;
using System.Net;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Media;
using global::Android.Provider;
using MidaTo.Android.Pages.Mobile.Selectors;
using Java.IO;
using AndroidX.Core.Content;
using global::Android.OS;
using global::Android.Database;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public static class PhotoManager
	{

		private static string PicturesFolder = "MidaToPictures";
		//If not null, the picture data will be saved in here.
		private static File photoFile = null;
		/// <summary>
		/// Set by CreateImageFile, either as a file URI string or as an absolute path, depending on
		/// withUriFormat.
		/// </summary>
		public static string CurrentPhotoPath;

		/// <summary>
		/// Request codes passed to StartActivityForResult. The calling activity matches them in its
		/// result handler to tell a gallery pick from a camera capture.
		/// </summary>
		public const int REQUEST_SELECTED_GALLERY_PHOTO = 0x01;
		public const int REQUEST_TAKE_PHOTO = 0x02;

        /// <summary>
        /// Checks are tried in order: plain file URIs, the media authority, the newer Google Photos
        /// provider, and finally a document ID lookup in MediaStore. On releases before KitKat the
        /// URI is queried directly. Any exception along the way makes the method return null.
        /// </summary>
        public static string ToPath(global::Android.Net.Uri uri, Activity context)
        {

            try
            {
                // DocumentProvider
                if (Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Kitkat)
                {
                    // LocalStorageProvider
                    if ("file".Equals(uri.Scheme))
                    {
                        // Return the path for the URI
                        return uri.Path;
                    }

                    // GetGoogleContentImage
                    if (IsMedia(uri))
                    {
                        return GetDataColumn(context, uri, null, null);
                    }

                    // GooglePhotosUri
                    if (IsNewGooglePhotosUri(uri))
                    {
                        // The Google Photos path wraps an inner content URI. The text runs from
                        // the first "content" up to "/ACTUAL" when that marker is present,
                        // otherwise up to the character before "ORIGINAL". The result is parsed
                        // and queried as its own URI.
                        string str = uri.Path;
                        string txt;
                        int i = str.IndexOf("content");
                        int last = str.LastIndexOf("/ACTUAL");
                        int end = str.LastIndexOf("ORIGINAL") - 1;

                        if (last > 0)
                            txt = str.Substring(i, last - i);
                        else
                            txt = str.Substring(i, end - i);

                        return GetDataColumn(context, global::Android.Net.Uri.Parse(txt), null, null);
                    }

                    // Document IDs look like "type:id". The first part picks the images, video or
                    // audio table. Any other type leaves contentUri null, and the second part
                    // becomes the _id selection argument.
                    string[] split = global::Android.Provider.DocumentsContract.GetDocumentId(uri).Split(':', ';');
                    string type = split[0];
                    global::Android.Net.Uri contentUri = null;
                    if ("image".Equals(type))
                    {
                        contentUri = MediaStore.Images.Media.ExternalContentUri;
                    }
                    else if ("video".Equals(type))
                    {
                        contentUri = MediaStore.Video.Media.ExternalContentUri;
                    }
                    else if ("audio".Equals(type))
                    {
                        contentUri = MediaStore.Audio.Media.ExternalContentUri;
                    }
                    string selectionss = "_id=?";
                    string[] selectionArgss = new string[]
                        {
                                split[1]
                        };

                    return GetDataColumn(context, contentUri, selectionss, selectionArgss);
                }
                else
                {
                    return GetDataColumn(context, uri, null, null);
                }
            }
            catch(Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs a query that asks only for the _data column and returns its value from the first
        /// row. The cursor is closed in finally, even when the query or read throws.
        /// </summary>
        static string GetDataColumn(Context context, global::Android.Net.Uri uri, string selection,
            string[] selectionArgs)
        {
            ICursor cursor = null;
            const string column = "_data";
            string[] projection = {
                column
                    };

            try
            {
                cursor = context.ContentResolver.Query(uri, projection,
                        selection, selectionArgs, null);
                if (cursor != null && cursor.MoveToFirst())
                {
                    int index = cursor.GetColumnIndexOrThrow(column);
                    return cursor.GetString(index);
                }
            }
            finally
            {
                if (cursor != null)
                    cursor.Close();
            }
            // Reached when the query returns no cursor or no rows. The raw URI path is then
            // returned as the result.
            return uri.Path;
        }

        static bool IsMedia(global::Android.Net.Uri uri)
        {
            return "media".Equals(uri.Authority);
        }

        /// <summary>
        /// These authority checks are not used by ToPath, which relies only on IsMedia and
        /// IsNewGooglePhotosUri.
        /// </summary>
        static bool IsExternalStorageDocument(global::Android.Net.Uri uri)
        {
            return "com.android.externalstorage.documents".Equals(uri.Authority);
        }

        static bool IsDownloadsDocument(global::Android.Net.Uri uri)

        {
            return "com.android.providers.downloads.documents".Equals(uri.Authority);
        }

        static bool IsMediaDocument(global::Android.Net.Uri uri)
        {
            return "com.android.providers.media.documents".Equals(uri.Authority);
        }

        static bool IsGooglePhotosUri(global::Android.Net.Uri uri)
        {
            return "com.google.android.apps.photos.content".Equals(uri.Authority);
        }

        static bool IsNewGooglePhotosUri(global::Android.Net.Uri uri)
        {
            return "com.google.android.apps.photos.contentprovider".Equals(uri.Authority);
        }

		/// <summary>
		/// Returns a 40dp square thumbnail and writes the full JPEG (quality 100) into buffer. An
		/// empty or null path gives a null bitmap and a null buffer. HTTP and HTTPS paths are
		/// downloaded whole. Local paths are decoded at a reduced sample size, using width and
		/// height as targets.
		/// </summary>
		public static Bitmap ToBytes(string path, out byte[] buffer, int width = 512, int height = 512)
		{
			//-----------------------------------------
			// IN MEMORY = BITMAP PROCESSING
			Bitmap bitmap = null;
			if (string.IsNullOrEmpty(path))
			{
				buffer = null;
				return null;
			}
			if (path.StartsWith("https://") || path.StartsWith("http://"))
			{
				//Download image
				var webClient = new WebClient();
				var imageBytes = webClient.DownloadData(path);
				if (imageBytes != null && imageBytes.Length > 0)
				{
					bitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
				}
			}
			else
			{
				bitmap = DecodeSampledBitmapFromResource(path, width, height);
			}

			//Check orientation of the photo, and transform it if needed!
			ExifInterface exif = (path.StartsWith("https://") || path.StartsWith("http://")) ? null : new ExifInterface(path);
			// EXIF is read only for local files, and downloaded images count as orientation 1.
			// Standard EXIF values 6, 3 and 8 mean rotations of 90, 180 and 270 degrees. Flipped
			// orientations map to 0, so no rotation is applied.
			var attribute = exif == null ? 1 : exif.GetAttributeInt(ExifInterface.TagOrientation, 1);
			var degrees = attribute == 6 ? 90 : attribute == 3 ? 180 : attribute == 8 ? 270 : 0;
			//rotated
			if (degrees != 0)
			{
				var old = bitmap;
				//Rotate the bitmap before comppressing!!
				var matrix = new Matrix();
				matrix.PostRotate(degrees);
				// The rotated copy replaces the decoded bitmap, and the old one is recycled right
				// away to free its native pixel memory.
				bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);

				old.Recycle();
				old.Dispose();
			}

			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{

				var currentWidth = bitmap.Width;
				var currentHeight = bitmap.Height;
				// The shorter side is scaled to the matching target and the aspect ratio is kept.
				// For example, a 1000x750 bitmap with 512x512 targets gives ratio 750/512 ≈ 1.465,
				// so the result is 683x512. Images smaller than the target are enlarged the same
				// way.
				if (currentWidth >= currentHeight)
				{
					var ratio = (float)(currentHeight) / (float)(height);
					currentHeight = height;
					currentWidth = (int)System.Math.Round(currentWidth / ratio, 0);
				}
				else
				{
					var ratio = (float)(currentWidth) / (float)(width);
					currentWidth = width;
					currentHeight = (int)System.Math.Round(currentHeight / ratio, 0);
				}

				Bitmap newBitmap = Bitmap.CreateScaledBitmap(bitmap, currentWidth, currentHeight, false);
				bitmap.Recycle();
				bitmap.Dispose();

				newBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
				// The thumbnail is taken from the scaled bitmap before that bitmap is recycled.
				// The JPEG bytes were already written to the stream, so only the thumbnail stays
				// alive.
				var thumbnail = Bitmap.CreateScaledBitmap(newBitmap, ValueConverterManager.DpToPx(40), ValueConverterManager.DpToPx(40), false);
				newBitmap.Recycle();
				newBitmap.Dispose();

				buffer = stream.ToArray();

				return thumbnail;
			}
		}

		/// <summary>
		/// This is a two-pass decode. The first pass reads only the image dimensions, which then
		/// choose a power-of-two sample size. The second pass decodes the pixels at that reduced
		/// size.
		/// </summary>
		private static Bitmap DecodeSampledBitmapFromResource(string path, int reqWidth, int reqHeight)
		{
			// First decode with inJustDecodeBounds=true to check dimensions
			using (var options = new BitmapFactory.Options())
			{
				options.InJustDecodeBounds = true;
				BitmapFactory.DecodeFile(path, options);

				// Calculate inSampleSize
				options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);

				// Decode bitmap with inSampleSize set
				options.InJustDecodeBounds = false;
				// RGB_565 uses two bytes per pixel and has no alpha channel. That halves memory
				// compared with ARGB_8888.
				options.InPreferredConfig = Bitmap.Config.Rgb565;
				return BitmapFactory.DecodeFile(path, options);
			}
		}

		/// <summary>
		/// A content stream can be read only once, so the bounds pass and the pixel pass each open
		/// their own stream from the ContentResolver.
		/// </summary>
		private static Bitmap DecodeSampledBitmapFromResourceKitKat(global::Android.Net.Uri uri, int reqWidth, int reqHeight, Activity activity)
		{
			using (BitmapFactory.Options options = new BitmapFactory.Options())
			{
				options.InJustDecodeBounds = true;

				using (var stream = activity.ContentResolver.OpenInputStream(uri))
				{
					var boundsOptions = new global::Android.Graphics.BitmapFactory.Options { InJustDecodeBounds = true };
					BitmapFactory.DecodeStream(stream, null, boundsOptions);

					var sampleSize = CalculateInSampleSize(boundsOptions, reqWidth, reqHeight);
					stream.Close();

					using (var pixelStream = activity.ContentResolver.OpenInputStream(uri))
					{
						var sampleOptions = new global::Android.Graphics.BitmapFactory.Options { InSampleSize = sampleSize };
						return BitmapFactory.DecodeStream(pixelStream, null, sampleOptions);
					}
				}
			}
		}

		/// <summary>
		/// Returns the largest power of two that keeps both halved dimensions above the request.
		/// For example, a 4000x3000 image with a 512x512 request gives halves 2000 and 1500. The
		/// value goes 1→2 (1500&gt;512), 2→4 (750&gt;512), then stops because 375 is not greater
		/// than 512, so the result is 4 and the decode is 1000x750. Images already within the
		/// request return 1.
		/// </summary>
		public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			// Raw height and width of image
			var height = options.OutHeight;
			var width = options.OutWidth;
			int inSampleSize = 1;

			if (height > reqHeight || width > reqWidth)
			{
				var halfHeight = height / 2;
				var halfWidth = width / 2;

				// Double the sample size while both halved dimensions stay above the requested ones.
				while (halfHeight / inSampleSize > reqHeight && halfWidth / inSampleSize > reqWidth)
				{
					inSampleSize *= 2;
				}
			}

			return inSampleSize;
		}

		/// <summary>
		/// Creates the storage folder if needed and refuses, with a localized alert, when there is
		/// not enough space. Otherwise it opens PhotoPickerActivity. The SINGLEIMAGE extra tells
		/// the picker whether only one image may be chosen.
		/// </summary>
		public static void DispatchGalleryPictureIntent(Activity activity, PackageManager manager, bool singleImage = false)
		{
            var storage = new Java.IO.File(ExternalStorageManager.AvailableStoragePath);
            if (!storage.Exists())
                storage.Mkdirs();

            var freeSpace = FileManager.IsEnoughSpaceToSavePicture(storage.AbsolutePath);
            if (!freeSpace)
            {
                AlertManager.Show(LocalizationManager.Translate("Error"), LocalizationManager.Translate("LowStorageSpace"), LocalizationManager.Translate("Ok"), null);
                return;
            }

            var intentType = typeof(PhotoPickerActivity);
			var intent = new Intent(global::Android.App.Application.Context, intentType);
			intent.PutExtra("SINGLEIMAGE", singleImage);
			activity.StartActivityForResult(intent, REQUEST_SELECTED_GALLERY_PHOTO);
		}

        /// <summary>
        /// Returns null after showing an alert when space is low. Otherwise it creates a uniquely
        /// named temp .jpg in the storage folder and records its path in CurrentPhotoPath.
        /// </summary>
        static Java.IO.File CreateImageFile(bool withUriFormat, bool allowExternal = true)
        {
            var imageFileName = String.Format("JPEG_{0}", DateTime.Now.Ticks);
            // This flag is set before AvailableStoragePath is read, so the folder lookup below
            // runs with the caller's setting.
            ExternalStorageManager.AllowExternal = allowExternal;
            var storageDir = new Java.IO.File(ExternalStorageManager.AvailableStoragePath);
            if (!storageDir.Exists())
                storageDir.Mkdirs();
            // An empty .nomedia file tells Android media scanners to skip this folder, so captured
            // photos do not show up in gallery apps.
            var nomedia = new Java.IO.File(storageDir.AbsolutePath + "/.nomedia");
            if (!nomedia.Exists())
                nomedia.CreateNewFile();
            var freeSpace = FileManager.IsEnoughSpaceToSavePicture(storageDir.AbsolutePath);
            if (!freeSpace)
            {
                AlertManager.Show(LocalizationManager.Translate("Error"), LocalizationManager.Translate("LowStorageSpace"), LocalizationManager.Translate("Ok"), null);

                return null;
            }
            var image = Java.IO.File.CreateTempFile(imageFileName, ".jpg", storageDir);

            // Save a file: path for use with ACTION_VIEW intents
            CurrentPhotoPath = withUriFormat ? global::Android.Net.Uri.FromFile(image).ToString() : image.AbsolutePath;

            return image;
        }

		/// <summary>
		/// Any exception, such as a null path, is reported as false, the same as a failed delete.
		/// </summary>
		public static bool DeleteImage(string url)
		{
			try
			{
				var file = new Java.IO.File(url);
				return file.Delete();
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Dispatches the camera from current activity. Used to get a fully resolution photo, for later use.
		/// </summary>
		/// <param name="activity">Activity.</param>
		public static void DispatchTakePictureIntent(Activity activity, PackageManager manager, bool withUriFormat = false, bool multiplePhotos = false)
		{
            // The capture goes to PhotoCaptureActivity, not the system camera. ForceSingle is
            // added only when multiplePhotos is false.
            var intent = new Intent(global::Android.App.Application.Context, typeof(PhotoCaptureActivity));
            if(!multiplePhotos)
            {
                //Send extra information to specify if we want to accept more than one photo
                intent.PutExtra("ForceSingle", !multiplePhotos);
            }

            if (intent.ResolveActivity(manager) != null)
			{
				//Creates a temp file
				try
				{
					// The multiplePhotos flag doubles as allowExternal, so the storage choice
					// depends on whether several photos are expected.
					photoFile = CreateImageFile(withUriFormat, multiplePhotos);
				}
				catch (System.IO.IOException)
				{
				}

				//Se chama a se um ficheiro é criado
				if (photoFile != null)
				{
                    // For multiple photos the placeholder file is deleted and passed as a plain
                    // file URI. For a single photo the file stays and is shared through the app's
                    // FileProvider, whose authority is the package name plus ".provider".
                    if (multiplePhotos)
                    {
                        photoFile.Delete();
                        intent.PutExtra(MediaStore.ExtraOutput, global::Android.Net.Uri.FromFile(photoFile));
                    }
                    else
                    {
                        var photoURI = FileProvider.GetUriForFile(activity,
                            activity.PackageName + ".provider",
                            photoFile);
                        intent.PutExtra(MediaStore.ExtraOutput, photoURI);
                    }

					activity.StartActivityForResult(intent, REQUEST_TAKE_PHOTO);
				}
			}
        }

		/// <summary>
		/// Decodes an image for editing, reusing the pooled bitmap for the current screen
		/// orientation when its size matches. It then applies bitmapOrientation degrees of
		/// rotation.
		/// </summary>
		public static Bitmap LoadRotatedBitmap(Context context, string imagePath, int bitmapOrientation)
		{
			var recoveryOptions = new BitmapFactory.Options();
			recoveryOptions.InJustDecodeBounds = true;
			BitmapFactory.DecodeFile(imagePath, recoveryOptions);
			int sourceWidth = recoveryOptions.OutWidth;
			int sourceHeight = recoveryOptions.OutHeight;
			var size = 1;
			// Integer division picks the sample size, and only heights above 2000 are reduced. For
			// example, 4500 gives 2 and 3999 gives 1.
			if (sourceHeight > 2000)
				size = sourceHeight / 2000;
			var bitmapPool = MidaToEditBitmapPool.Pull(Application.Context.Resources.Configuration.Orientation);
			recoveryOptions.InSampleSize = size;
			recoveryOptions.InJustDecodeBounds = false;
			recoveryOptions.InMutable = true;
			recoveryOptions.InPreferredConfig = Bitmap.Config.Rgb565;
			var isReusable = false;
			// InBitmap is set only when a pooled bitmap still has a native handle and exactly the
			// same width and height as the source. Otherwise a fresh bitmap is decoded.
			if (bitmapPool != null && bitmapPool.native != null && bitmapPool.native.Handle != IntPtr.Zero)
			{
				if (bitmapPool.native.Width == sourceWidth && bitmapPool.native.Height == sourceHeight)
				{
					recoveryOptions.InBitmap = bitmapPool.native;
					isReusable = true;
				}
			}
			var bitmap = BitmapFactory.DecodeFile(imagePath, recoveryOptions);

			// A freshly decoded bitmap is offered to the pool. Push keeps it only while that
			// orientation's list is below its size limit of one.
			if (!isReusable)
			{
				MidaToEditBitmapPool.Push(new MidaToBitmap()
				{
					native = bitmap,
					mode = Application.Context.Resources.Configuration.Orientation
				});
			}

			// The rotated copy is returned and the unrotated decode is recycled. A
			// bitmapOrientation of 0 returns the decode as it is.
			if (bitmapOrientation != 0)
			{
				var matrix = new Matrix();
				matrix.PreRotate(bitmapOrientation);

				var x = 0;
				var y = 0;
				sourceWidth = bitmap.Width;
				sourceHeight = bitmap.Height;

				var rotatedBitmap = Bitmap.CreateBitmap(bitmap, x, y, sourceWidth, sourceHeight, matrix, true);
				matrix.Dispose();
				bitmap.Recycle();
				bitmap.Dispose();
				return rotatedBitmap;
			}

			return bitmap;

		}

		/// <summary>
		/// Undefined EXIF orientation gives 0. Other values go through ExifToDegrees, which also
		/// returns 0 for flips and transposes.
		/// </summary>
		public static int GetBitmapOrientation(string path, Context context)
		{
			var rotate = 0;
			var orientation = (Orientation)new ExifInterface(path).GetAttributeInt(ExifInterface.TagOrientation, (int)global::Android.Media.Orientation.Undefined);
			if (orientation != Orientation.Undefined)
			{
				rotate = ExifToDegrees(orientation);
			}
			return rotate;
		}

		public static int ExifToDegrees(global::Android.Media.Orientation exifOrientation)
		{
			if (exifOrientation == global::Android.Media.Orientation.Rotate90) return 90;
			if (exifOrientation == global::Android.Media.Orientation.Rotate180) return 180;
			if (exifOrientation == global::Android.Media.Orientation.Rotate270) return 270;

			return 0;
		}

		/// <summary>
		/// DeleteOnExit only schedules removal for when the runtime shuts down. The field is
		/// cleared so later calls no longer see this file.
		/// </summary>
		public static void ReleaseResources()
		{
			if (photoFile != null)
			{
				photoFile.DeleteOnExit();
				photoFile = null;
			}
		}

		/// <summary>
		/// This is the same mapping as GetBitmapOrientation, returned as a float and without a
		/// separate Undefined check.
		/// </summary>
		public static float GetRotationInDegrees(string imagePath)
		{
			var imageExif = new ExifInterface(imagePath);

			var rotation = (Orientation)imageExif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Undefined);
			switch (rotation)
			{
				case Orientation.Rotate90: return 90f;
				case Orientation.Rotate180: return 180f;
				case Orientation.Rotate270: return 270f;
					default: return 0f;
			}
		}

		public static Bitmap RotatePhoto(Orientation orientation, Bitmap bitmap, bool disposeInput)
		{
			var result = default(Bitmap);

			switch (orientation)
			{
				case Orientation.Rotate90: result = RotateBitmap(bitmap, 90f); break;
				case Orientation.Rotate180: result = RotateBitmap(bitmap, 180f); break;
				case Orientation.Rotate270: result = RotateBitmap(bitmap, 270f); break;
				default: result = bitmap; break;
			}

			// The input is recycled only when a new rotated bitmap was made. For any other
			// orientation the input itself is returned, so it is never released here.
			if (disposeInput && !result.Equals(bitmap))
			{
				bitmap.Recycle();
				bitmap.Dispose();
			}

			return result;
		}

		/// <summary>
		/// A fresh Matrix is used per call and disposed once the rotated copy exists. Filtering is
		/// off, so pixels are not smoothed.
		/// </summary>
		private static Bitmap RotateBitmap(Bitmap source, float angle)
		{
			var matrix = new Matrix();
			matrix.PostRotate(angle);
			var result = Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, false);
			matrix.Dispose();

			return result;
		}
	}

	/// <summary>
	/// Keeps separate lists for portrait and landscape, each capped at maxSize (one) entry. Pull
	/// and Push pick a list from the orientation. Any other orientation value has no list, so Pull
	/// returns null and Push does nothing.
	/// </summary>
	public static class MidaToEditBitmapPool
	{
		static List<MidaToBitmap> bitmapsLanscapeMode;
		static List<MidaToBitmap> bitmapsPortraitMode;
		static int maxSize;

		static MidaToEditBitmapPool()
		{
			bitmapsLanscapeMode = new List<MidaToBitmap>(1);
			bitmapsPortraitMode = new List<MidaToBitmap>(1);
			maxSize = 1;
		}

		public static MidaToBitmap Pull(global::Android.Content.Res.Orientation mode)
		{
			List<MidaToBitmap> collection = null;
			switch (mode)
			{
				case global::Android.Content.Res.Orientation.Portrait:
					collection = bitmapsPortraitMode;
					break;
				case global::Android.Content.Res.Orientation.Landscape:
					collection = bitmapsLanscapeMode;
					break;
			}

			if (collection == null) return null;

			var collectionSize = collection.Count;

			for (var i = 0; i < collectionSize; i++)
			{
				var holder = collection[i];
				// The first holder whose refCount is zero or below is returned. The holder stays
				// in the list, so later calls can receive the same bitmap again.
				if (holder.refCount <= 0) return holder;
			}

			return null;
		}

		public static void Push(MidaToBitmap bitmap)
		{
			if (bitmap == null) return;
			List<MidaToBitmap> collection = null;
			switch (bitmap.mode)
			{
				case global::Android.Content.Res.Orientation.Portrait:
					collection = bitmapsPortraitMode;
					break;
				case global::Android.Content.Res.Orientation.Landscape:
					collection = bitmapsLanscapeMode;
					break;
			}

			if (collection == null) return;
			
			// When the list is full, the new bitmap is simply not stored, and existing entries are
			// never replaced.
			if (collection.Count < maxSize)
			{
				collection.Add(bitmap);
			}
		}

		/// <summary>
		/// Recycles every pooled bitmap that still has a live handle and is not already recycled,
		/// then empties both lists.
		/// </summary>
		public static void Clear()
		{
			foreach (var holder in bitmapsPortraitMode)
			{
				var bitmap = holder.native;
				if (bitmap != null && bitmap.Handle != IntPtr.Zero && !bitmap.IsRecycled)
				{
					bitmap.Recycle();
				}
			}

			bitmapsPortraitMode.Clear();

			foreach (var holder in bitmapsLanscapeMode)
			{
				var bitmap = holder.native;
				if (bitmap != null && bitmap.Handle != IntPtr.Zero && !bitmap.IsRecycled)
				{
					bitmap.Recycle();
				}
			}

			bitmapsLanscapeMode.Clear();
		}
	}

	public class MidaToBitmap
	{
		public Bitmap native;
		/// <summary>
		/// Pull treats this holder as available while the count is zero or below.
		/// </summary>
		public int refCount;
		public global::Android.Content.Res.Orientation mode;
	}
}
