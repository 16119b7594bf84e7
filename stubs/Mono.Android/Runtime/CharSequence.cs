// Stand-in for the Android platform (Xamarin.Android binding): Android.Runtime.CharSequence and
// the string extensions that turn managed strings into Java char sequences.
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

        /// <summary>The text of each sequence.</summary>
        public static string[] ArrayToStringArray(ICharSequence[] val)
        {
            if (val == null)
            {
                return null;
            }
            var result = new string[val.Length];
            for (int i = 0; i < val.Length; i++)
            {
                result[i] = val[i]?.ToString();
            }
            return result;
        }
    }

    /// <summary>
    /// Extension methods Xamarin.Android adds to strings.
    /// </summary>
    public static partial class StringExtensions
    {
        /// <summary>The string as a Java string.</summary>
        public static ICharSequence ToJavaString(this string self)
        {
            return self == null ? null : new Java.Lang.String(self);
        }
    }
}
