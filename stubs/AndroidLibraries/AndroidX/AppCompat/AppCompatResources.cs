// Stand-in for AndroidX AppCompat (Xamarin.AndroidX.AppCompat binding): androidx.appcompat.content.res.AppCompatResources.
// The app names its namespace only; resources are read through the platform.
using Android.Runtime;

namespace AndroidX.AppCompat.Content.Res
{
    /// <summary>
    /// Resource helpers of AppCompat.
    /// </summary>
    [Register("androidx/appcompat/content/res/AppCompatResources", DoNotGenerateAcw = true)]
    public partial class AppCompatResources : Java.Lang.Object
    {
    }
}
