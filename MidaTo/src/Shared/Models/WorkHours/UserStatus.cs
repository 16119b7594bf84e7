/*
 * Holds a status on a project in two parts. The current state (OldStatus, ValidUntilOld) is
 * serialized; the pending change being edited is NewStatus, ValidUntilNew, NumberOfDays and
 * Comment. Choosing NewStatus drives the ShowValidUntil and ShowNumberOfDays flags, and
 * NumberOfDays extends ValidUntilNew. Equals() compares the instance with a backup given to
 * SetBackup, checking only the project and the pending-change fields.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Orders;

namespace MidaTo.Shared.Models.WorkHours
{
    public class UserStatus : BindableBase, IEquatable<UserStatus>, ICloneable
    {
        /// <summary>
        /// Starts at minus one second, and NumberOfDays adds whole days onto it, so two days gives
        /// one day, 23:59:59.
        /// </summary>
        private TimeSpan validUntilNew = TimeSpan.FromSeconds(-1);

        UserStatus backup;

        private ProjectBase project;
        private OnProjectStatus newStatus;
        private OnProjectStatus oldStatus;
        private int? numberOfDays;
        private string comment;
        private bool showValidUntil;
        private bool showNumberOfDays;

        public ProjectBase Project
        {
            get { return project; }
            set { SetProperty(ref project, value); }
        }

        [JsonProperty("Status")]
        public OnProjectStatus OldStatus
        {
            get { return oldStatus; }
            set { SetProperty(ref oldStatus, value); }
        }

        public OnProjectStatus NewStatus
        {
            get { return newStatus; }
            set
            {
                SetProperty(ref newStatus, value);
                // A null status hides the valid-until input without touching ShowNumberOfDays. An
                // absence status hides it and shows the day count instead, and any other status
                // hides the day count.
                if (value == null || value.Absence)
                {
                    ShowValidUntil = false;
                    if (value != null)
                    {
                        ShowNumberOfDays = true;
                    }
                }
                else
                {
                    if (value != null)
                    {
                        ShowValidUntil = value.Id != 5; //5 = OnProjectStatus.InformationStatusTypes.Free
                    }

                    ShowNumberOfDays = false;
                }
            }
        }

        private DateTime validUntilOld;
        private string oldName;

        [JsonProperty("ValidUntil")]
        public DateTime ValidUntilOld
        {
            get { return validUntilOld; }
            set
            {
                // The change notification uses the name ValidUntil, which is also what
                // ValidUntilNew raises and the JSON name of this property. IsValid is re-raised
                // because it depends on this value.
                SetProperty(ref validUntilOld, value, "ValidUntil");
                OnPropertyChanged(nameof(IsValid));
            }
        }

        /// <summary>
        /// Builds the display text for the current status. Valid and not free gives ValidUntil plus
        /// the time; valid and free gives the bare Valid text; expired gives Expired plus the time.
        /// </summary>
        public string ValidUntilOldName {
            get {
                bool valid = IsValid;
                var prefixString = valid ? ViewModelBase.StringService.Valid : ViewModelBase.StringService.Expired;
                oldName = string.Empty;
                var now = DateTime.Now;
                var isFree = this.oldStatus != null && this.oldStatus.Id == 5; //free status skips "available at ..."
                // A value less than one day ahead, including any time in the past, prints hours
                // and minutes only. For example, a value at 17:05 three hours from now gives "
                // 17:05", while two days ahead gives day, month, the full year and the time.
                var useOnlyTime = this.validUntilOld.Subtract (now).TotalDays < 1;
                string dateFormatPattern = (!useOnlyTime) ? " {0:00}.{1:00}.{2:00} {3:00}:{4:00}" : " {0:00}:{1:00}";
                string dateString = string.Empty;

                if (valid) {
                    if (!isFree) {
                        prefixString = ViewModelBase.StringService.ValidUntil;

                        if (useOnlyTime){
                            dateString = String.Format(dateFormatPattern, 
                            this.validUntilOld.Hour, this.validUntilOld.Minute);
                        } else {
                            dateString = String.Format(dateFormatPattern, 
                                                       this.validUntilOld.Day, this.validUntilOld.Month, 
                                                       this.validUntilOld.Year, this.validUntilOld.Hour, 
                                                       this.validUntilOld.Minute);
                        }
                    } 
                } else {
                    if (useOnlyTime) {
                        dateString = String.Format(dateFormatPattern, 
                                                       this.validUntilOld.Hour, this.validUntilOld.Minute);
                    } else {
                        dateString = String.Format(dateFormatPattern, 
                                                       this.validUntilOld.Day, this.validUntilOld.Month, 
                                                       this.validUntilOld.Year, this.validUntilOld.Hour, 
                                                       this.validUntilOld.Minute);
                    }
                }
                oldName = prefixString + dateString;
                return oldName;
            }
        }

        public bool IsValid {
            get
            {
                var now = DateTime.Now;
                // Requires a time strictly later than the current local time, so a value equal to
                // now already counts as expired.
                return this.validUntilOld.Subtract(now).TotalSeconds > 0;
            }
        }

        public TimeSpan ValidUntilNew
        {
            get { return validUntilNew; }
            set { SetProperty(ref validUntilNew, value, "ValidUntil"); }
        }

        public int? NumberOfDays
        {
            get { return numberOfDays; }
            set
            {
                SetProperty(ref numberOfDays, value);
                if (numberOfDays.HasValue)
                {
                    // Adds to the field without resetting it and without a change notification, so
                    // assigning 2 and then 3 leaves five days minus one second; null adds nothing.
                    validUntilNew = validUntilNew.Add(TimeSpan.FromDays(numberOfDays.Value));
                }
            }
        }

        public string Comment
        {
            get { return comment; }
            set { SetProperty(ref comment, value); }
        }

        public bool ShowValidUntil
        {
            get { return showValidUntil; }
            private set { SetProperty(ref showValidUntil, value); }
        }

        public bool ShowNumberOfDays
        {
            get { return showNumberOfDays; }
            private set { SetProperty(ref showNumberOfDays, value); }
        }

        public UserStatus()
        {
        }

        /// <summary>
        /// A new, empty status: no project and no old or new status chosen.
        /// </summary>
        public static UserStatus None
        {
            get { return new UserStatus(); }
        }

        public object Clone()
        {
            var clone = new UserStatus();

            // The copy is a new Project or Order that carries over only Id, Name, IsOrder,
            // ProjectType and, for projects, HasSubProjects.
            if (project != null)
            {
                switch (project.ProjectType)
                {
                    case ProjectBaseType.Project:
                        clone.project = new Project();
                        break;
                    case ProjectBaseType.Order:
                        clone.project = new Order();
                        break;
                }

                clone.project.Id = project.Id;
                clone.project.Name = project.Name;
                clone.project.IsOrder = project.IsOrder;
                clone.project.ProjectType = project.ProjectType;


                if (project is Project)
                    (clone.Project as Project).HasSubProjects = (project as Project).HasSubProjects;
            }

            // Status copies keep only Id and Name and are written to the fields directly, so the
            // NewStatus setter does not run and the clone's Show flags stay false.
            if (oldStatus != null)
            {
                clone.oldStatus = new OnProjectStatus();
                clone.oldStatus.Id = oldStatus.Id;
                clone.oldStatus.Name = oldStatus.Name;
            }

            if (newStatus != null)
            {
                clone.newStatus = new OnProjectStatus();
                clone.newStatus.Id = newStatus.Id;
                clone.newStatus.Name = newStatus.Name;
            }

            // ValidUntilNew already contains the days, so the days are copied into the field
            // directly and the NumberOfDays setter does not add them again.
            clone.ValidUntilNew = ValidUntilNew;
            clone.ValidUntilOld = ValidUntilOld;
            clone.numberOfDays = numberOfDays;
            clone.Comment = comment;

            return clone;
        }

        /// <summary>
        /// Returns false until SetBackup has been called with a non-null status.
        /// </summary>
        public bool Equals()
        {
            return Equals(backup);
        }

        public void SetBackup(ref UserStatus backup)
        {
            this.backup = backup;
        }

        /// <summary>
        /// Compares project Id, new status Id, ValidUntilNew, NumberOfDays and Comment (ordinal);
        /// OldStatus, ValidUntilOld and status names are not compared. A null project or new status
        /// on only one side makes the two unequal.
        /// </summary>
        public bool Equals(UserStatus other)
        {
            if (other == null)
                return false;

            if (this.project != null && other.project == null)
                return false;

            if (this.project == null && other.project != null)
                return false;

            if (this.project != null && other.project != null)
            {
                if (!this.project.Id.Equals(other.project.Id))
                    return false;
            }

            if (this.newStatus != null && other.newStatus == null)
                return false;

            if (this.newStatus == null && other.newStatus != null)
                return false;

            if (this.newStatus != null && other.newStatus != null)
            {
                if (!this.newStatus.Id.Equals(other.newStatus.Id))
                    return false;
            }
                
            if (!validUntilNew.Equals(other.validUntilNew))
                return false;
            
            if (!numberOfDays.Equals(other.numberOfDays))
                return false;

            if (this.comment != other.comment)
                return false;

            return true;
        }
    }
}
