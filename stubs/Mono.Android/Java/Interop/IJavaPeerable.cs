// Stand-in for the Android platform (Xamarin.Android binding): Java.Interop.IJavaPeerable,
// JniObjectReference, JniArgumentValue and JValue.
using System;

namespace Java.Interop
{
    /// <summary>
    /// A managed object with a Java peer.
    /// </summary>
    public partial interface IJavaPeerable : IDisposable
    {
        /// <summary>The reference to the Java peer.</summary>
        JniObjectReference PeerReference { get; }

        /// <summary>The table of the bound type's Java members.</summary>
        JniPeerMembers JniPeerMembers { get; }
    }

    /// <summary>
    /// A reference to a Java object: here the number that stands for it.
    /// </summary>
    public partial struct JniObjectReference
    {
        /// <summary>
        /// A reference to <paramref name="handle"/>.
        /// </summary>
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        /// <summary>The handle of the Java object.</summary>
        public IntPtr Handle { get; }

        /// <summary>True when the reference names an object.</summary>
        public bool IsValid
        {
            get { return Handle != IntPtr.Zero; }
        }
    }

    /// <summary>
    /// One argument of a Java call.
    /// </summary>
    public partial struct JniArgumentValue
    {
        readonly long integral;
        readonly double real;

        /// <summary>A boolean argument.</summary>
        public JniArgumentValue(bool value) { integral = value ? 1 : 0; real = 0; }

        /// <summary>A byte argument.</summary>
        public JniArgumentValue(sbyte value) { integral = value; real = 0; }

        /// <summary>A char argument.</summary>
        public JniArgumentValue(char value) { integral = value; real = 0; }

        /// <summary>A short argument.</summary>
        public JniArgumentValue(short value) { integral = value; real = 0; }

        /// <summary>An int argument.</summary>
        public JniArgumentValue(int value) { integral = value; real = 0; }

        /// <summary>A long argument.</summary>
        public JniArgumentValue(long value) { integral = value; real = 0; }

        /// <summary>A float argument.</summary>
        public JniArgumentValue(float value) { integral = 0; real = value; }

        /// <summary>A double argument.</summary>
        public JniArgumentValue(double value) { integral = 0; real = value; }

        /// <summary>An object argument given by its handle.</summary>
        public JniArgumentValue(IntPtr value) { integral = (long)value; real = 0; }

        /// <summary>An object argument.</summary>
        public JniArgumentValue(JniObjectReference value) { integral = (long)value.Handle; real = 0; }

        /// <summary>An object argument given by its managed peer.</summary>
        public JniArgumentValue(IJavaPeerable value) { integral = value == null ? 0 : (long)value.PeerReference.Handle; real = 0; }
    }

    /// <summary>
    /// One argument of a JNI call (the older form of <see cref="JniArgumentValue"/>).
    /// </summary>
    public partial struct JValue
    {
        readonly long integral;
        readonly double real;

        /// <summary>A boolean argument.</summary>
        public JValue(bool value) { integral = value ? 1 : 0; real = 0; }

        /// <summary>An int argument.</summary>
        public JValue(int value) { integral = value; real = 0; }

        /// <summary>A long argument.</summary>
        public JValue(long value) { integral = value; real = 0; }

        /// <summary>A float argument.</summary>
        public JValue(float value) { integral = 0; real = value; }

        /// <summary>A double argument.</summary>
        public JValue(double value) { integral = 0; real = value; }

        /// <summary>An object argument given by its handle.</summary>
        public JValue(IntPtr value) { integral = (long)value; real = 0; }

        /// <summary>An object argument given by its managed peer.</summary>
        public JValue(Android.Runtime.IJavaObject value) { integral = value == null ? 0 : (long)value.Handle; real = 0; }
    }
}
