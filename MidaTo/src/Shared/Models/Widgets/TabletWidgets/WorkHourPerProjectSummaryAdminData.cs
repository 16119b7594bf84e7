/*
 * Pie-chart widget data summarizing workhours per project for the admin view; its entries are held
 * in Items and serialized under the key Items.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    [Serializable]
    public class WorkHourPerProjectSummaryAdminData : TabletWidgetDataBase, IPieCollectionData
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
        public WorkHourPerProjectSummaryAdminData() : base() { items = new ObservableCollection<Item>();}

        [JsonIgnore]
        public override string Name => ViewModelBase.StringService.WorkhourSummaryPerProjectAdmin;

        [JsonIgnore]
        public override int WidgetDataId => TabletWidgets.WidgetDataId.WorkHourPerProjectSummaryAdmin;

        [JsonIgnore]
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
