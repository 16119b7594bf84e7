/*
 * Loads the goods lists this view model shows (catalogue products, categories, transport
 * locations, flows, storage locations and statistics) from the cache or data manager into
 * observable collections held in fields. The category, location, flow and storage loaders skip the
 * fetch when their list already holds data unless forced, while the product and statistics loaders
 * always call the server. Categories, flows, storage locations and statistics set Loading while
 * fetching. Reset keeps every existing collection instance, emptying it or creating it if null,
 * clears selections and flags, then subscribes to goods notifications on the broker. Local pushes
 * are posted to the shared SynchronizationContext, where the context-aware collection is rebuilt
 * and a pulse update raised.
 */
namespace MidaTo.Shared.ViewModels
{
    using MidaTo.Shared.Models;
    using MidaTo.Shared.Models.Goods;
    using MidaTo.Shared.Models.Goods.Consumption;
    using MidaTo.Shared.Models.Goods.Transportation;
    using MidaTo.Shared.Models.Machines;
    using MidaTo.Shared.Models.Orders;
    using MidaTo.Shared.Models.PushNotifications;
    using MidaTo.Shared.Models.Results;
    using MidaTo.Shared.Models.Results.Goods.Production;
    using MidaTo.Shared.Models.Results.Goods.Transportation;
    using MidaTo.Shared.Models.Transportation;
    using MidaTo.Shared.Models.WorkHours;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;

    public partial class GoodsViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Callback signature carrying a title and a message, both as plain strings.
        /// </summary>
        public delegate void OnDateRefreshSuggested(string title, string message);

        /// <summary>
        /// Pages supplier catalogue products into fenvarixVvsProducts. Returns NotAcceptable without
        /// calling the server while a load is already running, so overlapping scroll triggers
        /// cannot fetch the same page twice.
        /// </summary>
        public async Task<BaseResult> GetAhslsellVvsProducts(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            GoodsResult result = new GoodsResult();
            // The guard reads the field while the flag is set through the property, so the set and
            // reset below also raise whatever the property setter raises.
            if (loadingFenvarixVvs)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                return result;
            }

            LoadingFenvarixVvs = true;

            // Paging continues from the current count, so the next request starts right after the
            // items already shown.
            var skip = fenvarixVvsProducts.Count;
            var amount = ViewModelBase.cache.PageSize;

            if (force)
            {
                //Clear, reload all actual items
                skip = 0;
                // A forced reload refetches everything already loaded in one request, with at
                // least one page: with 45 items and a page size of 20 the amount is 45, with 8
                // items it is 20.
                amount = fenvarixVvsProducts.Count > ViewModelBase.cache.PageSize
                    ? fenvarixVvsProducts.Count
                    : ViewModelBase.cache.PageSize;
                ahlVvsBottomReached = false;
            }

            // overrideCount replaces the computed amount, and addedCount is applied after it, so
            // override 10 with added 5 requests 15 items.
            if (overrideCount > 0)
            {
                //We want to add a specific amount of items
                amount = overrideCount;
            }

            if (addedCount > 0)
            {
                //We want to add a specific amount of items
                amount = amount + addedCount;
            }

            //Load the products
            result = await ViewModelBase.dManager.GetFenvarixVvsProducts(ahlVvsQuery, skip, amount);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // The list is emptied only after a successful response, so a failed forced reload
                // leaves the old items visible.
                if (force) { fenvarixVvsProducts.Clear(); };

                //Add
                for (var i = 0; i < result.Productions.Count; i++)
                {
                    // The page is sorted by Id descending before any item is added, so each page
                    // is appended highest Id first; later passes find it already in order.
                    result.Productions.Sort(delegate (GoodsItem x, GoodsItem y)
                    {
                        return y.Id.CompareTo(x.Id);
                    });

                    fenvarixVvsProducts.Add(result.Productions[i]);
                }

