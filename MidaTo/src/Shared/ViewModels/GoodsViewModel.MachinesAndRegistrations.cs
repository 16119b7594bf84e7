/*
 * Supplies the machine, trailer, machine-category and sub-project lists that the goods screens
 * bind to, tracks which commodity of the current goods item is selected, and pages transport,
 * consumption and production lists from DataManager. The list getters rebuild their backing fields
 * from `cache` whenever the field is null or empty or its stored sync stamp differs from the
 * cache's stamp. The Get*Async refresh methods reload the cache, clear the backing field and raise
 * PropertyChanged, so the next getter read rebuilds the list from the new cache data. The paging
 * methods start at the current list count, sort each page newest first, append it and set a
 * bottom-reached flag. Most of these methods set Loading around their awaits.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MidaTo.Android;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Results.Goods.Consumption;
using MidaTo.Shared.Models.Results.Goods.Production;
using MidaTo.Shared.Models.Results.Goods.Transportation;
using MidaTo.Shared.Models.Results.Machines;

namespace MidaTo.Shared.ViewModels
{
    public partial class GoodsViewModel : PushListenerViewModel
    {
        #region Machines Properties

        #region public properties

        /// <summary>
        /// The term filters MachineCategories by prefix in its getter, but setting it raises
        /// PropertyChanged for Machines only.
        /// </summary>
        public string MachinesCategoriesSearchTerm
        {
            get => machinesCategoriesSearchTerm;
            set
            {
                SetProperty(ref machinesCategoriesSearchTerm, value);
                OnPropertyChanged(nameof(Machines));
            }
        }

        /// <summary>
        /// A negative value is stored as 0, for example -1 becomes 0. Machines is re-announced only
        /// when the stored index differs from the last distinct index, so setting the same value
        /// twice raises Machines once.
        /// </summary>
        public int CurrentMachineCategoryIndex
        {
            get => machineCatIndex;
            set
            {
                SetProperty(ref machineCatIndex, value > -1 ? value : 0);
                if (machineCatIndex != lastMachineCatIndex)
                {
                    lastMachineCatIndex = machineCatIndex;
                    OnPropertyChanged(nameof(Machines));
                }
            }
        }

        /// <summary>
        /// The previous index is copied into lastMachineIndex before every assignment, even when
        /// the new value equals the old one.
        /// </summary>
        public int CurrentMachineIndex
        {
            get => currentMachineIndex;
            set
            {
                lastMachineIndex = currentMachineIndex;
                SetProperty(ref currentMachineIndex, value);
            }
        }

        #endregion public properties

        /// <summary>
        /// Fills filteredMachines with the machines in the selected category. The category with Id
        /// -1 is the "All" entry that MachineCategories puts at index 0, and it keeps every
        /// machine. The Machines getter refreshes the `machines` field before the loop reads it by
        /// index.
        /// </summary>
        private void PrepareMachinesCollection()
        {
            // With index -1 the method returns before the Clear, so filteredMachines keeps its
            // previous contents.
            if (machineCatIndex == -1) return;
            if (filteredMachines == null) filteredMachines = new ObservableCollection<Machine>();

            filteredMachines.Clear();
            // The index is resolved against whatever the getter returns. While a search term is
            // set, that is the prefix-filtered list, so the position refers to that list and not
            // to the full one.
            var machCatId = MachineCategories[machineCatIndex].Id;

            for (var i = 0; i < Machines.Count; i++)
            {
                if (machCatId == -1 || Machines[i].CategoryId == machCatId)
                {
                    filteredMachines.Add(machines[i]);
                }
            }

            if (RegistrationRules.Instance.MandatoryMachineHour)
            {
                // Id int.MinValue marks the localized "no machine" choice, which is placed first
                // only when the mandatory machine-hour rule is on.
                Machine noMachine = new Machine { Id = int.MinValue, Name = NoMachineDriven };
                filteredMachines.Insert(0, noMachine);
            }
        }

        public string NoMachineDriven => LocalizationManager.Translate("NoMachineDriven");

        /// <summary>
        /// The list is rebuilt from the cache when it is null or empty or the cache's category sync
        /// stamp has changed, and the "All" entry (Id -1) is re-inserted at index 0 each time. With
        /// a search term set, each read returns a new collection holding the entries whose Name
        /// starts with the term, using the default culture-sensitive, case-sensitive StartsWith.
        /// </summary>
        public ObservableCollection<INamed> MachineCategories
        {
            get
            {
                if (machineCategories == null || machineCategories.Count == 0
                                              || syncTimeMachineCategories != cache.SyncTimeMachineCategories)
                {
                    machineCategories = new ObservableCollection<INamed>(cache.MachineCategories);
                    machineCategories.Insert(0,
                        new MachineCategory { Id = -1, Name = StringService.All });
                    syncTimeMachineCategories = cache.SyncTimeMachineCategories;
                }

                if (string.IsNullOrEmpty(machinesCategoriesSearchTerm))
                {
                    return machineCategories;
                }
                else
                {
                    return new ObservableCollection<INamed>(machineCategories.Where(x => x.Name.StartsWith(machinesCategoriesSearchTerm)));
                }
            }
            private set
            {
                SetProperty(ref machineCategories, value);
            }
        }
        #endregion
        /// <summary>
        /// Uses the same rebuild-on-stale-stamp pattern as MachineCategories, without a leading
        /// placeholder entry.
        /// </summary>
        private ObservableCollection<INamed> SubProjects
        {
            get
            {
                if (subProjects == null || subProjects.Count == 0
                                        || syncTimeSubProjects != cache.SyncTimeSubProject)
                {
                    subProjects = new ObservableCollection<INamed>(cache.SubProjects);
                    syncTimeSubProjects = cache.SyncTimeSubProject;
                }

                return subProjects;
            }
        }

        /// <summary>
        /// Holds only the non-trailer machines. A rebuild nulls `trailers`, so Trailers rebuilds
        /// its list from the same cache snapshot and both lists stay in step under the shared
        /// stamp.
        /// </summary>
        public ObservableCollection<Machine> Machines
        {
            get
            {
                if (machines == null || machines.Count == 0
                                     || syncTimeMachines != cache.SyncTimeMachines)
                {
                    machines = new ObservableCollection<Machine>(cache.Machines.Where(x => !x.IsTrailer));
                    trailers = null;
                    syncTimeMachines = cache.SyncTimeMachines;
                }

                return machines;
            }
            private set => SetProperty(ref machines, value);
        }

        /// <summary>
        /// The list starts with a "None" entry (Id -1, IsTrailer true), so after a rebuild it is
        /// never empty. The Count == 0 check therefore matters only before the first build.
        /// </summary>
        public ObservableCollection<Machine> Trailers
        {
            get
            {
                // Machines and Trailers share syncTimeMachines. Machines is read first, so it
                // refreshes the stamp and drops a stale trailer list, which is rebuilt here.
                _ = Machines;
                if (trailers == null || trailers.Count == 0
                                     || syncTimeMachines != cache.SyncTimeMachines)
                {
                    trailers = new ObservableCollection<Machine>(cache.Machines.Where(x => x.IsTrailer));
                    trailers.Insert(0, new Machine { Id = -1, Name = StringService.None, IsTrailer = true });
                    syncTimeMachines = cache.SyncTimeMachines;
                }

                return trailers;
            }
            private set => SetProperty(ref trailers, value);
        }

        #region Current item (commodity, transport, consumption)

        /// <summary>
        /// The `as` casts return null whenever currentItem is of another goods type, so at most one
        /// of these three properties is non-null.
        /// </summary>
        public GoodsTransportation CurrentTransportation => currentItem as GoodsTransportation;

        public GoodsConsumption CurrentConsumption => currentItem as GoodsConsumption;

        public GoodsProduction CurrentProduction => currentItem as GoodsProduction;

        #endregion

        #region Current commodity

        /// <summary>
        /// The index is always stored. CurrentCommodity changes only when a current item exists and
        /// the index lies within its Commodity list; otherwise, for example at -1 or past the end,
        /// CurrentCommodity keeps its previous value.
        /// </summary>
        public int CurrentCommodityIndex
        {
            get => currentCommodityIndex;
            set
            {
                SetProperty(ref currentCommodityIndex, value);

                if (currentItem != null && currentItem.Commodity != null && currentItem.Commodity.Count > 0
                                        && currentCommodityIndex > -1 && currentCommodityIndex < currentItem.Commodity.Count)
                {
                    CurrentCommodity = currentItem.Commodity[currentCommodityIndex];
                }
            }
        }

        /// <summary>
        /// After storing the value, the setter looks up the commodity's category by Id in
        /// GoodsCategories to set CurrentCommodityCategoryIndex, so the commodity must have a
        /// Category. For a consumption or production item, the backing field is then replaced
        /// directly with the list entry at currentCommodityIndex, without another change
        /// notification, and CurrentGoodsCategory is set from it. Transport items skip that step.
        /// </summary>
        public GoodsItem CurrentCommodity
        {
            get => currentCommodity;
            private set
            {
                SetProperty(ref currentCommodity, value);

                if (currentCommodity is null) return;

                int catId = currentCommodity.Category.Id;

                GoodsCategory cat = GoodsCategories.FirstOrDefault(x => x.Id == catId);

                if (cat != null)
                {
                    CurrentCommodityCategoryIndex = GoodsCategories.IndexOf(cat);
                }

                if(currentItem != null && currentItem.Commodity != null && currentItem.Commodity.Count > 0
                                        && currentCommodityIndex > -1)
                {
                    if(CurrentConsumption != null && CurrentConsumption.Commodity.Count > currentCommodityIndex)
                    {
                        currentCommodity = CurrentConsumption.Commodity[currentCommodityIndex];
                        CurrentGoodsCategory = currentCommodity.Category;
                    }
                    else if(CurrentProduction != null && CurrentProduction.Commodity.Count > currentCommodityIndex)
                    {
                        currentCommodity = CurrentProduction.Commodity[currentCommodityIndex];
                        CurrentGoodsCategory = currentCommodity.Category;
                    }
                }
            }
        }

        /// <summary>
        /// Written only by the CurrentCommodity setter when the category is found in
        /// GoodsCategories; otherwise it keeps its last value.
        /// </summary>
        public int CurrentCommodityCategoryIndex { get; set; }

        /// <summary>
        /// Checks the unsaved commodities of currentItem in list order and stops at the first
        /// invalid one: an Id of 0 or below gives NotAcceptable with the "goods not selected"
        /// message, and an Amount equal to double.MinValue gives NotAcceptable with GoodsError3.
        /// Both messages cite the commodity's LocalIndex. When every entry passes, the goods are
        /// backed up and, if tracking is enabled, compared with `backup` and passed to Track.
        /// currentItem must be non-null.
        /// </summary>
        public BaseResult SaveCommodity()
        {
            BaseResult result = new BaseResult { StatusCode = System.Net.HttpStatusCode.OK };

            // An empty commodity list returns OK at once, so BackupGoods and tracking are skipped.
            if (currentItem.Commodity.Count == 0)
            {
                result.StatusCode = System.Net.HttpStatusCode.OK;
                return result;
            }

            for (int i = 0; i < currentItem.Commodity.Count; i++)
            {
                if (currentItem.Commodity[i].Unsaved)
                {
                    if(currentItem.Commodity[i].Id <= 0)
                    {
                        result.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
                        result.Title = StringService.AlertInformation;
                        result.Error = $"{StringService.GoodsIsNotSelected}: {StringService.Commodity}#{currentItem.Commodity[i].LocalIndex}";
                        return result;
                    }
                    else if (currentItem.Commodity[i].Amount == double.MinValue)
                    {
                        result.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
                        result.Title = StringService.AlertInformation;
                        result.Error = $"{StringService.GoodsError3}: {StringService.Commodity}#{currentItem.Commodity[i].LocalIndex}";
                        return result;
                    }

                    // The flag is cleared inside the loop, so entries before a failing one stay
                    // marked as saved after the method returns an error.
                    currentItem.Commodity[i].Unsaved = false;
                }
            }

            currentItem.BackupGoods();
            
            if (currentItem.IsTracking)
            {
                // isEqual is computed against `backup` before Track is called and is passed by
                // reference, so Track may change it.
                bool isEqual = currentItem.Equals(backup);
                currentItem.Track(ref isEqual);
            }

            return result;
        }
        /// <summary>
        /// Does nothing when no goods item is selected.
        /// </summary>
        public void ResetSignature()
        {
            if (currentItem == null) return;

            currentItem.Signature.Reset();
        }

        #endregion

        #region Transport methods

        /// <summary>
        /// Loads a page of transports. A normal call fetches PageSize items starting at the current
        /// count. With force, it reloads from index 0 with the loaded count rounded up to a whole
        /// number of pages: PageSize 20 with 45 loaded gives amount 45, mod 5, amount 60.
        /// overrideCount then replaces the amount, and addedCount is added afterwards, for example
        /// override 10 plus added 2 gives 12.
        /// </summary>
        public async Task<BaseResult> GetTransportationsAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            TransportationsResult result = new TransportationsResult();

            Loading = true;

            int amount = cache.PageSize;
            int startIndex = transportations.Count;

            if (force)
            {
                startIndex = 0;

                // Even with an empty list, a forced reload requests at least one full page.
                amount = transportations.Count > cache.PageSize ? transportations.Count : cache.PageSize;

                int mod = amount % cache.PageSize;

                if (mod != 0)
                {
                    amount += cache.PageSize - mod;
                }

                TransportationOverwiewBottomReached = false;
            }

            if (overrideCount > 0)
            {
                amount = overrideCount;
            }

            if (addedCount > 0)
            {
                amount += addedCount;
            }

            result = await DataManager.GetTransportationsAsync(startIndex, amount);

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (force)
                {
                    // The list is cleared only after a successful fetch, so a failed forced reload
                    // keeps the old items.
                    transportations.Clear();
                }

                // Sorts by Date descending and then by Id descending. Only the new page is sorted;
                // it is appended after the existing items, not merged with them.
                result.Items.Sort((x, y) =>
                {
                    int diff = y.Date.CompareTo(x.Date);

                    if (diff == 0)
                        diff = y.Id.CompareTo(x.Id);

                    return diff;
                });

                for (int i = 0; i < result.Items.Count; i++)
                {
                    transportations.Add(result.Items[i]);
                }

                // The bottom is reached when the page comes back short of the requested amount,
                // for example 13 items returned for an amount of 20.
                TransportationOverwiewBottomReached = result.Items.Count < amount;
            }
            else
            {
                // For transports, a failed fetch sets the flag to true; only a forced load sets it
                // back to false.
                TransportationOverwiewBottomReached = true;
            }

            OnPropertyChanged(nameof(Transportations));
            Loading = false;

            return result;
        }

        /// <summary>
        /// Passes the DataManager result through unchanged and leaves the view model's lists and
        /// current item untouched.
        /// </summary>
        public async Task<TransportationItemResult> GetTransportationById(int id)
        {
            TransportationItemResult result = new TransportationItemResult();

            Loading = true;

            result = await DataManager.GetGoodsTransportationByIdAsync(id);

            Loading = false;

            return result;
        }

        /// <summary>
        /// An Id of 0 or below returns NotAcceptable without calling the server. After a successful
        /// server delete, the matching item is removed from the local list. If it is not found
        /// there, the result is changed to NotModified with UnexpectedError, even though the server
        /// reported success. A non-OK server result is returned as it came.
        /// </summary>
        public async Task<TransportationsResult> DeleteTransportationByIdAsync(int Id)
        {
            Loading = true;
            TransportationsResult result = new TransportationsResult();

            bool error = false;

            if (Id <= 0)
            {
                result.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = StringService.DoesNotSeemToBeValid;
            }
            else
            {
                result = await DataManager.DeleteTransportationByIdAsync(Id);
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    GoodsTransportation transport = transportations.FirstOrDefault(prod => prod.Id == Id);
                    if (transport != null)
                    {
                        int position = transportations.IndexOf(transport);
                        if (position >= 0 && position < transportations.Count)
                        {
                            transportations.RemoveAt(position);
                            OnPropertyChanged(nameof(Transportations));
                        }
                        else
                        {
                            error = true;
                        }
                    }
                    else
                    {
                        error = true;
                    }

                    if (error)
                    {
                        result.StatusCode = System.Net.HttpStatusCode.NotModified;
                        result.Title = StringService.Error;
                        result.Error = StringService.UnexpectedError;
                    }
                }
            }

            Loading = false;
            return result;
        }

        #endregion

        #region Consumption methods

        /// <summary>
        /// Uses the same paging rules as GetTransportationsAsync (forced reload rounded up to whole
        /// pages, then overrideCount, then addedCount), applied to consumptions.
        /// </summary>
        public async Task<BaseResult> GetConsumptionsAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            ConsumptionsResult result = new ConsumptionsResult();

            Loading = true;

            int amount = cache.PageSize;
            int startIndex = consumptions.Count;

            if (force)
            {
                startIndex = 0;

                amount = consumptions.Count > cache.PageSize ? consumptions.Count : cache.PageSize;

                int mod = amount % cache.PageSize;

                if (mod != 0)
                {
                    amount += cache.PageSize - mod;
                }

                ConsumptionOverwiewBottomReached = false;
            }

            if (overrideCount > 0)
            {
                amount = overrideCount;
            }

            if(addedCount > 0)
            {
                amount += addedCount;
            }

            result = await DataManager.GetConsumptionsAsync(startIndex, amount);

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (force)
                {
                    consumptions.Clear();
                }

                result.Items.Sort((x, y) =>
                {
                    int diff = y.Date.CompareTo(x.Date);

                    if (diff == 0)
                        diff = y.Id.CompareTo(x.Id);

                    return diff;
                });

                for (int i = 0; i < result.Items.Count; i++)
                {
                    consumptions.Add(result.Items[i]);
                }

                // For example, requesting 20 and receiving 20 leaves the flag false, so another
                // page may be requested.
                ConsumptionOverwiewBottomReached = result.Items.Count < amount;
            }
            else
            {
                // Unlike the transport list, a failed consumption fetch sets the flag to false.
                ConsumptionOverwiewBottomReached = false;
            }

            OnPropertyChanged(nameof(Consumptions));

            Loading = false;

            return result;
        }

        /// <summary>
        /// Stores HasBarcode from the server result and then sets the status to OK, whatever status
        /// DataManager returned.
        /// </summary>
        public async Task<BaseResult> GetCompanyHasBarcode()
        {
            HasBarcodeResult result = await DataManager.GetCompanyHasBarcode();
            hasBarcode = result.HasBarcode;
            result.StatusCode = System.Net.HttpStatusCode.OK;
            return result;
        }

        /// <summary>
        /// Unlike the transport and production lookups, this one leaves Loading unchanged.
        /// </summary>
        public async Task<ConsumptionItemResult> GetConsumptionById(int id)
        {
            ConsumptionItemResult result = new ConsumptionItemResult();

            result = await DataManager.GetGoodsConsumptionByIdAsync(id);

            return result;
        }

        /// <summary>
        /// Follows the same validation and local-removal rules as DeleteTransportationByIdAsync,
        /// applied to consumptions.
        /// </summary>
        public async Task<ConsumptionsResult> DeleteConsumptionByIdAsync(int Id)
        {
            Loading = true;
            ConsumptionsResult result = new ConsumptionsResult();

            bool error = false;

            if (Id <= 0)
            {
                result.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = StringService.DoesNotSeemToBeValid;
            }
            else
            {
                result = await DataManager.DeleteConsumptionByIdAsync(Id);
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    GoodsConsumption consumption = consumptions.FirstOrDefault(prod => prod.Id == Id);
                    if (consumption != null)
                    {
                        int position = consumptions.IndexOf(consumption);
                        if (position >= 0 && position < consumptions.Count)
                        {
                            consumptions.RemoveAt(position);
                            OnPropertyChanged(nameof(Consumptions));
                        }
                        else
                        {
                            error = true;
                        }
                    }
                    else
                    {
                        error = true;
                    }

                    if (error)
                    {
                        result.StatusCode = System.Net.HttpStatusCode.NotModified;
                        result.Title = StringService.Error;
                        result.Error = StringService.UnexpectedError;
                    }
                }
            }

            Loading = false;
            return result;
        }

        #endregion

        #region Production methods

        /// <summary>
        /// Uses the same paging rules as the transport and consumption loaders. This method sets
        /// Loading to false at the end but does not set it to true at the start.
        /// </summary>
        public async Task<BaseResult> GetProductionsAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            ProductionsResult result = new ProductionsResult();

            int amount = cache.PageSize;
            int startIndex = productions.Count;

            if (force)
            {
                startIndex = 0;

                amount = productions.Count > cache.PageSize ? productions.Count : cache.PageSize;

                int mod = amount % cache.PageSize;

                if (mod != 0)
                {
                    amount += cache.PageSize - mod;
                }

                ProductionsOverwiewBottomReached = false;
            }

            if (overrideCount > 0)
            {
                amount = overrideCount;
            }

            if(addedCount > 0)
            {
                amount += addedCount;
            }

            result = await DataManager.GetProductionsAsync(startIndex, amount);

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (force)
                {
                    productions.Clear();
                }

                result.Items.Sort((x, y) =>
                {
                    int diff = y.Date.CompareTo(x.Date);

                    if (diff == 0)
                        diff = y.Id.CompareTo(x.Id);

                    return diff;
                });

                for (int i = 0; i < result.Items.Count; i++)
                {
                    productions.Add(result.Items[i]);
                }

                ProductionsOverwiewBottomReached = result.Items.Count < amount;
            }
            else
            {
                // As with consumptions, a failed production fetch sets the flag to false.
                ProductionsOverwiewBottomReached = false;
            }

            OnPropertyChanged(nameof(Productions));

            Loading = false;

            return result;
        }

        /// <summary>
        /// Raises CurrentProduction after the fetch; the fetched production is returned, not
        /// assigned to currentItem.
        /// </summary>
        public async Task<ProductionItemResult> GetProductionById(int id)
        {
            ProductionItemResult result = new ProductionItemResult();
            Loading = true;

            result = await DataManager.GetGoodsProductionByIdAsync(id);

            OnPropertyChanged(nameof(CurrentProduction));

            Loading = false;

            return result;
        }

        /// <summary>
        /// Follows the same validation and local-removal rules as DeleteTransportationByIdAsync,
        /// applied to productions.
        /// </summary>
        public async Task<ProductionsResult> DeleteProductionByIdAsync(int Id)
        {
            Loading = true;
            ProductionsResult result = new ProductionsResult();

            bool error = false;

            if (Id <= 0)
            {
                result.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = StringService.DoesNotSeemToBeValid;
            }
            else
            {
                result = await DataManager.DeleteProductionByIdAsync(Id);
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    GoodsProduction production = productions.FirstOrDefault(prod => prod.Id == Id);
                    if (production != null)
                    {
                        int position = productions.IndexOf(production);
                        if (position >= 0 && position < productions.Count)
                        {
                            productions.RemoveAt(position);
                            OnPropertyChanged(nameof(Productions));
                        }
                        else
                        {
                            error = true;
                        }
                    }
                    else
                    {
                        error = true;
                    }

                    if (error)
                    {
                        result.StatusCode = System.Net.HttpStatusCode.NotModified;
                        result.Title = StringService.Error;
                        result.Error = StringService.UnexpectedError;
                    }
                }
            }

            Loading = false;
            return result;
        }

        #endregion

        /// <summary>
        /// Treats the categories as already loaded when the list holds more than its "All"
        /// placeholder. `i` is 1 when the Id -1 entry is present, so a list holding only the
        /// placeholder still triggers a load. While a search term is set, the check runs against
        /// the filtered list.
        /// </summary>
        public async Task<BaseResult> GetMachineCategoriesAsync(bool force = false)
        {
            MachineCategoriesResult result = new MachineCategoriesResult();
            int i = 0;
            if (MachineCategories.FirstOrDefault(x => x.Id == -1) != null)
            {
                i = 1;
            }
            if (MachineCategories != null && MachineCategories.Count > i && !force)
            {
                result.StatusCode = System.Net.HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await cache.GetMachineCategoriesAsync();

                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Emptying the field makes the getter's Count == 0 branch rebuild from the
                    // refreshed cache on its next read, re-inserting "All". ContextAwareCollection
                    // is announced only after it has been built.
                    machineCategories.Clear();
                    OnPropertyChanged(nameof(MachineCategories));
                    if (contextAwareCollection != null)
                    {
                        OnPropertyChanged(nameof(ContextAwareCollection));
                    }
                }
                Loading = false;
            }

            return result;
        }

        /// <summary>
        /// Counts as loaded when Machines has any entry, unless force is set. The Machines read
        /// rebuilds from the cache first if its stamp is stale.
        /// </summary>
        public async Task<BaseResult> GetMachinesAsync(bool force = false)
        {
            MachinesResult result = new MachinesResult();

            if (Machines != null && Machines.Count > 0 && !force)
            {
                result.StatusCode = System.Net.HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await cache.GetMachinesAsync();

                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Clearing `machines` forces a rebuild on the next read of Machines. Trailers
                    // reads Machines first, which also nulls `trailers`, so both lists come from
                    // the refreshed cache.
                    machines.Clear();
                    OnPropertyChanged(nameof(Machines));
                    OnPropertyChanged(nameof(Trailers));
                    if (contextAwareCollection != null)
                    {
                        OnPropertyChanged(nameof(ContextAwareCollection));
                    }
                }

                Loading = false;
            }

            return result;
        }

        #region Products Methods

        /// <summary>
        /// Skips the fetch when Products already has entries and force is false. Otherwise it
        /// refreshes the goods cache, clears `products` on success and raises Products whether or
        /// not the fetch succeeded.
        /// </summary>
        public async Task<BaseResult> GetProductsAsync(bool force = false)
        {
            Loading = true;
            GoodsResult result = new GoodsResult();

            if (Products != null && Products.Count > 0 && !force)
            {
                result.StatusCode = System.Net.HttpStatusCode.OK;
                Loading = false;
            }
            else
            {
                Loading = true;

                result = await cache.GetGoodsAsync();

                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    products.Clear();
                }

                OnPropertyChanged(nameof(Products));

                Loading = false;
            }

            return result;
        }

        #endregion
    }
}
