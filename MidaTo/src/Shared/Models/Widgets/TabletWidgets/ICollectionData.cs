/*
 * Tablet widget data holding a settable observable collection of any item type.
 */
using System.Collections.ObjectModel;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public interface ICollectionData<T> : ITabletWidgetData
	{
        ObservableCollection<T> Items { get; set; }
    }
}
