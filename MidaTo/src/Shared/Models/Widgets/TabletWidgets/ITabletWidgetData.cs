/*
 * Shared base of the tablet widget data interfaces; it requires only a read-only Name.
 */
namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
	public interface ITabletWidgetData
	{
		string Name { get; }
	}
}
