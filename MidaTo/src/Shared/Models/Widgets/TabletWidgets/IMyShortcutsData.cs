/*
 * Tablet widget data whose settable Items collection holds Shortcut entries.
 */
using MidaTo.Shared.Models.Shortcuts;
using System.Collections.ObjectModel;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public interface IMyShortcutsData : ITabletWidgetData
	{
        ObservableCollection<Shortcut> Items { get; set; }
	}
}
