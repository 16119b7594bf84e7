/*
 * Tablet widget data whose settable Items collection holds News entries.
 */
using System.Collections.ObjectModel;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public interface INewsCollectionData : ITabletWidgetData
	{
        ObservableCollection<News> Items { get; set; }
	}
}
