// Stand-in for the Android platform (Xamarin.Android binding): Android.Content.IDialogInterfaceOnKeyListener.
using System;

namespace Android.Content
{
    /// <summary>
    /// Told of the keys pressed in a dialog.
    /// </summary>
    public partial interface IDialogInterfaceOnKeyListener : Android.Runtime.IJavaObject
    {
        /// <summary>A key was pressed; true when handled.</summary>
        bool OnKey(IDialogInterface dialog, Android.Views.Keycode keyCode, Android.Views.KeyEvent e);
    }
}
