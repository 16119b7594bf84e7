/*
 * Represents one activity of a work route as plain auto-properties that skip SetProperty, unlike
 * Workroute's overrides. NotDone marks the activity's state but has no part in equality or
 * ordering.
 */
using System;

namespace MidaTo.Shared.Models.WorkRoutes
{
    public class WorkrouteActivity : BaseINamed
    {
        #region properties
        public override string AlternativeId { get; set; }
        public override int Id { get; set; }
        public override bool LogicAttributeIsSelected { get; set; }
        public bool NotDone { get; set; }
        public override string Name { get; set; }
        #endregion

        #region equality and compare

        /// <summary>
        /// A null other gives -1. Otherwise Ids decide: Id 2 against Id 5 gives a negative result,
        /// so activity 2 comes first.
        /// </summary>
        public override int CompareTo(INamed other)
        {
            if (other == null)
            {
                return -1;
            }

            return Id.CompareTo(other.Id);
        }

        /// <summary>
        /// Only the Id is compared, so activities with equal Ids but different names or NotDone
        /// values are equal.
        /// </summary>
        public override bool Equals(INamed other)
        {
            if (other == null)
            {
                return false;
            }

            if (!Id.Equals(other.Id))
            {
                return false;
            }

            return true;
        }

        #endregion Equality and comarison
    }
}
