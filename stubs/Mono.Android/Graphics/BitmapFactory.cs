// Stand-in for the Android platform (Xamarin.Android binding): Android.Graphics.BitmapFactory. Reads the
// size from PNG, JPEG, GIF and BMP headers and keeps the bytes; no pixels are decoded.
using System;
using System.IO;

namespace Android.Graphics
{
    /// <summary>
    /// Creates bitmaps from files, streams and byte arrays.
    /// </summary>
    public partial class BitmapFactory : Java.Lang.Object
    {
        /// <summary>
        /// Options of a decode.
        /// </summary>
        public partial class Options : Java.Lang.Object
        {
            /// <summary>Creates default options.</summary>
            public Options()
            {
            }

            /// <summary>Only read the size into OutWidth and OutHeight, and return null.</summary>
            public bool InJustDecodeBounds { get; set; }

            /// <summary>Divide the size by this power of two.</summary>
            public int InSampleSize { get; set; }

            /// <summary>The wanted pixel format.</summary>
            public Bitmap.Config InPreferredConfig { get; set; }

            /// <summary>Dither (ignored).</summary>
            public bool InDither { get; set; }

            /// <summary>Scale for density (ignored).</summary>
            public bool InScaled { get; set; }

            /// <summary>Return a mutable bitmap.</summary>
            public bool InMutable { get; set; }

            /// <summary>A bitmap to reuse (ignored).</summary>
            public Bitmap InBitmap { get; set; }

            /// <summary>The width of the image read.</summary>
            public int OutWidth { get; set; }

            /// <summary>The height of the image read.</summary>
            public int OutHeight { get; set; }

            /// <summary>The MIME type of the image read.</summary>
            public string OutMimeType { get; set; }
        }

        /// <summary>Decodes a file; null when it is missing or not an image.</summary>
        public static Bitmap DecodeFile(string pathName)
        {
            return DecodeFile(pathName, null);
        }

        /// <summary>Decodes a file; null when it is missing or not an image.</summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (string.IsNullOrEmpty(pathName) || !File.Exists(pathName))
            {
                return null;
            }
            return Decode(File.ReadAllBytes(pathName), opts);
        }

        /// <summary>Decodes a stream; null when it is not an image.</summary>
        public static Bitmap DecodeStream(Stream @is)
        {
            return DecodeStream(@is, null, null);
        }

        /// <summary>Decodes a stream; null when it is not an image.</summary>
        public static Bitmap DecodeStream(Stream @is, Rect outPadding, Options opts)
        {
            if (@is == null)
            {
                return null;
            }
            using (var ms = new MemoryStream())
            {
                @is.CopyTo(ms);
                return Decode(ms.ToArray(), opts);
            }
        }

        /// <summary>Decodes a part of a byte array.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            return DecodeByteArray(data, offset, length, null);
        }

        /// <summary>Decodes a part of a byte array.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            if (data == null)
            {
                return null;
            }
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            return Decode(bytes, opts);
        }

        private static Bitmap Decode(byte[] bytes, Options opts)
        {
            if (!ReadSize(bytes, out int width, out int height, out string mime))
            {
                return null;
            }
            int sample = opts != null && opts.InSampleSize > 1 ? opts.InSampleSize : 1;
            width = Math.Max(1, width / sample);
            height = Math.Max(1, height / sample);
            if (opts != null)
            {
                opts.OutWidth = width;
                opts.OutHeight = height;
                opts.OutMimeType = mime;
                if (opts.InJustDecodeBounds)
                {
                    return null;
                }
            }
            var bitmap = new Bitmap(width, height, opts?.InPreferredConfig, sample == 1 ? bytes : null);
            bitmap.IsMutable = opts != null && opts.InMutable;
            return bitmap;
        }

        /// <summary>Reads the size of a PNG, JPEG, GIF or BMP image.</summary>
        internal static bool ReadSize(byte[] b, out int width, out int height, out string mime)
        {
            width = height = 0;
            mime = null;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                mime = "image/png";
                return true;
            }
            if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                width = b[6] | (b[7] << 8);
                height = b[8] | (b[9] << 8);
                mime = "image/gif";
                return true;
            }
            if (b.Length >= 26 && b[0] == 'B' && b[1] == 'M')
            {
                width = BitConverter.ToInt32(b, 18);
                height = Math.Abs(BitConverter.ToInt32(b, 22));
                mime = "image/bmp";
                return true;
            }
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    byte marker = b[i + 1];
                    if (marker == 0xFF)
                    {
                        i++;
                        continue;
                    }
                    int len = (b[i + 2] << 8) | b[i + 3];
                    bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (sof)
                    {
                        height = (b[i + 5] << 8) | b[i + 6];
                        width = (b[i + 7] << 8) | b[i + 8];
                        mime = "image/jpeg";
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }
}
