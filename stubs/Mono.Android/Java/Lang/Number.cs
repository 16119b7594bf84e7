// Stand-in for the Android platform (Xamarin.Android binding): java.lang.Number and the boxing
// types java.lang.Integer, Long, Short, Byte, Float, Double, Boolean and Character.
using System;
using System.Globalization;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// A boxed Java number.
    /// </summary>
    [Register("java/lang/Number", DoNotGenerateAcw = true)]
    public abstract partial class Number : Object
    {
        /// <summary>
        /// Creates a number.
        /// </summary>
        protected Number()
        {
        }

        /// <summary>
        /// Wraps an existing Java number.
        /// </summary>
        protected Number(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The value as an int.</summary>
        public abstract int IntValue();

        /// <summary>The value as a long.</summary>
        public abstract long LongValue();

        /// <summary>The value as a float.</summary>
        public abstract float FloatValue();

        /// <summary>The value as a double.</summary>
        public abstract double DoubleValue();

        /// <summary>The value as a short.</summary>
        public virtual short ShortValue()
        {
            return (short)IntValue();
        }

        /// <summary>The value as a byte.</summary>
        public virtual sbyte ByteValue()
        {
            return (sbyte)IntValue();
        }
    }

    /// <summary>
    /// <c>java.lang.Integer</c>.
    /// </summary>
    [Register("java/lang/Integer", DoNotGenerateAcw = true)]
    public sealed partial class Integer : Number
    {
        readonly int value;

        /// <summary>
        /// Boxes <paramref name="value"/>.
        /// </summary>
        public Integer(int value)
        {
            this.value = value;
        }

        /// <summary>The unsigned hexadecimal form of <paramref name="i"/>, lower case.</summary>
        public static string ToHexString(int i)
        {
            return i.ToString("x", CultureInfo.InvariantCulture);
        }

        /// <inheritdoc/>
        public override int IntValue() { return value; }

        /// <inheritdoc/>
        public override long LongValue() { return value; }

        /// <inheritdoc/>
        public override float FloatValue() { return value; }

        /// <inheritdoc/>
        public override double DoubleValue() { return value; }

        /// <summary>Equal when the other is an Integer of the same value.</summary>
        public override bool Equals(Object obj)
        {
            return obj is Integer other && other.value == value;
        }

        /// <summary>The value.</summary>
        public override int GetHashCode()
        {
            return value;
        }

        /// <summary>The decimal form.</summary>
        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// <c>java.lang.Long</c>.
    /// </summary>
    [Register("java/lang/Long", DoNotGenerateAcw = true)]
    public sealed partial class Long : Number
    {
        readonly long value;

        /// <summary>
        /// Boxes <paramref name="value"/>.
        /// </summary>
        public Long(long value)
        {
            this.value = value;
        }

        /// <inheritdoc/>
        public override int IntValue() { return (int)value; }

        /// <inheritdoc/>
        public override long LongValue() { return value; }

        /// <inheritdoc/>
        public override float FloatValue() { return value; }

        /// <inheritdoc/>
        public override double DoubleValue() { return value; }

        /// <summary>Equal when the other is a Long of the same value.</summary>
        public override bool Equals(Object obj)
        {
            return obj is Long other && other.value == value;
        }

        /// <summary>Java's hash of a long.</summary>
        public override int GetHashCode()
        {
            return (int)(value ^ (long)((ulong)value >> 32));
        }

        /// <summary>The decimal form.</summary>
        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// <c>java.lang.Short</c>.
    /// </summary>
    [Register("java/lang/Short", DoNotGenerateAcw = true)]
    public sealed partial class Short : Number
    {
        readonly short value;

        /// <summary>
        /// Boxes <paramref name="value"/>.
        /// </summary>
        public Short(short value)
        {
            this.value = value;
        }

        /// <inheritdoc/>
        public override int IntValue() { return value; }

        /// <inheritdoc/>
        public override long LongValue() { return value; }

        /// <inheritdoc/>
        public override float FloatValue() { return value; }

        /// <inheritdoc/>
        public override double DoubleValue() { return value; }

        /// <summary>Equal when the other is a Short of the same value.</summary>
        public override bool Equals(Object obj)
        {
            return obj is Short other && other.value == value;
        }

        /// <summary>The value.</summary>
        public override int GetHashCode()
        {
            return value;
        }

        /// <summary>The decimal form.</summary>
        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// <c>java.lang.Byte</c>.
    /// </summary>
    [Register("java/lang/Byte", DoNotGenerateAcw = true)]
    public sealed partial class Byte : Number
    {
        readonly sbyte value;

        /// <summary>
        /// Boxes <paramref name="value"/>.
        /// </summary>
        public Byte(sbyte value)
        {
            this.value = value;
        }

        /// <inheritdoc/>
        public override int IntValue() { return value; }

        /// <inheritdoc/>
        public override long LongValue() { return value; }

        /// <inheritdoc/>
        public override float FloatValue() { return value; }

        /// <inheritdoc/>
        public override double DoubleValue() { return value; }

        /// <summary>Equal when the other is a Byte of the same value.</summary>
        public override bool Equals(Object obj)
        {
            return obj is Byte other && other.value == value;
        }

        /// <summary>The value.</summary>
        public override int GetHashCode()
        {
            return value;
        }

        /// <summary>The decimal form.</summary>
        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// <c>java.lang.Float</c>.
    /// </summary>
    [Register("java/lang/Float", DoNotGenerateAcw = true)]
    public sealed partial class Float : Number
    {
        readonly float value;

        /// <summary>
        /// Boxes <paramref name="value"/>.
        /// </summary>
        public Float(float value)
        {
            this.value = value;
        }

        /// <inheritdoc/>
        public override int IntValue() { return (int)value; }

        /// <inheritdoc/>
        public override long LongValue() { return (long)value; }

        /// <inheritdoc/>
        public override float FloatValue() { return value; }

        /// <inheritdoc/>
        public override double DoubleValue() { return value; }

        /// <summary>Equal when the other is a Float of the same value.</summary>
        public override bool Equals(Object obj)
        {
            return obj is Float other && other.value.Equals(value);
        }

        /// <summary>The hash of the value.</summary>
        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>The decimal form.</summary>
        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// <c>java.lang.Double</c>.
    /// </summary>
    [Register("java/lang/Double", DoNotGenerateAcw = true)]
    public sealed partial class Double : Number
    {
        readonly double value;

        /// <summary>
        /// Boxes <paramref name="value"/>.
        /// </summary>
        public Double(double value)
        {
            this.value = value;
        }

        /// <inheritdoc/>
        public override int IntValue() { return (int)value; }

        /// <inheritdoc/>
        public override long LongValue() { return (long)value; }

        /// <inheritdoc/>
        public override float FloatValue() { return (float)value; }

        /// <inheritdoc/>
        public override double DoubleValue() { return value; }

        /// <summary>Equal when the other is a Double of the same value.</summary>
        public override bool Equals(Object obj)
        {
            return obj is Double other && other.value.Equals(value);
        }

        /// <summary>The hash of the value.</summary>
        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>The decimal form.</summary>
        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// <c>java.lang.Boolean</c>.
    /// </summary>
    [Register("java/lang/Boolean", DoNotGenerateAcw = true)]
    public sealed partial class Boolean : Object
    {
        readonly bool value;

        /// <summary>
        /// Boxes <paramref name="value"/>.
        /// </summary>
        public Boolean(bool value)
        {
            this.value = value;
        }

        /// <summary>The value.</summary>
        public bool BooleanValue()
        {
            return value;
        }

        /// <summary>Equal when the other is a Boolean of the same value.</summary>
        public override bool Equals(Object obj)
        {
            return obj is Boolean other && other.value == value;
        }

        /// <summary>Java's hash of a boolean.</summary>
        public override int GetHashCode()
        {
            return value ? 1231 : 1237;
        }

        /// <summary>"true" or "false".</summary>
        public override string ToString()
        {
            return value ? "true" : "false";
        }
    }

    /// <summary>
    /// <c>java.lang.Character</c>.
    /// </summary>
    [Register("java/lang/Character", DoNotGenerateAcw = true)]
    public sealed partial class Character : Object
    {
        readonly char value;

        /// <summary>
        /// Boxes <paramref name="value"/>.
        /// </summary>
        public Character(char value)
        {
            this.value = value;
        }

        /// <summary>The value.</summary>
        public char CharValue()
        {
            return value;
        }

        /// <summary>Equal when the other is a Character of the same value.</summary>
        public override bool Equals(Object obj)
        {
            return obj is Character other && other.value == value;
        }

        /// <summary>The value.</summary>
        public override int GetHashCode()
        {
            return value;
        }

        /// <summary>The character as a string.</summary>
        public override string ToString()
        {
            return value.ToString();
        }
    }
}
