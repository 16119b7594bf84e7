/*
 * Report statuses; Unprocessed 0 is the default.
 */
namespace MidaTo.Shared.Models.RUH
{
    public enum RUHReportStatus
    {
        Unprocessed = 0,
        Open = 1,
        Closed = 2,
        Rejected = 3
    }
}
