/*
 * Loads and exposes the lookup lists the goods registration screens pick from: projects merged
 * with orders, subprojects for the current item and for the statistics filter, and consumption
 * types. It also provides a start-up load that fetches whichever lists are empty in the cache and
 * then the first page of registrations for the current mode. Most Get…Async methods return at once
 * when a local list already has entries and force is not set. Otherwise they ask the shared cache
 * for fresh data and, for projects and consumption types, empty the local copy so that it is
 * refilled from the cache. The subproject getters rebuild whenever their backing collection is
 * empty or the cache's sync time has moved, so clearing a collection and then reading the property
 * is how the setters force a refresh. RefreshContextAwareCollectionAsync chooses which loader to
 * force from the current collection context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.Transportation;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Services;
using Orders = MidaTo.Shared.Models.Orders;

namespace MidaTo.Shared.ViewModels
{
    public partial class GoodsViewModel : PushListenerViewModel
    {
        #region Public methods
        /// <summary>
        /// Reloads, with force set, the list behind the current collection context and returns that
        /// loader's result. A context of None yields NotAcceptable without loading anything, and a
        /// context no case handles yields NotModified.
        /// </summary>
        public async Task<BaseResult> RefreshContextAwareCollectionAsync()
        {
            BaseResult result = new BaseResult();
            if (collectionContext == GoodsRegistrationCollectionContext.None)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = ViewModelBase.StringService.Error;
                result.Error = "CollectionContext has not been set on ViewModel";
                return result;
            }

            switch (collectionContext)
            {
                case GoodsRegistrationCollectionContext.Trailer:
                    result = await GetMachinesAsync(true);
                    break;
                case GoodsRegistrationCollectionContext.Project:
                case GoodsRegistrationCollectionContext.StatisticsFilterProject:
                    result = await GetProjectsAsync(true);
                    // Orders are fetched only after projects came back OK, so a failed project
                    // load is returned as it is. When the orders step runs, its result replaces
                    // the project result.
                    if (RegistrationRules.Instance.UseOrdersModule && result.StatusCode == HttpStatusCode.OK)
                    {
                        result = await GetOrdersAsync(true);
                    }
                    break;
                case GoodsRegistrationCollectionContext.Subproject:
                case GoodsRegistrationCollectionContext.StatisticsFilterSubproject:
                    // -1 means no project. It stays -1 when the item or filter has no project, and
                    // GetSubprojectsAsync then empties the subproject list instead of rebuilding
                    // the current one.
                    int projectId = -1;
                    if (collectionContext == GoodsRegistrationCollectionContext.Subproject)
                    {
                        if (currentItem != null && currentItem.Project != null)
                            projectId = currentItem.Project.Id;
                    }
                    else
                    {
                        if(statisticsFilter != null && statisticsFilter.Project != null)
                            projectId = statisticsFilter.Project.Id;
                    }
                    result = await GetSubprojectsAsync(projectId, true);
                    break;
                case GoodsRegistrationCollectionContext.Flows:
                    result = await GetFlowsAsync(true);
                    break;
                case GoodsRegistrationCollectionContext.StorageLocations:
                    result = await GetStorageLocationsAsync(true);
                    break;
                case GoodsRegistrationCollectionContext.ProductCategory:
                    result = await GetGoodsCategoriesAsync(true);
                    break;
                case GoodsRegistrationCollectionContext.Product:
                    result = await GetProductsAsync(true);
                    break;
                case GoodsRegistrationCollectionContext.PickedUp:
                    result = await GetLocations(true);
                    break;
                // The picked-up and delivered-to contexts share one location list, so both reload
                // it the same way.
                case GoodsRegistrationCollectionContext.DeliveredTo:
                    result = await GetLocations(true);
                    break;
                case GoodsRegistrationCollectionContext.Vehicle:
                    result = await GetMachinesAsync(true);
                    // After the machines reload, the list is shaped for the current goods mode,
                    // which the trailer case above does not do.
                    PrepareMachinesCollectionForMode();
                    break;
                case GoodsRegistrationCollectionContext.ConsumptionType:
                    result = await GetConsumptionTypes(true);
                    break;
                default:
                    result.StatusCode = HttpStatusCode.NotModified;
                    break;
            }

            // The search term is read before CollectionContext is assigned and written back
            // afterwards. Whatever the setter does to the term, the search in effect before the
            // refresh is the one in effect after it. The assignment passes the unchanged context
            // back through the property setter.
            string searchTerm = ContextAwareSearchTerm;
            CollectionContext = collectionContext;
            ContextAwareSearchTerm = searchTerm;
            return result;
        }
        /// <summary>
        /// Projects followed by orders, returned as a new collection on every read. Code that
        /// indexes into it reads it again each time, so it is rebuilt from localProjects and
        /// localOrders on each access. The setter replaces only localProjects.
        /// </summary>
        public ObservableCollection<ProjectBase> Projects
        {
            get
            {
                // The project part is refiltered when it is missing or empty, or when the cache's
                // project sync time differs from the one stored at the last rebuild. Storing the
                // sync time below keeps later reads from filtering again.
                if (localProjects == null || localProjects.Count == 0 || syncTimeProjects != (DateTime) ViewModelBase.cache.SyncTimeProject)
                {
                    bool anAbsenceProject = RegistrationRules.Instance.AnAbsenceProject;
                    IEnumerable<Project> lst = null;
                    // A DepartmentId above 1 keeps projects flagged ShowInRegistrations; otherwise
                    // only active projects that are not done are kept. With AnAbsenceProject set,
                    // absence projects are dropped. Otherwise the clause x.IsAbsence ||
                    // !x.IsAbsence holds for every project, so absence does not filter anything.
                    if (RegistrationRules.Instance.DepartmentId > 1)
                    {
                        lst = ViewModelBase.cache.Projects.Where(x =>
                            x.ShowInRegistrations &&
                            (anAbsenceProject ? !x.IsAbsence : x.IsAbsence || !x.IsAbsence));
                    }
                    else
                    {
                        lst = ViewModelBase.cache.Projects.Where(x =>
                            x.IsActive && !x.IsDone &&
                            (anAbsenceProject ? !x.IsAbsence : x.IsAbsence || !x.IsAbsence));
                    }
                    localProjects = new ObservableCollection<ProjectBase>(lst);
                    syncTimeProjects = (DateTime) ViewModelBase.cache.SyncTimeProject;
                }
                // Orders come after projects, so an order's index is its position in localOrders
                // plus localProjects.Count. For example, three projects and two orders put the
                // orders at indexes 3 and 4.
                List<ProjectBase> lstConcat = new List<ProjectBase>();
                lstConcat.AddRange(localProjects);
                lstConcat.AddRange(localOrders);
                return new ObservableCollection<ProjectBase>(lstConcat);
            }
            set => SetProperty(ref localProjects, value);
        }
        /// <summary>
        /// Setting the index picks a project or order for the current item by copying its name, Id
        /// and IsOrder flag into a fresh Project or Order, so the item does not hold the list entry
        /// itself.
        /// </summary>
        public int CurrentProjectIndex
        {
            get => currentProjectIndex;
            set
            {
                // The stored index is the first entry with the same Id as the one at the given
                // position, or -1 when the position is out of range. For example, if positions 1
                // and 4 both carry Id 7, setting 4 stores 1.
                int foundIndex = -1;
                ProjectBase selectedProject = null;
                if (value > -1 && Projects.Count > 0 && value < Projects.Count)
                    selectedProject = Projects[value];
                if (selectedProject != null)
                {
                    ProjectBase pb = Projects.FirstOrDefault(x => x.Id == selectedProject.Id);
                    if (pb != null)
                    {
                        foundIndex = Projects.IndexOf(pb);
                    }
                }
                
                SetProperty(ref currentProjectIndex, foundIndex);
                
                if (currentProjectIndex > -1 && currentProjectIndex < Projects.Count)
                {
                    bool sameProject = true;
                    ProjectBase pb = Projects[currentProjectIndex];
                    if (currentItem != null)
                    {
                        // sameProject is true when the item had no project or one with a different
                        // Id. It is passed to SetCurrentSubProjects as projectChanged, which then
                        // drops the item's subproject so that a choice made under the old project
                        // is not kept.
                        sameProject = currentItem.Project == null || currentItem.Project.Id != pb.Id;

                        if (pb.IsOrder)
                        {
                            currentItem.Project = new Orders.Order();
                        }
                        else
                        {
                            currentItem.Project = new Project();
                        }
                        currentItem.Project.Name = pb.Name;
                        currentItem.Project.Id = pb.Id;
                        currentItem.Project.IsOrder = pb.IsOrder;
                        // Indexing and Add on a Project hold its subprojects. The fresh copy's
                        // items and descriptions are cleared, the subprojects are copied in one by
                        // one, and HasSubProjects records whether there are any.
                        if (pb is Project project)
                        {
                            Project p = currentItem.Project as Project;
                            p.HasSubProjects = project.Count > 0;
                            p.Descriptions.Clear();
                            p.Clear();
                            for (int i = 0; i < project.Count; i++)
                            {
                                p.Add(project[i]);
                            }

                            SetCurrentSubProjects(sameProject);
                        }
                        else
                        {
                            // An order has no subproject list here, so the subproject choice and
                            // the shown subprojects are cleared and the field is hidden.
                            CurrentItem.SubProject = null;
                            currentSubprojects.Clear();
                            currentItem.ShowSubProject = false;
                        }

                        // Listeners on the item are told about Project once the copy and its
                        // subprojects are in place.
                        currentItem.RaisePropertyChanged("Project");
                    }
                }
            }
        }

        /// <summary>
        /// Subprojects offered for the current item, rebuilt when the collection is empty or when
        /// the cache's subproject sync time differs from syncTimeSubProjects. The same collection
        /// instance is cleared and refilled, so bindings to it stay attached.
        /// </summary>
        public ObservableCollection<INamed> CurrentSubprojects
        {
            get
            {
                if (currentSubprojects == null || currentSubprojects.Count == 0 || syncTimeSubProjects != (DateTime)ViewModelBase.cache.SyncTimeSubProject)
                {
                    if (currentSubprojects == null)
                        currentSubprojects = new ObservableCollection<INamed>();
                    else
                    {
                        currentSubprojects.Clear();
                    }
                    if (currentItem != null && currentItem.Project != null && SubProjects != null)
                    {
                        // The item's project is swapped for the matching Project from the list so
                        // its subprojects come from cached data. An order, or an Id not in the
                        // list, leaves the collection empty.
                        if (Projects.FirstOrDefault(x => x.Id == currentItem.Project.Id) is Project p)
                        {
                            currentItem.Project = p;
                            int count = p.Count;
                            for (int i = 0; i < count; i++)
                            {
                                currentSubprojects.Add(p[i]);
                            }

                            // A selected subproject missing from the project's list is marked
                            // temporary and appended, so an existing registration can still show
                            // its choice. Id -1 is the None entry and is never appended this way.
                            if (currentItem.SubProject != null && currentItem.SubProject.Id > -1)
                            {
                                if (currentSubprojects.FirstOrDefault(w => w.Id == currentItem.SubProject.Id) == null)
                                {
                                    SubProject sp = currentItem.SubProject;
                                    sp.IsTemporary = true;
                                    currentSubprojects.Add(sp);
                                }
                            }
                        }
                    }
                    // When a subproject is optional, a None entry with Id -1 is put first unless
                    // the first entry already has that Id. An empty list gets no None entry, so it
                    // stays empty and is rebuilt on the next read.
                    if (!RegistrationRules.Instance.MandatorySubProjectSelection && currentSubprojects.Count > 0)
                    {
                        INamed none = currentSubprojects.FirstOrDefault(x => x.Id == -1);
                        if (currentSubprojects[0].Id != -1)
                        {
                            currentSubprojects.Insert(0, new SubProject(){Id=-1, Name = StringService.None});
                        }
                    }
                }
                return currentSubprojects;
            }
            set => SetProperty(ref currentSubprojects, value);
        }
        /// <summary>
        /// Follows the same rebuild rule as CurrentSubprojects but for the statistics filter's
        /// project. It adds no None entry and no temporary entry for a selection missing from the
        /// list.
        /// </summary>
        public ObservableCollection<INamed> CurrentFilterSubprojects
        {
            get
            {
                if (currentFilterSubprojects == null || currentFilterSubprojects.Count == 0 || syncTimeSubProjects != (DateTime) ViewModelBase.cache.SyncTimeSubProject)
                {
                    if (currentFilterSubprojects == null)
                        currentFilterSubprojects = new ObservableCollection<INamed>();
                    else
                    {
                        currentFilterSubprojects.Clear();
                    }
                    if (statisticsFilter != null && statisticsFilter.Project != null && SubProjects != null)
                    {
                        if (Projects.FirstOrDefault(x => x.Id == statisticsFilter.Project.Id) is Project p)
                        {
                            // The filter's project is replaced by the list's instance, as the
                            // item's project is above.
                            statisticsFilter.Project = p;
                            int count = p.Count;
                            for (int i = 0; i < count; i++)
                            {
                                currentFilterSubprojects.Add(p[i]);
                            }
                        }
                    }
                }
                return currentFilterSubprojects;
            }
            set => SetProperty(ref currentFilterSubprojects, value);
        }
        public GoodsCategory CurrentGoodsCategory
        {
            get => currentGoodsCategory;
            set => SetProperty(ref currentGoodsCategory, value);
        }
        /// <summary>
        /// Unless forced, any entry in Projects, orders included, counts as a cached list and
        /// nothing is fetched. Otherwise the cache reloads projects. On success localProjects is
        /// emptied so the next read of Projects refilters from the cache. The change is raised even
        /// when the load failed.
        /// </summary>
        public async Task<BaseResult> GetProjectsAsync(bool force = false)
        {
            Loading = true;

            ProjectsResult result = new ProjectsResult();

            // Return early if there is a cashed list and force is not set
            if (Projects.Count > 0 && !force)
            {
                Loading = false;
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            result = await ViewModelBase.cache.GetProjectsAsync(false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                localProjects.Clear();
            }

            OnPropertyChanged("Projects");
            Loading = false;
            return result;
        }
        /// <summary>
        /// Unlike projects, orders are copied straight into localOrders here, and a failed load
        /// leaves localOrders as it was. The early return does not touch Loading.
        /// </summary>
        public async Task<BaseResult> GetOrdersAsync(bool force = false)
        {
            Orders.OrderResult result = new Orders.OrderResult();

            // Return early if there is a cashed list and force is not set
            if (localOrders != null && localOrders.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                    
                // Orders are always requested from the cache with its own force flag set, whatever
                // this method's force argument was.
                result = await ViewModelBase.cache.GetOrdersAsync(true);
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    if (localOrders == null)
                        localOrders = new ObservableCollection<Orders.Order>();
                    else
                    {
                        localOrders.Clear();
                    }

                    for(int i = 0; i < result.Items.Count; i++)
                    {
                        // Each order name gets an asterisk prefix so orders stand apart in the
                        // merged Projects list; for example, Order A becomes *Order A. The prefix
                        // is written onto the result items themselves.
                        result.Items[i].Name = String.Format("*{0}", result.Items[i].Name);
                        localOrders.Add(result.Items[i]);
                    }
                }

                Loading = false;
            }
            return result;
        }
        /// <summary>
        /// Drops the item's subproject when the project changed, empties the backing collection and
        /// reads CurrentSubprojects, so the getter rebuilds it for the item's current project.
        /// currentItem must be set, since ShowSubProject is assigned on it without a check.
        /// </summary>
        private void SetCurrentSubProjects(bool projectChanged = false)
        {
            if (projectChanged && currentItem != null)
                currentItem.SubProject = null;
            currentSubprojects.Clear();
            int count = CurrentSubprojects.Count;
            currentItem.ShowSubProject = RegistrationRules.Instance.SubProject;
            // With mandatory selection no None entry is added, so a single entry is a real
            // subproject and is selected automatically.
            if (CurrentSubprojects.Count == 1 && RegistrationRules.Instance.MandatorySubProjectSelection)
            {
                currentItem.SubProject = CurrentSubprojects[0] as SubProject;
            }

            OnPropertyChanged("CurrentSubprojects");
        }
        /// <summary>
        /// Rebuilds the filter's subproject list in the same way through its getter.
        /// </summary>
        private void SetCurrentFilterSubProjects(bool projectChanged = false)
        {
            currentFilterSubprojects.Clear();
            int count = CurrentFilterSubprojects.Count;
            // The filter's subproject field is shown only when subprojects are enabled and the
            // rebuilt list has at least one entry; for example, a project with no subprojects
            // hides it.
            statisticsFilter.SubProjectVisible = RegistrationRules.Instance.SubProject && (count > 0);
            OnPropertyChanged("CurrentFilterSubprojects");
        }
        /// <summary>
        /// Unless forced, a non-empty SubProjects list counts as cached. Otherwise the cache loads
        /// subprojects for projectId. With a real Id, the collection matching the current context
        /// is rebuilt; with -1, subProjects is emptied.
        /// </summary>
        public async Task<BaseResult> GetSubprojectsAsync(int projectId = -1, bool force = false)
        {
            SubProjectsResult result = new SubProjectsResult();

            // Return early if there is a cashed list and force is not set
            if (SubProjects != null && SubProjects.Count > 0 && !force)
            {
                Loading = false;
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            Loading = true;

            result = await ViewModelBase.cache.GetSubprojectsAsync(projectId, false);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (projectId > -1)
                {
                    if (SubProjects != null && SubProjects.Count > 0)
                    {
                        if (collectionContext == GoodsRegistrationCollectionContext.Subproject)
                        {
                            // A forced refresh passes false, so the item keeps its chosen
                            // subproject. An unforced load counts as a new project and clears the
                            // choice.
                            SetCurrentSubProjects(!force);
                        }
                        else if (collectionContext == GoodsRegistrationCollectionContext.StatisticsFilterSubproject)
                        {
                            SetCurrentFilterSubProjects(true);
                        }
                    }
                }
                else
                {
                    subProjects.Clear();
                }
            }

            OnPropertyChanged("Projects");
            Loading = false;

            // The single-entry auto-selection runs after every load that reached the cache,
            // including a failed one, and reading CurrentSubprojects here may itself rebuild the
            // list.
            if (CurrentSubprojects != null && CurrentSubprojects.Count == 1 && RegistrationRules.Instance.MandatorySubProjectSelection)
            {
                currentItem.SubProject = CurrentSubprojects[0] as SubProject;
            }
            return result;
        }
        /// <summary>
        /// Runs in two stages. First, projects are always requested and subprojects when the rule
        /// enables them, both without force. The other lists are requested only when their cache
        /// collection is empty, and pick-up locations, flows and storage locations also need their
        /// rules turned on. Second, the first page of registrations for the mode is loaded. The
        /// first non-OK result ends the start-up and is returned.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync(bool force = false)
        {
            // The period choices are rebuilt on every call, in this fixed order.
            periods = new ObservableCollection<Period>
            {
                new Period { Type = PeriodType.ThisMonth, Name = ViewModelBase.StringService.ThisMonth},
                new Period { Type = PeriodType.LastMonth, Name = ViewModelBase.StringService.LastMonth},
                new Period { Type = PeriodType.ThisWeek, Name = ViewModelBase.StringService.CurrentWeek},
                new Period { Type = PeriodType.LastWeek, Name = ViewModelBase.StringService.LastWeek},
                new Period { Type = PeriodType.Today, Name = ViewModelBase.StringService.CurrentDay},
                new Period { Type = PeriodType.CustomPeriod, Name = ViewModelBase.StringService.CustomPeriod}
            };
            Loading = true;
            List<Task<BaseResult>> tasks = new List<Task<BaseResult>>();

            tasks.Add(GetProjectsAsync());
            if(RegistrationRules.Instance.SubProject)
                tasks.Add(GetSubprojectsAsync());
            if (ViewModelBase.cache.GoodsCategories.Count == 0)
            {
                tasks.Add(GetGoodsCategoriesAsync(false));
            }
            if (ViewModelBase.cache.Goods.Count == 0)
            {
                tasks.Add(GetProductsAsync(false));
            }
            if (ViewModelBase.cache.MachineCategories.Count == 0)
            {
                tasks.Add(GetMachineCategoriesAsync(false));
            }
            if (ViewModelBase.cache.Machines.Count == 0)
            {
                tasks.Add(GetMachinesAsync(false));
            }
            if (RegistrationRules.Instance.ShowConsimptionType && ViewModelBase.cache.WorkHourTypes.Count ==0)
            {
                tasks.Add(GetConsumptionTypes());
            }

            if (RegistrationRules.Instance.ShowPickedUpList || RegistrationRules.Instance.ShowDeliveredList)
            {
                if (ViewModelBase.cache.TransportationLocations.Count == 0)
                {
                    tasks.Add(GetLocations(false));
                }
            }
            if (RegistrationRules.Instance.GoodsStorageLocation)
            {
                if (ViewModelBase.cache.GoodsFlows.Count == 0)
                {
                    tasks.Add(GetFlowsAsync(false));
                }
                if (ViewModelBase.cache.GoodsLocations.Count == 0)
                {
                    tasks.Add(GetStorageLocationsAsync(false));
                }
            }

            // WhenAll waits for every load even when one fails. The results keep the order in
            // which the tasks were added, so the first failure returned is by that order, not by
            // finishing time.
            var results = await Task.WhenAll(tasks);

            for (int i = 0; i < results.Length; i++)
            {
                if (results[i].StatusCode != HttpStatusCode.OK)
                    return results[i];
            }
            tasks.Clear();
            results = null;
            // Each listing mode loads its first page of 20 items from offset 0 with force set.
            // Consumption and the None mode also check barcode support. A mode with no case adds
            // nothing, and WhenAll over the empty list completes at once with no results.
            switch (mode)
            {
                case GoodsMode.TransportationMode:
                    tasks.Add(GetTransportationsAsync(true, 20, 0));
                    break;
                case GoodsMode.ProductionMode:
                    tasks.Add(GetProductionsAsync(true, 20, 0));
                    break;
                case GoodsMode.ConsumptionMode:
                    tasks.Add(GetConsumptionsAsync(true, 20, 0));
                    tasks.Add(GetCompanyHasBarcode());
                    break;
                case GoodsMode.None:
                    tasks.Add(GetCompanyHasBarcode());
                    break;
            }

            results = await Task.WhenAll(tasks);
            for (int i = 0; i < results.Length; i++)
            {
                if (results[i].StatusCode != HttpStatusCode.OK)
                    return results[i];
            }

            // previousTransportation is cleared only after both stages succeed. An early error
            // return leaves it as it was.
            previousTransportation = null;

            return new BaseResult { StatusCode = HttpStatusCode.OK };
        }
        /// <summary>
        /// Unless forced, any entry in ConsumptionTypes counts as cached. Otherwise the work-hour
        /// types are reloaded from the cache, and on success the backing list is emptied before the
        /// item's own type is checked.
        /// </summary>
        private async Task<BaseResult> GetConsumptionTypes(bool force = false)
        {
            WorkHourTypesResult result = new WorkHourTypesResult();

            // Return early if there is a cashed list and force is not set
            if (ConsumptionTypes != null && ConsumptionTypes.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;

                result = await ViewModelBase.cache.GetWorkHourTypesAsync(false);
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    consumptionTypes.Clear();
                    if (currentItem != null && currentItem.Id > 0)
                    {
                        // For a saved item (Id above 0) whose work-hour type is not in the list,
                        // that type is added back so the record's existing type stays selectable.
                        if (currentItem is GoodItemWithWorkHourType item &&
                            ConsumptionTypes.FirstOrDefault(w => w.Id == item.Type.Id) == null)
                        {
                            ConsumptionTypes.Add(item.Type);
                        }
                    }
                    OnPropertyChanged("ConsumptionTypes");
                    if (contextAwareCollection != null)
                    {
                        OnPropertyChanged("ConsumptionTypes");
                    }
                }

                Loading = false;

            }
            return result;
        }

        #endregion
    }
}
