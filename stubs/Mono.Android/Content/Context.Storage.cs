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

        /// <summary>The app's cache folder on the external storage.</summary>
        public virtual Java.IO.File ExternalCacheDir => new Java.IO.File(ApplicationHost.Folder(Path.Combine("external", "Android", "data", PackageName, "cache")));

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

        /// <summary>A private folder of the app (the folder is created).</summary>
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode)
        {
            return new Java.IO.File(ApplicationHost.Folder("app_" + name));
        }

        /// <summary>The path of a database of the app.</summary>
        public virtual Java.IO.File GetDatabasePath(string name)
        {
            return new Java.IO.File(Path.Combine(ApplicationHost.Folder("databases"), name));
        }

        /// <summary>Opens a private file for writing.</summary>
        public virtual Stream OpenFileOutput(string name, FileCreationMode mode)
        {
            string path = Path.Combine(ApplicationHost.Folder("files"), name);
            return new FileStream(path, (mode & FileCreationMode.Append) != 0 ? FileMode.Append : FileMode.Create, FileAccess.Write);
        }

        /// <summary>Opens a private file for reading.</summary>
        public virtual Stream OpenFileInput(string name)
        {
            return new FileStream(Path.Combine(ApplicationHost.Folder("files"), name), FileMode.Open, FileAccess.Read);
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
