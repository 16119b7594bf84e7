/*
 * Project validation codes. UnknownError is 5 here, not 0, and 0 itself has no name, so the
 * default value matches no member.
 */
namespace MidaTo.Shared.Models.Projects
{
    public enum ProjectValidationErrorCode
    {
		None = -1,
		UserIsNorValid = 1,

		ProjectNameIsRequired = 2,
		ProjectNumberIsRequired = 3,

		InvalidCustomer = 4,
		UnknownError = 5,
		CouldNotGetCompanyInformation = 6,
		NotFound = 7,

        EndDateShouldBeBiggerThanStartDate = 8,
		ProjectOwnerEmailIsInvalid = 9,
		ClientCompanyEmailIsInvalid = 10,

        ProjectNumberIsAlreadyInUse = 11
    }
}
