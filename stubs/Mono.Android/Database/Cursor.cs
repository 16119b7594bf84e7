// Stand-in for the Android platform (Xamarin.Android binding): android.database.Cursor (ICursor)
// and android.database.DataSetObserver.
using System;
using Android.Runtime;
using Java.Interop;

namespace Android.Database
{
    /// <summary>
    /// The rows of a query, read one at a time.
    /// </summary>
    [Register("android/database/Cursor", "", "Android.Database.ICursorInvoker")]
    public partial interface ICursor : IJavaObject, IDisposable, IJavaPeerable
    {
        /// <summary>The number of rows.</summary>
        int Count { get; }

        /// <summary>Closes the cursor.</summary>
        void Close();

        /// <summary>The index of the column <paramref name="columnName"/>, or -1.</summary>
        int GetColumnIndex(string columnName);

        /// <summary>The index of the column <paramref name="columnName"/>; fails when there is none.</summary>
        int GetColumnIndexOrThrow(string columnName);

        /// <summary>The int in column <paramref name="columnIndex"/> of the current row.</summary>
        int GetInt(int columnIndex);

        /// <summary>The text in column <paramref name="columnIndex"/> of the current row.</summary>
        string GetString(int columnIndex);

        /// <summary>Moves to the first row; false when there are none.</summary>
        bool MoveToFirst();

        /// <summary>Moves to row <paramref name="position"/>; false when it is out of range.</summary>
        bool MoveToPosition(int position);
    }

    /// <summary>
    /// Told when the data of an adapter changes.
    /// </summary>
    [Register("android/database/DataSetObserver", DoNotGenerateAcw = true)]
    public abstract partial class DataSetObserver : Java.Lang.Object
    {
        /// <summary>An observer.</summary>
        protected DataSetObserver()
        {
        }

        /// <summary>Wraps a Java observer.</summary>
        protected DataSetObserver(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The data changed.</summary>
        public virtual void OnChanged()
        {
        }

        /// <summary>The data is no longer valid.</summary>
        public virtual void OnInvalidated()
        {
        }
    }
}
