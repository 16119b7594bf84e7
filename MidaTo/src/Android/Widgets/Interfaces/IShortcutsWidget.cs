/*
 * Shortcuts widget contract whose content comes from a shortcuts data source.
 */
using MidaTo.Shared.Models.Widgets.TabletWidgets;

namespace MidaTo.Android.Widgets.Interfaces
{
    public interface IShortcutsWidget : IWidget
    {
		void SetSource(IMyShortcutsData source);
    }
}
