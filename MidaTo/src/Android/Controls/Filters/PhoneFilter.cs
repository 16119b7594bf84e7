using global::Android.Runtime;
using global::Android.Text;
using System.Text.RegularExpressions;
using Java.Lang;

namespace MidaTo.Android.Controls.Filters
{
    /// <summary>
    /// Input filter that keeps the whole field matching an optional leading plus followed by digits
    /// only.
    /// </summary>
    public class PhoneFilter : Java.Lang.Object, IInputFilter
    {
        private Regex regex;

        public PhoneFilter()
        {
            this.regex = new Regex(@"^(\+?\d*)$");
        }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Builds the text as it would read after the edit: the replaced range dest[dstart,dend)
            // is removed and the new characters are inserted in its place.
            var input = dest.ToString().Remove(dstart, dend - dstart).Insert(dstart, source.ToString());

            var m = this.regex.Match(input);

            if (m.Success)
            {
                // Returning null tells Android to accept the edit unchanged.
                return null;
            }

            // An empty sequence rejects the whole insertion.
            return CharSequence.ArrayFromStringArray(new[] { "" })[0];
        }
    }
}
