/*
 * One named numeric entry in a widget collection, with settable Name and Amount.
 */
namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
	public interface IWidgetCollectionItem
	{
		string Name { get; set; }
		double Amount { get; set; }
	}
}
