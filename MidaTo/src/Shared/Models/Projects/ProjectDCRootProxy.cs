/*
 * Holds a project's document-center id in ProjectDCRootProxy and models a customer in Customer, a
 * bindable record whose Id, Name, Active, AlternativeId and LogicAttributeIsSelected setters go
 * through the base class's SetProperty. Ordering and equality against any INamed use the numeric
 * Id alone, and ToString yields the name.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.Helpers;


namespace MidaTo.Shared.Models.Projects
{
    public class ProjectDCRootProxy
    {
        public string DocumentCenterId { get; set; }
    }

    public class Customer : Shared.BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>, ITemporary
    {
        /// <summary>
        /// New customers start active until a caller sets Active to false.
        /// </summary>
        protected bool active = true;

        protected int id;

        protected string name;
        protected string alternativeId;

        private bool logicAttributeIsSelected;

        public virtual int Id
        {
            get { return id; }
            set { SetProperty(ref id, value); }
        }
        public virtual string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        public virtual bool Active
        {
            get { return active; }
            set { SetProperty(ref active, value); }
        }

        public virtual string AlternativeId
        {
            get { return alternativeId; }
            set { SetProperty(ref alternativeId, value); }
        }

        public virtual bool LogicAttributeIsSelected
        {
            get { return logicAttributeIsSelected; }
            set { SetProperty(ref logicAttributeIsSelected, value); }
        }

        /// <summary>
        /// IsTemporary and LongId are plain auto-properties, so unlike the properties above they
        /// skip SetProperty.
        /// </summary>
        public virtual bool IsTemporary { get; set; }
        public virtual long LongId { get; set; }

        #region IComparable<INamed> Members

        /// <summary>
        /// Orders by Id only, so Ids 3 and 7 give a negative result whatever the names are.
        /// </summary>
        public int CompareTo(INamed other)
        {
            return id.CompareTo(other.Id);
        }
        #endregion

        #region IEquatable<INamed> Members

        public bool Equals(INamed other)
        {
            return id == other.Id;
        }
        #endregion

        #region Overrides of Object

        public override string ToString()
        {
            return name;
        }
        #endregion

    }
}
