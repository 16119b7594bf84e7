/*
 * Adds no members and carries only the BaseResult fields.
 */
namespace MidaTo.Shared.Models.Results.WorkHours
{
    public class WeekSummaryResult : BaseResult
    {
    }
}
