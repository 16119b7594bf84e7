// Stand-in for the Android platform (Xamarin.Android binding): Android.Runtime.AndroidEnvironment's
// UnhandledExceptionRaiser, which the device raises for an exception that escapes a message of the UI thread
// (ApplicationHost), and RaiseThrowableEventArgs.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Arguments of UnhandledExceptionRaiser.
    /// </summary>
    public partial class RaiseThrowableEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public RaiseThrowableEventArgs(Exception e)
        {
            Exception = e;
        }

        /// <summary>The exception.</summary>
        public Exception Exception { get; }

        /// <summary>Whether a handler dealt with the exception.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// The runtime's environment.
    /// </summary>
    public static partial class AndroidEnvironment
    {
        /// <summary>Raised for an exception that escapes the UI thread's code.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>Forgets the handlers (when the device stops).</summary>
        internal static void Reset()
        {
            UnhandledExceptionRaiser = null;
        }

        /// <summary>Raises UnhandledExceptionRaiser; true when a handler set Handled.</summary>
        internal static bool RaiseUnhandled(Exception e)
        {
            var handler = UnhandledExceptionRaiser;
            if (handler == null)
            {
                return false;
            }
            var args = new RaiseThrowableEventArgs(e);
            handler(null, args);
            return args.Handled;
        }
    }
}
