// Stand-in for the Android platform (Xamarin.Android binding): Android.Graphics.Typeface, TypefaceStyle.
using System;

namespace Android.Graphics
{
    /// <summary>
    /// The style of a typeface.
    /// </summary>
    [Flags]
    public enum TypefaceStyle
    {
        /// <summary>Normal.</summary>
        Normal = 0,
        /// <summary>Bold.</summary>
        Bold = 1,
        /// <summary>Italic.</summary>
        Italic = 2,
        /// <summary>Bold and italic.</summary>
        BoldItalic = 3,
    }

    /// <summary>
    /// A font; the stand-in keeps its name and style only.
    /// </summary>
    public partial class Typeface : Java.Lang.Object
    {
        private Typeface(string name, TypefaceStyle style)
        {
            Name = name;
            Style = style;
        }

        /// <summary>The name of the font file or family.</summary>
        internal string Name { get; }

        /// <summary>The style of the typeface.</summary>
        public TypefaceStyle Style { get; }

        /// <summary>The default typeface.</summary>
        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);

        /// <summary>The default bold typeface.</summary>
        public static Typeface DefaultBold { get; } = new Typeface("sans-serif", TypefaceStyle.Bold);

        /// <summary>A typeface of <paramref name="family"/> with <paramref name="style"/>.</summary>
        public static Typeface Create(Typeface family, TypefaceStyle style)
        {
            return new Typeface(family?.Name ?? "sans-serif", style);
        }

        /// <summary>A typeface of the named family with <paramref name="style"/>.</summary>
        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            return new Typeface(familyName ?? "sans-serif", style);
        }

    }
}
