// Stand-in for the Android platform (Xamarin.Android binding): Android.Content.ContentResolver, ContentUris,
// ClipboardManager and ClipData. file: URIs open the file; the device has no content providers, so queries
// give empty cursors, but for a file: URI's display name (the file's name).
using System;
using System.IO;

namespace Android.Content
{
    /// <summary>
    /// Gives access to content by URI.
    /// </summary>
    public partial class ContentResolver : Java.Lang.Object
    {
        /// <summary>The scheme of file URIs.</summary>
        public const string SchemeFile = "file";

        internal static ContentResolver Instance { get; } = new ContentResolver();

        /// <summary>Creates a resolver.</summary>
        protected ContentResolver()
        {
        }

        /// <summary>
        /// Opens the content of a URI for reading: the file of a file: URI or of an absolute path;
        /// any other URI is not found.
        /// </summary>
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            return new FileStream(FilePath(uri), FileMode.Open, FileAccess.Read);
        }

        private static string FilePath(Android.Net.Uri uri)
        {
            if (uri != null && (uri.Scheme == SchemeFile || (uri.Scheme == null && uri.Path != null && Path.IsPathRooted(uri.Path))))
            {
                return uri.Path;
            }
            throw new Java.IO.FileNotFoundException("No content provider: " + uri);
        }

        /// <summary>The MIME type of the content of a URI, or null.</summary>
        public string GetType(Android.Net.Uri url)
        {
            return null;
        }

        /// <summary>Queries a content provider; the device has none, so the cursor is empty.</summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var row = uri?.Scheme == SchemeFile && projection?.Length == 1 && projection[0] == "_display_name" ? Path.GetFileName(uri.Path) : null;
            return new EmptyCursor(projection ?? new string[0]) { Row = row };
        }

        /// <summary>
        /// A cursor without rows.
        /// </summary>
        private sealed class EmptyCursor : Java.Lang.Object, Android.Database.ICursor
        {
            private readonly string[] columns;

            public EmptyCursor(string[] columns)
            {
                this.columns = columns;
            }

            /// <summary>The value of the one row of a one-column cursor, or null for no rows.</summary>
            public string Row { get; set; }

            /// <inheritdoc/>
            public int Count => 0;

            /// <inheritdoc/>
            public void Close()
            {
            }

            /// <inheritdoc/>
            public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);

            /// <inheritdoc/>
            public int GetColumnIndexOrThrow(string columnName)
            {
                int index = GetColumnIndex(columnName);
                if (index < 0)
                {
                    throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist");
                }
                return index;
            }

            /// <inheritdoc/>
            public int GetInt(int columnIndex) => throw new Java.Lang.IllegalStateException("The cursor has no rows.");

            /// <inheritdoc/>
            public string GetString(int columnIndex) => Row ?? throw new Java.Lang.IllegalStateException("The cursor has no rows.");

            /// <inheritdoc/>
            public bool MoveToFirst() => Row != null;

            /// <inheritdoc/>
            public bool MoveToPosition(int position) => false;
        }
    }

    /// <summary>
    /// Helpers for content URIs that end in an id.
    /// </summary>
    public partial class ContentUris : Java.Lang.Object
    {
        /// <summary><paramref name="contentUri"/> with <paramref name="id"/> appended.</summary>
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id)
        {
            return Android.Net.Uri.WithAppendedPath(contentUri, id.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

    }

    /// <summary>
    /// Data on the clipboard.
    /// </summary>
    public partial class ClipData : Java.Lang.Object
    {
        private ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        /// <summary>The label.</summary>
        internal string Label { get; }

        /// <summary>The text.</summary>
        internal string Text { get; }

        /// <summary>A clip of plain text.</summary>
        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(label, text);
        }

        /// <summary>The number of items (one).</summary>
        public int ItemCount => 1;

        /// <inheritdoc/>
        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// The device's clipboard.
    /// </summary>
    public partial class ClipboardManager : Java.Lang.Object
    {
        internal ClipboardManager()
        {
        }

        /// <summary>The clip on the clipboard.</summary>
        public ClipData PrimaryClip { get; set; }

        /// <summary>The text on the clipboard.</summary>
        public string Text
        {
            get => PrimaryClip?.Text;
            set => PrimaryClip = ClipData.NewPlainText(null, value);
        }
    }
}
