// Stand-in for the Android platform (Xamarin.Android binding): Android.Text.Html. FromHtml keeps the text of the
// markup: tags are dropped, line and paragraph breaks become new lines and entities are decoded.
using System;
using System.Text.RegularExpressions;

namespace Android.Text
{
    /// <summary>
    /// Options of FromHtml.
    /// </summary>
    [Flags]
    public enum FromHtmlOptions
    {
        /// <summary>Paragraphs separated by two new lines.</summary>
        ModeLegacy = 0,
        /// <summary>Blocks separated by one new line.</summary>
        ModeCompact = 63,
    }

    /// <summary>
    /// Turns HTML into styled text.
    /// </summary>
    public partial class Html : Java.Lang.Object
    {
        private static readonly Regex BreakTag = new Regex(@"<br\s*/?>", RegexOptions.IgnoreCase);
        private static readonly Regex BlockEnd = new Regex(@"</(p|div|h[1-6]|li)\s*>", RegexOptions.IgnoreCase);
        private static readonly Regex AnyTag = new Regex(@"<[^>]*>");
        private static readonly Regex Spaces = new Regex(@"[ \t\r\n]+");

        /// <summary>The text of <paramref name="source"/>.</summary>
        public static ISpanned FromHtml(string source)
        {
            return FromHtml(source, FromHtmlOptions.ModeLegacy);
        }

        /// <summary>The text of <paramref name="source"/>.</summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            string text = source ?? string.Empty;
            // White space in HTML collapses; breaks and block ends give new lines.
            text = Spaces.Replace(text, " ");
            text = BreakTag.Replace(text, "\n");
            string blockBreak = flags == FromHtmlOptions.ModeLegacy ? "\n\n" : "\n";
            text = BlockEnd.Replace(text, blockBreak);
            text = AnyTag.Replace(text, string.Empty);
            text = System.Net.WebUtility.HtmlDecode(text);
            text = text.Trim('\n', ' ');
            return new SpannedString(text);
        }
    }
}
