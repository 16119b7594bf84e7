// Stand-in for the Android platform (Xamarin.Android binding): the soft input mode of ActivityAttribute.
using System;

namespace Android.App
{
    public sealed partial class ActivityAttribute
    {
        /// <summary>How the window and the soft keyboard interact.</summary>
        public Android.Views.SoftInput WindowSoftInputMode { get; set; }
    }
}
