// Stand-in for the Android platform (Xamarin.Android binding): Android.Media.ExifInterface and Orientation. The
// stand-in does not parse image files: the tags of an image are kept by the device in its data folder (one file
// per image path), so what SaveAttributes writes is read back by the next ExifInterface of that image.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Android.Media
{
    /// <summary>
    /// The EXIF orientation values.
    /// </summary>
    public enum Orientation
    {
        /// <summary>Unknown.</summary>
        Undefined = 0,
        /// <summary>Upright.</summary>
        Normal = 1,
        /// <summary>Mirrored horizontally.</summary>
        FlipHorizontal = 2,
        /// <summary>Turned 180 degrees.</summary>
        Rotate180 = 3,
        /// <summary>Mirrored vertically.</summary>
        FlipVertical = 4,
        /// <summary>Transposed.</summary>
        Transpose = 5,
        /// <summary>Turned 90 degrees clockwise.</summary>
        Rotate90 = 6,
        /// <summary>Transversed.</summary>
        Transverse = 7,
        /// <summary>Turned 270 degrees clockwise.</summary>
        Rotate270 = 8,
    }

    /// <summary>
    /// Reads and writes the EXIF tags of an image.
    /// </summary>
    public partial class ExifInterface : Java.Lang.Object
    {
        /// <summary>The orientation tag.</summary>
        public const string TagOrientation = "Orientation";
        /// <summary>The date and time tag.</summary>
        public const string TagDatetime = "DateTime";
        /// <summary>The latitude tag.</summary>
        public const string TagGpsLatitude = "GPSLatitude";
        /// <summary>The latitude reference tag (N or S).</summary>
        public const string TagGpsLatitudeRef = "GPSLatitudeRef";
        /// <summary>The longitude tag.</summary>
        public const string TagGpsLongitude = "GPSLongitude";
        /// <summary>The longitude reference tag (E or W).</summary>
        public const string TagGpsLongitudeRef = "GPSLongitudeRef";
        /// <summary>The altitude tag.</summary>
        public const string TagGpsAltitude = "GPSAltitude";
        /// <summary>The dilution of precision tag.</summary>
        public const string TagGpsDop = "GPSDOP";
        /// <summary>The user comment tag.</summary>
        public const string TagUserComment = "UserComment";
        /// <summary>The image width tag.</summary>
        public const string TagImageWidth = "ImageWidth";
        /// <summary>The image length tag.</summary>
        public const string TagImageLength = "ImageLength";

        private readonly string store;
        private readonly Dictionary<string, string> tags = new Dictionary<string, string>();

        /// <summary>Reads the tags of the image at <paramref name="filename"/>.</summary>
        public ExifInterface(string filename)
        {
            if (filename == null)
            {
                throw new ArgumentNullException(nameof(filename));
            }
            if (!File.Exists(filename))
            {
                throw new Java.IO.FileNotFoundException(filename);
            }
            store = StorePath(Path.GetFullPath(filename));
            if (File.Exists(store))
            {
                foreach (string line in File.ReadAllLines(store))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        tags[line.Substring(0, eq)] = Unescape(line.Substring(eq + 1));
                    }
                }
            }
            if (!tags.ContainsKey(TagImageWidth) && Android.Graphics.BitmapFactory.ReadSize(ReadHead(filename), out int width, out int height, out _))
            {
                tags[TagImageWidth] = width.ToString(CultureInfo.InvariantCulture);
                tags[TagImageLength] = height.ToString(CultureInfo.InvariantCulture);
            }
        }

        private static byte[] ReadHead(string filename)
        {
            using (var stream = File.OpenRead(filename))
            {
                var buffer = new byte[(int)Math.Min(stream.Length, 256 * 1024)];
                int read = 0;
                while (read < buffer.Length)
                {
                    int n = stream.Read(buffer, read, buffer.Length - read);
                    if (n <= 0)
                    {
                        break;
                    }
                    read += n;
                }
                return buffer;
            }
        }

        private static string StorePath(string fullPath)
        {
            using (var sha = SHA256.Create())
            {
                string name = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(fullPath))).Replace("-", string.Empty);
                return Path.Combine(Android.App.ApplicationHost.Folder("exif"), name + ".txt");
            }
        }

        private static string Escape(string value) => value.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r");

        private static string Unescape(string value)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    char c = value[++i];
                    sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(value[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>A tag's value, or null.</summary>
        public string GetAttribute(string tag)
        {
            return tag != null && tags.TryGetValue(tag, out string value) ? value : null;
        }

        /// <summary>A tag's int value, or <paramref name="defaultValue"/>.</summary>
        public int GetAttributeInt(string tag, int defaultValue)
        {
            string value = GetAttribute(tag);
            return value != null && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : defaultValue;
        }

        /// <summary>A tag's number value (plain or rational "a/b"), or <paramref name="defaultValue"/>.</summary>
        public double GetAttributeDouble(string tag, double defaultValue)
        {
            string value = GetAttribute(tag);
            if (value == null)
            {
                return defaultValue;
            }
            double? parsed = ParseRational(value.Split(',')[0]);
            return parsed ?? defaultValue;
        }

        /// <summary>Sets a tag (null removes it); written by SaveAttributes.</summary>
        public void SetAttribute(string tag, string value)
        {
            if (value == null)
            {
                tags.Remove(tag);
            }
            else
            {
                tags[tag] = value;
            }
        }

        /// <summary>Writes the tags.</summary>
        public void SaveAttributes()
        {
            File.WriteAllLines(store, tags.OrderBy(t => t.Key, StringComparer.Ordinal).Select(t => t.Key + "=" + Escape(t.Value)));
        }

        /// <summary>Puts the latitude and longitude in <paramref name="output"/>; false when the GPS tags are missing.</summary>
        public bool GetLatLong(float[] output)
        {
            double? latitude = ParseDms(GetAttribute(TagGpsLatitude));
            double? longitude = ParseDms(GetAttribute(TagGpsLongitude));
            if (latitude == null || longitude == null || output == null || output.Length < 2)
            {
                return false;
            }
            if (GetAttribute(TagGpsLatitudeRef) == "S")
            {
                latitude = -latitude;
            }
            if (GetAttribute(TagGpsLongitudeRef) == "W")
            {
                longitude = -longitude;
            }
            output[0] = (float)latitude.Value;
            output[1] = (float)longitude.Value;
            return true;
        }

        private static double? ParseRational(string text)
        {
            text = text.Trim();
            int slash = text.IndexOf('/');
            if (slash < 0)
            {
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double plain) ? plain : (double?)null;
            }
            if (double.TryParse(text.Substring(0, slash), NumberStyles.Float, CultureInfo.InvariantCulture, out double num)
                && double.TryParse(text.Substring(slash + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out double den) && den != 0)
            {
                return num / den;
            }
            return null;
        }

        /// <summary>Degrees from "d/1,m/1,s/1000" (as the tags hold them).</summary>
        private static double? ParseDms(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            string[] parts = text.Split(',');
            if (parts.Length != 3)
            {
                return null;
            }
            double? d = ParseRational(parts[0]);
            double? m = ParseRational(parts[1]);
            double? s = ParseRational(parts[2]);
            if (d == null || m == null || s == null)
            {
                return null;
            }
            return d.Value + m.Value / 60.0 + s.Value / 3600.0;
        }
    }
}
