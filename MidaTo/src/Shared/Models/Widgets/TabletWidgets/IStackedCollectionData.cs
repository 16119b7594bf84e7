/*
 * Tablet widget data holding DualValueItem entries, with read-only titles named LeftTitle and
 * RightTitle.
 */
using System.Collections.ObjectModel;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public interface IStackedCollectionData : ITabletWidgetData
	{
        ObservableCollection<DualValueItem> Items { get; set; }
		string LeftTitle { get; }
		string RightTitle { get; }
	}
}
