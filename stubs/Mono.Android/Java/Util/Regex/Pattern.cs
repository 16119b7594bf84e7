// Stand-in for the Android platform (Xamarin.Android binding): java.util.regex.Pattern and Matcher,
// over .NET regular expressions.
using System;
using Android.Runtime;
using DotNetRegex = System.Text.RegularExpressions.Regex;

namespace Java.Util.Regex
{
    /// <summary>
    /// A compiled regular expression.
    /// </summary>
    [Register("java/util/regex/Pattern", DoNotGenerateAcw = true)]
    public sealed partial class Pattern : Java.Lang.Object
    {
        readonly string pattern;

        Pattern(string pattern)
        {
            this.pattern = pattern;
        }

        /// <summary>Compiles <paramref name="regex"/>.</summary>
        public static Pattern Compile(string regex)
        {
            return new Pattern(regex);
        }

        /// <summary>A matcher of this pattern over <paramref name="input"/>.</summary>
        public Matcher Matcher(string input)
        {
            return new Matcher(pattern, input);
        }

        /// <summary>The source of the pattern.</summary>
        public override string ToString()
        {
            return pattern;
        }
    }

    /// <summary>
    /// Matches a pattern against a text.
    /// </summary>
    [Register("java/util/regex/Matcher", DoNotGenerateAcw = true)]
    public sealed partial class Matcher : Java.Lang.Object
    {
        readonly string pattern;
        readonly string input;

        internal Matcher(string pattern, string input)
        {
            this.pattern = pattern;
            this.input = input ?? string.Empty;
        }

        /// <summary>True when the whole text matches.</summary>
        public bool Matches()
        {
            return DotNetRegex.IsMatch(input, @"\A(?:" + pattern + @")\z");
        }
    }
}
