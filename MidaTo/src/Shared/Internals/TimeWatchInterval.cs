/*
 * Interval choices whose values equal their names: 1, 2, 5, 10.
 */
namespace MidaTo.Shared.Internals
{
	public enum TimeWatchInterval
	{
		One = 1,
		Two = 2,
		Five = 5,
		Ten = 10
	}
}
