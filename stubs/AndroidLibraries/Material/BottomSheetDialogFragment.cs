// Stand-in for Material Components (Xamarin.Google.Android.Material binding):
// com.google.android.material.bottomsheet.BottomSheetDialogFragment, a dialog fragment whose dialog is
// a bottom sheet; here it behaves as its base: its view is shown in a dialog on top.
using System;
using Android.Runtime;
using AndroidX.AppCompat.App;

namespace Google.Android.Material.BottomSheet
{
    /// <summary>
    /// A dialog fragment shown as a bottom sheet.
    /// </summary>
    [Register("com/google/android/material/bottomsheet/BottomSheetDialogFragment", DoNotGenerateAcw = true)]
    public partial class BottomSheetDialogFragment : AppCompatDialogFragment
    {
        /// <summary>
        /// Creates the fragment.
        /// </summary>
        public BottomSheetDialogFragment()
        {
        }

        /// <summary>
        /// Creates the fragment for a Java reference.
        /// </summary>
        protected BottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
