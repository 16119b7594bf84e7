/*
 * Backs the tools screens: it pages a filtered list of tools from the data manager, lets the user
 * pick a location or category from a searchable list, tracks which tools are selected, and moves
 * the selection to a target location. The location and category lists are rebuilt from the cache
 * whenever the cache's sync stamp changes. One "context" switch decides which of those lists the
 * picker shows and what a pick changes. A pick writes the new filter, stores the last-used id in
 * the settings unless the user is impersonated, and starts a fresh search. GetInitializeAsync must
 * run before the other operations, since it fills the lists, the filters and the move target.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Tools;
using MidaTo.Shared.Models.Tools;

namespace MidaTo.Shared.ViewModels
{
    public class ToolsViewModel : PushListenerViewModel
    {
        /// <summary>
        /// All tool locations from the cache, used as targets when moving tools.
        /// </summary>
        private ObservableCollection<INamed> locations;
        /// <summary>
        /// Only locations whose HasTools is set, with an "All" entry of Id -1 at index 0; used as
        /// the location filter.
        /// </summary>
        private ObservableCollection<INamed> fromLocations;
        /// <summary>
        /// Tool categories from the cache, with an "All" entry of Id -1 at index 0.
        /// </summary>
        private ObservableCollection<INamed> categories;
        private ObservableCollection<Tool> toolsCollection;
        /// <summary>
        /// Tools picked for a move. Some methods replace this list with a new one and others clear
        /// it in place, so code holding an older reference may or may not see later changes.
        /// </summary>
        private IList<Tool> selectedToolsCollection;

        private bool toolsOverwiewBottomReached;

        private INamed currentLocation;
        private INamed currentCategorie;

        private string toolSearchTerm;
        /// <summary>
        /// Value the tool search term was last set to.
        /// </summary>
        private string lastToolSearchTerm;

        private int alreadyOnLocationCount;
        private int withLocationDateLaterThanMovingDateCount;
        private int movedToolCount;

        private MoveTools currentMoveTool;

        private bool searchInProgress;

        /// <summary>
        /// Points at FromLocations, Categories or Locations, as chosen by CollectionContext; it is
        /// not a copy of them.
        /// </summary>
        private ObservableCollection<INamed> contextAwareCollection;
        private int contextAwareSelectedIndex;
        private ToolsCollectionContext collectionContext;

        private Tool currentItem;

        private bool canAddPicture;

        private string contextAwareSearchTerm;
        private string lastContextAwareSearchTerm;

        /// <summary>
        /// Cache sync stamps at the moment the collections were last built. A mismatch with the
        /// cache makes the getters rebuild.
        /// </summary>
        private DateTime syncTimeToolsLocations;
        private DateTime syncTimeToolsCategories;


        public event EventHandler SearchComplited;

        private static ToolsViewModel instance;

        public ObservableCollection<INamed> Locations
        {
            get
            {
                // Rebuilds both location lists together, since they come from the same cache data
                // and share one sync stamp. A list cleared by GetLocations has a count of 0, which
                // forces a rebuild on the next read.
                if (locations == null || locations.Count == 0 || syncTimeToolsLocations != cache.SyncTimeToolsLocations)
                {
                    locations = new ObservableCollection<INamed>(cache.ToolsLocations);
                    fromLocations = new ObservableCollection<INamed>(cache.ToolsLocations.Where(x => x.HasTools));

                    // The "All" entry has Id -1, so a filter of -1 matches the same value
                    // SearchToolsAsync sends when no location is set.
                    fromLocations.Insert(0, new Location() { Id = -1, Name = StringService.All });

                    syncTimeToolsLocations = cache.SyncTimeToolsLocations;
                }

                return locations;
            }

            private set
            {
                SetProperty(ref locations, value);
            }
        }

        public ObservableCollection<INamed> FromLocations
        {
            get
            {
                // Mirrors the Locations getter, so reading either property first brings both lists
                // up to date.
                if (fromLocations == null || fromLocations.Count == 0 || syncTimeToolsLocations != cache.SyncTimeToolsLocations)
                {
                    fromLocations = new ObservableCollection<INamed>(cache.ToolsLocations.Where(x => x.HasTools));

                    fromLocations.Insert(0, new Location() { Id = -1, Name = StringService.All });

                    locations = new ObservableCollection<INamed>(cache.ToolsLocations);

                    syncTimeToolsLocations = cache.SyncTimeToolsLocations;
                }

                return fromLocations;
            }

            private set
            {
                SetProperty(ref fromLocations, value);
            }
        }

        public ObservableCollection<INamed> Categories
        {
            get
            {
                // Index 0 always holds the "All" entry, so a built list has at least one item even
                // when the cache has no categories.
                if (categories == null || categories.Count == 0 || syncTimeToolsCategories != cache.SyncTimeToolsCategories)
                {
                    categories = new ObservableCollection<INamed>(cache.ToolsCategories);

                    categories.Insert(0, new ToolCategory() { Id = -1, Name = StringService.All });

                    syncTimeToolsCategories = cache.SyncTimeToolsCategories;
                }

                return categories;
            }

            private set
            {
                SetProperty(ref categories, value);
            }
        }
        public INamed CurrentLocation
        {
            get
            {
                return currentLocation;
            }

            set
            {
                SetProperty(ref currentLocation, value);
            }
        }

        public INamed CurrentCategorie
        {
            get
            {
                return currentCategorie;
            }

            set
            {
                SetProperty(ref currentCategorie, value);
            }
        }

        public string ToolSearchTerm
        {
            get
            {
                return toolSearchTerm;
            }
            set
            {
                // The compare ignores case, so changing only the case (for example "saw" to "Saw")
                // leaves the term, and lastToolSearchTerm, unchanged. Setting the term does not
                // start a search by itself.
                if (string.Compare(toolSearchTerm, value, true) != 0)
                {
                    SetProperty(ref toolSearchTerm, value);
                    OnPropertyChanged("ToolSearchTerm");
                    lastToolSearchTerm = toolSearchTerm;
                }
            }
        }

        public ObservableCollection<Tool> ToolsCollection
        {
            get
            {
                return toolsCollection;
            }

            set
            {
                SetProperty(ref toolsCollection, value);
            }
        }
        public IList<Tool> SelectedToolsCollection
        {
            get
            {
                return selectedToolsCollection;
            }

            set
            {
                SetProperty(ref selectedToolsCollection, value);
            }
        }

        public IList<Tool> LastSelectedToolsCollection { get; set; }

        public bool ToolsOverwiewBottomReached
        {
            get
            {
                return toolsOverwiewBottomReached;
            }

            set
            {
                SetProperty(ref toolsOverwiewBottomReached, value);
            }
        }

        public Tool CurrentItem
        {
            get
            {
                return currentItem;
            }

            set
            {
                SetProperty(ref currentItem, value);
            }
        }

        public bool CanAddPicture
        {
            get
            {
                return canAddPicture;
            }
        }

        public MoveTools CurrentMoveTool
        {
            get
            {
                return currentMoveTool;
            }

            set
            {
                SetProperty(ref currentMoveTool, value);
            }
        }

        public bool SearchInProgress
        {
            get
            {
                return searchInProgress;
            }

            set
            {
                searchInProgress = value;
                OnPropertyChanged("searchInProgress");
            }
        }

        public int SelectedToolsCount
        {
            get
            {
                if (toolsCollection != null)
                {
                    // Counts the flags on the loaded tools, not the entries in
                    // SelectedToolsCollection, so the two counts can differ.
                    return toolsCollection.Where(x => x.LogicAttributeIsSelected).Count();
                }

                return 0;
            }
        }

        public int AlreadyOnLocationCount
        {
            get
            {
                return alreadyOnLocationCount;
            }

            set
            {
                alreadyOnLocationCount = value;
                OnPropertyChanged("AlreadyOnLocationCount");
            }
        }

        public int WithLocationDateLaterThanMovingDateCount
        {
            get
            {
                return withLocationDateLaterThanMovingDateCount;
            }

            set
            {
                withLocationDateLaterThanMovingDateCount = value;
                OnPropertyChanged("WithLocationDateLaterThanMovingDateCount");
            }
        }

        public int MovedToolCount
        {
            get
            {
                return movedToolCount;
            }

            set
            {
                movedToolCount = value;
                OnPropertyChanged("MovedToolCount");
            }
        }

        public ObservableCollection<INamed> ContextAwareCollection
        {
            get
            {
                // Each read with a term returns a new filtered collection. An item stays in it if
                // its name contains the term (ignoring case, with invariant culture rules), if it
                // is selected, or if its Id is int.MinValue. For example, the term "dr" keeps
                // "Drill".
                if (!string.IsNullOrEmpty(contextAwareSearchTerm))
                {
                    return new ObservableCollection<INamed>(contextAwareCollection.Where(x => invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0 || x.LogicAttributeIsSelected || x.Id == int.MinValue));
                }

                return contextAwareCollection;
            }

            set
            {
                contextAwareCollection = value;
            }
        }

        public ToolsCollectionContext CollectionContext
        {
            get
            {
                return collectionContext;
            }
            set
            {
                SetProperty(ref collectionContext, value);
                // Reading FromLocations, Categories or Locations here rebuilds them from the cache
                // if they are stale. The default case leaves the previous source in place.
                switch (collectionContext)
                {
                    case ToolsCollectionContext.Location:
                        contextAwareCollection = this.FromLocations;
                        break;

                    case ToolsCollectionContext.Category:
                        contextAwareCollection = this.Categories;
                        break;

                    case ToolsCollectionContext.MoveLocation:
                        contextAwareCollection = this.Locations;
                        break;

                    default:
                        break;
                }
            }
        }

        public string ContextAwareSearchTerm
        {
            get
            {
                return contextAwareSearchTerm;
            }
            set
            {
                // Compares against the last applied term, ignoring case. The
                // ContextAwareCollection notice makes bound lists read the property again and so
                // get the newly filtered view.
                if (string.Compare(lastContextAwareSearchTerm, value, true) != 0)
                {
                    SetProperty(ref contextAwareSearchTerm, value);
                    OnPropertyChanged("ContextAwareCollection");
                    lastContextAwareSearchTerm = contextAwareSearchTerm;
                }
            }
        }

        public int ContextAwareSelectedIndex
        {
            get
            {
                return contextAwareSelectedIndex;
            }
            set
            {
                // Negative indices, such as the -1 a list control reports when nothing is
                // selected, are ignored.
                if (value < 0)
                {
                    return;
                }

                SetProperty(ref contextAwareSelectedIndex, value);

                ObservableCollection<INamed> collection = null;
                var selectedIndex = -1;

                // The index points into the possibly filtered view, so the item is taken from that
                // view first. It is then found by Id in the full source list. For example, if the
                // filter shows [All, Store B] and the user picks index 1, Store B may sit at index
                // 3 of FromLocations.
                var contextItem = ContextAwareCollection[contextAwareSelectedIndex];

                switch (collectionContext)
                {
                    case ToolsCollectionContext.Location:
                        collection = this.FromLocations;
                        break;
                    case ToolsCollectionContext.Category:
                        collection = this.Categories;
                        break;
                    case ToolsCollectionContext.MoveLocation:
                        collection = this.Locations;
                        break;
                    default:
                        break;
                }

                if (collection != null)
                {
                    INamed selectedItem = null;
                    selectedItem = collection.FirstOrDefault(x => x.Id == contextItem.Id);
                    if (selectedItem != null)
                    {
                        selectedIndex = collection.IndexOf(selectedItem);
                    }
                }

                if (selectedIndex > -1)
                {
                    // Clearing the term changes what ContextAwareCollection returns, which is why
                    // contextItem was read before this line.
                    ContextAwareSearchTerm = string.Empty;
                    switch (collectionContext)
                    {
                        case ToolsCollectionContext.Location:
                            var selectedLocation = collection[selectedIndex];
                            // Writes the field directly, so no change notice is raised for
                            // CurrentLocation. The same applies to CurrentCategorie below.
                            this.currentLocation = selectedLocation;
                            if (!Settings.Instance.IsImpersonated)
                            {
                                Settings.Instance.LastUsedToolLocationId = selectedLocation.Id;
                            }
                            break;

                        case ToolsCollectionContext.Category:
                            var selectedCategory = this.Categories[selectedIndex];
                            this.currentCategorie = selectedCategory;
                            if (!Settings.Instance.IsImpersonated)
                            {
                                Settings.Instance.LastUsedToolCategoryId = selectedCategory.Id;
                            }
                            break;

                        case ToolsCollectionContext.MoveLocation:
                            var selectedMoveLocation = this.Locations[selectedIndex];
                            this.currentMoveTool.Location = selectedMoveLocation as Location;
                            // The "All" entry (Id -1) is never stored as the last-used move
                            // location.
                            if (!Settings.Instance.IsImpersonated && selectedMoveLocation.Id != -1)
                            {
                                Settings.Instance.LastUsedMoveToolLocationId = selectedMoveLocation.Id;
                            }
                            break;
                    }

                    if (!Settings.Instance.IsImpersonated)
                    {
                        Settings.Instance.FlushIndices();
                    }

                    // The search is started without being awaited, so the setter returns before
                    // the results arrive.
                    SearchToolsAsync(true);
                }
            }
        }

        /// <summary>
        /// Forces a reload of the list behind the current context. A context with no list gets a
        /// NotModified result without any fetch.
        /// </summary>
        public async Task<BaseResult> RefreshContextAwareCollectionAsync()
        {
            Task<BaseResult> task = null;

            switch (collectionContext)
            {
                case ToolsCollectionContext.Category:
                    task = GetCategoriesAsync(true);
                    break;
                case ToolsCollectionContext.Location:
                case ToolsCollectionContext.MoveLocation:
                    task = GetLocations(true);
                    break;
                default:
                    task = Task.FromResult(new BaseResult() { StatusCode = System.Net.HttpStatusCode.NotModified });
                    break;
            }

            var result = await task;

            var searchTerm = ContextAwareSearchTerm;
            // Assigning the same context again makes contextAwareCollection point at the rebuilt
            // list instead of the one GetLocations or GetCategoriesAsync just cleared.
            CollectionContext = collectionContext;
            ContextAwareSearchTerm = searchTerm;

            return result;
        }

        /// <summary>
        /// Double-checked lock on syncRoot creates a single shared instance. Every read, not only
        /// the first, makes it the settings' TopListener.
        /// </summary>
        public static ToolsViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new ToolsViewModel();
                        }
                    }
                }

                Settings.Instance.TopListener = instance;

                return instance;
            }
        }

        private ToolsViewModel()
        {
            // Starts with empty collections and subscribes to the broker for ModifyToolOk and
            // DeleteToolOk notices.
            Reset();
        }

        public async Task<BaseResult> GetInitializeAsync()
        {
            this.Loading = true;
            // Set on the field, so lastToolSearchTerm keeps its old value.
            toolSearchTerm = string.Empty;
            this.ContextAwareSearchTerm = string.Empty;

            var tasks = new List<Task<BaseResult>>();

            // Locations and categories are fetched, at the same time, only when the cache has
            // none. With no fetch needed, WhenAll returns an empty array and the loop below is
            // skipped.
            if (cache.ToolsLocations.Count == 0)
            {
                tasks.Add(GetLocations());
            }

            if (cache.ToolsCategories.Count == 0)
            {
                tasks.Add(this.GetCategoriesAsync());
            }

            BaseResult[] results = await Task.WhenAll(tasks);

            for (var i = 0; i < results.Length; i++)
            {
                // The first result that is not OK is returned as is, and the rest of the setup
                // does not run.
                if (results[i].StatusCode != System.Net.HttpStatusCode.OK)
                {
                    return results[i];
                }
            }

            ResetMoveTool();

            // Setting the context here makes ContextAwareCollection the FromLocations list. The
            // search term was cleared above, so index 0 is the "All" entry.
            this.CollectionContext = ToolsCollectionContext.Location;

            var lastUsedLocationId = -1;
            var lastUsedCategoryId = -1;

            // While impersonated, both ids stay -1, so the lookups below land on the "All"
            // entries.
            if (!Settings.Instance.IsImpersonated)
            {
                lastUsedLocationId = Settings.Instance.LastUsedToolLocationId;
                lastUsedCategoryId = Settings.Instance.LastUsedToolCategoryId;
            }

            var lastUsedLocation = this.ContextAwareCollection.FirstOrDefault(x => x.Id == lastUsedLocationId);

            this.CurrentLocation = lastUsedLocation == null ? this.ContextAwareCollection[0] : lastUsedLocation;

            if (this.Categories.Any())
            {
                var lastUsedCategory = this.Categories.FirstOrDefault(x => x.Id == lastUsedCategoryId);
                this.CurrentCategorie = lastUsedCategory == null ? this.Categories[0] : lastUsedCategory;
            }

            UnselectAllTools();

            BaseResult result = await SearchToolsAsync(true);

            var role = Settings.Instance.UserObject.User.Role;

            // Only roles 2 through 5 may add pictures. The flag is set once here and read by
            // UploadPicture.
            canAddPicture = role > 1 && role < 6;

            this.Loading = false;

            return result;
        }

        public async Task<BaseResult> GetLocations(bool force = false)
        {
            var result = new LocationsResult { StatusCode = System.Net.HttpStatusCode.OK };

            // Reading Locations here may itself rebuild the lists from the cache. A fetch happens
            // only when they are still empty or force is set.
            if (Locations != null && Locations.Count > 0 && !force)
            {
                result.StatusCode = System.Net.HttpStatusCode.OK;
            }
            else
            {
                this.Loading = true;

                result = await cache.GetLocations(LocationType.Tools);

                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The lists are cleared instead of refilled. The change notices make bindings
                    // read the getters again, and the empty counts make the getters rebuild from
                    // the fresh cache data.
                    this.locations.Clear();
                    this.fromLocations.Clear();
                    OnPropertyChanged("Locations");
                    OnPropertyChanged("FromLocations");
                }

                this.Loading = false;
            }

            return result;
        }

        public async Task<BaseResult> GetCategoriesAsync(bool force = false)
        {
            var result = new ToolCategoriesResult();

            // The count must be above 1 because index 0 always holds the "All" entry.
            if (Categories != null && Categories.Count > 1 && !force)
            {
                result.StatusCode = System.Net.HttpStatusCode.OK;
            }
            else
            {
                this.Loading = true;

                result = await cache.GetToolsCategoriesAsync();

                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    this.categories.Clear();
                    OnPropertyChanged("Categories");
                }

                this.Loading = false;
            }

            return result;
        }

        public async Task<BaseResult> SearchToolsAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            // While a search is running, later calls return OK at once without searching, so a
            // request made during that time is dropped.
            if (this.SearchInProgress)
            {
                return new BaseResult() { StatusCode = System.Net.HttpStatusCode.OK };
            }

            var result = new ToolResult();

            this.SearchInProgress = true;

            int amount = cache.PageSize;
            // Normal paging continues where the loaded list ends: it skips what is already shown
            // and asks for one page.
            int skip = this.toolsCollection.Count;

            if (force)
            {
                skip = 0;
                // A forced reload starts over but asks for at least as many tools as are shown
                // now. For example, with a page size of 20 and 45 tools loaded, it asks for 45
                // from offset 0.
                amount = this.toolsCollection.Count > cache.PageSize ? this.toolsCollection.Count : cache.PageSize;
                this.ToolsOverwiewBottomReached = false;
            }

            // overrideCount replaces the computed amount, and addedCount is then added to it. For
            // example, an override of 10 plus 2 added asks for 12.
            if (overrideCount > 0)
            {
                amount = overrideCount;
            }

            if (addedCount > 0)
            {
                amount += addedCount;
            }

            // A missing location or category filter is sent as -1, the same Id as the "All"
            // entries.
            result = await dManager.GetToolsAsync(this.currentLocation == null ? -1 : this.currentLocation.Id, this.currentCategorie == null ? -1 : this.currentCategorie.Id, this.toolSearchTerm, skip, amount);

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The list is replaced on the field without a change notice, which is why
                // ToolsCollection is announced explicitly below.
                if (force)
                {
                    // Retain selected items
                    toolsCollection = new ObservableCollection<Tool>(toolsCollection.Where(x => x.LogicAttributeIsSelected));
                }

                for (int i = 0; i < result.Items.Count; i++)
                {
                    // Skips results already present, such as selected tools kept from before the
                    // reload. Duplicates are judged by the INamed equality.
                    if (!this.toolsCollection.Contains<INamed>(result.Items[i]))
                    {
                        this.toolsCollection.Add(result.Items[i]);
                    }
                }

                // Fewer items than requested means the server has no more pages. For example,
                // asking for 20 and getting 13 sets the flag.
                if (result.Items.Count < amount)
                {
                    this.ToolsOverwiewBottomReached = true;
                }

                OnPropertyChanged("ToolsCollection");
            }

            this.SearchInProgress = false;

            // The event is raised whether or not the search succeeded.
            SearchComplited?.Invoke(this, null);

            return result;
        }

        public async Task<BaseResult> SetCurrentItemAsync(Tool item)
        {
            var result = new ToolResult();

            // A null tool throws instead of returning an error result.
            if (item == null)
            {
                throw new Exception("Invalid argument");
            }

            Loading = true;
            result = await dManager.GetToolByIdAsync(item.Id);

            if (result.StatusCode == System.Net.HttpStatusCode.OK && result.Items != null && result.Items.Count > 0)
            {
                this.currentItem = result.Items[0];
                // The fresh copy from the server takes the selection state of the list item it
                // replaces. If the fetch fails, the old item stays in place, but the change notice
                // is still raised.
                this.currentItem.LogicAttributeIsSelected = item.LogicAttributeIsSelected;
            }

            OnPropertyChanged("CurrentItem");
            Loading = false;

            return result;
        }

        public async Task<BaseResult> MoveToolsAsync()
        {
            var result = new MoveToolsResult();
            // The counters are reset on the fields without notices, and are announced only when a
            // successful result sets them again.
            this.alreadyOnLocationCount = 0;
            this.withLocationDateLaterThanMovingDateCount = 0;
            this.movedToolCount = 0;

            // A missing move target or an empty selection returns NotAcceptable without calling
            // the server.
            if (this.currentMoveTool == null || this.selectedToolsCollection == null || !this.selectedToolsCollection.Any())
            {
                result.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
                return result;
            }

            // The move sends a copy of the selection, so later changes to the selection do not
            // affect the request.
            this.currentMoveTool.ToolsCollection = this.selectedToolsCollection.ToList();
            Loading = true;
            result = await dManager.MoveToolsAsync(this.currentMoveTool);
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (result.ToolsAlreadyOnLocation != null)
                {
                    this.AlreadyOnLocationCount = result.ToolsAlreadyOnLocation.Count;
                }

                if (result.ToolsWithLocationDateLaterThanMovingDate != null)
                {
                    this.WithLocationDateLaterThanMovingDateCount = result.ToolsWithLocationDateLaterThanMovingDate.Count;
                }

                if (result.MovedTools != null)
                {
                    this.MovedToolCount = result.MovedTools.Count;
                }

                ResetMoveTool();

                UnselectAllTools();

                var locResult = await GetLocations(true);
                // Update currentlocation
                if (locResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // After a move, the current location may have no tools left and so drop out of
                    // FromLocations. The filter then falls back to the "All" entry (Id -1).
                    if (FromLocations != null && this.FromLocations.Any() && currentLocation != null && this.FromLocations.FirstOrDefault(x => x.Id == currentLocation.Id) == null)
                    {
                        currentLocation = this.FromLocations.FirstOrDefault(x => x.Id == -1);
                    }

                    var res = await SearchToolsAsync(true);

                    if (res.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // UnSelect moved tools
                        for (int i = 0; i < this.toolsCollection.Count; i++)
                        {
                            this.toolsCollection[i].LogicAttributeIsSelected = false;

                            // Tools the server reports with a location date later than the moving
                            // date are selected again, both in the list and in
                            // SelectedToolsCollection.
                            if (result.ToolsWithLocationDateLaterThanMovingDate != null && result.ToolsWithLocationDateLaterThanMovingDate.Contains(toolsCollection[i]))
                            {
                                this.toolsCollection[i].LogicAttributeIsSelected = true;
                                this.SelectedToolsCollection.Add(toolsCollection[i]);
                            }
                        }
                    }
                    else
                    {
                        return res;
                    }
                }
                else
                {
                    return locResult; 
                }
            }

            OnPropertyChanged("CurrentMoveTool");
            Loading = false;

            return result;
        }

        /// <summary>
        /// Clears the selection first, then replaces the move target with a new one set to the
        /// last-used location.
        /// </summary>
        public void CancelMoveTools()
        {
            UnselectAllTools();
            ResetMoveTool();
        }

        /// <summary>
        /// Returns OK at once when no tool is open. Without force it returns MultipleChoices with a
        /// warning title and text, so the caller has to call again with force set. A forced call
        /// then discards the move only when preserveMove is false.
        /// </summary>
        public async Task<BaseResult> CancelMoveToolsAsync(bool force = false, bool preserveMove = true)
        {
            var result = new BaseResult();
            result.StatusCode = System.Net.HttpStatusCode.OK;

            if (currentItem == null)
            {
                return result;
            }

            if (!force)
            {
                result.StatusCode = System.Net.HttpStatusCode.MultipleChoices;
                result.Title = StringService.Warning;
                result.Error = StringService.RegisterNotSaved;
                return result;
            }

            if (!preserveMove)
            {
                CancelMoveTools();
            }

            return result;
        }

        public void UnselectAllTools()
        {
            // An existing list is cleared in place, so any other reference to the same list
            // instance sees it emptied.
            if (SelectedToolsCollection == null)
            {
                this.SelectedToolsCollection = new List<Tool>();
            }
            else
            {
                this.SelectedToolsCollection.Clear();
            }

            for (int i = 0; i < this.toolsCollection.Count; i++)
            {
                this.toolsCollection[i].LogicAttributeIsSelected = false;
            }
        }

        public void ResetMoveTool()
        {
            CurrentMoveTool = new MoveTools();
            // While impersonated, the id stays 0. Locations has no "All" entry, so a failed lookup
            // falls back to the first real location.
            var lastUsedMoveLocationId = 0;
            
            if (!Settings.Instance.IsImpersonated)
            {
                lastUsedMoveLocationId = Settings.Instance.LastUsedMoveToolLocationId;   
            }

            if (Locations.Any())
            {
                var lastUsedLocation = this.Locations.FirstOrDefault(x => x.Id == lastUsedMoveLocationId);
                CurrentMoveTool.Location = lastUsedLocation == null ? this.Locations[0] as Location : lastUsedLocation as Location;
            }

            // Dropping the snapshot makes CancelLatestSelection do nothing until a new snapshot is
            // stored.
            LastSelectedToolsCollection = null;
        }

        public void ChangeSelectedStateForTool(int id)
        {
            if (toolsCollection == null)
            {
                return;
            }

            // An unknown id toggles nothing, but the selection list is still rebuilt.
            var temp = toolsCollection.FirstOrDefault(x => x.Id == id);
            if (temp != null)
            {
                temp.LogicAttributeIsSelected = !temp.LogicAttributeIsSelected;
            }

            // Builds a new list instead of changing the old one, so earlier references keep the
            // previous selection.
            this.SelectedToolsCollection = toolsCollection.Where(x => x.LogicAttributeIsSelected).ToList();
        }

        public void CancelLatestSelection()
        {
            if (this.LastSelectedToolsCollection == null)
            {
                return;
            }

            // Both properties then refer to the same list instance. Each loaded tool's flag is set
            // to match whether the snapshot contains it.
            this.SelectedToolsCollection = this.LastSelectedToolsCollection;

            for (int i = 0; i < this.toolsCollection.Count; i++)
            {
                if (this.LastSelectedToolsCollection.Contains(this.toolsCollection[i]))
                {
                    this.toolsCollection[i].LogicAttributeIsSelected = true;
                }
                else
                {
                    this.toolsCollection[i].LogicAttributeIsSelected = false;
                }
            }
        }

        public async Task<ImagesResult> UploadPicture()
        {
            var imageResult = new ImagesResult() { StatusCode = System.Net.HttpStatusCode.OK };

            // An upload needs an open tool, permission to add pictures and a local picture URL. If
            // reading the file yields no data, OK is returned without uploading.
            if (this.currentItem != null && canAddPicture && this.currentItem.PictureUrl != null)
            {
                byte[] data = await MediaService.GetBytesAsync(this.currentItem.PictureUrl);

                if (data == null)
                {
                    return imageResult;
                }

                var dto = new ImageDTO(20, primaryId: null, secondaryId: null, projectId: null, subProjectId: null, lat: null, lon: null, alt: null, acc: null, url: this.currentItem.PictureUrl, comment: String.Empty);
                imageResult = await dManager.UploadImageAsync(data, new int[] { this.currentItem.Id }, dto);

                if (imageResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    if (!IsOffline)
                    {
                        var oldUrl = imageResult.Urls[0];
                        MediaService.DeleteImageFile(oldUrl);
                    }

                    // Removes one pair of surrounding quotes. For example, "\"img.jpg\"" becomes
                    // img.jpg, since Substring drops the first and last characters.
                    this.currentItem.PictureUrl = imageResult.Urls[0].StartsWith("\"") ? imageResult.Urls[0].Substring(1, imageResult.Urls[0].Length - 2) : imageResult.Urls[0];
                }
            }

            return imageResult;
        }

        private void Reset()
        {
            // Each collection is created on first use and cleared in place after that, so bindings
            // that hold the instances stay attached.
            if (locations == null)
            {
                locations = new ObservableCollection<INamed>();
            }
            else
            {
                locations.Clear();
            }

            if (fromLocations == null)
            {
                fromLocations = new ObservableCollection<INamed>();
            }
            else
            {
                fromLocations.Clear();
            }

            if (categories == null)
            {
                categories = new ObservableCollection<INamed>();
            }
            else
            {
                categories.Clear();
            }

            if (toolsCollection == null)
            {
                toolsCollection = new ObservableCollection<Tool>();
            }
            else
            {
                toolsCollection.Clear();
            }

            Broker.Subscribe(this, new NotificationType[] { NotificationType.ModifyToolOk, NotificationType.DeleteToolOk });
        }

        public override void Clear()
        {
            Reset();
        }

        public override void Refresh()
        {
        }

        public override void ResetIntermidiateViewState()
        {
        }

        private void ClearTemporaryItems()
        {
            toolSearchTerm = string.Empty;
            lastToolSearchTerm = string.Empty;

            contextAwareSelectedIndex = -1;
            contextAwareSearchTerm = string.Empty;
            lastContextAwareSearchTerm = string.Empty;

            this.CurrentCategorie = null;
            this.CurrentLocation = null;    
        }

        protected override void HandleLocalPush(PushNotification message)
        {
            NotificationType pushType = message.Type;
            // Posts the work to the synchronization context, so RaisePulseUpdate runs there
            // instead of on the thread that delivered the push. The type is copied to a local
            // because a property cannot be passed by ref.
            SynchronizationContext.Post(_ =>
            {
                RaisePulseUpdate(ref pushType);
            }, null);
        }

        protected override void HandleLocalizationPush(PushNotification message)
        {
        }

        protected override void HandleRemotePush(PushNotification message)
        {
        }

        public override IList<INamed> Rebuild(bool isMultiChoice)
        {
            // Assigning the current context again brings its source list up to date, and the
            // returned view still applies the current search term.
            this.CollectionContext = collectionContext;
            return this.ContextAwareCollection;
        }
    }
}
