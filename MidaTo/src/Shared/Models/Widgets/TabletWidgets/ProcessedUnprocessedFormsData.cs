/*
 * Holds per-week completed and not-completed form counts as DualValueItem entries for a stacked
 * bar widget, with a caption for each of the two series.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class ProcessedUnprocessedFormsData : TabletWidgetDataBase, IStackedCollectionData
    {
        ObservableCollection<DualValueItem> items;

        public ProcessedUnprocessedFormsData()
        {
            items = new ObservableCollection<DualValueItem>();
        }

        public ObservableCollection<DualValueItem> Items
        {
            get { return items; }
            set
            {
                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public override int WidgetDataId => TabletWidgets.WidgetDataId.ProcessedUnprocessedForms;
        public override string Name => ViewModelBase.StringService.Forms;
        public override TabletWidgetType WidgetType => TabletWidgetType.StackedBarsCollection;
        public string LeftTitle => ViewModelBase.StringService.Completed;
        public string RightTitle => ViewModelBase.StringService.NotCompleted;

        /// <summary>
        /// Reports only Items, the single property that holds this widget's values.
        /// </summary>
        public override void RaisePropertyChanged()
        {
            OnPropertyChanged(nameof(Items));
        }

        /// <summary>
        /// Runs the base reset first, then assigns a fresh empty list to the field directly, so no
        /// Items change is reported until RaisePropertyChanged or the Items setter runs.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            Loading = false;
            items = new ObservableCollection<DualValueItem>();
        }
    }
}
