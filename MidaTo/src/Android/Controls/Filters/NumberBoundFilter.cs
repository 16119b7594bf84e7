/*
 * Limits an editable text to numbers within a closed range by checking what the whole text would
 * read after each edit.
 */
using global::Android.Runtime;
using global::Android.Text;
using System.Globalization;
using Java.Lang;

namespace MidaTo.Android.Controls.Filters
{
    // See link: https://teamtreehouse.com/community/range-input-filter-not-deleting-last-digit
    public class NumberBoundFilter : Java.Lang.Object, IInputFilter
    {
        private readonly double _minValue;
        private readonly double _maxValue;

        public NumberBoundFilter(double minValue, double maxValue)
        {
            _minValue = minValue;
            _maxValue = maxValue;
        }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Builds the text as it would read after the edit, with commas turned into dots: dest
            // "1" plus typed ",5" becomes "1.5".
            var input = dest.ToString().Remove(dstart, dend - dstart).Insert(dstart, source.ToString()).Replace(",", ".");

            var success = double.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out var result);

            if (success && result >= _minValue && result <= _maxValue)
            {
                return null;
            }

            // Rejecting returns an empty sequence, which drops the typed characters; with a range
            // of 0 to 100, typing 3 after "12" gives 123, so it is dropped.
            return CharSequence.ArrayFromStringArray(new[] { "" })[0];
        }
    }
}
