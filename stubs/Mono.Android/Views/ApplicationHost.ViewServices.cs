// Stand-in for the Android platform (Xamarin.Android binding): the system services of android.view
// that Context.GetSystemService gives (layout_inflater, input_method, window).
using System;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.App
{
    public static partial class ApplicationHost
    {
        static partial void RegisterViewServices()
        {
            SystemServices[Context.LayoutInflaterService] = c => LayoutInflater.From(c);
            SystemServices[Context.InputMethodService] = c => Shared(Context.InputMethodService, () => new InputMethodManager());
            SystemServices[Context.WindowService] = c => Shared(Context.WindowService, () => new DeviceWindowManager());
        }
    }
}
