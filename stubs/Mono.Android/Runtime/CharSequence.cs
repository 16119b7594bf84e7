// Stand-in for the Android platform (Xamarin.Android binding): Android.Runtime.CharSequence, which
// turns managed strings into Java char sequences.
using System;
using System.Collections.Generic;
using Java.Lang;

namespace Android.Runtime
{
    /// <summary>
    /// Turns strings into <see cref="ICharSequence"/>s and back.
    /// </summary>
    public static partial class CharSequence
    {
        /// <summary>Wraps each string as a Java string.</summary>
        public static ICharSequence[] ArrayFromStringArray(string[] val)
        {
            if (val == null)
            {
                return null;
            }
            var result = new ICharSequence[val.Length];
            for (int i = 0; i < val.Length; i++)
            {
                result[i] = val[i] == null ? null : new Java.Lang.String(val[i]);
            }
            return result;
        }
    }
}
