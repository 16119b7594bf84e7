/*
 * Holds the full detail of one machine by extending Machine with service, usage, registration and
 * document fields. Most of these fields raise change notification through SetProperty. The
 * constructor sets up a remarks filter whose selected period is the last three months, plus an
 * empty remark list, so both can be bound before any data is loaded. Several properties use a
 * different JSON key from their own name, and the remarks filter is left out of JSON entirely.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Machines
{
    public class FullMachine : Machine
    {
        #region fields

        private string pictureURL;
        private bool isUnusable;
        private int overdueService;
        private string registrationNo;
        private string location;
        private string description;
        private double hoursUsed;
        private double mileage;
        private string machineCode;
        private int? modelYear;
        private DateTime? dateAcquired;
        private string linkToDocuments;
        private int numberOfFaultReports;
        private int numberOfForms;
        private string comment;
        private MachineRemarksFilter remarksFilter;
        private List<MachineReport> remarks;

        #endregion fields

        #region constructors

        public FullMachine()
        {
            remarksFilter = new MachineRemarksFilter();
            // The filter's constructor has already built its own list of periods. This assigns a
            // separate new Period instance as the selected one.
            remarksFilter.Period = new Period { Type = PeriodType.LastThreeMonths };
            remarks = new List<MachineReport>();
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Read from and written to JSON under the key "Photo".
        /// </summary>
        [JsonProperty("Photo")]
        public string PictureURL
        {
            get { return pictureURL; }
            set { SetProperty(ref pictureURL, value); }
        }

        /// <summary>
        /// Json.NET neither writes nor reads this, so the filter stays client-side state.
        /// </summary>
        [JsonIgnore]
        public MachineRemarksFilter RemarksFilter
        {
            get { return remarksFilter; }
            set { remarksFilter = value; }
        }

        /// <summary>
        /// The setter raises no change notification, so assigning a new list does not update
        /// bindings.
        /// </summary>
        public List<MachineReport> Remarks
        {
            get { return remarks; }
            set { remarks = value; }
        }

        /// <summary>
        /// Hides the base IsUnusable with its own backing field. Code that reads the value through
        /// a Machine reference gets the base value, not this one.
        /// </summary>
        public new bool IsUnusable
        {
            get { return isUnusable; }
            set { SetProperty(ref isUnusable, value); }
        }

        /// <summary>
        /// Mapped to the JSON key "OverdueServices".
        /// </summary>
        [JsonProperty("OverdueServices")]
        public int OverdueService
        {
            get { return overdueService; }
            set { SetProperty(ref overdueService, value); }
        }

        public string RegistrationNo
        {
            get { return registrationNo; }
            set { SetProperty(ref registrationNo, value); }
        }

        public string Description
        {
            get { return description; }
            set { SetProperty(ref description, value); }
        }

        public string Location
        {
            get { return location; }
            set { SetProperty(ref location, value); }
        }

        public double HoursUsed
        {
            get { return hoursUsed; }
            set { SetProperty(ref hoursUsed, value); }
        }

        public double Mileage
        {
            get { return mileage; }
            set { SetProperty(ref mileage, value); }
        }

        public string MachineCode
        {
            get { return machineCode; }
            set { SetProperty(ref machineCode, value); }
        }

        public int? ModelYear
        {
            get { return modelYear; }
            set { SetProperty(ref modelYear, value); }
        }

        public DateTime? DateAcquired
        {
            get { return dateAcquired; }
            set { SetProperty(ref dateAcquired, value); }
        }

        public string LinkToDocuments
        {
            get { return linkToDocuments; }
            set { SetProperty(ref linkToDocuments, value); }
        }

        public int NumberOfFaultReports
        {
            get { return numberOfFaultReports; }
            set { SetProperty(ref numberOfFaultReports, value); }
        }

        /// <summary>
        /// Mapped to the JSON key "SubmittedFormsCount".
        /// </summary>
        [JsonProperty("SubmittedFormsCount")]
        public int NumberOfForms
        {
            get { return numberOfForms; }
            set { SetProperty(ref numberOfForms, value); }
        }

        public string Comment
        {
            get { return comment; }
            set { SetProperty(ref comment, value); }
        }

        /// <summary>
        /// A plain auto-property with no change notification, and nothing in these files sets it.
        /// </summary>
        public bool RemarksBottomReached { get; set; }

        #endregion properties
    }
}
