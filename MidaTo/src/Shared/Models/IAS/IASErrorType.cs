/*
 * IAS validation error fields 1 to 5; None is zero, the default.
 */
namespace MidaTo.Shared.Models.IAS
{
    public enum IASErrorType
    {
        None = 0,

        Project = 1,
        Subproject = 2,
        Type = 3,
        Title = 4,
        Description = 5
    }
}
