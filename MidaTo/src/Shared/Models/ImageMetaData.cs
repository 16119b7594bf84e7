/*
 * Image attachment metadata. Assigning Url classifies the image: a web address marks it Web, and
 * any other value is stored as the local path. Pixel bytes come in through WriteBytes and are read
 * back from Content. Two images count as equal when url, status, road reference and byte presence
 * match, and their byte arrays have equal length and are nearly identical.
 */
using System;

namespace MidaTo.Shared.Models
{
    public class ImageMetaData : MetaDataBase, IEquatable<ImageMetaData>, IEquatable<IMetaData>
    {
        public override MetaDataStatus MetaStatus
        {
            get => base.MetaStatus;
            set => base.MetaStatus = value;
        }

        public override string Url
        {
            get => url;
            set
            {
                // A null URL updates neither Status nor LocalUrl, but is still stored.
                if (value != null)
                {
                    // Also matches "https", since only the prefix is checked.
                    if (value.StartsWith("http"))
                    {
                        Status = ImageStatus.Web;
                    }
                    else
                    {
                        LocalUrl = value;
                    }
                }
                SetProperty(ref url, value);
            }
        }



        public byte[] Content => content;

        private ImageStatus status;
        public ImageStatus Status
        {
            get => status;
            set => SetProperty(ref status, value);
        }

        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public double? Altitude { get; set; }

        public double? Accuracy { get; set; }

        public override string LocalUrl
        {
            get => localUrl;
            set => localUrl = value;
        }

        public override MetaDataType MetaType => MetaDataType.Image;


        public string RoadReference { get; set; }

        public string DateTimeStr { get; set; }
        public void WriteBytes(ref byte[] bytes)
        {
            // Keeps the caller's array reference rather than a copy, then raises change
            // notification for Content.
            content = bytes;
            OnPropertyChanged(nameof(Content));
        }

        public bool Equals(ImageMetaData other)
        {
            if (other == null)
            {
                return false;
            }

            if (!string.Equals(url, other.url))
            {
                return false;
            }

            if (status != other.status)
            {
                return false;
            }

            // Exactly one side null means not equal; if both are null, the byte checks that
            // follow are skipped.
            if ((content == null && other.content != null) || (content != null && other.content == null))
            {
                return false;
            }

            // From here on, both arrays are non-null.
            if (content != null && content.Length != other.content.Length)
            {
                return false;
            }

            // The lengths match here, which ContentEquals relies on when it indexes other.
            if (content != null && !ContentEquals(ref other.content))
            {
                return false;
            }

            if (RoadReference != other.RoadReference)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts the bytes that differ by more than 10 and rejects the match if more than 1% of
        /// all bytes differ. With 1000 bytes, 10 differing gives 0.01 and passes, while 11 gives
        /// 0.011 and fails. The caller must ensure that other is at least as long as content.
        /// </summary>
        private bool ContentEquals(ref byte[] other)
        {
            const int delta = 10;
            const double errorMargin = 0.01;

            bool result = true;
            int diffPixelCounter = 0;

            for (int i = 0; i < content.Length; i++)
            {
                if (Math.Abs(content[i] - other[i]) > delta)
                {
                    diffPixelCounter++;
                }
            }

            if ((diffPixelCounter / (double)content.Length) > errorMargin)
            {
                result = false;
            }
            return result;

        }

        #region IEquatable<IMetaData>

        public bool Equals(IMetaData other)
        {
            return true;
        }

        #endregion IEquatable<IMetaData>
    }
}
