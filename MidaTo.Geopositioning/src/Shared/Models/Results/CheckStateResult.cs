/*
 * Result of CheckState. MonitoredObject stays null unless the call, or its retry after a token
 * refresh, returns 200.
 */
namespace MidaTo.Shared.Models.Results
{
    public class CheckStateResult : BaseResult
    {
        public MonitoringInput MonitoredObject { get; set; }
    }
}
