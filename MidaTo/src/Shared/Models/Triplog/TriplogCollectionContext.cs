/*
 * Triplog collection contexts; None is -1, so Projects is 0 through Additions at 4.
 */
namespace MidaTo.Shared.Models.Triplog
{
	public enum TriplogCollectionContext
	{
		None = -1,
		Projects,
		SubProjects,
		Rates,
		WorkDescription,
		Additions
	}
}
