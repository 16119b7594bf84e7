using System.Collections.Generic;
using System.Globalization;
using MidaTo.Shared.Models;

namespace MidaTo.Shared
{
    /// <summary>
    /// Orders named items the way people read numbers in names: "Form 2" before "Form 10". Runs
    /// of digits compare by value; the text between them compares in the given culture, ignoring
    /// case.
    /// </summary>
    public class NaturalSortComparer : IComparer<INamed>
    {
        private readonly bool ascending;
        private readonly CompareInfo compareInfo;

        /// <param name="inAscendingOrder">False reverses the order.</param>
        /// <param name="cultureName">Culture of the text comparison, e.g. "en-US" or the user's language.</param>
        public NaturalSortComparer(bool inAscendingOrder, string cultureName)
        {
            ascending = inAscendingOrder;
            compareInfo = string.IsNullOrEmpty(cultureName) ? CultureInfo.InvariantCulture.CompareInfo : CultureInfo.GetCultureInfo(cultureName).CompareInfo;
        }

        public int Compare(INamed x, INamed y)
        {
            int result = CompareNames(x?.Name, y?.Name);
            return ascending ? result : -result;
        }

        private int CompareNames(string x, string y)
        {
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }

            int i = 0;
            int j = 0;
            while (i < x.Length && j < y.Length)
            {
                bool xDigit = char.IsDigit(x[i]);
                bool yDigit = char.IsDigit(y[j]);
                int xEnd = RunEnd(x, i, xDigit);
                int yEnd = RunEnd(y, j, yDigit);
                string xRun = x.Substring(i, xEnd - i);
                string yRun = y.Substring(j, yEnd - j);

                int result;
                if (xDigit && yDigit)
                {
                    // Equal values compare by length, so "07" and "7" still have an order.
                    string xNumber = xRun.TrimStart('0');
                    string yNumber = yRun.TrimStart('0');
                    result = xNumber.Length != yNumber.Length ? xNumber.Length.CompareTo(yNumber.Length) : string.CompareOrdinal(xNumber, yNumber);
                    if (result == 0)
                    {
                        result = xRun.Length.CompareTo(yRun.Length);
                    }
                }
                else
                {
                    result = compareInfo.Compare(xRun, yRun, CompareOptions.IgnoreCase);
                }

                if (result != 0)
                {
                    return result;
                }
                i = xEnd;
                j = yEnd;
            }

            return (x.Length - i).CompareTo(y.Length - j);
        }

        private static int RunEnd(string text, int start, bool digits)
        {
            int end = start;
            while (end < text.Length && char.IsDigit(text[end]) == digits)
            {
                end++;
            }
            return end;
        }
    }
}
