/*
 * A bindable wage entry for export. Name, AlternativeId, LogicAttributeIsSelected and Id raise
 * change notifications through SetProperty, while Code, Exporting and LongId are plain
 * auto-properties that never notify. Ordering and equality look only at the int Id, never at
 * LongId or the name.
 */
using MidaTo.Shared;
using System;

namespace MidaTo.Shared.Models.Wage
{
    [Serializable]
    public class ExportWage : BindableBase, INamed
    {
        string name;
        int id;
        string alternativeId;

        bool logicAttributeIsSelected;

        public string Name { get => name; set => SetProperty(ref name, value); }
        public string AlternativeId
        {
            get => alternativeId;
            set => SetProperty(ref alternativeId, value);
        }

        public bool LogicAttributeIsSelected
        {
            get => logicAttributeIsSelected;
            set => SetProperty(ref logicAttributeIsSelected, value);
        }

        public string Code { get; set; }

        public bool Exporting { get; set; }

        public int Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        public long LongId { get; set; }

        /// <summary>
        /// Orders by Id alone, so entries with equal Id compare as 0; other must be non-null.
        /// </summary>
        public int CompareTo(INamed other)
        {
            return this.id.CompareTo(other.Id);
        }
        public bool Equals(INamed other)
        {
            return this.id == other.Id;
        }
        /// <summary>
        /// Returns the name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
