/*
 * Bindable department record whose identity is its integer Id. Ordering, INamed equality and the
 * hash code all use Id, while ToString returns the name.
 */
using System;

namespace MidaTo.Shared.Models.Departments
{
    public class Department : BindableBase, INamed, ITemporary
    {
        string name;
        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        int id;
        public int Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        string alternativeId;
        public string AlternativeId
        {
            get => alternativeId;
            set => SetProperty(ref alternativeId, value);
        }

        bool logicAttributeIsSelected;
        public bool LogicAttributeIsSelected
        {
            get => logicAttributeIsSelected;
            set => SetProperty(ref logicAttributeIsSelected, value);
        }

        /// <summary>
        /// IsTemporary and LongId are plain auto properties and do not go through SetProperty like
        /// the properties above.
        /// </summary>
        public bool IsTemporary { set; get; }

        public long LongId { get; set; }

        /// <summary>
        /// This compares by Id only, so two departments with the same Id but different names sort
        /// as equal. other must not be null.
        /// </summary>
        public int CompareTo(INamed other)
        {
            return id.CompareTo(other.Id);
        }

        public bool Equals(INamed other)
        {
            return id == other.Id;
        }

        public override string ToString()
        {
            return name;
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }
    }
}
