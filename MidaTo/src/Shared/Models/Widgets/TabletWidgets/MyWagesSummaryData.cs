/*
 * Holds a wage breakdown as named amounts for a pie widget, filled from the JSON Items array and
 * titled with the WageSummaryCurrentMonth string.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class MyWagesSummaryData : TabletWidgetDataBase, IPieCollectionData
    {
        private ObservableCollection<Item> items;

        public MyWagesSummaryData()
        {
            items = new ObservableCollection<Item>();
        }

        [JsonProperty("Items")]
        public ObservableCollection<Item> Items
        {
            get { return items; }
            set
            {
                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public override string Name => ViewModelBase.StringService.WageSummaryCurrentMonth;

        public override int WidgetDataId => TabletWidgets.WidgetDataId.MyWagesSummary;

        public override TabletWidgetType WidgetType => TabletWidgetType.PieCollection;

        /// <summary>
        /// Empties the existing list in place instead of swapping in a new one, so holders of that
        /// instance see it emptied; Items must not have been set to null.
        /// </summary>
        public override void Reset()
        {
            Loading = false;
            items.Clear();
        }
    }
}
