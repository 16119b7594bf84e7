/*
 * Approver validation error kinds: None -1, Unknown 0, field codes 1 to 6.
 */
namespace MidaTo.Shared.Models.ExternalHours
{
    public enum ApproverErrorType
    {
        None = -1,
        Unknown = 0,

        Name = 1,
        Company = 2,
        Email = 3,
        Prefix = 4,
        Mobile = 5,
        Code = 6
    }
}
