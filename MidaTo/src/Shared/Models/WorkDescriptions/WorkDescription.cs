using System;
using System.Linq;

using Newtonsoft.Json;

using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.WorkDescriptions
{
    /// <summary>
    /// Description: Model of WorkDescription
    /// </summary>
    public class WorkDescription : BaseINamed, ITemporary
    {
        #region property Name
        public override string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.SetProperty(ref this.name, value);
            }
        }
        #endregion

        #region property AlternativeId
        public override string AlternativeId
        {
            get
            {
                return this.alternativeId;
            }

            set
            {
                this.SetProperty(ref this.alternativeId, value);
            }
        }
        #endregion

        /// <summary>
        /// Null means the server gave no active flag.
        /// </summary>
        protected bool? active;
        #region property Active
        public bool? Active
        {
            get
            {
                return this.active;
            }

            set
            {
                this.active = value;
            }
        }
        #endregion

        #region property  Active static ready
        /// <summary>
        /// property for checking ready one or not.
        /// </summary>
        public virtual bool IsActive
        {
            get
            {
                // A missing flag counts as active.
                if (!this.active.HasValue)
                {
                    return true;
                }
                return this.active.Value;
            }

            set
            {
                // Writes the same field as Active, so setting either one changes both.
                this.active = value;
            }
        }
        #endregion

        #region property LogicAttributeIsSelected
        public override bool LogicAttributeIsSelected
        {
            get
            {
                return this.logicSelected;
            }
            set
            {
                this.SetProperty(ref this.logicSelected, value);
            }
        }
        #endregion

        #region property Id
        public override int Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.SetProperty(ref this.id, value);
            }
        }
        #endregion

        #region service property ProjectId
        /// <summary>
        /// Not in use
        /// Kept for backwards compability if we want to check one bigger tree instead of current loading one category at the time
        /// </summary>
        public int ProjectId { get; set; }
        #endregion

        #region property IsTemporary
        /// <summary>
        /// Description: Is Workdescription is Temporary - meaning created offline, that's why it does not have valid ID(from server),
        /// that's why it's marked as temporary, so that one could reload it in the future
        /// </summary>
        public bool IsTemporary { get; set; }
        #endregion

        #region interface INamed (CompareTo, Equals, ToString)
        /// <summary>
        /// Description: Check if an object of the Element type are equals by property Id.
        /// </summary>
        /// <param name="other">Argument of Element type.</param>
        /// <returns>value of the int type</returns>
        public override int CompareTo(INamed other)
        {
            // Compares by Id only; a null other throws, unlike Element and the category.
            return this.id.CompareTo(other.Id);
        }

        /// <summary>
        /// Description: Check if an object of the INamed interface are equals by property Id.
        /// </summary>
        /// <param name="other">Argument of INamed interface.</param>
        /// <returns>True if objects are equal or false</returns>
        public override bool Equals(INamed other)
        {
            // Equal when Ids match; a temporary item created offline may share an Id with another
            // until it is reloaded.
            return this.id == other.Id;
        }

        /// <summary>
        /// Description: returns a string representation of the object.
        /// </summary>
        /// <returns>This instance.Name</returns>
        public override string ToString()
        {
            return this.name;
        }
        #endregion
    }
}
