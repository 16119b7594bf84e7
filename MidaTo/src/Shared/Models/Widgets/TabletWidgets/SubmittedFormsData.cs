/*
 * Holds submitted form counts as named amounts for a pie widget; the collection is created in the
 * constructor, so Items starts empty, and no JSON keys are declared on it.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class SubmittedFormsData : TabletWidgetDataBase, IPieCollectionData
    {
        private ObservableCollection<Item> items;

        public SubmittedFormsData()
        {
            items = new ObservableCollection<Item>();
        }

        public override int WidgetDataId => TabletWidgets.WidgetDataId.SubmittedForms;
        public override string Name => ViewModelBase.StringService.SubmittedForms;
        public override TabletWidgetType WidgetType => TabletWidgetType.PieCollection;

        public ObservableCollection<Item> Items
        {
            get { return items; }
            set
            {
                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// Clears that instance in place and drops the loading state; a null assigned to Items
        /// would make this throw.
        /// </summary>
        public override void Reset()
        {
            Loading = false;
            items.Clear();
        }
    }
}
