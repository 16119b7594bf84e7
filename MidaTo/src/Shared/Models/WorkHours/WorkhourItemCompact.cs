using System;

using Newtonsoft.Json;

using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.WorkHours
{
    /// <summary>
    /// Description: represents daily registered time data for one project
    /// </summary>
    public class WorkhourItemCompact : ItemBase
    {
        public WorkhourItemCompact()
        {
        }

        /// <summary>
        /// Description: Method that fill WorkhourItemCompact object uses WorkhourItem object
        /// </summary>
        /// <param name="wi">Argument of WorkhourItem type</param>
        /// <param name="itemCompact">Concandidate value - WorkhourItemCompact</param>
        public static void FromWorkHourItem(ref WorkhourItem wi, out WorkhourItemCompact itemCompact)
        {
            if (wi == null)
            {
                throw new ArgumentNullException("WorkhourItem wi is NULL");
            }

            // Any null Project on the source item throws NullReferenceException while copying;
            // only the id and name are carried into a fresh ProjectInner.
            itemCompact = new WorkhourItemCompact();
            itemCompact.id = wi.Id;
            itemCompact.timeFrom = wi.TimeFrom;
            itemCompact.timeTo = wi.TimeTo;
            itemCompact.breakLength = wi.BreakLength;
            itemCompact.date = wi.Date;
            itemCompact.project = new ProjectInner()
            {
                Id = wi.Project.Id,
                Name = wi.Project.Name
            };
            itemCompact.IsAbsence = wi.IsAbsence;
            // Setting the fields directly skips the property setters, so the total is computed
            // once here from the copied times.
            itemCompact.CalculateSum();
        }

        #region property Level
        public override HierarchyLevel Level
        {
            get
            {
                return HierarchyLevel.Item;
            }
        }
        #endregion

        #region property Id
        private int id;

        /// <summary>
        /// Description: Gets or sets Id value of WorkhourItemCompact object
        /// </summary>
        /// <value>Workhour ID on server</value>
        public int Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
           
            }
        }

        #endregion

        #region property TimeFrom

        private TimeSpan timeFrom;

        /// <summary>
        /// Description: Gets or sets TimeFrom of this object
        /// </summary>
        /// <value>The elements.</value>
        public TimeSpan TimeFrom
        {
            get
            {
                return this.timeFrom;
            }

            set
            {
                this.SetProperty(ref this.timeFrom, value);

                // recalculate the total time
                this.CalculateSum();
            }
        }

        #endregion

        #region property TimeTo

        private TimeSpan timeTo;

        /// <summary>
        /// Description: Gets or sets TimeTo of this object
        /// </summary>
        /// <value>The elements.</value>
        public TimeSpan TimeTo
        {
            get
            {
                return this.timeTo;
            }

            set
            {
                this.SetProperty(ref this.timeTo, value);

                // recalculate the total time
                this.CalculateSum();
            }
        }

        #endregion

        #region property BreakLength
        private TimeSpan breakLength;

        /// <summary>
        /// Description: Gets or sets a value representing total length the break during work.
        /// </summary>
        [JsonProperty("Break")]
        public TimeSpan BreakLength
        {
            get
            {
                return this.breakLength;
            }

            set
            {
                this.SetProperty(ref this.breakLength, value);

                // recalculate the total time
                this.CalculateSum();
            }
        }

        #endregion

        #region property Project

        private ProjectInner project;

        /// <summary>
        /// Description: Gets or sets Project value of WorkhourItemCompact object
        /// </summary>
        /// <value>Field ProjectInner of the WorkhourItemCompact object</value>
        public ProjectInner Project
        {
            get
            {
                return this.project;
            }
            set
            {
                this.SetProperty(ref this.project, value);
            }
        }
        #endregion

        #region property SubProject

        private SubProject subProject;

        /// <summary>
        /// Description: Gets or sets SubProject value of WorkhourItemCompact object
        /// </summary>
        /// <value>Field SubProject of the WorkhourItemCompact object</value>
        public SubProject SubProject
        {
            get
            {
                return this.subProject;
            }
            set
            {
                this.SetProperty(ref this.subProject, value);
            }
        }

        #endregion
        #region property HasRelatedResources

        private bool hasRelatedResources = false;
        public bool HasRelatedResources
        {
            get
            {
                return hasRelatedResources;
            }

            set
            {
                this.SetProperty(ref this.hasRelatedResources, value);
            }
        }

        #endregion
        
        #region property IsAbsence

        private bool isAbsence;

        /// <summary>
        /// Gets or sets a value indicating whether this;<see cref="WorkhourItemCompact"/> is absense.
        /// </summary>
        /// <value>A value of bool type</value>
        public bool IsAbsence
        {
            get
            {
                return this.isAbsence;
            }

            set
            {
                this.SetProperty(ref this.isAbsence, value);
                // Keeps RegType in step with the flag: true maps to Absense, false to
                // TimeRegistration.
                this.RegType = (value) ? HoursRegistrationType.Absence : HoursRegistrationType.Hours;
            }
        }
        [JsonIgnore]
        public HoursRegistrationType RegType
        {
            get
            {
                return this.regType;
            }

            set
            {
                this.SetProperty(ref this.regType, value);
                // Writes the field, not the property, so the two setters do not call each other;
                // any type other than TimeRegistration counts as absence.
                this.isAbsence = this.regType != HoursRegistrationType.Hours;
                // Raised by hand because the field write above bypasses SetProperty.
                OnPropertyChanged("IsAbsence");
            }
        }
        #endregion 
        #region property for bind
        /// <summary>
        /// Gets the name of the WorkhourItemCompact object.
        /// If Project != null returns Porject.Name else return new string
        /// </summary>
        /// <value>Field Name</value>
        public override string Name
        {
            get
            {
                if (this.project == null)
                {
                    return string.Empty;
                }

                return this.project.Name;
            }
        }

        public override TimeSpan TimeTotal { get; protected set; }
        /// <summary>
        /// Runs from each time setter, so TimeTotal is always current after TimeFrom, TimeTo or
        /// BreakLength changes.
        /// </summary>
        private void CalculateSum()
        {
            // Example: 08:00 to 16:00 with a 0:30 break gives 7:30.
            var subtractResult = this.timeTo.Subtract(this.timeFrom).Subtract(this.breakLength);

            // A negative result is read as a shift past midnight: 22:00 to 06:00 with a 0:30 break
            // gives -16:30, plus 24h is 7:30.
            if (subtractResult < TimeSpan.Zero)
            {
                // Only one day is added, so a break longer than the shift can still leave the
                // total negative.
                subtractResult = subtractResult + TimeSpan.FromHours(24);
            }
            this.TimeTotal = subtractResult;
            // Listeners of TimeTotal are told to refresh after each recalculation.
            this.OnPropertyChanged("TimeTotal");
        }
        #endregion

        #region property Date
        /// <summary>
        /// Gets or sets the Date of the item.
        /// </summary>
        /// <value>The date.</value>
        public override DateTime Date
        {
            get
            {
                return base.Date;
            }

            set
            {
                base.Date = value;
            }
        }
        #endregion

        #region property Worker
        private UserPermission worker;

        /// <summary>
        /// Gets or sets Worker value of WorkhourItem object
        /// </summary>
        /// <value>Field Worker of the WorkhourItem object</value>
        public UserPermission Worker
        {
            get
            {
                return this.worker;
            }

            set
            {
                this.SetProperty(ref this.worker, value);
            }
        }
        #endregion

        #region property WorkDescription
        /// <summary>
        /// Defaults to TimeRegistration so a new item counts as worked time until IsAbsence or
        /// RegType is set.
        /// </summary>
        private HoursRegistrationType regType = HoursRegistrationType.Hours;

        private WorkDescription workDescription;

        /// <summary>
        /// Gets or sets WorkDescription value of WorkhourItem object
        /// </summary>
        /// <value>Field WorkDescription of the WorkhourItem object</value>
        public WorkDescription WorkDescription
        {
            get
            {
                return this.workDescription;
            }

            set
            {
                this.SetProperty(ref this.workDescription, value);
            }
        }
        #endregion

        #region property Comment
        private string comment;

        /// <summary>
        /// Gets or sets Comment value of WorkhourItem object
        /// </summary>
        /// <value>Field Comment of the WorkhourItem object</value>
        public string Comment
        {
            get
            {
                return this.comment;
            }

            set
            {
                this.SetProperty(ref this.comment, value);
            }
        }
        #endregion
    }
}
