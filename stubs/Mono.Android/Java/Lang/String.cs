// Stand-in for the Android platform (Xamarin.Android binding): java.lang.String and
// java.lang.CharSequence (ICharSequence), with the extension methods Xamarin.Android adds.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>
    /// <c>java.lang.CharSequence</c>.
    /// </summary>
    [Register("java/lang/CharSequence", "", "Java.Lang.ICharSequenceInvoker")]
    public partial interface ICharSequence : IJavaObject, IDisposable, IJavaPeerable, IEnumerable<char>
    {
        /// <summary>The character at <paramref name="index"/>.</summary>
        char CharAt(int index);

        /// <summary>The number of characters.</summary>
        int Length();

        /// <summary>The characters from <paramref name="start"/> up to <paramref name="end"/>.</summary>
        ICharSequence SubSequenceFormatted(int start, int end);

        /// <summary>The text.</summary>
        string ToString();
    }

    /// <summary>
    /// <c>java.lang.String</c>: a managed string seen as a Java object.
    /// </summary>
    [Register("java/lang/String", DoNotGenerateAcw = true)]
    public sealed partial class String : Object, ICharSequence, IComparable
    {
        readonly string value;

        /// <summary>
        /// An empty string.
        /// </summary>
        public String()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Wraps <paramref name="value"/>.
        /// </summary>
        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        /// <summary>
        /// A string of <paramref name="value"/>.
        /// </summary>
        public String(char[] value)
            : this(new string(value))
        {
        }

        /// <inheritdoc/>
        public char CharAt(int index)
        {
            return value[index];
        }

        /// <inheritdoc/>
        public int Length()
        {
            return value.Length;
        }

        /// <inheritdoc/>
        public ICharSequence SubSequenceFormatted(int start, int end)
        {
            return new String(value.Substring(start, end - start));
        }

        /// <summary>Compares the texts ordinally.</summary>
        public int CompareTo(object obj)
        {
            return string.CompareOrdinal(value, obj?.ToString());
        }

        /// <summary>Equal when the other is a String of the same text.</summary>
        public override bool Equals(Object obj)
        {
            return obj is String other && other.value == value;
        }

        /// <summary>The hash of the text.</summary>
        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>The text.</summary>
        public override string ToString()
        {
            return value;
        }

        /// <summary>The characters of the text.</summary>
        public IEnumerator<char> GetEnumerator()
        {
            return value.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Extension methods Xamarin.Android adds to <see cref="ICharSequence"/>.
    /// </summary>
    public static partial class ICharSequenceExtensions
    {
        /// <summary>
        /// The index of the first <paramref name="value"/> in the sequence, or -1, as
        /// <c>String.indexOf</c> gives it.
        /// </summary>
        public static int IndexOf(this ICharSequence self, string value)
        {
            return self.ToString().IndexOf(value, StringComparison.Ordinal);
        }
    }
}
