/*
 * Holds the criteria for filtering forms by category, date range, current user and search text. A
 * copy made with Clone can be stored through SetBackup, and the parameterless Equals then tells
 * whether the filter still matches that copy.
 */
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using System;

namespace MidaTo.Shared.Models.Forms
{
    public class FormsFilter : ICloneable, IEquatable<FormsFilter>
    {
        public FormCategory Category { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public bool ByCurrentUser { get; set; }

        public string SearchTerm { get; set; }
        FormsMode module;

        public MachineCategory MachineCategory { get; internal set; }
        FormsFilter backup;

        public FormsFilter()
        { }

        public FormsFilter(FormsMode m)
        {
            module = m;
        }

        /// <summary>
        /// Lets you set a backup item which you can compare with Equals method
        /// </summary>
        /// <param name="backup"></param>
        public void SetBackup(ref FormsFilter backup)
        {
            // Keeps the reference, not a copy: storing this filter itself would make Equals()
            // compare the filter with itself and always return true.
            this.backup = backup;
        }

        #region ICloneable implementation

        /// <summary>
        /// Category gets a new FormCategory with the same Id and Name, so editing the clone's
        /// category object leaves this filter's untouched; the dates, ByCurrentUser and SearchTerm
        /// are copied over.
        /// </summary>
        public object Clone()
        {
            var filter = new FormsFilter()
            {
                StartDate = StartDate,
                EndDate = EndDate
            };
            filter.Category = Category != null ? new FormCategory { Id = Category.Id, Name = Category.Name } : null;
            filter.ByCurrentUser = ByCurrentUser;
            filter.SearchTerm = SearchTerm;
            return filter;
        }

        #endregion ICloneable implementation

        /// <summary>
        /// Returns false while no backup has been set, because Equals(FormsFilter) rejects null.
        /// </summary>
        public bool Equals()
        {
            return Equals(backup);
        }

        /// <summary>
        /// Categories match by Id only, and two null categories or two null dates count as equal;
        /// SearchTerm is not compared. For example, two filters with category Id 4, no start date
        /// and equal end dates that differ only in SearchTerm are equal.
        /// </summary>
        public bool Equals(FormsFilter other)
        {
            if (other == null) return false;
            if (Category == null && other.Category != null) return false;
            if (Category != null && other.Category == null) return false;
            if (Category != null && other.Category != null)
            {
                if (!Category.Id.Equals(other.Category.Id)) return false;
            }
            if (StartDate == null && other.StartDate != null) return false;
            if (StartDate != null && other.StartDate == null) return false;
            if (StartDate != null && other.StartDate != null)
            {
                if (!StartDate.HasValue.Equals(other.StartDate.HasValue)) return false;
                if (!StartDate.Value.Equals(other.StartDate.Value)) return false;
            }
            if (EndDate == null && other.EndDate != null) return false;
            if (EndDate != null && other.EndDate == null) return false;
            if (EndDate != null && other.EndDate != null)
            {
                if (!EndDate.HasValue.Equals(other.EndDate.HasValue)) return false;
                if (!EndDate.Value.Equals(other.EndDate.Value)) return false;
            }
            if (!ByCurrentUser.Equals(other.ByCurrentUser)) return false;
            return true;
        }
    }
}
