/*
 * IAS collection contexts; None is zero and so the default.
 */
namespace MidaTo.Shared.Models.IAS
{
    public enum IASCollectionContext
    {
        None = 0,
        Projects = 1,
        SubProjects = 2,
        Type = 3,
    }
}
