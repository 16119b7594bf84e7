// Stand-in for the Android platform (Xamarin.Android binding): java.text.DecimalFormat, over .NET
// custom numeric formats with Java's half-even rounding and the current culture's symbols.
using System;
using System.Globalization;
using Android.Runtime;

namespace Java.Text
{
    /// <summary>
    /// Formats numbers by a pattern such as "#.##".
    /// </summary>
    [Register("java/text/DecimalFormat", DoNotGenerateAcw = true)]
    public partial class DecimalFormat : Java.Lang.Object
    {
        readonly string pattern;
        readonly int maximumFractionDigits;

        /// <summary>
        /// A format of <paramref name="pattern"/>.
        /// </summary>
        public DecimalFormat(string pattern)
        {
            this.pattern = pattern;
            int point = pattern.IndexOf('.');
            maximumFractionDigits = point < 0 ? 0 : pattern.Length - point - 1;
        }

        /// <summary>
        /// <paramref name="number"/> rounded half-even to the pattern's digits and written by it.
        /// </summary>
        public string Format(double number)
        {
            double rounded = Math.Round(number, maximumFractionDigits, MidpointRounding.ToEven);
            string text = rounded.ToString(pattern, CultureInfo.CurrentCulture);
            return text.Length == 0 ? "0" : text;
        }
    }
}
