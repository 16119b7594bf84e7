// Stand-in for the Android platform (Xamarin.Android binding): android.content.res.AssetManager.
// Assets are read from the folder that the device host names in Resources.AssetsFolder.
using System;
using System.IO;
using System.Linq;

namespace Android.Content.Res
{
    /// <summary>
    /// Gives access to the application's raw asset files.
    /// </summary>
    public partial class AssetManager : Java.Lang.Object
    {
        /// <summary>
        /// Creates the asset manager of the app.
        /// </summary>
        internal AssetManager()
        {
        }

        string PathOf(string fileName)
        {
            string folder = Resources.AssetsFolder ?? string.Empty;
            return Path.Combine(folder, (fileName ?? string.Empty).Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Opens an asset file for reading.
        /// </summary>
        public Stream Open(string fileName)
        {
            string path = PathOf(fileName);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(fileName);
            }
            return File.OpenRead(path);
        }

        /// <summary>
        /// The names of the assets in a folder of the assets.
        /// </summary>
        public string[] List(string path)
        {
            string folder = PathOf(path);
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            return Directory.GetFileSystemEntries(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }
    }
}
