// Stand-in for the Android platform (Xamarin.Android binding): Bitmap.CompressAsync.
using System.IO;
using System.Threading.Tasks;

namespace Android.Graphics
{
    public sealed partial class Bitmap
    {
        /// <summary>
        /// Writes the image to <paramref name="stream"/> in the background, as Compress does.
        /// </summary>
        public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream)
        {
            return Task.Run(() => Compress(format, quality, stream));
        }
    }
}
