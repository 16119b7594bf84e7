/*
 * Full-screen activity that shows one signature image and its name, both passed as intent extras
 * under SIGNATURE_URI and SIGNATURE_NAME. OnCreate reads the extras, binds the views and calls
 * Initialize. Initialize starts a Glide load while showing a progress view, which this class hides
 * as the request listener once the image arrives. The close handler is attached in OnResume and
 * removed in OnPause, and it finishes the activity with a canceled result.
 */
using global::Android.App;
using global::Android.Content.PM;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using MidaTo.Shared;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using System;

namespace MidaTo.Android
{
    [Activity(Label = "Signature", Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar")]
    public class SignatureViewPage : Activity, IRequestListener
    {
        private string signatureUrl;
        private string signatureName;
        private SurfaceOrientation startOrientation;

        /// <summary>
        /// Intent extra keys that callers use when starting this activity; a missing extra leaves
        /// the matching field null, and that part of the screen is not filled.
        /// </summary>
        public const string SIGNATURE_URI = "SIGNATURE_URI";
        public const string SIGNATURE_NAME = "SIGNATURE_NAME";

        private ImageView signatureImageView;
        private TextView signatureNameView;

        private SDProgressView viewPhotoProgressBar;

        private FrameLayout crossPanel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.signatureUrl = this.Intent.GetStringExtra(SIGNATURE_URI);
            this.signatureName = this.Intent.GetStringExtra(SIGNATURE_NAME);

            this.SetContentView(Resource.Layout.View_Activity_SignatureViewPageLayout);

            this.signatureImageView = this.FindViewById<ImageView>(Resource.Id.signature_image_view);
            this.signatureNameView = this.FindViewById<TextView>(Resource.Id.signature_name_text_view);
            this.viewPhotoProgressBar = this.FindViewById<SDProgressView>(Resource.Id.view_photo_progress_bar);
            this.crossPanel = this.FindViewById<FrameLayout>(Resource.Id.cross_panel);
            
            this.Initialize();
        }

        private void Initialize()
        {
            // Without a URL no load starts, and the progress view keeps the visibility set in the
            // layout.
            if (!string.IsNullOrEmpty(this.signatureUrl))
            {
                this.viewPhotoProgressBar.Visibility = ViewStates.Visible;

                // Requests the image at an overridden 1400 by 1400 size; passing this as the
                // listener routes completion to OnResourceReady and OnLoadFailed.
                Glide.With(this)
                    .Load(this.signatureUrl)
                    .Apply(RequestOptions.OverrideOf(1400, 1400))
                    .Listener(this)
                    .Into(this.signatureImageView);
            }

            if (!string.IsNullOrEmpty(this.signatureName))
            {
                this.signatureNameView.Text = this.signatureName;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Subscribing only while resumed means close taps are ignored while paused and the
            // handler is never added twice.
            this.AssignEvents();
        }

        protected override void OnPause()
        {
            base.OnPause();

            this.UnassignEvents();
        }

        /// <summary>
        /// Assign events to controls
        /// </summary>
        protected void AssignEvents()
        {
            this.crossPanel.Click += this.CrossPanel_Click;
        }

        /// <summary>
        /// Unassign events from controls
        /// </summary>
        protected void UnassignEvents()
        {
            this.crossPanel.Click -= this.CrossPanel_Click;
        }

        protected void CrossPanel_Click(object sender, EventArgs e)
        {
            // Reports Canceled to a caller that started this activity for a result, then closes
            // it.
            this.SetResult(Result.Canceled);
            this.Finish();
        }

        public bool OnLoadFailed(GlideException p0, Java.Lang.Object p1, Bumptech.Glide.Request.Target.ITarget p2, bool p3)
        {
            // Returning false lets Glide apply its default failure handling to the target.
            return false;
        }

        public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, Bumptech.Glide.Request.Target.ITarget p2, Bumptech.Glide.Load.DataSource p3, bool p4)
        {
            // Hides the progress view once the image is ready; returning false lets Glide put the
            // image into the ImageView itself.
            this.viewPhotoProgressBar.Visibility = ViewStates.Gone;

            return false;
        }
    }
}
