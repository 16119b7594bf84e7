/*
 * Holds news items for a second news widget, titled with the NewsFromMidaTo string; the collection
 * is created in the constructor, so Items starts empty rather than null.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;
using System.Collections.ObjectModel;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class NewsFromMidaToData : TabletWidgetDataBase, INewsCollectionData
    {
        private ObservableCollection<News> items;
        public NewsFromMidaToData()
        {
            items = new ObservableCollection<News>();
        }
        public override int WidgetDataId => TabletWidgets.WidgetDataId.NewsFromMidaTo;

        public override string Name => ViewModelBase.StringService.NewsFromMidaTo;

        public override TabletWidgetType WidgetType => TabletWidgetType.NewsFromMidaTo;

        public ObservableCollection<News> Items
        {
            get { return items; }
            set { items = value; OnPropertyChanged(nameof(Items)); }
        }

        /// <summary>
        /// Empties the same collection instance in place and clears Loading; a null assigned to
        /// Items would make this throw.
        /// </summary>
        public override void Reset()
        {
            Loading = false;
            items.Clear();
        }
    }
}
