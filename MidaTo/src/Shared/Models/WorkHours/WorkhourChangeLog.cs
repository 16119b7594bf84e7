/*
 * Plain data for one change-log entry: when the change was made, its description and who made it.
 */
using System;

namespace MidaTo.Shared.Models.WorkHours
{
    public class WorkhourChangeLog : BindableBase
    {
        public DateTime TimeStamp { get; set; }
        public string ChangeLogText { get; set; }
        public string ChangedBy { get; set; }
    }
}
