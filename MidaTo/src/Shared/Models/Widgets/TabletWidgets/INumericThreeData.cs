/*
 * Extends the two-number widget data with a Center value and its title.
 */
namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
	public interface INumericThreeData : INumericData, ITabletWidgetData
	{
		double Center { get; set; }
		string CenterTitle { get; }
	}
}
