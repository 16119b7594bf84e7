/*
 * Singleton view model behind a smart-card registration screen. It loads projects, orders,
 * subprojects, geofences and the latest registrations from the cache and the data manager, and
 * merges them into lists that depend on the mode. It also exposes a searchable "context aware"
 * collection, and a selection made in that collection is translated back to an index in the
 * underlying project or subproject list. Choosing a project sets the registration state from the
 * newest registration and, in Byggekort mode, rebuilds the subproject list. A registration that is
 * rejected for poor location accuracy can be retried later, after a timed wait for a better fix,
 * with the outcome raised through ResponseReceived. Several getters rebuild lazily when their
 * backing list is empty or the cache sync time has changed, so clearing localProjects or
 * currentSubprojects is how other members force a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MidaTo.Shared.LocalCache;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.SmartCard;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Projects;
namespace MidaTo.Shared.ViewModels
{
    /// <summary>
    /// Derives from PushListenerViewModel; the push handlers near the end receive the notification
    /// types subscribed in Reset.
    /// </summary>
    public class SmartCardViewModel : PushListenerViewModel
    {
        #region Backing Fields

        /// <summary>
        /// Base list given to the view; a search builds new filtered collections from it and leaves
        /// this one as it is.
        /// </summary>
        private ObservableCollection<INamed> contextAwareCollection;
        /// <summary>
        /// Lazily built list behind Projects; clearing it makes the next read of Projects rebuild
        /// it from CollectionCache.
        /// </summary>
        private ObservableCollection<ProjectBase> localProjects;
        /// <summary>
        /// Orders appended to the project list in Byggekort mode; GetOrdersAsync prefixes their
        /// names with "*" when loading them.
        /// </summary>
        private ObservableCollection<Order> localOrders;
        /// <summary>
        /// Geofences from the cache; CheckMonitoringCurrentItem searches this list by ParentId.
        /// </summary>
        private List<Geofence> localGeofences;

        /// <summary>
        /// Every subproject from the cache, across all projects.
        /// </summary>
        private ObservableCollection<INamed> subProjects;
        /// <summary>
        /// Subprojects of the selected project only, plus a possible temporary entry and a possible
        /// "none" entry with Id -1. The same instance is reused across rebuilds.
        /// </summary>
        private ObservableCollection<INamed> currentSubprojects;

        /// <summary>
        /// Created once for each accuracy wait in SendRegistrationCardAsync; it cancels itself
        /// after WaitTime seconds, or earlier when a good enough fix arrives or the UI cancels.
        /// </summary>
        private CancellationTokenSource waitingCTS;

        // flag to set if token canceled from UI
        private bool isCanceledFromUI;

        /// <summary>
        /// Decides whether ContextAwareCollection holds projects or subprojects, and which source
        /// list a selected index is translated into.
        /// </summary>
        private CollectionContext collectionContext;
        private SmartCardMode mode;
        /// <summary>
        /// Index into Projects, or -1 when no project is selected.
        /// </summary>
        private int currentProjectIndex;
        /// <summary>
        /// Registrations from the server; entry 0 is treated as the current one everywhere in this
        /// class.
        /// </summary>
        private List<SmartCardRegistration> lastRegistrations;

        private string contextAwareSearchTerm;
        private int contextAwareSelectedIndex;
        /// <summary>
        /// Holds the last accepted term so the setter can detect changes without regard to case.
        /// </summary>
        private string lastContextAwareSearchTerm;
        /// <summary>
        /// Copies IsRegisteringIn of the newest registration when that registration is for the
        /// selected project. It is flipped after a successful registration.
        /// </summary>
        private bool currentRegistrationState;
        /// <summary>
        /// Project ids allowed in ID06 mode, filled from cache.ID06Filters.
        /// </summary>
        private List<int> projectFilters; 

        // mirror currentProjectIndex
        private ProjectBase currentProject;

        /// <summary>
        /// Compared with cache.SyncTimeProject; a mismatch makes Projects rebuild. GetOrdersAsync
        /// sets it to DateTime.MinValue to force a rebuild.
        /// </summary>
        private DateTime syncTimeProjects;
        
        /// <summary>
        /// Compared with cache.SyncTimeSubProject by both SubProjects and CurrentSubprojects.
        /// </summary>
        private DateTime syncTimeSubProjects;
        private bool subProjectsVisible;
        private SubProject currentSubproject;
        private int currentSubprojectIndex;

        #endregion

        #region Default Object

        /// <summary>
        /// Created lazily by Instance under BindableBase.syncRoot.
        /// </summary>
        private static SmartCardViewModel instance;

        /// <summary>
        /// Reset creates every collection field, so they are non-null from construction on.
        /// </summary>
        private SmartCardViewModel()
        {
            Reset();           
        }

        /// <summary>
        /// Double-checked locking creates the instance once.
        /// </summary>
        public static SmartCardViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (BindableBase.syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new SmartCardViewModel();
                        }
                    }
                }

                // This runs on every read, not only on creation, so any access makes this view
                // model the top listener again.
                Settings.Instance.TopListener = instance;
                return instance;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised on the synchronization context once a delayed accuracy retry finishes; the sender
        /// is null.
        /// </summary>
        public event EventHandler<SmartCardRegistrationResult> ResponseReceived;

        #endregion

        #region Public Properties

        /// <summary>
        /// Switching context replaces the base collection. For projects it gets a fresh copy of
        /// Projects; for subprojects it gets the live CurrentSubprojects instance itself.
        /// </summary>
        public CollectionContext CollectionContext
        {
            get
            {
                return collectionContext;
            }

            set
            {
                SetProperty(ref collectionContext, value);
                switch (collectionContext)
                {
                    case CollectionContext.Projects:
                        ContextAwareCollection = new ObservableCollection<INamed>(Projects);
                        break;
                    case CollectionContext.SubProjects:
                        ContextAwareCollection = CurrentSubprojects;
                        break;
                }
            }
        }
        // Not to be used in bindings
        // Context aware collection references the search query. Every interaction with the context
        // dependant collection in this viewmodel modifies the context aware collection from the
        // views perspective
        public bool SubProjectsVisible
        {
            get
            {
                return subProjectsVisible;
            }

            // Only the CurrentProject setter changes this value.
            private set
            {
                SetProperty(ref subProjectsVisible, value);
            }
        }

        /// <summary>
        /// Rebuilt when empty or when the cache sync time differs. Departments with an id above 1
        /// take the projects marked ShowInRegistrations, and the rest take projects that are active
        /// and not done. ID06 mode then keeps only ids found in projectFilters, and Byggekort mode
        /// appends the orders.
        /// </summary>
        public ObservableCollection<ProjectBase> Projects
        {
            get
            {
                if (localProjects == null || localProjects.Count == 0 || syncTimeProjects != cache.SyncTimeProject)
                {
                    List<Project> projectsTemp = null;
                    if (RegistrationRules.Instance.DepartmentId > 1)
                    {
                        projectsTemp = CollectionCache.Instance.Projects.Where(x => x.ShowInRegistrations).ToList();
                    }
                    else
                    {
                        projectsTemp = CollectionCache.Instance.Projects.Where(x => x.IsActive && !x.IsDone).ToList();
                    }
                    if (mode == SmartCardMode.ID06)
                    {
                        // Removing in place and then decrementing i keeps the next element from
                        // being skipped. For example, with [A,B] and A not allowed, A is removed,
                        // i goes back to 0, and B is checked next.
                        for (int i = 0; i < projectsTemp.Count; i++)
                        {
                            Project project = projectsTemp[i];
                            if (!projectFilters.Contains(project.Id))
                            {
                                projectsTemp.RemoveAt(i);
                                i--;
                            }
                        }
                    }

                    localProjects = new ObservableCollection<ProjectBase>(projectsTemp);

                    // Orders come after the projects, so an order's index is always higher than
                    // that of every project.
                    if (mode == SmartCardMode.Byggekort)
                    {
                        for (int i = 0; i < localOrders.Count; i++)
                        {
                            Order order = localOrders[i];
                            localProjects.Add(order);
                        }
                    }

                    // Recorded only after the rebuild, so a later change of the cache time
                    // triggers another rebuild.
                    syncTimeProjects = cache.SyncTimeProject;
                }

                return localProjects;
            }

            set
            {
                SetProperty(ref localProjects, value);
            }
        }

        /// <summary>
        /// All cached subprojects, rebuilt when empty or when the sync time changes.
        /// </summary>
        public ObservableCollection<INamed> SubProjects
        {
            get
            {
                if (subProjects == null || subProjects.Count == 0 || syncTimeSubProjects != cache.SyncTimeSubProject)
                {
                    subProjects = new ObservableCollection<INamed>(cache.SubProjects);
                    syncTimeSubProjects = cache.SyncTimeSubProject;
                }

                return subProjects;
            }
        }

        /// <summary>
        /// Rebuilt in place when empty or stale, so bindings and a ContextAwareCollection pointing
        /// at this instance see the new items. The selected project is looked up by Id in Projects
        /// and cast to Project; when the match is not a Project, the list stays empty.
        /// </summary>
        public ObservableCollection<INamed> CurrentSubprojects
        {
            get
            {
                if (currentSubprojects == null || currentSubprojects.Count == 0 || syncTimeSubProjects != cache.SyncTimeSubProject)
                {
                    if (currentSubprojects == null)
                    {
                        currentSubprojects = new ObservableCollection<INamed>();
                    }
                    else
                    {
                        currentSubprojects.Clear();
                    }

                    if (CurrentProject != null && SubProjects != null)
                    {
                        Project currentProjectTemp = Projects.FirstOrDefault(x => x.Id == CurrentProject.Id) as Project;
                        if (currentProjectTemp != null)
                        {
                            // Project exposes its subprojects through Count and an indexer.
                            int currentProjectTempSubprojectsCount = currentProjectTemp.Count;
                            for (int i = 0; i < currentProjectTempSubprojectsCount; i++)
                            {
                                currentSubprojects.Add(currentProjectTemp[i]);
                            }

                            // A selected subproject that is missing from the project's list is
                            // still added, marked IsTemporary, so the current selection stays
                            // visible.
                            if (CurrentSubProject != null && 
                                CurrentSubProject.Id > -1 &&
                                currentSubprojects.FirstOrDefault(w => w.Id == CurrentSubProject.Id) == null)
                            {
                                var sp = CurrentSubProject;
                                sp.IsTemporary = true;
                                currentSubprojects.Add(sp);
                            }

                            // When selection is optional, a "none" entry with Id -1 is placed
                            // first, but only if the list is non-empty and does not already start
                            // with one. For example, [5,7] becomes [-1 None, 5, 7].
                            if (!RegistrationRules.Instance.MandatorySubProjectSelection)
                             // Add "none"/"ingen" selection
                            {

                                var isNone = currentSubprojects.FirstOrDefault(x => x.Id == -1);
                                if (currentSubprojects.Count > 0)
                                {
                                    if (currentSubprojects[0].Id != -1)
                                    {
                                        currentSubprojects.Insert(0, new SubProject { Id = -1, Name = StringService.None });
                                    }
                                }
                                
                            }
                        }
                    }
                }

                return currentSubprojects;
            }
        }

        public int CurrentProjectIndex
        {
            get
            {
                return currentProjectIndex;
            }

            // An out-of-range value stores -1 and clears the registration state. Otherwise the
            // project is found again by Id, its index is stored, and the state comes from the
            // newest registration only when that registration is for the same project. For
            // example, value 2 with Projects[2].Id equal to LastRegistrations[0].Project.Id and
            // IsRegisteringIn true gives state true and index 2.
            set
            {
                int translatedIndex = -1;
                ProjectBase currentProjectTemp = null;
                if (value > -1 && Projects.Count > 0 && value < Projects.Count)
                {
                    currentProjectTemp = Projects[value];
                }

                if (currentProjectTemp != null)
                {
                    // Setting CurrentProject also rebuilds the subproject list in Byggekort mode.
                    CurrentProject = Projects.FirstOrDefault(x => x.Id == currentProjectTemp.Id);
                    if (CurrentProject != null)
                    {
                        translatedIndex = Projects.IndexOf(currentProject);
                    }

                    if (LastRegistrations != null && LastRegistrations.Count > 0 &&
                        LastRegistrations[0].Project.Id == currentProjectTemp.Id)
                    {
                        CurrentRegistrationState = LastRegistrations[0].IsRegisteringIn;
                    }
                    else
                    {
                        CurrentRegistrationState = false;
                    }
                }
                else
                {
                    CurrentRegistrationState = false;
                }

                // Stored last, so listeners of CurrentProjectIndex already see the updated project
                // and registration state.
                SetProperty(ref currentProjectIndex, translatedIndex);
            }
        }

        public int CurrentSubProjectIndex
        {
            get
            {
                return currentSubprojectIndex;
            }

            // A negative index is stored and has no other effect. An index in range sets
            // CurrentSubProject, and the "none" entry (Id -1) maps to null.
            set
            {
                SetProperty(ref currentSubprojectIndex, value);

                if (currentSubprojectIndex < 0)
                {
                    return;
                }

                int count = CurrentSubprojects.Count;

                if (currentSubprojectIndex >= 0 && currentSubprojectIndex < count)
                {
                    var subProjectTemp = CurrentSubprojects[currentSubprojectIndex];
                    CurrentSubProject =
                        subProjectTemp.Id > -1
                            ? subProjectTemp as SubProject
                            : null;

                    // With no subproject selected, monitoring falls back to the selected project.
                    if (CurrentSubProject == null && currentProject != null)
                    {
                        IsMonitoredCurrentItem = CheckMonitoringCurrentItem(currentProject.Id);
                    }
                }
            }
        }

        public bool IsMonitoredAvaliable
        {
            // Since && binds tighter than ||, this is true either for a project of type Project
            // that has a geofence while no subproject is selected, or for any selected subproject
            // with a geofence.
            get
            {
                // if current item is a project and doesn't contain suitable subprojects
                // or current item is a subproject geofence monitoring
                if (CurrentProject?.ProjectType == ProjectBaseType.Project &&
                    ((CurrentProject as Project)?.HasGeofence == true &&
                    CurrentSubProject == null) || CurrentSubProject?.HasGeofence == true)
                    return true;

                return false;
            }
        }

        public ProjectBase CurrentProject
        {
            get
            {
                return currentProject;
            }

            set
            {
                // Compared before SetProperty overwrites the field.
                bool projectChanged = value != currentProject;

                // set project
                SetProperty(ref currentProject, value);

                var currentProj = value as Project;
                // Visible only in Byggekort mode, when the subproject rule is on and the project
                // is a Project with at least one subproject.
                SubProjectsVisible =
                    RegistrationRules.Instance.SubProject && currentProj != null && currentProj.Count > 0 && mode == SmartCardMode.Byggekort;

                if (mode == SmartCardMode.Byggekort)
                {
                    // Passes projectChanged so the selected subproject is dropped only when the
                    // project really changed.
                    SetCurrentSubProjects(projectChanged);
                }
            }
        }

        public SubProject CurrentSubProject
        {
            get
            {
                return currentSubproject;
            }
            set
            {
                // Change notification is raised under the explicit name "currentSubproject".
                SetProperty(ref currentSubproject, value, "currentSubproject");
            }
        }

        public SmartCardMode Mode
        {
            get
            {
                return mode;
            }

            // Clearing localProjects makes the next read of Projects rebuild with the new mode's
            // filtering and order handling.
            set
            {
                SetProperty(ref mode, value);
                if (localProjects.Count > 0)
                {
                    localProjects.Clear();
                }
            }
        }

        public List<SmartCardRegistration> LastRegistrations
        {
            get
            {
                return lastRegistrations;
            }

            set
            {
                SetProperty(ref lastRegistrations, value);
            }
        }

        public ObservableCollection<INamed> ContextAwareCollection
        {
            // With no search term, localProjects is cleared so Projects is rebuilt on its next
            // read, and the stored collection is created from Projects only if it does not exist
            // yet.
            get
            {
                if (string.IsNullOrEmpty(contextAwareSearchTerm))
                {
                    if (localProjects.Count > 0)
                    {
                        localProjects.Clear();
                    }
                    if (contextAwareCollection == null)
                    {
                        contextAwareCollection = new ObservableCollection<INamed>(Projects);
                    }

                    return contextAwareCollection;
                }

                // A search returns a new collection on every read, so a selected index refers to
                // the filtered list and not to the source; ContextAwareSelectedIndex translates
                // it.
                if (collectionContext == CollectionContext.Projects)
                {
                    // Matches the name, or a non-null Number on entries other than Id -1, as a
                    // substring ignoring case under the current culture. For example, the term
                    // "12" matches a project with Number "A12".
                    return new ObservableCollection<INamed>(contextAwareCollection.Where(
                        x => ((x.Name.IndexOf(contextAwareSearchTerm, StringComparison.CurrentCultureIgnoreCase)) >= 0) ||
                          (x as ProjectBase)?.Number != null && x.Id != -1 &&
                          ((x as ProjectBase).Number.IndexOf(contextAwareSearchTerm, StringComparison.CurrentCultureIgnoreCase)) >= 0));
                }
                else
                {
                    // Subprojects are matched by name only.
                    return new ObservableCollection<INamed>(contextAwareCollection.Where(
                        x => x.Name.IndexOf(contextAwareSearchTerm, StringComparison.CurrentCultureIgnoreCase) >= 0));
                }
            }

            // setter is used in Rebuild() method below
            set
            {
                SetProperty(ref contextAwareCollection, value);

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
                // Compared with the last accepted term ignoring case, so changing "abc" to "ABC"
                // does nothing and raises no notification.
                if (string.Compare(lastContextAwareSearchTerm, value, true) != 0)
                {
                    SetProperty(ref contextAwareSearchTerm, value);
                    // Tells the view to read ContextAwareCollection again so the new filter is
                    // applied.
                    OnPropertyChanged("ContextAwareCollection");
                    lastContextAwareSearchTerm = contextAwareSearchTerm;
                }
            }
        }

        public bool CurrentRegistrationState
        {
            get
            {
                return currentRegistrationState;
            }

            set
            {
                SetProperty(ref currentRegistrationState, value);
            }
        }

        /// <summary>
        /// Plain property without change notification; the selection and monitoring methods keep it
        /// updated.
        /// </summary>
        public bool IsMonitoredCurrentItem { get; set; }

        public int ContextAwareSelectedIndex
        {
            get
            {
                return contextAwareSelectedIndex;
            }

            // The value is an index into the filtered view. The item is found by Id in the source
            // list and its source index is applied. For example, filtered [P7] with source [P3,
            // P7] turns index 0 into project index 1.
            set
            {
                SetProperty(ref contextAwareSelectedIndex, value);

                if (contextAwareSelectedIndex < 0)
                {
                    return;
                }

                // Read while the search term is still set, so the index refers to the same
                // filtered list the user saw.
                var contextItem = ContextAwareCollection[contextAwareSelectedIndex];
                ObservableCollection<INamed> sourceCollection = null;
                int translatedIndex = -1;

                switch (collectionContext)
                {
                    case CollectionContext.Projects:
                        sourceCollection = new ObservableCollection<INamed>(Projects);
                        break;
                    case CollectionContext.SubProjects:
                        sourceCollection = CurrentSubprojects;
                        break;
                }

                if (sourceCollection != null)
                {
                    var sourceItem = sourceCollection.FirstOrDefault(x => x.Id == contextItem.Id);
                    if (sourceItem != null)
                    {
                        translatedIndex = sourceCollection.IndexOf(sourceItem);
                    }
                }

                if (translatedIndex > -1)
                {
                    switch (collectionContext)
                    {
                        case CollectionContext.Projects:
                            CurrentProjectIndex = translatedIndex;
                            IsMonitoredCurrentItem = CheckMonitoringCurrentItem(contextItem.Id);
                            break;
                        case CollectionContext.SubProjects:
                            // Monitoring is set before the index. The index setter may overwrite
                            // it with the project's monitoring when the "none" entry is chosen.
                            IsMonitoredCurrentItem = CheckMonitoringCurrentItem(contextItem.Id);
                            CurrentSubProjectIndex = translatedIndex;
                            break;
                    }
                }

                // Assigned to the field directly, so no notification is raised and
                // lastContextAwareSearchTerm keeps the old term.
                contextAwareSearchTerm = string.Empty;
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Resets the base collection, sets the mode (which clears projects) and the search term,
        /// then loads four sources at once. It returns the first non-OK result in list order,
        /// otherwise the registrations result.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync(SmartCardMode mode)
        {
            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            contextAwareCollection = null;
            Loading = true;
            Mode = mode;

            ContextAwareSearchTerm = string.Empty;

            // Task.WhenAll runs the loads concurrently and returns the results in the order of
            // this list; a missing geofence list is reported as OK.
            BaseResult[] results = await Task.WhenAll(new List<Task<BaseResult>>()
                {                    
                    GetProjectsAsync(false),
                    GetOrdersAsync(false),
                    GetSubprojectsAsync(-1, false),
                    GetGeofencesAsync(true),
                });

            foreach (var baseResult in results)
            {
                if (baseResult.StatusCode != HttpStatusCode.OK)
                {
                    return baseResult;
                }
            }

            return await GetSmartCardRegistrationsAsync();
        }

        /// <summary>
        /// Returns OK at once when Projects is non-empty and force is false; reading Projects here
        /// may itself rebuild the list.
        /// </summary>
        public async Task<BaseResult> GetProjectsAsync(bool force = false)
        {
            Loading = true;

            ProjectsResult result = new ProjectsResult();

            if (Projects.Count > 0 && !force)
            {
                Loading = false;
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            // ID06 filters are loaded before the projects so the rebuild can filter by them.
            if (mode == SmartCardMode.ID06)
            {
                var resultId06 = await cache.GetID06FiltersAsync();
                if (resultId06.StatusCode == HttpStatusCode.OK)
                {
                    projectFilters.Clear();
                    projectFilters.AddRange(cache.ID06Filters);
                }
            }
            result = await cache.GetProjectsAsync();
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // Clearing forces Projects to rebuild from the new cache data before the newest
                // registration's project is selected again.
                localProjects.Clear();
                if (LastRegistrations != null && LastRegistrations.Count > 0)
                {
                    var currentItem = Projects.FirstOrDefault(x => x.Id == LastRegistrations[0].Project.Id);
                    if (currentItem != null)
                    {
                        CurrentProjectIndex = Projects.IndexOf(currentItem);
                    }
                }
            }

            // These steps run whether the load succeeded or not, and they give the base collection
            // a fresh copy of Projects.
            OnPropertyChanged("Projects");
            localProjects.Clear();
            ContextAwareCollection =
                new ObservableCollection<INamed>(Projects.OfType<ProjectBase>());

            Loading = false;
            return result;
        }

        public async Task<BaseResult> GetGeofencesAsync(bool isIgnoreNotFound = false)
        {
            var result = new GeofencesResult { Title = StringService.Error };
            // The cache result replaces the object created above.
            result = await cache.GetGeofencesAsync();

            switch (result.StatusCode)
            {
                // On OK the list contents are replaced. Any other status leaves localGeofences as
                // it was.
                case HttpStatusCode.OK:
                    if (localGeofences == null)
                    {
                        localGeofences = new List<Geofence>();
                    }
                    else
                    {
                        localGeofences.Clear();
                    }
                    localGeofences.AddRange(result.Geofences);
                    break;

                // NotFound becomes OK only when the caller asks for it, as GetInitializeAsync
                // does.
                case HttpStatusCode.NotFound:
                    if (isIgnoreNotFound)
                    {
                        result.StatusCode = HttpStatusCode.OK;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// The target is the project when no subproject is selected and the subproject otherwise,
        /// and only if IsMonitoredAvaliable holds. The requested state is the opposite of the
        /// current one: if project 42 has a geofence in localGeofences, State is false. On success
        /// the geofences are reloaded and a copy is returned.
        /// </summary>
        public async Task<GeofencesResult> SwitchMonitoringAsync()
        {
            var result = new GeofencesResult { Title = StringService.Error };

            var monitoringInput = new MonitoringInput();
            var parentId = 0;
            if (IsMonitoredAvaliable && CurrentSubProject == null)
            {
                parentId = CurrentProject.Id;
                monitoringInput.Type = TypeGeofence.Project;
            }
            else if (IsMonitoredAvaliable)
            {
                parentId = CurrentSubProject.Id;
                monitoringInput.Type = TypeGeofence.SubProject;
            }
            // No target, or a non-positive id, ends with NotAcceptable.
            if (parentId > 0)
            {
                monitoringInput.ParentId = parentId;
                monitoringInput.State = !CheckMonitoringCurrentItem(parentId);

                var switchResult = await GeoDManager.SwitchMonitoringState(monitoringInput);
                result.StatusCode = switchResult.StatusCode;
                if (switchResult.StatusCode == HttpStatusCode.OK)
                {
                    var geofenceResult = await GetGeofencesAsync();
                    result.StatusCode = geofenceResult.StatusCode;
                    if (geofenceResult.StatusCode == HttpStatusCode.OK)
                    {

                        IsMonitoredCurrentItem = CheckMonitoringCurrentItem(parentId);
                        result.Geofences = new List<Geofence>(localGeofences);
                    }
                    else
                    {
                        result.Error = geofenceResult.Error;
                    }
                }
                else
                {
                    result.Error = switchResult.Error;
                }
            }
            else
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Error = "Current item is not available";
            }

            return result;
        }

        /// <summary>
        /// Returns early when subprojects are already loaded and force is false. projectId -1 loads
        /// everything; a specific id rebuilds the selected project's list.
        /// </summary>
        public async Task<BaseResult> GetSubprojectsAsync(int projectId = -1, bool force = false)
        {
            Loading = true;

            SubProjectsResult result = new SubProjectsResult();
            if (SubProjects.Count > 0 && !force)
            {
                Loading = false;
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }


            result = await cache.GetSubprojectsAsync(projectId);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (projectId > -1)
                {
                    var subProjectsTemp = result.SubProjects;

                    if (SubProjects != null && SubProjects.Count > 0)
                    {
                        // Passes !force as projectChanged, so a forced refresh keeps the selected
                        // subproject.
                        SetCurrentSubProjects(!force);
                    }
                }
                else
                {
                    // Clearing makes the next read of SubProjects rebuild from the cache.
                    subProjects.Clear();
                }
            }

            Loading = false;
            return result;
        }

        #endregion

        /// <summary>
        /// Selects the project by index. When a subproject is mandatory, it rebuilds the subproject
        /// list and auto-selects the only entry. The context field is switched directly and then
        /// restored, so ContextAwareCollection is not replaced.
        /// </summary>
        private void SetProject(ref int translatedIndex)
        {
            CurrentProjectIndex = translatedIndex;

            if (RegistrationRules.Instance.MandatorySubProjectSelection)
            {
                var prevContext = collectionContext;
                collectionContext = CollectionContext.SubProjects;
                currentSubprojects.Clear();
                if (CurrentSubprojects.Count == 1)
                {
                    CurrentSubProjectIndex = 0;
                }
                collectionContext = prevContext;
            }
        }

        /// <summary>
        /// True when any loaded geofence has this ParentId. Project and subproject ids are checked
        /// against the same field.
        /// </summary>
        private bool CheckMonitoringCurrentItem(int parentId)
        {
            var isMonitored = false;

            if (localGeofences?.Count > 0)
            {
                isMonitored = localGeofences.Any(gl => gl.ParentId == parentId);
            }

            return isMonitored;
        }

        /// <summary>
        /// Drops the selected subproject only when the project changed and a new one is set. It
        /// then clears the list so CurrentSubprojects rebuilds for the current project.
        /// </summary>
        private void SetCurrentSubProjects(bool projectChanged = false)
        {
            if (projectChanged)
            {
                if (currentProject != null)
                {
                    CurrentSubProject = null;
                }
            }

            currentSubprojects.Clear();
            var count = CurrentSubprojects.Count;
            // With mandatory selection there is no "none" entry, so a single entry is a real
            // subproject and is selected automatically.
            if (CurrentSubprojects.Count == 1)
            {
                if (RegistrationRules.Instance.MandatorySubProjectSelection)
                {
                    // Subproject must be selected, and if there is only one available item, select it automatically
                    CurrentSubProject = CurrentSubprojects[0] as SubProject;
                }

            }

            OnPropertyChanged("CurrentSubprojects");
        }

        /// <summary>
        /// Fetches registrations for the current mode and re-selects the project and subproject of
        /// the newest one.
        /// </summary>
        public async Task<BaseResult> GetSmartCardRegistrationsAsync()
        {
            Loading = true;

            var result = new BaseResult();
            result = await dManager.GetSmartCardRegistrationsAsync((int) mode, 0, 10);
            // Selection and registrations are cleared before the status is checked, so a failed
            // call leaves nothing selected.
            LastRegistrations.Clear();
            CurrentProjectIndex = -1;
            CurrentProject = null;
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var smartCardRegistrationResult = result as SmartCardRegistrationResult;
                if (smartCardRegistrationResult.Items != null &&
                    smartCardRegistrationResult.Items.Count > 0)
                {
                    if (LastRegistrations.Count > 0)
                    {
                        LastRegistrations.Clear();
                    }
                    for (int i = 0; i < smartCardRegistrationResult.Items.Count; i++)
                    {
                        // Order registrations get the same "*" name prefix that loaded orders get.
                        if (smartCardRegistrationResult.Items[i].IsOrder)
                        {
                            smartCardRegistrationResult.Items[i].Project.Name =
                                string.Format("*{0}", smartCardRegistrationResult.Items[i].Project.Name);
                        }

                        LastRegistrations.Add(smartCardRegistrationResult.Items[i]);
                    }

                    // Not an override, so the project of the newest registration is selected, and
                    // in Byggekort mode its subproject too.
                    ProcessProjects(false, TypeGeofence.Project, LastRegistrations[0].Project.Id);
                }
                else
                {
                    IsMonitoredCurrentItem = false;
                }
            }

            OnPropertyChanged("LastRegistrations");
            Loading = false;
            return result;
        }

        /// <summary>
        /// Validates before sending. Without a project, the result uses error item 9 with Id 10. A
        /// check-in that lacks a mandatory subproject uses item 12 with Id 13, and ID06 mode skips
        /// that check. In both cases the Id is the item index plus one.
        /// </summary>
        public async Task<SmartCardRegistrationResult> ChangeSmartCardRegistrationsAsync(bool isForceCheckIn = false)
        {
            Loading = true;

            if (currentProject == null)
            {
                Loading = false;
                return new SmartCardRegistrationResult()
                {
                    StatusCode = HttpStatusCode.NotAcceptable,
                    Title = StringService.Error,
                    Error = SmartCardValidationError.Items[9].Error,
                    Id = 10
                };
            }

            if (!this.CurrentRegistrationState && this.CurrentSubprojects.Count > 0 &&
                RegistrationRules.Instance.MandatorySubProjectSelection
                && CurrentSubProject == null && mode != SmartCardMode.ID06)
            {
                Loading = false;
                return new SmartCardRegistrationResult()
                {
                    StatusCode = HttpStatusCode.NotAcceptable,
                    Title = StringService.Error,
                    Error = SmartCardValidationError.Items[12].Error,
                    Id = 13
                };

            }
            var point = await LocationManager.GetPointAsync();

            var input = new SmartCardRegistrationInput();
            input.ProjectId = currentProject.Id;
            // A subproject is sent only in Byggekort mode.
            if (currentSubproject != null && mode == SmartCardMode.Byggekort)
            {
                input.SubProjectId = currentSubproject.Id;
            }
            input.CardType = (int)mode;
            input.Location = point;

            return await SendRegistrationCardAsync(input);
        }

        /// <summary>
        /// On OK it flips the registration state and reloads registrations. On an
        /// insufficient-accuracy rejection it starts a timed wait for a better fix and returns the
        /// rejection at once; the final outcome comes later through ResponseReceived.
        /// </summary>
        private async Task<SmartCardRegistrationResult> SendRegistrationCardAsync(
            SmartCardRegistrationInput inputParam)
        {
            var result = await dManager.ChangeSmartCardRegistrationsAsync(inputParam);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                var item = result.Items.FirstOrDefault();
                // If the first returned item is for a different project, the same input is sent a
                // second time, and a failure there is returned as is.
                if (item != null && item.Project != null && item.Project.Id != inputParam.ProjectId)
                {
                    result = await dManager.ChangeSmartCardRegistrationsAsync(inputParam);
                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        Loading = false;
                        return result;

                    }
                }
                CurrentRegistrationState = !CurrentRegistrationState;

                await GetSmartCardRegistrationsAsync();
            }
            else if (result.StatusCode == HttpStatusCode.NotAcceptable && result.Geofence != null &&
                     result.InvalidMemberType == SmartCardValidationErrorCode.GeofenceInsufficientAccuracy)
            {
                LocationPoint point = null;
                var geofenceLocation = new LocationPoint{Lat = result.Geofence.Lat, Lon = result.Geofence.Lon};

                var taskResult = new SmartCardRegistrationResult();
                taskResult.Geofence = new CardGeofence
                {
                    SufficientAccuracy = result.Geofence.SufficientAccuracy,
                    Radius = result.Geofence.Radius
                };
                // WaitTime is in seconds and is turned into milliseconds, so 30 gives a 30000 ms
                // timeout.
                waitingCTS = new CancellationTokenSource(result.Geofence.WaitTime * 1000);
                // Runs when the token is cancelled, either by timeout or by a good fix. After a UI
                // cancel it does nothing but reset the flag.
                waitingCTS.Token.Register(async () =>
                {
                    if (!isCanceledFromUI)
                    {
                        var distance = LocationManager.DistanceBetweenPoint(geofenceLocation, point);
                        // A fix is accepted when its accuracy plus the geofence radius reaches the
                        // distance to the centre. For example, accuracy 40 with radius 100 covers
                        // a distance of 120.
                        if (point != null && distance != -1 &&
                            point.Accuracy + taskResult.Geofence?.Radius >= distance)
                        {
                            inputParam.Location = point;
                            // The accuracy check is overridden when the accepted fix is still
                            // worse than SufficientAccuracy. The recursive send may start another
                            // wait.
                            inputParam.OverrideAccuracyCheck = point.Accuracy >
                                                               taskResult.Geofence?.SufficientAccuracy;
                            taskResult = await SendRegistrationCardAsync(inputParam);
                        }
                        else
                        {
                            // Otherwise error item 14 is reported with Id 15.
                            taskResult.Error = SmartCardValidationError.Items[14].Error;
                            taskResult.Title = StringService.Error;
                            taskResult.StatusCode = HttpStatusCode.NotAcceptable;
                            taskResult.Id = 15;
                        }

                        // Posted so that handlers of ResponseReceived run on the view model's
                        // synchronization context.
                        SynchronizationContext.Post((state) =>
                        {
                            ResponseReceived?.Invoke(null, taskResult);
                        }, null);
                    }

                    isCanceledFromUI = false;
                });

                // Polls for locations with the same timeout and token. The first fix with non-zero
                // accuracy no worse than SufficientAccuracy cancels the token, which fires the
                // callback above; point is shared with that callback.
                Task.Run(async () =>
                {
                    while (!waitingCTS.IsCancellationRequested)
                    {
                        point = await LocationManager.GetPointAsync(result.Geofence.WaitTime * 1000, waitingCTS);
                        if (point?.Accuracy != 0 && point?.Accuracy <= taskResult.Geofence?.SufficientAccuracy)
                        {
                            CancelWaitingToken();
                        }
                    }
                }, waitingCTS.Token);

            }

            return result;
        }

        /// <summary>
        /// With fromUI true, the pending callback skips the retry and the event. Nothing happens
        /// when no wait has started.
        /// </summary>
        public void CancelWaitingToken(bool fromUI = false)
        {
            isCanceledFromUI = fromUI;
            waitingCTS?.Cancel();
        }

        /// <summary>
        /// Returns OK at once when orders are already loaded and force is false.
        /// </summary>
        public async Task<BaseResult> GetOrdersAsync(bool force = false)
        {
            OrderResult result = new OrderResult();
            if (localOrders != null && localOrders.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            Loading = true;

            result = await dManager.GetOrdersAsync(true);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (localOrders == null)
                {
                    localOrders = new ObservableCollection<Order>();
                }
                else
                {
                    localOrders.Clear();
                }
                for (int i = 0; i < result.Items.Count; i++)
                {
                    // The "*" prefix marks orders among the projects in the merged list.
                    result.Items[i].Name = string.Format("*{0}", result.Items[i].Name);
                    localOrders.Add(result.Items[i]);
                }
            }

            // Always forces the next read of Projects to rebuild, even after a failed load.
            syncTimeProjects = DateTime.MinValue;
            Loading = false;

            return result;
        }

        public async Task<BaseResult> RefreshContextAwareCollectionAsync()
        {
            var result = new BaseResult();
            // The geofence status is not checked here.
            await GetGeofencesAsync(false);
            switch (CollectionContext)
            {
                // if subprojects - refresh subprojects
                // if projects - refresh projects
                case CollectionContext.Projects:
                    await GetOrdersAsync(true);
                    result = await GetProjectsAsync(true);
                    // A selected project that no longer exists after the refresh is deselected.
                    if (currentProject != null && Projects.FirstOrDefault(x => x.Id == currentProject.Id) == null)
                    {
                        CurrentProjectIndex = -1;
                        CurrentProject = null;

                    }
                    break;
                case CollectionContext.SubProjects:
                    // Requires a selected project, since its Id is read.
                    result = await GetSubprojectsAsync(currentProject.Id, true);
                    break;
                default:
                    result.StatusCode = HttpStatusCode.NotModified;
                    break;
            }

            return result;
        }

        private void Reset()
        {
            // Each collection is created once and cleared on later calls, so existing references
            // and bindings stay valid.
            if (projectFilters == null)
            {
                projectFilters = new List<int>();
            }
            else
            {
                projectFilters.Clear();
            }

            if (lastRegistrations == null)
            {
                lastRegistrations = new List<SmartCardRegistration>();
            }
            else
            {
                lastRegistrations.Clear();
            }
            if (localProjects == null)
            {
                localProjects = new ObservableCollection<ProjectBase>();
            }
            else
            {
                localProjects.Clear();
            }

            if (subProjects == null)
            {
                subProjects = new ObservableCollection<INamed>();
            }
            else
            {
                subProjects.Clear();
            }

            if (currentSubprojects == null)
            {
                currentSubprojects = new ObservableCollection<INamed>();
            }
            else
            {
                currentSubprojects.Clear();
            }

            if (localOrders == null)
            {
                localOrders = new ObservableCollection<Order>();
            }
            else
            {
                localOrders.Clear();
            }

            if (localGeofences == null)
            {
                localGeofences = new List<Geofence>();
            }
            else
            {
                localGeofences.Clear();
            }

            // Setting Mode also clears localProjects.
            Mode = SmartCardMode.None;
            CurrentRegistrationState = false;
            // Registers for the two notification types handled by HandleRemotePush and
            // HandleLocalPush.
            Broker.Subscribe(
                this,
                NotificationType.GeofenceInAppPulse,
                NotificationType.ProjectUpdate
            );
        }

        public override void Clear()
        {
            Reset();
        }

        public override void Refresh()
        {
        }

        /// <summary>
        /// Sets the fields directly, so no change notifications are raised.
        /// </summary>
        private void ClearTemporaryItems()
        {
            contextAwareSearchTerm = string.Empty;
            lastContextAwareSearchTerm = string.Empty;
            contextAwareSelectedIndex = -1;

            currentProjectIndex = -1;
            currentProject = null;
        }

        public override void ResetIntermidiateViewState()
        {
        }

        protected override void HandleLocalPush(PushNotification message)
        {
            var type = message.Type;
            // The type is copied to a local because RaisePulseUpdate takes it by ref; the call is
            // posted to the synchronization context.
            ViewModelBase.SynchronizationContext.Post((o) =>
            {
                RaisePulseUpdate(ref type);
            }, null);
        }

        protected override void HandleLocalizationPush(PushNotification message)
        {
        }

        protected override void HandleRemotePush(PushNotification message)
        {
            var type = message.Type;
            ViewModelBase.SynchronizationContext.Post((o) =>
            {
                // Only geofence pulses are handled: Ids[1] holds the geofence type and Ids[2] the
                // item id.
                if (type == NotificationType.GeofenceInAppPulse)
                {
                    var item = message.Ids[2];
                    var geofenceType = (TypeGeofence)message.Ids[1];
                    if (LastRegistrations?.Count > 0)
                    {
                        // The pushed item wins only when the newest registration is not a check-in
                        // and the item is not -1. Otherwise the newest registration's project is
                        // selected again.
                        var isOverridden = !LastRegistrations[0].IsRegisteringIn;
                        var isOverriddenItem = item != -1 && isOverridden;
                        var itemId = !isOverriddenItem ? LastRegistrations[0].Project.Id : item;

                        ProcessProjects(isOverriddenItem, geofenceType, itemId);
                    }
                    else
                    {
                        // With no registrations, the pushed item is always used.
                        ProcessProjects(true, geofenceType, item );
                    }

                    RaisePulseUpdate(ref type);
                }
            }, null);
        }

        /// <summary>
        /// For a pushed subproject, it finds that subproject in the cache and its parent among
        /// projects with subprojects. Otherwise itemId is taken as a project id. Selecting the
        /// project also sets the registration state, and a missing project clears the monitoring
        /// and state flags.
        /// </summary>
        private void ProcessProjects(bool isOverriddenItem, TypeGeofence typeGeofence, int itemId = -1)
        {
            SubProject subProj = null;
            ProjectBase proj = null;
            if (isOverriddenItem &&
                typeGeofence == TypeGeofence.SubProject)
            {
                subProj = cache.SubProjects.FirstOrDefault(x => x.Id == itemId);

                proj = Projects.FirstOrDefault(x => x.HasSubProjects && subProj != null && x.Id == subProj.ProjectId);
            }

            // When no parent was found, including for non-subproject types, itemId is looked up as
            // a project id.
            proj = proj ?? Projects.FirstOrDefault(x => x.Id == itemId);
            if (proj != null)
            {
                IsMonitoredCurrentItem = CheckMonitoringCurrentItem(proj.Id);
                CurrentProjectIndex = Projects.IndexOf(proj);
            }
            else
            {
                IsMonitoredCurrentItem = false;
                CurrentRegistrationState = false;
            }

            if (mode == SmartCardMode.Byggekort)
            {
                INamed subproj = null;

                // The subproject comes from the push when overridden, or from the newest
                // registration otherwise.
                if (isOverriddenItem &&
                    typeGeofence == TypeGeofence.SubProject)
                {
                    subproj = CurrentSubprojects.FirstOrDefault(
                        x => x.Id == subProj?.Id);
                }
                else if (!isOverriddenItem)
                {
                    subproj = CurrentSubprojects.FirstOrDefault(x =>
                        LastRegistrations?[0].SubProject != null && x.Id == LastRegistrations?[0].SubProject.Id);
                }

                // When a subproject is found, monitoring reflects that subproject rather than its
                // project.
                if (subproj != null)
                {
                    IsMonitoredCurrentItem = CheckMonitoringCurrentItem(subproj.Id);
                    CurrentSubProjectIndex = CurrentSubprojects.IndexOf(subproj);
                }
                
            }
        }

        /// <summary>
        /// Replaces the base collection with a fresh copy of Projects and returns it through the
        /// getter, so an active search term yields a filtered list.
        /// </summary>
        public override IList<INamed> Rebuild(bool isMultiChoice)
        {
            ContextAwareCollection =
                new ObservableCollection<INamed>(Projects);
            return ContextAwareCollection;
        }
    }
}
