/*
 * Keeps the shortcut list for the shortcuts widget in an observable collection created in the
 * constructor, so Items starts empty rather than null.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Shortcuts;
using System.Collections.ObjectModel;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class MyShortcutsData : TabletWidgetDataBase, IMyShortcutsData
    {
        private ObservableCollection<Shortcut> items;
        public MyShortcutsData()
        {
            items = new ObservableCollection<Shortcut>();
        }

        public override int WidgetDataId => TabletWidgets.WidgetDataId.MyShortCuts;

        public override string Name => ViewModelBase.StringService.MyShortcuts;

        public override TabletWidgetType WidgetType => TabletWidgetType.MyShortCuts;

        public ObservableCollection<Shortcut> Items
        {
            get { return items; }
            set { items = value; OnPropertyChanged(nameof(Items)); }
        }

        /// <summary>
        /// Clears the current collection in place, so anything holding that instance sees the items
        /// removed; a null assigned to Items would make this throw.
        /// </summary>
        public override void Reset()
        {
            Loading = false;
            items.Clear();
        }
    }
}
