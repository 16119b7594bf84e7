// Stand-in for the Android platform (Xamarin.Android binding): javax.crypto.Mac and
// javax.crypto.spec.SecretKeySpec, which the survey binding names in its usings.
using System;
using Android.Runtime;

namespace Javax.Crypto
{
    /// <summary>
    /// <c>javax.crypto.Mac</c>, a message authentication code.
    /// </summary>
    [Register("javax/crypto/Mac", DoNotGenerateAcw = true)]
    public partial class Mac : Java.Lang.Object
    {
    }
}

namespace Javax.Crypto.Spec
{
    /// <summary>
    /// <c>javax.crypto.spec.SecretKeySpec</c>, a secret key given by its bytes.
    /// </summary>
    [Register("javax/crypto/spec/SecretKeySpec", DoNotGenerateAcw = true)]
    public partial class SecretKeySpec : Java.Lang.Object
    {
    }
}
