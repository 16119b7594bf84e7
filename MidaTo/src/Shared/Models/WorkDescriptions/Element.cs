using System;

using MidaTo.Shared.ViewModels;

using Newtonsoft.Json;

namespace MidaTo.Shared.Models.WorkDescriptions
{
    /// <summary>
    /// Description: Model of Element
    /// </summary>
    public class Element : INamed, IEquatable<INamed>, IComparable<INamed>
    {

        #region property Id

        /// <summary>
        /// Equality and ordering use Id only.
        /// </summary>
        public int Id { get; set; }

        #endregion

        #region property IdAlternative
        public string AlternativeId { get; set; }
        #endregion

        #region property Name

        public string Name { get; set; }

        #endregion

        #region property LogicIsSelected

        public bool LogicAttributeIsSelected { get; set; }

        #endregion

        #region interface (CompareTo, Equals)

        /// <summary>
        /// Method compares two objects by property Id
        /// </summary>
        /// <param name="other">Object that implements the interface INamed</param>
        /// <returns></returns>
        public int CompareTo(INamed other)
        {
            if (other == null)
            {
                // Any instance sorts after null.
                return 1;
            }
            return this.Id.CompareTo(other.Id);
        }

        /// <summary>
        /// Method compares two objects by property Id
        /// </summary>
        /// <param name="other">Object that implements the interface INamed</param>
        /// <returns></returns>
        public bool Equals(INamed other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Id.Equals(other.Id);
        }

        #endregion

        #region property IsActive

        public bool IsActive { get; set; }

        #endregion

        #region property LongId 
        /// <summary>
        /// Long ID is being used to check Element type, 
        /// Because Element has no property with type or category type only ID
        /// and no other indication of type in alt systems
        /// Target - check is Element a Category or not
        /// </summary>
        public long LongId { get; set; }

        #endregion
    }
}
