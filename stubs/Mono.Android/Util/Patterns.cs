// Stand-in for the Android platform (Xamarin.Android binding): android.util.Patterns, android.util.FloatMath,
// android.util.SparseArray and android.util.Xml.
using System;
using Android.Runtime;
using Java.Util.Regex;

namespace Android.Util
{
    /// <summary>
    /// Common regular expressions.
    /// </summary>
    [Register("android/util/Patterns", DoNotGenerateAcw = true)]
    public partial class Patterns : Java.Lang.Object
    {
        /// <summary>
        /// A web address: an optional http, https or rtsp scheme, a host name with a top-level
        /// domain (or an IPv4 address), an optional port and an optional path, query or fragment.
        /// </summary>
        public static readonly Pattern WebUrl = Pattern.Compile(
            @"((?:(?:http|https|rtsp)://(?:(?:[a-zA-Z0-9$\-_.+!*'(),;?&=]|(?:%[a-fA-F0-9]{2})){1,64}(?::(?:[a-zA-Z0-9$\-_.+!*'(),;?&=]|(?:%[a-fA-F0-9]{2})){1,25})?@)?)?" +
            @"(?:(?:(?:[a-zA-Z0-9](?:[a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,63})|(?:(?:25[0-5]|2[0-4][0-9]|1[0-9]{2}|[1-9]?[0-9])(?:\.(?:25[0-5]|2[0-4][0-9]|1[0-9]{2}|[1-9]?[0-9])){3}))" +
            @"(?::\d{1,5})?)" +
            @"((?:/|\?|#)(?:[a-zA-Z0-9;/?:@&=#~\-.+!*'(),_$%])*)?");
    }

    /// <summary>
    /// Float versions of math functions.
    /// </summary>
    [Register("android/util/FloatMath", DoNotGenerateAcw = true)]
    public partial class FloatMath : Java.Lang.Object
    {
        /// <summary>The square root of <paramref name="value"/>.</summary>
        public static float Sqrt(float value)
        {
            return MathF.Sqrt(value);
        }
    }

    /// <summary>
    /// A map from ints to objects.
    /// </summary>
    [Register("android/util/SparseArray", DoNotGenerateAcw = true)]
    public partial class SparseArray : Java.Lang.Object
    {
        /// <summary>An empty map.</summary>
        public SparseArray()
        {
        }
    }

    /// <summary>
    /// XML helpers.
    /// </summary>
    [Register("android/util/Xml", DoNotGenerateAcw = true)]
    public sealed partial class Xml : Java.Lang.Object
    {
    }
}
