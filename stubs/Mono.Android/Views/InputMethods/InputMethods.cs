// Stand-in for the Android platform (Xamarin.Android binding): android.view.inputmethod (ImeAction,
// EditorInfo, IInputConnection, InputMethodManager and its flags). There is no soft keyboard on the
// device: showing and hiding it only records whether it is shown.
using System;
using Android.OS;
using Android.Runtime;

namespace Android.Views.InputMethods
{
    /// <summary>
    /// Editor actions of the input method's enter key.
    /// </summary>
    [Flags]
    public enum ImeAction
    {
        /// <summary>No action given.</summary>
        Unspecified = 0,
        /// <summary>No action.</summary>
        None = 1,
        /// <summary>Search.</summary>
        Search = 3,
        /// <summary>Send.</summary>
        Send = 4,
        /// <summary>Next field.</summary>
        Next = 5,
        /// <summary>Done.</summary>
        Done = 6,
    }

    /// <summary>
    /// Option flags of the input method.
    /// </summary>
    [Flags]
    public enum ImeFlags
    {
        /// <summary>No flag.</summary>
        None = 0,
        /// <summary>No enter action.</summary>
        NoEnterAction = 0x40000000,
    }

    /// <summary>
    /// Flags of ShowSoftInput.
    /// </summary>
    [Flags]
    public enum ShowFlags
    {
        /// <summary>No flag.</summary>
        None = 0,
        /// <summary>Shown without the user asking.</summary>
        Implicit = 1,
        /// <summary>Shown because the user asked.</summary>
        Forced = 2,
    }

    /// <summary>
    /// Flags of HideSoftInputFromWindow.
    /// </summary>
    [Flags]
    public enum HideSoftInputFlags
    {
        /// <summary>No flag.</summary>
        None = 0,
    }

    /// <summary>
    /// The attributes of a text editor given to the input method.
    /// </summary>
    public partial class EditorInfo : Java.Lang.Object
    {

        /// <summary>
        /// The content type of the text.
        /// </summary>
        public Android.Text.InputTypes InputType { get; set; }

        /// <summary>
        /// The editor's action and option flags.
        /// </summary>
        public ImeFlags ImeOptions { get; set; }

        /// <summary>
        /// The id of the action key.
        /// </summary>
        public int ActionId { get; set; }
    }

    /// <summary>
    /// The link between the input method and a text editor.
    /// </summary>
    public partial interface IInputConnection : IJavaObject
    {
    }

    /// <summary>
    /// Shows and hides the soft keyboard.
    /// </summary>
    public sealed partial class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Creates the input method manager of the device.
        /// </summary>
        internal InputMethodManager()
        {
        }

        /// <summary>
        /// Whether the soft keyboard is shown.
        /// </summary>
        public static bool IsSoftInputShown { get; private set; }

        /// <summary>
        /// Whether the input method is active.
        /// </summary>
        public bool IsActive => IsSoftInputShown;

        /// <summary>
        /// Shows the soft keyboard for a view.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            IsSoftInputShown = true;
            return true;
        }

        /// <summary>
        /// Hides the soft keyboard of a window.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            bool wasShown = IsSoftInputShown;
            IsSoftInputShown = false;
            return wasShown;
        }

        /// <summary>
        /// Hides the soft keyboard of an input method token.
        /// </summary>
        public void HideSoftInputFromInputMethod(IBinder token, HideSoftInputFlags flags)
        {
            IsSoftInputShown = false;
        }
    }
}
