/*
 * Value kinds: the RUE ones 0 to 3, the QD ones 4 to 6, and None -1.
 */
namespace MidaTo.Shared.Models.RUH
{
	public enum RUHValueType
	{
        None = -1,
		RUEEventType = 0,
		RUEEventInvolved = 1,
		RUECauseOfEvent = 2,
		RUEWorkOperation = 3,

		QDConcerning = 4,
		QDRelatesTo = 5,
		QDCause = 6
	}
}
