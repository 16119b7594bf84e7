/*
 * Report kinds RUE 0, QD 1 and None -1, so the default is RUE.
 */
namespace MidaTo.Shared.Models.RUH
{
    public enum ReportType
    {
        RUE = 0,
        QD = 1,
        None = -1
    }
}
