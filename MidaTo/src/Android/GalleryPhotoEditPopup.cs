/*
 * A popup that offers view, edit and delete actions for one photo. Initialize runs from the base
 * constructor. It inflates three option rows into the inherited content container, titles the
 * popup, and wires each row to a handler that runs its callback, when one is set, and then
 * dismisses.
 */
using System;
using global::Android.Content;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class GalleryPhotoEditPopup : MobileBasePopup
    {
        /// <summary>
        /// Each callback is optional and is assigned by the caller before the popup is shown. If a
        /// callback is left null, its row only closes the popup.
        /// </summary>
        public Action ViewSelectedCallback;
        public Action EditSelectedCallback;
        public Action DeleteSelectedCallback;
        private MidaToTextView viewTextView;
        private MidaToTextView editTextView;
        private MidaToTextView deleteTextView;

        public GalleryPhotoEditPopup(Context context) : base(context)
        {
        }

        protected override void Initialize()
        {
            global::Android.Views.View view = inflater.Inflate(Resource.Layout.list_popup_photo_edit_item, null);
            viewTextView = view.FindViewById<MidaToTextView>(Resource.Id.viewPhotoTextView);
            editTextView = view.FindViewById<MidaToTextView>(Resource.Id.editTextView);
            deleteTextView = view.FindViewById<MidaToTextView>(Resource.Id.deleteTextView);

            content.AddView(view);
            Title = LocalizationManager.Translate("Photo");

            viewTextView.Click += ViewTextView_Click;
            editTextView.Click += EditTextView_Click;
            deleteTextView.Click += DeleteTextView_Click;
        }

        protected void ViewTextView_Click(object sender, EventArgs e)
        {
            // The callback runs before Dismiss, so the popup is still open while the callback
            // executes.
            ViewSelectedCallback?.Invoke();
            Dismiss();
        }

        private void EditTextView_Click(object sender, EventArgs e)
        {
            EditSelectedCallback?.Invoke();
            Dismiss();
        }

        protected void DeleteTextView_Click(object sender, EventArgs e)
        {
            DeleteSelectedCallback?.Invoke();
            Dismiss();
        }
    }
}
