// Stand-in for the Android platform (Xamarin.Android binding): java.lang.Object, the base of every
// bound Java type. There is no Java VM: each instance gets a number as its handle, recorded in the
// runtime's peer table, so that GetObject finds the managed object again.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>
    /// The root of the Java class hierarchy as Xamarin.Android binds it.
    /// </summary>
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public partial class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        IntPtr handle;

        /// <summary>
        /// Creates a new Java object.
        /// </summary>
        public Object()
        {
            SetHandle(PeerTable.NewHandle(), JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// Wraps the Java object <paramref name="handle"/>.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            SetHandle(handle, transfer);
        }

        /// <summary>
        /// The handle of the Java object; zero once disposed.
        /// </summary>
        public IntPtr Handle
        {
            get { return handle; }
        }

        /// <summary>
        /// The reference to the Java object.
        /// </summary>
        public JniObjectReference PeerReference
        {
            get { return new JniObjectReference(handle); }
        }

        /// <summary>
        /// The table of the bound type's Java members.
        /// </summary>
        public virtual JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// The Java class that decides between virtual and non-virtual calls.
        /// </summary>
        protected virtual IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// The managed type that decides between virtual and non-virtual calls.
        /// </summary>
        protected virtual Type ThresholdType
        {
            get { return typeof(Object); }
        }

        /// <summary>
        /// The Java class of this object.
        /// </summary>
        public Class Class
        {
            get { return Class.FromType(GetType()); }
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
        /// The managed object of <paramref name="handle"/> as <typeparamref name="T"/>, or null.
        /// </summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer)
            where T : class, IJavaObject
        {
            return PeerTable.Find(handle) as T;
        }

        /// <summary>
        /// The managed object of <paramref name="handle"/> as <typeparamref name="T"/>, or null.
        /// </summary>
        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer)
            where T : class, IJavaObject
        {
            return PeerTable.Find(handle) as T;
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
        /// Releases the Java object; subclasses release their own references first.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            PeerTable.Remove(handle);
            handle = IntPtr.Zero;
        }

        /// <summary>
        /// Java's <c>toString()</c>: the class name and the hash code.
        /// </summary>
        public override string ToString()
        {
            return GetType().FullName + "@" + GetHashCode().ToString("x");
        }

        /// <summary>
        /// Java's <c>equals(Object)</c>: the same object.
        /// </summary>
        public virtual bool Equals(Object obj)
        {
            return ReferenceEquals(this, obj);
        }

        /// <summary>
        /// Java's <c>equals(Object)</c> for any managed object.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Object other ? Equals(other) : false;
        }

        /// <summary>
        /// Java's <c>hashCode()</c>.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region Conversions

        /// <summary>Boxes a bool as <c>java.lang.Boolean</c>.</summary>
        public static implicit operator Object(bool value)
        {
            return new Boolean(value);
        }

        /// <summary>Boxes an sbyte as <c>java.lang.Byte</c>.</summary>
        public static implicit operator Object(sbyte value)
        {
            return new Byte(value);
        }

        /// <summary>Boxes a char as <c>java.lang.Character</c>.</summary>
        public static implicit operator Object(char value)
        {
            return new Character(value);
        }

        /// <summary>Boxes a short as <c>java.lang.Short</c>.</summary>
        public static implicit operator Object(short value)
        {
            return new Short(value);
        }

        /// <summary>Boxes an int as <c>java.lang.Integer</c>.</summary>
        public static implicit operator Object(int value)
        {
            return new Integer(value);
        }

        /// <summary>Boxes a long as <c>java.lang.Long</c>.</summary>
        public static implicit operator Object(long value)
        {
            return new Long(value);
        }

        /// <summary>Boxes a float as <c>java.lang.Float</c>.</summary>
        public static implicit operator Object(float value)
        {
            return new Float(value);
        }

        /// <summary>Boxes a double as <c>java.lang.Double</c>.</summary>
        public static implicit operator Object(double value)
        {
            return new Double(value);
        }

        /// <summary>Wraps a string as <c>java.lang.String</c>.</summary>
        public static implicit operator Object(string value)
        {
            return value == null ? null : new String(value);
        }

        /// <summary>Unboxes a <c>java.lang.Boolean</c>.</summary>
        public static explicit operator bool(Object value)
        {
            return ((Boolean)value).BooleanValue();
        }

        /// <summary>Unboxes a <c>java.lang.Byte</c>.</summary>
        public static explicit operator sbyte(Object value)
        {
            return ((Number)value).ByteValue();
        }

        /// <summary>Unboxes a <c>java.lang.Character</c>.</summary>
        public static explicit operator char(Object value)
        {
            return ((Character)value).CharValue();
        }

        /// <summary>Unboxes a <c>java.lang.Short</c>.</summary>
        public static explicit operator short(Object value)
        {
            return ((Number)value).ShortValue();
        }

        /// <summary>Unboxes a <c>java.lang.Integer</c>.</summary>
        public static explicit operator int(Object value)
        {
            return ((Number)value).IntValue();
        }

        /// <summary>Unboxes a <c>java.lang.Long</c>.</summary>
        public static explicit operator long(Object value)
        {
            return ((Number)value).LongValue();
        }

        /// <summary>Unboxes a <c>java.lang.Float</c>.</summary>
        public static explicit operator float(Object value)
        {
            return ((Number)value).FloatValue();
        }

        /// <summary>Unboxes a <c>java.lang.Double</c>.</summary>
        public static explicit operator double(Object value)
        {
            return ((Number)value).DoubleValue();
        }

        /// <summary>The text of a <c>java.lang.String</c> (or of any object's <c>toString()</c>).</summary>
        public static explicit operator string(Object value)
        {
            return value?.ToString();
        }

        #endregion
    }
}
