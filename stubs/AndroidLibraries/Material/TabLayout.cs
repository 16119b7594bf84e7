// Stand-in for Material Components (Xamarin.Google.Android.Material binding):
// com.google.android.material.tabs.TabLayout. The app names its namespace only.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Google.Android.Material.Tabs
{
    /// <summary>
    /// A horizontal row of tabs.
    /// </summary>
    [Register("com/google/android/material/tabs/TabLayout", DoNotGenerateAcw = true)]
    public partial class TabLayout : HorizontalScrollView
    {
        /// <summary>
        /// Creates the tab row from layout attributes.
        /// </summary>
        public TabLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
