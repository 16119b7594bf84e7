/*
 * Holds the state of the single work-hour registration view model: cached lookup lists, loading
 * flags, per-list sync timestamps and the project, subproject and area selection chain for the
 * item being edited. The Projects getter rebuilds its backing list from the cache when the list is
 * empty or the cache sync time has moved. It filters that list by department rules, the orders
 * module and the wage filter, and adds a temporary placeholder when the edited item's project is
 * no longer present. Setting CurrentProjectIndex copies the chosen project into CurrentItem and
 * passes on to SetCurrentSubProjects. CurrentSubProjectIndex passes on in turn to SetCurrentAreas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.Departments;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.WorkHours.HourBank;
using MidaTo.Shared.Models.WorkPlan;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Wage;

namespace MidaTo.Shared.ViewModels
{
    public partial class WorkHoursViewModel : PushListenerViewModel
    {
        #region Singleton

        /// <summary>
        /// The single shared instance, created lazily by Instance and null until its first read.
        /// </summary>
        private static WorkHoursViewModel instance = null;
        
        /// <summary>
        /// Lock target used only for the double-checked creation in Instance.
        /// </summary>
        private static object syncRoot = new object();
        
        /// <summary>
        /// Double-checked lazy creation. Every read of Instance, not just the first, also sets
        /// Settings.Instance.TopListener to this view model, so reading the property has that side
        /// effect.
        /// </summary>
        public static WorkHoursViewModel Instance
        {
            get
            {
                // The unlocked check skips taking the lock on every read once the instance exists.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The second check, inside the lock, stops two threads that both saw null
                        // from each creating an instance.
                        if (instance == null)
                        {
                            instance = new WorkHoursViewModel();
                        }
                    }
                }

                // This runs on every access, so whichever code last read Instance leaves this
                // object as the top listener.
                Settings.Instance.TopListener = instance;

                return instance;
            }
        }

        /// <summary>
        /// Private, so the object can only be created through Instance; Reset sets up the initial
        /// state.
        /// </summary>
        private WorkHoursViewModel()
        {
            Reset();
        }

        #endregion

        #region Fields

        private CultureInfo culture = CultureInfo.InvariantCulture;

        private DateTime start;
        
        private DateTime end;
        
        /// <summary>
        /// Nullable so that null means no date is cached.
        /// </summary>
        private DateTime? cachedDate = null;

        private ObservableCollection<Week> weeks;
        
        private ObservableCollection<SubProject> subProjects; 

        private bool useHourBank = false;
        
        private HourBank hourBank;
        
        private WorkhourItem currentItem = null;
        
        private bool isLoadingChart;
        
        private ObservableCollection<WorkhourItemCompact> chartItems;

        /// <summary>
        /// -1 means no project is selected. The CurrentProjectIndex setter stores -1 for any
        /// out-of-range value.
        /// </summary>
        private int currentProjectIndex = -1;
      
        private ProjectBase currentProject;
        
        private ObservableCollection<Project> projects;

        private List<Order> orders;
        
        /// <summary>
        /// Backing list for Projects, rebuilt lazily and sometimes cleared and refilled in place by
        /// PrepareDepartmentProjects.
        /// </summary>
        private ObservableCollection<ProjectBase> localProjects;

        private int currentSubProjectIndex = -1;

        private ObservableCollection<SubProject> currentSubprojects;

        private int currentAreaIndex = -1;
        
        private ObservableCollection<Area> areas;

        private ObservableCollection<INamed> departments;

        private ObservableCollection<INamed> workHourTypes;

        private ObservableCollection<INamed> workDescriptions;
        
        private ObservableCollection<WorkDescriptionCategory> workDescriptionCategories;

        private ObservableCollection<INamed> currentDescriptions;

        private ObservableCollection<INamed> allowances;
        
        private ObservableCollection<INamed> wages;

        private ObservableCollection<INamed> daytimeItems;

        private ObservableCollection<INamed> machineCategories;

        private ObservableCollection<INamed> machines;
        
        private ObservableCollection<INamed> filteredMachines;

        private ObservableCollection<INamed> wageAdditions;

        private ObservableCollection<INamed> unitAdditions;
        
        /// <summary>
        /// Static, so it is shared at the type level; Periods exposes it without a setter.
        /// </summary>
        private static ObservableCollection<Period> periods;

        /// <summary>
        /// All turns off absence filtering in the Projects getter. Any other value is cast to int
        /// and converted to bool to choose absence or non-absence projects.
        /// </summary>
        private WageFilter wageFilter = WageFilter.All;

        private WorkhourItem backup;
        
        private Period lastPeriod;

        private WorkhourSummary workhourSummary;

        private ObservableCollection<INamed> currentAreas;
        
        private bool loadingSummary;

        private int contextAwareSelectedIndex = 0;
        
        private ObservableCollection<INamed> contextAwareCollection;
        
        private string contextAwareSearchTerm = string.Empty;

        private CollectionContext collectionContext = CollectionContext.None;

        private int lastMachineCatId = -1;

        private int machineCatIndex = 0;

        private int lastMachineIndex = -1;
        
        private string machineSearchTerm = string.Empty;

        private int currentMachineIndex = -1;

        private string lastContextAwareSearchTerm;

        private Machine currentMachine;

        private AdditionType additionType;

        private int missingWageCommentCount = 0;

        private int missingUnitCommentCount = 0;

        private int missingAdditionsQuantityCount = 0;

        private ObservableCollection<SubsequentNavigationOption> subsequentOptions;

        private bool loadingHours = false;

        private bool loadingProjects = false;

        private bool loadingSubProjects = false;

        private bool loadingAreas = false;

        private bool loadingWages = false;

        private bool loadingWorkHourTypes = false;

        private bool loadingDepartments = false;

        private bool loadingWorkDescriptions = false;
        
        private bool loadingWorkDescriptionCategories = false;

        private bool loadingWageAdditions = false;

        private bool loadingUnitAdditions = false;

        private bool loadingAllowances = false;

        private bool loadingMachines = false;

        private bool loadingChangeLog = false;

        private bool loadingMachinesCategories = false;

        private ObservableCollection<INamed> statuses;

        private ObservableCollection<WorkhourItemCompact> workPlanCollection;

        private string registrationRulesContent;

        private Project restoredProject;

        private UserStatus currentStatus = UserStatus.None;

        private RelatedResources currentWorkPlanRelatedResources;

        /// <summary>
        /// Static volatile flags, so a write from one thread is seen by reads on other threads
        /// without a lock.
        /// </summary>
        private static volatile bool settingCurrentItem;

        private static volatile bool cancellingCurrentItem;

        private volatile WorkhourItem pendingItem;

        private ObservableCollection<INamed> categoryWages;

        #endregion

        #region Properties

        /// <summary>
        /// The syncTime fields hold the cache sync time a list was last built from. A list is
        /// rebuilt when its stored time differs from the cache's time.
        /// </summary>
        private DateTime syncTimeWorkHourTypes;

        private DateTime syncTimeAreas;

        private DateTime syncTimeAllowances;

        private DateTime syncTimeWages;

        private DateTime syncTimeDaytimeItems;

        private DateTime syncTimeWageAdditions;

        private DateTime syncTimeUnitAdditions;

        private DateTime syncTimeUnitWorkPlans;

        private DateTime syncTimeDepartments;

        private DateTime syncTimeProjects;

        private DateTime syncTimeSubProjects;

        private DateTime syncTimeMachines;

        private DateTime syncTimeMachineCategories;

        private DateTime syncTimeDescriptions;
        
        private DateTime syncTimeDescriptionCategories;

        public ObservableCollection<WorkhourItemCompact> ChartItems
        {
            get { return chartItems; }
            private set { SetProperty(ref chartItems, value, nameof(ChartItems)); }
        }

        public ObservableCollection<Week> Weeks
        {
            get
            {
                return weeks;
            }
            protected set { SetProperty(ref weeks, value, nameof(Weeks)); }
        }

        /// <summary>
        /// The setter clears the events on the outgoing item before replacing it, so handlers
        /// attached to the old item are removed.
        /// </summary>
        public WorkhourItem CurrentItem
        {
            get { return currentItem; }
            private set
            {
                // Null on the first assignment, so there is nothing to clear.
                if (currentItem != null)
                {
                    currentItem.ClearEvents();
                }

                SetProperty(ref currentItem, value, nameof(CurrentItem));
                // DetailPageHeader is also notified when the current item changes.
                OnPropertyChanged("DetailPageHeader");
            }
        }

        public ObservableCollection<Period> Periods
        {
            get { return periods; }
        }

        public bool UseHourBank
        {
            get { return useHourBank; }
            // The field is written directly, so no property-changed notification is raised for
            // UseHourBank.
            set
            {
                useHourBank = value;
            }
        }

        public HourBank HourBank
        {
            get { return hourBank; }
            private set { SetProperty(ref hourBank, value, nameof(HourBank)); }
        }

        /// <summary>
        /// Refills localProjects in place with the projects available to the current item's
        /// department. This requires currentItem, its Department and localProjects to be non-null.
        /// With the department rule on, ShowInRegistrations is not required; otherwise it is.
        /// Example: for department 5, a project with DepartmentsRef {3,5} is kept, {3} is dropped
        /// and {} is kept.
        /// </summary>
        private void PrepareDepartmentProjects()
        {
            // Clearing in place keeps the same collection instance, so views already bound to it
            // see the change.
            localProjects.Clear();

            int departmentId = currentItem.Department.Id;

            List<ProjectBase> projs = null;

            if (RegistrationRules.Instance.WorkhourRegistrationDepartment)
            {
                projs = new List<ProjectBase>(cache.Projects.Where(x => x.IsActive && !x.IsDone));
            }
            else
            {
                projs =
                    new List<ProjectBase>(cache.Projects.Where(x => x.IsActive && x.ShowInRegistrations && !x.IsDone));
            }

            for (int i = 0; i < projs.Count; i++)
            {

                // Entries that are not Project, such as orders, cast to null and are skipped.
                Project p = projs[i] as Project;

                if (p != null)
                {
                    if (p.DepartmentsRef.Count == 0 || p.DepartmentsRef.Contains(departmentId))
                    {
                        localProjects.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the backing list, or a filtered copy of it. It is rebuilt only when empty or
        /// when the cache's project sync time has changed since the last rebuild.
        /// </summary>
        public ObservableCollection<ProjectBase> Projects
        {
            get
            {
                // An empty list always triggers a rebuild, so an empty cache is re-queried on
                // every read.
                if (localProjects == null || localProjects.Count == 0 ||
                    syncTimeProjects != (DateTime) cache.SyncTimeProject)
                {
                    bool isInDepartmentContext = RegistrationRules.Instance.WorkhourRegistrationDepartment;

                    if (currentItem != null)
                    {
                        // With the department rule off but a fixed DepartmentId above 1
                        // configured, the item's department is forced to that one. Department
                        // context then holds only if the lookup found it.
                        if (!RegistrationRules.Instance.WorkhourRegistrationDepartment &&
                            RegistrationRules.Instance.DepartmentId > 1)
                        {
                            currentItem.Department =
                                Departments.FirstOrDefault(x => x.Id == RegistrationRules.Instance.DepartmentId) as
                                    Department;

                            isInDepartmentContext = currentItem.Department != null &&
                                           currentItem.Department.Id == RegistrationRules.Instance.DepartmentId;
                        }
                    }

                    // Department filtering needs a department id above 0, department context, and
                    // a filter other than Absence. Even then it only applies while the picker
                    // context is Projects or SubProjects; in every other case all active projects
                    // shown in registrations are listed.
                    if (currentItem != null && currentItem.Department != null && currentItem.Department.Id > 0 &&
                        isInDepartmentContext && wageFilter != WageFilter.Absence)
                    {
                        if (collectionContext == CollectionContext.Projects ||
                            collectionContext == CollectionContext.SubProjects)
                        {
                            PrepareDepartmentProjects();
                        }
                        else
                        {
                            localProjects = new ObservableCollection<ProjectBase>(
                                cache.Projects.Where(
                                    x => x.IsActive && x.ShowInRegistrations));
                        }
                    }
                    else
                    {
                        localProjects = new ObservableCollection<ProjectBase>(
                            cache.Projects.Where(
                                x => x.IsActive && x.ShowInRegistrations));
                    }

                    // Recording the sync time lets later reads skip the rebuild until the cache
                    // changes.
                    syncTimeProjects = (DateTime) cache.SyncTimeProject;

                    // Orders are appended after the projects, so project entries come first in the
                    // list.
                    if (RegistrationRules.Instance.UseOrdersModule)
                    {
                        for (int i = 0; i < orders.Count; i++)
                        {
                            localProjects.Add(orders[i]);
                        }
                    }
                }

                // Only saved items (Id above 0) get a placeholder for a project missing from the
                // list.
                if (currentItem != null && currentItem.Id > 0 && currentItem.Project != null)
                {
                    RestoreMissingProject();
                }

                // The backing collection itself is returned here. The other branch builds a new
                // collection on every read, so two reads of Projects are not the same object
                // there.
                if (wageFilter == WageFilter.All || !RegistrationRules.Instance.AnAbsenceProject)
                {
                    return localProjects;
                }
                else
                {
                    // Any nonzero WageFilter value selects absence projects, and zero selects
                    // non-absence projects.
                    bool isAbsence = Convert.ToBoolean((int) wageFilter);
                    List<ProjectBase> projects = new List<ProjectBase>();

                    // The department list is rebuilt again here, but only while the picker context
                    // is Projects.
                    if (currentItem != null && currentItem.Department != null && currentItem.Department.Id > 0 && RegistrationRules.Instance.WorkhourRegistrationDepartment && wageFilter != WageFilter.Absence && collectionContext == CollectionContext.Projects)
                    { 
                        PrepareDepartmentProjects();

                        if (RegistrationRules.Instance.UseOrdersModule)
                        {
                            for (int i = 0; i < orders.Count; i++)
                            {
                                localProjects.Add(orders[i]);
                            }
                        }
                    }

                    // IsOrder is checked first, so only non-order entries reach the cast to
                    // Project.
                    IEnumerable<ProjectBase> absenceProjects =
                        localProjects.Where(x => !x.IsOrder && (x as Project).IsAbsence == isAbsence);

                    List<ProjectBase> orderProjects = localProjects.Where(x => x.IsOrder).ToList();

                    projects.AddRange(absenceProjects);

                    // When filtering for Absence, orders are left out entirely.
                    if (wageFilter != WageFilter.Absence)
                    {
                        projects.AddRange(orderProjects);
                    }

                    if (currentItem != null && currentItem.Id > 0 && currentItem.Project != null)
                    {
                        RestoreMissingProject();
                    }

                    return new ObservableCollection<ProjectBase>(projects);
                }
            }
            private set { SetProperty(ref localProjects, value, nameof(Projects)); }
        }

        private void RestoreMissingProject()
        {
            if (localProjects.FirstOrDefault(x => x.Id == currentItem.Project.Id) == null)
            {
                if (currentItem.Project.IsOrder)
                {
                    Order order = new Order
                    {
                        Id = currentItem.Project.Id,
                        Name = currentItem.Project.Name.Insert(0, "* "),
                        IsTemporary = true
                    };

                    localProjects.Add(order);
                }
                else
                {
                    // When restoredProject is null, the placeholder has only its id, name and
                    // HasSubProjects, and it is dropped if the item has a department.
                    Project srcProject = restoredProject;

                    Project proj = new Project
                    {
                        Id = currentItem.Project.Id,
                        Name = currentItem.Project.Name,
                        HasSubProjects = currentItem.Project.HasSubprojects ?? false,
                        IsTemporary = true
                    };

                    if (srcProject != null && srcProject.Descriptions.Count > 0)
                    {
                        proj.Descriptions = srcProject.Descriptions;
                    }

                    bool addProject = true;

                    if (currentItem.Department != null)
                    {
                        int departmentId = currentItem.Department.Id;

                        // Example: the item is in department 4 and restoredProject has
                        // DepartmentsRef {2}, so the placeholder is not added; with {} or {4} it
                        // is added.
                        if (srcProject == null || (!srcProject.DepartmentsRef.Contains(departmentId) &&
                                                   srcProject.DepartmentsRef.Count > 0))
                        {
                            addProject = false;
                        }
                    }

                    if (srcProject != null)
                    {
                        for (int i = 0; i < srcProject.Count; i++)
                        {
                            SubProject subProject = srcProject[i];

                            // Each subproject is copied into a new object rather than shared. A
                            // ProjectInner is attached only when ProjectId is nonzero.
                            SubProject sp = new SubProject
                            {
                                Id = subProject.Id,
                                Name = subProject.Name,
                                ProjectId = subProject.ProjectId,
                                HasAreas = subProject.HasAreas
                            };

                            if (subProject.ProjectId != 0)
                            {
                                sp.Project = new ProjectInner
                                {
                                    Id = subProject.ProjectId
                                };
                            }

                            proj.Add(sp);
                        }
                    }

                    if (addProject)
                    {
                        localProjects.Add(proj);
                    }
                }
            }
        }

        public int CurrentProjectIndex
        {
            get { return currentProjectIndex; }
            // Stores the index of the first project whose Id matches the requested entry, or -1
            // when the value is out of range. It then copies that project into CurrentItem and
            // refreshes the subprojects, or clears subproject and area for orders.
            set
            {
                int projIndex = -1;
                ProjectBase projectBase = null;

                // Projects may be rebuilt or refiltered on each read, so the bounds are checked
                // against the current list.
                if(value > -1 && Projects.Count > 0 && value < Projects.Count)
                {
                    projectBase = Projects[value];
                }

                if (projectBase != null)
                {
                    ProjectBase proj = Projects.FirstOrDefault(x => x.Id == projectBase.Id);

                    if (proj != null)
                    {
                        projIndex = Projects.IndexOf(proj);
                    }
                }
                else if (currentItem != null)
                {
                    // With no project chosen, the subproject and area pickers are hidden.
                    if (currentItem.Project == null)
                    {
                        currentItem.ShowSubProject = false;
                        currentItem.ShowArea = false;
                    }
                }

                SetProperty(ref currentProjectIndex, projIndex, nameof(CurrentProjectIndex));

                if (currentProjectIndex > -1 && currentProjectIndex < Projects.Count)
                {
                    #region Project
                    ProjectBase pb = Projects[currentProjectIndex];

                    var newIndex = true;

                    if (currentItem != null)
                    {
                        if (currentItem.Project == null)
                        {
                            currentItem.Project = new ProjectInner();
                        }

                        // newIndex is true when the chosen project differs from the item's
                        // project, and is passed to SetCurrentSubProjects.
                        newIndex = (currentItem.Project.Id != pb.Id);

                        currentItem.Project.Name = pb.Name;

                        currentItem.Project.Id = pb.Id;

                        Project p = null;

                        // The item's descriptions are replaced with those of the chosen project.
                        currentItem.Project.Descriptions.Clear();

                        if (!pb.IsOrder)
                        {
                            p = pb as Project;

                            currentItem.Project.IsAbsence = p.IsAbsence;

                            currentItem.Project.HasSubprojects = p.Count > 0;

                            if ((pb as Project).Descriptions.Count > 0)
                            {
                                for (int i = 0; i < p.Descriptions.Count; i++)
                                {
                                    currentItem.Project.Descriptions.Add(p.Descriptions[i] as WorkDescription);
                                }
                            }
                        }
                        else
                        {
                            // Orders have no subprojects or areas, so both are cleared and hidden.
                            currentItem.SubProject = null;

                            currentItem.Area = null;

                            currentItem.ShowSubProject = false;

                            currentItem.ShowArea = false;
                        }

                        currentItem.Project.IsOrder = pb.IsOrder;

                        currentItem.RaisePropertyChanged("Project");

                        currentItem.ShowWorkDescriptionCategory = RegistrationRules.Instance.WorkDescriptionCategory;
                        if (currentItem.RegType == HoursRegistrationType.Hours)
                        {
                            currentItem.ShowWorkDescription = RegistrationRules.Instance.WorkDescription;
                        }
                        else
                        {
                            currentItem.ShowWorkDescription = RegistrationRules.Instance.AbsenceWithWorkDescription;
                        }

                        if (currentItem.WorkDescription != null)
                        {
                            var descrId = currentItem.WorkDescription.Id;

                            // When the item's description is no longer listed, a new item (Id 0)
                            // switches to the first description, or to null if the list is empty.
                            // A saved item keeps its own description by adding it as a temporary
                            // entry.
                            if (WorkDescriptions.FirstOrDefault(x => x.Id == descrId) == null)
                            {
                                if (currentItem.Id == 0)
                                {
                                    int index = WorkDescriptions.Count > 0 ? 0 : -1;

                                    currentItem.WorkDescription = (index == -1
                                        ? (WorkDescription) null
                                        : WorkDescriptions[index] as WorkDescription);
                                }
                                else
                                {
                                    WorkDescriptions.Add(new WorkDescription
                                    {
                                        Id = currentItem.WorkDescription.Id,
                                        Name = currentItem.WorkDescription.Name,
                                        Active = true,
                                        IsTemporary = true
                                    });
                                }
                            }
                        }
                    }
                    #endregion

                    CurrentProject = Projects[currentProjectIndex];

                    if (!pb.IsOrder)
                    {
                        SetCurrentSubProjects(newIndex);
                    }
                    else if (currentItem != null)
                    {
                        currentItem.SubProject = null;

                        currentItem.Area = null;

                        currentItem.ShowSubProject = false;

                        currentItem.ShowArea = false;
                    }
                }

                // The field is reset to None and then the previous value is assigned through the
                // property. The setter therefore sees a change and applies the context again for
                // the newly chosen project.
                if (collectionContext != CollectionContext.None)
                {
                    var prevContext = collectionContext;
                    
                    collectionContext = CollectionContext.None;

                    CollectionContext = prevContext;
                }
            }
        }

        public int CurrentSubProjectIndex
        {
            get { return currentSubProjectIndex; }
            set
            {
                // Computed before SetProperty so it reflects whether the index actually changed,
                // and is passed to SetCurrentAreas.
                var selectedNew = currentSubProjectIndex != value;

                SetProperty(ref currentSubProjectIndex, value, nameof(CurrentSubProjectIndex));

                if (currentSubProjectIndex > -1 && currentSubProjectIndex < currentSubprojects.Count &&
                    currentItem != null)
                {
                    #region SubProject

                    SubProject sp = currentSubprojects[currentSubProjectIndex];

                    // Id -1 is the "None" entry that CurrentSubprojects inserts, and it is stored
                    // as a null subproject.
                    if (sp.Id == -1)
                    {
                        sp = null;
                    }

                    currentItem.SubProject = sp;

                    #endregion
                }

                // Called on every assignment, even when the index is -1 or out of range.
                SetCurrentAreas(selectedNew);
            }
        }

        public int CurrentAreaIndex
        {
            get { return currentAreaIndex; }
            set
            {
                SetProperty(ref currentAreaIndex, value, nameof(CurrentAreaIndex));

                // A negative index leaves the item's Area unchanged. An entry that is not an Area
                // is stored as null.
                if (currentAreaIndex > -1 && currentItem != null)
                {
                    currentItem.Area = currentAreas[currentAreaIndex] as Area;
                }
            }
        }
        public ProjectBase CurrentProject
        {
            get { return currentProject; }
            private set { SetProperty(ref currentProject, value, nameof(CurrentProject)); }
        }

        public ObservableCollection<SubProject> CurrentSubprojects
        {
            get
            {
                // Rebuilds in place when the list is empty or the cache's subproject sync time
                // differs from the stored one.
                if (currentSubprojects == null || currentSubprojects.Count == 0 || syncTimeSubProjects != (DateTime) cache.SyncTimeSubProject)
                {
                    if (currentSubprojects == null)
                    {
                        currentSubprojects = new ObservableCollection<SubProject>();
                    }
                    else
                    {
                        currentSubprojects.Clear();
                    }

                    if (currentItem != null && currentItem.Project != null && SubProjects != null)
                    {
                        // Orders cast to null, so an order leaves the list empty.
                        Project selectedProject = Projects.FirstOrDefault(x => x.Id == currentItem.Project.Id) as Project;

                        if (selectedProject != null)
                        {
                            // The item's project is replaced by a new ProjectInner carrying only
                            // Id, Name, HasSubprojects and IsAbsence.
                            currentItem.Project = new ProjectInner
                            {
                                Id = selectedProject.Id,
                                Name = selectedProject.Name,
                                HasSubprojects = selectedProject.Count > 0,
                                IsAbsence = selectedProject.IsAbsence
                            };

                            int numSubProjects = selectedProject.Count;

                            for (int i = 0; i < numSubProjects; i++)
                            {
                                currentSubprojects.Add(selectedProject[i]);
                            }

                            // A saved item whose subproject is no longer listed has that same
                            // object marked temporary and appended, so it stays selectable.
                            if (currentItem.Id > 0 && 
                                currentItem.SubProject != null && 
                                currentItem.SubProject.Id > -1 &&
                                currentSubprojects.FirstOrDefault(w => w.Id == currentItem.SubProject.Id) == null)
                            {
                                var missing = currentItem.SubProject;

                                missing.IsTemporary = true;

                                currentSubprojects.Add(missing);
                            }

                            // Example: with subprojects A and B and selection optional, the list
                            // becomes [None(-1), A, B], and index 0 maps to a null subproject.
                            if (!RegistrationRules.Instance.MandatorySubProjectSelection && currentSubprojects.Count > 0)
                            {
                                if (currentSubprojects[0].Id != -1)
                                {
                                    currentSubprojects.Insert(0, new SubProject
                                    {
                                        Id = -1,
                                        Name = StringService.None
                                    });
                                }
                            }
                        }
                    }
                }

                return currentSubprojects;
            }
        }

        public ObservableCollection<INamed> CurrentAreas
        {
            get { return currentAreas; }
            set { SetProperty(ref currentAreas, value, nameof(CurrentAreas)); }
        }

        public WorkhourSummary WorkhourSummary
        {
            get { return workhourSummary; }
            private set { SetProperty(ref workhourSummary, value, nameof(WorkhourSummary)); }
        }

        #endregion
    }
}
