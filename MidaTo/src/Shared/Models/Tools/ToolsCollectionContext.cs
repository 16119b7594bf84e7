/*
 * Tool collection contexts; None is -1, so Category starts at 0.
 */
namespace MidaTo.Shared.Models.Tools
{
    public enum ToolsCollectionContext
    {
        None = -1,
		Category,
		Location,
		MoveLocation
    }
}
