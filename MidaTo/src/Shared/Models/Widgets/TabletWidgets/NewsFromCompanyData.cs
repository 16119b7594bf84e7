/*
 * Holds company news items for a news widget in a collection created in the constructor and
 * emptied in place by Reset.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;
using System.Collections.ObjectModel;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class NewsFromCompanyData : TabletWidgetDataBase, INewsCollectionData
    {
        private ObservableCollection<News> items;
        public NewsFromCompanyData()
        {
            items = new ObservableCollection<News>();
        }
        public override int WidgetDataId => TabletWidgets.WidgetDataId.NewsFromCompany;

        /// <summary>
        /// Built on every read by inserting the company name from the current settings into the
        /// NewsFrom format, so it needs the settings to hold a user object with a company.
        /// </summary>
        public override string Name => string.Format(ViewModelBase.StringService.NewsFrom, MidaTo.Shared.Settings.Instance.UserObject.Company.Name);

        public override TabletWidgetType WidgetType => TabletWidgetType.NewsFromCompany;

        public ObservableCollection<News> Items
        {
            get { return items; }
            set { items = value; OnPropertyChanged(nameof(Items)); }
        }

        public override void Reset()
        {
            Loading = false;
            items.Clear();
        }
    }
}
