/*
 * Comparers for metadata and named items. MetaDataComparer orders by Url alone, with null items
 * and null Urls sorting first. It treats two items as equal only when both Url and MetaStatus
 * match, and its hash adds the hashes of those two parts, so equal items hash alike.
 * INamedComparer treats items as equal by Id only and ignores Name.
 */
using System;
using System.Collections.Generic;
using MidaTo.Shared.Models;

namespace MidaTo.Shared
{
    public class MetaDataComparer : IComparer<IMetaData>, IEqualityComparer<IMetaData>
    {
        public int Compare(IMetaData x, IMetaData y)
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

            // string.CompareTo is culture-sensitive, so the order follows the current culture
            // rather than ordinal character codes.
            return x.Url.CompareTo(y.Url);
        }

        public bool Equals(IMetaData x, IMetaData y)
        {

            if (x == null && y == null)
                return true;
            else if (x == null && y != null)
                return false;
            else if (y == null && x != null)
                return false;
            else
                return string.Equals(x.Url, y.Url) && x.MetaStatus == y.MetaStatus;
        }

        public int GetHashCode(IMetaData obj)
        {
            return (obj.Url == null ? 0 : obj.Url.GetHashCode()) + obj.MetaStatus.GetHashCode();
        }
    }

    public class INamedComparer : IEqualityComparer<INamed>
    {
        public bool Equals(INamed x, INamed y)
        {

            return x.Id == y.Id;
        }

        public int GetHashCode(INamed obj)
        {
            return obj.Id.GetHashCode();
        }
    }
}
