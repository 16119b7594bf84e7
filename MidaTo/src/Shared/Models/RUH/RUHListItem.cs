/*
 * Defines report list entries that are identified by Id alone, plus a comparer with the same rule.
 * RUHReport passes the comparer to Except, so two entries with the same Id count as one item,
 * whatever their Name or LocKey.
 */
using System;
using System.Collections.Generic;

namespace MidaTo.Shared.Models.RUH
{
    public class RUHListItem : BaseINamed, IEquatable<RUHListItem>
    {
        protected string locKey;
        public string LocKey
        {
            get { return locKey; }
            set { SetProperty(ref locKey, value); }
        }

        public bool Equals(RUHListItem other)
        {
            if (other == null)
            {
                return false;
            }

            // Only the id is compared. Two items that differ only in LocKey or Name are equal.
            return id == other.id;
        }
    }

    public class RUHListItemEqualityComparer : IEqualityComparer<RUHListItem>
    {
        public bool Equals(RUHListItem x, RUHListItem y)
        {
            if (x == null && y != null || x != null && y == null)
            {
                return false;
            }

            return x.Id == y.Id;
        }

        public int GetHashCode(RUHListItem obj)
        {
            // The hash is the Id itself, which matches Equals comparing Ids, so equal items always
            // hash alike.
            return obj.Id;
        }
    }
}
