/*
 * SJA collection contexts: None 0, non-filter contexts 1 to 6, and the Filter-prefixed contexts 7
 * to 11.
 */
namespace MidaTo.Shared.Models.SafeJobAnalysis
{
	public enum SJACollectionContext
	{
        None = 0,
        Projects = 1,
        Subprojects = 2,
        Participants = 3,
        Reasons = 4,
        Hazards = 5,
        CurrentParticipants = 6,
        FilterProjects = 7,
        FilterSubprojects = 8,
        FilterParticipants = 9,
        FilterStatuses = 10,
        FilterParticipationType = 11
    }
}
