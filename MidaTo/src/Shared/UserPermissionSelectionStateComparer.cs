/*
 * Orders and equates UserPermission items by AlternativeId first and then by
 * LogicAttributeIsSelected. A permission with the same AlternativeId but a different selection
 * state therefore counts as a different item.
 */
using global::Android.Runtime;
using System;
using System.Collections.Generic;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared
{
    public class UserPermissionSelectionStateComparer : IComparer<UserPermission>, IEqualityComparer<UserPermission>
    {
        /// <summary>
        /// A null x is treated as smaller before y is checked, and a null y as larger. Example:
        /// equal AlternativeIds with x unselected and y selected give a negative result, since
        /// false sorts before true.
        /// </summary>
        public int Compare(UserPermission x, UserPermission y)
        {
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            if (x.AlternativeId.Equals(y.AlternativeId))
            {
                return x.LogicAttributeIsSelected.CompareTo(y.LogicAttributeIsSelected);
            }
            return x.AlternativeId.CompareTo(y.AlternativeId);
        }

        /// <summary>
        /// Returns false if either argument is null, so two nulls are not equal here.
        /// </summary>
        public bool Equals(UserPermission x, UserPermission y)
        {
            if (x == null)
                return false;
            if (y == null)
                return false;
            if (x.AlternativeId.Equals(y.AlternativeId))
            {
                if (!x.LogicAttributeIsSelected.Equals(y.LogicAttributeIsSelected))
                    return false;
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Hashes by AlternativeId and selection, matching what Equals compares.
        /// </summary>
        public int GetHashCode(UserPermission obj)
        {
            if (obj != null)
                return obj.AlternativeId.GetHashCode() * 31 + obj.LogicAttributeIsSelected.GetHashCode();
            return 0;
        }
    }
}
