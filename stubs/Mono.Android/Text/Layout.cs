// Stand-in for the Android platform (Xamarin.Android binding): Android.Text.Layout and StaticLayout (nothing is
// drawn; lines are counted from the measured width).
using System;
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// Text laid out in lines.
    /// </summary>
    public abstract partial class Layout : Java.Lang.Object
    {
        /// <summary>
        /// The alignment of a paragraph.
        /// </summary>
        public sealed partial class Alignment : Java.Lang.Object
        {
            private Alignment()
            {
            }

            /// <summary>Centred.</summary>
            public static Alignment AlignCenter { get; } = new Alignment();
        }

        /// <summary>Creates a layout.</summary>
        protected Layout()
        {
        }

        /// <summary>The number of lines.</summary>
        public abstract int LineCount { get; }

        /// <summary>The height in pixels.</summary>
        public abstract int Height { get; }

        /// <summary>Draws the text (nothing is drawn).</summary>
        public void Draw(Android.Graphics.Canvas c)
        {
        }
    }

    /// <summary>
    /// A layout of text that does not change.
    /// </summary>
    public partial class StaticLayout : Layout
    {
        private readonly int lines;
        private readonly int height;

        /// <summary>Lays out <paramref name="source"/> in <paramref name="width"/> pixels.</summary>
        public StaticLayout(string source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
        {
            lines = 0;
            foreach (string paragraph in (source ?? string.Empty).Split('\n'))
            {
                float w = paint.MeasureText(paragraph);
                lines += width > 0 ? System.Math.Max(1, (int)System.Math.Ceiling(w / width)) : 1;
            }
            float lineHeight = paint.Descent() - paint.Ascent();
            height = (int)System.Math.Ceiling(lines * (lineHeight * spacingmult + spacingadd));
        }

        /// <summary>Lays out <paramref name="source"/> in <paramref name="width"/> pixels.</summary>
        public StaticLayout(ICharSequence source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
            : this(source?.ToString(), paint, width, align, spacingmult, spacingadd, includepad)
        {
        }

        /// <inheritdoc/>
        public override int LineCount => lines;

        /// <inheritdoc/>
        public override int Height => height;
    }
}
