// Stand-in for the Android platform (Xamarin.Android binding): Android.Graphics.Paint and its enums (nothing is drawn).
using System;

namespace Android.Graphics
{
    /// <summary>
    /// Flags of a paint.
    /// </summary>
    [Flags]
    public enum PaintFlags
    {
        /// <summary>Antialiasing.</summary>
        AntiAlias = 1,
        /// <summary>Bitmap filtering.</summary>
        FilterBitmap = 2,
        /// <summary>Dithering.</summary>
        Dither = 4,
        /// <summary>Underlined text.</summary>
        UnderlineText = 8,
        /// <summary>Struck-through text.</summary>
        StrikeThruText = 16,
        /// <summary>Bold text.</summary>
        FakeBoldText = 32,
        /// <summary>Linear text.</summary>
        LinearText = 64,
    }

    /// <summary>
    /// How to draw geometry and text; the stand-in keeps its settings and measures text by a
    /// fixed width per character.
    /// </summary>
    public partial class Paint : Java.Lang.Object
    {
        /// <summary>
        /// The drawing style.
        /// </summary>
        public sealed partial class Style : Java.Lang.Object
        {
            private readonly string name;

            private Style(string name)
            {
                this.name = name;
            }

            /// <summary>Fill the geometry.</summary>
            public static Style Fill { get; } = new Style("FILL");

            /// <summary>Stroke the geometry.</summary>
            public static Style Stroke { get; } = new Style("STROKE");

            /// <inheritdoc/>
            public override string ToString() => name;
        }

        /// <summary>
        /// The alignment of text.
        /// </summary>
        public sealed partial class Align : Java.Lang.Object
        {
            private readonly string name;

            private Align(string name)
            {
                this.name = name;
            }

            /// <summary>Left aligned.</summary>
            public static Align Left { get; } = new Align("LEFT");

            /// <summary>Centred.</summary>
            public static Align Center { get; } = new Align("CENTER");

            /// <summary>Right aligned.</summary>
            public static Align Right { get; } = new Align("RIGHT");

            /// <inheritdoc/>
            public override string ToString() => name;
        }

        /// <summary>
        /// The end of a stroke.
        /// </summary>
        public sealed partial class Cap : Java.Lang.Object
        {
            private Cap()
            {
            }

            /// <summary>Butt end.</summary>
            public static Cap Butt { get; } = new Cap();

            /// <summary>Round end.</summary>
            public static Cap Round { get; } = new Cap();

            /// <summary>Square end.</summary>
            public static Cap Square { get; } = new Cap();
        }

        /// <summary>
        /// The join of stroke segments.
        /// </summary>
        public sealed partial class Join : Java.Lang.Object
        {
            private Join()
            {
            }

            /// <summary>Mitre join.</summary>
            public static Join Miter { get; } = new Join();

            /// <summary>Round join.</summary>
            public static Join Round { get; } = new Join();

            /// <summary>Bevel join.</summary>
            public static Join Bevel { get; } = new Join();
        }

        private Style style = Style.Fill;

        /// <summary>Creates a paint with default settings.</summary>
        public Paint()
        {
        }

        /// <summary>Creates a paint with <paramref name="flags"/>.</summary>
        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        /// <summary>Creates a copy of <paramref name="paint"/>.</summary>
        public Paint(Paint paint)
        {
            Set(paint);
        }

        /// <summary>The flags.</summary>
        public virtual PaintFlags Flags { get; set; }

        /// <summary>The colour.</summary>
        public virtual Color Color { get; set; } = Color.Black;

        /// <summary>The alpha (0 to 255).</summary>
        public virtual int Alpha
        {
            get => Color.A;
            set => Color = new Color(Color.R, Color.G, Color.B, (byte)value);
        }

        /// <summary>Whether antialiasing is on.</summary>
        public bool AntiAlias
        {
            get => (Flags & PaintFlags.AntiAlias) != 0;
            set => Flags = value ? Flags | PaintFlags.AntiAlias : Flags & ~PaintFlags.AntiAlias;
        }

        /// <summary>Whether dithering is on.</summary>
        public bool Dither
        {
            get => (Flags & PaintFlags.Dither) != 0;
            set => Flags = value ? Flags | PaintFlags.Dither : Flags & ~PaintFlags.Dither;
        }

