/*
 * Holds the choices used to filter fault reports: status, machine category, machine, submitter,
 * repairer, period and two flags. Reset or SetBackup stores a reference filter. Equals() compares
 * the current choices with it, and RestoreBackup copies it back through the setters. Clone builds
 * a separate copy of each chosen object, keeping only the ids, names and alternative ids. The
 * *Name properties give display text and fall back to the shared All label when nothing is chosen.
 * The same file defines SubmissionPeriod, with its fixed list of periods, and FaultReportStatus,
 * with a shared All entry.
 */
using System;
using System.ComponentModel;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.Machines.FaultReports
{
    // Filter for faultreports.
    public class FaultReportsFilter : BindableBase, ICloneable, IEquatable<FaultReportsFilter>
    {
        private FaultReportStatus status;
        private MachineCategory category;
        private Machine machine;
        private UserPermission submittedBy;
        private UserPermission repairedBy;
        private SubmissionPeriod period;
        /// <summary>
        /// The reference filter set by SetBackup or Reset, read by Equals() and RestoreBackup.
        /// RestoreBackup reads its fields, so it must be set first.
        /// </summary>
        private FaultReportsFilter backup;
        private bool submittedByVisible;
        public bool SubmittedByVisible
        {
            get
            {
                return submittedByVisible;
            }
            // Hiding the submitter choice pins the filter to the current user. Showing it again
            // clears the submitter.
            set
            {
                submittedByVisible = value;
                if (!submittedByVisible && MidaTo.Shared.Settings.Instance.UserObject != null)
                {
                    // The current user id goes into AlternativeId because Equals compares users by
                    // AlternativeId. The field is written directly, not through SetProperty.
                    submittedBy = new UserPermission { 
                        AlternativeId = MidaTo.Shared.Settings.Instance.UserId, 
                        Name = MidaTo.Shared.Settings.Instance.UserObject.User.Name 
                    };
                }
                else
                {
                    // This also runs when the chooser is hidden but no user object is loaded,
                    // leaving the filter without a submitter.
                    submittedBy = null;
                }
            }
        }
        public FaultReportStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                SetProperty(ref status, value);
            }
        }
        /// <summary>
        /// A null status shows as the All label, and the other *Name properties work the same way.
        /// </summary>
        public string StatusName
        {
            get
            {
                if(status != null)
                    return status.Name;
                return ViewModels.ViewModelBase.StringService.All;
            }
        }

        public MachineCategory Category
        {
            get
            {
                return category;
            }
            set
            {
                SetProperty(ref category, value);
            }
        }

        public string CategoryName
        {
            get
            {
                if (category != null)
                    return category.Name;
                return ViewModels.ViewModelBase.StringService.All;
            }
        }

        public Machine Machine
        {
            get
            {
                return machine;
            }
            set
            {
                SetProperty(ref machine, value);
            }
        }

        public string MachineName
        {
            get
            {
                if (machine != null)
                    return machine.Name;
                return ViewModels.ViewModelBase.StringService.All;
            }
        }

        public UserPermission SubmittedBy
        {
            get
            {
                return submittedBy;
            }
            set
            {
                SetProperty(ref submittedBy, value);
            }
        }

        public string SubmittedByName
        {
            get
            {
                if (submittedBy != null)
                    return submittedBy.Name;
                return ViewModels.ViewModelBase.StringService.All;
            }
        }

        public UserPermission RepairedBy
        {
            get
            {
                return repairedBy;
            }
            set
            {
                SetProperty(ref repairedBy, value);
            }
        }

        public string RepairedByName
        {
            get
            {
                if (repairedBy != null)
                    return repairedBy.Name;
                return ViewModels.ViewModelBase.StringService.All;
            }
        }

        public SubmissionPeriod Period
        {
            get
            {
                return period;
            }
            set
            {
                SetProperty(ref period, value);
            }
        }

        private bool includeFixedStatus;
        public bool IncludeFixedStatus
        {
            get
            {
                return includeFixedStatus;
            }
            set
            {
                SetProperty(ref includeFixedStatus, value);
            }
        }

        private bool cannotBeUsed;
        public bool CannotBeUsed
        {
            get
            {
                return cannotBeUsed;
            }
            set
            {
                SetProperty(ref cannotBeUsed, value);
            }
        }


        /// <summary>
        /// Every chosen object is rebuilt from its id and name, plus AlternativeId for users, so
        /// the copy shares no objects with this filter. The backup is not copied.
        /// </summary>
        public object Clone()
        {
            var newFilter = new FaultReportsFilter();
            
            if (status != null)
                newFilter.Status = new FaultReportStatus { Id = status.Id, Name = status.Name };

            if (category != null)
                newFilter.Category = new MachineCategory { Id = category.Id, Name = category.Name };

            if (machine != null)
                newFilter.Machine = new Machine { Id = machine.Id, Name = machine.Name };

            // This runs before the submitter copy because the SubmittedByVisible setter may set
            // the clone's submitter to the current user. The lines after it then overwrite that
            // with this filter's own submitter, or null.
            newFilter.SubmittedByVisible = SubmittedByVisible;
            if (submittedBy != null)
                newFilter.SubmittedBy = new Projects.UserPermission { 
                    Id = submittedBy.Id, Name = submittedBy.Name, AlternativeId = submittedBy.AlternativeId
                };
            else
                newFilter.SubmittedBy = null;
            
            if (repairedBy != null)
                newFilter.RepairedBy = new Projects.UserPermission { 
                    Id = repairedBy.Id, Name = repairedBy.Name, AlternativeId = repairedBy.AlternativeId 
                };

            if (period != null)
                newFilter.Period = new SubmissionPeriod { Id = period.Id, Name = period.Name };

            newFilter.CannotBeUsed = cannotBeUsed;
            newFilter.IncludeFixedStatus = includeFixedStatus;

            return newFilter;
        }

        public bool Equals()
        {
            return Equals(backup);
        }

        /// <summary>
        /// Status, category, machine and period match by Id, and users match by AlternativeId. Null
        /// on both sides counts as equal, and null on one side counts as different. Of the two
        /// flags, only cannotBeUsed is compared.
        /// </summary>
        public bool Equals(FaultReportsFilter other)
        {
            if (other == null)
                return false;

            if (status != null && other.status == null)
                return false;
            if (status == null && other.status != null)
                return false;
            if (status != null && other.status != null)
                if (status.Id != other.status.Id)
                    return false;
            
            if (category != null && other.category == null)
                return false;
            if (category == null && other.category != null)
                return false;
            if (category != null && other.category != null)
                if (category.Id != other.category.Id)
                    return false;
            
            if (machine != null && other.machine == null)
                return false;
            if (machine == null && other.machine != null)
                return false;
            if (machine != null && other.machine != null)
                if (machine.Id != other.machine.Id)
                    return false;

            if (submittedBy != null && other.submittedBy == null)
                return false;
            if (submittedBy == null && other.submittedBy != null)
                return false;
            if (submittedBy != null && other.submittedBy != null)
                if (submittedBy.AlternativeId != other.submittedBy.AlternativeId)
                    return false;

            if (repairedBy != null && other.repairedBy == null)
                return false;
            if (repairedBy == null && other.repairedBy != null)
                return false;
            if (repairedBy != null && other.repairedBy != null)
                if (repairedBy.AlternativeId != other.repairedBy.AlternativeId)
                    return false;

            if (period != null && other.period == null)
                return false;
            if (period == null && other.period != null)
                return false;
            if (period != null && other.period != null)
                if (period.Id != other.period.Id)
                    return false;

            if (cannotBeUsed != other.cannotBeUsed)
                return false;

            return true;
        }

        /// <summary>
        /// Stored by reference, so later changes to the passed filter change what Equals() and
        /// RestoreBackup see.
        /// </summary>
        public void SetBackup(ref FaultReportsFilter backup)
        {
            this.backup = backup;
        }

        /// <summary>
        /// Fields are written directly, so no property notifications fire. The clone taken last
        /// becomes the backup, so Equals() returns true until a choice changes.
        /// </summary>
        public void Reset()
        {
            status = null;
            submittedBy = null;
            repairedBy = null;
            // Entry 0 of the list is the id 0 period labelled All. Reading Items also rebuilds the
            // shared list.
            period = SubmissionPeriod.Items[0] as SubmissionPeriod;
            category = null;
            machine = null;
            cannotBeUsed = false;
            includeFixedStatus = false;
            backup = (FaultReportsFilter)this.Clone();
        }

        /// <summary>
        /// Values go through the setters so that bindings are notified. They are copied into new
        /// objects so later edits cannot alter the backup. IncludeFixedStatus and
        /// SubmittedByVisible keep their current values.
        /// </summary>
        public void RestoreBackup()
        {
            if (backup.status != null)
                Status = new FaultReportStatus { Id = backup.status.Id, Name = backup.status.Name };
            else
                Status = null;

            if (backup.category != null)
                Category = new MachineCategory { Id = backup.category.Id, Name = backup.category.Name };
            else
                Category = null;

            if (backup.machine != null)
                Machine = new Machine { Id = backup.machine.Id, Name = backup.machine.Name };
            else
                Machine = null;

            if (backup.submittedBy != null)
                SubmittedBy = new Projects.UserPermission { 
                    Id = backup.submittedBy.Id, 
                    Name = backup.submittedBy.Name, 
                    AlternativeId = backup.submittedBy.AlternativeId 
                };
            else
                SubmittedBy = null;

            if (backup.repairedBy != null)
                RepairedBy = new Projects.UserPermission { 
                    Id = backup.repairedBy.Id, 
                    Name = backup.repairedBy.Name, 
                    AlternativeId = backup.repairedBy.AlternativeId 
                };
            else
                RepairedBy = null;

            if (backup.period != null)
                Period = new SubmissionPeriod { 
                    Id = backup.period.Id, 
                    Name = backup.period.Name 
                };
            else
                Period = null;

            CannotBeUsed = backup.cannotBeUsed;
        }
    }

    /// <summary>
    /// A named period option. It is compared and ordered by Id, and its selection flag is raised
    /// through SetProperty.
    /// </summary>
    public class SubmissionPeriod : BaseINamed
    {
        private bool isSelected;
        public override bool LogicAttributeIsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                SetProperty(ref isSelected, value);
            }
        }

        public override string AlternativeId
        {
            get; set;
        }

        public override int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public override string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// A null other sorts before this period.
        /// </summary>
        public override int CompareTo(INamed other)
        {
            if (other == null)
                return 1;

            return this.Id.CompareTo(other.Id);
        }

        public override bool Equals(INamed other)
        {
            if (other == null)
                return false;

            return id.Equals(other.Id);
        }

        /// <summary>
        /// Every read of Items empties this one static collection and refills it with four new
        /// entries: ids 0, 7, 30 and 365, paired with the All, Last7Days, LastMonth and LastYear
        /// labels. Entries taken from an earlier read are no longer in the list, so periods should
        /// be matched by Id, as Equals does.
        /// </summary>
        private static System.Collections.ObjectModel.ObservableCollection<INamed> items;
        public static System.Collections.ObjectModel.ObservableCollection<INamed> Items
        {
            get
            {
                if (items == null)
                {
                    items = new System.Collections.ObjectModel.ObservableCollection<INamed>();
                }
                else
                {
                    items.Clear();
                }

                items.Add(new SubmissionPeriod { id = 0, Name = ViewModels.ViewModelBase.StringService.All });
                items.Add(new SubmissionPeriod { id = 7, Name = ViewModels.ViewModelBase.StringService.Last7Days });
                items.Add(new SubmissionPeriod { id = 30, Name = ViewModels.ViewModelBase.StringService.LastMonth });
                items.Add(new SubmissionPeriod { id = 365, Name = ViewModels.ViewModelBase.StringService.LastYear });
                return items;
            }
        }
    }

    public class FaultReportStatus : BaseINamed
    {
        private static FaultReportStatus allStatus;
        /// <summary>
        /// The static constructor runs once, so All always returns the same instance with id -1.
        /// Its label is read from StringService at that moment.
        /// </summary>
        static FaultReportStatus()
        {
            allStatus = new FaultReportStatus { id = -1, Name = ViewModels.ViewModelBase.StringService.All };
        }

        public static FaultReportStatus All
        {
            get
            {
                return allStatus;
            }
        }
    }
}
