/*
 * Builds a rounded, vertically stacked alert panel from an inflated layout that holds a title, a
 * question, a vector image and an animated GIF image. Every constructor runs Initialize, which
 * inflates the layout and finds the child views. The Title, Question and IsShowGif properties then
 * read and write those views, so they work only after construction.
 */
using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToAlertViewWithContent : LinearLayout
    {
        private XamSvg.SvgImageView imageView;
        private ImageView gifImageView;
        private MidaToTextView titleTextView;
        private MidaToTextView questionTextView;

        public string Title
        {
            get { return titleTextView.Text; }
            set { titleTextView.Text = value; }
        }

        public string Question
        {
            get { return questionTextView.Text; }
            set { questionTextView.Text = value; }
        }

        /// <summary>
        /// Write-only switch between the two images: true shows the GIF and removes the vector
        /// image from the layout, and false does the opposite. Gone is used rather than Invisible,
        /// so the hidden image takes no space.
        /// </summary>
        public bool IsShowGif
        {
            set
            {
                gifImageView.Visibility = value == true ? ViewStates.Visible : ViewStates.Gone;
                imageView.Visibility = value == false ? ViewStates.Visible : ViewStates.Gone;

            }
        }

        protected MidaToAlertViewWithContent(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToAlertViewWithContent(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToAlertViewWithContent(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MidaToAlertViewWithContent(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public MidaToAlertViewWithContent(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        protected void Initialize()
        {
            this.SetBackgroundResource(Resource.Drawable.rounded_corner_5);
            this.Orientation = global::Android.Widget.Orientation.Vertical;
            this.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            // Inflating with this as the root attaches the layout's views as children of this
            // panel, which is why FindViewById below can find them.
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.MidaToAlertViewWithContent, this);

            titleTextView = FindViewById<MidaToTextView>(Resource.Id.title);
            questionTextView = FindViewById<MidaToTextView>(Resource.Id.question);
            imageView = FindViewById<XamSvg.SvgImageView>(Resource.Id.imageView);
            gifImageView = FindViewById<ImageView>(Resource.Id.gifImageView);

            // Glide, scoped by With(this), decodes the drawable resource as an animated GIF and
            // shows it in gifImageView, so the lookup just above must have found that view.
            Bumptech.Glide.Glide.With(this).AsGif().Load(Resource.Drawable.gps_search_gif).Into(gifImageView);

        }
    }
}
