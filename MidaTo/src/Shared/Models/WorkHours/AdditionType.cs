/*
 * Addition kinds; None is -1, so Wage is 0 and Unit 1.
 */
namespace MidaTo.Shared.Models.WorkHours
{
    public enum AdditionType
    {
		None = -1,
        Wage,
        Unit
    }
}
