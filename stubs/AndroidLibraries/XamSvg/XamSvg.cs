// Stand-in for XamSvg (Vapolia XamSvg for Xamarin.Android): SvgImageView, SvgFactory,
// SvgBitmapDrawable, SvgColorMapperFactory and XamSvg.Shared.Cross. SVG images are not rendered on this
// device: an SvgImageView is an ImageView that takes the SVG resource, and the factory hands out empty
// drawables and bitmaps of the asked size.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using XamSvg.Shared.Cross;

namespace XamSvg
{
    /// <summary>
    /// An image view that shows an SVG raw resource.
    /// </summary>
    [Register("xamsvg/SvgImageView", DoNotGenerateAcw = true)]
    public partial class SvgImageView : ImageView
    {
        /// <summary>
        /// Creates the view.
        /// </summary>
        public SvgImageView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        public SvgImageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes and a default style.
        /// </summary>
        public SvgImageView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Creates the view for a Java reference.
        /// </summary>
        protected SvgImageView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The drawable shown.
        /// </summary>
        public Drawable ImageDrawable
        {
            get { return Drawable; }
            set { SetImageDrawable(value); }
        }

        /// <summary>
        /// Shows the SVG raw resource <paramref name="svgRawResourceId"/>, with colours replaced by
        /// <paramref name="colorMapping"/> (and <paramref name="colorMappingSelected"/> while
        /// selected); it is not rendered here.
        /// </summary>
        public void SetSvg(Context context, int svgRawResourceId, string colorMapping = null, string colorMappingSelected = null, bool traverse = false)
        {
        }
    }

    /// <summary>
    /// A drawable made from an SVG.
    /// </summary>
    [Register("xamsvg/SvgBitmapDrawable", DoNotGenerateAcw = true)]
    public partial class SvgBitmapDrawable : BitmapDrawable
    {
        internal SvgBitmapDrawable(Bitmap bitmap)
            : base(bitmap)
        {
        }
    }

    /// <summary>
    /// Makes drawables and bitmaps from SVG raw resources.
    /// </summary>
    public static partial class SvgFactory
    {
        /// <summary>
        /// The drawable of the SVG raw resource named <paramref name="rawResourceName"/>.
        /// </summary>
        public static SvgBitmapDrawable GetDrawable(Context context, string rawResourceName, ISvgColorMapper colorMapper = null)
        {
            return new SvgBitmapDrawable(GetBitmap(context.Resources, 0));
        }

        /// <summary>
        /// The drawable of the SVG raw resource <paramref name="svgRawResourceId"/>.
        /// </summary>
        public static SvgBitmapDrawable GetDrawable(Resources res, int svgRawResourceId, int width = -1, int height = -1, ISvgColorMapper colorMapper = null, bool keepAspectRatio = true, SvgFillMode fillMode = SvgFillMode.Fit)
        {
            return new SvgBitmapDrawable(GetBitmap(res, svgRawResourceId, width, height, colorMapper, fillMode));
        }

        /// <summary>
        /// A bitmap of the SVG raw resource <paramref name="svgRawResourceId"/>, <paramref name="width"/>
        /// by <paramref name="height"/> pixels (1 where not given); it is left blank here.
        /// </summary>
        public static Bitmap GetBitmap(Resources res, int svgRawResourceId, int width = -1, int height = -1, ISvgColorMapper colorMapper = null, SvgFillMode fillMode = SvgFillMode.Fit)
        {
            return Bitmap.CreateBitmap(Math.Max(width, 1), Math.Max(height, 1), Bitmap.Config.Argb8888);
        }
    }

    /// <summary>
    /// Makes colour mappers.
    /// </summary>
    public static partial class SvgColorMapperFactory
    {
        /// <summary>
        /// The mapper of <paramref name="colorMapping"/>, such as "FFDC59=4b4c4c;4b4c4c=FFDC59".
        /// </summary>
        public static ISvgColorMapper FromString(string colorMapping)
        {
            return new StringColorMapper();
        }

        private sealed class StringColorMapper : ISvgColorMapper
        {
        }
    }
}

namespace XamSvg.Shared.Cross
{
    /// <summary>
    /// Replaces colours of an SVG.
    /// </summary>
    public partial interface ISvgColorMapper
    {
    }

    /// <summary>
    /// How an SVG fills the asked size.
    /// </summary>
    public enum SvgFillMode
    {
        /// <summary>Scaled to fit, keeping its proportions.</summary>
        Fit,

        /// <summary>At the size the SVG source sets.</summary>
        SourceInvolved,
    }
}

namespace XamSvg.Droid
{
    /// <summary>
    /// The Android part of XamSvg. The app names its namespace only.
    /// </summary>
    public static partial class SvgDroid
    {
    }
}
