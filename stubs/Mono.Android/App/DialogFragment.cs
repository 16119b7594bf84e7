// Stand-in for the Android platform (Xamarin.Android binding): android.app.Fragment and
// android.app.DialogFragment, the framework's own fragments (not AndroidX's), which the survey
// binding's SurveyFragment extends. Only the constructor the binding chains to.
using System;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// <c>android.app.Fragment</c>.
    /// </summary>
    [Register("android/app/Fragment", DoNotGenerateAcw = true)]
    public partial class Fragment : Java.Lang.Object
    {
        /// <summary>Wraps a Java fragment.</summary>
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    /// <summary>
    /// <c>android.app.DialogFragment</c>.
    /// </summary>
    [Register("android/app/DialogFragment", DoNotGenerateAcw = true)]
    public partial class DialogFragment : Fragment
    {
        /// <summary>Wraps a Java dialog fragment.</summary>
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
