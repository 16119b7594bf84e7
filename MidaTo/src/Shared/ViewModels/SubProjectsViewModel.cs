/*
 * Holds the state behind a subproject editing screen: project and subproject lists drawn from a
 * shared cache, the subproject being edited plus a clone used to detect unsaved edits, and a
 * searchable picker list chosen by CollectionContext. The list getters rebuild themselves when
 * empty or when the cache's sync time has moved, so the load methods only refresh the cache and
 * clear the local list, and the next read refills it. Editing runs through SetCurrentItemAsync,
 * then SaveCurrentItemAsync or CancelCurrentItemAsync. Each load applies registration rules, works
 * out edit rights and takes a fresh backup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.SubProjects;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.PushNotifications;
using System.Collections.ObjectModel;

namespace MidaTo.Shared.ViewModels
{
    /// <summary>
    /// A single shared instance, reached through Instance, that reacts to local push notifications
    /// by rebuilding its picker list.
    /// </summary>
    public class SubProjectsViewModel : PushListenerViewModel
    {
        #region back fields

        /// <summary>
        /// Created once under a lock in Instance. Clear resets its lists but keeps the instance.
        /// </summary>
        private static SubProjectsViewModel instance;

        /// <summary>
        /// Clone of currentItem taken at the end of each load. CancelCurrentItemAsync compares
        /// against it to find unsaved edits, and reloads from it.
        /// </summary>
        private FullSubProject backup;
        private FullSubProject currentItem;
        /// <summary>
        /// Unfiltered picker list, replaced each time CollectionContext is set.
        /// ContextAwareCollection filters it by the search term when read. It stays null until
        /// GetInitializeAsync or the CollectionContext setter assigns it.
        /// </summary>
        private ObservableCollection<INamed> contextAwareCollection;
        private string contextAwareSearchTerm;
        /// <summary>
        /// Last term the setter accepted. It is compared case-insensitively, so a term that differs
        /// only in case causes no refresh.
        /// </summary>
        private string lastContextAwareSearchTerm;
        /// <summary>
        /// -1 means nothing is selected. The public setter ignores negative values, so resets write
        /// this field directly.
        /// </summary>
        private int contextAwareSelectedIndex;
        private CollectionContext collectionContext;
        private FullProject project;
        private ObservableCollection<INamed> subprojects;
        private ObservableCollection<INamed> projects;
        /// <summary>
        /// Cache sync times seen at the last rebuild of each list. A mismatch with the cache's
        /// current value makes the matching getter rebuild.
        /// </summary>
        private DateTime syncTimeProjects;
        private DateTime syncTimeSubProjects;
        private FullProject currentProject;
        private bool allowAddSubProject;
        private bool loadingProject;
        #endregion

        /// <summary>
        /// The setter detaches the old item's events before replacing it, so the old instance stops
        /// firing into the view. This also happens when null is assigned from
        /// CancelCurrentItemAsync.
        /// </summary>
        public FullSubProject CurrentItem { 
            get { 
                return currentItem; 
            } 
            set
            {
                if (currentItem != null)
                {
                    currentItem.ClearEvents();
                }
                SetProperty(ref currentItem, value);
            }
        }
        public FullProject CurrentProject
        {
            get
            {
                return currentProject;
            }
            set
            {
                // Null counts as a change even when the old value was also null, so resetting
                // always empties the subproject list. The check is computed before SetProperty,
                // because afterwards the field already equals value.
                var changed = currentProject != value || value == null;
                SetProperty(ref currentProject, value);
                // Add rights follow the new project's CanEdit flag here. Later item loads or
                // project lookups may overwrite them.
                AllowAddSubProject = currentProject != null && currentProject.CanEdit;
                if (changed)
                {
                    // Emptying the list makes the next Subprojects read rebuild it from the new
                    // project's children.
                    subprojects.Clear();
                }
            }
        }

        public bool AllowAddSubProject
        {
            get
            {
                return allowAddSubProject;
            }
            private set
            {
                SetProperty(ref allowAddSubProject, value);
            }
        }

        public ObservableCollection<INamed> Subprojects { 
            get
            {
                // Rebuilds when the list is missing, empty, or stale. For example, if the list
                // holds 3 entries but the cache's sync time differs from syncTimeSubProjects, it
                // is cleared and refilled. An empty list is rebuilt on every read, so a project
                // with no subprojects is scanned again each time.
                if (subprojects == null || subprojects.Count == 0 || syncTimeSubProjects != cache.SyncTimeSubProject)
                {
                    syncTimeSubProjects = cache.SyncTimeSubProject;
                    if (subprojects == null)
                    {
                        subprojects = new ObservableCollection<INamed>();
                    }
                    else
                    {
                        // Cleared in place, so the collection object already handed out stays the
                        // same one.
                        subprojects.Clear();
                    }
                
                    if (CurrentProject != null && CurrentProject.Id > 0)
                    {
                        // Children are taken from the matching entry in Projects, which is indexed
                        // like a list of its subprojects (Count and parent[i]). If the current
                        // project is missing from the filtered Projects list, the result stays
                        // empty.
                        var parent = Projects.FirstOrDefault(x => x.Id == CurrentProject.Id) as MidaTo.Shared.Models.Projects.Project;
                        if (parent != null)
                        {
                            var count = parent.Count;
                            for (int i = 0; i < count; i++)
                            {
                                subprojects.Add(parent[i]);
                            }
                        }
                    }
                }
                return subprojects; 
            }
            set
            {
                SetProperty(ref subprojects, value);
            }
        }

        public ObservableCollection<INamed> Projects {
            get
            {
                // Same rebuild rule as Subprojects: missing, empty, or the cache's project sync
                // time has changed.
                if (projects == null || projects.Count == 0 || syncTimeProjects != cache.SyncTimeProject)
                {
                    IEnumerable<MidaTo.Shared.Models.Projects.Project> filter = null;
                    // A DepartmentId above 1 selects projects flagged ShowInRegistrations. A value
                    // of 1 or less selects active projects.
                    if (RegistrationRules.Instance.DepartmentId > 1)
                    {
                        filter = cache.Projects.Where(x => x.ShowInRegistrations);
                    }   
                    else
                    {
                        filter = cache.Projects.Where(x => x.IsActive);
                    }
                    // Unlike Subprojects, a new collection is built here, so earlier references
                    // keep their old contents.
                    projects = new ObservableCollection<INamed>(filter);
                    syncTimeProjects = cache.SyncTimeProject;
                }
                return projects; 
            }
        }

        public bool SimpleUser { get; set; }

        #region singleton

        /// <summary>
        /// Double-checked locking on syncRoot creates the instance once.
        /// </summary>
        public static SubProjectsViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new SubProjectsViewModel();
                    }
                }
                // Every read of Instance also registers it as Settings' top listener, so merely
                // touching Instance changes that setting.
                Settings.Instance.TopListener = instance;
                return instance;
            }
        }

        #endregion

        /// <summary>
        /// Invariant culture is used for the case-insensitive substring matches in
        /// ContextAwareCollection, so filtering does not vary with the device locale.
        /// </summary>
        private System.Globalization.CultureInfo culture = CultureInfo.InvariantCulture;

        private SubProjectsViewModel()
        {
            Reset();
        }

        /// <summary>
        /// Empties both lists in place, or creates them on the first run, so the getters rebuild on
        /// their next read. It then subscribes to the broker's network notifications. It runs from
        /// the constructor and from Clear.
        /// </summary>
        private void Reset()
        {
            if (subprojects != null)
            {
                subprojects.Clear();
            }
            else
            {
                subprojects = new ObservableCollection<INamed>();
            }
            if (projects != null)
            {
                projects.Clear();
            }
            else
            {
                projects = new ObservableCollection<INamed>();
            }

            Broker.Subscribe(this, NotificationType.NetworkConditionsChanged, NotificationType.NetworkConnectionChanged);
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

        #region public async

        /// <summary>
        /// Starts a new unsaved subproject (Id 0), attached to currentProject when one is set. It
        /// then runs the item through SetCurrentItemAsync, which also fetches a number for it when
        /// it has a project.
        /// </summary>
        public async Task<FullSubProjectResult> CreateProjectItemAsync()
        {
            var result = new FullSubProjectResult();
            var newSubProject = new FullSubProject();
            if (currentProject != null)
            {
                newSubProject.Project = currentProject;
            }

            return await SetCurrentItemAsync(newSubProject);
        }

        /// <summary>
        /// An item with Id above 0 is reloaded from the server by Id, and only its Id is used. An
        /// item with Id 0 becomes current as is. A non-OK fetch returns early, leaving the previous
        /// item in currentItem with tracking off and its events cleared.
        /// </summary>
        public async Task<FullSubProjectResult> SetCurrentItemAsync(FullSubProject item)
        {
            // The old snapshot is dropped and the old item detached before loading, so nothing
            // compares against or reports changes for the previous item.
            if (backup != null)
            {
                backup = null;
            }
            if (currentItem != null)
            {
                currentItem.IsTracking = false;
                currentItem.ClearEvents();
            }
            if (item == null)
            {
                // The null check comes after the old item has been detached, so a null argument
                // still leaves the previous item untracked before throwing.
                throw new ArgumentNullException("cannot set CurrentItem as null");
            }
            FullSubProjectResult result = new FullSubProjectResult()
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };
            // GetSubProjectByIdAsync assigns currentItem itself on success.
            if (item.Id > 0)
            {
                result = await GetSubProjectByIdAsync(item.Id);
            }
            else
            {
                currentItem = item;
            }

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                return result;
            }
            // A number is requested only for an unsaved item that already has a project.
            // GetSubProjectNumber writes Number too. This copy repeats it only on OK.
            if (currentItem.Id == 0 && currentItem.Project != null)
            {
                var numResult = await GetSubProjectNumber();
                if (numResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    currentItem.Number = numResult.Number;
                }
            }
            // When exactly one project is visible, it is assigned automatically as a lightweight
            // FullProject copy. A set CurrentProject overrides this further down.
            if (Projects.Count == 1)
            {
                var proj = Projects[0] as MidaTo.Shared.Models.Projects.Project;
                if (proj != null)
                {
                    currentItem.Project = new FullProject()
                    {
                        Id = proj.Id,
                        Name = proj.Name,
                        CanEdit = proj.CanEdit
                    };
                }
            }
            // Passed by reference, so the rules may replace the currentItem instance itself.
            RegistrationRules.Instance.ObeyToRules(ref currentItem, true);

            // Administrators and Super users are always privileged. Other users take CanEdit from
            // a fetch of the argument item's project. A failed fetch, or no project, leaves them
            // unprivileged.
            bool privileged = false;
            var role = Settings.Instance.UserObject.User.Role;
            if (role == Role.Administrator || role == Role.Super)
            {
                privileged = true;
            }
            else if (item.Project != null)
            {
                var projRes = await ProjectsViewModel.Instance.GetProjectByIdAsync(item.Project.Id);
                if (projRes.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var proj = projRes.Project;
                    privileged = proj.CanEdit;
                }
            }
            // One flag drives four settings: the item's PrivilegedUser, AllowAddSubProject, the
            // project's CanEdit and ShowHours. A non-editor therefore sees neither hours nor the
            // add option.
            currentItem.PrivilegedUser = privileged;
            this.AllowAddSubProject = privileged;
            if (currentItem.Project != null)
            {
                currentItem.Project.CanEdit = privileged;
            }
            currentItem.ShowHours = privileged;

            // CurrentProject takes precedence over both the single-project default and the loaded
            // item's own project.
            if (CurrentProject != null)
            {
                currentItem.Project = CurrentProject;
            }

            // Order matters here. Descriptors are filled first, then the clone is taken, so the
            // backup equals the item as shown. The clone is handed to the item, and tracking is
            // switched on last, so only later edits count as changes.
            FillDescriptors();
            backup = (FullSubProject)currentItem.Clone();
            currentItem.SetBackup(ref backup);
            currentItem.IsTracking = true;
            OnPropertyChanged("SaveText");
            return result;
        }

        /// <summary>
        /// An id above 0 loads from the server. Zero or a negative id goes through
        /// CreateProjectItemAsync, which runs the full item setup; rules, privileges and backup are
        /// then applied again on top. On the id path, CurrentProject and the single-project default
        /// are not applied.
        /// </summary>
        public async Task<FullSubProjectResult> SetCurrentItemAsync(int id = 0)
        {
            if (backup != null)
            {
                backup = null;
            }
            if (currentItem != null)
            {
                currentItem.IsTracking = false;
                currentItem.ClearEvents();
            }

            FullSubProjectResult result = new FullSubProjectResult()
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };
            if (id > 0)
            {
                result = await GetSubProjectByIdAsync(id);
            }
            else
            {
                result = await CreateProjectItemAsync();
            }
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Guards the case where no item has ended up loaded despite an OK status.
                if (currentItem != null)
                {
                    RegistrationRules.Instance.ObeyToRules(ref currentItem, true);

                    bool privileged = false;
                    var role = Settings.Instance.UserObject.User.Role;
                    if (role == Role.Administrator || role == Role.Super)
                    {
                        privileged = true;
                    }
                    else if (currentItem.Project != null)
                    {
                        var projRes = await ProjectsViewModel.Instance.GetProjectByIdAsync(currentItem.Project.Id);
                        if (projRes.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var proj = projRes.Project;
                            privileged = proj.CanEdit;
                        }
                    }
                    currentItem.PrivilegedUser = privileged;
                    this.AllowAddSubProject = privileged;
                    if (currentItem.Project != null)
                    {
                        currentItem.Project.CanEdit = privileged;
                    }
                    currentItem.ShowHours = privileged;

                    FillDescriptors();
                    backup = (FullSubProject)currentItem.Clone();
                    currentItem.SetBackup(ref backup);
                    currentItem.IsTracking = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Adds descriptors for Name and Number on the current item's runtime type after the base
        /// ones. It reads currentItem, so it is called only once an item is loaded.
        /// </summary>
        protected override void FillDescriptors()
        {
            base.FillDescriptors();
            Type type = currentItem.GetType();
            string name = string.Empty;
            name = GetPropertyName( () => currentItem.Name );
            GetDescriptor( ref name, ref type, null );
            name = GetPropertyName( () => currentItem.Number );
            GetDescriptor( ref name, ref type, null );
        }

        /// <summary>
        /// Validates with the registration rules before anything is sent. An invalid item returns
        /// NotAcceptable, with the validation code in Id. A null current item throws.
        /// </summary>
        public async Task<SaveSubProjectResult> SaveCurrentItemAsync()
        {
            var result = new SaveSubProjectResult();
            if (currentItem == null)
            {
                throw new Exception("Current subproject is null!");
            }
            ValidationResult vResult = null;
            // Both arguments are passed by reference, so validation may create vResult and may
            // replace currentItem.
            RegistrationRules.Instance.Validate(ref vResult, ref currentItem);
            if (vResult != null && !vResult.Valid)
            {
                result.Title = StringService.Error;
                result.Error = vResult.Error;
                result.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
                result.Id = vResult.Code;
                return result;
            }

            // A successful save is followed by a reload: an item with an Id is refetched through a
            // forced cancel. Otherwise both lists are refreshed, a new blank item is started, and
            // ProjectsViewModel's subproject count goes up by one.
            result = await dManager.SaveSubProjectItemAsync(this.currentItem);
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (currentItem.Id > 0)
                {
                    // force skips the unsaved-changes check. preserveRegistration reloads the item
                    // from the server by the backup's Id, which also refreshes the backup.
                    await CancelCurrentItemAsync(true, true);
                }
                else
                {
                    await GetSubprojectsAsync(true);
                    await GetProjectsAsync(true);
                    await CreateProjectItemAsync();
                    ProjectsViewModel.Instance.SubProjectCount++;
                }
            }
            return result;
        }

        /// <summary>
        /// A null current item returns OK with nothing done. Without force, any difference from the
        /// backup returns MultipleChoices with a warning. For example, after renaming, (false,
        /// false) warns and (false, true) sets CurrentItem to null.
        /// </summary>
        public async Task<BaseResult> CancelCurrentItemAsync(bool preserveRegistration = false, bool force = false)
        {
            var result = new BaseResult()
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };

            if (this.currentItem == null)
            {
                return result;
            }
            // Equals against the backup is the only unsaved-change test.
            if (!force && !this.currentItem.Equals(this.backup))
            {
                result.StatusCode = System.Net.HttpStatusCode.MultipleChoices;
                result.Title = StringService.Warning;
                result.Error = StringService.RegisterNotSaved;
                return result;
            }

            // preserveRegistration reloads a saved item from the server through its backup, or
            // replaces an unsaved one with a fresh blank item. Otherwise the item is dropped
            // through the setter, which clears its events.
            if (preserveRegistration)
            {
                if (currentItem.Id > 0)
                {
                    await SetCurrentItemAsync(backup);
                }
                else
                {
                    await CreateProjectItemAsync();
                }
            }
            else
            {
                CurrentItem = null;
            }
            return result;
        }

        /// <summary>
        /// Loading is set here and switched off again by the load methods it starts.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync()
        {
            this.Loading = true;
            var tasks = new List<Task<BaseResult>>();
            tasks.Add(GetProjectsAsync(false));
            tasks.Add(GetSubprojectsAsync(false));
            // Projects and subprojects load concurrently. The first non-OK result is returned in
            // list order, projects first. In that case SimpleUser and the picker list are left
            // unset.
            var results = await Task.WhenAll(tasks);
            for (int i = 0; i < results.Length; i++)
            {
                if (results[i].StatusCode != System.Net.HttpStatusCode.OK)
                {
                    return results[i];
                }
            }
            // The picker starts as an empty list until a CollectionContext is chosen.
            SimpleUser = RegistrationRules.Instance.SimpleUser;
            contextAwareCollection = new ObservableCollection<INamed>();
            return new BaseResult()
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };
        }

        /// <summary>
        /// Reading Subprojects in the check may itself rebuild the list from the cache. A non-empty
        /// list returns OK at once unless force is set.
        /// </summary>
        public async Task<BaseResult> GetSubprojectsAsync(bool force = false)
        {
            var result = new SubProjectsResult();
            if (Subprojects != null && Subprojects.Count > 0 && !force)
            {
                Loading = false;
                result.StatusCode = System.Net.HttpStatusCode.OK;
                return result;
            }
            Loading = true;

            // -1 is sent when forced or when there is no current project with a positive Id.
            // Otherwise the current project's Id is sent.
            int projId = -1;
            if (CurrentProject != null && CurrentProject.Id > 0 && !force)
            {
                projId = CurrentProject.Id;
            }
            // The cache is refreshed here, and the local list is only cleared. The Subprojects
            // getter refills it on the next read, which the change notification below prompts.
            result = await cache.GetSubprojectsAsync(projId);
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                subprojects.Clear();
            }
            Loading = false;
            OnPropertyChanged("Subprojects");
            return result;
        }

        /// <summary>
        /// Sets Loading around the fetch and raises CurrentItem whether or not the fetch succeeded.
        /// </summary>
        private async Task<FullSubProjectResult> GetSubProjectByIdAsync(int id)
        {
            var result = new FullSubProjectResult();
            this.Loading = true;
            result = await dManager.GetSubProjectByIdAsync(id);
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Writes the field directly, bypassing the setter, so no events are cleared here.
                // Callers detach the old item beforehand.
                currentItem = result.FullSubProject;
            }
            OnPropertyChanged("CurrentItem");
            this.Loading = false;
            return result;
        }

        /// <summary>
        /// Project id 0 is sent when there is no item or no project. The returned number is written
        /// to currentItem whatever the status.
        /// </summary>
        public async Task<ProjectNumberResult> GetSubProjectNumber()
        {
            var result = await dManager.GetProjectNumberAsync(currentItem != null && currentItem.Project != null ? currentItem.Project.Id : 0);
            currentItem.Number = result.Number;
            return result;
        }

        /// <summary>
        /// The setter resets the selection, switches context, clears the search term, and rebuilds
        /// the picker from a copy of Projects or Subprojects. In the Projects context it preselects
        /// the current item's project. For example, if the item's project has Id 7 and sits at
        /// index 2 in Projects, the index becomes 2. The SubProjects context never preselects.
        /// </summary>
        public CollectionContext CollectionContext
        {
            get
            {
                return collectionContext;
            }
            set
            {
                contextAwareSelectedIndex = -1;
                OnPropertyChanged("ContextAwareSelectedIndex");
                collectionContext = value;
                // Goes through the setter, so it takes effect only if the last accepted term was
                // not already empty, ignoring case.
                ContextAwareSearchTerm = string.Empty;
                INamed targetItem = null;
                switch (collectionContext)
                {
                    case CollectionContext.Projects:

                        ContextAwareCollection = new ObservableCollection<INamed>(Projects);
                        // -1 stands in when there is no item or project, so normally nothing
                        // matches and nothing is preselected.
                        targetItem = Projects.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.Project == null ? -1 : currentItem.Project.Id));
                        break;

                    case CollectionContext.SubProjects:

                        ContextAwareCollection = new ObservableCollection<INamed>(Subprojects);
                        break;

                    default:

                        ContextAwareCollection = new ObservableCollection<INamed>();
                        break;
                }
                GC.Collect(1, GCCollectionMode.Forced);
                if (contextAwareCollection == null || targetItem == null)
                {
                    contextAwareSelectedIndex = -1;
                }
                else
                {
                    // The copy holds the same object references as Projects, so IndexOf finds the
                    // matched entry.
                    contextAwareSelectedIndex = contextAwareCollection.IndexOf(targetItem);
                }
                OnPropertyChanged("ContextAwareSelectedIndex");

            }
        }

        /// <summary>
        /// Maps the entry picked in the possibly filtered list back to its position in the full
        /// list by Id, because filtered indexes differ. For example, a search leaves two entries;
        /// picking index 1 with Id 12, which sits at index 5 in Projects, uses Projects[5].
        /// </summary>
        public int ContextAwareSelectedIndex
        {
            get
            {
                return contextAwareSelectedIndex;
            }
            set
            {
                // Negative values are ignored, so the view cannot clear the selection through this
                // setter.
                if (value < 0) return;
                
                SetProperty(ref contextAwareSelectedIndex, value);
                if (value > -1)
                {
                    // Read through the getter, so with a search term this is the filtered list,
                    // recomputed now.
                    var contextItem = ContextAwareCollection[contextAwareSelectedIndex];
                    ObservableCollection<INamed> oc = null;
                    int index = -1;
                    switch (collectionContext)
                    {
                        case CollectionContext.Projects:
                            oc = new ObservableCollection<INamed>(Projects);
                            break;
                        case CollectionContext.SubProjects:
                            oc = new ObservableCollection<INamed>(Subprojects);
                            break;
                    }
                    if (oc != null)
                    {
                        // Matched by Id, not by reference, because the filtered view is rebuilt on
                        // every read.
                        var targetItem = oc.FirstOrDefault(x => x.Id == contextItem.Id);
                        if(targetItem != null)
                        {
                            index = oc.IndexOf(targetItem);
                        }
                    }


                    if (index > -1)
                    {
                        switch (collectionContext)
                        {
                            case CollectionContext.Projects:
                                // The item gets a lightweight copy of the chosen project.
                                // Administrators and Super users get add rights immediately.
                                var proj = Projects[index] as MidaTo.Shared.Models.Projects.Project;
                                if (proj != null)
                                {
                                    currentItem.Project = new FullProject()
                                    {
                                        Id = proj.Id,
                                        Name = proj.Name,
                                        CanEdit = proj.CanEdit
                                    };

                                    var dosSearch = true;
                                    if (Settings.Instance.UserObject != null)
                                    {
                                        var role = Settings.Instance.UserObject.User.Role;
                                        if (role == Role.Administrator || role == Role.Super)
                                        {
                                            AllowAddSubProject = true;
                                            dosSearch = false;
                                        }
                                    }

                                    // Other users trigger a project lookup that is not awaited. It
                                    // sets AllowAddSubProject and toggles LoadingProject when it
                                    // completes.
                                    if (dosSearch)
                                    {
#pragma warning disable 4014
                                        GetProjectByIdAsync(proj.Id);
#pragma warning restore 4014
                                    }
                                }
                                break;
                            // Picking a subproject only copies its Id into the current item.
                            // Nothing is reloaded.
                            case CollectionContext.SubProjects:
                                var subpro = Subprojects[index];
                                if (subpro != null)
                                {
                                    currentItem.Id = subpro.Id;
                                }
                                break;
                        }
                        // Fields are written directly, so the search term and selection reset
                        // without change notifications, and the next pick starts from -1.
                        contextAwareSearchTerm = string.Empty;
                        contextAwareSelectedIndex = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Changes are detected case-insensitively against the last accepted term. For example, if
        /// the last term is "Abc", a new "abc" is ignored and the field keeps "Abc".
        /// </summary>
        public string ContextAwareSearchTerm
        {
            get
            {
                return contextAwareSearchTerm;
            }
            set
            {
                // On a real change, ContextAwareCollection is raised, so the view re-reads the
                // filtered list.
                if (string.Compare(lastContextAwareSearchTerm, value, true) != 0)
                {
                    SetProperty(ref contextAwareSearchTerm, value);
                    OnPropertyChanged("ContextAwareCollection");
                    lastContextAwareSearchTerm = contextAwareSearchTerm;
                }
            }
        }

        /// <summary>
        /// An empty term returns the stored list itself. Any other term builds a new collection on
        /// every read.
        /// </summary>
        public ObservableCollection<INamed> ContextAwareCollection
        {
            get
            {
                if (string.IsNullOrEmpty(contextAwareSearchTerm))
                {
                    return contextAwareCollection;
                }
                // Projects match by Name or, when the entry is a ProjectBase with a Number, by
                // Number. Other contexts match by Name only.
                if (collectionContext == CollectionContext.Projects)
                {
                    return new ObservableCollection<INamed>(from INamed x in contextAwareCollection 
                                where culture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0 ||
                                    (x as ProjectBase)?.Number != null && culture.CompareInfo.IndexOf((x as ProjectBase).Number, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0
                                select x);
                }
                return new ObservableCollection<INamed>(from INamed x in contextAwareCollection 
                            where culture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0
                            select x);
            }
            // The selection field is reset silently when a new list is assigned.
            set
            {
                SetProperty(ref contextAwareCollection, value);
                contextAwareSelectedIndex = -1;
            }
        }

        #endregion  //  public async

        #region Project

        /// <summary>
        /// Besides the property change, it raises ProjectLoadingStateChanged. It is set around
        /// GetProjectByIdAsync.
        /// </summary>
        public bool LoadingProject
        {
            get
            {
                return loadingProject;
            }
            private set
            {
                SetProperty(ref loadingProject, value);
                RaiseLoadingProject(loadingProject);
            }
        }

        public event OnLoadingStateChanged ProjectLoadingStateChanged;

        void RaiseLoadingProject(bool loadingProject) 
        {
            // The handler is copied to a local first, so an unsubscribe between the check and the
            // call cannot leave a null delegate.
            var localEvent = ProjectLoadingStateChanged;
            if(localEvent != null)  localEvent(loadingProject);
        }

        #endregion  //  Project

        #region Context aware

        #region Public async

        /// <summary>
        /// With no context set, it returns NotAcceptable. Otherwise it force-reloads the list for
        /// the current context and rebuilds the picker.
        /// </summary>
        public async Task<BaseResult> RefreshContextAwareCollectionAsync()
        {
            var result = new BaseResult();
            if (collectionContext == CollectionContext.None)
            {
                result.StatusCode = System.Net.HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = "CollectionContext has not been set on ViewModel";
                return result;
            }
            switch (collectionContext)
            {
                case CollectionContext.Projects:
                    result = await GetProjectsAsync(true);
                    break;
                case CollectionContext.SubProjects:
                    result = await GetSubprojectsAsync(true);
                    break;
                default:
                    result.StatusCode = System.Net.HttpStatusCode.NotModified;
                    break;
            }
            // The term is saved first, because reassigning CollectionContext clears it. For
            // example, with "ab" typed, the setter sets "" and then "ab" is restored; both pass
            // the change check.
            string term = ContextAwareSearchTerm;
            CollectionContext = collectionContext;
            ContextAwareSearchTerm = term;

            return result;
        }

        /// <summary>
        /// AllowAddSubProject follows the returned project's CanEdit. It is false on failure or
        /// when no project is returned.
        /// </summary>
        public async Task<ProjectItemResult> GetProjectByIdAsync(int id)
        {
            var result = new ProjectItemResult();
            LoadingProject = true;
            result = await dManager.GetProjectByIdAsync(id);
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                AllowAddSubProject = result.Project != null && result.Project.CanEdit;
            }
            else
            {
                AllowAddSubProject = false;
            }
            LoadingProject = false;
            return result;
        }

        #endregion //  Public async

        #region internal

        /// <summary>
        /// Reading Projects in the check may itself rebuild the list from the cache. A non-empty
        /// list returns OK unless force is set.
        /// </summary>
        public async Task<BaseResult> GetProjectsAsync(bool force = false)
        {
            Loading = true;
            BaseResult result = new BaseResult();
            if(Projects.Count > 0 && !force)
            {
                Loading = false;
                result.StatusCode = System.Net.HttpStatusCode.OK;
                return result;
            }
            result = await cache.GetProjectsAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // After the cache is refreshed, the local list is cleared so the Projects getter
                // rebuilds it on its next read.
                projects.Clear();
            }
            OnPropertyChanged("Projects");
            Loading = false;
            return result;
        }

        #endregion  //  internal

        #endregion  //  Context aware

        /// <summary>
        /// Null is ignored, so clearing goes through ReSetCurrentProjectForSubprojects. Setting the
        /// same non-null project again keeps the subproject list.
        /// </summary>
        public void SetCurrentProjectForSubprojects(FullProject project)
        {
            if (project != null)
            {
                CurrentProject = project;
            }
        }

        /// <summary>
        /// Assigns null only when a project is set; that assignment empties the subproject list.
        /// </summary>
        public void ReSetCurrentProjectForSubprojects()
        {
            if (CurrentProject != null)
            {
                CurrentProject = null;
            }
        }

        /// <summary>
        /// The type is read before posting. The rebuild and pulse run on the shared synchronization
        /// context, so the collections change there.
        /// </summary>
        protected override void HandleLocalPush(PushNotification message)
        {
            var nType = message.Type;
            ViewModelBase.SynchronizationContext.Post(new SendOrPostCallback((o) =>
            {
                RebuildInternal();

                RaisePulseUpdate(ref nType);
            }), null);
        }

        protected override void HandleLocalizationPush(PushNotification message)
        {
        }

        protected override void HandleRemotePush(PushNotification message)
        {
        }

        /// <summary>
        /// Rebuilds the picker for the current context and returns the list as the current search
        /// term filters it.
        /// </summary>
        public override IList<INamed> Rebuild(bool isMultiChoice)
        {
            RebuildInternal();
            return ContextAwareCollection;
        }

        /// <summary>
        /// Same rebuild as RefreshContextAwareCollectionAsync but without reloading. The term is
        /// saved because the CollectionContext setter clears it.
        /// </summary>
        private void RebuildInternal()
        {
            string term = ContextAwareSearchTerm;
            CollectionContext = collectionContext;
            ContextAwareSearchTerm = term;
        }
    }
}
