/*
 * Reads the rotation in degrees from a JPEG's EXIF orientation tag. GetOrientation walks the JPEG
 * segments to the EXIF block and checks the TIFF header to learn the byte order. It then scans the
 * first directory's 12-byte entries for the orientation tag, and pack reads every multi-byte field
 * in that byte order. Null input, missing data, malformed data or an unrecognised value gives 0.
 */
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Media;
using global::Android.OS;
using global::Android.Provider;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Util;
using MidaTo.Android.Adapters.PickCaptureAdapters;
using global::Android.Database;
using Java.IO;
using global::Android.Runtime;

namespace MidaTo.Android.Pages.Mobile.Selectors
{
	public class Exif
    {
        private const string TAG = "CameraExif";

        public static int GetOrientation(ref byte[] jpeg)
        {
            if (jpeg == null)
            {
                return 0;
            }

            int offset = 0;
            int length = 0;

            // The condition consumes the 0xFF prefix of each marker. A repeated 0xFF counts as
            // fill, and continue makes it the prefix for the next pass.
            while (offset + 3 < jpeg.Length && (jpeg[offset++] & 0xFF) == 0xFF)
            {
                int marker = jpeg[offset] & 0xFF;

                if (marker == 0xFF)
                {
                    continue;
                }
                offset++;

                // These markers have no length field, so scanning moves straight on to the next
                // marker; 0xD9 and 0xDA end the search with no result.
                if (marker == 0xD8 || marker == 0x01)
                {
                    continue;
                }
                if (marker == 0xD9 || marker == 0xDA)
                {
                    break;
                }

                // The length includes its own two bytes, so offset += length below lands on the
                // next marker.
                length = pack(jpeg, offset, 2, false);
                if (length < 2 || offset + length > jpeg.Length)
                {
                    return 0;
                }
                if (marker == 0xE1 && length >= 8 && pack(jpeg, offset + 2, 4, false) == 0x45786966 && pack(jpeg, offset + 6, 2, false) == 0)
                {
                    // Skips the 2-byte length and the 6-byte signature. Offset is left at the TIFF
                    // header, and length holds the bytes remaining in the segment.
                    offset += 8;
                    length -= 8;
                    break;
                }
                offset += length;
                length = 0;
            }

            if (length > 8)
            {
                int tag = pack(jpeg, offset, 4, false);

                switch (tag)
                {
                    case 0x49492A00:
                    case 0x4D4D002A:
                        break;

                    default:
                        return 0;
                }
                bool littleEndian = tag == 0x49492A00;

                // The directory offset is relative to the 8-byte TIFF header, so any result under
                // 10 after adding 2 is invalid. The extra 2 steps past the entry count, which is
                // then read at offset - 2.
                int count = pack(jpeg, offset + 4, 4, littleEndian) + 2;
                if (count < 10 || count > length)
                {
                    return 0;
                }
                offset += count;
                length -= count;

                count = pack(jpeg, offset - 2, 2, littleEndian);
                while (count-- > 0 && length >= 12)
                {
                    tag = pack(jpeg, offset, 2, littleEndian);
                    if (tag == 0x0112)
                    {
                        // The value sits 8 bytes into the entry; for example, a value of 6 returns
                        // 90.
                        int orientation = pack(jpeg, offset + 8, 2, littleEndian);
                        switch (orientation)
                        {
                            //Default is 1
                            case 1:
                                return 0;
                            case 3:
                                return 180;
                            case 6:
                                return 90;
                            case 8:
                                return 270;
                        }
                        // We ignore other orientations.
                        return 0;
                    }
                    offset += 12;
                    length -= 12;
                }
            }
            return 0;
        }

        private static int pack(byte[] bytes, int offset, int length, bool littleEndian)
        {
            // Big-endian reads forward, and little-endian starts at the last byte and reads
            // backward. For the bytes 12 34, big-endian gives 0x1234 and little-endian gives
            // 0x3412.
            int step = 1;
            if (littleEndian)
            {
                offset += length - 1;
                step = -1;
            }

            int value = 0;
            while (length-- > 0)
            {
                value = (value << 8) | (bytes[offset] & 0xFF);
                offset += step;
            }
            return value;
        }
    }
}
