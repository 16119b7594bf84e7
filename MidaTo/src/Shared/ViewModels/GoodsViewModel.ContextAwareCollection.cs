/*
 * Drives a single pick list that many goods registration fields share. ContextAwareCollection
 * holds the items for whichever field collectionContext names and filters them by the search term.
 * Assigning ContextAwareSelectedIndex maps the picked row back to its backing list by Id. It then
 * writes the choice onto the current transportation, production or consumption item, or onto the
 * statistics filter. Project and category picks go through SetProject and SetCategory, which clear
 * dependent fields and fill in a value when only one option remains. collectionContext and
 * currentItem must be set before an index is assigned, and after a successful pick the search term
 * and index are reset without notification.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Transportation;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.ViewModels
{
    public partial class GoodsViewModel : PushListenerViewModel
    {
        /// <summary>
        /// The index is a position in the filtered ContextAwareCollection, not in any backing list,
        /// so the setter translates it by Id before applying it. Negative values are ignored.
        /// Without a current item, only the two statistics filter contexts proceed, and they write
        /// to statisticsFilter instead.
        /// </summary>
        public int ContextAwareSelectedIndex
        {
            get => contextAwareSelectedIndex;
            set
            {
                if (value >= 0 && (currentItem != null ||
                    collectionContext == GoodsRegistrationCollectionContext.StatisticsFilterProject ||
                    collectionContext == GoodsRegistrationCollectionContext.StatisticsFilterSubproject))
                {
                    // At most one of these three is set, chosen by currentItem.Mode; the others
                    // stay null, and later cases dereference only the one that matches the mode
                    // they test.
                    GoodsTransportation currentTransportation = null;
                    GoodsProduction currentProduction = null;
                    GoodsConsumption currentConsumption = null;

                    if (currentItem != null)
                    {
                        switch (currentItem.Mode)
                        {
                            case GoodsMode.TransportationMode:
                                currentTransportation = currentItem as GoodsTransportation;
                                break;
                            case GoodsMode.ProductionMode:
                                currentProduction = currentItem as GoodsProduction;
                                break;
                            case GoodsMode.ConsumptionMode:
                                currentConsumption = currentItem as GoodsConsumption;
                                break;
                            // Any other Mode value on the item makes the setter return before the
                            // index is even stored.
                            default:
                                return;
                        }
                    }

                    SetProperty(ref contextAwareSelectedIndex, value);

                    if (value > -1)
                    {
                        // Reading through ContextAwareCollection resolves the index against the
                        // same filtered view the user sees. With search term "ab" showing only
                        // [Abc (Id 7)], index 0 yields Id 7.
                        INamed contextItem = ContextAwareCollection[contextAwareSelectedIndex];

                        // Each case copies its backing list into a new collection, so inserting an
                        // "All" entry below never changes the source list.
                        ObservableCollection<INamed> collection = null;
                        int translatedIndex = -1;
                        switch (collectionContext)
                        {
                            case GoodsRegistrationCollectionContext.Trailer:
                                collection = new ObservableCollection<INamed>(Trailers);
                                break;
                            case GoodsRegistrationCollectionContext.Project:
                            case GoodsRegistrationCollectionContext.StatisticsFilterProject:
                                collection = new ObservableCollection<INamed>(Projects);
                                // The statistics filters get an Id -1 "All" entry at position 0
                                // unless one is already there; the apply step treats Id -1 as
                                // clearing the filter.
                                if (collectionContext == GoodsRegistrationCollectionContext.StatisticsFilterProject &&
                                    collection.FirstOrDefault(x => x.Id == -1) == null)
                                {
                                    collection.Insert(0, new Project { Id = -1, Name = StringService.All });
                                }
                                break;
                            case GoodsRegistrationCollectionContext.Subproject:
                                collection = new ObservableCollection<INamed>(CurrentSubprojects);
                                break;
                            case GoodsRegistrationCollectionContext.StatisticsFilterSubproject:
                                collection = new ObservableCollection<INamed>(CurrentFilterSubprojects);
                                if (collection.FirstOrDefault(x => x.Id == -1) == null)
                                {
                                    collection.Insert(0, new SubProject { Id = -1, Name = ViewModelBase.StringService.All });
                                }
                                break;
                            case GoodsRegistrationCollectionContext.ProductCategory:
                                collection = new ObservableCollection<INamed>(GoodsCategories);
                                break;
                            case GoodsRegistrationCollectionContext.Product:
                                // For consumption, the category whose Id is int.MinValue draws
                                // products from fenvarixVvsProducts. The index translation below
                                // must use the same list as the apply step further down, or the
                                // index would point into the wrong list.
                                if (currentItem.Mode == GoodsMode.ConsumptionMode &&
                                    currentGoodsCategory != null &&
                                    currentGoodsCategory.Id == int.MinValue) // Fenvarix VVS is special
                                {
                                    collection = new ObservableCollection<INamed>(fenvarixVvsProducts);
                                }
                                else if (currentItem.Mode == GoodsMode.ConsumptionMode)
                                {
                                    collection = new ObservableCollection<INamed>(Products);
                                }

                                // Production and transportation use Products whatever the category
                                // is. In other contexts with no matching case, collection stays
                                // null and nothing is applied.
                                if (currentItem.Mode == GoodsMode.ProductionMode ||
                                    currentItem.Mode == GoodsMode.TransportationMode)
                                {
                                    collection = new ObservableCollection<INamed>(Products);
                                }
                                break;
                            case GoodsRegistrationCollectionContext.PickedUp:
                                collection = new ObservableCollection<INamed>(CollectedLocations);
                                break;
                            case GoodsRegistrationCollectionContext.DeliveredTo:
                                collection = new ObservableCollection<INamed>(DeliverLocations);
                                break;
                            case GoodsRegistrationCollectionContext.Vehicle:
                                collection = new ObservableCollection<INamed>(Machines);
                                break;
                            case GoodsRegistrationCollectionContext.ConsumptionType:
                                collection = new ObservableCollection<INamed>(ConsumptionTypes);
                                break;
                            case GoodsRegistrationCollectionContext.Flows:
                                collection = new ObservableCollection<INamed>(GoodsFlows);
                                break;
                            case GoodsRegistrationCollectionContext.StorageLocations:
                                collection = new ObservableCollection<INamed>(GoodsLocations);
                                break;
                            default:
                                break;
                        }

                        // The first element with the same Id gives the translated index. Filtered
                        // index 0 (Id 7) against Trailers [(-1), (3), (7)] gives 2. If no Id
                        // matches, translatedIndex stays -1 and neither the apply step nor the
                        // reset at the end runs.
                        if (collection != null)
                        {
                            INamed match = collection.FirstOrDefault(x => x.Id == contextItem.Id);

                            if (match != null)
                            {
                                translatedIndex = collection.IndexOf(match);
                            }
                        }

                        // Each case must index the same list that produced translatedIndex;
                        // otherwise the position points at a different item.
                        if (translatedIndex > -1)
                        {
                            switch (collectionContext)
                            {
                                case GoodsRegistrationCollectionContext.Trailer:
                                    if (currentItem.Mode == GoodsMode.TransportationMode)
                                    {
                                        // The trailer Id is captured before assignment so that
                                        // SuggestAmountFromTrailer runs only when the trailer
                                        // really changes, not when the same trailer is picked
                                        // again.
                                        int oldTrailerId = currentTransportation.Trailer == null ? -1 : currentTransportation.Trailer.Id;

                                        Machine trailer = Trailers[translatedIndex];

                                        // The Id -1 entry in Trailers stands for no trailer, so
                                        // both the trailer and its amount are cleared.
                                        if (trailer.Id == -1)
                                        {
                                            currentTransportation.Trailer = null;
                                            currentTransportation.AmountTrailer = null;
                                        }
                                        else
                                        {
                                            currentTransportation.Trailer = trailer;

                                            if ((currentTransportation.Trailer == null ? -1 : currentTransportation.Trailer.Id) != oldTrailerId)
                                            {
                                                currentTransportation.SuggestAmountFromTrailer();
                                            }
                                        }
                                    }
                                    break;
                                case GoodsRegistrationCollectionContext.ProductCategory:
                                    SetCategory(ref currentTransportation, ref currentProduction,
                                        ref currentConsumption, ref translatedIndex);
                                    break;
                                case GoodsRegistrationCollectionContext.Product:
                                    if (currentItem.Mode == GoodsMode.TransportationMode)
                                    {
                                        // Picking a product re-runs both amount suggestions. It
                                        // also sets currentGoodsCategory to the product's
                                        // category, so a later category comparison in SetCategory
                                        // starts from this product.
                                        currentTransportation.Product = Products[translatedIndex];
                                        currentTransportation.SuggestAmountFromMachine();
                                        currentTransportation.SuggestAmountFromTrailer();

                                        if (currentTransportation.Product != null)
                                        {
                                            currentGoodsCategory = currentTransportation.Product.Category;
                                        }
                                    }

                                    if (currentItem.Mode == GoodsMode.ConsumptionMode ||
                                       currentItem.Mode == GoodsMode.ProductionMode)
                                    {
                                        // When currentItem.Id is 0, the choice goes into
                                        // currentCommodity, the row SetCategory took from
                                        // Commodity[CurrentCommodityIndex]. Otherwise the item's
                                        // commodity list is replaced.
                                        if (currentItem.Id == 0)
                                        {
                                            // This repeats the list choice made above, but keyed
                                            // on the commodity's category and on the FenvarixVvs
                                            // rule. The two choices must agree for translatedIndex
                                            // to be valid.
                                            GoodsItem selected = currentItem.Mode == GoodsMode.ConsumptionMode &&
                                                RegistrationRules.Instance.FenvarixVvs &&
                                                currentCommodity.Category.Id == int.MinValue ?
                                                fenvarixVvsProducts[translatedIndex] : Products[translatedIndex];

                                            // The fields are copied only when the Id differs, so
                                            // picking the same product again leaves the commodity
                                            // row untouched; a changed row gets Source 600.
                                            if (currentCommodity.Id != selected.Id)
                                            {
                                                currentCommodity.Id = selected.Id;
                                                currentCommodity.Name = selected.Name;
                                                currentCommodity.Category = selected.Category;
                                                currentCommodity.Unit = selected.Unit;
                                                currentCommodity.Source = 600;
                                            }
                                        }
                                        else if (currentGoodsCategory == null ||
                                            currentGoodsCategory.Id != int.MinValue) // Fenvarix VVS is special
                                        {
                                            // The item ends up with exactly one commodity. It is a
                                            // new GoodsItem holding copies of the product's Id,
                                            // Name, Unit and Category rather than the product
                                            // object, while Product itself is set to the list
                                            // entry.
                                            currentItem.Commodity.Clear();

                                            GoodsItem newGI = new GoodsItem
                                            {
                                                Id = Products[translatedIndex].Id,
                                                Name = Products[translatedIndex].Name,
                                                Unit = Products[translatedIndex].Unit,
                                                Category = Products[translatedIndex].Category
                                            };

                                            currentItem.Commodity.Add(newGI);

                                            currentItem.Product = Products[translatedIndex];

                                            currentGoodsCategory = Products[translatedIndex].Category;
                                        }
                                    }
                                    break;
                                case GoodsRegistrationCollectionContext.Project:
                                    // The current project Id is captured before SetProject runs,
                                    // so SetProject can compare it with the project Id read after
                                    // CurrentProjectIndex is assigned; newId comes back through
                                    // the ref.
                                    int id = -1;
                                    int newId = -1;

                                    if (currentItem != null && currentItem.Project != null)
                                    {
                                        id = currentItem.Project.Id;
                                    }

                                    SetProject(ref translatedIndex, ref id, ref newId);
                                    break;
                                case GoodsRegistrationCollectionContext.StatisticsFilterProject:
                                    // The project is read from collection, not Projects, because
                                    // the index counts the inserted "All" entry. With Projects
                                    // [P5, P9], collection is [All, P5, P9], and picking P9 gives
                                    // 2, which would be out of range in Projects.
                                    ProjectBase projectBase = collection[translatedIndex] as ProjectBase;

                                    // Id -1 is the "All" entry, so the project filter is removed.
                                    if (projectBase.Id == -1)
                                    {
                                        statisticsFilter.Project = null;
                                    }
                                    else
                                    {
                                        if (projectBase.ProjectType == ProjectBaseType.Order)
                                        {
                                            statisticsFilter.SubProjectVisible = false;
                                        }

                                        // The subproject filter is reset only when switching from
                                        // one project to a different one. Its picker is then shown
                                        // only if the new project has subprojects. If no project
                                        // was set before, visibility is left as it was.
                                        if (projectBase.ProjectType == ProjectBaseType.Project &&
                                            statisticsFilter.Project != null &&
                                            statisticsFilter.Project.Id != projectBase.Id)
                                        {
                                            statisticsFilter.SubProject = null;

                                            if (projectBase.HasSubProjects)
                                            {
                                                statisticsFilter.SubProjectVisible = true;
                                            }
                                            else
                                            {
                                                statisticsFilter.SubProjectVisible = false;
                                            }
                                        }

                                        // The filter gets a new Order or Project holding only
                                        // Name, Id and IsOrder, not the list item itself.
                                        if (projectBase.IsOrder)
                                        {
                                            statisticsFilter.Project = new Order();
                                        }
                                        else
                                        {
                                            statisticsFilter.Project = new Project();
                                        }
                                        statisticsFilter.Project.Name = projectBase.Name;
                                        statisticsFilter.Project.Id = projectBase.Id;
                                        statisticsFilter.Project.IsOrder = projectBase.IsOrder;
                                    }

                                    // The filter subproject list is emptied and rebuilt after
                                    // every project pick, including "All", so the subproject
                                    // picker matches the new project filter.
                                    currentFilterSubprojects.Clear();
                                    SetCurrentFilterSubProjects(true);
                                    break;
                                case GoodsRegistrationCollectionContext.Subproject:
                                    SubProject subproject = null;

                                    // CurrentSubprojects has no inserted entry, so the index taken
                                    // from the collection copy lines up with it directly; an Id -1
                                    // entry there means no subproject.
                                    subproject = CurrentSubprojects[translatedIndex] as SubProject;

                                    if (subproject.Id == -1)
                                    {
                                        subproject = null;
                                    }

                                    currentItem.SubProject = subproject;
                                    break;
                                case GoodsRegistrationCollectionContext.StatisticsFilterSubproject:
                                    SubProject filterSubproject = null;

                                    // This reads from collection, which carries the "All" entry at
                                    // position 0, for the same reason as the statistics project
                                    // case.
                                    filterSubproject = collection[translatedIndex] as SubProject;

                                    if (filterSubproject.Id == -1)
                                    {
                                        filterSubproject = null;
                                    }

                                    statisticsFilter.SubProject = filterSubproject;
                                    break;
                                case GoodsRegistrationCollectionContext.PickedUp:
                                    // Picked-up and delivered locations are written to the typed
                                    // transportation view of the item.
                                    currentTransportation.PickedUpLocation = CollectedLocations[translatedIndex];
                                    break;
                                case GoodsRegistrationCollectionContext.DeliveredTo:
                                    currentTransportation.DeliveredLocation = DeliverLocations[translatedIndex];
                                    break;
                                case GoodsRegistrationCollectionContext.Vehicle:
                                    if (currentItem.Mode == GoodsMode.TransportationMode)
                                    {
                                        // As with trailers, SuggestAmountFromMachine runs only
                                        // when the vehicle Id actually changes.
                                        int oldVehicleId = currentTransportation.Vehicle == null ? -1 : currentTransportation.Vehicle.Id;

                                        currentTransportation.Vehicle = Machines[translatedIndex];

                                        if ((currentTransportation.Vehicle == null ? -1 : currentTransportation.Vehicle.Id) != oldVehicleId)
                                        {
                                            currentTransportation.SuggestAmountFromMachine();
                                        }
                                    }

                                    if (currentItem.Mode == GoodsMode.ProductionMode)
                                    {
                                        Machine machine = Machines[translatedIndex];

                                        // For production, a machine with Id 0 or below is stored
                                        // as null, so such entries clear the machine.
                                        currentProduction.Machine = machine.Id > 0 ? machine : null;
                                    }
                                    break;
                                case GoodsRegistrationCollectionContext.ConsumptionType:
                                    WorkHourType workHourType = ConsumptionTypes[translatedIndex] as WorkHourType;

                                    // The type is applied only when the item is a
                                    // GoodItemWithWorkHourType; other items ignore the pick.
                                    if (currentItem is GoodItemWithWorkHourType itemWithWorkHourType)
                                    {
                                        itemWithWorkHourType.SetType(ConsumptionTypes[translatedIndex] as WorkHourType);
                                    }
                                    break;
                                case GoodsRegistrationCollectionContext.Flows:
                                    // Flows and storage locations apply only to consumption items;
                                    // for other modes currentConsumption is null and the pick is
                                    // dropped.
                                    if (currentConsumption != null)
                                    {
                                        currentConsumption.Flow = GoodsFlows[translatedIndex];
                                    }
                                    break;
                                case GoodsRegistrationCollectionContext.StorageLocations:
                                    if (currentConsumption != null)
                                    {
                                        currentConsumption.Location = GoodsLocations[translatedIndex];
                                    }
                                    break;
                                default:
                                    break;
                            }

                            // Both are written to the backing fields, so no change notification is
                            // raised. lastContextAwareSearchTerm keeps its old value.
                            contextAwareSearchTerm = string.Empty;
                            contextAwareSelectedIndex = -1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The new term is compared case-insensitively with the last term applied. After "ab",
        /// setting "Ab" does nothing, while "abc" stores the term and raises a change for
        /// ContextAwareCollection so the view re-filters.
        /// </summary>
        public string ContextAwareSearchTerm
        {
            get => contextAwareSearchTerm;

            set
            {
                if (String.Compare(lastContextAwareSearchTerm, value, true) != 0)
                {
                    SetProperty(ref contextAwareSearchTerm, value);
                    OnPropertyChanged(nameof(ContextAwareCollection));
                    lastContextAwareSearchTerm = contextAwareSearchTerm;
                }
            }
        }

        /// <summary>
        /// Assigns CurrentProjectIndex, then reads the item's project Id into newId and compares it
        /// with the caller's id. Only when they differ does it rebuild the location lists, prune
        /// stale locations, and preselect single subprojects or locations.
        /// </summary>
        private void SetProject(ref int translatedIndex, ref int id, ref int newId)
        {
            CurrentProjectIndex = translatedIndex;

            if (currentItem != null && currentItem.Project != null)
            {
                newId = currentItem.Project.Id;
            }

            if (newId != id)
            {
                // The backing location lists are emptied before CollectedLocations and
                // DeliverLocations are read below.
                collectedLocations.Clear();
                deliverLocations.Clear();

                if (mode == GoodsMode.EditTransportationMode || mode == GoodsMode.TransportationMode)
                {
                    if (currentItem != null)
                    {
                        GoodsTransportation currentTransportation = currentItem as GoodsTransportation;

                        if (currentTransportation != null)
                        {
                            Location pickedUpLocation = currentTransportation.PickedUpLocation;
                            Location deliveredLocation = currentTransportation.DeliveredLocation;

                            // A picked-up location is kept only if its Id still appears in the
                            // location list for the new project; otherwise it is set to null.
                            if (pickedUpLocation != null)
                            {
                                bool matchFound = false;

                                for (int i = 0; i < CollectedLocations.Count; i++)
                                {
                                    if (collectedLocations[i].Id == pickedUpLocation.Id)
                                    {
                                        matchFound = true;
                                        break;
                                    }
                                }

                                if (!matchFound)
                                {
                                    currentTransportation.PickedUpLocation = null;
                                }
                            }

                            // The same Id check keeps or clears the delivered location.
                            if (deliveredLocation != null)
                            {
                                bool matchFound = false;

                                for (int i = 0; i < DeliverLocations.Count; i++)
                                {
                                    if (deliverLocations[i].Id == deliveredLocation.Id)
                                    {
                                        matchFound = true;
                                        break;
                                    }
                                }

                                if (!matchFound)
                                {
                                    currentTransportation.DeliveredLocation = null;
                                }
                            }
                        }
                    }
                }

                // When a subproject is mandatory, collectionContext is switched to Subproject
                // while CurrentSubprojects is read, then restored, so the caller's context holds
                // for the rest of the setter. A single subproject is selected automatically.
                if (RegistrationRules.Instance.MandatorySubProjectSelection)
                {
                    currentSubprojects.Clear();
                    var prevContext = collectionContext;
                    collectionContext = GoodsRegistrationCollectionContext.Subproject;
                    if (CurrentSubprojects.Count == 1)
                    {
                        currentItem.SubProject = CurrentSubprojects[0] as SubProject;
                    }
                    collectionContext = prevContext;
                }

                // When a location list is shown and holds exactly one entry, that entry is filled
                // in for transportation items.
                if (mode == GoodsMode.EditTransportationMode || mode == GoodsMode.TransportationMode)
                {
                    if (RegistrationRules.Instance.ShowDeliveredList && DeliverLocations.Count == 1)
                    {
                        (currentItem as GoodsTransportation).DeliveredLocation = DeliverLocations[0];
                    }

                    if (RegistrationRules.Instance.ShowPickedUpList && CollectedLocations.Count == 1)
                    {
                        (currentItem as GoodsTransportation).PickedUpLocation = CollectedLocations[0];
                    }
                }
            }
        }

        /// <summary>
        /// Clears product or commodity data that no longer fits the chosen category. It then stores
        /// the category and fills in the product when Products holds exactly one entry. The refs
        /// let it work on the caller's typed views of currentItem.
        /// </summary>
        private void SetCategory(ref GoodsTransportation currentTransportation,
            ref GoodsProduction currentProduction, ref GoodsConsumption currentConsumption, ref int translatedIndex)
        {
            if (currentItem.Mode == GoodsMode.TransportationMode)
            {
                // A transportation product is cleared when there was no category or the category
                // changes; picking the same category keeps it.
                if (currentGoodsCategory == null || currentGoodsCategory.Id != GoodsCategories[translatedIndex].Id)
                {
                    currentTransportation.Product = null;
                }
            }

            if (currentItem.Mode == GoodsMode.ConsumptionMode ||
                currentItem.Mode == GoodsMode.ProductionMode)
            {
                // An item with Id 0 works on the commodity row at CurrentCommodityIndex. That row
                // is kept in currentCommodity for the Product case of the setter, and a new
                // category blanks its Name and Id but keeps the row.
                if (currentItem.Id == 0)
                {
                    currentCommodity = CurrentItem.Commodity[CurrentCommodityIndex];

                    if (currentGoodsCategory == null ||
                        currentGoodsCategory.Id != GoodsCategories[translatedIndex].Id)
                    {
                        currentCommodity.Name = null;
                        currentCommodity.Id = 0;
                    }

                    currentCommodity.Category = GoodsCategories[translatedIndex];
                }
                else
                {
                    // Because && binds tighter than ||, the list is cleared when there is no
                    // current category, or when the category differs and the list is not empty.
                    if (currentGoodsCategory == null ||
                        currentGoodsCategory.Id != GoodsCategories[translatedIndex].Id &&
                        currentItem.Commodity.Count > 0)
                    {
                        currentItem.Commodity.Clear();
                    }

                    // Product is cleared when there is no current category, when the category
                    // differs, or when the first commodity belongs to a different category than
                    // the one picked.
                    if (currentGoodsCategory == null || currentGoodsCategory.Id !=
                        GoodsCategories[translatedIndex].Id || currentItem.Commodity.Count > 0 &&
                        currentItem.Commodity[0].Category.Id != GoodsCategories[translatedIndex].Id)
                    {
                        currentItem.Product = null;
                    }
                }
            }

            // currentGoodsCategory is updated only after the comparisons above, which need the
            // previous value.
            currentGoodsCategory = GoodsCategories[translatedIndex];

            // Products is read after the category is stored. When it holds one entry, production
            // and consumption modes copy only its Id, Name and Category into currentCommodity,
            // creating the row if needed; transportation modes set it as the product.
            switch (currentItem.Mode)
            {
                case GoodsMode.Edit:
                case GoodsMode.EditProductionMode:
                case GoodsMode.ConsumptionMode:
                case GoodsMode.ProductionMode:
                    if (Products.Count == 1)
                    {
                        GoodsItem product = Products[0];

                        if (currentCommodity == null)
                        {
                            currentCommodity = new GoodsItem();
                        }

                        currentCommodity.Id = product.Id;
                        currentCommodity.Name = product.Name;
                        currentCommodity.Category = product.Category;
                    }

                    break;
                case GoodsMode.TransportationMode:
                case GoodsMode.EditTransportationMode:
                    if (Products.Count == 1)
                    {
                        currentTransportation.Product = Products[0];
                    }

                    break;
            }
        }

        /// <summary>
        /// With no search term the stored collection instance is returned as is, unless a machine
        /// category (machineCatIndex above 0) filters vehicles. A search returns a new filtered
        /// collection: vehicles match Name or InternalNumber, projects match Name or Number, and
        /// other contexts match Name only.
        /// </summary>
        public partial ObservableCollection<INamed> ContextAwareCollection
        {
            get
            {
                if (string.IsNullOrEmpty(contextAwareSearchTerm))
                {
                    if (CollectionContext == GoodsRegistrationCollectionContext.Vehicle && machineCatIndex > 0)
                    {
                        // Every item is cast to Machine here, so the Vehicle context must hold
                        // only machines.
                        return new ObservableCollection<INamed>(contextAwareCollection.Where(x => ((Machine)x).CategoryId == MachineCategories[machineCatIndex].Id));
                    }

                    return contextAwareCollection;
                }
                else if (CollectionContext == GoodsRegistrationCollectionContext.Vehicle && machineCatIndex > 0)
                {
                    // When both a category and a search term are given, only the machine Name is
                    // searched, not InternalNumber.
                    return new ObservableCollection<INamed>(contextAwareCollection
                        .Where(x => Culture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0
                        && ((Machine)x).CategoryId == MachineCategories[machineCatIndex].Id));
                }
                else if (CollectionContext == GoodsRegistrationCollectionContext.Vehicle)
                {
                    return new ObservableCollection<INamed>(contextAwareCollection
                        .Where(x =>
                        {
                            if (x is Machine machine)
                            {
                                if (Culture.CompareInfo.IndexOf(machine.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }

                                if (!string.IsNullOrEmpty(machine.InternalNumber) &&
                                    Culture.CompareInfo.IndexOf(((Machine)x).InternalNumber, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }
                            }

                            return false;
                        }));
                }
                else if (collectionContext == GoodsRegistrationCollectionContext.Project)
                {
                    return new ObservableCollection<INamed>(
                        contextAwareCollection.Where(x => Culture.CompareInfo.IndexOf(x.Name,
                                contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0 ||
                        ((x as ProjectBase)?.Number != null &&
                        Culture.CompareInfo.IndexOf((x as ProjectBase).Number,
                                contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)));
                }
                else
                {
                    // This branch lower-cases with the current culture and uses an ordinal
                    // Contains, unlike the Culture.CompareInfo matching used for vehicles and
                    // projects.
                    return new ObservableCollection<INamed>(contextAwareCollection
                        .Where(x => x.Name.ToLower().Contains(contextAwareSearchTerm.ToLower())));
                }
            }

            // The index is reset on the field directly when a new list is set, so an old position
            // is never resolved against the new items.
            set
            {
                SetProperty(ref contextAwareCollection, value);
                contextAwareSelectedIndex = -1;
            }
        }
    }
}
