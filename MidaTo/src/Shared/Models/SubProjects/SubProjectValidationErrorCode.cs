/*
 * Subproject validation codes. UnknownError is 5 and 0 has no name, so the default value matches
 * no member.
 */
namespace MidaTo.Shared.Models.SubProjects
{
    public enum SubProjectValidationErrorCode
    {
        None = -1,
        UserIsNorValid = 1,

        SubProjectNameIsRequired = 2,
        SubProjectNumberIsRequired = 3,

        InvalidSubProject = 4,
        UnknownError = 5,
        ProjectIdRequired = 6,
        NotFound = 7,
        ProjectNotFound = 8,
        SubProjectNumberExists = 9,
        UserDoesNotHaveAccess = 10
    }
}
