// Stand-in for the Android platform (Xamarin.Android binding): Android.OS.Parcel, IParcelable,
// IParcelableCreator and ParcelableWriteFlags. A parcel is a list of values read back in the order written.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>
    /// Flags of IParcelable.WriteToParcel.
    /// </summary>
    [Flags]
    public enum ParcelableWriteFlags
    {
        /// <summary>No flags.</summary>
        None = 0,
        /// <summary>The object is a return value.</summary>
        ReturnValue = 1,
    }

    /// <summary>
    /// An object that can be written to a parcel.
    /// </summary>
    public partial interface IParcelable : Android.Runtime.IJavaObject
    {
        /// <summary>Special kinds of objects in the parcel.</summary>
        int DescribeContents();

        /// <summary>Writes the object to <paramref name="dest"/>.</summary>
        void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
    }

    /// <summary>
    /// Creates parcelables from parcels.
    /// </summary>
    public partial interface IParcelableCreator : Android.Runtime.IJavaObject
    {
        /// <summary>Reads an object from <paramref name="source"/>.</summary>
        Java.Lang.Object CreateFromParcel(Parcel source);

        /// <summary>A new array of <paramref name="size"/> objects.</summary>
        Java.Lang.Object[] NewArray(int size);
    }

    /// <summary>
    /// A container of values read back in the order written.
    /// </summary>
    public sealed partial class Parcel : Java.Lang.Object
    {
        private readonly List<object> values = new List<object>();
        private int position;

        private Parcel()
        {
        }

        /// <summary>A new empty parcel.</summary>
        public static Parcel Obtain()
        {
            return new Parcel();
        }

        /// <summary>Frees the parcel.</summary>
        public void Recycle()
        {
            values.Clear();
            position = 0;
        }

        private T Next<T>()
        {
            if (position >= values.Count)
            {
                return default(T);
            }
            object value = values[position++];
            return value is T typed ? typed : default(T);
        }

        /// <summary>Writes an int.</summary>
        public void WriteInt(int val) => values.Add(val);

        /// <summary>Reads an int.</summary>
        public int ReadInt() => Next<int>();

        /// <summary>Writes a string.</summary>
        public void WriteString(string val) => values.Add(val);

        /// <summary>Reads a string.</summary>
        public string ReadString() => Next<string>();

        /// <summary>Writes a byte.</summary>
        public void WriteByte(sbyte val) => values.Add(val);

        /// <summary>Reads a byte.</summary>
        public sbyte ReadByte() => Next<sbyte>();

        /// <summary>Writes a bundle.</summary>
        public void WriteBundle(Bundle val) => values.Add(val == null ? null : new Bundle(val));

        /// <summary>Reads a bundle.</summary>
        public Bundle ReadBundle() => Next<Bundle>();
    }
}
