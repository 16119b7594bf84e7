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
        ImeNull = 0,
        /// <summary>No action given.</summary>
        Unspecified = 0,
        /// <summary>No action.</summary>
        None = 1,
        /// <summary>Go.</summary>
        Go = 2,
        /// <summary>Search.</summary>
        Search = 3,
        /// <summary>Send.</summary>
        Send = 4,
        /// <summary>Next field.</summary>
        Next = 5,
        /// <summary>Done.</summary>
        Done = 6,
        /// <summary>Previous field.</summary>
        Previous = 7,
        /// <summary>Mask of the action bits.</summary>
        ImeMaskAction = 0xff,
    }

    /// <summary>
    /// Option flags of the input method.
    /// </summary>
    [Flags]
    public enum ImeFlags
    {
        /// <summary>No flag.</summary>
        None = 0,
        /// <summary>No full-screen editor.</summary>
        NoFullscreen = 0x2000000,
        /// <summary>Navigate to the previous field.</summary>
        NavigatePrevious = 0x4000000,
        /// <summary>Navigate to the next field.</summary>
        NavigateNext = 0x8000000,
        /// <summary>No extracted text UI.</summary>
        NoExtractUi = 0x10000000,
        /// <summary>No accessory action.</summary>
        NoAccessoryAction = 0x20000000,
        /// <summary>No enter action.</summary>
        NoEnterAction = 0x40000000,
        /// <summary>ASCII only.</summary>
        ForceAscii = unchecked((int)0x80000000),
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
        /// <summary>Hide only if shown implicitly.</summary>
        ImplicitOnly = 1,
        /// <summary>Hide unless shown forced.</summary>
        NotAlways = 2,
    }

    /// <summary>
    /// The attributes of a text editor given to the input method.
    /// </summary>
    public partial class EditorInfo : Java.Lang.Object
    {
        /// <summary>
        /// Creates editor attributes.
        /// </summary>
        public EditorInfo()
        {
        }

        /// <summary>
        /// The content type of the text.
        /// </summary>
        public Android.Text.InputTypes InputType { get; set; }

        /// <summary>
        /// The editor's action and option flags.
        /// </summary>
        public ImeFlags ImeOptions { get; set; }

        /// <summary>
        /// The label of the action key.
        /// </summary>
        public string ActionLabel { get; set; }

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
        /// <summary>
        /// Commits text to the editor.
        /// </summary>
        bool CommitText(Java.Lang.ICharSequence text, int newCursorPosition);

        /// <summary>
        /// Sends a key event to the editor.
        /// </summary>
        bool SendKeyEvent(KeyEvent e);

        /// <summary>
        /// Deletes text around the cursor.
        /// </summary>
        bool DeleteSurroundingText(int beforeLength, int afterLength);

        /// <summary>
        /// Performs an editor action.
        /// </summary>
        bool PerformEditorAction(ImeAction editorAction);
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
        /// Whether the input method is active for a view.
        /// </summary>
        public bool IsActiveFor(View view)
        {
            return IsSoftInputShown && view != null && view.IsFocused;
        }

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

        /// <summary>
        /// Shows the soft keyboard if hidden, hides it if shown.
        /// </summary>
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
            IsSoftInputShown = !IsSoftInputShown;
        }

        /// <summary>
        /// Tells the input method that the view was restarted.
        /// </summary>
        public void RestartInput(View view)
        {
        }
    }
}
