/*
 * Rebuilds the pick list that the goods screen shows whenever CollectionContext is set, and
 * chooses which entry starts out selected. The setter clears the selected index and the search
 * term. It then casts currentItem to its transportation or consumption form by mode and fills
 * ContextAwareCollection from the source list that matches the context. Next it looks up the entry
 * whose Id matches the current item or the statistics filter. The statistics filter contexts can
 * get an "All" entry with Id -1 at the front, and the selected index is worked out last, from the
 * finished list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Transportation;
using Newtonsoft.Json;

namespace MidaTo.Shared.ViewModels
{
    public partial class GoodsViewModel : PushListenerViewModel
    {
        public GoodsRegistrationCollectionContext CollectionContext
        {
            get { return collectionContext; }
            // The setter does not compare the new value with the old one, so assigning the same
            // context again still rebuilds the list and resets the selection.
            set
            {
                // The index is cleared and announced before the list is replaced, so a position
                // that was valid in the previous list is not carried over to the new one.
                contextAwareSelectedIndex = -1;
                OnPropertyChanged(nameof(ContextAwareSelectedIndex));

                collectionContext = value;
                ContextAwareSearchTerm = string.Empty;

                // current stays null in any branch that finds no match or skips the lookup, and a
                // null current ends as selected index -1.
                INamed current = null;
                GoodsTransportation currentTransportation = null;
                GoodsConsumption currentConsumption = null;
                if(currentItem != null)
				{
                    // Only the modes listed here set a typed view. In ProductionMode and
                    // EditTransportationMode both typed views stay null.
                    switch (currentItem.Mode)
                    {
                        case GoodsMode.ProductionMode:
                            break;
                        case GoodsMode.TransportationMode:
                            currentTransportation = currentItem as GoodsTransportation;
                            break;
                        case GoodsMode.ConsumptionMode:
                            currentConsumption = currentItem as GoodsConsumption;
                            break;
                    }
                }

                switch (collectionContext)
                {
                    case GoodsRegistrationCollectionContext.Project:
                    case GoodsRegistrationCollectionContext.StatisticsFilterProject:
                        ContextAwareCollection = new ObservableCollection<INamed>(Projects);
                        if (collectionContext == GoodsRegistrationCollectionContext.StatisticsFilterProject)
						{
                            // The collection is a fresh copy of Projects, so an Id -1 entry is
                            // found here only when Projects itself holds one.
                            var first = contextAwareCollection.FirstOrDefault(x => x.Id == -1);
                            if(first == null)
							{
                                // When the "All" entry is inserted, the filter's saved project is
                                // looked up as well.
                                contextAwareCollection.Insert(0, new Project { Id = -1, Name = StringService.All });
                                // When the filter has no project, the comparison is against null
                                // and matches nothing, so the index ends at -1 rather than on the
                                // "All" entry. A filter project at Projects[2] ends at index 3
                                // because of the inserted entry.
                                current = Projects.FirstOrDefault(x => x.Id == statisticsFilter?.Project?.Id);
                            }
                            else
							{
                                // A saved project is also looked up when an Id -1 entry is already
                                // in the collection. That lookup reads currentItem.ProjectId
                                // without a null check.
                                current = Projects.FirstOrDefault(x => x.Id == currentItem.ProjectId);
                            }
                        }
                        break;
                    case GoodsRegistrationCollectionContext.Subproject:
                        // For the plain Subproject context no lookup runs, so current stays null
                        // and the selected index ends at -1.
                        ContextAwareCollection = new ObservableCollection<INamed>(CurrentSubprojects);
                        if (collectionContext == GoodsRegistrationCollectionContext.StatisticsFilterSubproject)
                        {
                            var first = contextAwareCollection.FirstOrDefault(x => x.Id == -1);
                            if (first == null)
                            {
                                contextAwareCollection.Insert(0, new SubProject { Id = -1, Name = StringService.All });
                            }
                            else
                            {
                                current = CurrentSubprojects.FirstOrDefault(x => x.Id == currentItem.SubprojectId);
                            }
                        }
                        break;
                    case GoodsRegistrationCollectionContext.StatisticsFilterSubproject:
                        // The filter list comes from CurrentFilterSubprojects, and the filter's
                        // saved subproject is looked up there once the "All" entry is inserted.
                        ContextAwareCollection = new ObservableCollection<INamed>(CurrentFilterSubprojects);
                        var firstSub = contextAwareCollection.FirstOrDefault(x => x.Id == -1);
                        if (firstSub == null)
                        {
                            contextAwareCollection.Insert(0, new SubProject { Id = -1, Name = StringService.All });
                            current = CurrentFilterSubprojects.FirstOrDefault(x => x.Id == statisticsFilter?.SubProject?.Id);
                        }
                        else
                        {
                            current = CurrentSubprojects.FirstOrDefault(x => x.Id == currentItem.SubprojectId);
                        }
                        break;
                    // Outside the two transportation modes ContextAwareCollection is not
                    // reassigned and keeps its previous list.
                    case GoodsRegistrationCollectionContext.Trailer:

                        if (currentItem?.Mode == GoodsMode.TransportationMode || currentItem?.Mode == GoodsMode.EditTransportationMode)
                        {
                            var filteredTrailers = Trailers.Where(x => !x.HideInTransportation);
                            ContextAwareCollection = new ObservableCollection<INamed>(filteredTrailers);
                            // The lookup searches all Trailers, not the filtered list. A trailer
                            // hidden in transportation is therefore absent from the list, and
                            // IndexOf gives -1.
                            current = Trailers.FirstOrDefault(x => x.Id == currentItem.TrailerId);
                        }
                        break;
                    case GoodsRegistrationCollectionContext.ProductCategory:
                        // Both branches show GoodsCategories. They differ only in where the
                        // category Id comes from: the transportation record in TransportationMode,
                        // currentItem otherwise.
                        if (currentItem?.Mode == GoodsMode.TransportationMode)
                        {
                            ContextAwareCollection = new ObservableCollection<INamed>(GoodsCategories);
                            current = GoodsCategories.FirstOrDefault(x => x.Id == currentTransportation.GoodsCategoryId);
                        }
                        else
                        {
                            // Outside TransportationMode, a null currentItem leaves current null.
                            ContextAwareCollection = new ObservableCollection<INamed>(GoodsCategories);

                            current = GoodsCategories.FirstOrDefault(x => x.Id == currentItem?.GoodsCategoryId);
                        }
                        break;
                    case GoodsRegistrationCollectionContext.Product:
                        // As with categories, the list is the same in both branches and only the
                        // source of the goods Id differs.
                        if (currentItem?.Mode == GoodsMode.TransportationMode)
                        {
                            ContextAwareCollection = new ObservableCollection<INamed>(Products);
                            current = Products.FirstOrDefault(x => x.Id == currentTransportation.GoodsId);
                        }
                        else
                        {
                            ContextAwareCollection = new ObservableCollection<INamed>(Products);
                            
                            current = Products.FirstOrDefault(x => x.Id == currentItem?.GoodsId);
                        }
                        break;
                    case GoodsRegistrationCollectionContext.PickedUp:
                        // Picked-up locations are loaded only in TransportationMode, not in
                        // EditTransportationMode, and the list is left unchanged otherwise.
                        if (currentItem?.Mode == GoodsMode.TransportationMode)
                        {
                            ContextAwareCollection = new ObservableCollection<INamed>(CollectedLocations);
                            current = CollectedLocations.FirstOrDefault(x => x.Id == currentTransportation.PickedUpLocationId);
                        }
                        break;
                    case GoodsRegistrationCollectionContext.DeliveredTo:
                        if (currentItem?.Mode == GoodsMode.TransportationMode)
                        {
                            ContextAwareCollection = new ObservableCollection<INamed>(DeliverLocations);
                            current = DeliverLocations.FirstOrDefault(x => x.Id == currentTransportation.DeliveredToLocationId);
                        }
                        break;
                    case GoodsRegistrationCollectionContext.Vehicle:
                        // Vehicles hidden in transportation are left out in both transportation
                        // modes. No entry is preselected for vehicles, so the index ends at -1.
                        ObservableCollection<INamed> machines = null;
                        if (currentItem?.Mode == GoodsMode.TransportationMode || currentItem?.Mode == GoodsMode.EditTransportationMode)
                        {
                           machines = new ObservableCollection<INamed>(Machines.Where(x => !x.HideInTransportation));
                        }
                        else
						{
                            machines = new ObservableCollection<INamed>(Machines);
                        }
                        ContextAwareCollection = new ObservableCollection<INamed>(machines);
                        // The backing field is cleared directly, so this setter raises no change
                        // notification for the machine category search term.
                        machinesCategoriesSearchTerm = string.Empty;
                        break;
                    case GoodsRegistrationCollectionContext.ConsumptionType:
                        ContextAwareCollection = new ObservableCollection<INamed>(ConsumptionTypes);
                        // Any current item of this type that has a Type gets a preselection,
                        // whatever its mode. The lookup runs on the new list itself.
                        var consumption = currentItem as GoodItemWithWorkHourType;
                        if (consumption?.Type != null)
                        {
                            current = ContextAwareCollection.FirstOrDefault(x => x.Id == consumption.Type.Id);
                        }
                        break;
                    case GoodsRegistrationCollectionContext.Flows:
                        // Flows and storage locations are loaded only in ConsumptionMode, where
                        // currentConsumption was set by the cast above.
                        if(currentItem?.Mode == GoodsMode.ConsumptionMode)
						{
                            ContextAwareCollection = new ObservableCollection<INamed>(GoodsFlows);
                            current = GoodsFlows.FirstOrDefault(x => x.Id == currentConsumption.FlowId);
                        }
                        break;
                    case GoodsRegistrationCollectionContext.StorageLocations:
                        if(currentItem?.Mode == GoodsMode.ConsumptionMode)
						{
                            ContextAwareCollection = new ObservableCollection<INamed>(GoodsLocations);
                            current = GoodsLocations.FirstOrDefault(x => x.Id == currentConsumption.LocationId);
                        }
                        break;
                    default:
                        // Contexts not handled above get an empty list and no selection.
                        ContextAwareCollection = new ObservableCollection<INamed>();
                        break;
                }
               
                // Asks the runtime for a generation 1 collection in optimized mode, which leaves
                // it to the runtime whether to collect now.
                GC.Collect(1, GCCollectionMode.Optimized);

                if (contextAwareCollection != null && current != null)
                {
                    // The index is taken after any "All" entry has been inserted, so it already
                    // counts that entry. IndexOf returns -1 when current is not in the list.
                    contextAwareSelectedIndex = contextAwareCollection.IndexOf(current);
                }
                else
                    contextAwareSelectedIndex = -1;
                 // This second notification carries the final index, after the list and search
                 // term have been set.
                 OnPropertyChanged(nameof(ContextAwareSelectedIndex));
            }
        }
    }
}