        /// <summary>Whether bitmap filtering is on.</summary>
        public bool FilterBitmap
        {
            get => (Flags & PaintFlags.FilterBitmap) != 0;
            set => Flags = value ? Flags | PaintFlags.FilterBitmap : Flags & ~PaintFlags.FilterBitmap;
        }

        /// <summary>Whether linear text is on.</summary>
        public bool LinearText
        {
            get => (Flags & PaintFlags.LinearText) != 0;
            set => Flags = value ? Flags | PaintFlags.LinearText : Flags & ~PaintFlags.LinearText;
        }

        /// <summary>Whether fake bold text is on.</summary>
        public bool FakeBoldText
        {
            get => (Flags & PaintFlags.FakeBoldText) != 0;
            set => Flags = value ? Flags | PaintFlags.FakeBoldText : Flags & ~PaintFlags.FakeBoldText;
        }

        /// <summary>Whether underlined text is on.</summary>
        public bool UnderlineText
        {
            get => (Flags & PaintFlags.UnderlineText) != 0;
            set => Flags = value ? Flags | PaintFlags.UnderlineText : Flags & ~PaintFlags.UnderlineText;
        }

        /// <summary>The stroke width.</summary>
        public float StrokeWidth { get; set; }

        /// <summary>The stroke cap.</summary>
        public Cap StrokeCap { get; set; } = Cap.Butt;

        /// <summary>The stroke join.</summary>
        public Join StrokeJoin { get; set; } = Join.Miter;

        /// <summary>The text size in pixels.</summary>
        public float TextSize { get; set; } = 12f;

        /// <summary>The text alignment.</summary>
        public Align TextAlign { get; set; } = Align.Left;

        /// <summary>The typeface.</summary>
        public Typeface Typeface { get; set; }

        /// <summary>The drawing style.</summary>
        public Style GetStyle()
        {
            return style;
        }

        /// <summary>Sets the drawing style.</summary>
        public void SetStyle(Style style)
        {
            this.style = style;
        }

        /// <summary>Sets the typeface and returns it.</summary>
        public Typeface SetTypeface(Typeface typeface)
        {
            Typeface = typeface;
            return typeface;
        }

        /// <summary>Sets the shader and returns it.</summary>
        public Shader SetShader(Shader shader)
        {
            return shader;
        }

        /// <summary>Sets the colour filter and returns it.</summary>
        public ColorFilter SetColorFilter(ColorFilter filter)
        {
            return filter;
        }

        /// <summary>Sets the transfer mode and returns it.</summary>
        public Xfermode SetXfermode(Xfermode xfermode)
        {
            return xfermode;
        }

        /// <summary>Sets the path effect and returns it.</summary>
        public PathEffect SetPathEffect(PathEffect effect)
        {
            return effect;
        }

        /// <summary>Copies another paint's settings.</summary>
        public void Set(Paint src)
        {
            if (src == null)
            {
                return;
            }
            Flags = src.Flags;
            Color = src.Color;
            StrokeWidth = src.StrokeWidth;
            StrokeCap = src.StrokeCap;
            StrokeJoin = src.StrokeJoin;
            TextSize = src.TextSize;
            TextAlign = src.TextAlign;
            Typeface = src.Typeface;
            style = src.style;
        }

        /// <summary>Restores the default settings.</summary>
        public void Reset()
        {
            Set(new Paint());
        }

        /// <summary>The width of <paramref name="text"/>: 0.55 of the text size per character.</summary>
        public float MeasureText(string text)
        {
            return string.IsNullOrEmpty(text) ? 0f : text.Length * TextSize * 0.55f;
        }

        /// <summary>The distance above the baseline (negative).</summary>
        public float Ascent()
        {
            return -0.93f * TextSize;
        }

        /// <summary>The distance below the baseline.</summary>
        public float Descent()
        {
            return 0.24f * TextSize;
        }

        /// <summary>The bounds of a range of <paramref name="text"/>, by the measure above.</summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            int width = (int)Math.Ceiling((end - start) * TextSize * 0.55f);
            bounds.Set(0, (int)Math.Floor(Ascent()), width, (int)Math.Ceiling(Descent()));
        }

        /// <summary>The outline of a text; the stand-in gives an empty path.</summary>
        public void GetTextPath(string text, int start, int end, float x, float y, Path path)
        {
        }
    }
}
