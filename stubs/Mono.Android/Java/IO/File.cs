// Stand-in for the Android platform (Xamarin.Android binding): java.io.File, over the real file system.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Runtime;

namespace Java.IO
{
    /// <summary>
    /// A path to a file or folder on the device's file system.
    /// </summary>
    [Register("java/io/File", DoNotGenerateAcw = true)]
    public partial class File : Java.Lang.Object
    {
        static readonly Random random = new Random();

        readonly string path;

        /// <summary>
        /// The file at <paramref name="pathname"/>.
        /// </summary>
        public File(string pathname)
        {
            if (pathname == null)
            {
                throw new Java.Lang.NullPointerException();
            }
            path = pathname.Length > 1 ? pathname.TrimEnd('/') : pathname;
        }

        /// <summary>
        /// The file <paramref name="child"/> in the folder <paramref name="parent"/>.
        /// </summary>
        public File(string parent, string child)
            : this(parent == null ? child : System.IO.Path.Combine(parent, child))
        {
        }

        /// <summary>
        /// The file <paramref name="child"/> in the folder <paramref name="parent"/>.
        /// </summary>
        public File(File parent, string child)
            : this(parent?.path, child)
        {
        }

        /// <summary>The path as given.</summary>
        public string Path
        {
            get { return path; }
        }

        /// <summary>The absolute path.</summary>
        public string AbsolutePath
        {
            get { return System.IO.Path.GetFullPath(path); }
        }

        /// <summary>The last part of the path.</summary>
        public string Name
        {
            get { return System.IO.Path.GetFileName(path); }
        }

        /// <summary>True when the path names an existing folder.</summary>
        public bool IsDirectory
        {
            get { return Directory.Exists(path); }
        }

        /// <summary>True when a file or folder exists at the path.</summary>
        public bool Exists()
        {
            return System.IO.File.Exists(path) || Directory.Exists(path);
        }

        /// <summary>Creates the file if it does not exist; true when it was created.</summary>
        public bool CreateNewFile()
        {
            if (Exists())
            {
                return false;
            }
            using (new FileStream(path, FileMode.CreateNew))
            {
            }
            return true;
        }

        /// <summary>Deletes the file or the empty folder; true when it was deleted.</summary>
        public bool Delete()
        {
            try
            {
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                    return true;
                }
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, false);
                    return true;
                }
            }
            catch (System.IO.IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return false;
        }

        /// <summary>Deletes the file when the process ends.</summary>
        public void DeleteOnExit()
        {
            string target = path;
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => new File(target).Delete();
        }

        /// <summary>Creates the folder and its missing parents; true when the folder was created.</summary>
        public bool Mkdirs()
        {
            if (Exists())
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (System.IO.IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>The time of the last change in milliseconds since 1970, or 0 when the file does not exist.</summary>
        public long LastModified()
        {
            if (!Exists())
            {
                return 0;
            }
            var time = System.IO.File.GetLastWriteTimeUtc(path);
            return new DateTimeOffset(time).ToUnixTimeMilliseconds();
        }

        /// <summary>The size in bytes, or 0 when it is not a file.</summary>
        public long Length()
        {
            return System.IO.File.Exists(path) ? new FileInfo(path).Length : 0;
        }

        /// <summary>The files and folders in this folder, or null when it is not a folder.</summary>
        public File[] ListFiles()
        {
            if (!Directory.Exists(path))
            {
                return null;
            }
            var entries = Directory.GetFileSystemEntries(path);
            var files = new File[entries.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                files[i] = new File(entries[i]);
            }
            return files;
        }

        /// <summary>The files and folders in this folder, or null when it is not a folder.</summary>
        public Task<File[]> ListFilesAsync()
        {
            return Task.Run(() => ListFiles());
        }

        /// <summary>
        /// Creates an empty file named <paramref name="prefix"/>, a random number and
        /// <paramref name="suffix"/> in <paramref name="directory"/> (the temporary folder when null).
        /// </summary>
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            if (prefix == null || prefix.Length < 3)
            {
                throw new Java.Lang.IllegalArgumentException("Prefix string too short");
            }
            string folder = directory?.path ?? System.IO.Path.GetTempPath();
            while (true)
            {
                long n;
                lock (random)
                {
                    n = random.NextInt64(long.MaxValue);
                }
                var file = new File(folder, prefix + n + (suffix ?? ".tmp"));
                if (file.CreateNewFile())
                {
                    return file;
                }
            }
        }

        /// <summary>Equal when both name the same path.</summary>
        public override bool Equals(Java.Lang.Object obj)
        {
            return obj is File other && other.path == path;
        }

        /// <summary>The hash of the path.</summary>
        public override int GetHashCode()
        {
            return path.GetHashCode();
        }

        /// <summary>The path.</summary>
        public override string ToString()
        {
            return path;
        }
    }
}
