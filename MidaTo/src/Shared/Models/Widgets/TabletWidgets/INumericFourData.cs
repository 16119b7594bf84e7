/*
 * Extends the two-number widget data with LeftBottom and RightBottom values and a read-only title
 * for each.
 */
namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
	public interface INumericFourData : INumericData, ITabletWidgetData
	{
		double LeftBottom { get; set; }
		double RightBottom { get; set; }
		string LeftBottomTitle { get; }
		string RightBottomTitle { get; }
	}
}
