/*
 * A menu row that shows a title, an optional notification badge, and either an SVG icon or a
 * circular picture. Every constructor inflates menu_bitmap_item into the row and binds its child
 * views. The two constructors that take attributes also read the icon and its size from the
 * include_icon styleable. SetBitmap switches between the icon and the picture, and
 * NotificationCount shows the badge only for positive counts.
 */
using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;
using XamSvg;

namespace MidaTo.Android
{
    public class MidaToMenuBitmapItem : RelativeLayout
    {
        private SvgImageView iconImageView;
        private MidaToCircleImageView pictureImageView;
        private MidaToTextView titleTextView;
        private MidaToTextView notificationTextView;

        /// <summary>
        /// The setters have no getters, and they do nothing when the child view was not found in
        /// the layout.
        /// </summary>
        public string Title { set { if (titleTextView != null) titleTextView.Text = value; } }
        public int Icon { set { if (iconImageView != null) iconImageView.SetSvg(Context, value); } }
        public SvgImageView ImageView { get { return iconImageView; } }
        public int NotificationCount
        {
            set
            {
                if (notificationTextView != null)
                {
                    // Zero or a negative value hides the badge with Gone, so it takes no space,
                    // and clears its text. For example, 3 shows "3".
                    if (value > 0)
                    {
                        notificationTextView.Text = value.ToString();
                        notificationTextView.Visibility = global::Android.Views.ViewStates.Visible;
                    }
                    else
                    {
                        notificationTextView.Visibility = global::Android.Views.ViewStates.Gone;
                        notificationTextView.Text = string.Empty;
                    }
                }
            }
        }

        public MidaToMenuBitmapItem(Context context) : base(context) { Initialize(); }
        public MidaToMenuBitmapItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }
        public MidaToMenuBitmapItem(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); ParseAttributes(attrs); }
        public MidaToMenuBitmapItem(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); ParseAttributes(attrs); }
        protected void Initialize()
        {
            // Children are centred vertically, and the row gets 16dp of left padding converted to
            // pixels.
            SetGravity(global::Android.Views.GravityFlags.CenterVertical);
            // Inflating with this as the root attaches the layout to the row, so the FindViewById
            // calls below search inside it.
            var view = ((global::Android.Views.LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.menu_bitmap_item, this);
            SetPadding(ValueConverterManager.DpToPx(16), 0, 0, 0);
            iconImageView = view.FindViewById<SvgImageView>(Resource.Id.bitmap_icon);
            titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.bitmap_content);
            notificationTextView = view.FindViewById<MidaToTextView>(Resource.Id.notification_count);
            pictureImageView = view.FindViewById<MidaToCircleImageView>(Resource.Id.bitmap_picture);
        }
        protected void ParseAttributes(IAttributeSet attrs)
        {
            // The localization attributes are obtained and recycled without any value being read.
            using (var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.localization)) { a.Recycle(); }
            using (var attr = Context.ObtainStyledAttributes(attrs, Resource.Styleable.include_icon))
            {
                // Index 0 is the icon resource. The default of -1 means it is absent, so the icon
                // is left as the layout set it.
                var icon = attr.GetResourceId(0, -1);
                if (icon > -1) Icon = icon;

                var layoutParams = iconImageView.LayoutParameters;
                // Index 2 is the width and index 1 is the height, both in pixels. -1 means not
                // given, so the icon's existing layout params are only changed for values that
                // were set.
                var imageWidth = (int)attr.GetDimension(2, -1);
                if (imageWidth > -1) layoutParams.Width = imageWidth;
                var imageHeight = (int)attr.GetDimension(1, -1);
                if (imageHeight > -1) layoutParams.Height = imageHeight;

                attr.Recycle();
            }
        }
        /// <summary>
        /// A non-null bitmap shows the circular picture and hides the icon. A null bitmap shows the
        /// icon again, but the picture view keeps whatever bitmap it last had.
        /// </summary>
        public void SetBitmap(Bitmap bitmap)
        {
            if (bitmap != null)
            {
                pictureImageView.SetImageBitmap(bitmap);
                iconImageView.Visibility = global::Android.Views.ViewStates.Gone;
                pictureImageView.Visibility = global::Android.Views.ViewStates.Visible;
            }
            else
            { 
                iconImageView.Visibility = global::Android.Views.ViewStates.Visible;
                pictureImageView.Visibility = global::Android.Views.ViewStates.Gone;
            }
        }
    }
}
