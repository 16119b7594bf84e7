/*
 * Triplog validation failures; None (-1) means no error and all other values are implicit, so
 * UnknownError is 0 and DateError 21, and inserting a member mid-list renumbers every later one.
 */
namespace MidaTo.Shared.Models.Triplog
{
	public enum TriplogValidationErrorType
	{
		None = -1,
		UnknownError,
		NotFound,
		UserNotAllowedToDeleteTrip,
		TripIsLocked,
		UserNotAllowedToDeleteTripRate,
		AdditionNotFound,
		ProjectNotFound,
		SubProjectNotFound,
		WorkDescriptionNotFound,
		ActivityIdIsRequired,
		ProjectIdIsRequired,
		CommentIsRequired,
		AmountRequired,
		SubProjectIdIsRequired,
		RateIdIsRequired,
		StartTimeIsRequired,
		FromIsRequired,
		ToIsRequired,
		DistanceIsRequired,
		PurposeIsRequired,
		MapItemIsEmpty,
		DateError
	}
}
