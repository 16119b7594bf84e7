/*
 * Result carrying a work-hours suggestion, null until set.
 */
using MidaTo.Shared.Models.UserObject;

namespace MidaTo.Shared.Models.Results
{
    public class WorkhoursSuggestionResult : BaseResult
    {
        public WorkhourSuggestion WorkhoursSuggestion { get; set; }
    }
}
