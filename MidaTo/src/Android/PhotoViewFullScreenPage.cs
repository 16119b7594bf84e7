/*
 * Shows one photo full screen in a zoomable view. OnCreate takes the image source from the
 * PHOTO_URI intent extra, or from Settings.Instance.TempImageBase64 when that extra is null or
 * empty, and Initialize hands it to Glide. The progress view stays visible until Glide reports the
 * resource ready. A single tap closes the activity, and that tap handler is attached only between
 * OnResume and OnPause.
 */
using global::Android.App;
using global::Android.Content.PM;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;
using MidaTo.Shared;
using System;

namespace MidaTo.Android
{
    /// <summary>
    /// Orientation and screen-size changes are declared as handled, so rotating the device does not
    /// recreate the activity and reload the image.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.NoTitleBar", Label = "Photo View", Icon = "@drawable/icon", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class PhotoViewFullScreenPage : Activity, IRequestListener
    {
        public const string PHOTO_URI = "PHOTO_URI";
        public string Url { get; set; }

        private MidaToScaleImageFullView viewPhotoImageView;
        private SDProgressView viewPhotoProgressBar;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_photo_view);

            viewPhotoImageView = FindViewById<MidaToScaleImageFullView>(Resource.Id.viewPhotoImageView);
            viewPhotoProgressBar = FindViewById<SDProgressView>(Resource.Id.viewPhotoProgressBar);
            viewPhotoProgressBar.ApplyColorFilter(Color.Transparent);

            string url = Intent.GetStringExtra(PHOTO_URI);

            Url = !string.IsNullOrEmpty(url) ? url : Settings.Instance.TempImageBase64;

            Initialize();
        }

        protected void Initialize()
        {
            viewPhotoProgressBar.Visibility = ViewStates.Visible;

            // The override asks Glide for an image sized 1400 by 1400 pixels, and this activity is
            // registered as the request listener.
            Glide.With(this)
                .Load(Url)
                .Apply(RequestOptions.OverrideOf(1400, 1400))
                .Listener(this)
                .Into(viewPhotoImageView);
        }

        /// <summary>
        /// Returning false lets Glide run its normal failure handling.
        /// </summary>
        public bool OnLoadFailed(GlideException p0, Java.Lang.Object p1, ITarget p2, bool p3)
        {
            return false;
        }

        /// <summary>
        /// Returning false leaves Glide to put the loaded image into the target as usual, after the
        /// progress view is hidden.
        /// </summary>
        public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, ITarget p2, Bumptech.Glide.Load.DataSource p3, bool p4)
        {
            viewPhotoProgressBar.Visibility = ViewStates.Gone;
            return false;
        }

        protected override void OnResume()
        {
            base.OnResume();
            AssignEvents();
        }

        protected override void OnPause()
        {
            base.OnPause();
            UnassignEvents();
        }

        protected void AssignEvents()
        {
            viewPhotoImageView.SingleTap += ViewPhotoImageView_SingleTap;
        }

        protected void UnassignEvents()
        {
            viewPhotoImageView.SingleTap -= ViewPhotoImageView_SingleTap;
        }

        private void ViewPhotoImageView_SingleTap(object sender, System.EventArgs e)
        {
            this.Finish();
        }
    };
}
