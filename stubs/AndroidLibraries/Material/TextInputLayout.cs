// Stand-in for Material Components (Xamarin.Google.Android.Material binding):
// com.google.android.material.textfield.TextInputLayout, a layout around an EditText; its floating
// hint and error text are not drawn here.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Com.Google.Android.Material.TextField
{
    /// <summary>
    /// A layout that wraps an EditText.
    /// </summary>
    [Register("com/google/android/material/textfield/TextInputLayout", DoNotGenerateAcw = true)]
    public partial class TextInputLayout : LinearLayout
    {
        /// <summary>
        /// Creates the layout from layout attributes.
        /// </summary>
        public TextInputLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
