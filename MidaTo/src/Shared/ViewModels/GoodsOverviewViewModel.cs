/*
 * Holds the browsing and editing state for non-production goods: local copies of categories,
 * products and units taken from a shared cache, one item under edit with a snapshot for change
 * detection, and a searchable selection list whose source depends on a collection context.
 * Collection getters rebuild lazily when their copy is empty or the cache's sync stamp has moved,
 * and the load methods clear those copies after a fetch to force that rebuild. Editing starts with
 * SetCurrentItemAsync or CreateGoodsItemAsync, goes on through picks in the selection list, and
 * ends with SaveCurrentItemAsync or CancelCurrentItemAsync. Push notifications and refresh calls
 * rebuild the selection list while keeping the current search term.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Transportation;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Results.Goods.Production;
using MidaTo.Shared.Models.PushNotifications;

using System.Net;

namespace MidaTo.Shared.ViewModels
{
    /// <summary>
    /// Single process-wide instance, reachable only through Instance because the constructor is
    /// private.
    /// </summary>
    public class GoodsOverviewViewModel : PushListenerViewModel
    {
        #region - Private Fields -

        private StatisticsFilter statisticsFilter;

        /// <summary>
        /// Unfiltered selection list for the current context; ContextAwareCollection applies the
        /// search term on read.
        /// </summary>
        private ObservableCollection<INamed> contextAwareCollection;
        private string contextAwareSearchTerm;
        /// <summary>
        /// Last term applied through the ContextAwareSearchTerm setter, used to skip repeated or
        /// case-only changes.
        /// </summary>
        private string lastContextAwareSearchTerm;
        /// <summary>
        /// Index into the list as ContextAwareCollection returns it, which is filtered when a
        /// search term is set; -1 means no selection.
        /// </summary>
        private int contextAwareSelectedIndex;

        /// <summary>
        /// Decides which source feeds the selection list and where a picked entry is written.
        /// </summary>
        private GoodsRegistrationCollectionContext collectionContext;

        private bool hasBarcode;

        /// <summary>
        /// Holds all cached goods unfiltered; the Products getter filters on every read.
        /// </summary>
        private ObservableCollection<GoodsItem> products;
        /// <summary>
        /// Source for the category filter, headed by an "All" entry; goodsCategories below serves
        /// the edited item's category choice.
        /// </summary>
        private ObservableCollection<GoodsCategory> productCategories;
        private ObservableCollection<GoodsCategory> goodsCategories;
        private GoodsCategory currentGoodsCategory;
        private ObservableCollection<GoodsUnit> units;

        private GoodsItem currentItem;
        /// <summary>
        /// Snapshot of the item taken when it became current; CancelCurrentItemAsync compares
        /// against it to detect unsaved edits and reloads it when keeping the registration.
        /// </summary>
        private GoodsItem backup;

        /// <summary>
        /// A getter rebuilds its copy whenever the cache's stamp differs from the one stored here,
        /// so a cache sync is picked up on the next read.
        /// </summary>
        private DateTime syncTimeGoodsCategories = DateTime.MinValue;
        private DateTime syncTimeProductCategories = DateTime.MinValue;
        private DateTime syncTimeGoods = DateTime.MinValue;
        private DateTime syncTimeUnits = DateTime.MinValue;

        private static GoodsOverviewViewModel instance;
        #endregion

        #region - Singleton -
        /// <summary>
        /// Double-checked locking on the inherited syncRoot creates one instance even under
        /// concurrent first access.
        /// </summary>
        public static GoodsOverviewViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new GoodsOverviewViewModel();
                    }
                }

                // Runs on every read, not only at creation, so each access registers this instance
                // again as the settings' top listener.
                Settings.Instance.TopListener = instance as IPushListener;

                return instance;
            }
        }

        private GoodsOverviewViewModel()
        {
            // Prepares empty collections and subscribes to goods and product change notifications.
            Reset();
        }
        #endregion

        #region - Event Handler -
        public event EventHandler ItemSaved;
        #endregion

        #region - Public Properties -
        public ObservableCollection<GoodsCategory> GoodsCategories
        {
            get
            {
                // Rebuilds when never filled, when a load method has emptied it, or when the cache
                // has synced since the last build; only non-production categories are kept.
                if (goodsCategories == null || goodsCategories.Count == 0 || syncTimeGoodsCategories != cache.SyncTimeGoodsCategories)
                {
                    var isProduction = false;
                    goodsCategories = new ObservableCollection<GoodsCategory>(cache.GoodsCategories.Where(gc => gc.Production == isProduction));
                    syncTimeGoodsCategories = cache.SyncTimeGoodsCategories;
                }

                // Each read also raises a notification for ContextAwareCollection once a selection
                // list exists, so a bound list rereads whenever categories are read.
                if (contextAwareCollection != null)
                {
                    OnPropertyChanged(nameof(ContextAwareCollection));
                }

                return goodsCategories;
            }
            private set { SetProperty(ref goodsCategories, value); }
        }

        public ObservableCollection<GoodsCategory> ProductCategories
        {
            get
            {
                // This getter keeps its own sync stamp, so it rebuilds after a cache sync
                // independently of GoodsCategories.
                if (productCategories == null || productCategories.Count == 0 || syncTimeProductCategories != cache.SyncTimeGoodsCategories)
                {
                    var isProduction = false;
                    productCategories = new ObservableCollection<GoodsCategory>(cache.GoodsCategories.Where(gc => gc.Production == isProduction));
                    syncTimeProductCategories = cache.SyncTimeGoodsCategories;
                }

                // A sentinel "All" category with Id -1 lets the filter be cleared; Products treats
                // Id -1 as no filter.
                var all = new GoodsCategory { Name = StringService.All, Id = -1 };

                if (productCategories.Count>0)
                {
                    // The list is kept between reads, so the sentinel is inserted only when the
                    // first entry is not already it: cached [A(3), B(5)] becomes [All, A, B] on
                    // the first read, and later reads leave it as is.
                    if (productCategories[0].Id != -1)
                    {
                        productCategories.Insert(0, all);
                    }
                }
                else
                {
                    // An empty source still yields a list holding only the sentinel.
                    productCategories.Add(all);
                }



                if (contextAwareCollection != null)
                {
                    OnPropertyChanged(nameof(ContextAwareCollection));
                }

                return productCategories;
            }
            private set { SetProperty(ref goodsCategories, value, nameof(GoodsCategories)); }
        }

        public ObservableCollection<GoodsItem> Products
        {

            get
            {
                if (products == null || products.Count == 0 || syncTimeGoods != cache.SyncTimeGoods)
                {
                    products = new ObservableCollection<GoodsItem>(cache.Goods);
                    syncTimeGoods = cache.SyncTimeGoods;
                }

                var isProduction = false;
                // Items without a category are dropped along with production items, and each read
                // returns a new collection, so positions here differ from those in the products
                // field.
                var filteredProducts = new ObservableCollection<GoodsItem>(products.Where(x => x.Category != null && x.Category.Production == isProduction));

                // With category 5 selected, only items whose category Id is 5 remain; no selection
                // or the "All" sentinel returns every non-production item.
                if (currentGoodsCategory != null && currentGoodsCategory.Id != -1)
                {
                    return new ObservableCollection<GoodsItem>(filteredProducts.Where(x => x.Category != null && x.Category.Id == currentGoodsCategory.Id));
                }

                return filteredProducts;
            }
            private set { SetProperty(ref products, value); }
        }

        public ObservableCollection<GoodsUnit> Units
        {
            get
            {
                if (units == null || units.Count == 0 || syncTimeUnits != cache.SyncTimeGoodsUnits)
                {
                    units = new ObservableCollection<GoodsUnit>(cache.GoodsUnits);
                    syncTimeUnits = cache.SyncTimeGoodsUnits;
                }

                return units;
            }
            private set { SetProperty(ref units, value); }
        }

        public GoodsItem CurrentItem
        {
            get { return currentItem; }
            private set { SetProperty(ref currentItem, value); }
        }


        public bool HasBarcode
        {
            get { return hasBarcode; }
            private set
            {
                hasBarcode = value;
            }
        }

        public GoodsRegistrationCollectionContext CollectionContext
        {
            get
            {
                return collectionContext;
            }
            set
            {
                // The index is cleared and announced before the list is swapped, so a bound view
                // does not keep an index into the old list.
                contextAwareSelectedIndex = -1;
                OnPropertyChanged(nameof(ContextAwareSelectedIndex));

                collectionContext = value;

                // Clearing the term first means the index computed below refers to the unfiltered
                // list the view is about to show.
                ContextAwareSearchTerm = string.Empty;


                INamed selectedItem = null;

                // Each context picks its source and the entry to preselect: the edited item's
                // category or unit, or the active filter category; Product preselects nothing. A
                // missing reference falls back to Id -1, which in the filter list matches the
                // "All" entry.
                switch (collectionContext)
                {
                    case GoodsRegistrationCollectionContext.ProductCategory:
                        ContextAwareCollection = new ObservableCollection<INamed>(GoodsCategories);
                        selectedItem = GoodsCategories.FirstOrDefault(x => x.Id == (currentItem?.Category?.Id ?? -1));
                        break;
                    case GoodsRegistrationCollectionContext.Product:
                        ContextAwareCollection = new ObservableCollection<INamed>(Products);
                        break;
                    case GoodsRegistrationCollectionContext.Unit:
                        ContextAwareCollection = new ObservableCollection<INamed>(Units);
                        selectedItem = Units.FirstOrDefault(x => x.Id == (currentItem?.Unit?.Id ?? -1));
                        break;
                    case GoodsRegistrationCollectionContext.ProductCategoryFilter:
                        ContextAwareCollection = new ObservableCollection<INamed>(ProductCategories);
                        selectedItem = ProductCategories.FirstOrDefault(x => x.Id == (currentGoodsCategory?.Id ?? -1));
                        break;
                    default:
                        ContextAwareCollection = new ObservableCollection<INamed>();
                        break;
                }

                GC.Collect(1, GCCollectionMode.Optimized);

                // IndexOf finds the preselected entry because the new list holds the same item
                // references the source getter returned; with no match the selection stays at -1.
                if (contextAwareCollection == null || selectedItem == null)
                {
                    contextAwareSelectedIndex = -1;
                }
                else
                {
                    contextAwareSelectedIndex = contextAwareCollection.IndexOf(selectedItem);
                }

                OnPropertyChanged(nameof(ContextAwareSelectedIndex));
            }
        }

        public GoodsCategory SelectedCategory
        {
            get
            {
                return currentGoodsCategory;
            }
            set
            {
                // Changing the filter category also clears the search term, so the next list
                // starts unfiltered.
                SetProperty(ref currentGoodsCategory, value);
                ContextAwareSearchTerm = string.Empty;
            }
        }


        /// <summary>
        /// Starts editing a new active, non-production item through SetCurrentItemAsync.
        /// </summary>
        public async Task<GoodsItemResult> CreateGoodsItemAsync()
        {
            new GoodsItemResult();

            return await SetCurrentItemAsync(
                    item: new GoodsItem()
                    {
                        IsProduction = false,
                        Active = true
                    });
        }

        /// <summary>
        /// An item with a positive Id is fetched from the server again, so editing starts from the
        /// stored state; any other item becomes current as passed. A clone is then kept as the
        /// backup and handed to the item by reference. On a failed fetch, the fetch result is
        /// returned and currentItem keeps its old value.
        /// </summary>
        public async Task<GoodsItemResult> SetCurrentItemAsync(GoodsItem item)
        {
            if (backup != null)
                backup = null;

            if (item == null)
                throw new ArgumentNullException("cannot set CurrentItem as null");

            var result = new GoodsItemResult { StatusCode = HttpStatusCode.OK };

            if (item.Id > 0)
            {
                var fetchResult = await GetGoodsItemByIdAsync(item.Id);

                if (fetchResult.StatusCode != HttpStatusCode.OK)
                    return fetchResult;

                currentItem = fetchResult.Goods;
            }
            else
            {
                currentItem = item;
            }

            // The clone is taken only after currentItem is settled, so the backup matches what the
            // editor starts from.
            backup = currentItem.Clone() as GoodsItem;

            currentItem.SetBackup(ref backup);

            // Notifications are raised only once the backup is attached, because the field was
            // assigned directly above.
            OnPropertyChanged("SaveText");
            OnPropertyChanged(nameof(CurrentItem));

            return result;
        }

        /// <summary>
        /// Returns OK and changes nothing when no item is being edited. Unless force is set, an
        /// item that differs from its backup is kept and the caller gets status 300 with a warning;
        /// it can confirm and call again with force.
        /// </summary>
        public async Task<BaseResult> CancelCurrentItemAsync(bool preserveRegistration = false, bool force = false)
        {
            var result = new BaseResult() { StatusCode = HttpStatusCode.OK };

            if (currentItem == null)
                return result;

            if (!force && !currentItem.Equals(backup))
            {
                result.StatusCode = HttpStatusCode.MultipleChoices;
                result.Title = StringService.Warning;
                result.Error = StringService.RegisterNotSaved;
                return result;
            }

            // The field is reset directly, so no selection list is rebuilt here.
            collectionContext = GoodsRegistrationCollectionContext.None;

            // With preserveRegistration, a stored item is restored from its backup, which has a
            // positive Id and is therefore fetched from the server again; an unsaved new item is
            // replaced by a blank one. Without it, the editor is emptied.
            if (preserveRegistration)
            {
                if (currentItem.Id > 0)
                {
                    await SetCurrentItemAsync(backup);
                }
                else
                {
                    await CreateGoodsItemAsync();
                }
            }
            else
            {
                CurrentItem = null;
            }

            return result;
        }

        /// <summary>
        /// Throws when no item is being edited. Validation gets the item by reference and may
        /// replace it; a failed check returns 406 with the rule's code in Id and its message in
        /// both Error and Message.
        /// </summary>
        public async Task<SaveCommodityRegistrationResult> SaveCurrentItemAsync()
        {
            var result = new SaveCommodityRegistrationResult();

            if (currentItem == null)
                throw new Exception("Current goods is null!");

            // Captured before saving: a positive Id means an update, which decides the message,
            // how the cache is patched and how the editor resets.
            var existing = currentItem.Id > 0;

            ValidationResult validationResult = null;

            RegistrationRules.Instance.Validate(validation: ref validationResult, item: ref currentItem);

            if (validationResult != null && !validationResult.Valid)
            {
                result.Title = StringService.Error;
                result.Error = validationResult.Error;
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Id = validationResult.Code;
                result.Message = validationResult.Error;

                return result;
            }

            // Whatever the editor set, a saved item is stored as active and non-production.
            currentItem.Active = true;

            currentItem.IsProduction = false;

            result = await dManager.SaveGoodsItemAsync(currentItem: currentItem);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                result.Message = existing ? StringService.GoodsUpdated : StringService.GoodsSaved;

                // Patches the shared goods cache in place instead of reloading it. For an update,
                // the cached entry with the returned Id is swapped for a clone of the edited item;
                // in every other case a clone carrying the returned Id is appended, with -1 when
                // the response listed no items. Example: a new item saved with response Id 42 is
                // appended as a clone with Id 42.
                if (cache.Goods != null)
                {
                    GoodsItem saved = null;

                    var savedId = result.Items?.Count > 0 ? result.Items[0].Id : -1;

                    if (savedId > 0 && existing)
                    {
                        saved = cache.Goods.FirstOrDefault(g => g.Id == result.Items[0].Id);
                    }

                    if (saved != null)
                    {
                        cache.Goods.Remove(saved);
                        saved = currentItem.Clone() as GoodsItem;
                        cache.Goods.Add(saved);
                    }
                    else if (saved == null || savedId > 0)
                    {
                        saved = currentItem.Clone() as GoodsItem;
                        saved.Id = savedId;
                        cache.Goods.Add(saved);
                    }

                    // Emptying the local copy makes the next Products read rebuild from the
                    // patched cache.
                    products.Clear();
                }


                // An update is reloaded with force, which skips the unsaved-change check against
                // the backup; after a new item, a blank one follows so the next entry can be made.
                if (existing)
                    await CancelCurrentItemAsync(preserveRegistration: true, force: true);
                else
                    await CreateGoodsItemAsync();

                await GetProductsAsync(force: true);
            }

            return result;
        }
        #endregion

        #region - Context Aware View and ViewModel -
        public int ContextAwareSelectedIndex
        {
            get
            {
                return contextAwareSelectedIndex;
            }
            set
            {
                // Negative values are dropped, so only internal code clears the selection, by
                // writing the field.
                if (value < 0)
                    return;

                SetProperty(ref contextAwareSelectedIndex, value);

                // The index refers to the possibly filtered list, so the picked entry is looked up
                // by Id in the full source to find its position there. Example: search "kg" gives
                // [Kilogram(7)]; index 0 yields Id 7, which sits at position 3 in Units, so the
                // edited item's unit becomes Units[3].
                if (value > -1)
                {
                    var contextItem = ContextAwareCollection[contextAwareSelectedIndex];

                    ObservableCollection<INamed> searchCollection = null;
                    int searchCollectionIndex = -1;

                    switch (collectionContext)
                    {
                        case GoodsRegistrationCollectionContext.ProductCategory:
                            searchCollection = new ObservableCollection<INamed>(GoodsCategories);
                            break;
                        case GoodsRegistrationCollectionContext.Product:
                            searchCollection = new ObservableCollection<INamed>(Products);
                            break;
                        case GoodsRegistrationCollectionContext.Unit:
                            searchCollection = new ObservableCollection<INamed>(units);
                            break;
                        case GoodsRegistrationCollectionContext.ProductCategoryFilter:
                            searchCollection = new ObservableCollection<INamed>(productCategories);
                            break;
                    }

                    if (searchCollection != null)
                    {
                        var searchItem = searchCollection.FirstOrDefault(x => x.Id == contextItem.Id);

                        if (searchItem != null)
                        {
                            searchCollectionIndex = searchCollection.IndexOf(searchItem);
                        }
                    }

                    // In Product context a match only clears the search state. After any match,
                    // the term and index fields are reset without notifications.
                    if (searchCollectionIndex > -1)
                    {
                        switch (collectionContext)
                        {
                            case GoodsRegistrationCollectionContext.ProductCategory:
                                if (currentItem != null)
                                    currentItem.Category = GoodsCategories[searchCollectionIndex];

                                break;
                            case GoodsRegistrationCollectionContext.Unit:
                                if (currentItem != null)
                                    currentItem.Unit = Units[searchCollectionIndex];

                                break;
                            case GoodsRegistrationCollectionContext.ProductCategoryFilter:
                                // The filter category is written to the field, so
                                // SelectedCategory's setter and its notification do not run.
                                currentGoodsCategory = productCategories[searchCollectionIndex];
                                break;
                        }

                        contextAwareSearchTerm = string.Empty;
                        contextAwareSelectedIndex = -1;
                    }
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
                // The comparison with the last applied term ignores case, so changing "Kg" to "kg"
                // neither stores the new text nor refreshes the list.
                if (string.Compare(lastContextAwareSearchTerm, value, true) != 0)
                {
                    SetProperty(ref contextAwareSearchTerm, value);
                    OnPropertyChanged(nameof(ContextAwareCollection));
                    lastContextAwareSearchTerm = contextAwareSearchTerm;
                }
            }
        }

        public ObservableCollection<INamed> ContextAwareCollection
        {
            get
            {
                // An empty term returns the stored list itself; otherwise each read builds a new
                // list by case-insensitive substring match on Name, so "gra" matches "Kilogram".
                if (string.IsNullOrEmpty(contextAwareSearchTerm))
                {
                    return contextAwareCollection;
                }

                return new ObservableCollection<INamed>(contextAwareCollection.Where(x => x.Name.ToLower().Contains(contextAwareSearchTerm.ToLower())));
            }
            set
            {
                SetProperty(ref contextAwareCollection, value);
                // The index is reset without a notification; CollectionContext announces it itself
                // after computing the preselection.
                contextAwareSelectedIndex = -1;
            }
        }

        /// <summary>
        /// With no context set, 406 is returned. Otherwise the context's source is fetched with
        /// force, both category contexts sharing the category source. The context is then
        /// reassigned to rebuild the list, and the saved search term is put back, since reassigning
        /// clears it.
        /// </summary>
        public async Task<BaseResult> RefreshContextAwareCollectionAsync()
        {
            var result = new BaseResult();

            if (collectionContext == GoodsRegistrationCollectionContext.None)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = "CollectionContext has not been set on ViewModel";
                return result;
            }

            switch (collectionContext)
            {
                case GoodsRegistrationCollectionContext.ProductCategory:
                case GoodsRegistrationCollectionContext.ProductCategoryFilter:
                    result = await GetGoodsCategoriesAsync(force: true);
                    break;
                case GoodsRegistrationCollectionContext.Product:
                    result = await GetProductsAsync(force: true);
                    break;
                case GoodsRegistrationCollectionContext.Unit:
                    result = await GetGoodsUnitsAsync(force: true);
                    break;
                default:
                    result.StatusCode = HttpStatusCode.NotModified;
                    break;
            }

            var searchTerm = ContextAwareSearchTerm;

            CollectionContext = collectionContext;

            ContextAwareSearchTerm = searchTerm;

            return result;
        }
        #endregion

        #region - Public Methods -
        public async Task<BaseResult> GetInitializeAsync(bool force = false)
        {
            // Clears the search term and filter category through their fields, then sets the
            // selection index field to 0.
            contextAwareSearchTerm=null;
            currentGoodsCategory = null;
            contextAwareSelectedIndex = 0;

            Loading = true;
            var tasks = new List<Task<BaseResult>>();

            // Only cache sets that are empty get fetched, and the fetches run concurrently; the
            // first non-OK result, in the order categories, units, goods, is returned.
            if (cache.GoodsCategories.Count == 0)
            {
                tasks.Add(GetGoodsCategoriesAsync(force: false));
            }

            if (cache.GoodsUnits.Count == 0)
            {
                tasks.Add(GetGoodsUnitsAsync(force: false));
            }

            if (cache.Goods.Count == 0)
            {
                tasks.Add(GetProductsAsync(force: false));
            }

            BaseResult[] results = await Task.WhenAll(tasks);
            Loading = false;

            int i;
            for (i = 0; i < results.Length; i++)
            {
                if (results[i].StatusCode != HttpStatusCode.OK)
                    return results[i];
            }

            tasks.Clear();
            results = null;

            i = 0;
            results = await Task.WhenAll(tasks);
            var count = results.Length;
            for (i = 0; i < count; i++)
            {
                if (results[i].StatusCode != HttpStatusCode.OK)
                    return results[i];
            }


            return new BaseResult
            {
                StatusCode = HttpStatusCode.OK
            };
        }

        /// <summary>
        /// The check reads Products, which is filtered to non-production items with a category and
        /// by the selected category. A filtered view that is empty therefore triggers a fetch even
        /// when the cache holds goods, for example when it holds only production items.
        /// </summary>
        public async Task<BaseResult> GetProductsAsync(bool force = false)
        {
            Loading = true;

            var result = new GoodsResult();

            if (Products != null && Products.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                Loading = false;
            }
            else
            {
                Loading = true;

                result = await cache.GetGoodsAsync(pulse: false);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // After a successful fetch, the local copy is emptied so the next Products
                    // read rebuilds from the refreshed cache.
                    products.Clear();
                }

                OnPropertyChanged(nameof(Products));

                Loading = false;
            }

            return result;
        }

        /// <summary>
        /// Returns the data manager's response unchanged and does not assign CurrentItem; the
        /// notification only prompts bound views to read it again.
        /// </summary>
        public async Task<GoodsItemResult> GetGoodsItemByIdAsync(int id)
        {
            var result = new GoodsItemResult();

            Loading = true;

            var response = await dManager.GetGoodsItemAsync(id: id);

            OnPropertyChanged(nameof(CurrentItem));

            Loading = false;

            return response;
        }

        /// <summary>
        /// Sentinel entries with Id -1 or int.MinValue are counted, so the list counts as loaded
        /// only when it holds more entries than sentinels. Example: [All(-1)] gives Count 1 and
        /// counter 1, so a fetch runs.
        /// </summary>
        public async Task<BaseResult> GetGoodsCategoriesAsync(bool force = false)
        {
            var result = new GoodsCategoriesResult() { StatusCode = HttpStatusCode.OK };

            int counter = 0;

            if (GoodsCategories.FirstOrDefault(x => x.Id == -1) != null)
                counter++;

            if (GoodsCategories.FirstOrDefault(x => x.Id == int.MinValue) != null)
                counter++;

            if (GoodsCategories != null && GoodsCategories.Count > counter && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;

                result = await cache.GetGoodsCategoriesAsync(pulse: false);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // Emptying the local copy makes the next GoodsCategories read rebuild from the
                    // refreshed cache.
                    goodsCategories.Clear();
                }

                OnPropertyChanged(nameof(GoodsCategories));

                Loading = false;
            }

            return result;
        }

        /// <summary>
        /// Always asks the cache for units with pulse false, whatever force is.
        /// </summary>
        public async Task<BaseResult> GetGoodsUnitsAsync(bool force = false)
        {
            var result = new BaseResult
            {
                StatusCode = HttpStatusCode.OK
            };

            return await cache.GetGoodsUnitsAsync(pulse: false);
        }
        #endregion

        #region - Inherits -

        public override void Clear()
        {
            Reset();
        }

        /// <summary>
        /// Runs from the constructor and from Clear. Existing collections are emptied in place
        /// rather than replaced, so the same collection objects stay in use.
        /// </summary>
        private void Reset()
        {
            if (goodsCategories == null)
                goodsCategories = new ObservableCollection<GoodsCategory>();
            else
                goodsCategories.Clear();

            currentGoodsCategory = null;

            if (products == null)
                products = new ObservableCollection<GoodsItem>();
            else
                products.Clear();

            if (units == null)
                units = new ObservableCollection<GoodsUnit>();
            else
                units.Clear();

            if (productCategories == null)
                productCategories = new ObservableCollection<GoodsCategory>();
            else
                productCategories.Clear();

            // The subscription call is repeated each time Reset runs.
            Broker.Subscribe(
                listener: this,
                messageTypes: new NotificationType[]
                {
                    NotificationType.GoodsDataChange,
                    NotificationType.ProductDataChange
                });
        }

        public override void Refresh()
        {

        }

        public override void ResetIntermidiateViewState()
        {

        }

        /// <summary>
        /// The message type is captured first; the rebuild and the pulse update are posted to the
        /// SynchronizationContext, so they run later on that context rather than on the notifying
        /// thread.
        /// </summary>
        protected override void HandleLocalPush(PushNotification message)
        {
            var nt = message.Type;

            SynchronizationContext.Post((s) =>
            {
                RebuildInternal();

                RaisePulseUpdate(type: ref nt);
            },
            null);
        }

        protected override void HandleLocalizationPush(PushNotification message)
        {

        }

        protected override void HandleRemotePush(PushNotification message)
        {

        }

        /// <summary>
        /// Rebuilds the list for the current context and returns it with the search filter applied;
        /// isMultiChoice does not change the result.
        /// </summary>
        public override IList<INamed> Rebuild(bool isMultiChoice)
        {
            RebuildInternal();

            return ContextAwareCollection;
        }

        /// <summary>
        /// Reassigning the context to itself rebuilds the list from fresh source data and clears
        /// the term, so the term is saved first and restored to filter again. An empty saved term
        /// equals the cleared one, so restoring it changes nothing.
        /// </summary>
        private void RebuildInternal()
        {
            var searchTerm = ContextAwareSearchTerm;

            CollectionContext = collectionContext;

            ContextAwareSearchTerm = searchTerm;
        }
        #endregion
    }
}
