/*
 * Status validation codes; None is -1, UnknownError 0, and ValidUntil ends the run at 4.
 */
namespace MidaTo.Shared.Models.WorkHours
{
    public enum StatusValidationErrorCode
    {
		None = -1,
		UnknownError,
		Project,
		Status,
		NumberOfDays,
		ValidUntil
    }
}
