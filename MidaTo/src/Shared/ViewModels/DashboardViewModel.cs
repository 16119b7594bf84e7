/*
 * Builds and feeds a tablet dashboard from one shared instance: a top-bar widget chosen by
 * MainWidgetId and paged by scroll direction, a grid of up to six visible tiles with a cache of
 * further tiles that can be swapped in, and a shortcuts list. GetInitializeAsync loads shortcuts
 * and, when online, the top-bar data at the same time. LoadMainAsync first calls GetWidgetsAsync
 * to fill widgets and widgetCache. It then starts one loader per visible tile through
 * MapTaskToWidgetID, and each loader finds its tile by WidgetDataId, fills it and raises
 * WidgetLoaded with the tile's index. Rearange and ReplaceWidgets change the layout locally and
 * send the full id order through the data manager. All collections live on the singleton, so the
 * tile loaders work only after GetWidgetsAsync has put their tiles into widgets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.Models.Widgets;
using System.Collections.ObjectModel;
using MidaTo.Shared.Models.Widgets.TabletWidgets;
using System.Linq;
using System.IO.IsolatedStorage;
using static MidaTo.Shared.Models.Widgets.TabletWidgets.TabletWidgetDataBase;

namespace MidaTo.Shared.ViewModels
{
    /// <summary>
    /// The constructor is private, so Instance is the only way to get this object, and every page
    /// that reads it shares the same collections and flags.
    /// </summary>
    public class DashboardViewModel : PushListenerViewModel
    {        
        /// <summary>
        /// When true, GetWidgetsAsync uses a fixed list of ids in place of the server list, and
        /// every tile loader is passed true as its test argument.
        /// </summary>
        private bool testMode;
        /// <summary>
        /// Set by a moving Rearange call from just before ReorderPhaze.Started until just before
        /// ReorderPhaze.Finished. Any Rearange call that arrives while it is set gets
        /// MethodNotAllowed back.
        /// </summary>
        private bool collectionReordering;

        /// <summary>
        /// A plain property with no change notification. Once widgets holds tiles, GetWidgetsAsync
        /// returns before it reads this flag, so changing it later does not rebuild the layout.
        /// </summary>
        public bool TestMode { get => testMode; set => testMode = value; }

        /// <summary>
        /// Rearange raises this with Started before it checks its indexes and with Finished after
        /// the move and the comparison. Calls with notifyOnly raise neither.
        /// </summary>
        public delegate void OnCollectionReorder(ReorderPhaze phaze);
        public event OnCollectionReorder CollectionReorder;

        /// <summary>
        /// Each tile loader raises this exactly once, with its result, the tile's data type and the
        /// tile's index in widgets, or -1 when no visible tile has that id.
        /// </summary>
        public event EventHandler<WidgetLoadedEventArgs> WidgetLoaded;

        /// <summary>
        /// Builds a new object on every get. The two branches differ only in IsOverdue, the top
        /// title and the subtitle. Both put the current offline day count and the maximum into the
        /// same format string.
        /// </summary>
        public OfflineWidgetData OfflineWidgetData
        {
            get
            {
                // Only the Overdue state gets the expired texts. Every other state, online
                // included, falls to the else branch.
                if(AppState == ApplicationState.Overdue)
                {
                    // IsOverdue always comes out true here, because this branch is entered only
                    // when AppState is Overdue.
                    OfflineWidgetData tileData = new OfflineWidgetData
                    {
                        IsOverdue = AppState == ApplicationState.Overdue,
                        TopSectionTitle = StringService.OfflinePeriodExpired,
                        TopSectionSubTitle = StringService.YouNeedToGetOnline,
                        LeftSectionTitle = StringService.OfflineTime,
                        LeftSectionValue = string.Format(StringService.OfflineDaysFormat, CurrentDayInOffline, MaxDaysInOfline),
                        RightSectionTitle = StringService.GoOnline
                    };

                    return tileData;
                }
                else
                {
                    // IsOverdue comes out false here, and the subtitle is set to an empty string,
                    // not left null.
                    OfflineWidgetData tileData = new OfflineWidgetData
                    {
                        IsOverdue = AppState == ApplicationState.Overdue,
                        TopSectionTitle = StringService.MidaToOfflineMode,
                        TopSectionSubTitle = "",
                        LeftSectionTitle = StringService.OfflineTime,
                        LeftSectionValue = string.Format(StringService.OfflineDaysFormat, CurrentDayInOffline, MaxDaysInOfline),
                        RightSectionTitle = StringService.GoOnline
                    };

                    return tileData;
                }
            }
        }


        #region Fields

        /// <summary>
        /// Holds whether the previous GetWidgetsAsync call ran offline. Clear does not reset it.
        /// </summary>
        private bool LastOfflineMode = false;

        /// <summary>
        /// ResetIntermidiateViewState sets this back to false through IsChangingWidgets.
        /// </summary>
        private bool isChangingWidgets = false;

        /// <summary>
        /// This is captured once when the singleton is built. The month range and the attestation
        /// window do not follow the clock after that.
        /// </summary>
        private DateTime now = DateTime.UtcNow;

        /// <summary>
        /// Filled by the constructor from GetFirstAndLastDayOfMonth. The month-range tile loaders
        /// pass it directly to the data manager.
        /// </summary>
        DateTime monthStart;

        /// <summary>
        /// The constructor overwrites the MinValue start value before any loader can read it.
        /// </summary>
        DateTime monthEnd = DateTime.MinValue;

        /// <summary>
        /// The MyShortcutsData tile is given this same collection, so in-place edits by
        /// DeleteShortcutAsync and Clear show there. GetShortcutsAsync replaces the reference
        /// instead of editing it.
        /// </summary>
        ObservableCollection<Shortcut> shortcuts;



        /// <summary>
        /// The values 1, 2 and 3 choose the work hours, forms and images, or tools top-bar loader.
        /// -1 means no top-bar widget. ItemsPerPage reads this field as well.
        /// </summary>
        private int mainWidgetId;

        private bool loadingShortcuts;

        private bool loadingWidget;

        /// <summary>
        /// The three top-bar data objects are created in the constructor and then changed in place
        /// by their loaders and by Clear. That is why the loaders raise PropertyChanged by name
        /// themselves.
        /// </summary>
        private WorkHoursData workHours;

        private FormsAndImagesData formsAndImages;

        private ToolsData tools;

        private double itemWidth;

        #endregion

        #region Singleton

        /// <summary>
        /// UserObject is read here without the null check that Refresh makes, so a user must be
        /// stored before Instance is first read. Otherwise construction throws.
        /// </summary>
        private DashboardViewModel()
        {
            MainWidgetId = Settings.Instance.UserObject.MainWidgetId;
            // Every collection is created here and never left null, so the loaders, Clear and
            // Rearange can use them without null checks.
            widgets = new ObservableCollection<TabletWidgetDataBase>();

            workHours = new WorkHoursData();
            formsAndImages = new FormsAndImagesData();
            tools = new ToolsData();

            shortcuts = new ObservableCollection<Shortcut>();
            widgetList = new List<WidgetBase>();
            widgetCache = new ObservableCollection<TabletWidgetDataBase>();

            // Field initializers run before the constructor body, so now already holds the
            // creation time when the month range is taken from it.
            DateTimeHelper.GetFirstAndLastDayOfMonth(now.Year, now.Month, out monthStart, out monthEnd);
        }

        /// <summary>
        /// The lock object for the second check in Instance. It is static because it must exist
        /// before any instance does.
        /// </summary>
        private static object syncRoot = new Object();

        private static DashboardViewModel instance;

        /// <summary>
        /// Double-checked creation. The outer check skips the lock once the instance exists. The
        /// inner check, under the lock, stops two threads that both saw null from each building
        /// their own instance.
        /// </summary>
        public static DashboardViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new DashboardViewModel();
                    }
                }

                return instance;
            }
        }

        #endregion



        #region Properties

        /// <summary>
        /// The setter raises PropertyChanged even when the value does not change. Setting it does
        /// not re-apply DaysShiftCount, which the ItemsPerPage setter applies only to the widget
        /// chosen at the time it runs.
        /// </summary>
        public int MainWidgetId
        {
            get { return mainWidgetId; }
            set
            {
                mainWidgetId = value;
                OnPropertyChanged(nameof(MainWidgetId));
            }
        }

        /// <summary>
        /// Raised around the request in GetShortcutsAsync, including the call made when the
        /// shortcuts tile loads.
        /// </summary>
        public bool LoadingShortcuts
        {
            get { return loadingShortcuts; }
            private set
            {
                loadingShortcuts = value;
                OnPropertyChanged(nameof(LoadingShortcuts));
            }
        }

        public bool LoadingWidget
        {
            get { return loadingWidget; }
            private set
            {
                loadingWidget = value;
                OnPropertyChanged(nameof(LoadingWidget));
            }
        }

        /// <summary>
        /// This setter is public, unlike the loading flags, so pages can enter and leave
        /// widget-changing mode directly.
        /// </summary>
        public bool IsChangingWidgets
        {
            get { return isChangingWidgets; }
            set
            {
                isChangingWidgets = value;
                OnPropertyChanged(nameof(IsChangingWidgets));
            }
        }

        public WorkHoursData WorkHours
        {
            get { return workHours; }
            private set
            {
                workHours = value;
                OnPropertyChanged(nameof(WorkHours));
            }
        }

        public FormsAndImagesData FormsAndImages
        {
            get { return formsAndImages; }
            private set
            {
                formsAndImages = value;
                OnPropertyChanged(nameof(FormsAndImages));
            }
        }

        /// <summary>
        /// Unlike WorkHours and FormsAndImages, this setter is public. Assigning a new object here
        /// also changes which object ItemsPerPage and GetToolsAsync work on.
        /// </summary>
        public ToolsData Tools
        {
            get { return tools; }
            set
            {
                tools = value;
                OnPropertyChanged(nameof(Tools));
            }
        }

        /// <summary>
        /// Assigning a new collection here notifies bindings of Shortcuts. A shortcuts tile that
        /// still holds the old collection is not told.
        /// </summary>
        public ObservableCollection<Shortcut> Shortcuts
        {
            get { return shortcuts; }
            private set
            {
                shortcuts = value;
                OnPropertyChanged(nameof(Shortcuts));
            }
        }

        /// <summary>
        /// The full id list from the last server, test or offline load, with visible tiles first
        /// and cached ones after. The rebuild path in GetWidgetsAsync does not update this field.
        /// Setting it raises no notification.
        /// </summary>
        private List<WidgetBase> widgetList;

        public List<WidgetBase> WidgetList
        {
            get { return widgetList; }
            set { widgetList = value; }
        }

        /// <summary>
        /// Tiles past the first six of the widget list. Their loaders are not run by LoadMainAsync.
        /// ReplaceWidgets swaps them one for one with visible tiles.
        /// </summary>
        private ObservableCollection<TabletWidgetDataBase> widgetCache;
        public ObservableCollection<TabletWidgetDataBase> WidgetCache
        {
            get { return widgetCache; }
            set
            {
                widgetCache = value;
                OnPropertyChanged(nameof(WidgetCache));
            }
        }

        /// <summary>
        /// The visible tiles, at most six from GetWidgetsAsync. Each tile loader looks up the first
        /// tile here whose WidgetDataId matches its own id.
        /// </summary>
        private ObservableCollection<TabletWidgetDataBase> widgets;
        public ObservableCollection<TabletWidgetDataBase> Widgets
        {
            get { return widgets; }
            set
            {
                widgets = value;
                OnPropertyChanged(nameof(Widgets));
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The returned value starts as a new OK result, so when every task succeeds, the caller
        /// gets that result and not any task's own result object.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync()
        {
            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            List<Task<BaseResult>> tasks = new List<Task<BaseResult>>();

            tasks.Add(GetShortcutsAsync());

            // Top-bar data is fetched only when online. Shortcuts are always requested.
            if(AppState == ApplicationState.Online)
                tasks.Add(GetDataForTopBarWidgetAsync());

            // Both requests run at the same time. WhenAll returns their results in the order the
            // tasks were added, whatever order they finish in.
            BaseResult[] results = await Task.WhenAll(tasks);

            // The first non-OK result in task order wins, so a shortcuts failure is reported ahead
            // of a top-bar failure.
            for (int i = 0; i < results.Length; i++)
            {
                if (results[i].StatusCode != HttpStatusCode.OK)
                {
                    result = results[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Sends a scroll or a first load to the loader chosen by MainWidgetId and forwards the
        /// direction. Its NotModified replies reach the caller unchanged.
        /// </summary>
        public async Task<BaseResult> GetDataForTopBarWidgetAsync(ScrollDirection direction = ScrollDirection.None)
        {
            // Writes a console trace of the direction for each call.
            Console.WriteLine($"GetDataForTopBarWidgetAsync {direction}");

            BaseResult result = new BaseResult();

            // -1 means there is no top-bar widget, which counts as success. An id other than 1 to
            // 3 returns a new BaseResult with its status left unset.
            if (MainWidgetId != -1)
            {
                // Only one top-bar loader runs per call, the one for the current MainWidgetId.
                switch (MainWidgetId)
                {
                    case 1:
                        result = await GetWorkHoursAsync(direction);
                        break;
                    case 2:
                        result = await GetFormsAndImagesAsunc(direction);
                        break;
                    case 3:
                        result = await GetToolsAsync(direction);
                        break;
                }
            }
            else
            {
                result.StatusCode = HttpStatusCode.OK;
            }

            return result;
        }

        /// <summary>
        /// Pages the work hours top bar. A call with None loads the current window. Up or down,
        /// after the first load, moves the window by ShiftDays and inserts the new range through
        /// InsertRange.
        /// </summary>
        public async Task<BaseResult> GetWorkHoursAsync(ScrollDirection direction = ScrollDirection.None)
        {
            WorkHoursResult result = new WorkHoursResult();

            // A request is skipped (NotModified) when the range check says there is nothing new in
            // this direction, or when a load is already running. This stops repeated scroll events
            // from stacking requests.
            if (!workHours.CheckDirectionAndLastDate(direction) || workHours.Loading)
            {
                result.StatusCode = HttpStatusCode.NotModified;
                return result;
            }

            // Both the shared Loading flag and the widget's own flag are raised. The widget flag
            // is the one the guard above checks on the next call.
            Loading = true;
            workHours.Loading = true;

            // The date window moves only after something has loaded. On the first load, Start and
            // End stay as they are.
            if (direction != ScrollDirection.None && workHours.Items.Count > 0)
                workHours.ShiftDays(direction);

            // The request uses Start and End as they are after any shift above.
            result = await dManager.GetWorkHoursAsync(workHours.Start, workHours.End);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // The counters are copied only on OK. On any other status the widget keeps the
                // values from its last successful load.
                workHours.HoursRange = result.RangeCount;
                workHours.HoursToday = result.TodayCount;
                workHours.BreakToday = result.BreakToday;
                workHours.BreakCurrentWeek = result.BreakCurrentWeek;
                workHours.MachineCurrentWeek = result.MachineHoursCurrentWeek;
                // The break and machine-hour switches are read from RegistrationRules on every
                // successful load, so a rules change takes effect at the next load.
                workHours.UseBreak = RegistrationRules.Instance.UseBreak;
                workHours.UseMachineHours = RegistrationRules.Instance.MachineHours;
                // ItemsPerPage is passed along with the rows, so InsertRange receives the page
                // size with every page.
                workHours.InsertRange(result.Range, ItemsPerPage);
                // Cleared only after a successful load. A failed first request leaves it as it
                // was.
                workHours.FirsTry = false;
                // The widget object is changed in place, so the property reference stays the same
                // and the notification has to be raised by name.
                OnPropertyChanged(nameof(WorkHours));
            }

            // The flags are lowered whatever the status, so a failed request does not block the
            // next scroll.
            Loading = false;
            workHours.Loading = false;

            // The data manager's result goes back to the caller as it is, so its status, not a
            // local one, decides what GetDataForTopBarWidgetAsync and GetInitializeAsync report.
            return result;
        }

        /// <summary>
        /// Pages the forms and images top bar with the same guard, flags and shift as the work
        /// hours loader. On OK it also moves End to the first returned item's date.
        /// </summary>
        public async Task<BaseResult> GetFormsAndImagesAsunc(ScrollDirection direction = ScrollDirection.None)
        {
            FormsAndImagesResult result = new FormsAndImagesResult();

            if (!formsAndImages.CheckDirectionAndLastDate(direction) || formsAndImages.Loading)
            {
                result.StatusCode = HttpStatusCode.NotModified;
                return result;
            }

            Loading = true;
            formsAndImages.Loading = true;

            if (direction != ScrollDirection.None && formsAndImages.Items.Count > 0)
                formsAndImages.ShiftDays(direction);

            // Start and End are read after the shift, so the request covers the moved window.
            result = await dManager.GetFormsAndImagesAsync(formsAndImages.Start, formsAndImages.End);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // The totals are replaced on each successful page, so they show the latest server
                // figures and are not added up across pages.
                formsAndImages.TotalUnprocessedForms = result.TotalUnprocessedForms;
                formsAndImages.TotalUploadedImages = result.TotalUploadedImages;
                formsAndImages.InsertRange(result.Range, ItemsPerPage);

                // End is set to the date of the first returned item, so the next page continues
                // from there. The work hours loader has no such step.
                if (result.Range.Count > 0)
                    formsAndImages.End = result.Range[0].Date;

                OnPropertyChanged(nameof(FormsAndImages));
            }

            Loading = false;
            formsAndImages.Loading = false;

            return result;
        }

        /// <summary>
        /// Pages the tools top bar in the same way as forms and images, including moving End to the
        /// first returned item's date.
        /// </summary>
        public async Task<BaseResult> GetToolsAsync(ScrollDirection direction = ScrollDirection.None)
        {
            ToolsResult result = new ToolsResult();

            if (!tools.CheckDirectionAndLastDate(direction) || tools.Loading)
            {
                result.StatusCode = HttpStatusCode.NotModified;
                return result;
            }

            Loading = true;
            tools.Loading = true;

            if (direction != ScrollDirection.None && tools.Items.Count > 0)
                tools.ShiftDays(direction);

            // The window sent is the one left by the shift above, or by the previous load's End
            // update.
            result = await dManager.GetToolsAsync(tools.Start, tools.End);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // The two counts are replaced on each successful page and are not summed across
                // pages.
                tools.ToolsAvailable = result.ToolsAvailable;
                tools.ToolsToday = result.ToolsToday;
                tools.InsertRange(result.Range, ItemsPerPage);

                // An empty page leaves End as it was, so the next call asks for the same end date
                // again.
                if (result.Range.Count > 0)
                    tools.End = result.Range[0].Date;

                OnPropertyChanged(nameof(Tools));
            }

            Loading = false;
            tools.Loading = false;

            return result;
        }

        /// <summary>
        /// Decides the dashboard layout. It handles offline switching, returns a list rebuilt from
        /// existing tiles when there are any, and otherwise fetches a list and splits it into at
        /// most six visible tiles and a cache. For example, eight known, distinct ids put the first
        /// six into widgets and the last two into widgetCache.
        /// </summary>
        public async Task<WidgetListResult> GetWidgetsAsync()
        {
            WidgetListResult result;

            // In offline mode the tile list is always replaced by the fixed offline set and the
            // visible tiles are cleared. The first call after going back online clears the tiles
            // once more, so the server list is loaded fresh instead of reusing the placeholders.
            if(IsOffline)
            {
                // widgets is emptied here, so the rebuild step below is skipped. The offline list
                // is then built again in the fetch branch, unless testMode is on, in which case
                // the test list wins.
                WidgetListResult r = ReturnOfflineWidgets();
                widgetList = new List<WidgetBase>(r.Widgets);
                widgets.Clear();
                LastOfflineMode = true;
            }
            else if(LastOfflineMode && !IsOffline)
            {
                LastOfflineMode = false;
                widgets.Clear();
            }

            // Once tiles exist, the list is rebuilt from the visible tiles followed by the cached
            // ones, with no server call. Only the Id and Name are copied.
            if (widgets.Count > 0)
            {
                // This step returns a new list but leaves the widgetList field unchanged.
                List<WidgetBase> wb = new List<WidgetBase>();

                for (int i = 0; i < widgets.Count; i++)
                {
                    TabletWidgetDataBase w = widgets[i];
                    wb.Add(new WidgetBase { Id = w.WidgetDataId, Name = w.Name });
                }

                for(int i = 0; i < widgetCache.Count; i++)
                {
                    TabletWidgetDataBase w = widgetCache[i];
                    wb.Add(new WidgetBase { Id = w.WidgetDataId, Name = w.Name });
                }

                return new WidgetListResult { StatusCode = HttpStatusCode.OK, Widgets = wb };
            }

            result = new WidgetListResult();

            // Test mode is checked before offline mode, so the fixed list is used even when
            // offline. It holds 17 ids, all with the same name, so only the first six become
            // visible tiles.
            if (testMode)
            {
                List<WidgetBase> wBases = new List<WidgetBase>();

                string name = "Test data widget";

                wBases.Add(new WidgetBase { Id = 102, Name = name });
                wBases.Add(new WidgetBase { Id = 110, Name = name });
                wBases.Add(new WidgetBase { Id = 109, Name = name });
                wBases.Add(new WidgetBase { Id = 107, Name = name });
                wBases.Add(new WidgetBase { Id = 108, Name = name });
                wBases.Add(new WidgetBase { Id = 113, Name = name });
                wBases.Add(new WidgetBase { Id = 111, Name = name });
                wBases.Add(new WidgetBase { Id = 112, Name = name });
                wBases.Add(new WidgetBase { Id = 105, Name = name });
                wBases.Add(new WidgetBase { Id = 101, Name = name });
                wBases.Add(new WidgetBase { Id = 103, Name = name });
                wBases.Add(new WidgetBase { Id = 114, Name = name });
                wBases.Add(new WidgetBase { Id = 106, Name = name });
                wBases.Add(new WidgetBase { Id = 117, Name = name });
                wBases.Add(new WidgetBase { Id = 116, Name = name });
                wBases.Add(new WidgetBase { Id = 115, Name = name });
                wBases.Add(new WidgetBase { Id = 104, Name = name });

                result = new WidgetListResult { StatusCode = HttpStatusCode.OK, Widgets = wBases };
            }
            else
            {
                // With testMode off, IsOffline chooses between the fixed offline set and the
                // server list.
                if (IsOffline)
                    result = ReturnOfflineWidgets();
                else
                    result = await dManager.GetWidgdetsAsync();
            }

            // Only an OK result changes the collections. Any other status is returned without
            // touching widgets, widgetCache or widgetList.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // An empty server list still produces a dashboard with a single shortcuts tile
                // (115), so the screen is never blank.
                if (result.Widgets.Count == 0)
                {
                    result.Widgets.Add(new WidgetBase { Id = 115 });
                }                

                // A copy is kept, so later changes to result.Widgets by a caller do not change
                // widgetList.
                widgetList = new List<WidgetBase>(result.Widgets);

                // Declared outside the loop because its final value marks where the cache fill
                // below begins.
                int i = 0;
                // At most six tiles are visible. Entries from index six on go to widgetCache and
                // can be swapped in later.
                int count = Math.Min(6, result.Widgets.Count);
                // Counts tiles actually added. The loop bound is already at most six, so created
                // can reach six only on the last pass.
                int created = 0;

                for (i = 0; i < count; i++)
                {
                    if (created == 6)
                        break;

                    // Each call builds a new data object, except for the offline id, which gets a
                    // freshly built OfflineWidgetData.
                    TabletWidgetDataBase widget = MapWidgetDataToWidgetID(widgetList[i].Id);
                    // Offline tiles are added without the null or Contains check. The offline list
                    // repeats id 100501 four times, and each of those repeats needs its own
                    // EmptyWidgetData.
                    if(IsOffline)
                    {
                        widgets.Add(widget);
                        created++;
                    }
                    else
                    {
                        // Online, unknown ids map to null and are skipped. Skipping does not lower
                        // the count, so fewer than six tiles can be shown even when the list has
                        // more entries.
                        if (widget != null && !widgets.Contains(widget))
                        {
                            widgets.Add(widget);
                            created++;
                        }
                    }
                }

                // The cache fill starts at the loop index, not at the number of tiles created. A
                // skipped unknown or duplicate id among the first six is therefore not moved to
                // the cache either.
                if (i < widgetList.Count)
                {
                    // widgetCache is not cleared here, so tiles from earlier loads stay in it and
                    // known ids not already contained are added after them. The offline set has
                    // exactly six entries, so i ends at 6 and nothing goes to the cache.
                    for (int j = i; j < widgetList.Count; j++)
                    {
                        TabletWidgetDataBase widget = MapWidgetDataToWidgetID(widgetList[j].Id);

                        if (widget != null)
                            if (!widgetCache.Contains(widget))
                                widgetCache.Add(widget);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// This is the fixed offline layout: the offline status tile, the shortcuts tile and four
        /// empty tiles, six in all, which fills the visible tile limit.
        /// </summary>
        private WidgetListResult ReturnOfflineWidgets()
        {
            WidgetListResult result = new WidgetListResult();

            List<WidgetBase> wBases = new List<WidgetBase>();

            // The offline tile is first and the shortcuts tile second, so both are always visible.
            // The four empty entries fill the remaining slots.
            wBases.Add(new WidgetBase { Id = 100500, Name = "Offline" });
            wBases.Add(new WidgetBase { Id = 115, Name = "MyShortCuts" });
            wBases.Add(new WidgetBase { Id = 100501, Name = "Empty" });
            wBases.Add(new WidgetBase { Id = 100501, Name = "Empty" });
            wBases.Add(new WidgetBase { Id = 100501, Name = "Empty" });
            wBases.Add(new WidgetBase { Id = 100501, Name = "Empty" });

            result = new WidgetListResult { StatusCode = HttpStatusCode.OK, Widgets = wBases };

            return result;
        }

        /// <summary>
        /// Loads shortcuts and replaces the collection on OK. On any other status the current
        /// collection stays, and the failed result is returned.
        /// </summary>
        public async Task<BaseResult> GetShortcutsAsync()
        {
            // The flag goes up before the request and down after it, whatever the status.
            LoadingShortcuts = true;
            ShortcutsResult result = new ShortcutsResult();

            result = await DataManager.GetShortcutsAsync();
            
            if(result.StatusCode == HttpStatusCode.OK)
                Shortcuts = new ObservableCollection<Shortcut>(result.Shortcuts);

            LoadingShortcuts = false;

            return result;
        }

        /// <summary>
        /// Deletes one shortcut on the server and brings the local list in line without rebuilding
        /// it. For example, local [A,B,C], delete B, server list [A,C,D]: B is removed locally, the
        /// delta is [D], D is appended to give [A,C,D], and the result's Shortcuts becomes [D].
        /// </summary>
        public async Task<ShortcutsResult> DeleteShortcutAsync(int id, ButtonType type)
        {
            ShortcutsResult result = await DataManager.DeleteShortcutAsync(id, type);

            // After a delete, the server's list is compared to the local one, and the first
            // shortcut the local list lacks is appended to fill the gap. The result then holds
            // only the added shortcut. The page's adapter puts the removed one back for its fade
            // (EndRemove) and takes it out after it.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // A shortcut is matched by the pair of Id and Type, not by Id alone.
                Shortcut sc = shortcuts.FirstOrDefault(x => x.Id == id && x.Type == type);

                if (sc != null)
                {
                    shortcuts.Remove(sc);

                    // Except uses ShortcutComparer for equality and yields the server entries the
                    // local list lacks, in server order.
                    List<Shortcut> delta = result.Shortcuts.Except(shortcuts, new ShortcutComparer()).ToList();

                    if (delta.Count > 0)
                    {
                        // Only the first new entry is added, even if the delta holds more than
                        // one.
                        shortcuts.Add(delta.First());
                        result.Shortcuts = (delta);
                    }

                    OnPropertyChanged(nameof(Shortcuts));
                }
                else
                    Shortcuts = new ObservableCollection<Shortcut>(result.Shortcuts);
            }

            return result;
        }

        /// <summary>
        /// Builds the layout and then loads every visible tile. It returns null when the widget
        /// list cannot be fetched, so callers must check for null before reading the array.
        /// </summary>
        public async Task<TabletWidgetResultBase[]> LoadMainAsync()
        {
            // GetWidgetsAsync must finish first, because each loader finds its tile in widgets and
            // reports NotFound for a tile that is not there yet.
            WidgetListResult widgetListResult = await (this as DashboardViewModel).GetWidgetsAsync();

            if (widgetListResult.StatusCode != HttpStatusCode.OK)
                return null;

            // When no tile has a loader, the returned array keeps the tile count and every slot is
            // null. When loaders ran, the array holds only their results, in tile order, so its
            // length can be lower than widgets.Count.
            TabletWidgetResultBase[] results = new TabletWidgetResultBase[widgets.Count];

            List<Task<TabletWidgetResultBase>> tasks = new List<Task<TabletWidgetResultBase>>();

            // Only visible tiles are loaded here. Cached tiles stay empty until ReplaceWidgets
            // swaps one in and loads it.
            for (int i = 0; i < widgets.Count; i++)
            {
                var widget = widgets[i];
                // Each loader looks up its own tile by WidgetDataId. The start and end passed here
                // are not forwarded, and loaders that need dates read monthStart and monthEnd
                // directly.
                var task = MapTaskToWidgetID(widget.WidgetDataId, monthStart, monthEnd, testMode);

                if (task != null)
                    tasks.Add(task);
            }

            // All loaders run at the same time. WidgetLoaded therefore fires in the order they
            // finish, while the returned array follows tile order.
            if (tasks.Count > 0)
            {
                var sw = Stopwatch.StartNew();
                results = await Task.WhenAll(tasks.ToArray());
                sw.Stop();
                var ms = sw.ElapsedMilliseconds;
            }

            return results;
        }

        /// <summary>
        /// Ids without a case (for example 100501, the empty tile) return null, and callers must
        /// skip them. Every id here must also have a case in MapWidgetDataToWidgetID, or its tile
        /// is never created.
        /// </summary>
        Task<TabletWidgetResultBase> MapTaskToWidgetID(int id, DateTime start, DateTime end, bool test = false)
        {
            // Calling an async loader starts it at once, and it runs up to its first await, so the
            // returned task is already under way.
            Task<TabletWidgetResultBase> task = null;

            switch (id)
            {
                case WidgetDataId.MyRegisteredHours:
                    task = GetTabletMyRegisteredHours(test);
                    break;
                case WidgetDataId.HoursAttestation:
                    task = GetTabletHoursAttestation(test);
                    break;
                case WidgetDataId.MyWagesSummary:
                    task = GetTabletMyWagesSummary(test);
                    break;
                case WidgetDataId.MyWagesSummaryAdmin:
                    task = GetTabletWageSummaryAdmin(test);
                    break;
                case WidgetDataId.SubmittedForms:
                    task = GetTabletSubmittedForms(test);
                    break;
                case WidgetDataId.MySubmittedForms:
                    task = GetTabletMySubmittedForms(test);
                    break;
                case WidgetDataId.TransportedByMeToday:
                    task = GetTabletTransportedByMeToday(test);
                    break;
                case WidgetDataId.TransportedByMeThisWeek:
                    task = GetTabletTransportedByMeThisWeek(test);
                    break;
                case WidgetDataId.Machines:
                    task = GetTabletMachines(test);
                    break;
                case WidgetDataId.Tools:
                    task = GetTabletTools(test);
                    break;
                case WidgetDataId.WorkHourPerProjectSummary:
                    task = GetTabletWorkHourPerProjectSummary(test);
                    break;
                case WidgetDataId.WorkHourPerProjectSummaryAdmin:
                    task = GetTabletWorkHourPerProjectSummaryAdmin(test);
                    break;
                case WidgetDataId.Orders:
                    task = GetTabletOrders(test);
                    break;
                case WidgetDataId.ProcessedUnprocessedForms:
                    task = GetTabletProcessedUnprocessedForms(test);
                    break;
                case WidgetDataId.NewsFromCompany:
                    task = GetTabletNewsFromCompany(test);
                    break;
                case WidgetDataId.NewsFromMidaTo:
                    task = GetTabletNewsFromMidaTo(test);
                    break;
                case WidgetDataId.MyShortCuts:
                    task = GetMyShortcutsData(test);
                    break;
                case WidgetDataId.OfflineData:
                    task = GetOfflineData(test);
                    break;
            }

            return task;
        }

        /// <summary>
        /// This maps a server widget id to a new, empty data object. 100500 returns the computed
        /// OfflineWidgetData property, which is rebuilt on every get. An unknown id returns null.
        /// </summary>
        TabletWidgetDataBase MapWidgetDataToWidgetID(int id)
        {
            // Each id gets its own new object, so two calls for the same id return two objects,
            // and the empty id can appear several times in widgets.
            TabletWidgetDataBase task = null;

            switch (id)
            {
                case WidgetDataId.MyRegisteredHours:
                    task = new MyRegisteredHoursData();
                    break;
                case WidgetDataId.HoursAttestation:
                    task = new HoursAttestationData();
                    break;
                case WidgetDataId.MyWagesSummary:
                    task = new MyWagesSummaryData();
                    break;
                case WidgetDataId.MyWagesSummaryAdmin:
                    task = new WagesSummaryAdminData();
                    break;
                case WidgetDataId.SubmittedForms:
                    task = new SubmittedFormsData();
                    break;
                case WidgetDataId.MySubmittedForms:
                    task = new MySubmittedFormsData();
                    break;
                case WidgetDataId.TransportedByMeToday:
                    task = new TransportedByMeTodayData();
                    break;
                case WidgetDataId.TransportedByMeThisWeek:
                    task = new TransportedByMeThisWeekData();
                    break;
                case WidgetDataId.Machines:
                    task = new MachinesData();
                    break;
                case WidgetDataId.Tools:
                    task = new TabletToolsData();
                    break;
                case WidgetDataId.WorkHourPerProjectSummary:
                    task = new WorkHourPerProjectSummaryData();
                    break;
                case WidgetDataId.WorkHourPerProjectSummaryAdmin:
                    task = new WorkHourPerProjectSummaryAdminData();
                    break;
                case WidgetDataId.Orders:
                    task = new OrdersData();
                    break;
                case WidgetDataId.ProcessedUnprocessedForms:
                    task = new ProcessedUnprocessedFormsData();
                    break;
                case WidgetDataId.NewsFromCompany:
                    task = new NewsFromCompanyData();
                    break;
                case WidgetDataId.NewsFromMidaTo:
                    task = new NewsFromMidaToData();
                    break;
                case WidgetDataId.MyShortCuts:
                    task = new MyShortcutsData();
                    break;
                case WidgetDataId.OfflineData:
                    task = OfflineWidgetData;
                    break;
                case WidgetDataId.EmptyDataId:
                    task = new EmptyWidgetData();
                    break;
            }

            return task;
        }

        /// <summary>
        /// The tile loaders below share this shape. The result starts as NotFound for a missing
        /// tile. The loader finds the first visible tile with its id, marks it as loading, fetches,
        /// copies the data into the tile on OK, clears the flag and raises WidgetLoaded. This one
        /// uses the current month range.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletProcessedUnprocessedForms(bool test = false)
        {
            TabletWidgetResultBase result = new TabletProcessedUndprocessFormsResult { StatusCode = HttpStatusCode.NotFound };
            int index = -1;

            Type t = typeof(ProcessedUnprocessedFormsData);

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.ProcessedUnprocessedForms);

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                // The local result is replaced by the server's result, so a non-OK status passes
                // through to WidgetLoaded and to the caller.
                result = await dManager.GetTabletProcessedUnprocessedForms(monthStart, monthEnd, test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // The casts rely on the server returning the matching result type, and on the
                    // tile found by this id being the data class MapWidgetDataToWidgetID creates
                    // for it.
                    List<DualValueItem> items = (result as TabletProcessedUndprocessFormsResult).Items;
                    (w as ProcessedUnprocessedFormsData).Items = new ObservableCollection<DualValueItem>(items);
                }

                w.Loading = false;
            }

            // Raised whether or not the tile was found. index is -1 and the status is NotFound
            // when it was not.
            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Makes no request of its own. It reuses GetShortcutsAsync, so loading this tile also
        /// refreshes Shortcuts and toggles LoadingShortcuts.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetMyShortcutsData(bool test = false)
        {
            TabletWidgetResultBase result = new TabletMyShortcutsResult { StatusCode = HttpStatusCode.NotFound };
            int index = -1;

            Type t = typeof(MyShortcutsData);

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.MyShortCuts);

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                BaseResult shortcutsResult = await GetShortcutsAsync();
                (w as MyShortcutsData).Items = Shortcuts;
                // The tile's Items points to the shared Shortcuts collection, so later shortcut
                // edits show in the tile. GetShortcutsAsync replaces that collection, though, and
                // the tile keeps the old one until the next load.
                result.StatusCode = shortcutsResult.StatusCode;
                w.Loading = false;
            }

            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        public async Task<TabletWidgetResultBase> GetOfflineData(bool test = false)
        {
            // The offline tile needs no request. It always reports OK with freshly built offline
            // data, whether or not the tile is visible.
            TabletWidgetResultBase result = new TabletOfflineResult { StatusCode = HttpStatusCode.OK, Data = OfflineWidgetData };
            int index = -1;

            Type t = typeof(OfflineWidgetData);

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.OfflineData);

            // The tile object in widgets is not changed. Only the result carries the freshly built
            // data.
            if (w != null)
                index = widgets.IndexOf(w);

            OnWidgetLoaded(ref result, index, ref t);          
            return result;
        }

        /// <summary>
        /// The response is a NewsResult, not a tile result, so the tile result keeps its own type
        /// and only the status is copied across.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletNewsFromMidaTo(bool test = false)
        {
            TabletWidgetResultBase result = new TabletNewsFromMidaToResult { StatusCode = HttpStatusCode.NotFound };
            int index = -1;

            Type t = typeof(NewsFromMidaToData);

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.NewsFromMidaTo);

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                // No date range or test flag is passed, so this request does not depend on
                // monthStart, monthEnd or testMode.
                NewsResult response = await dManager.GetMidaToNewsAsync();

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    (w as NewsFromMidaToData).Items = new ObservableCollection<News>(response.News);
                    result.StatusCode = HttpStatusCode.OK;
                }
                else
                    result.StatusCode = response.StatusCode;

                w.Loading = false;
            }

            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Works like the loader above but against the company news request. On failure only the
        /// status is passed on, and the tile keeps its old Items.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletNewsFromCompany(bool test = false)
        {
            TabletWidgetResultBase result = new TabletNewsFromCompanyResult { StatusCode = HttpStatusCode.NotFound };
            int index = -1;

            Type t = typeof(NewsFromCompanyData);

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.NewsFromCompany);

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                NewsResult response = await dManager.GetNewsAsync();

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    (w as NewsFromCompanyData).Items = new ObservableCollection<News>(response.News);
                    result.StatusCode = HttpStatusCode.OK;
                }
                else
                    result.StatusCode = response.StatusCode;

                w.Loading = false;
            }

            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Sends only the test flag, with no date range. On OK the Left and Right values are copied
        /// from the result's Data onto the tile.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletOrders(bool test = false)
        {
            TabletWidgetResultBase result = new TabletOrdersResult { StatusCode = HttpStatusCode.NotFound };
            int index = -1;

            Type t = typeof(OrdersData);

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.Orders);

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                result = await dManager.GetTabletOrders( test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    (w as OrdersData).Left = (result as TabletOrdersResult).Data.Left;
                    (w as OrdersData).Right = (result as TabletOrdersResult).Data.Right;
                }

                w.Loading = false;
            }

            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Sends only the test flag. On OK three values, Left, Right and Center, are copied from
        /// the result's Data.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletMySubmittedForms(bool test = false)
        {
            TabletWidgetResultBase result = new TabletMySubmittedFormsResult { StatusCode = HttpStatusCode.NotFound };
            int index = -1;

            Type t = typeof(MySubmittedFormsData);

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.MySubmittedForms);

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                result = await dManager.GetTabletMySubmittedForms(test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    MySubmittedFormsData data= (result as TabletMySubmittedFormsResult).Data;
                    (w as MySubmittedFormsData).Left = data.Left;
                    (w as MySubmittedFormsData).Right = data.Right;
                    (w as MySubmittedFormsData).Center = data.Center;
                }

                w.Loading = false;
            }

            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Uses the current month range. On OK the tile's Items is replaced with a new collection
        /// built from the result's list.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletSubmittedForms(bool test = false)
        {
            TabletWidgetResultBase result = new TabletSubmittedFormsResult { StatusCode = HttpStatusCode.NotFound };
            int index = -1;

            Type t = typeof(SubmittedFormsData);

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.SubmittedForms);

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                // monthStart and monthEnd are fixed when the instance is built, so this always
                // asks for that month.
                result = await dManager.GetTabletSubmittedForms(monthStart, monthEnd, test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    List<Item> items = (result as TabletSubmittedFormsResult).Items;
                    (w as SubmittedFormsData).Items = new ObservableCollection<Item>(items);
                }

                w.Loading = false;
            }

            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Sends only the test flag. The data type for WidgetLoaded is taken after the request,
        /// which makes no difference to what subscribers receive.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletTools(bool test = false)
        {
            TabletWidgetResultBase result = new TabletToolsResult { StatusCode = HttpStatusCode.NotFound };

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.Tools);
            int index = -1;

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                result = await dManager.GetTabletTools(test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    TabletToolsData data = (result as TabletToolsResult).Data;
                    (w as TabletToolsData).Left = data.Left;
                    (w as TabletToolsData).Right = data.Right;
                }

                w.Loading = false;
            }

            Type t = typeof(TabletToolsData);
            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Copies four values from the result's Data onto the tile: the two top ones and the two
        /// bottom ones.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletMachines(bool test = false)
        {
            TabletWidgetResultBase result = new TabletMachinesResult { StatusCode = HttpStatusCode.NotFound };

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.Machines);
            int index = -1;

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                result = await dManager.GetTabletMachines(test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    MachinesData data = (result as TabletMachinesResult).Data;
                    (w as MachinesData).Left = data.Left;
                    (w as MachinesData).Right = data.Right;
                    (w as MachinesData).LeftBottom = data.LeftBottom;
                    (w as MachinesData).RightBottom = data.RightBottom;
                }

                w.Loading = false;
            }

            Type t = typeof(MachinesData);
            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Unlike most loaders, the first result has no status set, so when the tile is absent the
        /// reported StatusCode is 0 and not NotFound.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletTransportedByMeToday(bool test = false)
        {
            TabletWidgetResultBase result = new TabletTransportedByMeTodayResult();

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.TransportedByMeToday);
            int index = -1;

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                result = await dManager.GetTabletTransportedByMeToday(test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    TransportedByMeTodayData data = (result as TabletTransportedByMeTodayResult).Data;
                    (w as TransportedByMeTodayData).Left = data.Left;
                    (w as TransportedByMeTodayData).Right = data.Right;
                    (w as TransportedByMeTodayData).Center = data.Center;
                }

                w.Loading = false;
            }

            Type t = typeof(TransportedByMeTodayData);
            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Like the loader above, this starts with no status set, so a missing tile reports a
        /// StatusCode of 0.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletTransportedByMeThisWeek(bool test = false)
        {
            TabletWidgetResultBase result = new TabletTransportedByMeThisWeekResult();

            int index = -1;
            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.TransportedByMeThisWeek);

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                result = await dManager.GetTabletTransportedByMeThisWeek(test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    TransportedByMeThisWeekData data = (result as TabletTransportedByMeThisWeekResult).Data;
                    (w as TransportedByMeThisWeekData).Left = data.Left;
                    (w as TransportedByMeThisWeekData).Right = data.Right;
                    (w as TransportedByMeThisWeekData).Center = data.Center;
                }

                w.Loading = false;
            }

            Type t = typeof(TransportedByMeThisWeekData);
            OnWidgetLoaded(ref result, index, ref t);

            return result;
        }

        /// <summary>
        /// Uses the month range. On OK the tile's Items is rebuilt from the result's list.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletWageSummaryAdmin(bool test = false)
        {
            TabletWidgetResultBase result = new TabletMyWagesSummaryAdminResult { StatusCode = HttpStatusCode.NotFound };

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.MyWagesSummaryAdmin);
            int index = -1;

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                result = await dManager.GetTabletWageSummaryAdmin(monthStart, monthEnd, test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    List<Item> items = (result as TabletMyWagesSummaryAdminResult).Items;
                    (w as WagesSummaryAdminData).Items = new ObservableCollection<Item>(items);
                }

                w.Loading = false;
            }
            Type t = typeof(WagesSummaryAdminData);
            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Sends only the test flag. The index is taken before Loading is raised, which makes no
        /// difference to the outcome.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletMyWagesSummary(bool test = false)
        {
            TabletWidgetResultBase result = new TabletMyWagesSummaryResult { StatusCode = HttpStatusCode.NotFound };

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.MyWagesSummary);
            int index = -1;

            if (w != null)
            {
                index = widgets.IndexOf(w);

                w.Loading = true;

                result = await dManager.GetTabletMyWagesSummary(test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    List<Item> items = (result as TabletMyWagesSummaryResult).Items;
                    (w as MyWagesSummaryData).Items = new ObservableCollection<Item>(items);
                }

                w.Loading = false;
            }
            Type t = typeof(MyWagesSummaryData);
            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Private, and reached only through MapTaskToWidgetID. It uses the month range and
        /// rebuilds the tile's Items on OK.
        /// </summary>
        async Task<TabletWidgetResultBase> GetTabletWorkHourPerProjectSummary(bool test = false)
        {
            TabletWidgetResultBase result = new TabletWorkHourPerProjectSummaryResult { StatusCode = HttpStatusCode.NotFound };

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.WorkHourPerProjectSummary);
            int index = -1;

            if (w != null)
            {
                index = widgets.IndexOf(w);

                w.Loading = true;

                result = await dManager.GetTabletWorkHourPerProjectSummary(monthStart, monthEnd, test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    List<Item> items = (result as TabletWorkHourPerProjectSummaryResult).Items;
                    (w as WorkHourPerProjectSummaryData).Items = new ObservableCollection<Item>(items);
                }

                w.Loading = false;
            }
            Type t = typeof(WorkHourPerProjectSummaryData);
            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Private, and reached only through MapTaskToWidgetID. On OK the Left and Right values are
        /// copied onto the tile.
        /// </summary>
        async Task<TabletWidgetResultBase> GetTabletHoursAttestation(bool test = false)
        {
            TabletWidgetResultBase result = new TabletHoursAttestationResult { StatusCode = HttpStatusCode.NotFound };

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.HoursAttestation);
            int index = -1;

            if (w != null)
            {
                index = widgets.IndexOf(w);

                w.Loading = true;

                // The attestation tile uses a rolling 30-day window ending at the instance's
                // creation time, not at the current month.
                result = await dManager.GetTabletHoursAttestation( now.AddDays(-30), now, test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    HoursAttestationData data = (result as TabletHoursAttestationResult).Data;
                    (w as HoursAttestationData).Left = data.Left;
                    (w as HoursAttestationData).Right = data.Right;
                }

                w.Loading = false;
            }
            Type t = typeof(HoursAttestationData);
            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Uses the month range. On OK the tile's Items is rebuilt from the result's list.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletWorkHourPerProjectSummaryAdmin(bool test = false)
        {
            TabletWidgetResultBase result = new TabletWorkHourPerProjectSummaryAdminResult { StatusCode = HttpStatusCode.NotFound };

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.WorkHourPerProjectSummaryAdmin);
            int index = -1;

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                result = await dManager.GetTabletWorkHourPerProjectSummaryAdmin(monthStart, monthEnd, test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    List<Item> items = (result as TabletWorkHourPerProjectSummaryAdminResult).Items;
                    (w as WorkHourPerProjectSummaryAdminData).Items = new ObservableCollection<Item>(items);
                }

                w.Loading = false;
            }

            Type t = typeof(WorkHourPerProjectSummaryAdminData);
            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// Sends only the test flag. On OK the Left and Right values are copied onto the tile.
        /// </summary>
        public async Task<TabletWidgetResultBase> GetTabletMyRegisteredHours(bool test = false)
        {
            TabletWidgetResultBase result = new TabletMyRegisteredHoursResult { StatusCode = HttpStatusCode.NotFound };

            TabletWidgetDataBase w = widgets.FirstOrDefault(x => x.WidgetDataId == WidgetDataId.MyRegisteredHours);
            int index = -1;

            if (w != null)
            {
                w.Loading = true;
                index = widgets.IndexOf(w);

                result = await dManager.GetTabletMyRegisteredHours(test);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    MyRegisteredHoursData data = (result as TabletMyRegisteredHoursResult).Data;
                    (w as MyRegisteredHoursData).Left = data.Left;
                    (w as MyRegisteredHoursData).Right = data.Right;
                }

                w.Loading = false;
            }
            Type t = typeof(MyRegisteredHoursData);

            OnWidgetLoaded(ref result, index, ref t);
            return result;
        }

        /// <summary>
        /// This swaps the held tile (heldItem) with the cached tile whose id is targetWidgetId. The
        /// held tile's spot in widgets and the target's spot in widgetCache are each kept. HeldItem
        /// must be set first, because sourceIndex is read from it.
        /// </summary>
        public async Task<bool> ReplaceWidgets(int targetWidgetId)
        {
            // heldItem must be in widgets. IndexOf returns -1 otherwise, and the Insert below
            // would throw.
            int sourceIndex = widgets.IndexOf(heldItem);
            TabletWidgetDataBase targetWidget = widgetCache.FirstOrDefault(x => x.WidgetDataId == targetWidgetId);

            // When the id is not cached, nothing changes and heldItem stays set.
            if (targetWidget == null) return false;

            // Taken before the cache is changed, so the new empty object takes the target's exact
            // slot.
            int targetCacheIndex = widgetCache.IndexOf(targetWidget);

            // Inserting before removing keeps the index stable. The new tile lands at sourceIndex,
            // and the old one moves to sourceIndex + 1 before it is removed.
            widgets.Insert(sourceIndex, targetWidget);
            widgets.RemoveAt(sourceIndex + 1);

            // The processed/unprocessed forms tile is not reset when it is swapped out. Every
            // other tile is cleared.
            if (heldItem is ProcessedUnprocessedFormsData)
            { }
            else
                heldItem.Reset();

            // A new, empty instance goes to the cache rather than the held object, so the cache
            // never shares an object with the visible list.
            TabletWidgetDataBase sourceWidgetData = MapWidgetDataToWidgetID(heldItem.WidgetDataId);

            // The same insert-then-remove step used for widgets above. For example, cache [A,B,C]
            // with target B at 1: inserting S at 1 gives [A,S,B,C], and removing at 2 gives
            // [A,S,C].
            widgetCache.Insert(targetCacheIndex, sourceWidgetData);
            widgetCache.RemoveAt(targetCacheIndex + 1);

            // The collections are changed in place, so these notifications tell bindings that read
            // the whole lists.
            OnPropertyChanged(nameof(Widgets));
            OnPropertyChanged(nameof(WidgetCache));

            // heldItem is cleared through the field, so neither HeldItemChanged nor the
            // HeldItemName update fires.
            heldItem = null;

            // Only the swapped-in tile is loaded, because cached tiles were never loaded by
            // LoadMainAsync.
            TabletWidgetResultBase loadResult = await MapTaskToWidgetID(targetWidget.WidgetDataId, monthStart, monthEnd, testMode);
            // notifyOnly sends the current order to the server without moving anything locally, so
            // the swap is saved too.
            await Rearange(0, 0, true);

            // The return value reflects only the tile load. The reorder's status is not checked.
            return loadResult.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Hands the result, data type and index to every WidgetLoaded subscriber. Nothing happens
        /// when there are none.
        /// </summary>
        void OnWidgetLoaded(ref TabletWidgetResultBase result, int index, ref Type t)
        {
            WidgetLoaded?.Invoke(this, new WidgetLoadedEventArgs(ref result, ref t, index));
        }

        /// <summary>
        /// HeldItemChanged subscribers are dropped. Tiles are reset before the lists are cleared,
        /// because afterwards they can no longer be reached.
        /// </summary>
        public override void Clear()
        {
            // Only HeldItemChanged subscribers are dropped. WidgetLoaded and CollectionReorder
            // keep theirs, and MainWidgetId, LastOfflineMode and testMode are left as they are.
            if (HeldItemChanged != null)
            {
                HeldItemChanged = null;
            }
            // Only visible tiles are reset. Cached tiles are dropped as they are.
            for (int i = 0; i < widgets.Count; i++)
                widgets[i].Reset();

            widgets.Clear();
            widgetList.Clear();
            widgetCache.Clear();

            // Cleared in place, so bindings and the shortcuts tile that share this collection see
            // it empty.
            shortcuts.Clear();

            Loading = false;

            // The three top-bar objects are reset rather than replaced, so bindings to WorkHours,
            // FormsAndImages and Tools keep pointing at the same objects.
            workHours.Reset();
            formsAndImages.Reset();
            tools.Reset();
        }

        public void SetShortcutHeight(double newHeight)
        {
            // Space is divided among at least five slots. With fewer shortcuts, each one keeps a
            // fifth of the height instead of stretching. For example, 500 with 2 shortcuts gives
            // 100 each.
            int quantity = Math.Max(shortcuts.Count, 5);

            // With more than five shortcuts the height is shared evenly. For example, 400 across 8
            // shortcuts gives 50 each.
            double newShortcutHeight = newHeight / quantity;

            for (int i = 0; i < shortcuts.Count; i++)
            {
                shortcuts[i].Height = newShortcutHeight;
            }
        }

        /// <summary>
        /// This moves the tile at sourceIndex to targetIndex and sends the full order to the
        /// server: visible ids first, then cached ids. For example, tiles [101,102,103] with cache
        /// [110] and a move of 0 to 2 send [102,103,101,110]. MethodNotAllowed is returned while a
        /// reorder is in progress, NotAcceptable for an index out of range, and NotModified when
        /// nothing changed.
        /// </summary>
        public async Task<RearangeResult> Rearange(int sourceIndex, int targetIndex, bool notifyOnly = false)
        {
            RearangeResult result = new RearangeResult();

            // This flag blocks a second reorder while the Started/Finished events of the first are
            // still being handled.
            if (collectionReordering)
            {
                result.StatusCode = HttpStatusCode.MethodNotAllowed;
                return result;
            }

            // An empty grid returns NotModified at once, before any event is raised and before the
            // server is called, even for notifyOnly.
            if (widgets.Count == 0)
            {
                result.StatusCode = HttpStatusCode.NotModified;
                return result;
            }

            // Counts are taken before the move. A remove followed by an insert keeps the count, so
            // both arrays stay the right size.
            int widgetCount = widgets.Count;
            int cacheCount = widgetCache.Count;

            // Both arrays are sized for visible and cached tiles together, so the comparison and
            // the server payload cover the whole layout.
            int[] cachedIdsOrder = new int[widgetCount + cacheCount];
            int[] newIdOrder = new int[widgetCount + cacheCount];

            // A snapshot of the layout before any move. It is what notifyOnly sends and what a
            // failed request puts back in the result.
            int i = 0;
            for (i = 0; i < widgetCount; i++)    
                cachedIdsOrder[i] = widgets[i].WidgetDataId;

            int offset = i;

            for (i = 0; i < cacheCount; i++)
                cachedIdsOrder[i + offset] = widgetCache[i].WidgetDataId;

            // With notifyOnly the events, index checks, move and comparison are all skipped, and
            // the snapshot goes straight to the server.
            if (!notifyOnly) 
            {
                collectionReordering = true;

                CollectionReorder?.Invoke(ReorderPhaze.Started);

                // Both indexes are checked against the grid as it is before the move.
                if (sourceIndex < 0 || sourceIndex >= widgets.Count)
                {
                    result.StatusCode = HttpStatusCode.NotAcceptable;
                }

                if (targetIndex < 0 || targetIndex >= widgets.Count)
                {
                    result.StatusCode = HttpStatusCode.NotAcceptable;
                }

                // A new result has a StatusCode of 0. Any value other than 0 here means an index
                // check failed. The Finished event is not raised on this path, even though Started
                // was.
                if (result.StatusCode != 0)
                {
                    collectionReordering = false;
                    result.WidgetIdsOrder = newIdOrder;
                    return result;
                }

                // For example, [A,B,C,D] moving 0 to 2: removing A gives [B,C,D], and 2 is within
                // range, so the insert gives [B,C,A,D]. Moving 1 to 3: removing B gives [A,C,D], 3
                // is past the end, so B is appended to give [A,C,D,B].
                TabletWidgetDataBase items = widgets[sourceIndex];

                widgets.RemoveAt(sourceIndex);

                // After the removal the list is one shorter. A target equal to the old last index
                // lands past the end and is appended.
                if (targetIndex <= widgets.Count - 1)
                {
                    widgets.Insert(targetIndex, items);
                }
                else
                {
                    widgets.Add(items);
                }

                // The cache part is copied unchanged after the visible ids, so only the visible
                // part can differ from the snapshot.
                for (i = 0; i < widgets.Count; i++)
                {
                    newIdOrder[i] = widgets[i].WidgetDataId;
                }

                offset = i;

                for (i = 0; i < cacheCount; i++)
                {
                    newIdOrder[offset + i] = widgetCache[i].WidgetDataId;
                }

                bool isDifferent = false;

                // The loop stops at the first difference. A move to the same index leaves both
                // arrays equal, so NotModified is returned without a server call.
                for (i = 0; i < (widgetCount + cacheCount); i++)
                {
                    if (cachedIdsOrder[i] != newIdOrder[i])
                    {
                        isDifferent = true;
                        break;
                    }
                }

                // The flag is cleared before Finished is raised, so a Finished handler can start
                // another reorder.
                collectionReordering = false;

                CollectionReorder?.Invoke(ReorderPhaze.Finished);

                if (!isDifferent)
                {
                    result.StatusCode = HttpStatusCode.NotModified;
                    return result;
                }
            }

            // The call uses the static DataManager on ViewModelBase, unlike the tile loaders,
            // which use dManager.
            result = await ViewModelBase.DataManager.ReorderWidgetsAsync(notifyOnly ? cachedIdsOrder : newIdOrder);

            // On OK the server's returned order stays in the result. Otherwise the result gets the
            // order from before the move, while widgets keeps the move.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                newIdOrder = result.WidgetIdsOrder;
            }
            else
                result.WidgetIdsOrder = cachedIdsOrder;

            return result;
        }

        /// <summary>
        /// Sets the page size and passes a derived day-shift count to the top-bar widget selected
        /// at that moment.
        /// </summary>
        public override int ItemsPerPage
        {
            get => itemsPerPage;
            set
            {
                itemsPerPage = value;
                // The day-shift window is ten pages, and only the active top-bar widget gets it.
                // For example, 5 items per page sets DaysShiftCount to 50.
                var startCount = itemsPerPage * 10;

                // This reads the field as it is at the moment of the set, so MainWidgetId must be
                // set first. A later MainWidgetId change does not apply the count to the newly
                // selected widget.
                switch (mainWidgetId)
                {
                    case 1:
                        workHours.DaysShiftCount = startCount;
                        break;
                    case 2:
                        formsAndImages.DaysShiftCount = startCount;
                        break;
                    case 3:
                        tools.DaysShiftCount = startCount;
                        break;
                    default:
                        break;
                }
            }
        }

        private TabletWidgetDataBase heldItem;
        /// <summary>
        /// ReplaceWidgets reads this, so it must be set to a visible tile before a swap.
        /// </summary>
        public TabletWidgetDataBase HeldItem
        {
            get => heldItem;
            set
            {
                heldItem = value;

                // The name is refreshed on every set. HeldItemChanged fires only for a non-null
                // item, with its current index in widgets, or -1 if it is only in the cache.
                HeldItemName = heldItem == null ? string.Empty : string.Format(StringService.ReplaceWidgetWith, heldItem.Name);

                if (heldItem != null)
                {
                    int index = widgets.IndexOf(heldItem);

                    HeldItemChanged?.Invoke(index, heldItem);
                }
            }
        }

        /// <summary>
        /// index is the held tile's position in widgets, or -1 when the tile is not visible.
        /// </summary>
        public delegate void OnHeldItemChanged(int index, TabletWidgetDataBase item);

        public event OnHeldItemChanged HeldItemChanged;

        /// <summary>
        /// Settable only from within the same assembly. Nothing in this class reads it.
        /// </summary>
        public bool IsInEditMode { get; internal set; }

        public void RefreshIndex(int targetIndex)
        {
            // There is no bounds check, so targetIndex must be a valid index in widgets.
            widgets[targetIndex].RaisePropertyChanged();
        }

        /// <summary>
        /// Reloads the top-bar selection from settings. When a user exists, MainWidgetId changes
        /// twice, and PropertyChanged fires each time.
        /// </summary>
        public override void Refresh()
        {
            // MainWidgetId falls back to -1 (no top-bar widget) when no user is stored.
            MainWidgetId = -1;

            if (Settings.Instance.UserObject != null)
                MainWidgetId = Settings.Instance.UserObject.MainWidgetId;
        }

        /// <summary>
        /// Only the widget-changing flag is reset. Held items and loading flags are left as they
        /// are.
        /// </summary>
        public override void ResetIntermidiateViewState()
        {
            IsChangingWidgets = false;
        }

        #endregion

        /// <summary>
        /// These label properties read StringService on each get and raise no change notification
        /// of their own.
        /// </summary>
        public string Today
        {
            get { return StringService.Today; }
        }

        public string ThisWeek
        {
            get { return StringService.ThisWeek; }
        }

        public string ImagesLast7Days
        {
            get { return StringService.ImagesLast7Days; }
        }

        public string Unprocessed
        {
            get { return StringService.Unprocessed; }
        }

        public string MovementsToday
        {
            get { return StringService.MovementsToday; }
        }

        /// <summary>
        /// Returns the NumberOfTools text.
        /// </summary>
        public string NumberOfTolls
        {
            get { return StringService.NumberOfTools; }
        }

        public string H_Short
        {
            get { return StringService.H_Short; }
        }

        public string M_Short
        {
            get { return StringService.M_Short; }
        }

        public string R_Short
        {
            get { return StringService.R_Short; }
        }

        /// <summary>
        /// Set only through HeldItem, which formats it from the held tile's name or empties it when
        /// the item is null.
        /// </summary>
        private string heldItemName;

        public string HeldItemName
        {
            get { return heldItemName; }
            private set
            {
                heldItemName = value;
                OnPropertyChanged(nameof(HeldItemName));
            }
        }
    }
}
