/*
 * Holds one time registration (times, break, project chain, wage, allowance, machines and
 * additions) and works out its net hours. Most setters store the value through SetProperty,
 * compare the whole item with the snapshot given to SetBackup, and pass the result to Track. Track
 * updates Changed and raises EditStateChanged unless a cascade reset has muted it. The time and
 * break setters recalculate through CalculateSum, which may clamp the hour-bank transfer and post
 * a message through the shared WorkHoursViewModel. Clone and CopyFrom rebuild referenced objects
 * field by field, and the Backup/Restore methods keep snapshots of machines and additions. The
 * expected order is to build or clone the item, fill it, then call SetBackup, which turns on
 * hour-bank messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaTo.Shared;
using MidaTo.Shared.Models.Allowances;
using MidaTo.Shared.Models.Departments;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Services;
using Newtonsoft.Json;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.Wage;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.WorkHours
{
    /// <summary>
    /// Equality for edit tracking comes from Equals(WorkhourItem), which compares ids and values of
    /// chosen fields rather than references. Clone gives a detached copy with fresh nested objects.
    /// </summary>
    public class WorkhourItem : ItemBase, ICloneable, IEquatable<WorkhourItem>
    {
        /// <summary>
        /// Change if the item has or is to be edited.
        /// </summary>
        public event OnEditStateChanged EditStateChanged;
        /// <summary>
        /// Only the Date setter raises DateChanged, and only when the date really changes while
        /// IsTracking is true. It passes the base date field as it stands after the write.
        /// </summary>
        public event OnCurrentItemDateChanged DateChanged;
        public event OnCurrentItemTimeChanged TimeChanged;

        /// <summary>
        /// Both times start at -1 second to mark them as unset. TimeSum and the Name format depend
        /// on this value.
        /// </summary>
        private TimeSpan timeFrom = TimeSpan.FromSeconds(-1);
        private TimeSpan timeTo = TimeSpan.FromSeconds(-1);

        /// <summary>
        /// Holds a reference to this instance, so that SetBreak can take it by ref. A property or
        /// "this" cannot be passed by ref.
        /// </summary>
        private WorkhourItem self;
        /// <summary>
        /// When true, the TimeFrom and TimeTo setters skip WorkHoursViewModel.SetBreak. SetBackup
        /// sets it back to false.
        /// </summary>
        private bool suppressAutoBreak;
        /// <summary>
        /// The net hours after the midnight wrap and break, written by CalculateSum. The TimeSum
        /// getter hides this value while either time is still unset.
        /// </summary>
        private TimeSpan timeSum;
        private ProjectInner project;
        private bool isEditing;
        /// <summary>
        /// null means no daily hours are given. DisplayDailyWorkingHours then shows an empty
        /// string, and TotalAbsenceTime uses zero for a series.
        /// </summary>
        private TimeSpan? dailyWorkingHours;
        /// <summary>
        /// The RegType setter writes zero straight into this field, so that reset raises no
        /// notification and no Track.
        /// </summary>
        private TimeSpan hoursPrDay;
        private bool isSeries;
        private bool includeWeekend;
        private DateTime? seriesEndDate;
        private bool isAbsence;
        /// <summary>
        /// Kept in step with isAbsence. The IsAbsence setter writes it through RegType, and the
        /// RegType setter writes isAbsence back.
        /// </summary>
        private HoursRegistrationType regType;

        /// <summary>
        /// Copied into HasChangeLog by the IsEdited setter.
        /// </summary>
        private bool isEdited;
        private bool showWorkDescription = true;
        private string comment;
        private bool adminAttested;
        private bool foremanAttested;
        private bool projAdminAttested;
        private string adminComment;
        private List<WorkhourChangeLog> changeLog;
        private WorkDescription workDescription;
        private WorkDescriptionCategory workDescriptionCategory;
        private Element element;
        private SubProject subProject;
        private Department department;
        private Area area;

        private bool useBreak;
        private Output wage;

        private DayTimeItem dayTime;

        private WorkHourType type;

        private Allowance allowance;
        private bool showWageToUser;
        private bool allowAbsence = false;
        private bool showWorkhourType;
        private bool showHourBank;
        private bool showDepartment;
        private bool showWorkDescriptionCategory;
        private bool showAllowance;
        private bool showAllowanceComment;
        private bool showMachineHours;
        private bool showChangeLog;
        private bool showAdminComment;
        private bool showDayTime;
        private bool isTracking;
        private bool isChanged;
        private ObservableList<Machine> machines;
        private List<Addition> wageAdditions;
        private List<UnitAddition> unitAdditions;
        private TimeSpan hoursToHourBank;
        private bool showWageAddition;
        private bool showUnitAddition;
        private int maxMachineCount;
        private TimeSpan breakLength;
        /// <summary>
        /// The sum of the machine driving times. It is filled only by CalculateMachineTotalHours
        /// and is not serialized.
        /// </summary>
        private TimeSpan machinesTotalHours = TimeSpan.Zero;
        private bool showDailyWorkingHours;
        private string wageComment;
        private bool showWageComment;
        private string allowanceComment;
        private string dccNumber;
        private bool showDccNumber;
        private bool showSubProject;
        /// <summary>
        /// These arrays hold references taken by BackupWageAdditions and BackupUnitAdditions. They
        /// stay null until the first backup, so a restore before any backup leaves the list empty.
        /// </summary>
        private Addition[] wageAdditionsBackup;
        private UnitAddition[] unitAdditionsBackup;
        private bool showComment;
        /// <summary>
        /// Holds the result of the last Track call: true when the item differed from backup at that
        /// moment.
        /// </summary>
        private bool changed;
        /// <summary>
        /// The snapshot that most setters compare against. It stays null until SetBackup is called,
        /// and Equals(null) returns false, so before then each tracked set reports the item as
        /// changed.
        /// </summary>
        private WorkhourItem backup;
        /// <summary>
        /// Set around the cascade resets in the Project, SubProject, Allowance and Wage setters.
        /// The nested setters then still update Changed but do not raise EditStateChanged.
        /// </summary>
        private bool suppressTrackEvent;
        private bool showArea;
        /// <summary>
        /// Written by CheckNullReg from the two times, or by the IsNullRegistration setter.
        /// </summary>
        private bool isNullRegistration;
        private ObservableList<Machine> machinesBackup;
        private bool subProjectRequired;
        private bool requiredMachine;
        /// <summary>
        /// Recomputed by the WorkDescriptionCategory setter from the category's elements and the
        /// Element rule.
        /// </summary>
        private bool showElement;

        /// <summary>
        /// Setting if the time registration activity should sttay or go back
        /// when saving.
        /// </summary>
        public static bool PreserveActivityState;
        /// <summary>
        /// Unlike the other attestation fields, this one never feeds IsLocked.
        /// </summary>
        private bool externalApproverAttested;

        /// <summary>
        /// Places the registration at the item level of the hierarchy, beneath its grouping
        /// parents.
        /// </summary>
        public override HierarchyLevel Level
        {
            get
            {
                return HierarchyLevel.Item;
            }
        }

        /// <summary>
        /// The first field Equals checks. Clone and CopyFrom copy it as is.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The setter writes through the base property and does not call Track. A date change
        /// therefore updates Changed only when a later tracked setter runs the comparison again.
        /// </summary>
        public override DateTime Date
        {
            get
            {
                return base.Date;
            }
            set
            {
                if (base.Date != value)
                {
                    base.Date = value;
                    if (isTracking)
                    {
                        DateChanged?.Invoke(date);
                    }
                }
            }
        }

        public TimeSpan TimeFrom
        {
            get
            {
                return timeFrom;
            }
            set
            {
                // The automatic break is applied only on a real change, only while tracking, and
                // only when it is not suppressed. The tracking, sum and null-registration steps
                // below run on every set, even when the value is the same.
                if (!timeFrom.Equals(value))
                {

                    SetProperty(ref timeFrom, value);
                    if (isTracking && !suppressAutoBreak)
                    {
                        // Whatever SetBreak changes on the item happens before the Track and
                        // CalculateSum steps below, so both see the break it left.
                        WorkHoursViewModel.Instance.SetBreak(ref self);
                    }
                }
                // The comparison with the stored copy has to come after the new value is stored,
                // otherwise the edit state would show the old value.
                var equals = this.Equals(backup);
                Track(ref equals);
                // The sum is recalculated on each set, so even an unchanged time refreshes
                // TimeSum, TimeTotal and Name.
                CalculateSum();
                // While JSON is loading, the null-registration check is skipped. During loading a
                // 00:00 time could be seen before its partner time arrives, and the check would
                // wrongly wipe the break.
                if (!Deserializing)
                {
                    CheckNullReg();
                }

            }
        }

        /// <summary>
        /// Both times at exactly 00:00 mark a null registration. The break is forced to zero so
        /// that the sum stays at zero.
        /// </summary>
        public void CheckNullReg()
        {
            // The flag is written to the field rather than through IsNullRegistration, so the
            // setter's zeroing of times and hour bank does not run here. With 00:00 to 00:00,
            // CalculateSum also gives zero, because diff is zero and timeFrom is zero, so no 24h
            // is added.
            if (timeFrom == TimeSpan.Zero && timeTo == TimeSpan.Zero)
            {
                BreakLength = TimeSpan.Zero;
                this.isNullRegistration = true;
            }
            else
            {
                this.isNullRegistration = false;
            }
        }

        public TimeSpan TimeTo
        {
            get
            {
                return timeTo;
            }
            set
            {
                // The same sequence as TimeFrom: a possible automatic break on a real change, then
                // Track, then the sum, then the null-registration check outside loading.
                if (!timeTo.Equals(value))
                {
                    SetProperty(ref timeTo, value);
                    if (isTracking && !suppressAutoBreak)
                    {
                        WorkHoursViewModel.Instance.SetBreak(ref self);
                    }
                }
                var equals = this.Equals(backup);
                Track(ref equals);
                CalculateSum();
                if (!Deserializing)
                {
                    CheckNullReg();
                }
            }
        }

        /// <summary>
        /// When both times are equal and not 00:00, such as 07:00 to 07:00, diff is zero and 24h is
        /// added, so the entry counts as a full day less the break. TotalHoursWithBreak wraps only
        /// for negative differences, so in that case it stays 0. When both times are still at -1s,
        /// diff is zero and timeFrom is not zero, so the stored sum and TimeTotal become 24h less
        /// the break, and only the TimeSum getter hides this.
        /// </summary>
        public void CalculateSum()
        {
            // Overnight shifts: when the end time is before the start time, the shift is taken to
            // run past midnight. From 22:00 to 06:00 gives a difference of -16h, and adding 24h
            // gives 8h.
            var diff = timeTo.Subtract(timeFrom);
            // Gross hours as a double, before the break is taken off. For example, 22:00 to 06:00
            // gives -16, and the wrap below makes it 8.
            TotalHoursWithBreak = diff.TotalHours;
            if (diff < TimeSpan.Zero)
            {
                TotalHoursWithBreak += 24;
            }
            if (diff < TimeSpan.Zero)
            {
                diff += TimeSpan.FromHours(24);
            }
            else if (diff == TimeSpan.Zero)
            {
                if (timeFrom != TimeSpan.Zero)
                {
                    diff += TimeSpan.FromHours(24);
                }
            }

            // The break is subtracted only when it is positive. There is no lower bound, so a
            // break longer than the span leaves a negative sum. For example, 1h worked with a 2h
            // break gives -1h.
            if (breakLength.TotalMinutes > 0)
                diff = diff.Subtract(breakLength);

            // Both properties get the same net value. TimeTotal is serialized under the name
            // "TimeTotal", and TimeSum is what the getter masks while the times are unset.
            TimeSum = diff;
            TimeTotal = diff;

            // The hour-bank transfer is never allowed to exceed the net hours worked. With 6h
            // worked and 8h set for the hour bank, the hour bank is reduced to 6h. This applies
            // only to normal registrations and only when the hour-bank rule is on.
            if (regType == HoursRegistrationType.Hours && RegistrationRules.Instance.HourBank && hoursToHourBank > diff)
            {
                // SuppressTimeMessage starts as true and is cleared only by SetBackup. Until then
                // the check is skipped completely, so neither the clamp nor the message happens
                // during construction or cloning.
                if (!SuppressTimeMessage)
                {
                    // This goes through the HoursToHourBank setter, so the clamp itself runs Track
                    // against the backup.
                    HoursToHourBank = diff;
                    // The message text takes the hour bank's custom name from the view model's
                    // status, so the view model and its HourBank status have to be in place when
                    // the clamp happens.
                    string msg = string.Format(ViewModelBase.StringService.ReducedHourBank, WorkHoursViewModel.Instance.HourBank.Status.HourBankCustomName);
                    string alert = ViewModelBase.StringService.AlertInformation;
                    WorkHoursViewModel.Instance.PostNewMessage(msg, alert);
                }
            }
            // Name is built from the times, so the list text has to be refreshed after every
            // recalculation.
            OnPropertyChanged("Name");
        }

        public TimeSpan TimeSum
        {
            // A time of -1s is the "not yet set" value given to both times by the field
            // initialisers. While either time is unset the sum reads as zero, whatever was last
            // stored.
            get
            {
                if (timeFrom < TimeSpan.Zero || timeTo < TimeSpan.Zero)
                {
                    return TimeSpan.Zero;
                }
                return timeSum;
            }
            set
            {
                SetProperty(ref timeSum, value);
            }
        }

        /// <summary>
        /// The setter is private, so the value changes only through CalculateMachineTotalHours.
        /// Each write also refreshes the display string.
        /// </summary>
        [JsonIgnore]
        public TimeSpan MachinesTotalHours
        {
            get
            {
                return machinesTotalHours;
            }
            private set
            {
                SetProperty(ref machinesTotalHours, value);
                OnPropertyChanged(nameof(MachinesTotalHoursDisplay));
            }

        }

        /// <summary>
        /// The display text is built on each read from the field, in the time-registration format.
        /// </summary>
        [JsonIgnore]
        public string MachinesTotalHoursDisplay => TimeHelper.DisplayTimeRegistrationFormat(machinesTotalHours);

        public ProjectInner Project
        {
            get
            {
                return project;
            }
            // The old project is kept before SetProperty, so the sub-project reset below runs
            // only when the project really changes.
            set
            {
                var oldProject = project;
                SetProperty(ref project, value);
                bool equals = this.Equals(backup);
                Track(ref equals);
                // Cascade resets run with the edit-state event muted, so that the listener gets
                // only the single notification raised above.
                suppressTrackEvent = true;
                if (oldProject != value)
                {
                    // The SubProject setter in turn clears Area when the sub-project changes, so a
                    // new project clears both the sub-project and the area. Both resets run Track
                    // while the event is muted.
                    SubProject = null;
                }
                suppressTrackEvent = false;
                // Name includes the project name, so the list text has to be refreshed here.
                OnPropertyChanged("Name");
            }
        }

        public Allowance Allowance
        {
            get
            {
                return allowance;
            }
            set
            {
                SetProperty(ref allowance, value);
                var equals = this.Equals(backup);
                Track(ref equals);
                if (value != null)
                {
                    // The allowance's own comment is copied in first, and the check below may
                    // clear it again. For example, an allowance with no comment and no comment
                    // requirement ends with AllowanceComment null.
                    AllowanceComment = value.Comment;
                }
                suppressTrackEvent = true;
                // The comment is kept only when the allowance requires a comment or comes with one
                // of its own. Clearing the allowance also clears its comment.
                if (allowance == null || (allowance != null && !allowance.IsCommentRequired && string.IsNullOrEmpty(allowance.Comment)))
                {
                    AllowanceComment = null;
                }
                if (allowance != null)
                {
                    // Clearing the allowance leaves ShowAllowanceComment as it was. Only a
                    // non-null allowance sets the flag.
                    ShowAllowanceComment = allowance.IsCommentRequired;
                }
                suppressTrackEvent = false;
            }
        }

        public string AllowanceComment
        {
            get
            {
                return allowanceComment;
            }
            set
            {
                SetProperty(ref allowanceComment, value);
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        /// <summary>
        /// Compared by Id in Equals. The WorkDescriptionCategory setter may clear it when the
        /// category changes.
        /// </summary>
        public WorkDescription WorkDescription
        {
            get
            {
                return workDescription;
            }
            set
            {
                SetProperty(ref workDescription, value);
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        public WorkDescriptionCategory WorkDescriptionCategory
        {
            get
            {
                return workDescriptionCategory;
            }
            // The old category id is taken before assignment, so the code can tell whether the
            // category really changed. -1 stands for "none before".
            set
            {
                var id = -1;
                if (workDescriptionCategory != null)
                {
                    id = workDescriptionCategory.Id;
                }
                // A null category also counts as different from any real one here, because id
                // stays -1 and a real category has an Id.
                SetProperty(ref workDescriptionCategory, value);
                if (workDescriptionCategory != null)
                {
                    // Changing to a different category drops the activity and element that
                    // belonged to the old category, unless the user chose to keep the activity
                    // state. Setting the same category again keeps them.
                    if (workDescription != null && id != workDescriptionCategory.Id && !PreserveActivityState)
                    {
                        // This reset goes through the WorkDescription setter, and here the event
                        // is not muted. That setter raises its own EditStateChanged before the one
                        // at the end of this setter.
                        WorkDescription = null;
                    }

                    var hasElements = workDescriptionCategory.Elements != null && workDescriptionCategory.Elements.Count > 0;

                    if (element != null && id != workDescriptionCategory.Id && !PreserveActivityState)
                    {
                        // The Element setter does not call Track, so this reset is reflected only
                        // by the Track call at the end of this setter.
                        Element = null;
                    }

                    // An element picker is shown only when the category has elements and the
                    // element rule is turned on.
                    ShowElement = hasElements && RegistrationRules.Instance.Element;
                }
                else
                {
                    // Clearing the category hides the element picker and drops the work
                    // description, but leaves Element as it is.
                    ShowElement = false;
                    if (workDescription != null)
                    {
                        WorkDescription = null;
                    }
                }
                // The comparison runs after the nested resets, so it covers the category together
                // with any activity or element it cleared.
                var equals = this.Equals(backup);
                Track(ref equals);

            }
        }

        /// <summary>
        /// Plain ids carried beside the objects. Clone copies them, while Equals and CopyFrom do
        /// not use them.
        /// </summary>
        public int? WorkDescriptionCategoryId { get; set; }
        public int? ElementId { get; set; }

        /// <summary>
        /// There is no Track call here, so setting only the element leaves Changed unchanged until
        /// another tracked setter runs. Equals does compare element ids at that point.
        /// </summary>
        public Element Element
        {
            get
            {
                return element;
            }
            set
            {
                SetProperty(ref element, value);
            }
        }

        /// <summary>
        /// Compared by Id in Equals. Project changes clear it through the Project setter.
        /// </summary>
        public SubProject SubProject
        {
            get
            {
                return subProject;
            }
            set
            {
                var oldSubProject = subProject;
                SetProperty(ref subProject, value);
                var equals = this.Equals(backup);
                Track(ref equals);
                suppressTrackEvent = true;
                // This compares the old value with the new one, so the area reset below runs only
                // when the sub-project really changes.
                if (oldSubProject != value)
                {
                    // The Area setter runs Track while the event is muted. Like SubProject, it is
                    // compared by Id in Equals.
                    Area = null;
                }
                suppressTrackEvent = false;
            }
        }

        /// <summary>
        /// Compared by Id in Equals, and it has no cascades.
        /// </summary>
        public Department Department
        {
            get
            {
                return department;
            }
            set
            {
                SetProperty(ref department, value);
                bool equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        /// <summary>
        /// The wage's own comment is copied in before the resets below, the same way the Allowance
        /// setter works.
        /// </summary>
        public Output Wage
        {
            get
            {
               return wage;
            }
            set
            {
                SetProperty(ref wage, value, "Wage");
                var equals = this.Equals(backup);
                Track(ref equals);
                if (value != null)
                {
                    WageComment = value.Comment;
                }
                suppressTrackEvent = true;
                // Wage resets happen in order: the comment first, then the daytime. A chosen wage
                // always clears DayTime, so a daytime has to be chosen again after every wage
                // change.
                if (wage == null || (wage != null && !wage.IsCommentRequired && string.IsNullOrEmpty(wage.Comment)))
                {
                    WageComment = null;
                    ShowWageComment = false;
                }
                if (wage == null || (wage != null && !wage.IsDaytime))
                {
                    DayTime = null;
                    ShowDayTime = false;
                }
                // For example, a wage with IsDaytime true, no comment requirement and no comment
                // ends with ShowDayTime true, ShowWageComment false, WageComment null and DayTime
                // null.
                if (wage != null)
                {
                    ShowDayTime = wage.IsDaytime;
                    ShowWageComment = wage.IsCommentRequired;
                    DayTime = null;
                }
                suppressTrackEvent = false;
            }
        }

        /// <summary>
        /// A plain id copied by Clone. Equals compares the DayTime object, not this id.
        /// </summary>
        public int? DaytimeId { get; set; }

        /// <summary>
        /// The setter calls Track even though Equals does not compare this flag, so it only reports
        /// the current comparison again.
        /// </summary>
        public bool ShowDayTime
        {
            get
            {
                // The global Daytime rule overrides the flag for each item.
                if (!RegistrationRules.Instance.Daytime)
                {
                    return false;
                }
                return showDayTime;
            }
            set
            {
                SetProperty(ref showDayTime, value);
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        /// <summary>
        /// Compared by Id in Equals. The Wage setter clears it after each wage assignment.
        /// </summary>
        public DayTimeItem DayTime
        {
            get
            {
                return dayTime;
            }
            set
            {
                SetProperty(ref dayTime, value);
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        /// <summary>
        /// Equals compares this with string.Equals, which is case-sensitive, so "abc" and "ABC"
        /// count as different.
        /// </summary>
        public string WageComment
        {
            get
            {
               return wageComment;
            }
            set
            {
                SetProperty(ref wageComment, value, "WageComment");
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        /// <summary>
        /// Compared by Id in Equals, with null on one side only counting as a difference.
        /// </summary>
        public WorkHourType Type
        {
            get
            {
                return type;
            }
            set
            {
                SetProperty(ref type, value);
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        /// <summary>
        /// Compared by Id in Equals. It is cleared when the sub-project changes.
        /// </summary>
        public Area Area
        {
            get
            {
                return area;
            }
            set
            {
                SetProperty(ref area, value);
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        /// <summary>
        /// A UI state flag. It does not call Track and is not compared in Equals.
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return isEditing;
            }
            set
            {
                SetProperty(ref isEditing, value);
            }
        }

        /// <summary>
        /// For example, 07:00 to 15:30 on a project named X gives "07:00 - 15:30" on the first line
        /// and "X" on the second. A null project shows "Unknown Project".
        /// </summary>
        public override string Name
        {
            get
            {
                if (isEmpty)
                {
                    return ViewModelBase.StringService.AddNewRegistration;
                }
                // The format uses the Hours and Minutes of each time. A time of -1s, meaning
                // unset, would show as negative parts.
                return string.Format("{0:00}:{1:00} - {2:00}:{3:00}\n{4}", timeFrom.Hours, timeFrom.Minutes, timeTo.Hours, timeTo.Minutes, project == null ? "Unknown Project" : project.Name);
            }
        }

        /// <summary>
        /// The setter is protected. Inside this class it is written by CalculateSum, and by Clone
        /// and CopyFrom as they copy the value over.
        /// </summary>
        [JsonProperty("TimeTotal")]
        public override TimeSpan TimeTotal {
            get
            {
                return base.TimeTotal;
            }
            protected set
            {
                base.TimeTotal = value;
            }
        }

        [JsonIgnore]
        public override double OveralTotal
        {
            get
            {
                // Rounded to one decimal for display only. The base class keeps the full value.
                return Math.Round(base.OveralTotal, 1);
            }
            set
            {
                base.OveralTotal = value;
            }
        }

        /// <summary>
        /// Serialized under the name "Break". The setter runs Track and then CalculateSum, so a new
        /// break changes TimeSum at once and may clamp the hour bank.
        /// </summary>
        [JsonProperty("Break")]
        public TimeSpan BreakLength
        {
            get
            {
                return breakLength;
            }
            set
            {
                SetProperty(ref breakLength, value);
                var equals = this.Equals(backup);
                Track(ref equals);
                CalculateSum();

            }
        }

        /// <summary>
        /// Equals compares comments with an ordinal comparison, and null on one side only counts as
        /// a difference.
        /// </summary>
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                SetProperty(ref comment, value);
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        /// <summary>
        /// Not serialized, but Equals compares it, so it counts toward the edit state.
        /// </summary>
        [JsonIgnore] public bool IsRestoreComment { get; set; }

        public bool Editable { get; set; }

        public bool IsPaid { get; set; }

        /// <summary>
        /// The setter also sets HasChangeLog to the same value.
        /// </summary>
        public bool IsEdited
        {
            get
            {
                return isEdited;
            }
            set
            {
                SetProperty(ref isEdited, value);
                HasChangeLog = isEdited;
            }
        }

        public bool IsAttestedByAdministrator
        {
            get
            {
                return adminAttested;
            }
            set
            {
                adminAttested = value;
                // Attestation flags only ever lock the item. An OR with the current state means
                // clearing a flag never unlocks it. The external approver flag does not lock at
                // all.
                IsLocked = IsLocked | adminAttested;
            }
        }

        /// <summary>
        /// Same one-way locking as the administrator flag.
        /// </summary>
        public bool IsAttestedByForeman
        {
            get
            {
                return foremanAttested;
            }
            set
            {
                foremanAttested = value;
                IsLocked = IsLocked | foremanAttested;
            }
        }

        public bool IsAttestedByProjectadministrator
        {
            get
            {
                return projAdminAttested;
            }
            set
            {
                projAdminAttested = value;
                IsLocked = IsLocked | projAdminAttested;
            }
        }

        /// <summary>
        /// A plain field write: no notification and no lock.
        /// </summary>
        public bool IsAttestedByExternalApprover
        {
            get
            {
                return externalApproverAttested;
            }
            set
            {
                externalApproverAttested = value;
            }
        }

        /// <summary>
        /// Setting this goes through RegType, which also turns series mode off and zeroes
        /// HoursPrDay. Equals compares neither, so switching between hours and absence on its own
        /// is not tracked.
        /// </summary>
        public bool IsAbsence
        {
            get
            {
                return isAbsence;
            }
            set
            {
                SetProperty(ref isAbsence, value);
                RegType = value ? HoursRegistrationType.Absence : HoursRegistrationType.Hours;
            }
        }

        /// <summary>
        /// The field is written directly, so this raises no change notification for the property
        /// itself and calls no Track. IsCommented is the only side effect.
        /// </summary>
        public string AdministrativeComment
        {
            get
            {
                return this.adminComment;
            }
            set
            {
                this.adminComment = value;
                // This is true for any non-empty string, including whitespace alone, because the
                // first test already passes for it.
                IsCommented = !string.IsNullOrEmpty(value) || !string.IsNullOrWhiteSpace(value);
            }
        }

        /// <summary>
        /// Not serialized. The type is restored from IsAbsence, whose setter runs this one.
        /// </summary>
        [JsonIgnore]
        public HoursRegistrationType RegType
        {
            get
            {
                return regType;
            }
            set
            {
                // Any type other than Normal counts as absence. Changing the type always ends
                // series mode and clears the hours per day.
                SetProperty(ref regType, value);
                isAbsence = regType != HoursRegistrationType.Hours;
                OnPropertyChanged("IsAbsence");
                // This goes through the IsSeries setter, so each type change also refreshes
                // TotalAbsenceTime and the view model's absence label.
                IsSeries = false;
                hoursPrDay = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Each change also refreshes the display string. Equals treats two nulls as equal.
        /// </summary>
        public TimeSpan? DailyWorkingHours
        {
            get
            {
                return dailyWorkingHours;
            }
            set
            {
                SetProperty(ref dailyWorkingHours, value);
                var equals = this.Equals(backup);
                Track(ref equals);
                OnPropertyChanged(nameof(DisplayDailyWorkingHours));
            }
        }

        /// <summary>
        /// Shown in the time-registration format, with an empty string when no value is set.
        /// </summary>
        public string DisplayDailyWorkingHours
        {
            get
            {
                if (!dailyWorkingHours.HasValue)
                {
                    return string.Empty;
                }
                return dailyWorkingHours.Value.DisplayTimeRegistrationFormat();
            }
        }

        /// <summary>
        /// Tracked, but not compared in Equals, so Track here reports only the state of the other
        /// fields.
        /// </summary>
        public TimeSpan HoursPrDay
        {
            get
            {
                return hoursPrDay;
            }
            set
            {
                SetProperty(ref hoursPrDay, value);
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        public bool IsSeries
        {
            get
            {
                return isSeries;
            }
            set
            {
                // IsSeries does not call Track, so switching series mode on its own does not mark
                // the item as edited.
                SetProperty(ref isSeries, value, nameof(IsSeries), false, true);
                OnPropertyChanged(nameof(TotalAbsenceTime));
                // This calls WorkHoursViewModel.Instance, and so does each RegType or IsAbsence
                // assignment, including those inside Clone and CopyFrom.
                WorkHoursViewModel.Instance.RaisePropertyChanged(nameof(WorkHoursViewModel.Instance.TotalAbsenceTimeLabel));
            }
        }

        /// <summary>
        /// Tracked, but Equals does not compare it.
        /// </summary>
        public bool IncludeWeekend
        {
            get
            {
                return includeWeekend;
            }
            set
            {
                SetProperty(ref includeWeekend, value);
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        public string TotalAbsenceTime
        {
            get
            {
                var val = string.Empty;
                if (isSeries)
                {
                    // A series shows its daily working hours. A single entry shows the raw To
                    // minus From, with no midnight wrap and no break. For example, 22:00 to 06:00
                    // shows negative here, while TimeSum shows 8h.
                    val = (dailyWorkingHours.HasValue ? dailyWorkingHours.Value : TimeSpan.Zero).DisplayTimeLettersFormat();
                }
                else
                {
                    val = timeTo.Subtract(timeFrom).DisplayTimeLettersFormat();
                }
                return val;
            }
        }

        /// <summary>
        /// Compared in Equals, where null on one side only counts as a difference.
        /// </summary>
        public DateTime? SeriesEndDate
        {
            get
            {
                return seriesEndDate;
            }
            set
            {
                SetProperty(ref seriesEndDate, value);
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        /// <summary>
        /// The setter is internal. Clone and CopyFrom write the field directly with rebuilt
        /// entries.
        /// </summary>
        public List<WorkhourChangeLog> ChangeLog
        {
            get
            {
                return changeLog;
            }
            internal set
            {
                SetProperty(ref changeLog, value);
            }
        }

        /// <summary>
        /// Replacing the list raises a notification but does not call Track. It also does not
        /// refresh MachinesTotalHours or AllowAddMachine.
        /// </summary>
        public ObservableList<Machine> Machines
        {
            get
            {
                return machines;
            }
            set
            {
                SetProperty(ref machines, value);
            }
        }

        /// <summary>
        /// A separate list from Machines, filled by BackupMachines and read by
        /// RestoreMachinesBackup.
        /// </summary>
        public ObservableList<Machine> MachinesBackup
        {
            get
            {
                return machinesBackup;
            }
            set
            {
                SetProperty(ref machinesBackup, value, "", true);
            }
        }


        /// <summary>
        /// Serialized under the singular name "WageAddition". Equals compares entries by Id and
        /// Comment after sorting.
        /// </summary>
        [JsonProperty("WageAddition")]
        public List<Addition> WageAdditions
        {
            get
            {
                return wageAdditions;
            }
            set
            {
                SetProperty(ref wageAdditions, value);
            }
        }

        /// <summary>
        /// Besides the user's input, CalculateSum writes this when it clamps the transfer down to
        /// the net hours.
        /// </summary>
        public TimeSpan HoursToHourBank
        {
            get
            {
                return hoursToHourBank;
            }
            set
            {
                SetProperty(ref hoursToHourBank, value);
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        /// <summary>
        /// Serialized under the singular name "UnitAddition". Equals compares entries by Id, Amount
        /// and Comment after sorting.
        /// </summary>
        [JsonProperty("UnitAddition")]
        public List<UnitAddition> UnitAdditions
        {
            get
            {
                return unitAdditions;
            }
            set
            {
                SetProperty(ref unitAdditions, value);
            }
        }

        /// <summary>
        /// Equals compares this value ignoring case, so "ab12" and "AB12" count as the same number.
        /// </summary>
        public string DccNumber
        {
            get
            {
                return dccNumber;
            }
            set
            {
                // Values longer than 8 characters are dropped silently, and the old number is
                // kept. null is accepted.
                if (value != null && value.Length > 8)
                {
                    return;
                }
                SetProperty(ref dccNumber, value);
                var equals = this.Equals(backup);
                Track(ref equals);
            }
        }

        /// <summary>
        /// These flags are set only from inside the assembly. They are not compared in Equals and
        /// are not copied by Clone.
        /// </summary>
        public bool IsDeviationHour { get; internal set; }
        public bool IsCalculationHour { get; internal set; }
        public bool IsChangeHour { get; internal set; }
        /// <summary>
        /// A public field that starts as true. While true, CalculateSum skips the hour-bank clamp
        /// and its message, and SetBackup sets it to false.
        /// </summary>
        public bool SuppressTimeMessage = true;

        /// <summary>
        /// The lists start empty rather than null, so a new item can go through Equals,
        /// CalculateMachineTotalHours and the backup methods without null checks.
        /// </summary>
        public WorkhourItem()
        {
            machines = new ObservableList<Machine>();
            machinesBackup = new ObservableList<Machine>();
            unitAdditions = new List<UnitAddition>();
            wageAdditions = new List<Addition>();
            changeLog = new List<WorkhourChangeLog>();
            // This has to be set here, because the time setters pass this field by ref to
            // SetBreak.
            self = this;
        }

        /// <summary>
        /// Set to automatically use break
        /// </summary>
        [JsonIgnore]
        public bool UseBreak
        {
            get
            {
                return useBreak;
            }
            internal set
            {
                SetProperty(ref useBreak, value);
            }
        }

        /// <summary>
        /// Instructs UI to show wage types.
        /// </summary>
        [JsonIgnore]
        public bool ShowWageToUser
        {
            // The ShowWageComment getter also depends on this flag.
            get
            {
                return showWageToUser;
            }
            internal set
            {
                SetProperty(ref showWageToUser, value);
            }
        }

        /// <summary>
        /// Instructs UI to show wage comment field.
        /// </summary>
        [JsonIgnore]
        public bool ShowWageComment
        {
            get
            {
                // The wage comment is shown only when wages are shown at all.
                return showWageToUser ? showWageComment : false;
            }
            set
            {
                SetProperty(ref showWageComment, value);
            }
        }

        /// <summary>
        /// Starts as false, and it can be changed only from inside the assembly.
        /// </summary>
        [JsonIgnore]
        public bool AllowAbsence
        {
            get
            {
                return allowAbsence;
            }
            internal set
            {
                SetProperty(ref allowAbsence, value);
            }
        }

        /// <summary>
        /// Instructs UI to show normal/absence etc.
        /// </summary>
        [JsonIgnore]
        public bool ShowWorkhourType
        {
            get
            {
                return showWorkhourType;
            }
            internal set
            {
                SetProperty(ref showWorkhourType, value);
            }
        }

        /// <summary>
        /// Instructs UI to show HourBank.
        /// </summary>
        [JsonIgnore]
        public bool ShowHourBank
        {
            get
            {
                return showHourBank;
            }
            internal set
            {
                SetProperty(ref showHourBank, value);
            }
        }

        [JsonIgnore]
        public bool ShowDepartment
        {
            get
            {
                return showDepartment;
            }
            internal set
            {
                SetProperty(ref showDepartment, value);
            }
        }

        [JsonIgnore]
        public bool ShowWorkDescription
        {
            get
            {
                return showWorkDescription;
            }
            internal set
            {
                SetProperty(ref showWorkDescription, value);
            }
        }

        [JsonIgnore]
        public bool ShowWorkDescriptionCategory
        {
            get
            {
                return showWorkDescriptionCategory;
            }
            internal set
            {
                SetProperty(ref showWorkDescriptionCategory, value);
            }
        }

        /// <summary>
        /// The WorkDescriptionCategory setter also writes this, not only code in the assembly.
        /// </summary>
        [JsonIgnore]
        public bool ShowElement
        {
            get
            {
                return showElement;
            }
            internal set
            {
                SetProperty(ref showElement, value);
            }
        }

        [JsonIgnore]
        public bool ShowAllowance
        {
            get
            {
                return showAllowance;
            }
            internal set
            {
                SetProperty(ref showAllowance, value);
            }
        }

        /// <summary>
        /// The Allowance setter writes this from the allowance's IsCommentRequired.
        /// </summary>
        [JsonIgnore]
        public bool ShowAllowanceComment
        {
            get
            {
                return showAllowanceComment;
            }
            internal set
            {
                SetProperty(ref showAllowanceComment, value);
            }
        }

        /// <summary>
        /// AllowAddMachine reads this flag, but setting it does not raise a notification for
        /// AllowAddMachine.
        /// </summary>
        [JsonIgnore]
        public bool ShowMachineHours
        {
            get
            {
                return showMachineHours;
            }
            internal set
            {
                SetProperty(ref showMachineHours, value);
            }
        }

        [JsonIgnore]
        public bool ShowChangeLog
        {
            get
            {
                return showChangeLog;
            }
            internal set
            {
                SetProperty(ref showChangeLog, value);
            }
        }

        [JsonIgnore]
        public bool ShowAdminComment
        {
            get
            {
                return showAdminComment;
            }
            internal set
            {
                SetProperty(ref showAdminComment, value);
            }
        }

        [JsonIgnore]
        public bool ShowDailyWorkingHours
        {
            get
            {
                return showDailyWorkingHours;
            }
            internal set
            {
                SetProperty(ref showDailyWorkingHours, value);
            }
        }

        [JsonIgnore]
        public bool ShowSubProject
        {
            get
            {
                return showSubProject;
            }
            internal set
            {
                SetProperty(ref showSubProject, value);
            }
        }

        [JsonIgnore]
        public bool SubProjectRequired
        {
            get
            {
                return subProjectRequired;
            }
            internal set
            {
                SetProperty(ref subProjectRequired, value);
            }
        } 

        [JsonIgnore]
        public bool RequiredMachine
        {
            get
            {
                return requiredMachine;
            }
            internal set
            {
                SetProperty(ref requiredMachine, value);
            }
        }

        [JsonIgnore]
        public bool ShowArea
        {
            get
            {
                return showArea;
            }
            internal set
            {
                SetProperty(ref showArea, value);
            }
        }

        [JsonIgnore]
        public bool ShowWageAddition
        {
            get
            {
                return showWageAddition;
            }
            internal set
            {
                SetProperty(ref showWageAddition, value);
            }
        }

        [JsonIgnore]
        public bool ShowUnitAddition
        {
            get
            {
                return showUnitAddition;
            }
            internal set
            {
                SetProperty(ref showUnitAddition, value);
            }
        }

        /// <summary>
        /// A plain field write with no notification. It controls the automatic break in the time
        /// setters and whether DateChanged is raised.
        /// </summary>
        [JsonIgnore]
        public bool IsTracking
        {
            get
            {
                return isTracking;
            }
            set
            {
                isTracking = value;
            }
        }

        /// <summary>
        /// Separate from Changed. Track writes Changed, while this flag is set only from outside.
        /// </summary>
        [JsonIgnore]
        public bool IsChanged
        {
            get
            {
                return isChanged;
            }
            set
            {
                SetProperty(ref isChanged, value);
            }
        }

        [JsonIgnore]
        public bool IsNullRegistration
        {
            get
            {
                return isNullRegistration;
            }
            set
            {
                // Setting the flag to true zeroes the break, hour bank and both times. Through the
                // TimeFrom and TimeTo setters this runs CheckNullReg again, which leaves the flag
                // true.
                SetProperty(ref isNullRegistration, value, "IsNullReghistration");
                // Setting the flag to false does nothing to the times or the break.
                if (isNullRegistration)
                {
                    this.BreakLength = new TimeSpan(0);
                    this.HoursToHourBank = new TimeSpan(0);
                    // Between the two time writes the flag is briefly false, because CheckNullReg
                    // after TimeFrom sees only one zero time. The TimeTo write then sets it true
                    // again. During loading both checks are skipped.
                    this.TimeFrom = new TimeSpan(0);
                    this.TimeTo = new TimeSpan(0);
                }
            }
        }

        /// <summary>
        /// Instructs UI to allow adding machines
        /// </summary>
        [JsonIgnore]
        public bool AllowAddMachine
        {
            get
            {
                bool allow = false;
                // A new machine is allowed only below the limit, and only when every existing
                // machine has a non-zero Id. A row with Id 0 still counts as unfilled and blocks
                // adding another.
                if (this.machines != null && this.showMachineHours && this.machines.Count < this.maxMachineCount)
                {
                    if (this.machines.All(x => x.Id != 0))
                    {
                        allow = true;
                    }
                }
                return allow;
            }
        }

        /// <summary>
        /// A plain field write. It then refreshes AllowAddMachine, which reads this limit.
        /// </summary>
        [JsonIgnore]
        public int MaxMachineCount
        {
            get
            {
                return maxMachineCount;
            }
            set
            {
                this.maxMachineCount = value;
                OnPropertyChanged(nameof(AllowAddMachine));
            }
        }

        [JsonIgnore]
        public bool ShowDccNumber
        {
            get
            {
                return showDccNumber;
            }
            set
            {
                SetProperty(ref showDccNumber, value);
            }
        }

        [JsonIgnore]
        public bool ShowComment
        {
            get
            {
                return showComment;
            }
            set
            {
                SetProperty(ref showComment, value);
            }
        }

        /// <summary>
        /// Written by Track on each tracked change and reset to false by SetBackup.
        /// </summary>
        [JsonIgnore]
        public bool Changed
        {
            get
            {
                return this.changed;
            }
            set
            {
                SetProperty(ref changed, value);
            }
        }

        /// <summary>
        /// Instructs code to supress automatic break calculation
        /// </summary>
        [JsonIgnore]
        public bool SuppressAutoBreak
        {
            get
            {
                return suppressAutoBreak;
            }
            set
            {
                this.suppressAutoBreak = value;
            }
        }

        /// <summary>
        /// Static, so one flag covers all instances while JSON is loading. The time setters skip
        /// CheckNullReg while it is true.
        /// </summary>
        public static bool Deserializing { get; internal set; }

        /// <summary>
        /// This is a deep copy. Each reference is rebuilt with only the fields listed here, so
        /// other fields of those objects are lost. The copy has no backup and no event handlers.
        /// </summary>
        public object Clone()
        {
            // The initializer runs the public setters in the order written, on an item with no
            // backup and tracking off. Project comes before SubProject, and Wage before DayTime,
            // so that their resets do not clear the values copied after them. The Allowance and
            // Wage setters take the comments from those objects. BreakLength comes after TimeTotal
            // and runs CalculateSum again, so the computed value replaces the copied total.
            var workhourItem = new WorkhourItem()
            {
                Id = this.Id,
                TimeFrom = this.timeFrom,
                TimeTo = this.timeTo,
                Date = this.date,
                Project = this.project == null ? null : new ProjectInner()
                {
                    Id = this.project.Id,
                    Name = this.project.Name,
                    HasSubprojects = project.HasSubprojects,
                    IsOrder = project.IsOrder
                },
                DaytimeId = DaytimeId,
                Allowance = this.allowance == null ? null : new Allowance()
                {
                    Id = this.allowance.Id,
                    Name = this.allowance.Name,
                    IsCommentRequired = allowance.IsCommentRequired,
                    Comment = allowance.Comment                    
                },
                SubProject = subProject == null ? null : new SubProject()
                {
                    Id = subProject.Id,
                    Name = subProject.Name,
                    HasAreas = subProject.HasAreas,
                    ProjectId = subProject.ProjectId
                },
                WorkDescriptionCategoryId = WorkDescriptionCategoryId,
                ElementId = ElementId,
                Department = this.department == null ? null : new Department()
                {
                    Id = this.department.Id,
                    Name = this.department.Name
                },
                Wage = this.wage == null ? null : new Output()
                {
                    Id = this.wage.Id,
                    Name = this.wage.Name,
                    IsAbsence = this.wage.IsAbsence,
                    IsDaytime = this.wage.IsDaytime,
                    Comment = this.wage.Comment
                },
                DayTime = this.dayTime == null ? null : new DayTimeItem()
                {
                    Id = this.dayTime.Id,
                    Name = this.dayTime.Name,
                    IsActive = this.dayTime.IsActive,
                    Code = this.dayTime.Code
                },
                Type = this.type == null ? null : new WorkHourType()
                {
                    Id = this.type.Id,
                    Name = this.type.Name
                },
                Area = area == null ? null : new Area() { Id = Area.Id, Name = area.Name },
                TimeTotal = this.timeTotal,
                BreakLength = this.BreakLength,
                Comment = this.comment,
                IsRestoreComment = this.IsRestoreComment,
                Editable = this.Editable,
                IsPaid = this.IsPaid,
                IsEdited = this.isEdited,
                IsAttestedByAdministrator = this.IsAttestedByAdministrator,
                IsAttestedByExternalApprover = this.IsAttestedByExternalApprover,
                IsAttestedByForeman = this.IsAttestedByForeman,
                IsAttestedByProjectadministrator = this.IsAttestedByProjectadministrator,
                IsAbsence = this.isAbsence,
                AdministrativeComment = this.AdministrativeComment,
                DailyWorkingHours = this.dailyWorkingHours,
                HasChangeLog = this.hasChangeLog,
                HoursToHourBank = this.hoursToHourBank,
                IsEmpty = this.isEmpty,
                Parent = this.parent,
                RegType = this.regType,
                UseBreak = this.useBreak,
                DccNumber = this.dccNumber
            };
            // The category goes through its setter, which may reset WorkDescription and Element.
            // For that reason Element is written to the field and WorkDescription is assigned
            // after this step.
            if (workDescriptionCategory != null)
            {
                workhourItem.WorkDescriptionCategory = workDescriptionCategory.Clone() as WorkDescriptionCategory;
            }
            if (element != null)
            {
                workhourItem.element = new Element()
                {
                    Id = element.Id,
                    Name = element.Name
                };
            }
            // This is assigned after the category, so the category setter's reset cannot wipe the
            // copied work description.
            workhourItem.WorkDescription = this.workDescription == null ? null : new WorkDescription()
            {
                Id = this.workDescription.Id,
                Name = this.workDescription.Name,
                ProjectId = this.workDescription.ProjectId
            };

            //ChangeLog
            workhourItem.changeLog = new List<WorkhourChangeLog>();
            // Each log entry is rebuilt with only the author, text and time stamp.
            if (this.changeLog != null && this.changeLog.Count > 0)
            {
                for (int i = 0; i < this.changeLog.Count; i++)
                {
                    workhourItem.changeLog.Add(new WorkhourChangeLog()
                    {
                        ChangedBy = this.changeLog[i].ChangedBy,
                        ChangeLogText = this.changeLog[i].ChangeLogText,
                        TimeStamp = this.changeLog[i].TimeStamp
                    });
                }
            }

            //Machines
            if (this.machines != null && this.machines.Count > 0)
            {
                // A new list replaces the one the constructor created, so the clone shares no
                // machine objects with this item.
                workhourItem.machines = new ObservableList<Machine>();
                for (int i = 0; i < this.machines.Count; i++)
                {
                    workhourItem.machines.Add(new Machine()
                    {
                        Name = this.machines[i].Name,
                        Id = this.machines[i].Id,
                        CategoryId = this.machines[i].CategoryId,
                        CategoryName = this.machines[i].CategoryName,
                        DrivingTime = this.machines[i].DrivingTime
                    });
                }
            }

            //WageAdditions
            if (this.wageAdditions != null && this.wageAdditions.Count > 0)
            {
                // The same pattern as the machines: the empty list from the constructor is
                // replaced and filled with rebuilt entries.
                workhourItem.wageAdditions = new List<Addition>();
                for (int i = 0; i < this.wageAdditions.Count; i++)
                {
                    workhourItem.wageAdditions.Add(new Addition()
                    {
                        Id = this.wageAdditions[i].Id,
                        Name = this.wageAdditions[i].Name,
                        IsCommentRequired = this.wageAdditions[i].IsCommentRequired,
                        Comment = this.wageAdditions[i].Comment
                    });
                }
            }

            //UnitAdditions
            if (this.unitAdditions != null && this.unitAdditions.Count > 0)
            {
                // The constructor already created the list, so the unit additions are appended to
                // it.
                for (int i = 0; i < this.unitAdditions.Count; i++)
                {
                    workhourItem.unitAdditions.Add(new UnitAddition()
                    {
                        Id = this.unitAdditions[i].Id,
                        Name = this.unitAdditions[i].Name,
                        IsCommentRequired = this.unitAdditions[i].IsCommentRequired,
                        Amount = this.unitAdditions[i].Amount,
                        Comment = this.unitAdditions[i].Comment
                    });
                }
            }


            return workhourItem;
        }

        /// <summary>
        /// Lets code in the assembly raise a notification for any property name, for example a
        /// computed one that depends on outside state.
        /// </summary>
        internal void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        internal void UpdateMachineIndices()
        {
            if (machines != null && machines.Count > 0)
            {
                for (int i = 0; i < machines.Count; i++)
                {
                    // Local numbering starts at 1. The first machine gets index 1, and its name
                    // comes from the MachineNo format.
                    machines[i].LocalName = string.Format(ViewModelBase.StringService.MachineNo, 1 + i);
                    // LocalIndex matches the number used in LocalName, so the third machine gets
                    // index 3.
                    machines[i].LocalIndex = 1 + i;
                }
            }
        }

        /// <summary>
        /// For example, driving times of 1h30 and 2h give 3h30. The loop reads machines without a
        /// null check, so it needs the list to be set.
        /// </summary>
        public void CalculateMachineTotalHours()
        {
            var totalHours = TimeSpan.Zero;
            for (int i = 0; i < machines.Count; i++)
            {
                totalHours += machines[i].DrivingTime;
            }
            MachinesTotalHours = totalHours;
        }

        /// <summary>
        /// Copies properties from one WorkhourItem to this one.
        /// </summary>
        /// <param name="item"></param>
        internal void CopyFrom(ref WorkhourItem item)
        {
            this.Id = item.Id;
            // BreakLength is written further down and replaces any break that SetBreak chose
            // during these two time writes.
            this.TimeFrom = item.timeFrom;
            this.TimeTo = item.timeTo;
            this.Date = item.date;
            this.Project = item.project == null ? null : new ProjectInner()
            {
                Id = item.project.Id,
                Name = item.project.Name,
                HasSubprojects = item.project.HasSubprojects
            };
            this.Allowance = item.allowance == null ? null : new Allowance()
            {
                Id = item.allowance.Id,
                Name = item.allowance.Name
            };
            this.WorkDescription = item.workDescription == null ? null : new WorkDescription()
            {
                Id = item.workDescription.Id,
                Name = item.workDescription.Name
            };
            this.SubProject = item.subProject == null ? null : new SubProject()
            {
                Id = item.subProject.Id,
                Name = item.subProject.Name,
                HasAreas = item.subProject.HasAreas,
                ProjectId = item.subProject.ProjectId
            };
            this.Department = item.department == null ? null : new Department()
            {
                Id = item.department.Id,
                Name = item.department.Name
            };
            this.Wage = item.wage == null ? null : new Output()
            {
                Id = item.wage.Id,
                Name = item.wage.Name,
                IsAbsence = item.wage.IsAbsence
            };
            this.Type = item.type == null ? null : new WorkHourType()
            {
                Id = item.type.Id,
                Name = item.type.Name
            };
            this.Area = item.area == null ? null : new Area() { Id = item.Area.Id, Name = item.area.Name };
            this.TimeTotal = item.timeTotal;
            this.BreakLength = item.BreakLength;
            this.Comment = item.comment;
            this.Editable = item.Editable;
            this.IsPaid = item.IsPaid;
            this.IsEdited = item.isEdited;
            this.IsAttestedByAdministrator = item.IsAttestedByAdministrator;
            this.IsAttestedByForeman = item.IsAttestedByForeman;
            this.IsAttestedByProjectadministrator = item.IsAttestedByProjectadministrator;
            this.IsAbsence = item.isAbsence;
            this.AdministrativeComment = item.AdministrativeComment;
            this.DailyWorkingHours = item.dailyWorkingHours;
            this.HasChangeLog = item.hasChangeLog;
            this.HoursToHourBank = item.hoursToHourBank;
            this.IsEmpty = item.isEmpty;
            this.Parent = item.parent;
            this.RegType = item.regType;
            this.UseBreak = item.useBreak;

            //ChangeLog
            this.changeLog = new List<WorkhourChangeLog>();
            if (item.changeLog != null && item.changeLog.Count > 0)
            {
                for (int i = 0; i < item.changeLog.Count; i++)
                {
                    changeLog.Add(new WorkhourChangeLog()
                    {
                        ChangedBy = item.changeLog[i].ChangedBy,
                        ChangeLogText = item.changeLog[i].ChangeLogText,
                        TimeStamp = item.changeLog[i].TimeStamp
                    });
                }
            }

            //Machines
            machines = new ObservableList<Machine>();
            // The new machine list is built even when the source has none, so this item ends with
            // an empty list rather than its old machines.
            if (item.machines != null && item.machines.Count > 0)
            {
                for (int i = 0; i < item.machines.Count; i++)
                {
                    machines.Add(new Machine()
                    {
                        Name = item.machines[i].Name,
                        Id = item.machines[i].Id,
                        CategoryId = item.machines[i].CategoryId,
                        CategoryName = item.machines[i].CategoryName,
                        DrivingTime = item.machines[i].DrivingTime
                    });
                }
            }

            //WageAdditions
            this.wageAdditions = new List<Addition>();
            if (item.wageAdditions != null && item.wageAdditions.Count > 0)
            {
                for (int i = 0; i < item.wageAdditions.Count; i++)
                {
                    this.wageAdditions.Add(new Addition()
                    {
                        Id = item.wageAdditions[i].Id,
                        Name = item.wageAdditions[i].Name,
                        IsCommentRequired = item.wageAdditions[i].IsCommentRequired,
                        Comment = item.wageAdditions[i].Comment
                    });
                }
            }

            //UnitAdditions
            this.unitAdditions = new List<UnitAddition>();
            if (item.unitAdditions != null && item.unitAdditions.Count > 0)
            {
                for (int i = 0; i < item.unitAdditions.Count; i++)
                {
                    this.unitAdditions.Add(new UnitAddition()
                    {
                        Id = item.unitAdditions[i].Id,
                        Name = item.unitAdditions[i].Name,
                        IsCommentRequired = item.unitAdditions[i].IsCommentRequired,
                        Amount = item.unitAdditions[i].Amount,
                        Comment = item.unitAdditions[i].Comment
                    });
                }
            }
        }

        /// <summary>
        /// Copies the references into an array, not copies of the objects. Changes made to an
        /// addition's fields stay in place after a restore.
        /// </summary>
        public void BackupUnitAdditions()
        {
            // For example, with 3 additions the first backup makes an array of length 3. If the
            // list later has 1 addition, the resize cuts the array to length 1 before the copy.
            if (this.unitAdditionsBackup == null)
            {
                // The array is sized to the current count, so CopyTo fits exactly. A resize keeps
                // the array length the same as the list length.
                unitAdditionsBackup = new UnitAddition[unitAdditions.Count];
            }
            else
            {
                Array.Resize(ref unitAdditionsBackup, unitAdditions.Count);
            }
            unitAdditions.CopyTo(unitAdditionsBackup, 0);
        }

        /// <summary>
        /// The wage-addition copy of BackupUnitAdditions: the array is resized to the list length,
        /// then filled with the list's references.
        /// </summary>
        public void BackupWageAdditions()
        {
            if (this.wageAdditionsBackup == null)
            {
                wageAdditionsBackup = new Addition[wageAdditions.Count];
            }
            else
            {
                Array.Resize(ref wageAdditionsBackup, wageAdditions.Count);
            }
            wageAdditions.CopyTo(wageAdditionsBackup, 0);
        }

        /// <summary>
        /// Restores the unit additions to the backuped version
        /// </summary>
        public void RestoreUnitAddtions()
        {
            this.unitAdditions.Clear();
            if (unitAdditionsBackup != null && unitAdditionsBackup.Length > 0)
            {
                for (int i = 0; i < unitAdditionsBackup.Length; i++)
                {
                    unitAdditions.Add(unitAdditionsBackup[i]);
                }
            }
            var equals = this.Equals(backup);
            Track(ref equals);
        }

        /// <summary>
        /// Restores the wage additions to the backuped version
        /// </summary>
        public void RestoreWageAdditions()
        {
            this.wageAdditions.Clear();
            if (wageAdditionsBackup != null && wageAdditionsBackup.Length > 0)
            {
                for (int i = 0; i < wageAdditionsBackup.Length; i++)
                {
                    wageAdditions.Add(wageAdditionsBackup[i]);
                }
            }
            var equals = this.Equals(backup);
            Track(ref equals);
        }
        /// <summary>
        /// Check if this WorkhourItem is identical to another WorkhourItem.
        /// </summary>
        /// <param name="other">The other instance of WorkhourItem.</param>
        /// <returns>True if all parameters match.</returns>
        public bool Equals(WorkhourItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (!this.Id.Equals(other.Id))
            {
                return false;
            }

            if (!this.date.Equals(other.date))
            {
                return false;
            }

            if (!this.timeFrom.Equals(other.timeFrom))
            {
                return false;
            }

            if (!this.timeTo.Equals(other.timeTo))
            {
                return false;
            }

            if (!this.breakLength.Equals(other.breakLength))
            {
                return false;
            }

            if (!hoursToHourBank.Equals(other.hoursToHourBank))
            {
                return false;
            }

            // Nullable equality: two nulls are equal, and null against a value is not.
            if (!dailyWorkingHours.Equals(other.dailyWorkingHours))
            {
                return false;
            }

            if (this.type != null && other.type == null)
            {
                return false;
            }

            if (this.type == null && other.type != null)
            {
                return false;
            }

            if (this.type != null && other.type != null)
            {
                if (!this.type.Id.Equals(other.type.Id))
                {
                    return false;
                }
            }

            // Case is ignored only here. The other comments are compared case-sensitively.
            if (!string.Equals(dccNumber, other.dccNumber, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (this.department != null && other.department == null)
            {
                return false;
            }

            if (this.department == null && other.department != null)
            {
                return false;
            }

            if (this.department != null && other.department != null)
            {
                if (!this.department.Id.Equals(other.department.Id))
                {
                    return false;
                }
            }

            if (this.project != null && other.project == null)
            {
                return false;
            }

            if (this.project == null && other.project != null)
            {
                return false;
            }

            if (this.project != null && other.project != null)
            {
                if (!this.project.Id.Equals(other.project.Id))
                {
                    return false;
                }
            }

            if (this.subProject != null && other.subProject == null)
            {
                return false;
            }

            if (this.subProject == null && other.subProject != null)
            {
                return false;
            }

            if (this.subProject != null && other.subProject != null)
            {
                if (!this.subProject.Id.Equals(other.subProject.Id))
                {
                    return false;
                }
            }

            if (this.area != null && other.area == null)
            {
                return false;
            }

            if (this.area == null && other.area != null)
            {
                return false;
            }

            if (this.area != null && other.area != null)
            {
                if (!this.area.Id.Equals(other.area.Id))
                {
                    return false;
                }
            }

            if (this.workDescriptionCategory != null && other.workDescriptionCategory == null)
            {
                return false;
            }

            if (this.workDescriptionCategory == null && other.workDescriptionCategory != null)
            {
                return false;
            }

            if (this.workDescriptionCategory != null && other.workDescriptionCategory != null)
            {
                if (!this.workDescriptionCategory.Id.Equals(other.workDescriptionCategory.Id))
                {
                    return false;
                }
            }

            if (this.workDescription != null && other.workDescription == null)
            {
                return false;
            }

            if (this.workDescription == null && other.workDescription != null)
            {
                return false;
            }

            if (this.workDescription != null && other.workDescription != null)
            {
                if (!this.workDescription.Id.Equals(other.workDescription.Id))
                {
                    return false;
                }
            }

            if (this.element != null && other.element == null)
            {
                return false;
            }

            if (this.element == null && other.element != null)
            {
                return false;
            }

            if (this.element != null && other.element != null)
            {
                if (!this.element.Id.Equals(other.element.Id))
                {
                    return false;
                }
            }

            if (this.wage != null && other.wage == null)
            {
                return false;
            }

            if (this.wage == null && other.wage != null)
            {
                return false;
            }

            if (this.wage != null && other.wage != null)
            {
                if (!this.wage.Id.Equals(other.wage.Id))
                {
                    return false;
                }
            }

            // string.Equals with two nulls returns true. Null against an empty string counts as a
            // difference.
            if (!string.Equals(wageComment, other.wageComment))
            {
                return false;
            }

            if (this.dayTime != null && other.dayTime == null)
            {
                return false;
            }

            if (this.dayTime == null && other.dayTime != null)
            {
                return false;
            }

            if (this.dayTime != null && other.dayTime != null)
            {
                if (!this.dayTime.Id.Equals(other.dayTime.Id))
                {
                    return false;
                }
            }

            if (this.allowance != null && other.allowance == null)
            {
                return false;
            }

            if (this.allowance == null && other.allowance != null)
            {
                return false;
            }

            if (this.allowance != null && other.allowance != null)
            {
                if (!this.allowance.Id.Equals(other.allowance.Id))
                {
                    return false;
                }
            }

            if (!string.Equals(allowanceComment, other.allowanceComment))
            {
                return false;
            }

            if (this.comment != null && other.comment == null)
            {
                return false;
            }

            if (this.comment == null && other.comment != null)
            {
                return false;
            }

            if (this.comment != null && other.comment != null)
            {
                if (string.Compare(this.comment, other.comment, StringComparison.Ordinal) != 0)
                {
                    return false;
                }
            }

            if (this.IsRestoreComment != other.IsRestoreComment)
            {
                return false;
            }

            if (this.isSeries != other.isSeries)
            {
                return false;
            }

            if (this.seriesEndDate.HasValue && !other.seriesEndDate.HasValue)
            {
                return false;
            }

            if (!this.seriesEndDate.HasValue && other.seriesEndDate.HasValue)
            {
                return false;
            }

            if (this.seriesEndDate.HasValue && other.seriesEndDate.HasValue)
            {
                if (!this.seriesEndDate.Value.Equals(other.seriesEndDate.Value))
                {
                    return false;
                }
            }

            if (this.dailyWorkingHours.HasValue && !other.dailyWorkingHours.HasValue)
            {
                return false;
            }

            if (!this.dailyWorkingHours.HasValue && other.dailyWorkingHours.HasValue)
            {
                return false;
            }

            if (this.dailyWorkingHours.HasValue && other.dailyWorkingHours.HasValue)
            {
                if (!this.dailyWorkingHours.Value.Equals(other.dailyWorkingHours.Value))
                {
                    return false;
                }
            }

            if (this.seriesEndDate.HasValue && !other.seriesEndDate.HasValue)
            {
                return false;
            }

            if (!this.seriesEndDate.HasValue && other.seriesEndDate.HasValue)
            {
                return false;
            }

            if (this.seriesEndDate.HasValue && other.seriesEndDate.HasValue && !this.seriesEndDate.Equals(other.seriesEndDate.Value))
            {
                return false;
            }

            if (this.machines.Count.Equals(other.machines.Count))
            {
                // Both lists are sorted by Id in place before the comparison pairs them up. This
                // reorders the caller's lists as a side effect, and it needs both lists to be
                // non-null.
                machines.Sort((x, y) => { return x.Id.CompareTo(y.Id); });
                other.machines.Sort((x, y) => { return x.Id.CompareTo(y.Id); });
                for (int i = 0; i < this.machines.Count; i++)
                {
                    // Machines are matched only by Id and DrivingTime. For example, [7, 3] against
                    // [3, 7] with the same driving times is equal after sorting.
                    if (!this.machines[i].Id.Equals(other.machines[i].Id))
                    {
                        return false;
                    }

                    if (!this.machines[i].DrivingTime.Equals(other.machines[i].DrivingTime))
                    {
                        return false;
                    }
                }
            }
            else
            {

                return false;
            }

            if (this.wageAdditions.Count.Equals(other.wageAdditions.Count))
            {
                // Wage additions are matched by Id and Comment. The amounts or other fields are
                // not compared.
                wageAdditions.Sort((x, y) => { return x.Id.CompareTo(y.Id); });
                other.wageAdditions.Sort((x, y) => { return x.Id.CompareTo(y.Id); });
                for (int i = 0; i < this.wageAdditions.Count; i++)
                {
                    if (!this.wageAdditions[i].Id.Equals(other.wageAdditions[i].Id))
                    {
                        return false;
                    }

                    if (string.Compare(wageAdditions[i].Comment, other.wageAdditions[i].Comment, StringComparison.Ordinal) != 0)    
                    {
                        return false;
                    }
                }
            }
            else
            {

                return false;
            }


            if (this.unitAdditions.Count.Equals(other.unitAdditions.Count))
            {
                // Unit additions are matched by Id, Amount and Comment, after the same in-place
                // sort as the other lists.
                unitAdditions.Sort((x, y) => { return x.Id.CompareTo(y.Id); });
                other.unitAdditions.Sort((x, y) => { return x.Id.CompareTo(y.Id); });
                for (int i = 0; i < this.unitAdditions.Count; i++)
                {
                    if (!this.unitAdditions[i].Id.Equals(other.unitAdditions[i].Id))
                    {
                        return false;
                    }

                    if (!this.unitAdditions[i].Amount.Equals(other.unitAdditions[i].Amount))
                    {
                        return false;
                    }

                    if (string.Compare(unitAdditions[i].Comment, other.unitAdditions[i].Comment, StringComparison.Ordinal) != 0)
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// What to do when there are observed changes.
        /// </summary>
        public void Track(ref bool unchanged)
        {
            this.Changed = !unchanged;
            if (this.EditStateChanged != null && !suppressTrackEvent)
            {
                var ch = !unchanged;
                this.EditStateChanged(ref ch);
            }
        }

        /// <summary>
        /// Clear all events on this item.
        /// </summary>
        public void ClearEvents()
        {
            if (this.EditStateChanged != null)
            {
                this.EditStateChanged = null;
            }
        }
        /// <summary>
        /// Lets this GridItem know what its original values were.
        /// </summary>
        /// <param name="backup"></param>
        public void SetBackup(ref WorkhourItem backup)
        {
            this.backup = backup;
            this.suppressAutoBreak = false;
            this.SuppressTimeMessage = false;
            this.Changed = false;
        }

        /// <summary>
        /// Backups the machines.
        /// </summary>
        public void BackupMachines()
        {
            this.machinesBackup.Clear();
            for (int i = 0; i < machines.Count; i++)
            {
                Machine m = new Machine()
                {
                    
                    Id = machines[i].Id,
                    Name = machines[i].Name,
                    DrivingTime = machines[i].DrivingTime,
                    Category = new MachineCategory()
                    {
                        Id = machines[i].CategoryId,
                        Name = machines[i].CategoryName                        
                    }
                };
                machinesBackup.Add(m);

            }
        }

        /// <summary>
        /// Restores the machines backup.
        /// </summary>
        public void RestoreMachinesBackup()
        {
            // The machines are rebuilt as new saved objects, then renumbered so that their local
            // names match their positions.
            this.machines.Clear();
            for (int i = 0; i < machinesBackup.Count; i++)
            {
                Machine m = new Machine()
                {
                    Id = machinesBackup[i].Id,
                    Name = machinesBackup[i].Name,
                    DrivingTime = machinesBackup[i].DrivingTime,
                    Unsaved = false,
                    Category = new MachineCategory()
                    {
                        Id = machinesBackup[i].CategoryId,
                        Name = machinesBackup[i].CategoryName
                    }
                };
                machines.Add(m);
            }
            // Renumbering runs after the whole list is rebuilt, so each machine's index and local
            // name match its position in the restored list.
            UpdateMachineIndices();
        }

        /// <summary>
        /// Checks if the ChargedSite and WorkDescription is kept from when the signature stayed.
        /// </summary>
        public bool IsExternalSignatureStaying()
        {
            if (!this.date.Equals(backup.date))
            {
                return false;
            }

            if (!this.timeFrom.Equals(backup.timeFrom))
            {
                return false;
            }

            if (!this.timeTo.Equals(backup.timeTo))
            {
                return false;
            }

            if (!this.breakLength.Equals(backup.breakLength))
            {
                return false;
            }

            if (this.project != null && backup.project == null)
            {
                return false;
            }

            if (this.project == null && backup.project != null)
            {
                return false;
            }

            if (this.project != null && backup.project != null)
            {
                if (!this.project.Id.Equals(backup.project.Id))
                {
                    return false;
                }
            }

            if (this.workDescription != null && backup.workDescription == null)
            {
                return false;
            }

            if (this.workDescription == null && backup.workDescription != null)
            {
                return false;
            }
            if (this.workDescription != null && backup.workDescription != null)
            {
                if (!this.workDescription.Id.Equals(backup.workDescription.Id))
                {
                    return false;
                }
            }

            if (this.machines.Count.Equals(backup.machines.Count))
            {
                machines.Sort((x, y) => { return x.Id.CompareTo(y.Id); });
                backup.machines.Sort((x, y) => { return x.Id.CompareTo(y.Id); });
                for (int i = 0; i < machines.Count; i++)
                {
                    if (!machines[i].Id.Equals(backup.machines[i].Id))
                    {
                        return false;
                    }

                    if (!machines[i].DrivingTime.Equals(backup.machines[i].DrivingTime))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }
        }
    }
