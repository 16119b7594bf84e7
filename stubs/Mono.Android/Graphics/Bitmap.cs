// Stand-in for the Android platform (Xamarin.Android binding): Android.Graphics.Bitmap. There are no
// pixels: a bitmap keeps its size, and the encoded bytes it was decoded from, which Compress writes back;
// a bitmap made in memory compresses to a blank PNG of its size.
using System;
using System.IO;
using System.IO.Compression;

namespace Android.Graphics
{
    /// <summary>
    /// An image of a given width and height.
    /// </summary>
    public sealed partial class Bitmap : Java.Lang.Object
    {
        /// <summary>
        /// The pixel formats.
        /// </summary>
        public sealed partial class Config : Java.Lang.Object
        {
            private readonly string name;

            private Config(string name)
            {
                this.name = name;
            }

            /// <summary>16 bits RGB.</summary>
            public static Config Rgb565 { get; } = new Config("RGB_565");
            /// <summary>16 bits ARGB.</summary>
            public static Config Argb4444 { get; } = new Config("ARGB_4444");
            /// <summary>32 bits ARGB.</summary>
            public static Config Argb8888 { get; } = new Config("ARGB_8888");

            /// <inheritdoc/>
            public override string ToString() => name;
        }

        /// <summary>
        /// The encodings Compress writes.
        /// </summary>
        public sealed partial class CompressFormat : Java.Lang.Object
        {
            private readonly string name;

            private CompressFormat(string name)
            {
                this.name = name;
            }

            /// <summary>JPEG.</summary>
            public static CompressFormat Jpeg { get; } = new CompressFormat("JPEG");
            /// <summary>PNG.</summary>
            public static CompressFormat Png { get; } = new CompressFormat("PNG");

            /// <inheritdoc/>
            public override string ToString() => name;
        }

        private byte[] encoded;

        internal Bitmap(int width, int height, Config config, byte[] encoded)
        {
            Width = Math.Max(1, width);
            Height = Math.Max(1, height);
            BitmapConfig = config ?? Config.Argb8888;
            this.encoded = encoded;
        }

        /// <summary>The width in pixels.</summary>
        public int Width { get; private set; }

        /// <summary>The height in pixels.</summary>
        public int Height { get; private set; }

        /// <summary>The pixel format.</summary>
        public Config BitmapConfig { get; }

        /// <summary>Whether the pixels may be changed.</summary>
        public bool IsMutable { get; internal set; } = true;

        /// <summary>Whether Recycle has been called.</summary>
        public bool IsRecycled { get; private set; }

        /// <summary>The number of bytes of the pixels.</summary>
        public int ByteCount => Width * Height * 4;

        /// <summary>The encoded bytes this bitmap was read from, or null.</summary>
        internal byte[] EncodedBytes => encoded;

        /// <summary>Frees the pixels.</summary>
        public void Recycle()
        {
            IsRecycled = true;
        }

        /// <summary>
        /// Writes the image to <paramref name="stream"/>: the bytes it was decoded from, or a blank PNG.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (IsRecycled || stream == null)
            {
                return false;
            }
            byte[] bytes = encoded ?? BlankPng(Width, Height);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
            return true;
        }

        /// <summary>A new empty bitmap.</summary>
        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(width, height, config, null);
        }

        /// <summary>A copy of <paramref name="src"/>.</summary>
        public static Bitmap CreateBitmap(Bitmap src)
        {
            return new Bitmap(src.Width, src.Height, src.BitmapConfig, src.encoded);
        }

        /// <summary>A part of <paramref name="source"/>.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
        {
            bool whole = x == 0 && y == 0 && width == source.Width && height == source.Height;
            return new Bitmap(width, height, source.BitmapConfig, whole ? source.encoded : null);
        }

        /// <summary>A part of <paramref name="source"/> transformed by <paramref name="m"/>.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var values = new float[9];
            (m ?? new Matrix()).GetValues(values);
            // The size after the transform: the bounds of the transformed rectangle.
            float w = Math.Abs(values[0] * width) + Math.Abs(values[1] * height);
            float h = Math.Abs(values[3] * width) + Math.Abs(values[4] * height);
            bool identity = values[0] == 1 && values[1] == 0 && values[3] == 0 && values[4] == 1;
            bool whole = x == 0 && y == 0 && width == source.Width && height == source.Height;
            return new Bitmap((int)Math.Round(w), (int)Math.Round(h), source.BitmapConfig, identity && whole ? source.encoded : null);
        }

        /// <summary><paramref name="src"/> scaled to a new size.</summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            bool same = dstWidth == src.Width && dstHeight == src.Height;
            return new Bitmap(dstWidth, dstHeight, src.BitmapConfig, same ? src.encoded : null);
        }

        /// <summary>A copy in another format.</summary>
        public Bitmap Copy(Config config, bool isMutable)
        {
            return new Bitmap(Width, Height, config, encoded) { IsMutable = isMutable };
        }

        private static byte[] BlankPng(int width, int height)
        {
            using (var ms = new MemoryStream())
            {
                ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                var ihdr = new byte[13];
                WriteInt(ihdr, 0, width);
                WriteInt(ihdr, 4, height);
                ihdr[8] = 8;
                ihdr[9] = 6;
                WriteChunk(ms, "IHDR", ihdr);
                byte[] raw = new byte[(width * 4 + 1) * height];
                byte[] compressed;
                using (var zs = new MemoryStream())
                {
                    using (var z = new ZLibStream(zs, CompressionLevel.Fastest, true))
                    {
                        z.Write(raw, 0, raw.Length);
                    }
                    compressed = zs.ToArray();
                }
                WriteChunk(ms, "IDAT", compressed);
                WriteChunk(ms, "IEND", new byte[0]);
                return ms.ToArray();
            }
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            WriteInt(len, 0, data.Length);
            s.Write(len, 0, 4);
            var typeAndData = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                typeAndData[i] = (byte)type[i];
            }
            Array.Copy(data, 0, typeAndData, 4, data.Length);
            s.Write(typeAndData, 0, typeAndData.Length);
            var crc = new byte[4];
            WriteInt(crc, 0, (int)Crc32(typeAndData));
            s.Write(crc, 0, 4);
        }

        private static uint Crc32(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
            }
            return c ^ 0xFFFFFFFF;
        }
    }
}
