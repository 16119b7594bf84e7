/*
 * Machine validation codes: Success 1000, error codes 1 to 13, UnknownError 0 and a local None -1.
 * A zero or default value therefore means an unknown error, not success.
 */
namespace MidaTo.Shared.Models.Machines
{
    public enum MachineValidationErrorCode
    {
		//Success
		Success = 1000,

        //Error
        UnknownError = 0,
        MachineIdIsMissing = 1,
        AmountOfLitersIsInvalid = 2,
        DateFueledIsRequired = 3,
		NotFound = 4,
		MissingOrInvalidUser = 5,
		CouldNotVerifyOwnership = 6,
		MachineIsNotFound = 7,
		KilometersOrHoursAreMissing = 8,

		CommentIsMissing = 9,
		FaultyPartMissing = 10,
		DateRepairedIncorrect = 11,
		TopciMissing = 12,
		WorkDoneMissing = 13,

		//Local
		None = -1
    }
}
