/*
 * Reports an optional IsEnabled flag, where null means no value was set, as distinct from false.
 */
namespace MidaTo.Shared.Models.Results
{
    public class ReminderStateResult : BaseResult
    {
        public bool? IsEnabled { get; set; }
    }
}
