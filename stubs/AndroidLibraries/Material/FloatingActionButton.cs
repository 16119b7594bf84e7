// Stand-in for Material Components (Xamarin.Google.Android.Material binding):
// com.google.android.material.floatingactionbutton.FloatingActionButton, a round image button; it
// clicks like its base, and its shadow and motion are not drawn here.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Google.Android.Material.FloatingActionButton
{
    /// <summary>
    /// A round button for the main action of a screen.
    /// </summary>
    [Register("com/google/android/material/floatingactionbutton/FloatingActionButton", DoNotGenerateAcw = true)]
    public partial class FloatingActionButton : ImageButton
    {
        /// <summary>
        /// Creates the button from layout attributes.
        /// </summary>
        public FloatingActionButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
