/*
 * Orders and equates ImageMetaData. Compare sorts null items and null Urls first, then orders by
 * the culture-sensitive Url. Equals needs both Url and Status to match, so two images with the
 * same Url but different Status are unequal yet Compare returns 0 for them. GetHashCode adds the
 * Url and Status hashes, which agrees with Equals. GoodsProduction.Equals uses this comparer for
 * its two-way image Except checks.
 */
using System;
using System.Collections.Generic;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Machines;


namespace MidaTo.Shared
{
    public class ImageMetaDataComparer : IComparer<ImageMetaData>, IEqualityComparer<ImageMetaData>
    {
        public int Compare(ImageMetaData x, ImageMetaData y)
        {

            if (x == null && y == null)
                return 0;
            else if (x == null)
                return -1;
            else if (y == null)
                return 1;

            if (x.Url == null && y.Url == null)
                return 0;
            else if (x.Url == null)
                return -1;
            else if (y.Url == null)
                return 1;

            return x.Url.CompareTo(y.Url);
        }


        public bool Equals(ImageMetaData x, ImageMetaData y)
        {

            if (x == null && y == null)
                return true;
            else if (x == null && y != null)
                return false;
            else if (y == null && x != null)
                return false;
            else
                return string.Equals(x.Url, y.Url) && x.Status == y.Status;
        }

        public int GetHashCode(ImageMetaData obj)
        {
            return (obj.Url == null ? 0 : obj.Url.GetHashCode()) + obj.Status.GetHashCode();
        }

    }
}
