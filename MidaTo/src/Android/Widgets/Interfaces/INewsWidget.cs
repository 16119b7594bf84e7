/*
 * News widget contract whose content comes from a news collection source.
 */
using MidaTo.Shared.Models.Widgets.TabletWidgets;

namespace MidaTo.Android.Widgets.Interfaces
{
    public interface INewsWidget : IWidget
    {
		void SetSource(INewsCollectionData source);
    }
}
