/*
 * Tablet widget contract whose content comes from an offline widget data source.
 */
using MidaTo.Shared.Models.Widgets.TabletWidgets;

namespace MidaTo.Android.Widgets.Interfaces
{
    public interface ITabletOfflineWidget : IWidget
    {
		void SetSource(IOfflineWidgetData source);
    }
}
