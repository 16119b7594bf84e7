// Stand-in for the Android platform (Xamarin.Android binding): Android.OS.Environment and StatFs. The storage
// folders lie under the device's data folder (Android.App.ApplicationHost.DataDirectory).
using System;
using System.IO;

namespace Android.OS
{
    /// <summary>
    /// The device's storage folders.
    /// </summary>
    public partial class Environment : Java.Lang.Object
    {
        /// <summary>The external storage is present and writable.</summary>
        public const string MediaMounted = "mounted";

        /// <summary>The standard folder for downloads.</summary>
        public static string DirectoryDownloads => "Download";

        /// <summary>The state of the storage that holds <paramref name="path"/>.</summary>
        public static string GetExternalStorageState(Java.IO.File path)
        {
            return MediaMounted;
        }

        /// <summary>Whether the storage of <paramref name="path"/> can be removed (never here).</summary>
        public static bool InvokeIsExternalStorageRemovable(Java.IO.File path)
        {
            return false;
        }

        /// <summary>The root of the external storage.</summary>
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Folder("external"));

        /// <summary>The user data folder.</summary>
        public static Java.IO.File DataDirectory => new Java.IO.File(Folder("data"));

        /// <summary>The system root folder.</summary>
        public static Java.IO.File RootDirectory => new Java.IO.File(Folder("system"));

        internal static string Folder(string relative)
        {
            string path = Path.Combine(Android.App.ApplicationHost.DataDirectory, relative);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
