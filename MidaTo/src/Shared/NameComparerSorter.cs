/*
 * Sorts named items with nulls first, then by Name using the invariant culture with StringSort,
 * which ranks hyphens and apostrophes as symbols instead of ignoring them.
 */
using System.Collections.Generic;
using System.Globalization;
using MidaTo.Shared.Models;

namespace MidaTo.Shared
{
    public class NameComparerSorter : IComparer<INamed>
    {
        public int Compare(INamed x, INamed y)
        {
            if (x == null && y != null)
                return -1;
            else if (x != null && y == null)
                return 1;

            if (x == null && y == null)
                return 0;

            return string.Compare(x.Name, y.Name, CultureInfo.InvariantCulture, CompareOptions.StringSort);
        }
    }
}
