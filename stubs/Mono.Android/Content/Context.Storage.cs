// Stand-in for the Android platform (Xamarin.Android binding): the storage members of Android.Content.Context.
// Every folder lies under the device's data folder (Android.App.ApplicationHost.DataDirectory), so that state
// survives a restart of the device.
using System;
using System.IO;
using Android.App;

namespace Android.Content
{
    public abstract partial class Context
    {
        /// <summary>The app's private files folder.</summary>
        public virtual Java.IO.File FilesDir => new Java.IO.File(ApplicationHost.Folder("files"));

        /// <summary>The app's private cache folder.</summary>
        public virtual Java.IO.File CacheDir => new Java.IO.File(ApplicationHost.Folder("cache"));

        /// <summary>The app's private data folder.</summary>
        public virtual Java.IO.File DataDir => new Java.IO.File(ApplicationHost.Folder(string.Empty));

        /// <summary>The app's files folder of a kind on the external storage (the folder is created).</summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            string relative = Path.Combine("external", "Android", "data", PackageName, "files");
            if (!string.IsNullOrEmpty(type))
            {
                relative = Path.Combine(relative, type);
            }
            return new Java.IO.File(ApplicationHost.Folder(relative));
        }

        /// <summary>The app's files folders of a kind on every external storage (the device has one).</summary>
        public virtual Java.IO.File[] GetExternalFilesDirs(string type)
        {
            return new[] { GetExternalFilesDir(type) };
        }

        /// <summary>The path of a database of the app.</summary>
        public virtual Java.IO.File GetDatabasePath(string name)
        {
            return new Java.IO.File(Path.Combine(ApplicationHost.Folder("databases"), name));
        }

        /// <summary>Deletes a private file.</summary>
        public virtual bool DeleteFile(string name)
        {
            string path = Path.Combine(ApplicationHost.Folder("files"), name);
            if (!File.Exists(path))
            {
                return false;
            }
            File.Delete(path);
            return true;
        }
    }
}
