/*
 * Widget data over IDay items: read-only Left and Right strings plus settable Items and
 * ReversedItems observable collections.
 */
using System.Collections.ObjectModel;

namespace MidaTo.Shared.Models.Widgets
{
    public interface IWidgetData<T> where T : IDay
	{
		string Left { get; }
		string Right { get; }

        ObservableCollection<T> Items { get; set; }
        ObservableCollection<T> ReversedItems { get; set; }
    }
}