                // A short page marks the end of the data: asking for 20 and getting 12 sets the
                // bottom flag, and a forced call clears it again.
                if (result.Productions.Count < amount)
                {
                    ahlVvsBottomReached = true;
                }
            }

            // Reached on both success and failure, so a non-OK status does not leave the loader
            // blocked.
            LoadingFenvarixVvs = false;

            return result;
        }

        public async Task<BaseResult> GetGoodsCategoriesAsync(bool force = false)
        {
            GoodsCategoriesResult result = new GoodsCategoriesResult();
            result.StatusCode = HttpStatusCode.OK;

            // Entries with Id -1 or int.MinValue are not counted as loaded data, so a list holding
            // only those entries still triggers a fetch.
            var i = 0;
            if (GoodsCategories.FirstOrDefault(x => x.Id == -1) != null)
            {
                i++;
            }

            if (GoodsCategories.FirstOrDefault(x => x.Id == int.MinValue) != null)
            {
                i++;
            }

            // Example: a list holding both special entries plus one category gives i = 2 and Count
            // = 3, so no fetch happens unless force is set.
            if (GoodsCategories != null && GoodsCategories.Count > i && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                // The call passes false no matter what force is, so force only decides whether
                // this method asks the cache at all.
                result = await ViewModelBase.cache.GetGoodsCategoriesAsync(false);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // Only the backing field is emptied here; the change notification below is
                    // raised whether or not the call succeeded.
                    goodsCategories.Clear();
                }

                OnPropertyChanged(nameof(GoodsCategories));
                Loading = false;
            }

            return result;
        }

        public async Task<BaseResult> GetLocations(bool force = false)
        {
            var result = new LocationsResult();
            result.StatusCode = HttpStatusCode.OK;

            //Dont download if we have items already and dont want update
            if (!force && CollectedLocations != null && CollectedLocations.Count > 0 && DeliverLocations != null && DeliverLocations.Count > 0)
            {
                return result;
            }

            result = await ViewModelBase.cache.GetLocations(LocationType.Transportations, false);
            // An OK answer with no items is treated like a failure, so the lists and the
            // transportation's selections stay as they were.
            if (result.StatusCode == HttpStatusCode.OK && result.Items != null && result.Items.Count > 0)
            {
                collectedLocations.Clear();
                deliverLocations.Clear();

                //Check if the current picked up location exist in the new set of locations, if not, set to null
                if (CurrentTransportation != null)
                {
                    // Locations are matched by Id, so a pick-up location whose Id is missing from
                    // CollectedLocations is dropped and the transportation keeps no stale
                    // selection.
                    if (CurrentTransportation.PickedUpLocation != null && CollectedLocations.FirstOrDefault(x => x.Id == CurrentTransportation.PickedUpLocation.Id) == null)
                    {
                        CurrentTransportation.PickedUpLocation = null;
                    }

                    // The same Id check applies to the delivery location against DeliverLocations.
                    if (CurrentTransportation.DeliveredLocation != null && DeliverLocations.FirstOrDefault(x => x.Id == CurrentTransportation.DeliveredLocation.Id) == null)
                    {
                        CurrentTransportation.DeliveredLocation = null;
                    }
                }

                OnPropertyChanged(nameof(CollectedLocations));
                OnPropertyChanged(nameof(DeliverLocations));
            }

            return result;
        }

        public async Task<BaseResult> GetFlowsAsync(bool force = false)
        {
            GoodsFlowsResult result = new GoodsFlowsResult();

            // Any non-empty list counts as loaded, so without force a list is never refreshed once
            // it holds items.
            if (GoodsFlows != null && GoodsFlows.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await ViewModelBase.cache.GetGoodsFlowsAsync(false);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    goodsFlows.Clear();

                    OnPropertyChanged(nameof(GoodsFlows));
                    // ContextAwareCollection is notified only if it has already been created,
                    // since nothing bound to it needs updating otherwise.
                    if (contextAwareCollection != null)
                    {
                        OnPropertyChanged(nameof(ContextAwareCollection));
                    }
                }

                Loading = false;
            }

            return result;
        }

        public async Task<BaseResult> GetStorageLocationsAsync(bool force = false)
        {
            GoodsLocationsResult result = new GoodsLocationsResult();

            // Same cache-first pattern as the flows: a non-empty list without force returns OK at
            // once.
            if (GoodsLocations != null && GoodsLocations.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await ViewModelBase.cache.GetGoodsLocationsAsync(false);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    goodsLocations.Clear();

                    OnPropertyChanged(nameof(GoodsLocations));
                    if (contextAwareCollection != null)
                    {
                        OnPropertyChanged(nameof(ContextAwareCollection));
                    }
                }

                Loading = false;
            }

            return result;
        }

        public async Task<BaseResult> GetGoodsStatisticsAsync(GoodsType type)
        {
            StatisticsResult result = new StatisticsResult();

            Loading = true;
            // The period comes from the current statistics filter, so the filter must be set
            // before this runs; each call goes to the server with no caching.
            var start = StatisticsFilter.PeriodStart;
            var end = StatisticsFilter.PeriodEnd;
            result = await ViewModelBase.dManager.GetGoodsStatisticsAsync(start, end, type, statisticsFilter.ProjectParam, statisticsFilter.SubProjectParam);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // The collection is created lazily, or cleared and refilled in place so existing
                // bindings keep the same instance.
                if (goodsStatistics == null)
                {
                    goodsStatistics = new ObservableCollection<GoodsStatistics>();
                }
                else
                {
                    goodsStatistics.Clear();
                }

                for (int i = 0; i < result.Items.Count; i++)
                {
                    goodsStatistics.Add(result.Items[i]);
                }
            }

            // Raised on failure as well, together with resetting Loading, so the view never stays
            // in a loading state.
            OnPropertyChanged(nameof(GoodsStatistics));
            Loading = false;
            return result;
        }

        public override void Clear()
        {
            // Clearing the view model is the same as a full Reset, including the broker
            // subscription at its end.
            Reset();
        }

        private void Reset()
        {
            // Reset view data

            Mode = GoodsMode.None;

            currentItem = null;

            // Every member below follows one rule: create it if null, otherwise empty it in place,
            // so views bound to an existing instance see the change.
            if (statisticsFilter == null)
            {
                statisticsFilter = new StatisticsFilter();
            }
            else
            {
                statisticsFilter.Reset();
            }

            if (currentSubprojects == null)
            {
                currentSubprojects = new ObservableCollection<INamed>();
            }
            else
            {
                currentSubprojects.Clear();
            }

            if (transportations == null)
            {
                transportations = new ObservableCollection<GoodsTransportation>();
            }
            else
            {
                transportations.Clear();
            }

            if (consumptions == null)
            {
                consumptions = new ObservableCollection<GoodsConsumption>();
            }
            else
            {
                consumptions.Clear();
            }

            if (productions == null)
            {
                productions = new ObservableCollection<GoodsProduction>();
            }
            else
            {
                productions.Clear();
            }

            if (machineCategories == null)
            {
                machineCategories = new ObservableCollection<INamed>();
            }
            else
            {
                machineCategories.Clear();
            }

            if (machines == null)
            {
                machines = new ObservableCollection<Machine>();
            }
            else
            {
                machines.Clear();
            }

            if (trailers == null)
            {
                trailers = new ObservableCollection<Machine>();
            }
            else
            {
                trailers.Clear();
            }

            // Products
            if (fenvarixVvsProducts == null)
            {
                fenvarixVvsProducts = new ObservableList<GoodsItem>();
            }
            else
            {
                fenvarixVvsProducts.Clear();
            }

            if (fenvarixVvsProductsFiltered == null)
            {
                fenvarixVvsProductsFiltered = new ObservableList<GoodsItem>();
            }
            else
            {
                fenvarixVvsProductsFiltered.Clear();
            }

            currentCommodity = null;

            //Context aware
            if (goodsCategories == null)
            {
                goodsCategories = new ObservableCollection<GoodsCategory>();
            }
            else
            {
                goodsCategories.Clear();
            }

            if (goodsFlows == null)
            {
                goodsFlows = new ObservableCollection<GoodsFlow>();
            }
            else
            {
                goodsFlows.Clear();
            }

            if (goodsLocations == null)
            {
                goodsLocations = new ObservableCollection<GoodsLocation>();
            }
            else
            {
                goodsLocations.Clear();
            }

            if (subsequentOptions == null)
            {
                subsequentOptions = new ObservableCollection<SubsequentNavigationOption>();
            }
            else
            {
                subsequentOptions.Clear();
            }

            // These flags are reset through their properties, so paging for transportations,
            // consumptions and productions starts again from the top.
            TransportationOverwiewBottomReached = false;
            ConsumptionOverwiewBottomReached = false;
            ProductionsOverwiewBottomReached = false;

            currentGoodsCategory = null;

            if (products == null)
            {
                products = new ObservableCollection<GoodsItem>();
            }
            else
            {
                products.Clear();
            }

            if (localProjects == null)
            {
                localProjects = new ObservableCollection<ProjectBase>();
            }
            else
            {
                localProjects.Clear();
            }

            if (localOrders == null)
            {
                localOrders = new ObservableCollection<Order>();
            }
            else
            {
                localOrders.Clear();
            }

            if (CurrentSubprojects == null)
            {
                CurrentSubprojects = new ObservableCollection<INamed>();
            }
            else
            {
                CurrentSubprojects.Clear();
            }

            if (currentFilterSubprojects == null)
            {
                currentFilterSubprojects = new ObservableCollection<INamed>();
            }
            else
            {
                currentFilterSubprojects.Clear();
            }

            if (collectedLocations == null)
            {
                collectedLocations = new ObservableCollection<Location>();
            }
            else
            {
                collectedLocations.Clear();
            }

            if (deliverLocations == null)
            {
                deliverLocations = new ObservableCollection<Location>();
            }
            else
            {
                deliverLocations.Clear();
            }

            if (goodsStatistics == null)
            {
                goodsStatistics = new ObservableCollection<GoodsStatistics>();
            }
            else
            {
                goodsStatistics.Clear();
            }

            //Subscribe
            ViewModelBase.Broker.Subscribe(
                this,
                NotificationType.GoodsConsumptionNew,
                NotificationType.GoodsConsumptionEdit,
                NotificationType.GoodsProductionEdit,
                NotificationType.GoodsProductionEditStatus,
                NotificationType.GoodsProductionDelete,
                NotificationType.GoodsTransportationEdit,
                NotificationType.GoodsTransportationNew,
                NotificationType.GoodsTransportationDelete,
                NotificationType.DateRefreshResult);
        }

        private void ClearTemporaryItems()
        {
            // Empties both stored search terms, sets the selection and project indexes to -1 and
            // removes the chosen category.
            contextAwareSearchTerm = string.Empty;
            lastContextAwareSearchTerm = string.Empty;
            contextAwareSelectedIndex = -1;
            currentProjectIndex = -1;

            currentGoodsCategory = null;
        }

        /// <summary>
        /// Empty override, so calls to Refresh through the base type do nothing for this view
        /// model.
        /// </summary>
        public override void Refresh()
        {
        }

        public override void ResetIntermidiateViewState()
        {
        }

        public string AddAnotherCommodity
        {
            get
            {
                // Reads currentItem without a null check, so it must be set first; Reset leaves it
                // null. With no commodities yet the label is AddCommodity, otherwise
                // AddAnotherCommodity.
                if (currentItem.Commodity.Count == 0)
                {
                    return ViewModelBase.StringService.AddCommodity;
                }
                return ViewModelBase.StringService.AddAnotherCommodity;
            }
        }

        public ObservableCollection<Period> Periods
        {
            get
            {
                return periods;
            }
        }

        /// <summary>
        /// Copies the product at the given position into the first commodity of the current
        /// consumption, or adds it as a new commodity when there is none. Product then always
        /// points at Commodity[0]. The position must be a valid index into FenvarixVvsProducts.
        /// </summary>
        public void UpdateFenvarixVvsProduct(int position)
        {
            if (CurrentConsumption.Commodity.Count > 0)
            {
                // Only Id, Name and Unit are overwritten in place, so the existing commodity
                // object and its other values are kept.
                CurrentConsumption.Commodity[0].Id = FenvarixVvsProducts[position].Id;
                CurrentConsumption.Commodity[0].Name = FenvarixVvsProducts[position].Name;
                CurrentConsumption.Commodity[0].Unit = FenvarixVvsProducts[position].Unit;
            }
            else
            {
                var commodity = new GoodsItem
                {
                    Id = FenvarixVvsProducts[position].Id,
                    Name = FenvarixVvsProducts[position].Name,
                    Unit = FenvarixVvsProducts[position].Unit
                };

                CurrentConsumption.Commodity.Add(commodity);
            }

            // After either branch Commodity holds at least one item, so index 0 is always valid
            // here.
            CurrentConsumption.Product = CurrentConsumption.Commodity[0];
        }

        protected override void HandleLocalPush(PushNotification message)
        {
            // The type is copied out before posting so the queued work does not read it from the
            // message later.
            var notificationType = message.Type;

            // Post queues the work on the shared context instead of running it on the caller's
            // thread, so collections change only there and after this method returns.
            ViewModelBase.SynchronizationContext.Post((_) =>
            {
                RebuildInternal();

                // Machines are prepared again only for the vehicle context and only when machines
                // are loaded.
                if (collectionContext == GoodsRegistrationCollectionContext.Vehicle && Machines.Count > 0)
                {
                    PrepareMachinesCollectionForMode();
                }

                // RaisePulseUpdate takes the type by ref, so it works on the local copy taken
                // above.
                RaisePulseUpdate(ref notificationType);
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
            // isMultiChoice is not used; the result is always the rebuilt ContextAwareCollection.
            RebuildInternal();
            return ContextAwareCollection;
        }

        private void RebuildInternal()
        {
            // The search term is read before the context is written, so the term in effect before
            // the rebuild is the one restored afterwards.
            var searchTerm = ContextAwareSearchTerm;
            // Assigning the property its own field value runs its setter, which is what makes the
            // rebuild happen.
            CollectionContext = collectionContext;

            // Writing the saved term back runs its setter again, reapplying the search to the
            // rebuilt collection.
            ContextAwareSearchTerm = searchTerm;
        }
    }
}
