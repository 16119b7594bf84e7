/*
 * Shows one photo full screen in a page that derives from BasePage. It decodes the image on a
 * background task, either from an HTTP URL or a local file path as chosen by ImageStatus, and then
 * posts the bitmap to the image view on the UI thread. When CloseWhenTap is set, a tap navigates
 * back. OnDestroyView detaches and recycles the decoded bitmap.
 */
using System.Threading;
using System.Threading.Tasks;

using global::Android.App;
using global::Android.Graphics;
using global::Android.Media;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;

using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using BD = Bumptech.Glide.Request.Target;

using MidaTo.Android.Managers;
using MidaTo.Shared.Models;
using SDProgressView = MidaTo.Android.SDProgressView;

namespace MidaTo.Android
{
    public class GalleryPhotoViewPage : BasePage
    {
        protected MidaToScaleImageFullView viewPhotoImageView;
        protected SDProgressView viewPhotoProgressBar;
        /// <summary>
        /// Written by the background task and released in OnDestroyView.
        /// </summary>
        private Bitmap bitmap;

        /// <summary>
        /// Url and ImageStatus are read by Initialize during OnCreateView, so they must be set
        /// before the view is created.
        /// </summary>
        public string Url { get; set; }

        public bool CloseWhenTap { get; set; }

        public ImageStatus ImageStatus { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.galleryPhotoViewPage, null);

            viewPhotoImageView = view.FindViewById<MidaToScaleImageFullView>(Resource.Id.view_photo_imageview);
            viewPhotoProgressBar = view.FindViewById<SDProgressView>(Resource.Id.view_photo_progress_bar);
            viewPhotoProgressBar.ApplyColorFilter(Color.Transparent);

            Initialize();

            return view;
        }

        protected void Initialize()
        {
            viewPhotoProgressBar.Visibility = ViewStates.Visible;

            // Network access and decoding stay off the UI thread, and only the final view update
            // is posted back.
            Task.Run(() =>
            {
					if (ImageStatus == ImageStatus.Web)
					{
						using (var connection = (Java.Net.HttpURLConnection)new Java.Net.URL(Url).OpenConnection())
						{
							connection.DoInput = true;
							connection.Connect();
							var bmp = BitmapFactory.DecodeStream(connection.InputStream);

							// If decoding fails, bitmap stays null and the view is later given a
							// null image.
							if (bmp != null)
							{
							float width = bmp.Width;
							float height = bmp.Height;

							float multiplyer = 0.9f;

							// Each side is scaled by 0.9 by default. Above 100 MiB, the factor
							// becomes 100 MiB divided by the byte count and is applied to both
							// sides. For example, a 200 MiB bitmap gets 0.5 per side, about 50
							// MiB.
							if (bmp.ByteCount > 100 * 1024 * 1024)
							{
							    multiplyer = 100 * 1024 * 1024f / bmp.ByteCount;
							}
							
							var nWidth = (int) (width * multiplyer);
							var nHeight = (int) (height * multiplyer);
							bitmap = Bitmap.CreateScaledBitmap(bmp, nWidth, nHeight, false);
							bmp.Recycle();
							bmp.Dispose();
							}
						}
					}
					else
					{
						// InSampleSize 2 halves each side, and RGB_565 stores 2 bytes per pixel,
						// keeping local decodes small.
						var op = new BitmapFactory.Options();
						op.InSampleSize = 2;
						op.InDither = true;
						op.InJustDecodeBounds = false;
						op.InPreferredConfig = Bitmap.Config.Rgb565;
						var bmp = BitmapFactory.DecodeFile(Url, op);

						var ei = new ExifInterface(Url);
						// The EXIF orientation tag defaults to 0 when absent and is passed to
						// PhotoManager.RotatePhoto to turn the bitmap upright.
						var orientation = ei.GetAttributeInt(ExifInterface.TagOrientation, 0);
						bitmap = PhotoManager.RotatePhoto((global::Android.Media.Orientation) orientation, bmp, true);
					}

                Application.SynchronizationContext.Post(new SendOrPostCallback(o =>
                {
                    viewPhotoImageView.SetImageBitmap(bitmap);
                    viewPhotoProgressBar.Visibility = ViewStates.Gone;
                }), null);
            });
        }

		public override void OnDestroyView()
		{
		    // The bitmap is detached from the view before it is recycled, so the view never draws
		    // a recycled bitmap.
		    viewPhotoImageView.Drawable?.Dispose();
			
			if(bitmap != null)
			{
				viewPhotoImageView.SetImageBitmap(null);
				bitmap.Recycle();
				bitmap.Dispose();
				bitmap = null;
			}

			base.OnDestroyView();
		}

        protected override void AssignEvents()
        {
            // Tap handlers are added only when CloseWhenTap is set. Removing them unconditionally
            // in UnassignEvents is harmless, because removing a handler that was never added does
            // nothing in C#.
            if (CloseWhenTap)
            {
                View.Click += SaveButton_Click;
                viewPhotoImageView.SingleTap += SaveButton_Click;
            }
        }

        protected override void UnassignEvents()
        {
            View.Click -= SaveButton_Click;
            viewPhotoImageView.SingleTap -= SaveButton_Click;
        }

        protected void SaveButton_Click(object sender, System.EventArgs e)
        {
            // Despite its name, this handler only navigates back.
            NavigationManager.Backward();
        }

        public bool OnLoadFailed(GlideException p0, Java.Lang.Object p1, BD.ITarget p2, bool p3)
        {
            return false;
        }

        public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, BD.ITarget p2, Bumptech.Glide.Load.DataSource p3, bool p4)
        {

            viewPhotoProgressBar.Visibility = ViewStates.Gone;

            return true;
        }
    }
}
