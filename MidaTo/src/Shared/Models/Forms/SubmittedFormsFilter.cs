/*
 * Holds the criteria for filtering submitted forms: project and sub-project or machine, category,
 * date range, current user and search text. The FormsMode given at construction decides whether
 * ModuleInstanceId and ModuleSubInstanceId come from the machine or from the project and
 * sub-project, and Equals compares the filters through those ids. SetBackup stores another filter,
 * and the parameterless Equals compares against it.
 */
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using System;

namespace MidaTo.Shared.Models.Forms
{
    public class SubmittedFormsFilter : ICloneable, IEquatable<SubmittedFormsFilter>
    {
        public INamed Project { get; set; }

        public INamed SubProject { get; set; }

        public INamed Machine { get; set; }

        public FormCategory Category { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public bool ByCurrentUser { get; set; }

        /// <summary>
        /// In Machine mode this returns Machine.Id, otherwise Project.Id, and -1 when the relevant
        /// object is null. Example: in Machine mode with Machine Id 7 and Project Id 3 it gives 7,
        /// and the project is ignored.
        /// </summary>
        public int ModuleInstanceId
        {
            get
            {
                if (module == FormsMode.Machine)
                {
                    if (Machine != null) return Machine.Id;
                    return -1;
                }
                if (Project != null) return Project.Id;
                return -1;
            }
        }

        /// <summary>
        /// Returns -1 in Machine mode whatever SubProject holds; in any other mode it returns
        /// SubProject.Id, or -1 when SubProject is null.
        /// </summary>
        public int ModuleSubInstanceId
        {
            get
            {
                if (module == FormsMode.Machine) return -1;
                if (SubProject != null) return SubProject.Id;
                return -1;
            }
        }

        public string SearchTerm { get; set; }
        FormsMode module;

        public MachineCategory MachineCategory { get; internal set; }
        SubmittedFormsFilter backup;

        public SubmittedFormsFilter()
        { }

        public SubmittedFormsFilter(FormsMode m)
        {
            module = m;
        }

        /// <summary>
        /// Lets you set a backup item which you can compare with Equals method
        /// </summary>
        /// <param name="backup"></param>
        public void SetBackup(ref SubmittedFormsFilter backup)
        {
            // Keeps the reference, not a copy, so a later change to the stored object also changes
            // what Equals() compares against.
            this.backup = backup;
        }

        public bool ShowSubProject { get; set; }

        public bool SubprojectEnabled { get; set; }

        #region ICloneable implementation

        /// <summary>
        /// Passes module on to the new filter so that its instance ids are derived the same way.
        /// Machine, Project and SubProject are rebuilt as new objects carrying only Id and Name,
        /// whatever INamed type they were; since Equals compares only their ids, the clone still
        /// equals the source.
        /// </summary>
        public object Clone()
        {
            var filter = new SubmittedFormsFilter(module)
            {
                StartDate = StartDate,
                EndDate = EndDate
            };
            filter.Machine = Machine != null ? new Machine { Id = Machine.Id, Name = Machine.Name } : null;
            filter.Category = Category != null ? new FormCategory { Id = Category.Id, Name = Category.Name } : null;
            filter.Project = Project != null ? new MidaTo.Shared.Models.Projects.Project { Id = Project.Id, Name = Project.Name } : null;
            filter.SubProject = SubProject != null ? new SubProject { Id = SubProject.Id, Name = SubProject.Name } : null;
            filter.ByCurrentUser = ByCurrentUser;
            filter.SearchTerm = SearchTerm;
            filter.ShowSubProject = ShowSubProject;
            filter.SubprojectEnabled = SubprojectEnabled;
            return filter;
        }

        #endregion ICloneable implementation

        /// <summary>
        /// Returns false until a backup has been set.
        /// </summary>
        public bool Equals()
        {
            return Equals(backup);
        }

        /// <summary>
        /// Compares the category Id, the dates, the two derived instance ids and ByCurrentUser;
        /// SearchTerm and the sub-project flags do not count. In Machine mode, two filters with the
        /// same machine but different projects are therefore equal.
        /// </summary>
        public bool Equals(SubmittedFormsFilter other)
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
            if (!ModuleInstanceId.Equals(other.ModuleInstanceId)) return false;
            if (!ModuleSubInstanceId.Equals(other.ModuleSubInstanceId)) return false;
            if (!ByCurrentUser.Equals(other.ByCurrentUser)) return false;
            return true;
        }
    }
}
