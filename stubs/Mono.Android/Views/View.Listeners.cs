// Stand-in for the Android platform (Xamarin.Android binding): the listener interfaces and event
// arguments nested in android.view.View (View.OnClickListener, View.OnTouchListener, ...).
using System;
using Android.Runtime;

namespace Android.Views
{
    public partial class View
    {
        /// <summary>
        /// Listener of clicks.
        /// </summary>
        public partial interface IOnClickListener : IJavaObject
        {
            /// <summary>
            /// Called when the view is clicked.
            /// </summary>
            void OnClick(View v);
        }

        /// <summary>
        /// Listener of touch events.
        /// </summary>
        public partial interface IOnTouchListener : IJavaObject
        {
            /// <summary>
            /// Called when a touch event reaches the view; true when handled.
            /// </summary>
            bool OnTouch(View v, MotionEvent e);
        }

        /// <summary>
        /// Listener of focus changes.
        /// </summary>
        public partial interface IOnFocusChangeListener : IJavaObject
        {
            /// <summary>
            /// Called when the view gains or loses the focus.
            /// </summary>
            void OnFocusChange(View v, bool hasFocus);
        }

        /// <summary>
        /// Listener of key events.
        /// </summary>
        public partial interface IOnKeyListener : IJavaObject
        {
            /// <summary>
            /// Called when a key event reaches the view; true when handled.
            /// </summary>
            bool OnKey(View v, Keycode keyCode, KeyEvent e);
        }

        /// <summary>
        /// Listener of attach and detach.
        /// </summary>
        public partial interface IOnAttachStateChangeListener : IJavaObject
        {
            /// <summary>
            /// Called when the view is attached to a window.
            /// </summary>
            void OnViewAttachedToWindow(View attachedView);

            /// <summary>
            /// Called when the view is detached from its window.
            /// </summary>
            void OnViewDetachedFromWindow(View detachedView);
        }

        /// <summary>
        /// Arguments of the Touch event.
        /// </summary>
        public partial class TouchEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            /// <summary>
            /// Whether a handler handled the touch.
            /// </summary>
            public bool Handled { get; set; }

            /// <summary>
            /// The touch event.
            /// </summary>
            public MotionEvent Event { get; }
        }

        /// <summary>
        /// Arguments of the FocusChange event.
        /// </summary>
        public partial class FocusChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public FocusChangeEventArgs(bool handled, bool hasFocus)
            {
                Handled = handled;
                HasFocus = hasFocus;
            }

            /// <summary>
            /// Whether a handler handled the change.
            /// </summary>
            public bool Handled { get; set; }

            /// <summary>
            /// Whether the view has the focus now.
            /// </summary>
            public bool HasFocus { get; }
        }

        /// <summary>
        /// Arguments of the KeyPress event.
        /// </summary>
        public partial class KeyEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
            {
                Handled = handled;
                KeyCode = keyCode;
                Event = e;
            }

            /// <summary>
            /// Whether a handler handled the key.
            /// </summary>
            public bool Handled { get; set; }

            /// <summary>
            /// The key.
            /// </summary>
            public Keycode KeyCode { get; }

            /// <summary>
            /// The key event.
            /// </summary>
            public KeyEvent Event { get; }
        }

        /// <summary>
        /// Arguments of the ScrollChange event.
        /// </summary>
        public partial class ScrollChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ScrollChangeEventArgs(int scrollX, int scrollY, int oldScrollX, int oldScrollY)
            {
                ScrollX = scrollX;
                ScrollY = scrollY;
                OldScrollX = oldScrollX;
                OldScrollY = oldScrollY;
            }

            /// <summary>The new horizontal offset.</summary>
            public int ScrollX { get; }

            /// <summary>The new vertical offset.</summary>
            public int ScrollY { get; }

            /// <summary>The old horizontal offset.</summary>
            public int OldScrollX { get; }

            /// <summary>The old vertical offset.</summary>
            public int OldScrollY { get; }
        }

        /// <summary>
        /// Arguments of the ViewAttachedToWindow event.
        /// </summary>
        public partial class ViewAttachedToWindowEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ViewAttachedToWindowEventArgs(View attachedView)
            {
                AttachedView = attachedView;
            }

            /// <summary>The view that was attached.</summary>
            public View AttachedView { get; }
        }

        /// <summary>
        /// Arguments of the ViewDetachedFromWindow event.
        /// </summary>
        public partial class ViewDetachedFromWindowEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ViewDetachedFromWindowEventArgs(View detachedView)
            {
                DetachedView = detachedView;
            }

            /// <summary>The view that was detached.</summary>
            public View DetachedView { get; }
        }
    }
}
