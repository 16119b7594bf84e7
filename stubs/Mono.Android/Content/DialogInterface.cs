// Stand-in for the Android platform (Xamarin.Android binding): Android.Content.IDialogInterface, its listener
// interfaces and DialogClickEventArgs.
using System;

namespace Android.Content
{
    /// <summary>
    /// A dialog that can be cancelled or dismissed.
    /// </summary>
    public partial interface IDialogInterface : Android.Runtime.IJavaObject
    {
        /// <summary>Cancels the dialog.</summary>
        void Cancel();

        /// <summary>Dismisses the dialog.</summary>
        void Dismiss();
    }

    /// <summary>
    /// The buttons of a dialog.
    /// </summary>
    public enum DialogButtonType
    {
        /// <summary>The positive button.</summary>
        Positive = -1,
        /// <summary>The negative button.</summary>
        Negative = -2,
        /// <summary>The neutral button.</summary>
        Neutral = -3,
    }

    /// <summary>
    /// Told when a button or item of a dialog is clicked.
    /// </summary>
    public partial interface IDialogInterfaceOnClickListener : Android.Runtime.IJavaObject
    {
        /// <summary>Button or item <paramref name="which"/> was clicked.</summary>
        void OnClick(IDialogInterface dialog, int which);
    }

    /// <summary>
    /// Told when a dialog is cancelled.
    /// </summary>
    public partial interface IDialogInterfaceOnCancelListener : Android.Runtime.IJavaObject
    {
        /// <summary>The dialog was cancelled.</summary>
        void OnCancel(IDialogInterface dialog);
    }

    /// <summary>
    /// Told when a dialog is dismissed.
    /// </summary>
    public partial interface IDialogInterfaceOnDismissListener : Android.Runtime.IJavaObject
    {
        /// <summary>The dialog was dismissed.</summary>
        void OnDismiss(IDialogInterface dialog);
    }

    /// <summary>
    /// Told when a dialog is shown.
    /// </summary>
    public partial interface IDialogInterfaceOnShowListener : Android.Runtime.IJavaObject
    {
        /// <summary>The dialog was shown.</summary>
        void OnShow(IDialogInterface dialog);
    }

    /// <summary>
    /// Told when items of a multiple-choice dialog are checked.
    /// </summary>
    public partial interface IDialogInterfaceOnMultiChoiceClickListener : Android.Runtime.IJavaObject
    {
        /// <summary>Item <paramref name="which"/> was checked or unchecked.</summary>
        void OnClick(IDialogInterface dialog, int which, bool isChecked);
    }

    /// <summary>
    /// Arguments of a dialog's click events.
    /// </summary>
    public partial class DialogClickEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        /// <summary>The button or item clicked.</summary>
        public int Which { get; }
    }
}
