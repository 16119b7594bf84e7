// Stand-in for the Android platform (Xamarin.Android binding): java.util.ArrayList, java.lang.Iterable
// (IIterable) and java.util.Iterator (IIterator).
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>
    /// <c>java.lang.Iterable</c>.
    /// </summary>
    [Register("java/lang/Iterable", "", "Java.Lang.IIterableInvoker")]
    public partial interface IIterable : IJavaObject, IDisposable, IJavaPeerable
    {
        /// <summary>An iterator over the elements.</summary>
        Java.Util.IIterator Iterator();
    }
}

namespace Java.Util
{
    /// <summary>
    /// <c>java.util.Iterator</c>.
    /// </summary>
    [Register("java/util/Iterator", "", "Java.Util.IIteratorInvoker")]
    public partial interface IIterator : IJavaObject, IDisposable, IJavaPeerable
    {
        /// <summary>True while elements remain.</summary>
        bool HasNext();

        /// <summary>The next element.</summary>
        Java.Lang.Object Next();
    }

    /// <summary>
    /// <c>java.util.ArrayList</c>: a growable list of Java objects.
    /// </summary>
    [Register("java/util/ArrayList", DoNotGenerateAcw = true)]
    public partial class ArrayList : Java.Lang.Object, Java.Lang.IIterable
    {
        readonly List<Java.Lang.Object> items = new List<Java.Lang.Object>();

        /// <summary>An empty list.</summary>
        public ArrayList()
        {
        }

        /// <summary>Appends <paramref name="element"/>; always true.</summary>
        public bool Add(Java.Lang.Object element)
        {
            items.Add(element);
            return true;
        }

        /// <summary>The element at <paramref name="index"/>.</summary>
        public Java.Lang.Object Get(int index)
        {
            if (index < 0 || index >= items.Count)
            {
                throw new Java.Lang.IndexOutOfBoundsException();
            }
            return items[index];
        }

        /// <summary>The number of elements.</summary>
        public int Size()
        {
            return items.Count;
        }

        /// <summary>An iterator over the elements in order.</summary>
        public IIterator Iterator()
        {
            return new ListIterator(items);
        }

        sealed class ListIterator : Java.Lang.Object, IIterator
        {
            readonly List<Java.Lang.Object> items;
            int next;

            public ListIterator(List<Java.Lang.Object> items)
            {
                this.items = items;
            }

            public bool HasNext()
            {
                return next < items.Count;
            }

            public Java.Lang.Object Next()
            {
                if (next >= items.Count)
                {
                    throw new NoSuchElementException();
                }
                return items[next++];
            }
        }
    }

    /// <summary>
    /// <c>java.util.NoSuchElementException</c>.
    /// </summary>
    [Register("java/util/NoSuchElementException", DoNotGenerateAcw = true)]
    public partial class NoSuchElementException : Java.Lang.RuntimeException
    {
        /// <summary>An exception without a message.</summary>
        public NoSuchElementException() { }
    }
}
