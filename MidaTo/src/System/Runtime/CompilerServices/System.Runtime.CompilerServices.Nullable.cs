/*
 * Declares NullableAttribute and NullableContextAttribute, the nullable reference type metadata
 * attributes: NullableAttribute keeps a byte array of flags, and NullableContextAttribute keeps a
 * single default flag for a whole class, struct, interface, method or delegate.
 */
namespace System.Runtime.CompilerServices
{
    [
        global::System.AttributeUsage(
            global::System.AttributeTargets.Class | 
            global::System.AttributeTargets.Event | 
            global::System.AttributeTargets.Field | 
            global::System.AttributeTargets.GenericParameter | 
            global::System.AttributeTargets.Parameter | 
            global::System.AttributeTargets.Property | 
            global::System.AttributeTargets.ReturnValue, 
            AllowMultiple = false, 
            Inherited = false)
    ]

    internal sealed class NullableAttribute : global::System.Attribute
    {
        /// <summary>
        /// One byte per type position; both constructors fill this array.
        /// </summary>
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte a)
        {
            // A single byte is wrapped in a one-element array, so both constructors leave the
            // flags in array form.
            this.NullableFlags = new byte[] { a };
        }

        public NullableAttribute(byte[] a)
        {
            // The passed array is stored as given, not copied, so later changes by the caller show
            // through.
            this.NullableFlags = a;
        }
    }

    [
        global::System.AttributeUsage(
            global::System.AttributeTargets.Class | 
            global::System.AttributeTargets.Delegate | 
            global::System.AttributeTargets.Interface | 
            global::System.AttributeTargets.Method | 
            global::System.AttributeTargets.Struct, 
            AllowMultiple = false, 
            Inherited = false)
    ]
    internal sealed class NullableContextAttribute : global::System.Attribute
    {
        /// <summary>
        /// Default nullability flag for members in the annotated scope that carry no
        /// NullableAttribute of their own.
        /// </summary>
        public readonly byte Flag;

        public NullableContextAttribute(byte a)
        {
            this.Flag = a;
        }
    }
}
