/*
 * Carries the display texts and overdue flag for a widget shown in offline mode; all fields are
 * plain properties with no change notification, and Name has no setter, so it stays null.
 */
namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class OfflineWidgetData : TabletWidgetDataBase, IOfflineWidgetData
    {
        public string LeftSectionTitle { get; set; }
        public string LeftSectionValue { get; set; }
        public string RightSectionTitle { get; set; }
        public string TopSectionTitle { get; set; }
        public string TopSectionSubTitle { get; set; }
        public bool IsOverdue { get; set; }

        public string Name { get; }

        public override int WidgetDataId => TabletWidgets.WidgetDataId.OfflineData;

        public override TabletWidgetType WidgetType => TabletWidgetType.OfflineMode;
    }
}
