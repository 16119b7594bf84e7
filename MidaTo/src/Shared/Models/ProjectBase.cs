/*
 * Abstract base for projects and orders. It takes the id and name storage from BaseINamed, but
 * overrides Id and Name to call SetProperty without the extra flag the base passes. It replaces
 * AlternativeId and LogicAttributeIsSelected with auto-properties excluded from JSON. Equality and
 * ordering use Id only.
 */
using Newtonsoft.Json;
using System;

namespace MidaTo.Shared.Models
{
    public abstract class ProjectBase : BaseINamed, ITemporary, IEquatable<ProjectBase>
    {
        protected bool isOrder;
        protected string number;

        public virtual ProjectBaseType ProjectType
        {
            get => ProjectBaseType.Base;
            set
            {
                // Some code may set property with no value. Eg: Unit Test.
            }
        }

        /// <summary>
        /// Raises change notification, unlike Number, whose setter only stores the value.
        /// </summary>
        public virtual bool IsOrder
        {
            get => isOrder;
            set => SetProperty(ref isOrder, value);
        }

        [JsonIgnore]
        public override string AlternativeId { get; set; }

        public override int Id
        {
            get { return id; }
            set
            {
                SetProperty(ref id, value);
            }
        }

        public override string Name
        {
            get { return name; }
            set
            {
                SetProperty(ref name, value);
            }
        }

        public virtual string Number
        {
            get => number;
            set {
                number = value;
            }
        }

        [JsonIgnore]
        public override bool LogicAttributeIsSelected { get; set; }

        public override int CompareTo(INamed other)
        {
            if (other == null)
            {
                // A null argument sorts after this project, the opposite of APIEndPoint, which
                // returns 1.
                return -1;
            }
            return Id.CompareTo(other.Id);
        }

        public override bool Equals(INamed other)
        {
            if (other == null)
            {
                return false;
            }
            return this.Id.Equals(other.Id);
        }


        #region IEquatable

        public bool Equals(ProjectBase other)
        {
            if (other == null)
            {
                return false;
            }
            // Compares the id fields, so a project and an order with the same id are equal.
            return this.id.Equals(other.id);
        }

        #endregion

        public bool IsDone { get; set; }

        #region ITemporary

        [JsonIgnore]
        public virtual bool IsTemporary { get; set; } = false;

        public virtual bool HasSubProjects { get; set; }

        #endregion ITemporary
    }
}
