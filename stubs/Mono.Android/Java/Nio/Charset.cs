// Stand-in for the Android platform (Xamarin.Android binding): java.nio.charset.Charset, which the
// survey binding names in its usings.
using System;
using Android.Runtime;

namespace Java.Nio.Charset
{
    /// <summary>
    /// <c>java.nio.charset.Charset</c>, a character encoding.
    /// </summary>
    [Register("java/nio/charset/Charset", DoNotGenerateAcw = true)]
    public abstract partial class Charset : Java.Lang.Object
    {
    }
}
