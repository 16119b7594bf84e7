using Newtonsoft.Json;

namespace MidaTo.Shared.Models.ExternalHours
{
    /// <summary>
    /// A row in the attestation summary. When NormalItem is false, Title and Description hold a
    /// message instead of totals.
    /// </summary>
    public class WHSummaryItem
    {
        public double HoursWorked { get; set; }

        public double MachineHoursUsed { get; set; }

        public string UserName { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// Need this for the summary "the user ticked everything off message".
        /// </summary>

        public string Title { get; set; }
        public string Description { get; set; }

        public bool NormalItem { get; set; }

        public WHSummaryItem()
        {
            NormalItem = true;
        }
    }
}
