// Stand-in for AndroidX Core (Xamarin.AndroidX.Core binding): androidx.core.util.ObjectsCompat.
// The app names its namespace only.
using Android.Runtime;

namespace AndroidX.Core.Util
{
    /// <summary>
    /// Object helpers that work on every Android version.
    /// </summary>
    [Register("androidx/core/util/ObjectsCompat", DoNotGenerateAcw = true)]
    public partial class ObjectsCompat : Java.Lang.Object
    {
    }
}
