using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using Bumptech.Glide;

namespace MidaTo.Android
{
    /// <summary>
    /// Dialog that shows the information text of a form field, with its picture when the field has
    /// one. Set Message and ImageUrl before Show; a tap anywhere or the close button closes it.
    /// </summary>
    public class InfoPopup : Dialog
    {
        private MidaToTextView titleTextView;
        private MidaToTextView messageTextView;
        private ImageView imageView;
        private MidaToButton closeButton;

        /// <summary>
        /// The information text.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The address of the picture; none is shown when it is empty.
        /// </summary>
        public string ImageUrl { get; set; }

        public InfoPopup(Context context) : base(context, Resource.Style.ThemeTranslucent)
        {
            this.SetCanceledOnTouchOutside(true);

            // The popup's views are few, so they are built here rather than inflated.
            var containerView = new LinearLayout(context) { Orientation = global::Android.Widget.Orientation.Vertical };
            titleTextView = new MidaToTextView(context);
            messageTextView = new MidaToTextView(context);
            imageView = new ImageView(context);
            closeButton = new MidaToButton(context);
            containerView.AddView(titleTextView);
            containerView.AddView(messageTextView);
            containerView.AddView(imageView);
            containerView.AddView(closeButton);
            SetContentView(containerView);

            titleTextView.Text = LocalizationManager.Translate("Information");
            closeButton.Text = LocalizationManager.Translate("Close");

            containerView.Click += (object sender, EventArgs args) =>
            {
                Dismiss();
            };

            closeButton.Click += (object sender, EventArgs args) =>
            {
                Dismiss();
            };
        }

        /// <summary>
        /// Fills the text and the picture, then shows the dialog.
        /// </summary>
        public override void Show()
        {
            messageTextView.Text = Message;

            if (string.IsNullOrEmpty(ImageUrl))
            {
                imageView.Visibility = ViewStates.Gone;
            }
            else
            {
                imageView.Visibility = ViewStates.Visible;
                Glide.With(Context).Load(ImageUrl).Into(imageView);
            }

            base.Show();
        }
    }
}
