/*
 * Describes a contentless widget slot by fixed id and type constants; Name has no setter or
 * initializer, so it stays null.
 */
namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class EmptyWidgetData : TabletWidgetDataBase, IEmptyWidgetData
    {
        public string Name { get; }

        public override int WidgetDataId => TabletWidgets.WidgetDataId.EmptyDataId;


        public override TabletWidgetType WidgetType => TabletWidgetType.EmptyWidget;
    }
}
