/*
 * Filter for listing external hours by project and sub project, a date range, and flags for own
 * hours only and for including comments. A new filter covers the current week. SetBackup stores a
 * clone of a filter, the parameterless Equals compares against that clone, and Restore copies the
 * clone back onto this filter.
 */
using System;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.ExternalHours
{
    public class ExternalHourFilter : ICloneable, IEquatable<ExternalHourFilter>
    {
        DateTime fStart;
        DateTime fEnd;

        ProjectBase project = null;

        public ProjectBase Project
        {
            get => project;
            set
            {
                if (value == null)
                    System.Diagnostics.Debugger.Break();
                project = value;
            }
        }

        public SubProject SubProject { get; set; } = null;
        public DateTime From { get => fStart; set => fStart = value; }
        public DateTime To { get => fEnd; set => fEnd = value; }
        public bool OnlyMyHours { get; set; } = false;

        bool elevatedUser = false;
        public bool ElevatedUser
        {
            get => elevatedUser;
            // Setting false forces OnlyMyHours to true, while setting true leaves OnlyMyHours as
            // it was.
            set
            {
                elevatedUser = value;
                if (!elevatedUser)
                    OnlyMyHours = true;
            }
        }

        public bool ShowSubProject { get; set; } = false;

        /// <summary>
        /// This is always an empty string, whatever SubProject holds.
        /// </summary>
        public string SubProjectName => string.Empty;



        public bool IncludeComment { get; set; } = false;

        public ExternalHourFilter()
        {
            // Both backing fields are filled through out parameters, so From and To start at the
            // first and last day of the week containing today.
            DateTimeHelper.GetFirstAndLastDayOfWeek(DateTime.Today, out fStart, out fEnd);
        }

        public object Clone()
        {
            // Only Id and Name of the project and sub project carry over. They go into fresh
            // Order, Project or SubProject objects, chosen by ProjectType.
            var newFilter = new ExternalHourFilter();
            if (Project != null)
            {
                if (Project.ProjectType == ProjectBaseType.Order)
                    newFilter.Project = new Order();
                else
                    newFilter.Project = new Project();
                newFilter.Project.Id = Project.Id;
                newFilter.Project.Name = Project.Name;
            }

            if (SubProject != null)
            {
                newFilter.SubProject = new SubProject();
                newFilter.SubProject.Id = SubProject.Id;
                newFilter.SubProject.Name = SubProject.Name;
            }
            // ElevatedUser must be copied before OnlyMyHours. Example: a source with ElevatedUser
            // false and OnlyMyHours false first gets OnlyMyHours forced to true, then the next
            // line sets it back to false. In the reverse order, the copy would end up true.
            newFilter.ElevatedUser = ElevatedUser;
            newFilter.OnlyMyHours = OnlyMyHours;
            newFilter.IncludeComment = IncludeComment;
            newFilter.ShowSubProject = ShowSubProject;
            newFilter.From = From;
            newFilter.To = To;

            return newFilter;
        }

        ExternalHourFilter backup = null;

        public void SetBackup(ref ExternalHourFilter backup)
        {
            // this.backup is the field. The same-named parameter is only cloned, so later edits to
            // it do not reach the stored copy.
            this.backup = (ExternalHourFilter)backup.Clone();
        }

        public bool Equals()
        {
            // This compares against the clone stored by SetBackup.
            return this.Equals(backup);
        }

        /// <summary>
        /// Projects and sub projects match on presence and Id only. ElevatedUser and ShowSubProject
        /// take no part in the comparison.
        /// </summary>
        public bool Equals(ExternalHourFilter other)
        {
            var equals = true;

            if (other == null)
                return true;

            if (this.project != null && other.project == null) equals = false;
            if (this.project == null && other.project != null) equals = false;
            if (this.project != null && other.project != null && this.project.Id != other.project.Id) equals = false;

            if (this.SubProject != null && other.SubProject == null) equals = false;
            if (this.SubProject == null && other.SubProject != null) equals = false;
            if (this.SubProject != null && other.SubProject != null && this.SubProject.Id != other.SubProject.Id) equals = false;

            if (!this.From.Equals(other.From)) equals = false;
            if (!this.To.Equals(other.To)) equals = false;
            if (this.OnlyMyHours != other.OnlyMyHours) equals = false;
            if (this.IncludeComment != other.IncludeComment) equals = false;

            return equals;
        }

        /// <summary>
        /// This does nothing until SetBackup has run. Project and sub project are rebuilt from the
        /// backup's Id and Name, and ElevatedUser again comes before OnlyMyHours so that the
        /// backup's OnlyMyHours wins.
        /// </summary>
        public void Restore()
        {
            if (backup == null)
                return;

            if (backup.Project != null)
            {
                if (backup.Project.ProjectType == ProjectBaseType.Order)
                    this.Project = new Order();
                else
                    this.Project = new Project();
                this.Project.Id = backup.Project.Id;
                this.Project.Name = backup.Project.Name;
            }

            if (backup.SubProject != null)
            {
                this.SubProject = new SubProject();
                this.SubProject.Id = backup.SubProject.Id;
                this.SubProject.Name = backup.SubProject.Name;
            }
            this.ElevatedUser = backup.ElevatedUser;
            this.OnlyMyHours = backup.OnlyMyHours;
            this.IncludeComment = backup.IncludeComment;
            this.ShowSubProject = backup.ShowSubProject;
            this.From = backup.From;
            this.To = backup.To;

        }
    }
}
