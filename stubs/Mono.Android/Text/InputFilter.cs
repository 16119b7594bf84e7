// Stand-in for the Android platform (Xamarin.Android binding): Android.Text.IInputFilter, InputFilterLengthFilter,
// InputFilterAllCaps.
using System;
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// Filters the text put into an editable.
    /// </summary>
    public partial interface IInputFilter : Android.Runtime.IJavaObject
    {
        /// <summary>
        /// The text to put instead of source[start, end) at dest[dstart, dend), or null to keep it.
        /// </summary>
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    /// <summary>
    /// Limits the length of the text.
    /// </summary>
    public partial class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        /// <summary>Creates a filter keeping at most <paramref name="max"/> characters.</summary>
        public InputFilterLengthFilter(int max)
        {
            Max = max;
        }

        /// <summary>The maximum length.</summary>
        public int Max { get; }

        /// <inheritdoc/>
        public virtual ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            int keep = Max - (dest.Length() - (dend - dstart));
            if (keep <= 0)
            {
                return new Java.Lang.String(string.Empty);
            }
            if (keep >= end - start)
            {
                return null;
            }
            keep += start;
            if (char.IsHighSurrogate(source.CharAt(keep - 1)))
            {
                keep--;
                if (keep == start)
                {
                    return new Java.Lang.String(string.Empty);
                }
            }
            return source.SubSequenceFormatted(start, keep);
        }
    }

    /// <summary>
    /// Makes all letters upper case.
    /// </summary>
    public partial class InputFilterAllCaps : Java.Lang.Object, IInputFilter
    {
        /// <summary>Creates the filter.</summary>
        public InputFilterAllCaps()
        {
        }

        /// <inheritdoc/>
        public virtual ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            string part = source.ToString().Substring(start, end - start);
            string upper = part.ToUpperInvariant();
            return upper == part ? null : new Java.Lang.String(upper);
        }
    }
}
