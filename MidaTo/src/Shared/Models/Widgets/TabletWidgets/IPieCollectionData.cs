/*
 * Tablet widget data whose settable Items collection holds Item entries.
 */
using System.Collections.ObjectModel;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public interface IPieCollectionData : ITabletWidgetData
	{
        ObservableCollection<Item> Items { get; set; }
	}
}
