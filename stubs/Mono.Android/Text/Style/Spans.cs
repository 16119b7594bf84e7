// Stand-in for the Android platform (Xamarin.Android binding): Android.Text.Style spans (colours, style,
// underline); they carry their values only.
using System;

namespace Android.Text.Style
{
    /// <summary>
    /// Base of the spans that change how characters look.
    /// </summary>
    public abstract partial class CharacterStyle : Java.Lang.Object
    {
        /// <summary>Creates the span.</summary>
        protected CharacterStyle()
        {
        }
    }

    /// <summary>
    /// Colours the text.
    /// </summary>
    public partial class ForegroundColorSpan : CharacterStyle
    {
        /// <summary>Creates the span.</summary>
        public ForegroundColorSpan(Android.Graphics.Color color)
        {
            ForegroundColor = color;
        }

        /// <summary>The colour.</summary>
        public Android.Graphics.Color ForegroundColor { get; }
    }

    /// <summary>
    /// Colours the background of the text.
    /// </summary>
    public partial class BackgroundColorSpan : CharacterStyle
    {
        /// <summary>Creates the span.</summary>
        public BackgroundColorSpan(Android.Graphics.Color color)
        {
            BackgroundColor = color;
        }

        /// <summary>The colour.</summary>
        public Android.Graphics.Color BackgroundColor { get; }
    }

    /// <summary>
    /// Makes the text bold or italic.
    /// </summary>
    public partial class StyleSpan : CharacterStyle
    {
        /// <summary>Creates the span.</summary>
        public StyleSpan(Android.Graphics.TypefaceStyle style)
        {
            Style = style;
        }

        /// <summary>The style.</summary>
        public Android.Graphics.TypefaceStyle Style { get; }
    }

    /// <summary>
    /// Underlines the text.
    /// </summary>
    public partial class UnderlineSpan : CharacterStyle
    {
        /// <summary>Creates the span.</summary>
        public UnderlineSpan()
        {
        }
    }
}
