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
}
