/*
 * A full-width popup that offers two ways to add a photo: camera or gallery. The MobileBasePopup
 * constructor calls Initialize, which inflates the option list into the inherited content
 * container and sets the translated title. Tapping an option runs its matching callback, if one is
 * set, and then dismisses the popup.
 */
using System;
using global::Android.Content;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class GalleryPhotoAddPopup : MobileBasePopup
    {
        /// <summary>
        /// Callers assign these after construction. A null callback leaves the option only closing
        /// the popup.
        /// </summary>
        public Action CameraSelectedCallback;
        public Action GallerySelectedCallback;
        private MidaToTextView cameraTextView;
        private MidaToTextView galleryTextView;

        public GalleryPhotoAddPopup(Context context) : base(context)
        {

        }

        protected override void Initialize()
        {
            global::Android.Views.View view = inflater.Inflate(Resource.Layout.list_popup_photo_add_item, null);
            cameraTextView = view.FindViewById<MidaToTextView>(Resource.Id.cameraTextView);
            galleryTextView = view.FindViewById<MidaToTextView>(Resource.Id.galleryTextView);

            content.AddView(view);
            Title = LocalizationManager.Translate("AddPhotoFrom");

            cameraTextView.Click += ViewTextView_Click;
            galleryTextView.Click += DeleteTextView_Click;
        }

        protected void ViewTextView_Click(object sender, EventArgs e)
        {
            CameraSelectedCallback?.Invoke();
            Dismiss();
        }

        protected void DeleteTextView_Click(object sender, EventArgs e)
        {
            GallerySelectedCallback?.Invoke();
            Dismiss();
        }
    }
}
