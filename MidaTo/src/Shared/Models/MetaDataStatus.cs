/*
 * Metadata states 0 to 3, with Fail set well apart at -1000.
 */
namespace MidaTo.Shared.Models
{
    public enum MetaDataStatus
    {
        Local = 0,
        Web = 1,
        Offline = 2,
        Unassigned = 3,
        Fail = -1000
    }
}
