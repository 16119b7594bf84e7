// Stand-in for the Android platform (Xamarin.Android binding): Android.Net.Uri.FromFile.
using System;

namespace Android.Net
{
    public abstract partial class Uri
    {
        /// <summary>A file: URI for <paramref name="file"/>.</summary>
        public static Uri FromFile(Java.IO.File file)
        {
            string path = file.AbsolutePath.Replace('\\', '/');
            if (!path.StartsWith("/", StringComparison.Ordinal))
            {
                path = "/" + path;
            }
            return Parse("file://" + Encode(path, "/"));
        }
    }
}
