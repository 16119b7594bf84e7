/*
 * Lets the user crop and rotate a photo named by the static PicturePath, then uploads the result
 * as the profile image. OnCreateView clears MidaToEditBitmapPool, binds the views and loads the
 * photo upright. AssignEvents and UnassignEvents wire the rotate, cancel and save controls. Saving
 * takes the processed bitmap from the crop view, compresses it to JPEG at quality 100, puts the
 * bytes on the shared profile's ImageBytes and calls SaveImageAsync. A 40dp thumbnail is kept in
 * the static Thumbl, and either outcome ends in a toast whose callback navigates back.
 */
using System;
using System.IO;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using global::Android.OS;
using global::Android.Views;
using global::Android.Graphics;
using System.Threading.Tasks;
using XamSvg;
using global::Android.Content;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class CropperPage : BasePage
    {
        /// <summary>
        /// Read by LoadImage when the view is created; when it is null nothing is loaded and the
        /// crop view stays empty.
        /// </summary>
        public static string PicturePath { get; set; }
        /// <summary>
        /// Replaced on each save, with the previous bitmap recycled first; cancel recycles it and
        /// sets it to null.
        /// </summary>
        public static Bitmap Thumbl { get; set; }

        private MidaToScaleImageFullView picture;
        private SvgImageView rotateImageView;
        private MidaToButton cancelButton;
        private MidaToButton saveButton;
        /// <summary>
        /// Resolves to the shared ProfileViewModel instance, so the bytes set here are on the same
        /// UserProfile that SaveImageAsync is called on.
        /// </summary>
        private ProfileViewModel ViewModel { get { return ProfileViewModel.Instance; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            MidaToEditBitmapPool.Clear();
            var view = inflater.Inflate(Resource.Layout.crop_photo_page, container, false);

            rotateImageView = view.FindViewById<SvgImageView>(Resource.Id.rotate);
            cancelButton = view.FindViewById<MidaToButton>(Resource.Id.cancel);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.save);
            picture = view.FindViewById<MidaToScaleImageFullView>(Resource.Id.crop_photo);

            // Runs after the FindViewById calls because LoadImage draws into picture.
            LoadImage();
            return view;
        }
        protected void CancelButton_Click(object sender, EventArgs e)
        {
            if (Thumbl != null)
            {
                Thumbl.Recycle();
                Thumbl = null;
            }
            NavigationManager.Backward();
        }
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            // Shows the progress indicator with no text; ProgressManager.End closes it once the
            // upload attempt has finished.
            ProgressManager.Message(string.Empty);

            var success = false;
            var data = await ProcessAndSave();

            var errorMsg = string.Empty;
            // Null or empty bytes, or a null UserProfile, skip the upload. success then stays
            // false and errorMsg stays empty, so the alarm toast is shown with no message.
            if (data != null && data.Length > 0)
            {
                var model = ViewModel.UserProfile;
                if (model != null)
                {
                    model.ImageBytes = data;
                    var baseResult = await ViewModel.SaveImageAsync();
                    // Only HTTP 200 counts as success; any other status shows the result's Error
                    // text.
                    success = baseResult.StatusCode == System.Net.HttpStatusCode.OK;
                    if (!success) errorMsg = baseResult.Error;
                }
            }

            ProgressManager.End();

            // Both branches use the same 2000 value and the same back-navigation callback, so the
            // page is left whether or not the upload worked.
            if (success) ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("Success"), () => { NavigationManager.Backward(); }, 2000);
            else ToasterManager.Show(ToasterType.Alarm, errorMsg, () => { NavigationManager.Backward(); }, 2000);
        }
        protected void Rotate_Click(object sender, EventArgs e)
        {
            picture.Rotate();
        }
        protected void LoadImage()
        {
            var path = PicturePath;
            if(PicturePath!=null)
            {
                Bitmap bitmap = null;
                // The orientation is read first so LoadRotatedBitmap can return the image upright;
                // a null bitmap leaves the view unchanged.
                var orientation = PhotoManager.GetBitmapOrientation(path,Activity);
                bitmap = PhotoManager.LoadRotatedBitmap(this.Activity, path, orientation);
                if (bitmap != null) picture.SetImageBitmap(bitmap);
            }
        }
        protected async Task<byte[]> ProcessAndSave()
        {
            byte[] result = null;
            var processedBitmap = picture.GetProcessedBitmap(650);
            // If compression throws, result stays null, and SaveButton_Click treats that as
            // nothing to upload.
            try
            {
                var stream = new MemoryStream();
                await processedBitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 100, stream);
                result = stream.ToArray();
                stream.Close();
                stream.Dispose();

                // The old thumbnail is recycled before the reference is overwritten so its pixel
                // memory is released.
                if (Thumbl != null) Thumbl.Recycle();
                // A 40dp by 40dp square converted to pixels; false turns off filtering while
                // scaling.
                Thumbl = Bitmap.CreateScaledBitmap(processedBitmap, ValueConverterManager.DpToPx(40), ValueConverterManager.DpToPx(40), false);
            }
            catch { }

            // Recycled only after the JPEG bytes and the thumbnail have been taken from it.
            if (processedBitmap != null) processedBitmap.Recycle();
            return result;
        }
        protected override void AssignEvents()
        {
            rotateImageView.Click += Rotate_Click;
            cancelButton.Click += CancelButton_Click;
            saveButton.Click += SaveButton_Click;
        }
        /// <summary>
        /// Removes the handlers AssignEvents adds, so each assign and unassign cycle leaves every
        /// control with one subscription at most.
        /// </summary>
        protected override void UnassignEvents()
        {
            rotateImageView.Click -= Rotate_Click;
            cancelButton.Click -= CancelButton_Click;
            saveButton.Click -= SaveButton_Click;
        }
    }
}
