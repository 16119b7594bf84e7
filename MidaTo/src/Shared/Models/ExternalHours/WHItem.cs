/*
 * One worked-hour registration from JSON, holding its date, time range, duration, project,
 * activity, employee, comment and the machines used.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MidaTo.Shared.Models.ExternalHours
{
    public class WHItem : BaseINamed
    {
        public DateTime Date { get; set; }

        public TimeSpan From { get; set; }

        public TimeSpan To { get; set; }

        public TimeSpan Hours { get; set; }

        public string ProjectName { get; set; }

        public string SubProjectName { get; set; }

        public string Activity { get; set; }

        public bool IsAbsence { get; set; } = false;

        /// <summary>
        /// This is read from JSON MachineHours, and the constructor starts it as an empty list.
        /// </summary>
        [JsonProperty("MachineHours")]
        public List<MachineCompact> Machines { get; set; }

        public bool IsSelected { get; set; }

        public string EmployeeName { get; set; }
        public string EmployeeId { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Both visibility flags are true only when the text contains something other than white
        /// space.
        /// </summary>
        public bool CommentVisible => !string.IsNullOrWhiteSpace(Comment);
        public bool ActivityVisible => !string.IsNullOrWhiteSpace(Activity);

        public WHItem()
        {
            Machines = new List<MachineCompact>();
        }
    }
}
