/*
 * Defines an error type that can be attached to a machine part, using plain properties without
 * change notification. Ordering and equality use Id. A null other sorts below this instance and is
 * never equal to it.
 */
using System;

namespace MidaTo.Shared.Models.Machines
{
    public class MachinePartErrorType : BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>
    {
        #region INamed implementation

        public string AlternativeId { get; set; }

        public int Id { get; set; }

        public bool LogicAttributeIsSelected {get; set;}

        public string Name { get; set; }

        public long LongId { get; set; }

        public int CompareTo(INamed other)
        {
            if (other == null)
            {
                return 1;
            }
            return Id.CompareTo(other.Id);
        }

        public bool Equals(INamed other)
        {

            if (other == null)
            {
                return false;
            }
            return this.Id.Equals(other.Id);
        }

        #endregion INamed implementation
    }
}
