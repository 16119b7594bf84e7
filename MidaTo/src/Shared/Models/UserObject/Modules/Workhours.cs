/*
 * Serializable switches for the workhours module, held by Options.Workhours. Every member except
 * Status is an independent boolean that defaults to false. Related pairs such as MachineHours and
 * MandatoryMachineHour, or AbsenceRegistration and AbsenceWithWorkDescription, are stored
 * separately, and nothing here keeps them consistent.
 */
using System;
namespace MidaTo.Shared.Models.UserObject.Modules
{
    [Serializable]
    public class Workhours
    {
        public bool DeviationHours { get; set; }
        public bool CostPlusWork { get; set; }
        public bool ChangeHours { get; set; }
        public bool WorkDescription { get; set; }
        public bool WorkDescriptionPerProject { get; set; }
        public bool Break { get; set; }
        public bool WorkhourAccount { get; set; }

        /// <summary>
        /// ShowWageToUser is stored independently of Wage and can be true while Wage is false.
        /// </summary>
        public bool Wage { get; set; }
        public bool ShowWageToUser { get; set; }

        public bool Addition { get; set; }
        public bool Diet { get; set; }
        public bool MachineHours { get; set; }
        public bool SingleMachineHour { get; set; }
        public bool MandatoryMachineHour { get; set; }
        public bool LocationCodeField { get; set; }
        public bool AvailabilityTime { get; set; }
        public bool ProjectList { get; set; }
        public bool MachineList { get; set; }
        public bool WorkhourRegistrationDepartment { get; set; }
        public bool MandatoryComment { get; set; }
        public bool AbsenceRegistration { get; set; }
        public bool AbsenceWithWorkDescription { get; set; }
        public bool AnAbsenceProject { get; set; }
        /// <summary>
        /// Status is the only string member; no values for it are defined or checked here.
        /// </summary>
        public string Status { get; set; }
        public bool HourBank { get; set; }
        public bool FromToTime { get; set; }
        public bool Comment { get; set; }
        public bool Daytime { get; set; }
        public bool Element { get; set; }
        public bool WorkDescriptionCategory { get; set; }
    }
}
