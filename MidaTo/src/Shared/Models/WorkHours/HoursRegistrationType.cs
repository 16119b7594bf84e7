/*
 * Registration kinds with implicit values: Hours is 0, Absence 1.
 */
namespace MidaTo.Shared.Models.WorkHours
{
    public enum HoursRegistrationType
    {
        Hours,
        Absence
    }
}
