/*
 * Treats two machines as equal when both are null, or when both Id and DrivingTime match. The hash
 * is the Id alone (0 for null), so machines that differ only in DrivingTime share a hash.
 */
using MidaTo.Shared.Models.Machines;
using System;
using System.Collections.Generic;

namespace MidaTo.Shared
{
    public class MachineComparer : IEqualityComparer<Machine>
    {
        public bool Equals(Machine x, Machine y)
        {
            if ((x != null && y == null) || (y != null && x == null))
                return false;
            if (x == null && y == null)
                return true;
            if (x.Id.Equals(y.Id))
                return x.DrivingTime.Equals(y.DrivingTime);
            return false;
        }

        public int GetHashCode(Machine obj)
        {
            if (obj != null)
                return obj.Id;

            return 0;
        }
    }
}
