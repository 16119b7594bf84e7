/*
 * Defines a bindable machine category identified by Id, with a name and an alternative id that
 * raise change notification. Ordering and equality use Id alone, so two categories with the same
 * Id but different names count as equal. The DTO constructor copies only Id and Name.
 * MachineCategoryInner is a plain Id and Name holder with no notification or comparison.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.Models.Machines
{
    public class MachineCategory : BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>, ITemporary
    {
        #region Public Properties

        private int id;
        public int Id
        {
            get { return id; }
            set { SetProperty(ref id, value); }
        }

        public long LongId { get; set; }

        private string name;
        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        private string alternativeId;
        public string AlternativeId
        {
            get { return alternativeId; }
            set { SetProperty(ref alternativeId, value); }
        }

        private bool logicAttributeIsSelected;
        public bool LogicAttributeIsSelected
        {
            get { return logicAttributeIsSelected; }
            set { SetProperty(ref logicAttributeIsSelected, value); }
        }

        #endregion

        #region INamed implementation

        public int CompareTo(INamed other)
        {
            return this.id.CompareTo(other.Id);
        }

        public bool Equals(INamed other)
        {
            // The name is ignored. Only the Ids decide equality.
            return this.id == other.Id;
        }

        public bool IsTemporary { get; set; }

        #endregion INamed implementation

        public MachineCategory()
        {
        }

        public MachineCategory(MachineCategoryDTO category)
        {
            Id = category.Id;
            Name = category.Name;
        }

        /// <summary>
        /// Returns a sting that represents the current object
        /// </summary>
        public override string ToString()
        {
            // Returns the raw name, which is null until Name is set.
            return this.name;
        }
    }

    public class MachineCategoryInner
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
