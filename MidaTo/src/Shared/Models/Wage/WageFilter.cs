/*
 * Wage filter choices; All is -1, so Hours is 0 and Absence 1.
 */
namespace MidaTo.Shared.Models.Wage
{
    public enum WageFilter
    {
        All = -1,
        Hours,
        Absence
    }
}
