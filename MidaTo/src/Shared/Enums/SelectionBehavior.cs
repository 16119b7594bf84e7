/*
 * Selection behavior of a list, either default or single selection.
 */
namespace MidaTo.Shared.Enums
{
    public enum SelectionBehavior
    {
        Default,
        SingleSelection,
    }
}
