using System;
using global::Android.App;
using global::Android.Content;

namespace MidaTo.Android.Pages.Dialogs
{
    /// <summary>
    /// The window that shows a <see cref="DialogBase"/>: a dialog that reports the back key to its
    /// owner instead of closing by itself.
    /// </summary>
    public class PopupDialog : Dialog
    {
        /// <summary>
        /// Raised when the user presses back while the dialog is shown.
        /// </summary>
        public event Action BackPressed;

        /// <summary>
        /// Creates the window on the given context.
        /// </summary>
        public PopupDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// Raises <see cref="BackPressed"/>; the owner decides whether the dialog closes.
        /// </summary>
        public override void OnBackPressed()
        {
            BackPressed?.Invoke();
        }
    }
}
