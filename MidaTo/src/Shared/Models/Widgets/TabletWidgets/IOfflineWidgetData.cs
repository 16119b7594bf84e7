/*
 * Tablet widget data with settable strings for left, right and top sections plus an IsOverdue
 * flag; the right section has a title but no value property.
 */
namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public interface IOfflineWidgetData : ITabletWidgetData
	{
        string LeftSectionTitle { get; set; }
        string LeftSectionValue { get; set; }
        string RightSectionTitle { get; set; }
        string TopSectionTitle { get; set; }
        string TopSectionSubTitle { get; set; }
        bool IsOverdue { get; set; }
    }
}
