/*
 * Models a work description category that groups work descriptions, elements and wage outputs, and
 * compares and equates categories by Id alone. The constructor gives every list an empty instance.
 * Clone builds a new category with fresh lists and fresh item objects, copying only selected
 * fields of each item, so the copy shares no list or item with the source.
 */
using System;
using System.Collections.Generic;

using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Wage;

using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.WorkDescriptions
{
    /// <summary>
    /// Description: Model of WorkDescriptionCategory.
    /// </summary>
    public class WorkDescriptionCategory : BaseINamed, ICloneable
    {
        /// <summary>
        /// These overrides are plain auto-properties; unlike WorkDescription's overrides, they
        /// raise no change notice.
        /// </summary>
        public override int Id { get; set; }
        #region property AlternativeId
        public override string AlternativeId { get; set; }
        #endregion

        #region property Name

        public override string Name { get; set; }

        #endregion
        
        #region property LogicAttributeIsSelected
        public override bool LogicAttributeIsSelected { get; set; }
        #endregion

        #region constructor

        public WorkDescriptionCategory()
        {
            // The lists start empty rather than null, so callers can add to them at once.
            this.WorkDescriptions = new List<WorkDescription>();
            this.Elements = new List<Element>();
            this.Wages = new List<Output>();
        }

        #endregion

        #region interface (CompareTo, Equals, ToString, GetHashCode)

        /// <summary>
        /// Method compares two objects by property Id
        /// </summary>
        /// <param name="other">Object that implements the interface INamed</param>
        /// <returns></returns>
        public override int CompareTo(INamed other)
        {
            // Any category sorts after null.
            if (other == null)
            {
                return 1;
            }
            // Ordering uses Id only, so two categories with the same Id compare equal whatever
            // their names.
            return this.Id.CompareTo(other.Id);
        }

        /// <summary>
        /// Method compares two objects by property Id
        /// </summary>
        /// <param name="other">Object that implements the interface INamed</param>
        /// <returns></returns>
        public override bool Equals(INamed other)
        {
            // A null other is never equal.
            if (other == null)
            {
                return false;
            }

            // Equality uses Id only, matching CompareTo.
            return this.Id.Equals(other.Id);
        }

        #endregion

        #region ICloneable

        public object Clone()
        {
            // The clone starts with the constructor's empty lists, so a null list in the source
            // becomes an empty list in the clone rather than null.
            var clone = new WorkDescriptionCategory();
            clone.Id = this.Id;
            clone.Name = this.Name;
            // AlternativeId and LogicAttributeIsSelected are not copied and keep their defaults in
            // the clone.
            clone.IsActive = this.IsActive;
            clone.IncludeAllWorkDescriptions = this.IncludeAllWorkDescriptions;
            if (this.Elements != null)
            {
                clone.Elements = new List<Element>();
                for (var i = 0; i < this.Elements.Count; i++)
                {
                    // Each element is a new object with only Id, Name and IsActive copied; LongId,
                    // AlternativeId and LogicAttributeIsSelected keep their defaults.
                    var e = new Element();
                    e.Id = this.Elements[i].Id;
                    e.Name = this.Elements[i].Name;
                    e.IsActive = this.Elements[i].IsActive;
                    clone.Elements.Add(e);
                }
            }

            if (this.Wages != null)
            {
                clone.Wages = new List<Output>();
                for (var i = 0; i < this.Wages.Count; i++)
                {
                    // Wage outputs are rebuilt with Id, Name and the three flags; any other Output
                    // fields keep their defaults.
                    var output = new Output();
                    output.Id = this.Wages[i].Id;
                    output.Name = this.Wages[i].Name;
                    output.IsAbsence = this.Wages[i].IsAbsence;
                    output.IsDaytime = this.Wages[i].IsDaytime;
                    output.IsCommentRequired = this.Wages[i].IsCommentRequired;
                    clone.Wages.Add(output);
                }
            }

            if (this.WorkDescriptions != null)
            {
                clone.WorkDescriptions = new List<WorkDescription>();
                for (var i = 0; i < this.WorkDescriptions.Count; i++)
                {
                    // Work descriptions carry only Id and Name into the clone; Active is left
                    // null, which IsActive reads as true.
                    var w = new WorkDescription();
                    w.Id = this.WorkDescriptions[i].Id;
                    w.Name = this.WorkDescriptions[i].Name;
                    clone.WorkDescriptions.Add(w);
                }
            }

            return clone;
        }

        #endregion

        #region property Workdescription

        /// <summary>
        /// Gets or sets Workdescription value of the object.
        /// </summary>
        /// <value>List type WorkDecription.</value>
        public List<WorkDescription> WorkDescriptions { get; set; }

        #endregion

        #region property Elements

        /// <summary>
        /// Gets or sets Elements value of WorkDescriptionCategory object
        /// </summary>
        /// <value>List type Element.</value>
        public List<Element> Elements { get; set; }

        #endregion

        #region property Wages

        /// <summary>
        /// Gets or sets Wages value of WorkDescriptionCategory object
        /// </summary>
        public List<Output> Wages { get; set; }

        #endregion
        
        #region property IsActive

        /// <summary>
        /// IsActive and IncludeAllWorkDescriptions are copied by Clone.
        /// </summary>
        public bool IsActive { get; set; }

        #endregion

        #region property IncludeAllWorkDescriptions

        public bool IncludeAllWorkDescriptions { get; set; }

        #endregion
    }
}
