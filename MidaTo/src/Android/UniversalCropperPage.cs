/*
 * Lets the user view, rotate and save an image in a scalable view. The caller sets PathCallback to
 * supply the source path and PathSaveCallback to receive the saved file's path. On creation the
 * page loads the image with Glide. Save renders the processed bitmap, stores it, hands the path to
 * the callback and navigates back.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Content;
using global::Android.Content.Res;
using Bumptech.Glide;
using Java.Lang;
using Double = System.Double;
using Exception = System.Exception;
using File = Java.IO.File;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class UniversalCropperPage : BasePage
	{
		private MidaToScaleImageFullView picture;
		private XamSvg.SvgImageView rotateImageView;
		private MidaToButton cancelButton;
		private MidaToButton saveButton;

		/// <summary>
		/// Read once during view creation; when it is null, no image is loaded.
		/// </summary>
		public CropperPathDelegate PathCallback { get; set; }
		public CropperSavePathDelegate PathSaveCallback { get; set; }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Clears the shared edit bitmap pool before a new image is loaded.
			MidaToEditBitmapPool.Clear();
			
			var view = inflater.Inflate(Resource.Layout.signature_page, container, false);
			rotateImageView = view.FindViewById<XamSvg.SvgImageView>(Resource.Id.rotateImageView);
			cancelButton = view.FindViewById<MidaToButton>(Resource.Id.cancelButton);
			saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);
			picture = view.FindViewById<MidaToScaleImageFullView>(Resource.Id.picture);

			Initialize();

			return view;
		}

		private void Initialize()
		{
			if (PathCallback == null) return;
			
			var imagePath = PathCallback();
			Glide.With(Activity).Load(imagePath).Into(picture);
		}

		protected override void AssignEvents()
		{
			rotateImageView.Click += Rotate_Click;
			cancelButton.Click += CancelButton_Click;
			saveButton.Click += SaveButton_Click;
		}

		protected override void UnassignEvents()
		{
			rotateImageView.Click -= Rotate_Click;
			cancelButton.Click -= CancelButton_Click;
			saveButton.Click -= SaveButton_Click;
		}

		protected void CancelButton_Click(object sender, EventArgs e)
		{
			NavigationManager.Backward();
		}

		/// <summary>
		/// Stops early when there is no save callback or when the Signature picture type cannot be
		/// saved. If the callback returns false, the progress indicator is ended and the page stays
		/// open. Otherwise, including when no path was produced, the page navigates back.
		/// </summary>
		protected async void SaveButton_Click(object sender, EventArgs e)
		{
			if (PathSaveCallback == null) return;

			if (!FileManager.CanSavePicture(FileManager.PictureType.Signature)) return;

			ProgressManager.Message(LocalizationManager.Translate("Saving"));

			var path = await SavePicture();

			if (!string.IsNullOrEmpty(path))
			{
				if (await PathSaveCallback(path) == false)
				{
					ProgressManager.End();
					return;
				}
			}

			NavigationManager.Backward();
		}

		protected void Rotate_Click(object sender, EventArgs e)
		{
			picture.Rotate();
		}
		
		/// <summary>
		/// Returns null when the view yields no bitmap.
		/// </summary>
		protected async Task<string> SavePicture()
		{
			Bitmap bitmap = picture.GetProcessedBitmap(650);

			if (bitmap == null) return null;

			DateTime startTime = DateTime.Now;

			var path = await FileManager.SavePictureAsync(bitmap, FileManager.PictureType.EditedPicture);
			var endTime = DateTime.Now;
			var timeSpan = endTime.Subtract(startTime);
			// A save shorter than one second is followed by a wait equal to its own duration. For
			// example, 300 ms of saving adds another 300 ms; longer saves add no wait.
			if (timeSpan.TotalMilliseconds < 1000)
			{
				var msToDelayBy = timeSpan;
				await Task.Delay(msToDelayBy);
			}

			// Recycles the bitmap after it is written to free its pixel memory.
			if (bitmap != null)
				bitmap.Recycle();

			return path;
		}
	}
}
