/*
 * Holds the filter choices for the report list: a project or order, a subproject, a report type
 * and a closed-only flag. Clone builds fresh Project or Order objects carrying only Id and Name
 * rather than sharing the originals. Equals compares by project Id, subproject Id and the flag.
 */
using System;

using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.RUH
{
    public class RUHFilter : ICloneable, IEquatable<RUHFilter>
    {
        private RUHFilter backup;

        public ProjectBase Project { get; set; }

        public SubProject SubProject { get; set; }

        public NamedReportType ReportType { get; set; }

        public bool ShowClosedOnly { get; set; }

        /// <summary>
        /// Builds new objects instead of reusing the source's, so editing the copy's project or
        /// subproject leaves this filter untouched.
        /// </summary>
        public object Clone()
        {
            var cloned = new RUHFilter();

            bool isOrdersView = false;

            // A Project copy keeps its HasSubProjects flag. An Order copy marks the result as an
            // orders view, which stops the subproject from being copied below.
            if (Project != null)
            {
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

            // In an orders view the clone's SubProject stays at its default, even when this filter
            // has one.
            if (!isOrdersView)
            {
                cloned.SubProject = SubProject != null ? new SubProject()
                {
                    Id = this.SubProject.Id,
                    Name = this.SubProject.Name,
                    ProjectId = this.SubProject.ProjectId
                } : null;
            }

            cloned.ShowClosedOnly = this.ShowClosedOnly;

            return cloned;
        }

        /// <summary>
        /// Compares against the stored backup. When backup is null this returns false, because
        /// Equals(null) returns false.
        /// </summary>
        public bool Equals() =>
            Equals(backup);

        /// <summary>
        /// Each of project and subproject must be null on both sides or share an Id, and
        /// ShowClosedOnly must match. Names and ReportType are not compared, so project Id 5 named
        /// "A" equals project Id 5 named "B".
        /// </summary>
        public bool Equals(RUHFilter other)
        {
            if (other == null)
            {
                return false;
            }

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

            if (!ShowClosedOnly.Equals(other.ShowClosedOnly))
            {
                return false;
            }
            return true;
        }
    }
}
