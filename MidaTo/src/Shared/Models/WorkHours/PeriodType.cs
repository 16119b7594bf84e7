/*
 * Period choices; DoNothing is 0 and the rest count up by one to LastThreeMonths at 10.
 */
namespace MidaTo.Shared.Models.WorkHours
{
	public enum PeriodType
	{
		DoNothing = 0,
		ThisMonth,
		LastMonth,
        ThisYear,
		LastYear,
		Today,
		ThisWeek,
		LastWeek,
		CustomPeriod,
		LastTwoMonths,
		LastThreeMonths
	}
}
