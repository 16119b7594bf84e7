/*
 * Adds a week number and a second amount to a named collection entry.
 */
namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
	public interface IWidgetDualValueCollectionItem : IWidgetCollectionItem
	{
		int WeekNumber { get; set; }
		double SecondaryAmount { get; set; }
	}
}
