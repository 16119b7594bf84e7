// Stand-in for AndroidX Fragment (Xamarin.AndroidX.Fragment binding): androidx.fragment.app.DialogFragment.
// Show adds the fragment to the manager without a container; its view from OnCreateView is shown in a
// dialog on top of the activity. Dismiss, or the dialog being closed by the user, closes the dialog and
// removes the fragment.
using System;
using Android.App;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// A fragment shown in a dialog window.
    /// </summary>
    [Register("androidx/fragment/app/DialogFragment", DoNotGenerateAcw = true)]
    public partial class DialogFragment : Fragment
    {
        private Dialog dialog;

        /// <summary>
        /// Creates the fragment.
        /// </summary>
        public DialogFragment()
        {
        }

        /// <summary>
        /// Creates the fragment for a Java reference.
        /// </summary>
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Adds the fragment to <paramref name="manager"/> and shows its dialog.
        /// </summary>
        public virtual void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().AddDialog(this, tag).Commit();
        }

        /// <summary>
        /// Closes the dialog and removes the fragment.
        /// </summary>
        public virtual void Dismiss()
        {
            if (Manager != null)
            {
                Manager.RemoveFragment(this, 0);
            }
        }

        /// <summary>
        /// Makes the dialog that holds the fragment's view.
        /// </summary>
        internal virtual Dialog CreateDialog()
        {
            return new Dialog(Host);
        }

        /// <summary>
        /// Puts the fragment's view into a new dialog and shows it.
        /// </summary>
        internal void ShowDialog()
        {
            dialog = CreateDialog();
            if (View != null)
            {
                dialog.SetContentView(View);
            }

            dialog.DismissEvent += OnDialogDismissed;
            dialog.Show();
        }

        /// <summary>
        /// Closes the dialog, if one is shown.
        /// </summary>
        internal void HideDialog()
        {
            if (dialog != null)
            {
                var shown = dialog;
                dialog = null;
                shown.DismissEvent -= OnDialogDismissed;
                shown.Dismiss();
            }
        }

        /// <summary>
        /// A dialog closed by the user (back, outside touch) removes the fragment, as Dismiss does.
        /// </summary>
        private void OnDialogDismissed(object sender, EventArgs e)
        {
            dialog = null;
            Dismiss();
        }
    }
}
