/*
 * Order validation codes: None -1 and UnknownError 0, then failures 1 to 15, covering required
 * fields, references that are not found, and records that were not saved.
 */
namespace MidaTo.Shared.Models.Results.Orders
{
    public enum OrderValidationErrorCode
    {
        None = -1,
        UnknownError = 0,

        UserIsNotValid = 1,
        NameIsRequired = 2,
        NumberIsRequired = 3,
        TypeIsRequired = 4,
        CompletedInDaysIsRequired = 5,
        RecipientsAreRequired = 6,
        CustomerIsNotFound = 7,
        OrderTypeNotFound = 8,
        NotFound = 9,
        NumberExists = 10,
        CouldNotUpdateUserAccess = 11,
        OwnerWasNotSaved = 12,
        RecipientsWereNotSaved = 13,
        LogWasNotSaved = 14,
        SmsReminderDateInvalid = 15,
    }
}
