/*
 * Pie-chart widget data for the admin summary of wages for the current month, with its entries
 * held in Items.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    [Serializable]
    public class WagesSummaryAdminData : TabletWidgetDataBase, IPieCollectionData
    {
        ObservableCollection<Item> items;
        [JsonProperty(nameof(Items))]
        public ObservableCollection<Item> Items
        {
            get => items;
            set
            {
                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// Starts with an empty collection so Reset can clear it in place.
        /// </summary>
        public WagesSummaryAdminData()
            : base()
        {
            items = new ObservableCollection<Item>();
        }

        /// <summary>
        /// Unlike the sibling widgets, these overrides carry no JsonIgnore attribute.
        /// </summary>
        public override string Name => ViewModelBase.StringService.WageSummaryCurrentMonthAdmin;

        public override int WidgetDataId => TabletWidgets.WidgetDataId.MyWagesSummaryAdmin;

        public override TabletWidgetType WidgetType => TabletWidgetType.PieCollection;

        /// <summary>
        /// Clears the current collection in place, keeping views bound to it; Items must be
        /// non-null.
        /// </summary>
        public override void Reset()
        {
            Loading = false;
            items.Clear();
        }
    }
}
