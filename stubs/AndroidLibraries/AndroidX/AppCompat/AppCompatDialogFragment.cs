// Stand-in for AndroidX AppCompat (Xamarin.AndroidX.AppCompat binding): androidx.appcompat.app.AppCompatDialogFragment,
// a DialogFragment shown in an AppCompat dialog; here it behaves as its base.
using System;
using Android.Runtime;
using AndroidX.Fragment.App;

namespace AndroidX.AppCompat.App
{
    /// <summary>
    /// A dialog fragment with an AppCompat dialog.
    /// </summary>
    [Register("androidx/appcompat/app/AppCompatDialogFragment", DoNotGenerateAcw = true)]
    public partial class AppCompatDialogFragment : DialogFragment
    {
        /// <summary>
        /// Creates the fragment.
        /// </summary>
        public AppCompatDialogFragment()
        {
        }

        /// <summary>
        /// Creates the fragment for a Java reference.
        /// </summary>
        protected AppCompatDialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
