// Stand-in for the Android platform (Xamarin.Android binding): android.view.KeyEvent and its key codes.
using System;
using Android.Runtime;

namespace Android.Views
{
    /// <summary>
    /// A key event.
    /// </summary>
    public partial class KeyEvent : InputEvent
    {

        /// <summary>
        /// Whether the key went down or up.
        /// </summary>
        public KeyEventActions Action { get; }

        /// <summary>
        /// The key.
        /// </summary>
        public Keycode KeyCode { get; }

        /// <summary>
        /// How often the key repeated.
        /// </summary>
        public int RepeatCount { get; }

        /// <summary>
        /// When the event happened, in milliseconds of uptime.
        /// </summary>
        public override long EventTime { get; }
    }

    /// <summary>
    /// Actions of a key event.
    /// </summary>
    public enum KeyEventActions
    {
        /// <summary>The key went down.</summary>
        Down = 0,
        /// <summary>The key went up.</summary>
        Up = 1,
        /// <summary>Several events.</summary>
        Multiple = 2,
    }

    /// <summary>
    /// Key codes.
    /// </summary>
    public enum Keycode
    {
        /// <summary>Unknown.</summary>
        Unknown = 0,
        /// <summary>Back.</summary>
        Back = 4,
        /// <summary>Period.</summary>
        Period = 56,
        /// <summary>Enter.</summary>
        Enter = 66,
        /// <summary>Menu.</summary>
        Menu = 82,
        /// <summary>Search.</summary>
        Search = 84,
        /// <summary>Escape.</summary>
        Escape = 111,
    }
}
