// Stand-in for the Android platform (Xamarin.Android binding): android.widget.ImageView,
// ImageButton and ProgressBar. Images are kept (bitmap, drawable, resource id), not drawn.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A view that shows an image.
    /// </summary>
    public partial class ImageView : View
    {
        Drawable drawable;
        ScaleType scaleType = ScaleType.FitCenter;

        /// <summary>Creates an image view in the given context.</summary>
        public ImageView(Context context)
            : base(context)
        {
        }

        /// <summary>Creates an image view from the attributes of a layout XML element.</summary>
        public ImageView(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>Creates an image view from the attributes of a layout XML element with a default style.</summary>
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs, defStyleAttr, 0)
        {
        }

        /// <summary>Creates an image view from the attributes of a layout XML element with default styles.</summary>
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            string source = (attrs as LayoutAttributeSet)?.GetValue("android:src");
            if (source != null)
            {
                ImageResourceId = ResourceTable.GetReferenceId(source);
            }
        }

        /// <summary>Creates an image view for a Java reference.</summary>
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The resource id of the image last set from a resource, or 0.
        /// </summary>
        public int ImageResourceId { get; private set; }

        /// <summary>
        /// The image shown.
        /// </summary>
        public virtual Drawable Drawable => drawable;

        /// <summary>Shows a bitmap.</summary>
        public virtual void SetImageBitmap(Bitmap bm)
        {
            ImageResourceId = 0;
            drawable = bm == null ? null : new BitmapDrawable(Resources, bm);
        }

        /// <summary>Shows a drawable.</summary>
        public virtual void SetImageDrawable(Drawable drawable)
        {
            ImageResourceId = 0;
            this.drawable = drawable;
        }

        /// <summary>Shows a drawable resource.</summary>
        public virtual void SetImageResource(int resId)
        {
            ImageResourceId = resId;
            drawable = resId == 0 ? null : new ColorDrawable(Color.Transparent);
        }

        /// <summary>Shows the image at a URI.</summary>
        public virtual void SetImageURI(Android.Net.Uri uri)
        {
            ImageResourceId = 0;
            drawable = uri == null ? null : new ColorDrawable(Color.Transparent);
        }

        /// <summary>How the image is scaled.</summary>
        public virtual ScaleType GetScaleType()
        {
            return scaleType;
        }

        /// <summary>Sets how the image is scaled.</summary>
        public virtual void SetScaleType(ScaleType scaleType)
        {
            this.scaleType = scaleType;
        }

        /// <summary>Sets whether the view keeps the image's aspect ratio.</summary>
        public virtual void SetAdjustViewBounds(bool adjustViewBounds)
        {
        }

        /// <summary>The matrix that transforms the image.</summary>
        public virtual Matrix ImageMatrix { get; set; } = new Matrix();

        /// <summary>The color filter of the image.</summary>
        public virtual ColorFilter ColorFilter { get; private set; }

        /// <summary>Sets the color filter of the image.</summary>
        public virtual void SetColorFilter(ColorFilter cf)
        {
            ColorFilter = cf;
        }

        /// <summary>Tints the image with a color.</summary>
        public void SetColorFilter(Color color)
        {
            ColorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop);
        }

        /// <summary>Tints the image with a color and a blending mode.</summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
            ColorFilter = new PorterDuffColorFilter(color, mode);
        }

        /// <summary>Removes the color filter.</summary>
        public void ClearColorFilter()
        {
            ColorFilter = null;
        }

        /// <summary>
        /// Places the view at the given edges; true when the size changed.
        /// </summary>
        protected virtual bool SetFrame(int l, int t, int r, int b)
        {
            bool changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            return changed;
        }

        /// <summary>
        /// How an image is scaled in its view.
        /// </summary>
        public sealed partial class ScaleType : Java.Lang.Object
        {
            readonly string name;

            ScaleType(string name)
            {
                this.name = name;
            }

            /// <summary>Scaled with the image matrix.</summary>
            public static ScaleType Matrix { get; } = new ScaleType("MATRIX");

            /// <summary>Fitted in the center.</summary>
            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");

            /// <summary>Centered, not scaled.</summary>
            public static ScaleType Center { get; } = new ScaleType("CENTER");

            /// <summary>Centered, scaled to cover.</summary>
            public static ScaleType CenterCrop { get; } = new ScaleType("CENTER_CROP");

            /// <summary>The name of the scale type.</summary>
            public override string ToString()
            {
                return name;
            }
        }
    }

    /// <summary>
    /// A button that shows an image.
    /// </summary>
    public partial class ImageButton : ImageView
    {

        /// <summary>Creates an image button from the attributes of a layout XML element.</summary>
        public ImageButton(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>Creates an image button from the attributes of a layout XML element with a default style.</summary>
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Clickable = true;
            Focusable = true;
        }
    }

    /// <summary>
    /// A progress indicator.
    /// </summary>
    public partial class ProgressBar : View
    {
        int progress;

        /// <summary>Creates a progress bar in the given context.</summary>
        public ProgressBar(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a progress bar from the attributes of a layout XML element.</summary>
        public ProgressBar(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>Creates a progress bar from the attributes of a layout XML element with a default style.</summary>
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs, defStyleAttr, 0)
        {
        }

        /// <summary>Creates a progress bar from the attributes of a layout XML element with default styles.</summary>
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            var set = attrs as LayoutAttributeSet;
            if (set != null)
            {
                Max = set.GetInt("android:max", 100);
                progress = set.GetInt("android:progress", 0);
                Indeterminate = set.GetBoolean("android:indeterminate", false);
            }
        }

        /// <summary>Creates a progress bar for a Java reference.</summary>
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The largest progress value.</summary>
        public virtual int Max { get; set; } = 100;

        /// <summary>The smallest progress value.</summary>
        public virtual int Min { get; set; }

        /// <summary>The progress, within Min and Max.</summary>
        public virtual int Progress
        {
            get => progress;
            set => progress = Math.Max(Min, Math.Min(Max, value));
        }

        /// <summary>Whether the progress is unknown (a spinning wheel).</summary>
        public virtual bool Indeterminate { get; set; }

        /// <summary>The drawable of unknown progress (the theme gives every progress bar one).</summary>
        public virtual Drawable IndeterminateDrawable { get; set; } = new Android.Graphics.Drawables.ColorDrawable();
    }
}
