// Stand-in for AndroidX Core (Xamarin.AndroidX.Core binding): androidx.core.content.FileProvider, which
// shares the app's files with other apps through content URIs. On this device a file's URI is its path.
using Android.Content;
using Android.Runtime;

namespace AndroidX.Core.Content
{
    /// <summary>
    /// Gives content URIs for the app's files.
    /// </summary>
    [Register("androidx/core/content/FileProvider", DoNotGenerateAcw = true)]
    public partial class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// The URI of <paramref name="file"/> under the provider <paramref name="authority"/>.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            return Android.Net.Uri.FromFile(file);
        }
    }
}
