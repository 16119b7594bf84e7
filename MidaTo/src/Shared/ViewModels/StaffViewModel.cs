/*
 * Keeps the state behind a project, sub-project and staff picker: cached project, order and
 * sub-project lists, the current selection, and the staff returned for that selection. Project and
 * sub-project lists are rebuilt lazily in their getters whenever they are empty or the cache's
 * sync stamp has moved, so clearing a list is the usual way to force a rebuild on the next read. A
 * single context-aware list shows projects or sub-projects, depending on CollectionContext,
 * filtered by a search term. A pick in that list is mapped back by Id to an index in the full
 * list, which then sets the current project or sub-project. The single shared instance subscribes
 * to broker notifications and forwards local pushes to the synchronization context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MidaTo.Shared.LocalCache;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.EmergencyStaffList;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.ViewModels
{
    public class StaffViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Unfiltered list for the current context; the getter of ContextAwareCollection filters it
        /// on each read when a search term is set.
        /// </summary>
        private ObservableCollection<INamed> contextAwareCollection;
        private ObservableCollection<ProjectBase> localProjects;
        private ObservableCollection<Order> localOrders;
        private ObservableCollection<INamed> subProjects;
        private ObservableCollection<INamed> currentSubprojects;
        private CollectionContext collectionContext;
        private int currentProjectIndex;
        private List<Staff> staffList;
        private string contextAwareSearchTerm;
        private int contextAwareSelectedIndex;
        private string lastContextAwareSearchTerm;
        private bool currentRegistrationState;
        private List<int> projectFilters;
        private ProjectBase currentProject;
        /// <summary>
        /// Sync stamps last copied from the cache; a mismatch with the cache's stamp makes the
        /// matching getter rebuild its list.
        /// </summary>
        private DateTime syncTimeProjects;
        private static StaffViewModel instance;
        private DateTime syncTimeSubProjects;
        private bool subProjectsVisible;
        private SubProject currentSubproject;
        private int currentSubprojectIndex;

        public CollectionContext CollectionContext 
        { 
            get => collectionContext; 
            set
            {
                SetProperty(ref collectionContext, value);

                // In the Projects context the list is a copy of Projects, but in the SubProjects
                // context it is the same instance as CurrentSubprojects, so later clears and
                // refills of that list appear here too.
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

        public bool SubProjectsVisible
        {
            get => subProjectsVisible;
            private set =>  SetProperty(ref subProjectsVisible, value);
        }

        public ObservableCollection<ProjectBase> Projects
        {
            get
            {
                // Rebuilds when empty or when the cache has synced since the last build;
                // GetOrdersAsync sets syncTimeProjects to DateTime.MinValue so the next read picks
                // up new orders.
                if (localProjects == null || localProjects.Count == 0 || syncTimeProjects != cache.SyncTimeProject)
                {
                    // Only active projects that are not done are kept; orders are appended after
                    // them, so projects always come first in index order.
                    localProjects = new ObservableCollection<ProjectBase>(CollectionCache.Instance.Projects.Where(x => x.IsActive && !x.IsDone));

                    for (var index = 0; index < localOrders.Count; index++)
                    {
                        var localOrder = localOrders[index];
                        localProjects.Add(localOrder);
                    }

                    syncTimeProjects = (DateTime)cache.SyncTimeProject;
                }

                return localProjects;
            }
            set => SetProperty(ref localProjects, value);
        }
        public ObservableCollection<INamed> SubProjects
        {
            get
            {                
                // Reading this getter also refreshes syncTimeSubProjects, which CurrentSubprojects
                // compares against.
                if (subProjects == null || subProjects.Count == 0 || syncTimeSubProjects != cache.SyncTimeSubProject)
                {
                    subProjects = new ObservableCollection<INamed>(cache.SubProjects);
                    syncTimeSubProjects = (DateTime)cache.SyncTimeSubProject;
                }

                return subProjects;
            }
        }

        public ObservableCollection<INamed> CurrentSubprojects
        {
            get
            {
                // Callers such as SetCurrentSubProjects clear this list to force the rebuild
                // below; the same instance is reused so bound views keep their reference.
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
                        // Only a Project carries sub-projects; if the current entry is an order or
                        // is no longer in Projects, the list stays empty.
                        if (Projects.FirstOrDefault(x => x.Id == CurrentProject.Id) is Project project)
                        {
                            for (int index = 0, projectCount = project.Count; index < projectCount; index++)
                            {
                                currentSubprojects.Add(project[index]);
                            }

                            // A selected sub-project missing from the project's own list is kept
                            // visible by adding it, flagged as temporary, at the end.
                            if (CurrentSubProject != null && CurrentSubProject.Id > -1 && currentSubprojects.FirstOrDefault(w => w.Id == CurrentSubProject.Id) == null)
                            {
                                var temp = CurrentSubProject;
                                temp.IsTemporary = true;
                                currentSubprojects.Add(temp);
                            }

                            // When choosing a sub-project is optional, a "none" entry with Id -1
                            // is put first, unless one is already there; CurrentSubProjectIndex
                            // turns that entry into a null CurrentSubProject.
                            if (!RegistrationRules.Instance.MandatorySubProjectSelection && currentSubprojects.Count > 0)
                            {
                                if (currentSubprojects[0].Id != -1)
                                {
                                    currentSubprojects.Insert(0, new SubProject {Id = -1, Name = StringService.None});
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
            get => currentProjectIndex;
            set
            {
                // An index outside Projects stores -1 but leaves CurrentProject as it was; for
                // example, 5 with three projects gives -1.
                var newProjectIndex = -1;
                ProjectBase selection = null;

                if (value > -1 && Projects.Count > 0 && value < Projects.Count)
                {
                    selection = Projects[value];
                }

                if (selection != null)
                {
                    // The selection is looked up again by Id, and the stored index comes from
                    // IndexOf on that result rather than from the value passed in.
                    CurrentProject = Projects.FirstOrDefault(x => x.Id == selection.Id);
                    if (CurrentProject != null)
                    {
                        newProjectIndex = Projects.IndexOf(currentProject);
                    }
                }

                SetProperty(ref currentProjectIndex, newProjectIndex);
            }
        }
        public int CurrentSubProjectIndex 
        { 
            get => currentSubprojectIndex;
            set
            {
                SetProperty(ref currentSubprojectIndex, value);
                // Negative values are stored but select nothing; an index at or past the end is
                // stored without changing CurrentSubProject.
                if (currentSubprojectIndex < 0)
                    return;

                int length = CurrentSubprojects.Count;
                
                if (currentSubprojectIndex >= 0 && currentSubprojectIndex < length)
                {
                    var selection = CurrentSubprojects[currentSubprojectIndex];
                    CurrentSubProject = selection.Id > -1 ? selection as SubProject : null;
                }
            }
        }

        public ProjectBase CurrentProject
        {
            get => currentProject;
            set
            {
                // Reference comparison; SetCurrentSubProjects drops the current sub-project only
                // when a different, non-null project is set.
                var projectHasChanged =  value != currentProject;

                SetProperty(ref currentProject, value);

                Project project = value as Project;

                // Sub-projects are shown only when the rules enable them and the project is a
                // Project with at least one sub-project.
                SubProjectsVisible = RegistrationRules.Instance.SubProject && (project != null && project.Count > 0);
                SetCurrentSubProjects(projectHasChanged);
            }
        }
        public SubProject CurrentSubProject
        {
            get => currentSubproject;
            set
            {
                 SetProperty(ref currentSubproject, value);
            }
        }

        /// <summary>
        /// Both lists are new copies split on LogicAttributeIsSelected, which ChangeStaffStatus
        /// toggles.
        /// </summary>
        public List<Staff> NotAccountedStaffList => staffList.Where(x => !x.LogicAttributeIsSelected).ToList();
        public List<Staff> AccountedStaffList => staffList.Where(x => x.LogicAttributeIsSelected).ToList();

        public ObservableCollection<INamed> ContextAwareCollection 
        { 
            get
            {
                // With no search term, localProjects is emptied so that the next Projects read
                // rebuilds it from the cache.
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
                else
                {
                    if (collectionContext == CollectionContext.Projects)
                    {
                        // Projects match on Name or Number, case-insensitively with the invariant
                        // culture; sub-projects match on lowercased Name. Each filtered read
                        // returns a new collection.
                        return new ObservableCollection<INamed>(contextAwareCollection.Where(x => invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0 || (x as ProjectBase)?.Number != null && (invariantCulture.CompareInfo.IndexOf((x as ProjectBase).Number, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)));
                    }
                    else
                    {
                        return new ObservableCollection<INamed>(contextAwareCollection.Where(x => x.Name.ToLower().Contains(contextAwareSearchTerm.ToLower())));
                    }
                }
            }
            set => SetProperty(ref contextAwareCollection, value); 
        }

        public string ContextAwareSearchTerm 
        { 
            get => contextAwareSearchTerm; 
            set
            {
                // Terms that differ only in case from the last accepted term are ignored, so "abc"
                // followed by "ABC" does not refilter.
                if (string.Compare(lastContextAwareSearchTerm, value, true) != 0)
                {
                    SetProperty(ref contextAwareSearchTerm, value);
                    OnPropertyChanged(nameof(ContextAwareCollection));
                    lastContextAwareSearchTerm = contextAwareSearchTerm;
                }
            }
        }

        public int ContextAwareSelectedIndex 
        { 
            get => contextAwareSelectedIndex;
            set
            {
                SetProperty(ref contextAwareSelectedIndex, value);
                if (contextAwareSelectedIndex < 0) 
                    return;

                // The index refers to the possibly filtered list, so the item is mapped by Id to
                // its position in the full list before that position is applied as the selection.
                var contextItem = ContextAwareCollection[contextAwareSelectedIndex];
                ObservableCollection<INamed> relevantcollection = null;
                int index = -1;
                switch(collectionContext)
                {
                    case CollectionContext.Projects:
                        relevantcollection = new ObservableCollection<INamed>(Projects);
                        break;
                    case CollectionContext.SubProjects:
                        relevantcollection = CurrentSubprojects;
                        break;
                }

                if (relevantcollection != null)
                {
                    var keyItem = relevantcollection.FirstOrDefault(x => x.Id == contextItem.Id);
                    if (keyItem != null)
                    {
                        index = relevantcollection.IndexOf(keyItem);
                    }
                }

                if (index > -1)
                {
                    switch (collectionContext)
                    {
                        case CollectionContext.Projects:
                            CurrentProjectIndex = index;
                            break;
                        case CollectionContext.SubProjects:
                            CurrentSubProjectIndex = index;
                            break;
                    }
                }

                // The field is reset directly, so no change notification is raised, and
                // lastContextAwareSearchTerm still holds the old term.
                contextAwareSearchTerm = string.Empty;
            }
        }

        public static StaffViewModel Instance
        {
            get
            {
                // Double-checked locking creates one instance; every read also makes it the top
                // listener in Settings.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new StaffViewModel();
                        }
                    }
                }

                Settings.Instance.TopListener = instance;

                return instance;
            }
        }
        private StaffViewModel()
        {
            Reset();
        }

        /// <summary>
        /// Drops the current selection and search, then loads projects, orders and sub-projects
        /// concurrently.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync()
        {
            var result = new BaseResult {StatusCode = HttpStatusCode.OK};
            contextAwareCollection = null;
            Loading = true;
            ContextAwareSearchTerm = string.Empty;
            List <Task<BaseResult>> list =new List<Task<BaseResult>>();
            CurrentSubProject = null;
            CurrentProject = null;

            list.Add(GetProjectsAsync());
            list.Add(GetOrdersAsync());
            list.Add(GetSubprojectsAsync());
            // Results are checked in the order the tasks were added, so the first failure among
            // projects, orders and sub-projects, in that order, is returned; the rest are ignored.
            BaseResult[] subTaskResult = await Task.WhenAll(list);
            int length = subTaskResult.Length;
            for (int i = 0; i < length; i++)
                if (subTaskResult[i].StatusCode != HttpStatusCode.OK)
                    return subTaskResult[i];
            return result;
        }
        public async Task<BaseResult> GetProjectsAsync(bool force = false)
        {
            Loading = true;
            var result = new ProjectsResult();

            // Without force, an existing project list is kept and the cache is not asked again.
            if (Projects.Count > 0 && !force)
            {
                Loading = false;
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }
            
            result = await cache.GetProjectsAsync(false);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // Clearing makes the Projects getter rebuild from the newly loaded cache on its
                // next read, which happens below.
                localProjects.Clear();
            }

            OnPropertyChanged(nameof(Projects));

            localProjects.Clear();
            ContextAwareCollection = new ObservableCollection<INamed>(Projects);
            Loading = false;
            
            return result;

        }
        /// <summary>
        /// A projectId of -1 means all sub-projects; a real id refreshes only the current project's
        /// sub-project list.
        /// </summary>
        public async Task<BaseResult> GetSubprojectsAsync(int projectId = -1, bool force = false)
        {
            Loading = true;
            var result = new SubProjectsResult();

            if (SubProjects.Count > 0 && !force)
            {
                Loading = false;
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            result = await cache.GetSubprojectsAsync(projectId, false);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (projectId > -1)
                {
                    if (SubProjects != null && SubProjects.Count > 0)
                    {
                        // SetCurrentSubProjects receives !force, so a forced refresh keeps the
                        // current sub-project while the list is rebuilt.
                        SetCurrentSubProjects(!force);
                    }
                }
                else
                {
                    // Emptying the list makes the SubProjects getter rebuild from the cache on its
                    // next read.
                    subProjects.Clear();
                }
            }

            Loading = false;
            return result;
        }

        /// <summary>
        /// Selects a project and, when a sub-project is mandatory, auto-selects the sole
        /// sub-project.
        /// </summary>
        private void SetProject(ref int translatedIndex)
        {
            CurrentProjectIndex = translatedIndex;
            if (RegistrationRules.Instance.MandatorySubProjectSelection)
            {
                var currentContext = collectionContext;
                // The field is switched without the setter, so ContextAwareCollection is not
                // replaced; clearing currentSubprojects forces the rebuild read on the next line.
                collectionContext = CollectionContext.SubProjects;
                currentSubprojects.Clear();
                if (CurrentSubprojects.Count == 1)
                {
                    CurrentSubProjectIndex = 0;
                }
                collectionContext = currentContext;
            }
            
        }
        /// <summary>
        /// Clearing the list makes the CurrentSubprojects getter rebuild it for the current project
        /// on its next read.
        /// </summary>
        private void SetCurrentSubProjects(bool projectChanged = false)
        {
            if (projectChanged && currentProject!= null)
                CurrentSubProject = null;
            currentSubprojects?.Clear();
            int count = CurrentSubprojects.Count;

            // With a mandatory sub-project no "none" entry is inserted, so a count of one means
            // exactly one real choice, which is then selected.
            if (CurrentSubprojects.Count == 1 && RegistrationRules.Instance.MandatorySubProjectSelection)
            {
                CurrentSubProject = CurrentSubprojects[0] as SubProject;   
            }
            OnPropertyChanged(nameof(CurrentSubprojects));
        }

        public async Task<BaseResult> GetStuffListAsync()
        {
            Loading = true;

            var result = new StaffListResult();
            // The list is emptied first, so after a failed or empty call it stays empty.
            if (staffList == null)
            {
                staffList = new List<Staff>();
            }
            else
            {
                staffList.Clear();
            }

            // Without a project no call is made, and NotAcceptable with a prompt to select a
            // project is returned.
            if (CurrentProject == null)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = StringService.SelectProject;
                Loading = false;
                return result;
            }

            // -1 is sent when no sub-project is selected, the same value the "none" entry uses.
            result = await DataManager.GetStuffListAsync(CurrentProject.Id, CurrentSubProject != null ? CurrentSubProject.Id : -1);

            if (result.StatusCode == HttpStatusCode.OK && result.Staff != null && result.Staff.Count > 0)
            {
                for (int i = 0; i < result.Staff.Count; i++)
                {
                    staffList.Add(result.Staff[i]);
                }
            }

            Loading = false;
            return result;
        }
        public void ChangeStaffStatus(int id)
        {
            // Unknown ids are ignored; a known id flips between the accounted and not accounted
            // lists.
            var item = staffList.FirstOrDefault(x => x.Id == id);
            if (item != null)
            {
                item.LogicAttributeIsSelected = !item.LogicAttributeIsSelected;
            }
        }
        public async Task<BaseResult> GetOrdersAsync(bool force=false)
        {
            var result = new OrderResult();
            if (localOrders != null && localOrders.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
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
                        // Order names get a leading asterisk, so "Alpha" is shown as "*Alpha",
                        // setting orders apart from projects in the shared list.
                        result.Items[i].Name = string.Format("*{0}", result.Items[i].Name);
                        localOrders.Add(result.Items[i]);
                    }
                }

                // Setting the stamp to MinValue makes the next Projects read rebuild, so new
                // orders are merged in even if the cache has not synced.
                syncTimeProjects = DateTime.MinValue;

                Loading = false;
            }
            return result;
        }
        public async Task<BaseResult> RefreshContextAwareCollectionAsync()
        {
            var result = new BaseResult();

            switch (CollectionContext)
            {
                case CollectionContext.Projects:
                    // Orders are loaded first because the forced project load rebuilds Projects,
                    // and that rebuild appends the current localOrders.
                    await GetOrdersAsync(true);
                    result = await GetProjectsAsync(true);
                    // If the selected project is gone after the refresh, the selection is cleared.
                    if(currentProject!= null && Projects.FirstOrDefault(x=>x.Id ==currentProject.Id)==null)                   
                    {
                        CurrentProjectIndex = -1;
                        CurrentProject = null;
                    }
                    break;

                case CollectionContext.SubProjects:
                    // Reads currentProject.Id directly, so this case expects a project to be
                    // selected.
                    result = await GetSubprojectsAsync(currentProject.Id, true);
                    break;

                default:
                    // Contexts other than projects and sub-projects load nothing and report
                    // NotModified.
                    result.StatusCode = HttpStatusCode.NotModified;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Collections are cleared in place when they already exist, so views bound to them keep
        /// their references.
        /// </summary>
        private void Reset()
        {
            if (projectFilters == null)
                projectFilters = new List<int>();
            else
                projectFilters.Clear();

            if (staffList == null)
            {
                staffList = new List<Staff>();
            }
            else
            {
                staffList.Clear();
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

            // Subscribes this instance to badge-change and time-registration notifications; this
            // runs from the constructor and from Clear.
            Broker.Subscribe(this, NotificationType.BadgeChange, NotificationType.TimeReg);

        }

        public override void Clear()
        {
            Reset();
        }
        public override void Refresh()
        {
        }

        /// <summary>
        /// Writes the backing fields directly, so no change notifications are raised.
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
            var notificationType = message.Type;
            // The type is copied to a local because RaisePulseUpdate takes it by ref; the update
            // is posted to run on the synchronization context.
            SynchronizationContext.Post(o =>
            {
                RaisePulseUpdate(ref notificationType);
            }, null);
        }
        protected override void HandleLocalizationPush(PushNotification message)
        {
        }
        protected override void HandleRemotePush(PushNotification message)
        {
        }

        /// <summary>
        /// isMultiChoice is not used; the result is ContextAwareCollection, filtered by the current
        /// search term when one is set.
        /// </summary>
        public override IList<INamed> Rebuild(bool isMultiChoice)
        {
            RebuildInternal();
            return ContextAwareCollection;
        }

        private void RebuildInternal()
        {
            var searchTerm = ContextAwareSearchTerm;
            // Assigning the context to itself runs its setter again, which replaces
            // ContextAwareCollection with a fresh copy of projects or the sub-project list; the
            // search term is then assigned again.
            CollectionContext = collectionContext;
            ContextAwareSearchTerm = searchTerm; 
        }
    }
}
