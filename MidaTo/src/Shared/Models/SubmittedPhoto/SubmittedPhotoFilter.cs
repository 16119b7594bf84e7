/*
 * Holds the filter for the submitted-photo list: a project or order, a subproject, a from/to date
 * range and an IncludeForms flag. It supports copying and comparison against a stored backup. The
 * parameterless constructor starts both dates at today's midnight. Clone builds a new filter and
 * copies the fields onto it. Equals compares the dates, the project and subproject Ids, and
 * IncludeForms.
 */
using System;

using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.SubmittedPhoto
{
    public class SubmittedPhotoFilter : ICloneable, IEquatable<SubmittedPhotoFilter>
    {
        private SubmittedPhotoFilter backup;

        public ProjectBase Project { get; set; }

        public SubProject SubProject { get; set; }

        public bool IncludeForms { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Both dates use the current local date with the time at 00:00. For example, a filter
        /// created at 15:30 gets that same day at midnight for both FromDate and ToDate.
        /// </summary>
        public SubmittedPhotoFilter()
        {
            DateTime now = DateTime.Now;
            FromDate = new DateTime(now.Year, now.Month, now.Day);
            ToDate = new DateTime(now.Year, now.Month, now.Day);
        }

        /// <summary>
        /// This overload leaves FromDate and ToDate null and IncludeForms false.
        /// </summary>
        public SubmittedPhotoFilter(Project pr, SubProject sbPr)
        {
            Project = pr;
            SubProject = sbPr;
        }

        /// <summary>
        /// Stores the reference, not a copy; Equals() later compares this filter against it.
        /// </summary>
        public void SetBackup(ref SubmittedPhotoFilter backup) =>
            this.backup = backup;

        public object Clone()
        {
            // The parameterless constructor first sets today's dates. These are then overwritten
            // with this filter's values, including nulls.
            var cloned = new SubmittedPhotoFilter();

            cloned.FromDate = FromDate;
            cloned.ToDate = ToDate;

            bool isOrdersView = false;

            if (Project != null)
            {
                // A Project copy keeps HasSubProjects. An Order copy flags the orders view, so no
                // SubProject is copied below.
                if (Project is Project proj)
                {
                    cloned.Project = new Project();
                    (cloned.Project as Project).HasSubProjects = (Project as Project).HasSubProjects;
                }
                else if (Project is Order)
                {
                    cloned.Project = new Order();
                    isOrdersView = true;
                }

                cloned.Project.Id = this.Project.Id;
                cloned.Project.Name = this.Project.Name;
            }
            else
            {
                cloned.Project = null;
            }

            if (!isOrdersView)
            {
                // Only Id, Name and ProjectId are copied into a new SubProject.
                cloned.SubProject = SubProject != null ? new SubProject()
                {
                    Id = this.SubProject.Id,
                    Name = this.SubProject.Name,
                    ProjectId = this.SubProject.ProjectId
                } : null;
            }

            cloned.IncludeForms = this.IncludeForms;
            
            return cloned;
        }

        /// <summary>
        /// When no backup has been set, this returns false, because Equals(null) returns false.
        /// </summary>
        public bool Equals() =>
            Equals(backup);

        public bool Equals(SubmittedPhotoFilter other)
        {
            if (other == null)
            {
                return false;
            }

            // Null matches only null. Two dates must match in full, including the time of day, so
            // 00:00 and 08:00 on the same day differ.
            if (FromDate == null && other.FromDate != null)
            {
                return false;
            }
            else if (FromDate != null && other.FromDate == null)
            {
                return false;
            }
            else if (FromDate != null && other.FromDate != null)
            {
                if (!FromDate.HasValue.Equals(other.FromDate.HasValue) || !FromDate.Value.Equals(other.FromDate.Value))
                {
                    return false;
                }
            }

            if (ToDate == null && other.ToDate != null)
            {
                return false;
            }
            else if (ToDate != null && other.ToDate == null)
            {
                return false;
            }
            else if (ToDate != null && other.ToDate != null)
            {
                if (!ToDate.HasValue.Equals(other.ToDate.HasValue) || !ToDate.Value.Equals(other.ToDate.Value))
                {
                    return false;
                }
            }


            // Projects and subprojects match by Id only, so a Project and an Order with the same
            // Id count as equal.
            if (Project == null && other.Project != null)
            {
                return false;
            }
            else if (Project != null && other.Project == null)
            {
                return false;
            }
            else if (Project != null && other.Project != null)
            {

                if (!Project.Id.Equals(other.Project.Id))
                {
                    return false;
                }
            }

            if (SubProject == null && other.SubProject != null)
            {
                return false;
            }
            else if (SubProject != null && other.SubProject == null)
            {
                return false;
            }
            else if (SubProject != null && other.SubProject != null)
            {
                if (!SubProject.Id.Equals(other.SubProject.Id))
                {
                    return false;
                }
            }

            // Reached only when the dates, project and subproject all matched; the filters are
            // then equal exactly when IncludeForms agrees.
            if (!IncludeForms.Equals(other.IncludeForms))
            {
                return false;
            }
            return true;
        }


    }
}
