/*
 * Tablet widget data with settable Left and Right numbers and a read-only title for each.
 */
namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
	public interface INumericData : ITabletWidgetData
	{
		double Left { get; set; }
		double Right { get; set; }
		string LeftTitle { get; }
		string RightTitle { get; }
	}
}
