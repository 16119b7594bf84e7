// Stand-in for the Android platform (Xamarin.Android binding): Android.Graphics.Drawables.Drawable and the
// simple drawables (BitmapDrawable, ColorDrawable, GradientDrawable); nothing is drawn.
using System;

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// Something that can be drawn; the stand-in keeps its bounds and settings.
    /// </summary>
    public abstract partial class Drawable : Java.Lang.Object
    {
        /// <summary>Creates a drawable.</summary>
        protected Drawable()
        {
        }

        /// <summary>The bounds set by SetBounds.</summary>
        public Rect Bounds { get; set; } = new Rect();

        /// <summary>The natural width, or -1.</summary>
        public virtual int IntrinsicWidth => -1;

        /// <summary>The natural height, or -1.</summary>
        public virtual int IntrinsicHeight => -1;

        /// <summary>The alpha (0 to 255).</summary>
        public virtual int Alpha { get; set; } = 255;

        /// <summary>The resource id this drawable was loaded from, or 0.</summary>
        internal int ResourceId { get; set; }

        /// <summary>Sets the bounds.</summary>
        public void SetBounds(int left, int top, int right, int bottom)
        {
            Bounds = new Rect(left, top, right, bottom);
        }

        /// <summary>Draws into <paramref name="canvas"/> (nothing is drawn).</summary>
        public virtual void Draw(Canvas canvas)
        {
        }

        /// <summary>Sets a colour filter.</summary>
        public virtual void SetColorFilter(ColorFilter colorFilter)
        {
        }

        /// <summary>Sets a colour filter of a colour and mode.</summary>
        public virtual void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
        }

        /// <summary>Clears the colour filter.</summary>
        public void ClearColorFilter()
        {
        }

        /// <summary>Sets bitmap filtering.</summary>
        public virtual void SetFilterBitmap(bool filter)
        {
        }

        /// <summary>Makes this drawable mutable and returns it.</summary>
        public virtual Drawable Mutate()
        {
            return this;
        }
    }

    /// <summary>
    /// A drawable of a bitmap.
    /// </summary>
    public partial class BitmapDrawable : Drawable
    {
        /// <summary>Creates an empty bitmap drawable.</summary>
        public BitmapDrawable()
        {
        }

        /// <summary>Creates a drawable of <paramref name="bitmap"/>.</summary>
        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        /// <summary>The bitmap.</summary>
        public Bitmap Bitmap { get; }

        /// <inheritdoc/>
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;

        /// <inheritdoc/>
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
    }

    /// <summary>
    /// A drawable filled with one colour.
    /// </summary>
    public partial class ColorDrawable : Drawable
    {
        /// <summary>Creates a transparent drawable.</summary>
        public ColorDrawable()
        {
        }

        /// <summary>Creates a drawable of <paramref name="color"/>.</summary>
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        /// <summary>The colour.</summary>
        public Color Color { get; set; }
    }

    /// <summary>
    /// A drawable with a shape, a colour and a stroke.
    /// </summary>
    public partial class GradientDrawable : Drawable
    {
        /// <summary>Creates a gradient drawable.</summary>
        public GradientDrawable()
        {
        }

        /// <summary>The fill colour.</summary>
        internal Color FillColor { get; private set; }

        /// <summary>Sets the fill colour.</summary>
        public void SetColor(int argb)
        {
            FillColor = new Color(argb);
        }

    }
}
