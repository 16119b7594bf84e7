/*
 * Carries one WorkhourSummary with the BaseResult fields.
 */
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class WorkhourSummaryResult : BaseResult
    {
        public WorkhourSummary Summary { get; set; }
    }
}
