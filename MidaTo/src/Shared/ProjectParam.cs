/*
 * Groups project and subproject ids, a date, a WorkHourType and DccNumber. The ids default to -1
 * and Date to DateTime.MinValue, not to zero.
 */
using System;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared
{
    public class ProjectParam
    {
        public int ProjectId { get; set; } = -1;

        public int SubProjectId { get; set; } = -1;

        public DateTime Date { get; set; } = DateTime.MinValue;

        public WorkHourType Type { get; set; }

        public string DccNumber { get; set; }
    }
}
