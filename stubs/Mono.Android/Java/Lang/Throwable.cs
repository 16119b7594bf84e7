// Stand-in for the Android platform (Xamarin.Android binding): java.lang.Throwable and the Java
// exceptions the code throws or catches (java.lang.Exception, RuntimeException, ...). As in
// Xamarin.Android, a Java throwable is a managed System.Exception.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>
    /// <c>java.lang.Throwable</c>.
    /// </summary>
    [Register("java/lang/Throwable", DoNotGenerateAcw = true)]
    public partial class Throwable : System.Exception, IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Throwable", typeof(Throwable));

        IntPtr handle;
        Throwable cause;

        /// <summary>
        /// A throwable without a message.
        /// </summary>
        public Throwable()
        {
            SetHandle(PeerTable.NewHandle(), JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// A throwable with <paramref name="message"/>.
        /// </summary>
        public Throwable(string message)
            : base(message)
        {
            SetHandle(PeerTable.NewHandle(), JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// A throwable with <paramref name="message"/>, caused by <paramref name="cause"/>.
        /// </summary>
        public Throwable(string message, Throwable cause)
            : base(message, cause)
        {
            this.cause = cause;
            SetHandle(PeerTable.NewHandle(), JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// A throwable caused by <paramref name="cause"/>.
        /// </summary>
        public Throwable(Throwable cause)
            : this(cause?.ToString(), cause)
        {
        }

        /// <summary>
        /// Wraps the Java throwable <paramref name="javaReference"/>.
        /// </summary>
        public Throwable(IntPtr javaReference, JniHandleOwnership transfer)
        {
            SetHandle(javaReference, transfer);
        }

        /// <summary>The handle of the Java object.</summary>
        public IntPtr Handle
        {
            get { return handle; }
        }

        /// <summary>The reference to the Java object.</summary>
        public JniObjectReference PeerReference
        {
            get { return new JniObjectReference(handle); }
        }

        /// <summary>The table of the bound type's Java members.</summary>
        public virtual JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>The Java class that decides between virtual and non-virtual calls.</summary>
        protected virtual IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>The managed type that decides between virtual and non-virtual calls.</summary>
        protected virtual Type ThresholdType
        {
            get { return typeof(Throwable); }
        }

        /// <summary>The throwable that caused this one, or null.</summary>
        public Throwable Cause
        {
            get { return cause; }
        }

        /// <summary>The message as Java gives it.</summary>
        public virtual string LocalizedMessage
        {
            get { return Message; }
        }

        /// <summary>
        /// Binds this wrapper to <paramref name="value"/>.
        /// </summary>
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
            {
                PeerTable.Remove(handle);
            }
            handle = value;
            PeerTable.Add(handle, this);
        }

        /// <summary>Writes the throwable and its stack to the error output.</summary>
        public void PrintStackTrace()
        {
            Console.Error.WriteLine(ToString());
        }

        /// <summary>
        /// A Java throwable for a managed exception: the exception itself when it is one.
        /// </summary>
        public static Throwable FromException(System.Exception e)
        {
            if (e == null)
            {
                return null;
            }
            return e as Throwable ?? new Throwable(e.Message);
        }

        /// <summary>
        /// Releases the Java object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the Java object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            PeerTable.Remove(handle);
            handle = IntPtr.Zero;
        }
    }

    /// <summary>
    /// <c>java.lang.Exception</c>.
    /// </summary>
    [Register("java/lang/Exception", DoNotGenerateAcw = true)]
    public partial class Exception : Throwable
    {
        /// <summary>An exception without a message.</summary>
        public Exception() { }

        /// <summary>An exception with <paramref name="message"/>.</summary>
        public Exception(string message) : base(message) { }

        /// <summary>An exception with <paramref name="message"/> and <paramref name="cause"/>.</summary>
        public Exception(string message, Throwable cause) : base(message, cause) { }

        /// <summary>An exception caused by <paramref name="cause"/>.</summary>
        public Exception(Throwable cause) : base(cause) { }

        /// <summary>Wraps a Java exception.</summary>
        protected Exception(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>
    /// <c>java.lang.RuntimeException</c>.
    /// </summary>
    [Register("java/lang/RuntimeException", DoNotGenerateAcw = true)]
    public partial class RuntimeException : Exception
    {
        /// <summary>An exception without a message.</summary>
        public RuntimeException() { }

        /// <summary>An exception with <paramref name="message"/>.</summary>
        public RuntimeException(string message) : base(message) { }

        /// <summary>An exception with <paramref name="message"/> and <paramref name="cause"/>.</summary>
        public RuntimeException(string message, Throwable cause) : base(message, cause) { }

        /// <summary>An exception caused by <paramref name="cause"/>.</summary>
        public RuntimeException(Throwable cause) : base(cause) { }

        /// <summary>Wraps a Java exception.</summary>
        protected RuntimeException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>
    /// <c>java.lang.IllegalStateException</c>.
    /// </summary>
    [Register("java/lang/IllegalStateException", DoNotGenerateAcw = true)]
    public partial class IllegalStateException : RuntimeException
    {
        /// <summary>An exception without a message.</summary>
        public IllegalStateException() { }

        /// <summary>An exception with <paramref name="message"/>.</summary>
        public IllegalStateException(string message) : base(message) { }
    }

    /// <summary>
    /// <c>java.lang.IllegalArgumentException</c>.
    /// </summary>
    [Register("java/lang/IllegalArgumentException", DoNotGenerateAcw = true)]
    public partial class IllegalArgumentException : RuntimeException
    {
        /// <summary>An exception without a message.</summary>
        public IllegalArgumentException() { }

        /// <summary>An exception with <paramref name="message"/>.</summary>
        public IllegalArgumentException(string message) : base(message) { }
    }

    /// <summary>
    /// <c>java.lang.NullPointerException</c>.
    /// </summary>
    [Register("java/lang/NullPointerException", DoNotGenerateAcw = true)]
    public partial class NullPointerException : RuntimeException
    {
        /// <summary>An exception without a message.</summary>
        public NullPointerException() { }

        /// <summary>An exception with <paramref name="message"/>.</summary>
        public NullPointerException(string message) : base(message) { }
    }

    /// <summary>
    /// <c>java.lang.UnsupportedOperationException</c>.
    /// </summary>
    [Register("java/lang/UnsupportedOperationException", DoNotGenerateAcw = true)]
    public partial class UnsupportedOperationException : RuntimeException
    {
        /// <summary>An exception without a message.</summary>
        public UnsupportedOperationException() { }

        /// <summary>An exception with <paramref name="message"/>.</summary>
        public UnsupportedOperationException(string message) : base(message) { }
    }

    /// <summary>
    /// <c>java.lang.SecurityException</c>.
    /// </summary>
    [Register("java/lang/SecurityException", DoNotGenerateAcw = true)]
    public partial class SecurityException : RuntimeException
    {
        /// <summary>An exception without a message.</summary>
        public SecurityException() { }

        /// <summary>An exception with <paramref name="message"/>.</summary>
        public SecurityException(string message) : base(message) { }
    }

    /// <summary>
    /// <c>java.lang.InterruptedException</c>.
    /// </summary>
    [Register("java/lang/InterruptedException", DoNotGenerateAcw = true)]
    public partial class InterruptedException : Exception
    {
        /// <summary>An exception without a message.</summary>
        public InterruptedException() { }

        /// <summary>An exception with <paramref name="message"/>.</summary>
        public InterruptedException(string message) : base(message) { }
    }
}
