/*
 * Orders machine parts by Id, and treats two parts as equal when they share an Id and the Id of
 * their error code.
 */
using System;
using System.Collections.Generic;
using MidaTo.Shared.Models.Machines;
namespace MidaTo.Shared
{
    public class FaultReportComparer : IComparer<MachinePart>, IEqualityComparer<MachinePart>
    {
        public int Compare(MachinePart x, MachinePart y)
        {
            return x.Id.CompareTo(y.Id);
        }

        public bool Equals(MachinePart x, MachinePart y)
        {
            if (x is null && !(y is null))
            {
                return false;
            }

            if (!(x is null) && y is null)
            {
                return false;
            }

            if (!(x is null) && !(y is null))
            {
                var equals = true;
                if (x.Id != y.Id)
                {
                    equals = false;
                }
                else if((x.ErrorCode != null && y.ErrorCode == null) || (x.ErrorCode == null && y.ErrorCode != null))
                {
                    equals = false;
                }
                else if(x.ErrorCode != null && y.ErrorCode != null)
                {
                    equals = x.ErrorCode.Id.Equals(y.ErrorCode.Id);
                }
                else
                {
                    equals = true;
                }
                return equals;
            }
            // Reached only when both arguments are null, which count as equal.
            return true;
        }

        public int GetHashCode(MachinePart obj)
        {
            // Hashes the Id alone, so parts that Equals matches always share a hash; null hashes
            // to 0.
            return obj?.Id ?? 0;
        }
    }
}
