// Stand-in for the Android platform (Xamarin.Android binding): Android.Text.TextUtils and TextPaint.
using System;
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// Text helpers.
    /// </summary>
    public partial class TextUtils : Java.Lang.Object
    {
        /// <summary>
        /// Where an ellipsis goes.
        /// </summary>
        public sealed partial class TruncateAt : Java.Lang.Object
        {
            private readonly string name;

            private TruncateAt(string name)
            {
                this.name = name;
            }

            /// <summary>At the start.</summary>
            public static TruncateAt Start { get; } = new TruncateAt("START");
            /// <summary>In the middle.</summary>
            public static TruncateAt Middle { get; } = new TruncateAt("MIDDLE");
            /// <summary>At the end.</summary>
            public static TruncateAt End { get; } = new TruncateAt("END");

            /// <inheritdoc/>
            public override string ToString() => name;
        }

        /// <summary>
        /// Told the range that Ellipsize replaced.
        /// </summary>
        public partial interface IEllipsizeCallback : Android.Runtime.IJavaObject
        {
            /// <summary>The range [start, end) was ellipsized.</summary>
            void Ellipsized(int start, int end);
        }

        /// <summary>Whether <paramref name="str"/> is null or empty.</summary>
        public static bool IsEmpty(string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>Whether <paramref name="str"/> is null or empty.</summary>
        public static bool IsEmpty(ICharSequence str)
        {
            return str == null || str.Length() == 0;
        }

        /// <summary>
        /// <paramref name="text"/> shortened with an ellipsis so that it fits <paramref name="avail"/> pixels
        /// as measured by <paramref name="p"/>.
        /// </summary>
        public static string Ellipsize(string text, TextPaint p, float avail, TruncateAt where, bool preserveLength, IEllipsizeCallback callback)
        {
            if (text == null || p.MeasureText(text) <= avail)
            {
                return text;
            }
            const string ellipsis = "\u2026";
            for (int keep = text.Length - 1; keep >= 0; keep--)
            {
                string candidate = where == TruncateAt.Start
                    ? ellipsis + text.Substring(text.Length - keep)
                    : text.Substring(0, keep) + ellipsis;
                if (p.MeasureText(candidate) <= avail)
                {
                    int start = where == TruncateAt.Start ? 0 : keep;
                    int end = where == TruncateAt.Start ? text.Length - keep : text.Length;
                    callback?.Ellipsized(start, end);
                    return candidate;
                }
            }
            callback?.Ellipsized(0, text.Length);
            return string.Empty;
        }
    }

    /// <summary>
    /// A paint for text.
    /// </summary>
    public partial class TextPaint : Android.Graphics.Paint
    {
        /// <summary>Creates a text paint.</summary>
        public TextPaint()
        {
        }

        /// <summary>Creates a text paint with <paramref name="flags"/>.</summary>
        public TextPaint(Android.Graphics.PaintFlags flags)
            : base(flags)
        {
        }
    }
}
