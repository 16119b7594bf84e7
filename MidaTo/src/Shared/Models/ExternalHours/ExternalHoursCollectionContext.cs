/*
 * External hours collection contexts; the default 0 is Projects, not None.
 */
namespace MidaTo.Shared.Models.ExternalHours
{
    public enum ExternalHoursCollectionContext
    {
        None = -1,
        Projects = 0,
        SubProjects = 1,
        Approvers = 2,
        Countries = 3
    }
}
