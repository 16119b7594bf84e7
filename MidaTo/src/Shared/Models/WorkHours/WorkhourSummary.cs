/*
 * Holds a list of Summary groups for a Period. Items starts as an empty list rather than null, and
 * Period is excluded from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.WorkHours
{
    public class WorkhourSummary : BindableBase
    {

        public WorkhourSummary()
        {
            items = new List<Summary>();
        }

        private List<Summary> items;
        public List<Summary> Items
        {
            get { return items; }
            set { SetProperty(ref items, value); }
        }

        private Period period;

        [JsonIgnore]
        public Period Period
        {
            get { return period; }
            set { SetProperty(ref period, value); }
        }
    }
}
