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
        /// Creates a key event.
        /// </summary>
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
            EventTime = global::System.Environment.TickCount64;
        }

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
        /// Whether the key event was cancelled.
        /// </summary>
        public bool IsCanceled { get; }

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
        /// <summary>Home.</summary>
        Home = 3,
        /// <summary>Back.</summary>
        Back = 4,
        /// <summary>0.</summary>
        Num0 = 7,
        /// <summary>1.</summary>
        Num1 = 8,
        /// <summary>2.</summary>
        Num2 = 9,
        /// <summary>3.</summary>
        Num3 = 10,
        /// <summary>4.</summary>
        Num4 = 11,
        /// <summary>5.</summary>
        Num5 = 12,
        /// <summary>6.</summary>
        Num6 = 13,
        /// <summary>7.</summary>
        Num7 = 14,
        /// <summary>8.</summary>
        Num8 = 15,
        /// <summary>9.</summary>
        Num9 = 16,
        /// <summary>D-pad up.</summary>
        DpadUp = 19,
        /// <summary>D-pad down.</summary>
        DpadDown = 20,
        /// <summary>D-pad left.</summary>
        DpadLeft = 21,
        /// <summary>D-pad right.</summary>
        DpadRight = 22,
        /// <summary>D-pad center.</summary>
        DpadCenter = 23,
        /// <summary>Comma.</summary>
        Comma = 55,
        /// <summary>Period.</summary>
        Period = 56,
        /// <summary>Tab.</summary>
        Tab = 61,
        /// <summary>Space.</summary>
        Space = 62,
        /// <summary>Enter.</summary>
        Enter = 66,
        /// <summary>Delete (backspace).</summary>
        Del = 67,
        /// <summary>Minus.</summary>
        Minus = 69,
        /// <summary>Menu.</summary>
        Menu = 82,
        /// <summary>Search.</summary>
        Search = 84,
        /// <summary>Escape.</summary>
        Escape = 111,
        /// <summary>Forward delete.</summary>
        ForwardDel = 112,
        /// <summary>Numpad enter.</summary>
        NumpadEnter = 160,
    }
}
