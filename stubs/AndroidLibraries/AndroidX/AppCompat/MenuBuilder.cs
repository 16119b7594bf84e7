// Stand-in for AndroidX AppCompat (Xamarin.AndroidX.AppCompat binding): androidx.appcompat.view.menu.MenuBuilder.
// The app names its namespace only.
using Android.Runtime;

namespace AndroidX.AppCompat.View.Menu
{
    /// <summary>
    /// The menu implementation of AppCompat.
    /// </summary>
    [Register("androidx/appcompat/view/menu/MenuBuilder", DoNotGenerateAcw = true)]
    public partial class MenuBuilder : Java.Lang.Object
    {
    }
}
