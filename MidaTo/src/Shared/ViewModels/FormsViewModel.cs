/*
 * Serves a shared view model for the forms screens. It supplies the project, order, sub-project,
 * machine, category and permission lists that pickers show, holds the form being edited and its
 * filters, and loads, saves and closes forms through the data manager and cache. Most list
 * properties are lazy copies of CollectionCache that rebuild when empty or when a cache sync time
 * moves, so many loaders refresh the cache and then clear the local copy. CollectionContext
 * chooses the list that ContextAwareCollection shows, and ContextAwareSelectedIndex writes a pick
 * into CurrentItem, Filter, TempFilter or CurrentControl. GetInitializeAsync sets the mode, type
 * and filters that later calls read.
 */
namespace MidaTo.Shared.ViewModels
{
    using Helpers;
    using LocalCache;
    using Models;
    using Models.Forms;
    using Models.Forms.ControlsV2;
    using Models.Machines;
    using Models.Orders;
    using Models.Projects;
    using Models.PushNotifications;
    using Models.Results;
    using Models.Results.Forms;
    using Models.Results.Goods;
    using Models.Results.Machines;
    using Models.Results.Permissions;
    using Models.Results.Projects;
    using Models.UserObject;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Derives from PushListenerViewModel and overrides its push handlers and its Clear, Refresh,
    /// ResetIntermidiateViewState and Rebuild hooks. The private constructor and Instance give a
    /// single object shared by every forms screen. CurrentItem, the filters and the category trail
    /// therefore persist between screens until Reset runs.
    /// </summary>
    public class FormsViewModel : PushListenerViewModel
    {
        #region Events

        /// <summary>
        /// Raised inside SaveCurrentItemAsync after a save whose response held records. It fires
        /// once image, signature and e-mail handling has finished, but before the result message is
        /// filled in. Sender and arguments are both null, so handlers can only react to the event
        /// itself.
        /// </summary>
        public event EventHandler ItemSaved;

        #endregion

        #region Props

        #region Backing Fields
        /// <summary>
        /// Unfiltered source behind ContextAwareCollection. Only the CollectionContext setter and
        /// the ContextAwareCollection setter replace it. The getter filters it by the search term
        /// without changing it.
        /// </summary>
        private ObservableCollection<INamed> contextAwareCollection;
        /// <summary>
        /// Index into the view currently shown, which may be search-filtered. The setter never
        /// stores a negative value.
        /// </summary>
        private int contextAwareSelectedIndex;
        /// <summary>
        /// Written directly by GetInitializeAsync. ProcessBackStepsAsync reads it to decide whether
        /// the draft tree must be reloaded after a save.
        /// </summary>
        private Models.Forms.FormType currentFormType;
        /// <summary>
        /// Copy of filter taken after each successful GetSubmittedFormsAsync and after each
        /// CancelFilterAsync. CancelFilterAsync restores filter from a clone of it.
        /// </summary>
        private SubmittedFormsFilter filterBackup;
        /// <summary>
        /// Draft counterpart of filterBackup. GetTemporaryFormsAsync and CancelTempFilterAsync
        /// refresh it, and CancelTempFilterAsync restores tempFilter from a clone of it.
        /// </summary>
        private FormsFilter tempFilterBackup;
        /// <summary>
        /// Backing list for Projects. Clearing it is how GetProjectsAsync and the Projects and
        /// ControlProjects contexts make the next Projects read rebuild from CollectionCache and
        /// orders.
        /// </summary>
        private ObservableCollection<ProjectBase> localProjects;
        /// <summary>
        /// Orders loaded by GetOrdersAsync, with names already prefixed by '*'. Reset keeps this
        /// instance and clears it. Projects and ProjectsWithTempForms read it but never reload it.
        /// </summary>
        private ObservableCollection<ProjectBase> orders;
        /// <summary>
        /// Flat list of every cached sub-project, behind the private SubProjects property.
        /// GetSubprojectsAsync either patches it for one project or clears it to force a full
        /// reload.
        /// </summary>
        private ObservableCollection<INamed> subProjects;
        /// <summary>
        /// Sub-projects of CurrentItem's project. It is cleared in place rather than replaced, so a
        /// view bound to it keeps the same instance.
        /// </summary>
        private ObservableCollection<INamed> currentSubprojects;
        /// <summary>
        /// Sub-projects of the submitted-forms filter's project, filled by CurrentFilterSubprojects
        /// and shown in the FilterSubProject picker.
        /// </summary>
        private ObservableCollection<INamed> currentFilterSubprojects;
        /// <summary>
        /// Sub-projects of the project held by CurrentControl when that element is a projects list,
        /// filled by CurrentControlSubProjects.
        /// </summary>
        private ObservableCollection<INamed> currentControlSubProjects;
        /// <summary>
        /// Index stored by CurrentProjectIndex. It is -1 when the last value assigned was outside
        /// the project list.
        /// </summary>
        private int currentProjectIndex;
        private Dictionary<int, List<SubProject>> refreshCache;
        /// <summary>
        /// Full machine list behind Machines. GetMachinesAsync refills it directly, and the getter
        /// rebuilds it from CollectionCache when it is empty or stale.
        /// </summary>
        private ObservableCollection<INamed> machines;
        /// <summary>
        /// Machines of CurrentMachineCategory, rebuilt only by FilterMachines. Machines returns
        /// this list instead of the full one whenever a real category is selected.
        /// </summary>
        private ObservableCollection<INamed> filteredMachines;
        /// <summary>
        /// Selectable machine categories behind SelectableMachineCategories, with the synthetic
        /// 'All' entry always at index 0 after a rebuild.
        /// </summary>
        private ObservableCollection<INamed> machineCategories;
        /// <summary>
        /// Permission entries behind UserPermissions. They are the source of the employee picker
        /// and carry its selection flags.
        /// </summary>
        private ObservableCollection<INamed> userPermissions;
        /// <summary>
        /// Starts at None. Reset sets it back to None, and GetInitializeAsync writes the chosen
        /// mode here without a change notification.
        /// </summary>
        private Models.Forms.FormsMode mode = Models.Forms.FormsMode.None;
        /// <summary>
        /// Form categories in project mode, behind ProjectCategories.
        /// </summary>
        private ObservableCollection<FormCategory> projectCategories;
        /// <summary>
        /// Form categories in machine mode, behind MachineCategories.
        /// </summary>
        private ObservableCollection<FormCategory> machinesCategories;
        /// <summary>
        /// Draft tree grouped by project, behind ProjectsWithTempForms.
        /// GetItemsWithTemporaryFormsAsync clears it after a successful fetch.
        /// </summary>
        private ObservableCollection<FormCategory> projectsWithTempForms;
        /// <summary>
        /// Draft tree grouped by machine, behind MachinesWithTempForms.
        /// </summary>
        private ObservableCollection<FormCategory> machinesWithTempForms;
        /// <summary>
        /// Projects used as the top level of navigation when FormProjectView is on, behind
        /// FormsProjects.
        /// </summary>
        private ObservableCollection<FormCategory> formsProjects;
        private FormCategory currentCategory;
        private Models.Machines.MachineCategory currentMachineCategory;
        /// <summary>
        /// Submitted forms listed in project mode. SubmittedForms returns this list for every mode
        /// except Machine.
        /// </summary>
        private ObservableCollection<Form> submittedFormsForProjects;
        /// <summary>
        /// Submitted forms listed in machine mode. Because there are two lists, switching mode
        /// shows the other mode's last loaded pages.
        /// </summary>
        private ObservableCollection<Form> submittedFormsForMachines;
        private ObservableCollection<Form> temporaryForms;
        /// <summary>
        /// Form definitions behind FormsDefinitions. ProcessBackStepsAsync looks up a saved form's
        /// definition here to start a new blank form.
        /// </summary>
        private ObservableCollection<FormDefinition> formsDefinitions;
        /// <summary>
        /// The form being edited. It is a field so RegistrationRules can take it by ref. Several
        /// methods write it directly, which raises no change notification.
        /// </summary>
        private Form currentItem;
        private SubmittedFormsFilter filter;
        private FormsFilter tempFilter;
        /// <summary>
        /// Clone of the current item taken at the end of SetCurrentItemAsync and handed to the form
        /// through SetBackup, so that unsaved edits can be detected later.
        /// </summary>
        private Form backup;
        /// <summary>
        /// Trail of category Ids from the root down to CurrentCategory. GetInitializeAsync replaces
        /// it with an empty list, SetCurrentCategoryAsync pushes onto it, and BackCategory and
        /// ProcessBackStepsAsync pop from it.
        /// </summary>
        private List<int> categoryQueue;
        /// <summary>
        /// Clone of the last save response that returned records. RetryImageUpload needs it, and
        /// SetCurrentItemAsync sets it back to null whenever a form is opened.
        /// </summary>
        private SaveFormResult lastSaveResult;
        /// <summary>
        /// Each field holds the cache sync time seen when the matching list was last rebuilt. A
        /// getter compares its value with ViewModelBase.cache and rebuilds on any difference, so a
        /// cache reload is picked up on the next read. syncTimeSubProjects is shared by SubProjects
        /// and the three sub-project getters.
        /// </summary>
        private DateTime syncTimeFormsDefinitions, syncTimeFormsProjectCategories, syncTimeFormsMachineCategories, syncTimeMachineCategories, syncTimeFormsProjects,
            syncTimeProjectsWithTempForms, syncTimeMachinesWithTempForms, syncTimeMachines, syncTimePermissions, syncTimeProjects, syncTimeSubProjects;
        #endregion

        /// <summary>
        /// The single instance, created lazily by Instance.
        /// </summary>
        private static FormsViewModel instance;

        /// <summary>
        /// Set through the field by GetInitializeAsync, so reading it gives the form type of the
        /// last initialization.
        /// </summary>
        public FormType CurrentFormType
        {
            get { return currentFormType; }
            private set { SetProperty(ref currentFormType, value); }
        }

        /// <summary>
        /// Creates the instance on first access. The constructor calls Reset, so the first read
        /// also creates every collection and subscribes to the broker.
        /// </summary>
        public static FormsViewModel Instance
        {
            get
            {
                //If statement is for thread safety
                if (instance == null)
                {
                    // Double-checked locking: the inner check stops a second thread that waited on
                    // the lock from creating another instance.
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new FormsViewModel();
                        }
                    }
                }

                // Every access makes this instance the top listener.
                Settings.Instance.TopListener = instance;

                return instance;
            }
        }

        /// <summary>
        /// The forms module currently shown. It decides between machine and project lists in
        /// FormsCategories, ItemsTempForms, SubmittedForms and several loaders.
        /// </summary>
        public FormsMode Mode
        {
            get { return mode; }
            private set { SetProperty(ref mode, value); }
        }

        /// <summary>
        /// Root list that RefreshCurrentCategoryAsync and BackCategory replay categoryQueue
        /// against. Each branch returns a lazily rebuilt list, so reading this property can rebuild
        /// one of them.
        /// </summary>
        public ObservableCollection<FormCategory> FormsCategories
        {
            get
            {
                // Machine mode shows machine categories. Project mode shows projects or
                // categories, depending on FormProjectView.
                if (mode == FormsMode.Machine)
                {
                    return MachineCategories;
                }
                else
                {
                    if (RegistrationRules.Instance.FormProjectView == true)
                    {
                        return FormsProjects;
                    }
                    else
                    {
                        return ProjectCategories;
                    }
                }
            }
        }

        /// <summary>
        /// Root of the draft tree for the current mode. BackCategory and ProcessBackStepsAsync
        /// search it by Id to find draft nodes.
        /// </summary>
        public ObservableCollection<FormCategory> ItemsTempForms
        {
            get
            {
                if (mode == FormsMode.Machine)
                {
                    return MachinesWithTempForms;
                }
                else
                {
                    return ProjectsWithTempForms;
                }
            }
        }

        /// <summary>
        /// True only in project mode with FormProjectView on. This is the case in which
        /// FormsCategories returns FormsProjects.
        /// </summary>
        public bool IsProjectCategoryView
        {
            get
            {
                return mode == FormsMode.ProjectMode && RegistrationRules.Instance.FormProjectView;
            }
        }

        #endregion

        private string tempFormsSearchTerm = string.Empty;
        /// <summary>
        /// Private, so Instance is the only way to get an object. Reset creates every collection
        /// that the getters later clear in place.
        /// </summary>
        private FormsViewModel()
        {
            Reset();
        }

        #region Navigation Props

        #region FormsProjects

        public ObservableCollection<FormCategory> FormsProjects
        {
            get
            {
                // This is a lazy reload. The list is rebuilt from CollectionCache when it is empty
                // or when the cache sync time differs from the one seen at the last rebuild.
                // Clearing the list is therefore enough to force a reload on the next read.
                if (formsProjects == null || formsProjects.Count == 0
                    || this.syncTimeFormsProjects != ViewModelBase.cache.SyncTimeFormsProjects)
                {
                    formsProjects = new ObservableCollection<FormCategory>(CollectionCache.Instance.FormsProjects);
                    this.syncTimeFormsProjects = ViewModelBase.cache.SyncTimeFormsProjects;
                }

                return formsProjects;
            }

            private set
            {
                SetProperty(ref this.formsProjects, value);
            }
        }

        private FormControlBase currentControl;
        /// <summary>
        /// Form element that the ControlProjects, ControlSubProjects, ControlMachines and
        /// UserPermissions contexts read and write. SetCurrentItemAsync also points it at
        /// projects-list and machines-list elements while loading a form.
        /// </summary>
        public FormControlBase CurrentControl
        {
            get
            {
                return this.currentControl;
            }

            set
            {
                SetProperty(ref this.currentControl, value);
            }
        }

        /// <summary>
        /// Filters FormsProjects by name with the invariant culture, ignoring case, so the term
        /// 'hall' matches 'Sports Hall'. Each filtered read builds a new collection.
        /// </summary>
        public ObservableCollection<FormCategory> FormsProjectsAwareCollection
        {
            get
            {
                // An empty term returns the FormsProjects list itself rather than a copy.
                if (string.IsNullOrEmpty(formsProjectsSearchTerm))
                {
                    return FormsProjects;
                }
                else
                {
                    // Entries that are selected, or whose Id is int.MinValue, stay visible
                    // whatever the search term is.
                    return new ObservableCollection<FormCategory>(this.FormsProjects.Where(x =>
                        invariantCulture.CompareInfo.IndexOf(x.Name, formsProjectsSearchTerm, CompareOptions.IgnoreCase) >= 0
                        || x.LogicAttributeIsSelected == true
                        || x.Id == int.MinValue));
                }
            }
        }

        /// <summary>
        /// The last term applied. It is kept separately from the backing field, so the setter
        /// compares against what it stored last.
        /// </summary>
        private string lastFormsProjectsSearchTerm = string.Empty;
        private string formsProjectsSearchTerm = string.Empty;
        public string FormsProjectsSearchTerm
        {
            get
            {
                return this.formsProjectsSearchTerm;
            }

            set
            {
                // Terms that differ only in letter case count as equal and do not trigger a change
                // notification.
                if (string.Compare(lastFormsProjectsSearchTerm, value, ignoreCase: true) != 0)
                {
                    SetProperty(ref this.formsProjectsSearchTerm, value);
                    lastFormsProjectsSearchTerm = this.formsProjectsSearchTerm;
                }
            }
        }

        #endregion

        #region MachineCategories

        /// <summary>
        /// Machine category used to narrow Machines. SetCurrentItemAsync resets it to the 'All'
        /// entry, and the MachineCategories context sets it and then calls FilterMachines.
        /// </summary>
        public Models.Machines.MachineCategory CurrentMachineCategory
        {
            get { return currentMachineCategory; }
            set { SetProperty(ref currentMachineCategory, value); }
        }

        #endregion

        #region Categories

        /// <summary>
        /// The category or draft node currently opened. CreateNewAsync reads it to lock new forms
        /// to a project, and GetTemporaryFormsAsync requires it.
        /// </summary>
        public FormCategory CurrentCategory
        {
            get { return currentCategory; }
            set { SetProperty(ref currentCategory, value); }
        }

        #endregion

        #region SubmittedForms
        /// <summary>
        /// Chooses the list for the current mode. GetSubmittedFormsAsync appends to the same list,
        /// so it holds every page fetched since the last forced reload.
        /// </summary>
        public ObservableCollection<Form> SubmittedForms
        {
            get { return mode == FormsMode.Machine ? submittedFormsForMachines : submittedFormsForProjects; }
        }

        public bool FormsOverwiewBottomReached { get; private set; }
        /// <summary>
        /// Set when a page of submitted forms came back shorter than requested, and cleared by a
        /// forced reload.
        /// </summary>
        public bool SubmittedFormsOverwiewBottomReached { get; private set; }
        #endregion

        #region TemporaryForms

        /// <summary>
        /// Draft counterpart of SubmittedFormsOverwiewBottomReached, set and cleared by
        /// GetTemporaryFormsAsync.
        /// </summary>
        public bool TemporaryFormsOverwiewBottomReached { get; private set; }
        #endregion

        #region Users From Permissions

        /// <summary>
        /// Rebuilt from ViewModelBase.cache.Permissions when it is empty or when the permission
        /// sync time moved. Selection flags set by the UserPermissions context live on these
        /// entries.
        /// </summary>
        public ObservableCollection<INamed> UserPermissions
        {
            get
            {
                if (this.userPermissions == null || this.userPermissions.Count == 0
                    || this.syncTimePermissions != ViewModelBase.cache.SyncTimePermissions)
                {
                    this.userPermissions = new ObservableCollection<INamed>(ViewModelBase.cache.Permissions);
                    this.syncTimePermissions = ViewModelBase.cache.SyncTimePermissions;
                }

                return userPermissions;
            }

            private set
            {
                SetProperty(ref this.userPermissions, value);
            }
        }
        #endregion

        #region Machines

        /// <summary>
        /// Rebuilds the full list from CollectionCache.Instance.Machines when it is empty or the
        /// machine sync time moved. It then picks which list to return.
        /// </summary>
        public ObservableCollection<INamed> Machines
        {
            get
            {
                if (this.machines == null || this.machines.Count == 0
                    || this.syncTimeMachines != ViewModelBase.cache.SyncTimeMachines)
                {
                    this.machines = new ObservableCollection<INamed>(CollectionCache.Instance.Machines);
                    this.syncTimeMachines = ViewModelBase.cache.SyncTimeMachines;
                }

                // A real machine category switches this getter to filteredMachines. That list is
                // only filled by FilterMachines, so it must be rerun whenever the category or the
                // machine list changes.
                if (currentMachineCategory != null
                    && currentMachineCategory.Id != -1)
                {
                    return filteredMachines;
                }
                else
                {
                    return machines;
                }
            }

            private set
            {
                SetProperty(ref this.machines, value);
            }
        }

        #endregion

        #region FormsDefinitions

        /// <summary>
        /// Copy of CollectionCache.Instance.FormsDefinitions, rebuilt when empty or when its sync
        /// time moved. GetFormsDefinitionsAsync clears it after a fetch to force a rebuild.
        /// </summary>
        public ObservableCollection<FormDefinition> FormsDefinitions
        {
            get
            {
                if (formsDefinitions == null || formsDefinitions.Count == 0
                    || this.syncTimeFormsDefinitions != ViewModelBase.cache.SyncTimeFormsDefinitions)
                {
                    formsDefinitions = new ObservableCollection<FormDefinition>(CollectionCache.Instance.FormsDefinitions);
                    this.syncTimeFormsDefinitions = ViewModelBase.cache.SyncTimeFormsDefinitions;
                }

                return this.formsDefinitions;
            }

            private set
            {
                SetProperty(ref this.formsDefinitions, value);
            }
        }

        #endregion

        #region ProjectCategories

        /// <summary>
        /// Copy of CollectionCache.Instance.FormsProjectCategories. The FilterCategory contexts
        /// clear it before reading, so the picker always gets a fresh build.
        /// </summary>
        public ObservableCollection<FormCategory> ProjectCategories
        {
            get
            {
                if (this.projectCategories == null || this.projectCategories.Count == 0
                     || this.syncTimeFormsProjectCategories != ViewModelBase.cache.SyncTimeFormsProjectCategories)
                {
                    this.projectCategories = new ObservableCollection<FormCategory>(CollectionCache.Instance.FormsProjectCategories);
                    this.syncTimeFormsProjectCategories = ViewModelBase.cache.SyncTimeFormsProjectCategories;
                }

                return projectCategories;
            }

            private set
            {
                SetProperty(ref this.projectCategories, value);
            }
        }

        #endregion

        #region MachineCategories

        /// <summary>
        /// Machine types used to narrow machine lists. MachineCategories, by contrast, holds the
        /// form categories shown in machine mode.
        /// </summary>
        public ObservableCollection<INamed> SelectableMachineCategories
        {
            get
            {
                if (this.machineCategories == null || this.machineCategories.Count == 0
                     || this.syncTimeMachineCategories != ViewModelBase.cache.SyncTimeMachineCategories)
                {
                    // We have to cast in order to insert 'All'
                    this.machineCategories = new ObservableCollection<INamed>(CollectionCache.Instance.MachineCategories);
                    // Id -1 is the "All" entry that the rest of the class tests for. It always
                    // sits at index 0, which Reset, GetInitializeAsync and SetCurrentItemAsync
                    // depend on when they read element [0].
                    this.machineCategories.Insert(0,
                        new Models.Machines.MachineCategory()
                        {
                            Id = -1,
                            Name = StringService.All
                        });

                    this.syncTimeMachineCategories = ViewModelBase.cache.SyncTimeMachineCategories;
                }

                return machineCategories;
            }

            private set
            {
                SetProperty(ref this.machineCategories, value);
            }
        }

        /// <summary>
        /// Form categories shown in machine mode. Its private setter notifies under the name
        /// FormsMachineCategories rather than this property's name.
        /// </summary>
        public ObservableCollection<FormCategory> MachineCategories
        {
            get
            {
                if (this.machinesCategories == null || this.machinesCategories.Count == 0
                     || this.syncTimeFormsMachineCategories != ViewModelBase.cache.SyncTimeFormsMachineCategories)
                {
                    this.machinesCategories = new ObservableCollection<FormCategory>(CollectionCache.Instance.FormsMachineCategories);
                    this.syncTimeFormsMachineCategories = ViewModelBase.cache.SyncTimeFormsMachineCategories;
                }

                return machinesCategories;
            }

            private set
            {
                SetProperty(ref this.machinesCategories, value, "FormsMachineCategories");
            }
        }
        #endregion

        #region TempFormsWithCategories

        /// <summary>
        /// Draft projects for the draft tree in project mode. The copy and the order marking happen
        /// only on a rebuild, not on every read.
        /// </summary>
        public ObservableCollection<FormCategory> ProjectsWithTempForms
        {
            get
            {
                if (projectsWithTempForms == null || projectsWithTempForms.Count == 0
                    || this.syncTimeProjectsWithTempForms != ViewModelBase.cache.SyncTimeProjectsWithTempForms)
                {
                    // Draft projects that are also orders get a "*" prefix, matching how
                    // GetOrdersAsync marks orders. This applies only in project mode with orders
                    // enabled and the form-project view off.
                    bool buildOrders = this.Mode == FormsMode.ProjectMode
                        && RegistrationRules.Instance.UseOrdersModule
                        && RegistrationRules.Instance.FormProjectView == false;
                    ObservableCollection<FormCategory> tempProjectsWithTempForms = new ObservableCollection<FormCategory>(CollectionCache.Instance.ProjectsWithTempForms);

                    if (buildOrders)
                    {
                        for (int j = 0; j < tempProjectsWithTempForms.Count; j++)
                        {
                            FormCategory tempProject = tempProjectsWithTempForms[j];

                            // Matching uses Id only, so orders must already be loaded; while
                            // orders is empty, no entry is marked. For example, a draft project
                            // 'Hall' whose Id is also an order's shows as '*Hall'.
                            if (this.orders.FirstOrDefault(x => x.Id == tempProject.Id) != null)
                            {
                                tempProject.Name = "*" + tempProject.Name;
                            }
                        }
                    }

                    // The marked list replaces the field and its sync time is recorded, so the
                    // marking runs once per rebuild.
                    this.projectsWithTempForms = tempProjectsWithTempForms;
                    this.syncTimeProjectsWithTempForms = ViewModelBase.cache.SyncTimeProjectsWithTempForms;
                }

                return projectsWithTempForms;
            }

            private set
            {
                SetProperty(ref this.projectsWithTempForms, value);
            }
        }

        /// <summary>
        /// Draft machines for the draft tree in machine mode, rebuilt from CollectionCache when
        /// empty or stale.
        /// </summary>
        public ObservableCollection<FormCategory> MachinesWithTempForms
        {
            get
            {
                if (machinesWithTempForms == null || machinesWithTempForms.Count == 0
                    || this.syncTimeMachinesWithTempForms != ViewModelBase.cache.SyncTimeMachinesWithTempForms)
                {
                    this.machinesWithTempForms = new ObservableCollection<FormCategory>(CollectionCache.Instance.MachinesWithTempForms);
                    this.syncTimeMachinesWithTempForms = ViewModelBase.cache.SyncTimeMachinesWithTempForms;
                }

                return machinesWithTempForms;
            }

            private set
            {
                SetProperty(ref this.machinesWithTempForms, value);
            }
        }
        #endregion

        #region CurrentFormsItem

        /// <summary>
        /// The bound form. The setter notifies, but SetCurrentItemAsync for a stored form and
        /// several helpers write the field instead.
        /// </summary>
        public Form CurrentItem
        {
            get { return currentItem; }
            set { SetProperty(ref currentItem, value); }
        }

        #endregion

        #region AutofilteredCollections
        /// <summary>
        /// An empty term returns the source list itself. Any other term returns a new filtered
        /// collection, so a selection must be mapped back by ContextAwareSelectedIndex.
        /// </summary>
        public ObservableCollection<INamed> ContextAwareCollection
        {
            get
            {
                if (string.IsNullOrEmpty(contextAwareSearchTerm))
                {
                    return this.contextAwareCollection;
                }

                if (collectionContext == FormsCollectionContext.Projects
                    || collectionContext == FormsCollectionContext.FilterProject)
                {
                    // Projects also match on their number, except for the "All" entry (-1).
                    // Selected and int.MinValue entries always stay visible.
                    return new ObservableCollection<INamed>(this.contextAwareCollection.Where(x =>
                        invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0
                        || (((x as ProjectBase)?.Number != null && x.Id != -1
                            && invariantCulture.CompareInfo.IndexOf((x as ProjectBase).Number, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                        || x.LogicAttributeIsSelected == true
                        || x.Id == int.MinValue)));
                }

                // Permissions match on name or selection only. Unlike the other contexts, an entry
                // with Id int.MinValue is not kept.
                if (collectionContext == FormsCollectionContext.UserPermissions)
                {
                    return new ObservableCollection<INamed>(this.contextAwareCollection.Where(x =>
                              invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0
                              || x.LogicAttributeIsSelected == true));
                }

                // All remaining contexts match on name, and keep selected entries and the
                // int.MinValue entry visible.
                return new ObservableCollection<INamed>(this.contextAwareCollection.Where(x =>
                    invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0
                    || x.LogicAttributeIsSelected == true
                    || x.Id == int.MinValue));
            }

            // Replaces the source without raising a change notification.
            set
            {
                this.contextAwareCollection = value;
            }
        }

        /// <summary>
        /// The last applied term, kept so the next value can be compared case-insensitively.
        /// </summary>
        private string lastContextAwareSearchTerm = string.Empty;
        private string contextAwareSearchTerm = string.Empty;
        /// <summary>
        /// A new term also raises ContextAwareCollection, so bound lists refilter as the user
        /// types. Setting string.Empty, as the CollectionContext setter does, shows the whole
        /// source again.
        /// </summary>
        public string ContextAwareSearchTerm
        {
            get
            {
                return this.contextAwareSearchTerm;
            }

            set
            {
                if (string.Compare(lastContextAwareSearchTerm, value, ignoreCase: true) != 0)
                {
                    SetProperty(ref this.contextAwareSearchTerm, value);
                    OnPropertyChanged("ContextAwareCollection");
                    lastContextAwareSearchTerm = this.contextAwareSearchTerm;
                }
            }
        }

        private FormsCollectionContext collectionContext;
        /// <summary>
        /// Choosing a context builds the list the picker shows. SetProperty's result is not
        /// checked, so assigning the current value still rebuilds, and RebuildInternal and
        /// RefreshContextAwareCollectionAsync depend on that.
        /// </summary>
        public FormsCollectionContext CollectionContext
        {
            get
            {
                return collectionContext;
            }

            set
            {
                SetProperty(ref collectionContext, value);
                // Going through the property also raises ContextAwareCollection when the term
                // actually changes, so every context starts unfiltered.
                ContextAwareSearchTerm = string.Empty;

                switch (collectionContext)
                {
                    case FormsCollectionContext.Projects:
                        // Clearing localProjects makes the Projects read on the next line rebuild
                        // from CollectionCache and orders. The picker then gets the latest lists
                        // even when the sync time is unchanged.
                        this.localProjects?.Clear();
                        ObservableCollection<INamed> allProjects = new ObservableCollection<INamed>(Projects);

                        // A saved draft may point to a project that the active/visible filter in
                        // Projects no longer includes. In that case the project is fetched from
                        // the full cache and put back, so the draft's selection still appears in
                        // the picker.
                        if (this.CurrentItem != null
                            && this.CurrentItem.ModuleId == FormsMode.ProjectMode
                            && this.CurrentItem.Id != 0
                            && this.CurrentItem.TemporarilySaved == true
                            && allProjects.FirstOrDefault(x => x.Id == this.CurrentItem.ModuleInstanceId) == null
                           )
                        {
                            // The full cache is searched here, without the active and
                            // ShowInRegistrations filters that Projects applies.
                            var project = CollectionCache.Instance.Projects.FirstOrDefault(x => x.Id == this.CurrentItem.ModuleInstanceId);

                            if (project != null)
                            {
                                int currentIndex = CollectionCache.Instance.Projects.IndexOf(project);
                                int insertIndex = 0;

                                // This walks backwards from the project's position in the full
                                // cache to the nearest earlier project that is still in the
                                // filtered list. The missing project is inserted right after it,
                                // keeping the cache order. If none is found, it goes first (index
                                // 0).
                                for (int i = currentIndex; i >= 0; i--)
                                {
                                    var itemToRestore = allProjects.FirstOrDefault(x => x.Id == CollectionCache.Instance.Projects[i].Id);
                                    if (itemToRestore != null)
                                    {
                                        insertIndex = allProjects.IndexOf(itemToRestore) + 1;
                                        break;
                                    }
                                }

                                // For example, with cache order A, B, C, D and the filtered list
                                // A, D missing C, the walk checks C, then B, then A. A sits at
                                // index 0, so C is inserted at 1, giving A, C, D.
                                allProjects.Insert(insertIndex, project);
                            }
                        }

                        this.contextAwareCollection = allProjects;

                        break;
                    case FormsCollectionContext.SubProjects:
                        // The picker is bound to the CurrentSubprojects instance itself, so later
                        // refills of that list show without reassigning the context.
                        this.contextAwareCollection = CurrentSubprojects;
                        break;
                    case FormsCollectionContext.MachineCategories:
                        // The machine-category picker shares the SelectableMachineCategories
                        // instance, 'All' entry included.
                        this.contextAwareCollection = SelectableMachineCategories;
                        break;
                    case FormsCollectionContext.Machines:
                        // FilterMachines runs first so that, with a real category selected, the
                        // filtered list returned by Machines is current.
                        FilterMachines();
                        this.contextAwareCollection = Machines;
                        break;
                    // The filter's project picker gets a copy of Projects with an 'All' entry of
                    // Id -1 at index 0. Picking that entry clears filter.Project.
                    case FormsCollectionContext.FilterProject:
                        // We have to cast in order to insert 'All'
                        ObservableCollection<INamed> projectsWithAll = new ObservableCollection<INamed>(Projects);
                        projectsWithAll.Insert(0,
                            new Models.Projects.Project()
                            {
                                Id = -1,
                                Name = StringService.All
                            });

                        this.contextAwareCollection = projectsWithAll;
                        break;
                    // Same as FilterProject, built from CurrentFilterSubprojects, the sub-projects
                    // of the filter's project.
                    case FormsCollectionContext.FilterSubProject:
                        // We have to cast in order to insert 'All'
                        ObservableCollection<INamed> subprojectsWithAll = new ObservableCollection<INamed>(CurrentFilterSubprojects);
                        subprojectsWithAll.Insert(0,
                            new Models.Projects.Project()
                            {
                                Id = -1,
                                Name = StringService.All
                            });

                        this.contextAwareCollection = subprojectsWithAll;
                        break;
                    // Built from SelectableMachineCategories. The chosen entry is stored in
                    // filter.MachineCategory, the 'All' entry included.
                    case FormsCollectionContext.FilterMachineCategory:
                        // We have to cast in order to insert 'All'
                        ObservableCollection<INamed> machinecategoriesWithAll = new ObservableCollection<INamed>(SelectableMachineCategories);
                        // SelectableMachineCategories already starts with an "All" entry of Id -1.
                        // The check avoids a second one.
                        var machineCategory = machinecategoriesWithAll.FirstOrDefault(x => x.Id == -1);
                        if (machineCategory == null)
                        {
                            machinecategoriesWithAll.Insert(0,
                                new Models.Machines.MachineCategory()
                                {
                                    Id = -1,
                                    Name = StringService.All
                                });
                        }

                        this.contextAwareCollection = machinecategoriesWithAll;
                        break;
                    case FormsCollectionContext.FilterMachine:
                        // We have to cast in order to insert 'All'
                        ObservableCollection<INamed> machinesWithAll = new ObservableCollection<INamed>(Machines);
                        // When the filter has a machine category, the list is replaced by that
                        // category's machines before "All" is prepended. Otherwise all machines
                        // are kept.
                        PrepareFilterMachines(ref machinesWithAll);

                        machinesWithAll.Insert(0,
                            new Models.Machines.Machine()
                            {
                                Id = -1,
                                Name = StringService.All
                            });

                        this.contextAwareCollection = machinesWithAll;
                        break;
                    // Submitted and draft category filters share this list. The selection later
                    // goes to filter or tempFilter, depending on the context.
                    case FormsCollectionContext.FilterCategory:
                    case FormsCollectionContext.TempFilterCategory:
                        ObservableCollection<INamed> filterCategoriesCollection;

                        if (mode == FormsMode.Machine)
                        {
                            filterCategoriesCollection = new ObservableCollection<INamed>(MachineCategories);
                        }
                        else
                        {
                            // The private list is emptied so the ProjectCategories getter sees
                            // Count == 0 and reloads from CollectionCache. This picks up
                            // categories changed since the last read even when the sync time has
                            // not moved.
                            this.projectCategories.Clear();
                            filterCategoriesCollection = new ObservableCollection<INamed>(ProjectCategories);
                        }

                        // We have to cast in order to insert 'All'
                        filterCategoriesCollection.Insert(0,
                            new FormCategory
                            {
                                Id = -1,
                                Name = StringService.All
                            });

                        List<FormCategory> flattenCategories = new List<FormCategory>();

                        // Categories form a tree. Traverse flattens each root and its descendants
                        // into one list, so the picker can show nested categories as one
                        // selectable list. The "All" entry added above is flattened as well.
                        for (int i = 0; i < filterCategoriesCollection.Count; i++)
                        {
                            // The cast holds because both category lists contain FormCategory
                            // entries and the inserted 'All' entry is a FormCategory too.
                            FormCategory formCategory = filterCategoriesCollection[i] as FormCategory;
                            flattenCategories.AddRange(formCategory.Traverse());
                        }

                        ObservableCollection<INamed> contextAwareCategoriesCollection = new ObservableCollection<INamed>(flattenCategories);

                        this.contextAwareCollection = contextAwareCategoriesCollection;
                        break;
                    // Like Projects, but a draft's missing project is not restored. The pick is
                    // written into the ProjectsListFormControl held in CurrentControl.
                    case FormsCollectionContext.ControlProjects:
                        if (this.currentControl == null)
                        {
                            // Control contexts work on the element held in CurrentControl. It must
                            // be assigned before the context is set.
                            throw new InvalidOperationException("CurrentControl has not been set. Use FormsViewModel.Instance.CurrentControl = FormsViewModel.Instance.CurrentItem.Elements[i]");
                        }
                        else
                        {
                            this.localProjects?.Clear();
                            // Clearing localProjects first forces Projects to rebuild, as in the
                            // Projects case.
                            this.contextAwareCollection = new ObservableCollection<INamed>(Projects);
                        }

                        break;
                    // The list follows the project chosen in the control, because
                    // CurrentControlSubProjects resyncs it on every read.
                    case FormsCollectionContext.ControlSubProjects:
                        if (this.currentControl == null)
                        {
                            throw new InvalidOperationException("CurrentControl has not been set. Use FormsViewModel.Instance.CurrentControl = FormsViewModel.Instance.CurrentItem.Elements[i]");
                        }
                        else
                        {
                            this.contextAwareCollection = CurrentControlSubProjects;
                        }

                        break;
                    // There is no CurrentControl check here. The machine category only narrows the
                    // machines list and writes nothing into an element.
                    case FormsCollectionContext.ControlMachinesCategories:
                        this.contextAwareCollection = this.SelectableMachineCategories;
                        break;
                    case FormsCollectionContext.ControlMachines:
                        if (this.currentControl == null)
                        {
                            throw new InvalidOperationException("CurrentControl has not been set. Use FormsViewModel.Instance.CurrentControl = FormsViewModel.Instance.CurrentItem.Elements[i]");
                        }
                        else
                        {
                            this.FilterMachines();
                            // The as-cast yields null for any other element type, and
                            // PrepareMachinesSelection then returns without marking anything.
                            var machinesControl = this.currentControl as MachinesMultiListFormsControl;
                            this.PrepareMachinesSelection(ref machinesControl);
                            this.contextAwareCollection = this.Machines;
                        }

                        break;
                    case FormsCollectionContext.UserPermissions:
                        if (this.currentControl == null)
                        {
                            throw new InvalidOperationException("CurrentControl has not been set. Use FormsViewModel.Instance.CurrentControl = FormsViewModel.Instance.CurrentItem.Elements[i]");
                        }
                        else
                        {
                            this.contextAwareCollection = this.UserPermissions;

                            // Each permission's selection flag is set from the control's current
                            // items, matched by AlternativeId. This way the shared list reflects
                            // this control rather than a previously edited one.
                            for (int i = 0; i < this.contextAwareCollection.Count; i++)
                            {
                                var item = this.contextAwareCollection[i];
                                // The cast assumes CurrentControl is an EmployeeListFormControl.
                                // ContextAwareSelectedIndex checks that type explicitly when a
                                // permission is tapped.
                                var selectedItem = (this.currentControl as EmployeeListFormControl).Items.FirstOrDefault(x => x.AlternativeId == item.AlternativeId);
                                item.LogicAttributeIsSelected = selectedItem != null;
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Points the submitted-forms filter at one machine and clears its category. The category
        /// is cleared even when the Id is not found; Machine then keeps its old value and false is
        /// returned. With a real CurrentMachineCategory, Machines is the narrowed list, so only
        /// that list is searched.
        /// </summary>
        public bool SetFilterMachineId(int machineId)
        {
            this.filter.Category = null;
            var selectedMachine = this.Machines.FirstOrDefault(x => x.Id == machineId);
            bool result = false;

            if (selectedMachine != null)
            {
                this.filter.Machine = selectedMachine;
                result = true;
            }

            return result;
        }
        /// <summary>
        /// Sets each machine's selection flag from the control's SelectedIds and clears the flag on
        /// all others, so the shared list shows this control's choice. For example, SelectedIds {4,
        /// 9} marks machines 4 and 9 and unmarks the rest.
        /// </summary>
        private void PrepareMachinesSelection(ref MachinesMultiListFormsControl machinesControl)
        {
            if (machinesControl == null) return;

            var selectedsIds = machinesControl.SelectedIds;

            for (int i = 0; i < this.Machines.Count; i++)
            {
                this.Machines[i].LogicAttributeIsSelected = selectedsIds.Contains(this.Machines[i].Id);
            }
        }

        #region AutofilterOnSelect

        /// <summary>
        /// Handles a tap in the picker. It maps the index in the shown view to the matching source
        /// item and writes that item into the target for the current context.
        /// </summary>
        public int ContextAwareSelectedIndex
        {
            get
            {
                return contextAwareSelectedIndex;
            }
            set
            {
                // Negative indices, such as -1 when a list clears its selection, are ignored. The
                // stored index and the form stay unchanged.
                if (value < 0)
                {
                    return;
                }

                SetProperty(ref contextAwareSelectedIndex, value);

                ObservableCollection<INamed> collection = null;
                int indexInRealCollection = -1;

                // The index refers to the possibly search-filtered view, not the source list. The
                // item is therefore looked up again by Id, or by AlternativeId for permissions, in
                // a freshly built source collection. For example, index 2 of a filtered view may
                // be index 17 in Projects.
                INamed contextItem = ContextAwareCollection[contextAwareSelectedIndex];

                // Each case rebuilds the same source that the CollectionContext setter built,
                // 'All' entries with Id -1 included, so an Id taken from the view resolves in it.
                switch (collectionContext)
                {
                    case FormsCollectionContext.Projects:
                        // Projects returns a fresh copy in the same order as the one the setter
                        // used.
                        collection = new ObservableCollection<INamed>(Projects);
                        break;
                    case FormsCollectionContext.SubProjects:
                        collection = CurrentSubprojects;
                        break;
                    case FormsCollectionContext.Machines:
                        collection = Machines;
                        break;
                    case FormsCollectionContext.FilterProject:
                        ObservableCollection<INamed> projectsWithAll = new ObservableCollection<INamed>(Projects);
                        projectsWithAll.Insert(0,
                            new Models.Projects.Project()
                            {
                                Id = -1,
                                Name = StringService.All
                            });
                        collection = projectsWithAll;
                        break;
                    case FormsCollectionContext.FilterSubProject:
                        ObservableCollection<INamed> subprojectsWithAll = new ObservableCollection<INamed>(CurrentFilterSubprojects);
                        subprojectsWithAll.Insert(0,
                            new Models.Projects.SubProject()
                            {
                                Id = -1,
                                Name = StringService.All
                            });

                        collection = subprojectsWithAll;
                        break;
                    case FormsCollectionContext.FilterMachine:
                        // We have to cast in order to insert 'All'
                        ObservableCollection<INamed> machinesWithAll = new ObservableCollection<INamed>(Machines);
                        machinesWithAll.Insert(0,
                            new Models.Projects.Project()
                            {
                                Id = -1,
                                Name = StringService.All
                            });
                        collection = machinesWithAll;
                        break;
                    case FormsCollectionContext.FilterMachineCategory:
                        ObservableCollection<INamed> machinecategoriesWithAll = new ObservableCollection<INamed>(SelectableMachineCategories);
                        machinecategoriesWithAll.Insert(0,
                            new Models.Machines.MachineCategory()
                            {
                                Id = -1,
                                Name = StringService.All
                            });

                        collection = machinecategoriesWithAll;
                        break;
                    case FormsCollectionContext.FilterCategory:
                    case FormsCollectionContext.TempFilterCategory:
                        ObservableCollection<INamed> filterCategoriesCollection;
                        if (mode == FormsMode.Machine)
                        {
                            filterCategoriesCollection = new ObservableCollection<INamed>(MachineCategories);
                        }
                        else
                        {
                            filterCategoriesCollection = new ObservableCollection<INamed>(ProjectCategories);
                        }

                        // We have to cast in order to insert 'All'
                        filterCategoriesCollection.Insert(0,
                            new FormCategory
                            {
                                Id = -1,
                                Name = StringService.All
                            });

                        List<FormCategory> flattenCategories = new List<FormCategory>();

                        for (int i = 0; i < filterCategoriesCollection.Count; i++)
                        {
                            FormCategory formCategory = filterCategoriesCollection[i] as FormCategory;
                            flattenCategories.AddRange(formCategory.Traverse());
                        }

                        collection = new ObservableCollection<INamed>(flattenCategories);
                        break;
                    case FormsCollectionContext.ControlProjects:
                        collection = new ObservableCollection<INamed>(Projects);
                        break;
                    case FormsCollectionContext.ControlSubProjects:
                        collection = CurrentControlSubProjects;
                        break;
                    case FormsCollectionContext.ControlMachinesCategories:
                    case FormsCollectionContext.MachineCategories:
                        collection = SelectableMachineCategories;
                        break;
                    case FormsCollectionContext.ControlMachines:
                        collection = Machines;
                        break;
                    case FormsCollectionContext.UserPermissions:
                        collection = UserPermissions;
                        break;
                }

                // Permissions are matched on AlternativeId and everything else on Id. When an Id
                // occurs twice, as with two 'All' entries, the first match wins.
                if (collection != null)
                {
                    var reference = default(INamed);

                    if (collectionContext == FormsCollectionContext.UserPermissions)
                    {
                        reference = collection.FirstOrDefault(x => x.AlternativeId == contextItem.AlternativeId);
                    }
                    else
                    {
                        reference = collection.FirstOrDefault(x => x.Id == contextItem.Id);
                    }

                    if (reference != null)
                    {
                        indexInRealCollection = collection.IndexOf(reference);
                    }
                }

                // When nothing matched, for example after a reload dropped the item, the tap
                // changes nothing beyond the stored index.
                if (indexInRealCollection > -1)
                {
                    var contextObject = collection[indexInRealCollection];

                    switch (collectionContext)
                    {
                        case FormsCollectionContext.Projects:
                            // indexInRealCollection was computed against a new copy of Projects
                            // built above. Projects returns a fresh copy in the same order each
                            // time, so the same index is valid here.
                            var project = Projects[indexInRealCollection];
                            // Computed before the project is replaced, so it tells whether the tap
                            // picked a different project.
                            var projectChanged = this.CurrentItem.Project == null || this.CurrentItem.Project.Id != project.Id;

                            // The form gets a new object of the same kind rather than the shared
                            // list entry. Only Project carries sub-projects.
                            if (project is Models.Projects.Project)
                            {
                                this.CurrentItem.Project = new Models.Projects.Project();
                            }
                            else
                            {
                                this.CurrentItem.Project = new Models.Orders.Order();
                            }

                            this.CurrentItem.Project.Name = project.Name;
                            this.CurrentItem.Project.Id = project.Id;

                            var p = project as Models.Projects.Project;
                            if (p != null)
                            {
                                var targetProject = this.CurrentItem.Project as Models.Projects.Project;
                                // HasSubProjects follows the source's count; for example, it is
                                // false for a project with no children.
                                targetProject.HasSubProjects = p.Count > 0;
                                targetProject.Descriptions.Clear();
                                // The new project is emptied before copying, so only the source's
                                // sub-projects end up in it.
                                targetProject.Clear();

                                for (int i = 0; i < p.Count; i++)
                                {
                                    targetProject.Add(p[i]);
                                }

                                // When the project changed, the form's old sub-project is cleared
                                // here, since it belonged to the previous project.
                                this.SetCurrentSubProjects(projectChanged);

                                if (RegistrationRules.Instance.MandatorySubProjectSelection
                                    && this.CurrentSubprojects.Count == 1)
                                {
                                    var currentCollectionContext = this.collectionContext;
                                    // This switches context only so the nested
                                    // ContextAwareSelectedIndex call resolves index 0 against the
                                    // sub-project list. The backing field is then set directly,
                                    // skipping the setter, so the previous context comes back
                                    // without rebuilding its collection.
                                    this.CollectionContext = FormsCollectionContext.SubProjects;
                                    this.ContextAwareSelectedIndex = 0;
                                    this.collectionContext = currentCollectionContext;
                                }
                            }
                            else
                            {
                                // Orders carry no sub-projects, so any sub-project left from a
                                // previous project is dropped.
                                this.CurrentItem.SubProject = null;
                            }

                            break;
                        case FormsCollectionContext.SubProjects:
                            // Id -1 marks the synthetic "All" entry. Selecting it clears the value
                            // instead of storing the placeholder object.
                            this.CurrentItem.SubProject = contextObject.Id == -1 ? null : contextObject as SubProject;
                            break;
                        case FormsCollectionContext.MachineCategories:
                            // The stored category narrows Machines. FilterMachines rebuilds the
                            // narrowed list at once, so the next Machines read is current.
                            this.CurrentMachineCategory = contextObject as Models.Machines.MachineCategory;
                            this.FilterMachines();
                            break;
                        case FormsCollectionContext.Machines:
                            // Id -1 clears the machine. Otherwise the shared Machine entry is
                            // stored on the form.
                            this.CurrentItem.Machine = contextObject.Id == -1 ? null : contextObject as Models.Machines.Machine;
                            break;
                        case FormsCollectionContext.FilterProject:
                            var projectChanged2 = this.filter.Project == null || this.filter.Project.Id != contextObject.Id;
                            // When the filter's project changes, its sub-project is dropped,
                            // because the old sub-project would no longer belong to the new
                            // project.
                            this.filter.Project = contextObject.Id == -1 ? null : contextObject;
                            // SetFilterSubProjects rebuilds the filter's sub-project list and
                            // enables its picker only when the new project has sub-projects.
                            this.SetFilterSubProjects(projectChanged2); break;
                        case FormsCollectionContext.FilterSubProject:
                            // Id -1 clears the filter's sub-project.
                            this.filter.SubProject = contextObject.Id == -1 ? null : contextObject;
                            break;
                        case FormsCollectionContext.FilterMachineCategory:
                            // Stored as is, the 'All' entry included. PrepareFilterMachines
                            // ignores a category whose Id is -1.
                            this.filter.MachineCategory = contextObject as Models.Machines.MachineCategory;
                            break;
                        case FormsCollectionContext.FilterMachine:
                            // Id -1 is the 'All' entry and clears the machine filter.
                            this.filter.Machine = contextObject.Id == -1 ? null : contextObject;
                            break;
                        case FormsCollectionContext.FilterCategory:
                            // Id -1 clears the category filter, so the next load sends -1 as the
                            // category Id.
                            this.filter.Category = (contextObject.Id == -1 ? null : contextObject as FormCategory);
                            break;
                        case FormsCollectionContext.TempFilterCategory:
                            // The draft filter works the same way: a null category makes
                            // GetTemporaryFormsAsync send -1.
                            this.tempFilter.Category = (contextObject.Id == -1 ? null : contextObject as FormCategory);
                            break;
                        case FormsCollectionContext.ControlProjects:
                            // Same index reasoning as the Projects case. Projects returns a fresh
                            // copy in the same order, so the index found above is still valid.
                            var selectedControlProject = Projects[indexInRealCollection];
                            var projChanged = false;
                            if (selectedControlProject is Models.Projects.Project)
                            {
                                (this.currentControl as ProjectsListFormControl).Project = new Models.Projects.Project();
                                projChanged = true;
                            }
                            else
                            {
                                (this.currentControl as ProjectsListFormControl).Project = new Models.Orders.Order();
                            }

                            (this.currentControl as ProjectsListFormControl).Project.Name = selectedControlProject.Name;
                            (this.currentControl as ProjectsListFormControl).Project.Id = selectedControlProject.Id;

                            // For orders the control keeps only name and Id. Sub-project handling
                            // applies only when the selection is a Project.
                            if (!projChanged)
                            {
                                break;
                            }

                            var targetControlProject = (this.currentControl as ProjectsListFormControl).Project as Models.Projects.Project;
                            var sourceControlProject = selectedControlProject as Models.Projects.Project;
                            targetControlProject.HasSubProjects = sourceControlProject.Count > 0;
                            targetControlProject.Descriptions.Clear();
                            targetControlProject.Clear();

                            for (int i = 0; i < sourceControlProject.Count; i++)
                            {
                                targetControlProject.Add(sourceControlProject[i]);
                            }

                            // The control's sub-project list is rebuilt for the new project, and a
                            // sub-project that does not belong to it is dropped.
                            this.SetCurrentControlSubProjects(true);

                            if (RegistrationRules.Instance.MandatorySubProjectSelection
                                && this.CurrentControlSubProjects.Count == 1)
                            {
                                var currentCollectionContext = this.collectionContext;
                                // This is the same trick as in the Projects case. The temporary
                                // context lets index 0 select the only sub-project of the control.
                                // Writing the field directly restores the old context without
                                // running the setter's rebuild.
                                this.CollectionContext = FormsCollectionContext.ControlSubProjects;
                                this.ContextAwareSelectedIndex = 0;
                                this.collectionContext = currentCollectionContext;
                            }

                            break;
                        case FormsCollectionContext.ControlSubProjects:
                            {
                                // Control sub-project picks require a projects-list element. Other
                                // element types raise InvalidOperationException.
                                if (this.currentControl == null)
                                {
                                    throw new InvalidOperationException("CurrentControl has not been set");
                                }

                                if (!(this.currentControl is ProjectsListFormControl))
                                {
                                    throw new InvalidOperationException("unexpexted type for CurrentControl. ProjectsListFormControl expected");
                                }

                                var pControl = (this.currentControl as ProjectsListFormControl);
                                if (pControl != null
                                    && pControl.Project is Models.Projects.Project)
                                {
                                    this.SetCurrentControlSubProjects(true);
                                    // SetCurrentControlSubProjects refills
                                    // CurrentControlSubProjects first, so the index found in that
                                    // list above still points at the same sub-project. A new
                                    // SubProject holding only Id and Name is stored, so the
                                    // control does not share the cached instance.
                                    var subProject = this.CurrentControlSubProjects[indexInRealCollection] as Models.Projects.SubProject;
                                    pControl.SubProject = new SubProject
                                    {
                                        Id = subProject.Id,
                                        Name = subProject.Name
                                    };
                                }

                                break;
                            }
                        case FormsCollectionContext.ControlMachines:
                            if (this.currentControl == null)
                            {
                                throw new InvalidOperationException("CurrentControl has not been set");
                            }

                            if (!(this.currentControl is MachinesMultiListFormsControl))
                            {
                                throw new InvalidOperationException("unexpexted type for CurrentControl. MachinesListFormsControl expected");
                            }

                            var pMachinesControl = (this.currentControl as MachinesMultiListFormsControl);

                            // The index was found in Machines, so this reads the same entry the
                            // picker showed.
                            var selectedMachine = (this.Machines[indexInRealCollection] as Machine);
                            // Selecting a machine toggles it. The first tap adds it to the
                            // control, the second removes it. The selection flag on the shared
                            // machine is flipped so the list shows the same state.
                            selectedMachine.LogicAttributeIsSelected = !selectedMachine.LogicAttributeIsSelected;

                            // Machines are matched by Id, so a clone added by SetCurrentItemAsync
                            // still counts as already in the control.
                            var machineInControl = pMachinesControl.Items.FirstOrDefault(x => x.Id == selectedMachine.Id);
                            if (machineInControl == null)
                            {
                                // The shared machine entry is added, not a clone.
                                pMachinesControl.Items.Add(selectedMachine);
                            }
                            else
                            {
                                pMachinesControl.Items.Remove(machineInControl);
                            }

                            break;
                        case FormsCollectionContext.UserPermissions:
                            if (this.currentControl == null)
                            {
                                throw new InvalidOperationException("CurrentControl has not been set");
                            }

                            if (!(this.currentControl is EmployeeListFormControl))
                            {
                                throw new InvalidOperationException("unexpexted type for CurrentControl. MultiselectCollectionFormControl expected");
                            }

                            var pUserPermissionsControl = (this.currentControl as EmployeeListFormControl);
                            // The index was found in UserPermissions, so it addresses the same
                            // entry that was tapped.
                            var selectedPermission = (this.UserPermissions[indexInRealCollection] as UserPermission);
                            // Like machines, each tap toggles the employee in or out of the
                            // control. Matching uses AlternativeId, not Id, the same key used when
                            // the list was marked on entering this context.
                            selectedPermission.LogicAttributeIsSelected = !selectedPermission.LogicAttributeIsSelected;

                            var permissionInControl = pUserPermissionsControl.Items.FirstOrDefault(x => x.AlternativeId == selectedPermission.AlternativeId);
                            if (permissionInControl == null)
                            {
                                // The shared permission entry is added, matched later by
                                // AlternativeId.
                                pUserPermissionsControl.Items.Add(selectedPermission);
                            }
                            else
                            {
                                pUserPermissionsControl.Items.Remove(permissionInControl);
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Used only when building the FilterMachine picker. Reading Machines first runs its
        /// getter, which rebuilds the machines field when empty or stale, before the loop reads
        /// that field. For example, with category Id 3, only machines whose CategoryId is 3 are
        /// kept.
        /// </summary>
        private void PrepareFilterMachines(ref ObservableCollection<INamed> collection)
        {
            int count = this.Machines.Count;
            bool filter = false;
            ObservableCollection<INamed> newCollection = null;

            // Id -1 is the "All" category, so only a real category narrows the list. Without one,
            // the caller's collection is left as passed.
            if (this.filter.MachineCategory != null && this.filter.MachineCategory.Id > -1)
            {
                newCollection = new ObservableCollection<INamed>();

                Models.Machines.Machine machine = null;
                for (int i = 0; i < this.machines.Count; i++)
                {
                    machine = this.machines[i] as Models.Machines.Machine;
                    if (machine.CategoryId == this.filter.MachineCategory.Id)
                    {
                        newCollection.Add(machine);
                    }
                }

                filter = true;
            }

            if (filter)
            {
                collection = newCollection;
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds filteredMachines from the full list for CurrentMachineCategory. The Machines
        /// read below refreshes the machines field first, and filteredMachines is cleared in place
        /// so bound views keep the same instance.
        /// </summary>
        private void FilterMachines()
        {
            // With no category or "All" (-1), Machines returns the full list. filteredMachines is
            // then neither read nor rebuilt.
            if (currentMachineCategory == null
               || currentMachineCategory.Id == -1)
            {
                return;
            }

            int count = this.Machines.Count;
            if (filteredMachines == null)
            {
                filteredMachines = new ObservableCollection<INamed>();
            }

            filteredMachines.Clear();

            Models.Machines.Machine machine = null;
            for (int i = 0; i < this.machines.Count; i++)
            {
                machine = this.machines[i] as Models.Machines.Machine;
                // Each machine's CategoryId is compared with the Id of the selected category.
                if (machine.CategoryId == this.currentMachineCategory.Id)
                {
                    filteredMachines.Add(machine);
                }
            }
        }

        /// <summary>
        /// Forces a reload of the data behind the current context, then rebuilds the picker list.
        /// The returned result is the reload's, or the later order load's when projects were
        /// reloaded.
        /// </summary>
        public async Task<BaseResult> RefreshContextAwareCollectionAsync()
        {
            Task<BaseResult> task = null;

            switch (collectionContext)
            {
                case FormsCollectionContext.FilterProject:
                case FormsCollectionContext.Projects:
                case FormsCollectionContext.ControlProjects:
                case FormsCollectionContext.ControlSubProjects:
                    // The sub-project control context reloads projects here. Its sub-projects are
                    // reloaded below once this succeeds.
                    task = this.GetProjectsAsync(true);
                    break;
                case FormsCollectionContext.SubProjects:
                case FormsCollectionContext.FilterSubProject:
                    // The form's project takes precedence over the filter's. When neither has a
                    // project, -1 is passed and every sub-project is reloaded.
                    var projectId = -1;

                    if (this.currentItem != null && this.currentItem.Project != null)
                    {
                        projectId = this.currentItem.Project.Id;
                    }
                    else if (this.filter != null && this.filter.Project != null)
                    {
                        projectId = this.filter.Project.Id;
                    }

                    task = this.GetSubprojectsAsync(projectId, true);
                    break;
                case FormsCollectionContext.FilterMachine:
                case FormsCollectionContext.Machines:
                case FormsCollectionContext.ControlMachines:
                    task = this.GetMachinesAsync(true);
                    break;
                case FormsCollectionContext.FilterCategory:
                case FormsCollectionContext.TempFilterCategory:
                    task = this.GetCategoriesAsync(true);
                    break;
                case FormsCollectionContext.ControlMachinesCategories:
                case FormsCollectionContext.MachineCategories:
                    task = this.GetMachineCategoriesAsync(true);
                    break;
                case FormsCollectionContext.UserPermissions:
                    task = this.GetUserPermissionsAsync(true);
                    break;
                default:
                    // Contexts without a loader report NotModified. This skips the follow-up block
                    // below, but the picker is still rebuilt.
                    task = Task.FromResult(new BaseResult { StatusCode = HttpStatusCode.NotModified });
                    break;
            }

            var result = await task;

            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (collectionContext == FormsCollectionContext.Projects || collectionContext == FormsCollectionContext.FilterProject || collectionContext == FormsCollectionContext.ControlProjects)
                {
                    // Orders are appended to Projects, so they are reloaded after projects, and
                    // the order result replaces the project result.
                    result = await this.GetOrdersAsync(true);
                }
                else if (collectionContext == FormsCollectionContext.ControlSubProjects)
                {
                    // Loads all sub-projects, then resyncs the control's list only if the control
                    // still has a project.
                    var subprojectsResult = await this.GetSubprojectsAsync(-1, true);
                    var projectsListControl = this.currentControl as ProjectsListFormControl;

                    if (projectsListControl != null
                        && projectsListControl.Project != null
                        && subprojectsResult.StatusCode == HttpStatusCode.OK)
                    {
                        this.SetCurrentControlSubProjects(true);
                    }
                }
            }

            var searchTerm = this.ContextAwareSearchTerm;
            // Reassigning the context to itself reruns the setter, which rebuilds the backing
            // collection from the refreshed data. The setter also clears the search term, so it is
            // saved first and put back afterwards, and the user's filter survives the refresh.
            this.CollectionContext = this.collectionContext;
            this.ContextAwareSearchTerm = searchTerm;

            return result;
        }
        #endregion

        #region CurrentCollectionFilter
        /// <summary>
        /// Submitted-forms filter. GetInitializeAsync replaces it for the Temp and Submitted types,
        /// and CancelFilterAsync replaces it with a restored copy, so references to an older filter
        /// go stale.
        /// </summary>
        public SubmittedFormsFilter Filter
        {
            get { return filter; }
            set { SetProperty(ref filter, value); }
        }

        /// <summary>
        /// Draft-forms filter. GetTemporaryFormsAsync reads its dates, category and search term.
        /// </summary>
        public FormsFilter TempFilter
        {
            get { return tempFilter; }
            set { SetProperty(ref tempFilter, value); }
        }

        #endregion

        /// <summary>
        /// Chooses which image container the image actions target: -1 is the form itself, and any
        /// other value is the element with that Id. SetCurrentItemAsync resets it to -1.
        /// </summary>
        public int ItemWithImagesContextId { get; set; }

        public ObservableCollection<ProjectBase> Projects
        {
            get
            {
                // This is rebuilt when empty or when the project sync time changed. With a
                // DepartmentId above 1 the list holds projects flagged ShowInRegistrations.
                // Otherwise it holds active projects that are not done.
                if (this.localProjects == null || this.localProjects.Count == 0
                    || this.syncTimeProjects != ViewModelBase.cache.SyncTimeProject)
                {
                    IEnumerable<Models.Projects.Project> allProjects = null;

                    if (RegistrationRules.Instance.DepartmentId > 1)
                    {
                        allProjects = CollectionCache.Instance.Projects
                            .Where(x => x.ShowInRegistrations);
                    }
                    else
                    {
                        allProjects = CollectionCache.Instance.Projects
                            .Where(x => x.IsActive && !x.IsDone);
                    }

                    this.localProjects = new ObservableCollection<ProjectBase>(allProjects);

                    // Append orders if needed
                    if (!RegistrationRules.Instance.FormProjectView &&
                        RegistrationRules.Instance.UseOrdersModule)
                    {
                        // Orders come from the orders field, filled by GetOrdersAsync, and are
                        // appended after all projects.
                        for (int i = 0; i < this.orders.Count; i++)
                        {
                            this.localProjects.Add(this.orders[i]);
                        }
                    }

                    this.syncTimeProjects = ViewModelBase.cache.SyncTimeProject;
                }

                // A new copy is returned on every read. Callers may modify it freely without
                // touching localProjects, but each read allocates.
                return new ObservableCollection<ProjectBase>(localProjects);
            }

            private set
            {
                SetProperty(ref localProjects, value);
            }
        }

        /// <summary>
        /// Selects a project by its index in Projects and copies it into CurrentItem.
        /// </summary>
        public int CurrentProjectIndex
        {
            get
            {
                return currentProjectIndex;
            }
            set
            {
                int newIndex = -1;
                ProjectBase p = null;

                // The value is kept only if it is within 0..Count-1. Anything else stores -1 and
                // leaves the current item untouched.
                if (value > -1 && this.Projects.Count > 0 && value < this.Projects.Count)
                {
                    // Each Projects read builds a new copy, so this lookup and the ones below each
                    // copy the list again.
                    p = this.Projects[value];
                }

                if (p != null)
                {
                    var reference = Projects.FirstOrDefault(x => x.Id == p.Id);

                    if (reference != null)
                    {
                        newIndex = Projects.IndexOf(reference);
                    }
                }

                // For example, assigning 5 with four projects stores -1, and the block below does
                // nothing.
                SetProperty(ref currentProjectIndex, newIndex);

                if (currentProjectIndex > -1 && currentProjectIndex < Projects.Count)
                {
                    ProjectBase newCurrentProject = Projects[currentProjectIndex];
                    bool projectChanged = true;

                    if (currentItem != null)
                    {
                        // The project counts as changed when none was set or the Id differs. Only
                        // then does SetCurrentSubProjects clear the item's sub-project.
                        projectChanged = currentItem.Project == null ||
                        (currentItem.Project.Id == newCurrentProject.Id) == false;

                        // The form receives a new Project with copied name, Id, order flag and
                        // sub-projects. It never holds the cached instance itself.
                        currentItem.Project = new Models.Projects.Project();
                        currentItem.Project.Name = newCurrentProject.Name;
                        currentItem.Project.Id = newCurrentProject.Id;
                        currentItem.Project.IsOrder = newCurrentProject.IsOrder;

                        var newProject = newCurrentProject as Models.Projects.Project;
                        if (newProject != null)
                        {
                            var target = this.currentItem.Project as Models.Projects.Project;
                            target.HasSubProjects = newProject.Count > 0;
                            target.Descriptions.Clear();
                            target.Clear();
                            for (int i = 0; i < newProject.Count; i++)
                            {
                                target.Add(newProject[i]);
                            }

                            // Only Project carries sub-projects. projectChanged decides whether
                            // the form's current sub-project is cleared.
                            SetCurrentSubProjects(projectChanged);
                        }
                        else
                        {
                            this.CurrentItem.SubProject = null;
                        }

                        // Project was replaced on the same form object, so the form is told to
                        // notify its own Project binding.
                        this.currentItem.RaisePropertyChanged("Project");
                    }
                }
            }
        }

        public ObservableCollection<INamed> CurrentSubprojects
        {
            get
            {
                if (this.currentSubprojects == null || this.currentSubprojects.Count == 0
                    || this.syncTimeSubProjects != ViewModelBase.cache.SyncTimeSubProject)
                {
                    // The existing instance is cleared instead of replaced, so bindings to this
                    // collection stay valid.
                    if (this.currentSubprojects == null)
                    {
                        this.currentSubprojects = new ObservableCollection<INamed>();
                    }
                    else
                    {
                        this.currentSubprojects.Clear();
                    }

                    // Reading SubProjects here also refreshes syncTimeSubProjects, which this
                    // getter and the other two sub-project getters compare against.
                    if (this.currentItem != null && this.currentItem.Project != null && this.SubProjects != null)
                    {
                        // Project is itself a collection of SubProject, so its Count and indexer
                        // give its sub-projects.
                        var project = Projects.FirstOrDefault(x => x.Id == this.currentItem.Project.Id) as Models.Projects.Project;
                        if (project != null)
                        {
                            // The form's project is replaced here by the full project from the
                            // Projects list.
                            this.currentItem.Project = project;
                            int count = project.Count;

                            for (int i = 0; i < count; i++)
                            {
                                this.currentSubprojects.Add(project[i]);
                            }

                            // A sub-project that the form already holds but the project no longer
                            // lists is kept as a temporary entry. This way a saved selection still
                            // shows instead of vanishing.
                            if (this.currentItem.SubProject != null &&
                                this.currentItem.SubProject.Id > -1 &&
                                this.currentSubprojects.FirstOrDefault(w => w.Id == this.currentItem.SubProject.Id) == null)
                            {
                                var temporarySubProject = this.currentItem.SubProject;
                                temporarySubProject.IsTemporary = true;
                                this.currentSubprojects.Add(temporarySubProject);
                            }
                        }
                    }
                }

                return this.currentSubprojects;
            }
            set
            {
                SetProperty(ref currentSubprojects, value);
            }
        }

        /// <summary>
        /// Same rebuild as CurrentSubprojects, but for the filter's project. No orphaned
        /// sub-project is kept here.
        /// </summary>
        public ObservableCollection<INamed> CurrentFilterSubprojects
        {
            get
            {
                if (this.currentFilterSubprojects == null || this.currentFilterSubprojects.Count == 0
                    || this.syncTimeSubProjects != ViewModelBase.cache.SyncTimeSubProject)
                {
                    if (this.currentFilterSubprojects == null)
                    {
                        this.currentFilterSubprojects = new ObservableCollection<INamed>();
                    }
                    else
                    {
                        this.currentFilterSubprojects.Clear();
                    }

                    if (this.filter != null && this.filter.Project != null && this.SubProjects != null)
                    {
                        var project = Projects.FirstOrDefault(x => x.Id == filter.Project.Id) as Models.Projects.Project;
                        if (project != null)
                        {
                            // filter.Project becomes the full project entry from Projects.
                            this.filter.Project = project;
                            int count = project.Count;
                            for (int i = 0; i < count; i++)
                            {
                                this.currentFilterSubprojects.Add(project[i]);
                            }
                        }
                    }
                }

                return this.currentFilterSubprojects;
            }
            set
            {
                SetProperty(ref this.currentFilterSubprojects, value);
            }
        }

        /// <summary>
        /// Read-only list of the sub-projects of the project chosen in CurrentControl. It stays
        /// empty while CurrentControl is not a projects-list element.
        /// </summary>
        public ObservableCollection<INamed> CurrentControlSubProjects
        {
            get
            {
                if (this.currentControlSubProjects == null || this.currentControlSubProjects.Count == 0
                    || this.syncTimeSubProjects != ViewModelBase.cache.SyncTimeSubProject)
                {
                    if (this.currentControlSubProjects == null)
                    {
                        this.currentControlSubProjects = new ObservableCollection<INamed>();
                    }
                    else
                    {
                        this.currentControlSubProjects.Clear();
                    }
                }

                // Unlike the other two sub-project getters, this block runs on every read. It
                // resyncs the list with the control's current project each time.
                if (this.currentControl != null
                    && currentControl is ProjectsListFormControl
                    && this.SubProjects != null)
                {
                    var project = (this.currentControl as ProjectsListFormControl).Project;
                    if (project != null)
                    {
                        var ls = Projects.FirstOrDefault(x => x.Id == project.Id) as Models.Projects.Project;
                        if (ls != null)
                        {
                            // The list is emptied again before the control's project is swapped
                            // for the full entry from Projects, the same swap the other two
                            // getters make.
                            this.currentControlSubProjects.Clear();
                            (this.currentControl as ProjectsListFormControl).Project = ls;
                            int count = ls.Count;
                            for (int i = 0; i < count; i++)
                            {
                                this.currentControlSubProjects.Add(ls[i]);
                            }
                        }
                    }
                }

                return this.currentControlSubProjects;
            }
        }

        /// <summary>
        /// Flat list of all cached sub-projects, rebuilt from ViewModelBase.cache when empty or
        /// stale. The three sub-project getters read it only as a guard.
        /// </summary>
        private ObservableCollection<INamed> SubProjects
        {
            get
            {
                if (this.subProjects == null || this.subProjects.Count == 0
                    || this.syncTimeSubProjects != ViewModelBase.cache.SyncTimeSubProject)
                {
                    this.subProjects = new ObservableCollection<INamed>(ViewModelBase.cache.SubProjects);
                    this.syncTimeSubProjects = ViewModelBase.cache.SyncTimeSubProject;
                }

                return this.subProjects;
            }
        }

        /// <summary>
        /// Unless forced, a non-empty Projects list skips the fetch. After a successful fetch
        /// localProjects is cleared, so the next Projects read rebuilds from the updated cache and
        /// the current orders.
        /// </summary>
        public async Task<BaseResult> GetProjectsAsync(bool force = false)
        {
            this.Loading = true;

            var result = new BaseResult();
            // Reading Projects.Count runs its getter, so this check can rebuild localProjects
            // first.
            if (this.Projects.Count > 0 && !force)
            {
                this.Loading = false;
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            result = await ViewModelBase.cache.GetProjectsAsync();
            if (result.StatusCode == HttpStatusCode.OK)
            {
                this.localProjects.Clear();
            }

            // Raised whether or not the fetch succeeded.
            OnPropertyChanged("Projects");

            this.Loading = false;
            return result;
        }

        /// <summary>
        /// Unless forced, existing orders skip the fetch. On success the orders field is refilled
        /// and each name gets a '*' prefix. Projects picks them up on its next rebuild.
        /// </summary>
        public async Task<BaseResult> GetOrdersAsync(bool force = false)
        {
            this.Loading = true;

            var result = new OrderResult();
            if (this.orders.Count > 0 && !force)
            {
                this.Loading = false;
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            result = await ViewModelBase.cache.GetOrdersAsync(true);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // The orders instance is kept; it is cleared and refilled.
                this.orders.Clear();
                for (int i = 0; i < result.Items.Count; i++)
                {
                    // For example, an order named 'Roof' is stored as '*Roof'.
                    result.Items[i].Name = string.Format("*{0}", result.Items[i].Name);
                    this.orders.Add(result.Items[i]);
                }
            }

            OnPropertyChanged("Projects");

            this.Loading = false;
            return result;
        }

        /// <summary>
        /// When the project changed, the form's sub-project is dropped first. The cached list is
        /// then cleared so the CurrentSubprojects getter rebuilds it for the new project.
        /// </summary>
        private void SetCurrentSubProjects(bool projectChanged = false)
        {
            if (projectChanged && currentItem != null)
            {
                this.currentItem.SubProject = null;
            }

            this.currentSubprojects.Clear();
            // The read is done for its side effect: it refills the just-cleared list for the
            // current project.
            var result = this.CurrentSubprojects;

            // Callers must have a current item, since ShowSubProject is written on it.
            currentItem.ShowSubProject = RegistrationRules.Instance.SubProject;

            OnPropertyChanged("CurrentSubprojects");
        }

        /// <summary>
        /// This mirrors SetCurrentSubProjects for the filter. The sub-project picker is enabled
        /// only when the chosen project has at least one sub-project.
        /// </summary>
        private void SetFilterSubProjects(bool projectChanged = false)
        {
            if (projectChanged && filter != null)
            {
                this.filter.SubProject = null;
            }

            this.currentFilterSubprojects.Clear();
            // Reading the property refills the cleared list for filter.Project. Its count decides
            // whether the sub-project picker is enabled; for example, zero sub-projects disable
            // it.
            var currenFilterSubprojects = this.CurrentFilterSubprojects.Count;

            // Sub-projects are shown in the filter only in project mode with the SubProject rule
            // on.
            this.filter.ShowSubProject = RegistrationRules.Instance.SubProject && (this.mode == FormsMode.ProjectMode);
            this.filter.SubprojectEnabled = currenFilterSubprojects >= 1;

            OnPropertyChanged("CurrentSubprojects");
        }

        /// <summary>
        /// Clearing forces CurrentControlSubProjects to rebuild. When changed is true, a selected
        /// sub-project that is not in the new list is dropped from the control.
        /// </summary>
        public void SetCurrentControlSubProjects(bool changed = false)
        {
            // Clearing makes the following read rebuild the list from the control's current
            // project.
            this.currentControlSubProjects.Clear();
            var result = this.CurrentControlSubProjects;

            if (changed)
            {
                var projControl = this.currentControl as ProjectsListFormControl;
                if (projControl != null
                    && projControl.SubProject != null
                    && this.currentControlSubProjects.FirstOrDefault(x => x.Id == projControl.SubProject.Id) == null)
                {
                    projControl.SubProject = null;
                }
            }
        }

        /// <summary>
        /// Unless forced, a non-empty flat list skips the fetch. With a projectId, only that
        /// project's entries are replaced. With -1, the local list is emptied so SubProjects
        /// rebuilds from the cache.
        /// </summary>
        public async Task<BaseResult> GetSubprojectsAsync(int projectId = -1, bool force = false)
        {
            var result = new SubProjectsResult();
            if (this.SubProjects != null && this.SubProjects.Count > 0 && !force)
            {
                this.Loading = false;
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            this.Loading = true;

            result = await ViewModelBase.cache.GetSubprojectsAsync(projectId);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // For a single project, only that project's sub-projects are swapped out in place.
                // With projectId -1 the local list is cleared and reloads from the cache on the
                // next read.
                if (projectId > -1)
                {
                    for(int i = 0; i < this.subProjects.Count; i++)
                    {
                        var temp = this.subProjects[i] as Models.Projects.SubProject;
                        if(temp != null
                            && temp !=null
                            && temp.ProjectId == projectId)
                        {
                            this.subProjects.RemoveAt(i);
                            // After RemoveAt the next element moves into slot i, so the index
                            // steps back to avoid skipping it.
                            i--;
                        }
                    }

                    // Fresh entries for that project come from the updated cache and are appended,
                    // so its sub-projects move to the end of the flat list.
                    foreach (var temp in ViewModelBase.cache.SubProjects.Where(x => x.ProjectId == projectId))
                    {
                        this.subProjects.Add(temp);
                    }

                    if (this.SubProjects != null && this.SubProjects.Count > 0)
                    {
                        // The picker list for the current context is refreshed at once.
                        switch (collectionContext)
                        {
                            case FormsCollectionContext.SubProjects:
                                // On a forced refresh the form keeps its current sub-project. A
                                // non-forced load counts as a project change and clears it.
                                this.SetCurrentSubProjects(!force);
                                break;
                            case FormsCollectionContext.FilterSubProject:
                                // With true, the filter's sub-project is cleared before the list
                                // is rebuilt.
                                this.SetFilterSubProjects(true);
                                break;
                            case FormsCollectionContext.ControlSubProjects:
                                // The control's sub-project is dropped when the refreshed list no
                                // longer contains it.
                                this.SetCurrentControlSubProjects(true);
                                break;
                        }
                    }
                }
                else
                {
                    // Emptying the flat list makes the next SubProjects read rebuild it from the
                    // cache.
                    this.subProjects.Clear();
                }
            }

            // Raised for Projects whether or not the fetch succeeded.
            OnPropertyChanged("Projects");
            this.Loading = false;
            return result;
        }

        /// <summary>
        /// This groups the flat sub-project list by ProjectId. It then replaces each matching
        /// project's children with its group. Projects that have no sub-projects in the input are
        /// left unchanged.
        /// </summary>
        private void CombineSubProjects(ref ObservableCollection<Models.Projects.Project> projects, ref ObservableCollection<INamed> subprojects)
        {
            // Groups by ProjectId. For example, A and B of project 1 and C of project 2 give {1:
            // [A, B], 2: [C]}.
            Dictionary<int, Models.Projects.Project> combined = new Dictionary<int, Models.Projects.Project>();
            int subCount = subprojects.Count;

            for (int i = 0; i < subCount; i++)
            {
                SubProject currentSub = subprojects[i] as SubProject;
                Models.Projects.Project dicProject = null;

                // TryGetValue leaves dicProject null when the Id is not yet a key, and the group
                // is then created below.
                combined.TryGetValue(currentSub.ProjectId, out dicProject);
                if (dicProject == null)
                {
                    dicProject = new Models.Projects.Project();
                    dicProject.Id = currentSub.ProjectId;
                    combined.Add(dicProject.Id, dicProject);
                }

                // The Contains check keeps a repeated sub-project from being added to its group
                // twice.
                if (!dicProject.Contains(currentSub))
                {
                    dicProject.Add(currentSub);
                }
            }

            int combinedCoount = combined.Values.Count;
            var dicProjects = new Models.Projects.Project[combinedCoount];
            combined.Values.CopyTo(dicProjects, 0);

            for (int i = 0; i < combinedCoount; i++)
            {
                var currentProject = dicProjects[i];
                var id = currentProject.Id;
                var dbProject = projects.FirstOrDefault(x => x.Id == id);

                if (dbProject != null)
                {
                    // The matched project's current sub-projects are replaced by its group.
                    dbProject.Clear();

                    for (int j = 0; j < currentProject.Count; j++)
                    {
                        if (!dbProject.Contains(currentProject[j]))
                        {
                            dbProject.Add(currentProject[j]);
                        }
                    }
                }
            }

            combined.Clear();
        }

        /// <summary>
        /// The mode and type are written to the fields directly, so no property-change
        /// notifications fire. Only collections missing from CollectionCache are fetched. Orders
        /// and permissions are always requested.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync(FormsMode formsMode, FormType type)
        {
            this.Loading = true;
            // Mode and type are written first, because the loaders below read this.mode.
            this.mode = formsMode;
            this.currentFormType = type;
            List<Task<BaseResult>> initTasks = new List<Task<BaseResult>>();
            // The forms-projects search is reset, so each initialization starts with the
            // unfiltered list.
            this.FormsProjectsSearchTerm = string.Empty;

            // Each shared collection is fetched only when CollectionCache holds none of it, so a
            // second initialization reuses what is already loaded.
            if (CollectionCache.Instance.FormsDefinitions.Count == 0)
            {
                initTasks.Add(GetFormsDefinitionsAsync());
            }

            if (CollectionCache.Instance.Projects.Count == 0)
            {
                initTasks.Add(GetProjectsAsync());
            }

            // Orders are always requested, but without force the loader skips the fetch when
            // orders are already held. The permissions request below behaves the same way.
            initTasks.Add(GetOrdersAsync());

            // Sub-projects are fetched at start only when the SubProject rule is on.
            if (RegistrationRules.Instance.SubProject && CollectionCache.Instance.SubProjects.Count == 0)
            {
                initTasks.Add(GetSubprojectsAsync());
            }

            if (CollectionCache.Instance.MachineCategories.Count == 0)
            {
                initTasks.Add(GetMachineCategoriesAsync());
            }

            if (CollectionCache.Instance.Machines.Count == 0)
            {
                initTasks.Add(GetMachinesAsync());
            }

            initTasks.Add(GetUserPermissionsAsync());

            switch (currentFormType)
            {
                case Models.Forms.FormType.Temp:
                case Models.Forms.FormType.Submitted:
                    // A new filter for the mode replaces any previous one, so filter choices do
                    // not carry over between initializations.
                    filter = new SubmittedFormsFilter(mode);
                    if (currentFormType == FormType.Temp)
                    {
                        tempFilter = new FormsFilter(mode);
                        // The Temp type also creates the draft filter and forces a reload of the
                        // draft tree.
                        initTasks.Add(this.GetItemsWithTemporaryFormsAsync(true));
                    }

                    if (formsMode == FormsMode.ProjectMode)
                    {
                        // Top-level projects are needed only when FormProjectView is on.
                        if (RegistrationRules.Instance.FormProjectView && CollectionCache.Instance.FormsProjects.Count == 0)
                        {
                            initTasks.Add(GetFormsProjectsAsync());
                        }

                        if (CollectionCache.Instance.FormsProjectCategories.Count == 0)
                        {
                            initTasks.Add(this.GetCategoriesAsync());
                        }
                    }
                    else
                    {
                        // In machine mode the submitted-forms filter starts on the "All" machine
                        // category at index 0.
                        filter.MachineCategory = this.SelectableMachineCategories[0] as Models.Machines.MachineCategory;
                        if (CollectionCache.Instance.FormsMachineCategories.Count == 0)
                        {
                            initTasks.Add(this.GetCategoriesAsync());
                        }
                    }

                    // Both Temp and Submitted load the first page of submitted forms with a forced
                    // reload.
                    initTasks.Add(this.GetSubmittedFormsAsync(true));

                    break;
                default:
                    if (formsMode == FormsMode.ProjectMode)
                    {
                        if (RegistrationRules.Instance.FormProjectView && CollectionCache.Instance.FormsProjects.Count == 0)
                        {
                            initTasks.Add(GetFormsProjectsAsync());
                        }

                        if (CollectionCache.Instance.FormsProjectCategories.Count == 0)
                        {
                            initTasks.Add(this.GetCategoriesAsync());
                        }
                    }
                    else
                    {
                        if (CollectionCache.Instance.FormsMachineCategories.Count == 0)
                        {
                            initTasks.Add(this.GetCategoriesAsync());
                        }
                    }

                    break;
            }

            // All loads run in parallel. The first non-OK result in list order is returned, and
            // the category trail is then left unreset.
            var results = await Task.WhenAll(initTasks);

            for (int i = 0; i < results.Length; i++)
            {
                if (results[i].StatusCode != HttpStatusCode.OK)
                {
                    return results[i];
                }
            }

            // This resets the category navigation trail. It is only reached when every load
            // succeeded.
            this.categoryQueue = new List<int>();
            return new BaseResult { StatusCode = HttpStatusCode.OK };
        }

        #region Categories
        /// <summary>
        /// Reloads the form categories for the current mode through the cache. An unforced call
        /// with a filled list returns OK without touching the cache or Loading.
        /// </summary>
        public async Task<BaseResult> GetCategoriesAsync(bool force = false)
        {
            FormCategoryResult result = new FormCategoryResult();

            // The collection that is checked follows the current mode: machine categories in
            // machine mode, project categories otherwise.
            var localCollection = this.ProjectCategories;
            if (this.mode == FormsMode.Machine)
            {
                localCollection = this.MachineCategories;
            }

            // Unless forced, a non-empty local list counts as up to date and nothing is fetched.
            if (localCollection != null && localCollection.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await ViewModelBase.cache.GetFormCategoriesAsync(this.mode);
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    if (this.mode == FormsMode.Machine)
                    {
                        // The local copy is cleared only after a successful fetch. The next read
                        // of the property then rebuilds it from the updated cache.
                        this.machinesCategories.Clear();
                    }
                    else
                    {
                        this.projectCategories.Clear();
                    }
                }

                // Raised for FormsCategories even when the fetch failed.
                OnPropertyChanged("FormsCategories");

                this.Loading = false;
            }

            return result;
        }

        /// <summary>
        /// Follows the same pattern as GetCategoriesAsync for the draft tree of the current mode,
        /// timed with a Stopwatch.
        /// </summary>
        public async Task<BaseResult> GetItemsWithTemporaryFormsAsync(bool force = false)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            FormCategoryResult result = new FormCategoryResult();

            var localCollection = this.ProjectsWithTempForms;
            if (this.mode == FormsMode.Machine)
            {
                localCollection = this.MachinesWithTempForms;
            }

            if (localCollection != null && localCollection.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await ViewModelBase.cache.GetItemsWithTemporaryFormsAsync(this.mode);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    if (this.mode == FormsMode.Machine)
                    {
                        this.machinesWithTempForms.Clear();
                    }
                    else
                    {
                        this.projectsWithTempForms.Clear();
                    }
                }

                OnPropertyChanged("ItemsTempForms");

                this.Loading = false;
            }
            stopWatch.Stop();
            // Get the elapsed time as a TimeSpan value.
            TimeSpan ts = stopWatch.Elapsed;

            // Format and display the TimeSpan value.
            string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
            // The time is printed as hours, minutes, seconds and hundredths; for example, 1 s 250
            // ms prints '00:00:01.25'.
            Console.WriteLine("Reload ItemsWithTemporaryForms " + elapsedTime);

            return result;
        }
        #endregion

        #region FormsProjects
        /// <summary>
        /// Reloads the top-level projects used when FormProjectView is on. A successful fetch
        /// clears formsProjects, so FormsProjects rebuilds from the cache.
        /// </summary>
        public async Task<BaseResult> GetFormsProjectsAsync(bool force = false)
        {
            FormCategoryResult result = new FormCategoryResult();

            var localCollection = this.FormsProjects;
            if (localCollection != null && localCollection.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await ViewModelBase.cache.GetFormsProjectsAsync();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    formsProjects.Clear();
                }

                OnPropertyChanged("FormsProjects");

                this.Loading = false;
            }

            return result;
        }
        #endregion

        #region SubmittedForms

        public async Task<BaseResult> GetSubmittedFormsAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            FormsResult result = new FormsResult();
            // Paging: with no arguments, the next 20 forms after those already loaded are fetched.
            // A forced reload starts from 0 and asks for at least as many as are shown, so the
            // list keeps its length. For example, with 45 loaded, force fetches 0..44.
            var amount = 20;
            var startPointer = this.SubmittedForms.Count;

            if (force)
            {
                startPointer = 0;
                // With 12 loaded, force still asks for 20. With 45 loaded it asks for 45.
                amount = this.SubmittedForms.Count > 20 ? this.SubmittedForms.Count : 20;
                this.SubmittedFormsOverwiewBottomReached = false;
            }

            if (overrideCount > 0)
            {
                // overrideCount replaces the computed page size. addedCount is then added on top,
                // for example 20 + 1 after one form was added.
                amount = overrideCount;
            }

            if (addedCount > 0)
            {
                amount += addedCount;
            }

            // A missing filter is created for the current mode, so this method also works before
            // GetInitializeAsync has set one.
            if (this.filter == null)
            {
                this.filter = new SubmittedFormsFilter(this.mode);
            }

            // Set on every load, so a change in the rules shows on the next load.
            filter.ShowSubProject = RegistrationRules.Instance.SubProject && this.mode == FormsMode.ProjectMode;

            // The ninth argument is true for the subcontractor role, whatever ByCurrentUser says.
            // The eighth argument is false here and true in GetTemporaryFormsAsync.
            result = await ViewModelBase.DataManager.GetSubmittedFormsListAsync(
                (int)this.mode,
                filter.StartDate,
                filter.EndDate,
                startPointer,
                amount,
                filter.ModuleInstanceId,
                filter.Category == null ? -1 : filter.Category.Id,
                false,
                Settings.Instance.UserObject.User.Role == Role.Subcontractor || filter.ByCurrentUser,
                filter.ModuleSubInstanceId,
                filter.SearchTerm);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                ObservableCollection<Form> targetCollection = new ObservableCollection<Form>();

                if (mode == FormsMode.Machine)
                {
                    targetCollection = this.submittedFormsForMachines;
                }
                else
                {
                    targetCollection = this.submittedFormsForProjects;
                }

                // Forced reloads start from 0, so the old list is cleared. Unforced pages are
                // appended.
                if (force)
                {
                    targetCollection.Clear();
                }

                for (int i = 0; i < result.Items.Count; i++)
                {
                    targetCollection.Add(result.Items[i]);
                }

                // A page shorter than requested means the server has nothing more. Paging stops
                // until the next forced reload.
                if (result.Items.Count < amount)
                {
                    this.SubmittedFormsOverwiewBottomReached = true;
                }

                OnPropertyChanged("SubmittedForms");
                // After a successful load the filter's backup becomes the current state.
                // CancelFilterAsync reverts to this last applied filter.
                filterBackup = filter.Clone() as SubmittedFormsFilter;
                filter.SetBackup(ref filterBackup);
            }
            stopWatch.Stop();
            // Get the elapsed time as a TimeSpan value.
            TimeSpan ts = stopWatch.Elapsed;

            // Format and display the TimeSpan value.
            string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
            Console.WriteLine("Reload Submited Forms " + elapsedTime);
            return result;
        }
        #endregion

        #region TemporaryForms

        /// <summary>
        /// Loads drafts for CurrentCategory. Paging works as in GetSubmittedFormsAsync, but is
        /// counted on that category's drafts.
        /// </summary>
        public async Task<BaseResult> GetTemporaryFormsAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
        {

            FormsResult result = new FormsResult();
            if (this.currentCategory == null)
            {
                // Without a current category there is nothing to page, so an exception is thrown
                // instead of a result being returned.
                throw new Exception("Invalid argument");
            }
            else
            {
                var moduleInstanceId = this.currentCategory.Id;
                // -1 means no narrowing to a sub-project.
                var subProjectId = -1;

                // A category with a parent is a sub-project. Forms are then requested for the
                // parent project, narrowed to this sub-project's Id.
                if (this.currentCategory.ParentId.HasValue)
                {
                    moduleInstanceId = this.currentCategory.ParentId.Value;
                    subProjectId = this.currentCategory.Id;
                }

                var amount = 20;
                // Unforced calls continue after the drafts this category node already holds.
                int startPointer = this.currentCategory.TemporaryForms.Count;
                if (this.tempFilter == null)
                {
                    // A missing draft filter is created for the current mode.
                    this.tempFilter = new FormsFilter(mode);
                }

                if (force)
                {
                    startPointer = 0;
                    // Same paging as submitted forms, counted on this category's drafts: at least
                    // 20, or all that are loaded when forced.
                    amount = this.currentCategory.TemporaryForms.Count > 20 ? this.currentCategory.TemporaryForms.Count : 20;
                    this.TemporaryFormsOverwiewBottomReached = false;
                }

                if (overrideCount > 0)
                {
                    amount = overrideCount;
                }

                if (addedCount > 0)
                {
                    amount += addedCount;
                }

                // moduleInstanceId and subProjectId come from the category. The ninth argument
                // depends on the role alone, without a ByCurrentUser setting.
                result = await ViewModelBase.DataManager.GetSubmittedFormsListAsync(
                    (int)this.mode, tempFilter.StartDate, tempFilter.EndDate,
                    startPointer, amount,
                    moduleInstanceId, tempFilter.Category == null ? -1 : tempFilter.Category.Id, true,
                    Settings.Instance.UserObject.User.Role == Role.Subcontractor, subProjectId, this.tempFilter.SearchTerm);

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    if (force)
                    {
                        // The category's own drafts are cleared on every forced load.
                        currentCategory.TemporaryForms.Clear();
                        // For a sub-project node, where subProjectId is set, only its own list is
                        // cleared and its siblings keep theirs.
                        if (subProjectId == -1)
                        {
                            this.currentCategory.TemporaryForms.Clear();

                            if (this.mode == FormsMode.ProjectMode)
                            {
                                // For a project-level category in project mode, the drafts on each
                                // child sub-project node are cleared too, since the returned items
                                // are spread over them below.
                                int count = this.currentCategory.SubProjects.Count;
                                for (int i = 0; i < count; i++)
                                {
                                    this.currentCategory.SubProjects[i].TemporaryForms.Clear();
                                }
                            }
                        }
                    }
                    // Returned drafts with a sub-project Id go to that sub-project's node when it
                    // is a child of this category. Otherwise they stay on the category itself.
                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        FormCategory foundCategory;

                        if (result.Items[i].ModuleSubInstanceId.HasValue)
                        {
                            // For example, a draft with ModuleSubInstanceId 42 goes to child node
                            // 42 when this category has that child.
                            foundCategory = this.currentCategory.SubProjects.FirstOrDefault
                                (x =>
                                x.Id == result.Items[i].ModuleSubInstanceId
                                );

                            if (foundCategory != null)
                            {
                                foundCategory.TemporaryForms.Add(result.Items[i]);
                            }
                            else
                            {
                                currentCategory.TemporaryForms.Add(result.Items[i]);
                            }
                        }
                        else
                        {
                            currentCategory.TemporaryForms.Add(result.Items[i]);
                        }
                    }

                    if (result.Items.Count < amount)
                    {
                        this.TemporaryFormsOverwiewBottomReached = true;
                    }

                    // The draft filter's backup becomes the state just applied, which
                    // CancelTempFilterAsync restores.
                    tempFilterBackup = tempFilter.Clone() as FormsFilter;
                    tempFilter.SetBackup(ref tempFilterBackup);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a filter without a mode, unlike GetInitializeAsync. tempFilterBackup is kept, so
        /// CancelTempFilterAsync still restores the last applied filter.
        /// </summary>
        public void ResetTempFormsFilter()
        {
            this.tempFilter = new FormsFilter();
        }
        #endregion

        #region FilterMethods
        /// <summary>
        /// Reverts filter to the copy saved after the last successful load.
        /// </summary>
        public async Task<BaseResult> CancelFilterAsync(bool force = false, bool preserve = true)
        {
            BaseResult result = new BaseResult();

            // Unless forced, a filter that differs from its backup is not reverted. Ambiguous
            // tells the caller to confirm with the user first.
            if (!force && !this.filter.Equals())
            {
                result.StatusCode = HttpStatusCode.Ambiguous;
                result.Title = StringService.AlertInformation;
                result.Error = StringService.RegisterNotSaved;
                return result;
            }

            result.StatusCode = HttpStatusCode.OK;
            // The filter is replaced by a copy of the last applied one, and a new backup is taken.
            // This makes the restored state the new baseline.
            var backup = filterBackup.Clone();
            // A clone is used, so edits to the restored filter do not change filterBackup.
            this.filter = backup as SubmittedFormsFilter;

            // Force Apply/Filter Renew
            filterBackup = filter.Clone() as SubmittedFormsFilter;
            filter.SetBackup(ref filterBackup);

            return result;
        }

        /// <summary>
        /// Same as CancelFilterAsync, for the draft filter and tempFilterBackup.
        /// </summary>
        public async Task<BaseResult> CancelTempFilterAsync(bool force = false, bool preserve = true)
        {
            BaseResult result = new BaseResult();

            // Unsaved edits to the draft filter give Ambiguous unless forced.
            if (!force && !this.tempFilter.Equals())
            {
                result.StatusCode = HttpStatusCode.Ambiguous;
                result.Title = StringService.AlertInformation;
                result.Error = StringService.RegisterNotSaved;
                return result;
            }

            result.StatusCode = HttpStatusCode.OK;
            var backup = tempFilterBackup.Clone();
            tempFilter = backup as FormsFilter;

            // Force Apply/Filter Renew
            tempFilterBackup = tempFilter.Clone() as FormsFilter;
            tempFilter.SetBackup(ref tempFilterBackup);

            return result;
        }

        #endregion

        /// <summary>
        /// Opens a category. It sorts the category's contents, records it on the trail and, for
        /// draft nodes, loads its drafts.
        /// </summary>
        public async Task<BaseResult> SetCurrentCategoryAsync(FormCategory category)
        {
            if (category == null)
            {
                throw new Exception("Invalid argument");
            }

            // The first sort uses "en-US" and the second the user's language. Both sorts always
            // run.
            category.FormDefinitions.Sort(new NaturalSortComparer(true, "en-US"));
            category.ChildCollection.Sort(new NaturalSortComparer(true, "en-US"));

            var userLanguageCode = "en-US";
            userLanguageCode = Settings.Instance.UserObject.User.Language;
            // The user's language code replaces the default before the second sort.
            category.FormDefinitions.Sort(new NaturalSortComparer(true, userLanguageCode));
            category.ChildCollection.Sort(new NaturalSortComparer(true, userLanguageCode));

            // The property setter raises a change notification, so the view of the opened category
            // updates.
            this.CurrentCategory = category;
            // The trail holds category Ids from root to the current level. Each Id is stored once,
            // so revisiting a level does not push it again.
            if (!this.categoryQueue.Contains(category.Id))
            {
                this.categoryQueue.Add(category.Id);
            }

            // Temporary (draft) categories load their drafts immediately. Regular categories need
            // no fetch.
            if (this.CurrentCategory.IsTemporary)
            {
                return await this.GetTemporaryFormsAsync(true);
            }
            else
            {
                return new BaseResult { StatusCode = HttpStatusCode.OK };
            }
        }

        /// <summary>
        /// Reloads the data under CurrentCategory. A draft sub-project node reloads only its
        /// drafts, a draft root reloads the draft tree and its drafts in parallel, and a regular
        /// category reloads the category tree and replays the trail.
        /// </summary>
        public async Task<BaseResult> RefreshCurrentCategoryAsync()
        {
            var result = new BaseResult { StatusCode = HttpStatusCode.OK };
            FormCategory category = null;

            // A draft node with a ParentId is a sub-project node.
            if (this.CurrentCategory.IsTemporary && this.CurrentCategory.ParentId != null)
            {
                await GetTemporaryFormsAsync(true);
            }
            else if (this.CurrentCategory.IsTemporary)
            {
                var initTasks = new List<Task<BaseResult>>
                {
                    this.GetItemsWithTemporaryFormsAsync(true),
                    this.GetTemporaryFormsAsync(true)
                };

                // Both reloads run in parallel, and the first non-OK result in list order is
                // returned.
                var results = await Task.WhenAll(initTasks);

                for (int i = 0; i < results.Length; i++)
                {
                    if (results[i].StatusCode != HttpStatusCode.OK)
                    {
                        return results[i];
                    }
                }
            }
            else
            {
                // The tree to reload matches what FormsCategories shows: top-level projects when
                // FormProjectView is on in project mode, categories otherwise.
                if (mode == FormsMode.ProjectMode && RegistrationRules.Instance.FormProjectView)
                {
                    result = await this.GetFormsProjectsAsync(true);
                }
                else
                {
                    result = await this.GetCategoriesAsync(true);
                }

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    IEnumerable<FormCategory> searchCollection = this.FormsCategories;
                    // The trail is replayed from the root. Each Id is looked up among the children
                    // of the previous match, so the category found at the end is the freshly
                    // loaded copy of the current one.
                    for (int i = 0; i < this.categoryQueue.Count; i++)
                    {
                        // At each level the lookup runs in the children of the last match. A
                        // missing Id sets category to null, and the next Id is searched in the
                        // same collection.
                        category = searchCollection.FirstOrDefault(x => x.Id == this.categoryQueue[i]);
                        if (category != null)
                        {
                            searchCollection = category.ChildCollection;
                        }
                    }
                }

                // The fresh copy replaces the current category only when the replay ended at the
                // same Id. Its search term carries over, so the visible filter survives.
                if (category != null 
                    && category.Id  == this.currentCategory.Id)
                {        
                    string userLanguageCode = "en-US";
                    userLanguageCode = Settings.Instance.UserObject.User.Language;
                    category.FormDefinitions.Sort(new NaturalSortComparer(true, userLanguageCode));
                    category.ChildCollection.Sort(new NaturalSortComparer(true, userLanguageCode));
                    category.SubCategoriesAndFormsSearchTerm = this.currentCategory.SubCategoriesAndFormsSearchTerm;
                    this.CurrentCategory = category;
                }
            }

            return result;
        }

        /// <summary>
        /// Goes up one level in the category trail and opens the parent through
        /// SetCurrentCategoryAsync.
        /// </summary>
        public async Task<BaseResult> BackCategory()
        {
            BaseResult result = new BaseResult { StatusCode = HttpStatusCode.OK };

            if (this.categoryQueue != null && this.categoryQueue.Any())
            {
                // The current level is popped first. The remaining trail leads to the parent.
                this.categoryQueue.RemoveAt(this.categoryQueue.Count - 1);

                // With a one-level trail the pop leaves it empty, and the method returns OK
                // without changing CurrentCategory.
                if (this.categoryQueue.Any())
                {
                    FormCategory category = null;

                    // In the draft branch the parent's Id stays on the trail, and
                    // SetCurrentCategoryAsync does not push an Id twice.
                    if (this.CurrentCategory.IsTemporary && this.currentCategory.ParentId != null)
                    {
                        // A draft sub-project category returns to its parent project among the
                        // draft items, found by ParentId.
                        category = this.ItemsTempForms.FirstOrDefault(x => x.Id == this.currentCategory.ParentId.Value);
                    }
                    else
                    {
                        IEnumerable<FormCategory> searchCollection = this.FormsCategories;
                        for (int i = 0; i < this.categoryQueue.Count; i++)
                        {
                            // For example, trail [3, 8, 12] is popped to [3, 8]. The replay finds
                            // 3, then 8, and pops 8, then SetCurrentCategoryAsync(8) pushes it
                            // back, ending at [3, 8].
                            category = searchCollection.FirstOrDefault(x => x.Id == this.categoryQueue[i]);
                            if (category != null)
                            {
                                searchCollection = category.ChildCollection;

                                if (i == this.categoryQueue.Count - 1)
                                {
                                    // The parent's Id is popped as well, because
                                    // SetCurrentCategoryAsync below pushes it back. Without this
                                    // it would appear twice.
                                    this.categoryQueue.RemoveAt(this.categoryQueue.Count - 1);
                                }
                            }
                        }
                    }

                    if (category != null)
                    {
                        // Reopening the parent sorts it, puts its Id back on the trail and loads
                        // drafts when it is a draft node.
                        return await this.SetCurrentCategoryAsync(category);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Makes a form current. A stored form is fetched again and its elements, images, signature
        /// and tables are prepared. Project or machine, sub-project and copy flags are applied
        /// next, and the backup is taken last.
        /// </summary>
        public async Task<BaseResult> SetCurrentItemAsync(Form item)
        {
            FormsResult result = new FormsResult();
            if (item == null)
            {
                throw new Exception("Invalid argument");
            }

            // Any earlier save result is dropped, so RetryImageUpload cannot act on a different
            // form.
            this.lastSaveResult = null;

            // Forms with an Id above 0 exist on the server and are reloaded in full. New forms,
            // with Id 0 or less, are used as passed.
            if (item.Id > 0)
            {
                // The fresh copy replaces the passed object, which only supplies the Id.
                result = await ViewModelBase.DataManager.GetFormByIdAsync(item.Id);

                if (result.StatusCode != HttpStatusCode.OK)
                {
                    // A failed fetch returns before anything on the current item changes.
                    return result;
                }

                if (result.Items.Count > 0)
                {
                    this.currentItem = result.Items[0];
                    // Initialize runs before the loop below walks Elements.
                    this.currentItem.Initialize();

                    for (int i = 0; i < this.currentItem.Elements.Count; i++)
                    {
                        // Projects-list elements get their project and sub-project rebuilt from
                        // Projects or, for submitted forms, from the server.
                        if (currentItem.Elements[i].ControlType == Models.Forms.ControlsV2.FormControlType.ProjectsList)
                        {
                            var projectsList = this.currentItem.Elements[i] as ProjectsListFormControl;

                            if (projectsList != null
                                && projectsList.ProjectId > 0)
                            {
                                var project = this.Projects.FirstOrDefault(x => x.Id == projectsList.ProjectId);
                                var applySubProjects = false;

                                // A submitted form may refer to a project no longer in the active
                                // list. Only then is it fetched as a completed project.
                                if (project == null
                                    && this.currentItem.IsSubmitted)
                                {
                                    var ms = await ViewModelBase.DataManager.GetCompletedProjectByIdAsync(projectsList.ProjectId);

                                    if (ms.StatusCode == HttpStatusCode.OK)
                                    {
                                        project = ms.Project;
                                    }
                                }

                                if (project != null)
                                {
                                    this.currentControl = projectsList;
                                    // Assigning currentControl directly lets
                                    // SetCurrentControlSubProjects and CurrentControlSubProjects
                                    // work on this element.
                                    this.SetCurrentControlSubProjects(true);

                                    if (project is Models.Projects.Project)
                                    {
                                        // The element gets a new Project filled with the source's
                                        // sub-projects, not the shared list entry.
                                        projectsList.Project = new Models.Projects.Project();
                                        applySubProjects = true;
                                        var p = project as Models.Projects.Project;
                                        int count = 0;

                                        for (int j = 0; j < p.Count; j++)
                                        {
                                            var subP = p[j];
                                            (projectsList.Project as Models.Projects.Project).Add(subP);
                                            count++;
                                        }

                                        projectsList.Project.HasSubProjects = count > 0;
                                    }
                                    else
                                    {
                                        projectsList.Project = new Models.Orders.Order();
                                    }

                                    projectsList.Project.Id = project.Id;
                                    projectsList.Project.Name = project.Name;
                                }

                                // The sub-project is restored only when the element's project is a
                                // Project and a sub-project Id was stored.
                                if (applySubProjects && projectsList.SubProjectId > 0)
                                {
                                    // CurrentControlSubProjects reads the element just assigned to
                                    // currentControl, so this searches that project's
                                    // sub-projects.
                                    var subProject = this.CurrentControlSubProjects.FirstOrDefault(x => x.Id == projectsList.SubProjectId);

                                    if (subProject == null && this.currentItem.Id > 0)
                                    {
                                        var ss = await ViewModelBase.dManager.GetSubProjectByIdAsync(projectsList.SubProjectId);
                                        if (ss.StatusCode == HttpStatusCode.OK && ss.FullSubProject != null)
                                        {
                                            subProject = new Models.Projects.SubProject
                                            {
                                                Id = ss.FullSubProject.Id,
                                                Name = ss.FullSubProject.Name
                                            };
                                        }
                                    }

                                    if (subProject != null)
                                    {
                                        // A new SubProject with only Id and Name is stored,
                                        // whether it was found locally or fetched.
                                        projectsList.SubProject = new Models.Projects.SubProject()
                                        {
                                            Id = subProject.Id,
                                            Name = subProject.Name
                                        };
                                    }
                                }

                                project = null;
                            }
                        }

                        // Machines-list elements get their single machine and their selected
                        // machines restored.
                        if (currentItem.Elements[i].ControlType == Models.Forms.ControlsV2.FormControlType.MachinesList)
                        {
                            var machinesList = this.currentItem.Elements[i] as MachinesMultiListFormsControl;

                            // The single-machine lookup applies only when a MachineId is set and
                            // no multi-selection exists.
                            if (machinesList != null
                               && machinesList.MachineId > 0
                               && machinesList.SelectedIds.Count == 0)
                            {
                                var machine = this.Machines.FirstOrDefault(x => x.Id == machinesList.MachineId);

                                if (machine == null && this.currentItem.IsSubmitted)
                                {
                                    // This fetch uses the control's MachineId.
                                    var ss = await ViewModelBase.dManager.GetMachineByIdAsync(machinesList.MachineId);
                                    if (ss.StatusCode == HttpStatusCode.OK
                                        && ss.Items != null
                                        && ss.Items.Any())
                                    {
                                        machine = ss.Items[0];
                                    }
                                }

                                if (machine != null)
                                {
                                    this.currentControl = machinesList;
                                    // The element gets a new Machine with only Id and Name.
                                    machinesList.Machine = new Machine()
                                    {
                                        Id = machine.Id,
                                        Name = machine.Name
                                    };
                                }
                            }

                            if (machinesList.SelectedIds != null)
                            {
                                // Selected machines are cloned into the control, so later toggles
                                // in the picker do not change the shared machine objects. Save()
                                // then records this as the control's baseline.
                                var ids = this.Machines.Where(x => machinesList.SelectedIds.Contains(x.Id));
                                for (int j = 0; j < ids.Count(); j++)
                                {
                                    var mach = ids.ElementAt(j);
                                    machinesList.Items.Add((mach as Machine).Clone() as Machine);
                                }

                                machinesList.Save();
                            }
                        }

                        if(currentItem.Elements[i].ControlType == Models.Forms.ControlsV2.FormControlType.EmployeeList) 
                        {
                            // userPermissions is read through the field, so it must already be
                            // filled, as GetInitializeAsync does.
                            var employeeList = this.currentItem.Elements[i] as EmployeeListFormControl;

                             if (employeeList.SelectedIds != null)
                            {
                                // Selected employees are matched by AlternativeId, the key used by
                                // the picker, and cloned like the machines.
                                var ids = this.userPermissions.Where(x => employeeList.SelectedIds.Contains(x.AlternativeId));

                                for (int j = 0; j < ids.Count(); j++)
                                {
                                    var mach = ids.ElementAt(j);
                                    employeeList.Items.Add((mach as UserPermission).Clone() as UserPermission);
                                }

                                employeeList.Save();
                            }
                        }
                    }
                    // The definition supplies the tracking, subject-field and copy-reference
                    // flags, which are not part of the stored form.
                    var d = this.FormsDefinitions.FirstOrDefault(x => x.Id == currentItem.DefFormId);
                    if (d != null)
                    {
                        // A null AllowGPStracking counts as false.
                        currentItem.AllowGPStracking = d.AllowGPStracking.HasValue ? d.AllowGPStracking.Value : false;
                        currentItem.ShowSubjectField = d.ShowSubjectField;
                        currentItem.CopyToProjectManagerRef = d.ToBeEmailedPerson1;
                        currentItem.CopyToEmployerRef = d.ToBeEmailedPerson2;
                    }

                    // Images from the server are marked Web when online or syncing, and Offline
                    // otherwise. This controls whether they count for upload and deletion later.
                    var imagesResult = await ViewModelBase.DataManager.GetImages(5, this.currentItem.Id);

                    if (imagesResult.StatusCode == HttpStatusCode.OK)
                    {
                        for (int i = 0; i < imagesResult.Urls.Count; i++)
                        {
                            var imageUrl = imagesResult.Urls[i];
                            currentItem.Images.Add(new ImageMetaData()
                            {
                                Url = imageUrl,
                                Status = ViewModelBase.AppState == ApplicationState.Online || ViewModelBase.AppState == ApplicationState.Syncing ? ImageStatus.Web : ImageStatus.Offline
                            });
                        }
                    }

                    // When offline or overdue, all control images are marked Offline.
                    // UploadImagesAsync skips images in that state.
                    if (ViewModelBase.AppState == ApplicationState.Offline ||
                        ViewModelBase.AppState == ApplicationState.Overdue)
                    {
                        foreach (var controlWithImages in currentItem.Controls.OfType<IImageContainer>())
                        {
                            for (int j = 0; j < controlWithImages.Images.Count; j++)
                            {
                                controlWithImages.Images[j].Status = ImageStatus.Offline;
                            }
                        }
                    }


                    // A stored signer name means the form was already signed. The signature is
                    // rebuilt from the stored name and e-mail.
                    if (!String.IsNullOrEmpty(currentItem.SignatureName))
                    {
                        currentItem.IsSigned = true;
                        currentItem.Signature = new Signature
                        {
                            Name = currentItem.SignatureName,
                            Email = currentItem.SignatureEmail
                        };
                    }

                    if (currentItem.FormData5 != null
                        && currentItem.FormData5.Any())
                    {
                        foreach (var table in currentItem.FormData5)
                        {
                            table.BuildTable();
                        }
                    }
                }
            }
            else
            {
                // A new form is used as passed, and the setter notifies views of the new item.
                this.CurrentItem = item;
            }

            // The rules are applied once here and again at the end, after project, machine and
            // sub-project are set.
            RegistrationRules.Instance.ObeyToRules(ref this.currentItem);

            if (this.Mode == FormsMode.Machine)
            {
                Machine machine;

                // When only one machine is available it is used whatever the form's
                // ModuleInstanceId says. Projects below follow the same rule.
                if (Machines.Count == 1)
                {
                    // For example, with one machine available, a form pointing at machine 7 still
                    // gets that single machine.
                    machine = this.Machines[0] as Machine;
                }
                else
                {
                    machine = this.Machines.FirstOrDefault(x => x.Id == currentItem.ModuleInstanceId) as Machine;

                    // Only stored forms ask the server for a machine missing from the local list.
                    if (machine == null && this.currentItem.Id > 0)
                    {
                        var ss = await ViewModelBase.dManager.GetMachineByIdAsync(currentItem.ModuleInstanceId);
                        if (ss.StatusCode == HttpStatusCode.OK
                            && ss.Items != null
                            && ss.Items.Any())
                        {
                            machine = ss.Items[0];
                        }
                    }
                }

                // The copy flags are saved and restored around the machine assignment, so setting
                // Machine cannot change them.
                var copyEmployer = currentItem.CopyToEmployer;
                var copyPm = currentItem.CopyToProjectManager;

                if (machine != null)
                {
                    // Without a match, the form keeps whatever machine it already had.
                    this.currentItem.Machine = machine;
                }

                currentItem.CopyToEmployer = copyEmployer;
                currentItem.CopyToProjectManager = copyPm;
            }
            else
            {
                ProjectBase p;

                // With one project available, it is used whatever the form's ModuleInstanceId
                // says.
                if (Projects.Count == 1)
                {
                    p = Projects[0];
                }
                else
                {
                    p = Projects.FirstOrDefault(x => x.Id == currentItem.ModuleInstanceId);

                    // Only stored forms ask the server for a project missing from Projects, such
                    // as a completed one.
                    if (p == null && this.currentItem.Id > 0)
                    {
                        var ss = await ViewModelBase.dManager.GetCompletedProjectByIdAsync(currentItem.ModuleInstanceId);
                        if (ss.StatusCode == HttpStatusCode.OK)
                        {
                            p = ss.Project;
                        }
                    }
                }

                if (p != null)
                {
                    // As in CurrentProjectIndex, the form receives a new Project with a copy of
                    // the source's name, Id and sub-projects.
                    this.currentItem.Project = new Models.Projects.Project();
                    this.currentItem.Project.Name = p.Name;
                    this.currentItem.Project.Id = p.Id;

                    var p2 = p as Models.Projects.Project;
                    if (p2 != null)
                    {
                        var targetProject = this.currentItem.Project as Models.Projects.Project;
                        targetProject.HasSubProjects = p2.Count > 0;
                        targetProject.Descriptions.Clear();
                        targetProject.Clear();
                        for (int i = 0; i < p2.Count; i++)
                        {
                            targetProject.Add(p2[i]);
                        }

                        // The form's sub-project is cleared here, and a stored one, if any, is set
                        // again just below.
                        this.SetCurrentSubProjects(true);

                        if (currentItem.ModuleSubInstanceId.HasValue)
                        {
                            // The stored sub-project Id is looked up among the project's own
                            // sub-projects first.
                            var subProj = p2.FirstOrDefault(x => x.Id == currentItem.ModuleSubInstanceId.Value);

                            if (subProj == null && this.currentItem.Id > 0)
                            {
                                var s = await ViewModelBase.dManager.GetSubProjectByIdAsync(currentItem.ModuleSubInstanceId.Value);
                                if (s.StatusCode == HttpStatusCode.OK && s.FullSubProject != null)
                                {
                                    subProj = new SubProject
                                    {
                                        Id = s.FullSubProject.Id,
                                        Name = s.FullSubProject.Name
                                    };
                                }
                            }

                            if (subProj != null)
                            {
                                this.currentItem.SubProject = subProj;
                            }
                        }
                        else
                        {
                            SubProject firstSubProject = null;

                            // With mandatory sub-project selection, a project that has exactly one
                            // sub-project selects it automatically, unless project changes are
                            // locked.
                            if (RegistrationRules.Instance.MandatorySubProjectSelection && p2.Count == 1
                                && !this.currentItem.DisableChangeProject)
                            {
                                firstSubProject = p2[0];
                                if (firstSubProject != null)
                                {
                                    this.currentItem.SubProject = firstSubProject;
                                }
                            }
                        }
                    }
                }

                // In project mode the copy flags are set from the definition's reference values
                // taken earlier.
                this.currentItem.CopyToEmployer = this.currentItem.CopyToEmployerRef;
                this.currentItem.CopyToProjectManager = this.currentItem.CopyToProjectManagerRef;
            }

            // Image actions start on the form's own images.
            this.ItemWithImagesContextId = -1;

            result.StatusCode = HttpStatusCode.OK;

            RegistrationRules.Instance.ObeyToRules(ref this.currentItem);

            // The machine picker always starts on the "All" category at index 0.
            this.CurrentMachineCategory = this.SelectableMachineCategories[0] as Models.Machines.MachineCategory;

            // The backup is taken last, after all defaults are set. Equals() then reports changes
            // made by the user only, so CancelCurrentItemAsync can warn about unsaved edits.
            this.backup = currentItem.Clone() as Form;
            currentItem.SetBackup(ref backup);
            this.currentItem.SuppresTrackEvent = false;
            this.currentItem.BackupImages();

            return result;
        }

        /// <summary>
        /// Opens a form by Id. It fetches the form, runs GetInitializeAsync for its module and
        /// draft state, then hands it to the other overload, which fetches it again because its Id
        /// is above 0.
        /// </summary>
        public async Task<BaseResult> SetCurrentItemAsync(int formId)
        {
            var taskRes = new BaseResult();

            var freshCopy = await ViewModelBase.DataManager.GetFormByIdAsync(formId);

            if (freshCopy.StatusCode == HttpStatusCode.OK && freshCopy.Items.Count > 0)
            {
                this.lastSaveResult = null;
                Models.Forms.Form currentFreshForm = freshCopy.Items[0];
                currentFreshForm.Initialize();
                // The mode and type come from the form itself, so the caches match it before it
                // becomes the current item.
                var initResult = await this.GetInitializeAsync(
                    currentFreshForm.ModuleId, currentFreshForm.TemporarilySaved ? FormType.Temp : FormType.Submitted);

                if (initResult.StatusCode == HttpStatusCode.OK)
                {
                    taskRes = await this.SetCurrentItemAsync(currentFreshForm);
                }
                else
                {
                    // Failures from either step are copied into a plain BaseResult with status,
                    // title and error.
                    taskRes.StatusCode = initResult.StatusCode;
                    taskRes.Title = initResult.Title;
                    taskRes.Error = initResult.Error;
                }
            }
            else
            {
                taskRes.StatusCode = freshCopy.StatusCode;
                taskRes.Title = freshCopy.Title;
                taskRes.Error = freshCopy.Error;
            }

            return taskRes;
        }

        /// <summary>
        /// Builds a blank form from a freshly fetched definition and makes it current through
        /// SetCurrentItemAsync.
        /// </summary>
        public async Task<BaseResult> CreateNewAsync(FormDefinition definition)
        {
            BaseResult result = new BaseResult();
            if (definition == null)
            {
                throw new Exception("Invalid argument");
            }

            FormDefinitionResult resultDto = new FormDefinitionResult();
            resultDto = await ViewModelBase.DataManager.GetFormsDefinitionsByIdAsync(definition.Id);

            if (resultDto.StatusCode == HttpStatusCode.OK)
            {
                if (resultDto.Items != null && resultDto.Items.Count > 0)
                {
                    // ModuleId follows the current mode, and the form is assigned to the current
                    // user.
                    Form newAsIs = new Form(resultDto.Items[0]);
                    newAsIs.ModuleId = mode;
                    newAsIs.GpsUserId = Settings.Instance.UserId;

                    // Forms created inside a project category are locked to it. A sub-project
                    // category (one with a parent) locks the sub-project as well. Otherwise the
                    // last used project or machine is the default, unless the user is
                    // impersonated.
                    if (this.CurrentCategory != null && this.CurrentCategory.Mode == FormCategoryMode.Project)
                    {
                        newAsIs.ModuleInstanceId = this.CurrentCategory.Id;

                        if (this.CurrentCategory.ParentId != null)
                        {
                            newAsIs.ModuleInstanceId = this.CurrentCategory.ParentId.Value;
                            newAsIs.ModuleSubInstanceId = this.CurrentCategory.Id;
                            // A sub-project category also locks the sub-project. A plain project
                            // category locks only the project.
                            newAsIs.DisableChangeSubProject = true;
                        }

                        newAsIs.DisableChangeProject = true;
                    }
                    else if (!Settings.Instance.IsImpersonated)
                    {
                        if (mode == FormsMode.Machine)
                        {
                            newAsIs.ModuleInstanceId = Settings.Instance.LastUsedFormsMachineId;
                        }
                        else
                        {
                            newAsIs.ModuleInstanceId = Settings.Instance.LastUsedFormsProjectId;
                        }
                    }

                    result = await SetCurrentItemAsync(newAsIs);
                }
            }
            else
            {
                // A failed fetch is returned as the definition result itself.
                return resultDto;
            }

            return result;
        }

        /// <summary>
        /// Like CreateNewAsync, but the fetched definition's Definition10 list is replaced by one
        /// signature element before the form is built. Unlike it, a sub-project category does not
        /// set DisableChangeSubProject, and a failed fetch returns a default result.
        /// </summary>
        public async Task<BaseResult> CreateNewWithMockSignAsync(FormDefinition definition)
        {
            BaseResult result = new BaseResult();
            if (definition == null)
            {
                throw new Exception("Invalid argument");
            }

            FormDefinitionResult res = new FormDefinitionResult();
            res = await ViewModelBase.dManager.GetFormsDefinitionsByIdAsync(definition.Id);

            if (res.StatusCode == HttpStatusCode.OK && res.Items != null && res.Items.Count > 0)
            {
                // The fetched definition gets one signature element before the form is built.
                res.Items[0].Definition10 = new List<Models.Forms.Controls.SDSignature>()
                {
                    new Models.Forms.Controls.SDSignature()
                    {
                        DataId = 23,
                        Type = 10,
                        Label = "Test Signature",
                        Ordinal = 10

                    }
                };
                Form newAsIs = new Form(res.Items[0]);

                newAsIs.ModuleId = mode;
                newAsIs.GpsUserId = Settings.Instance.UserId;

                if (this.CurrentCategory != null && this.CurrentCategory.Mode == FormCategoryMode.Project)
                {
                    newAsIs.ModuleInstanceId = this.CurrentCategory.Id;

                    if (this.CurrentCategory.ParentId != null)
                    {
                        newAsIs.ModuleInstanceId = this.CurrentCategory.ParentId.Value;
                        newAsIs.ModuleSubInstanceId = this.CurrentCategory.Id;
                    }

                    newAsIs.DisableChangeProject = true;
                }
                else if (!Settings.Instance.IsImpersonated)
                {
                    if (mode == FormsMode.Machine)
                    {
                        newAsIs.ModuleInstanceId = Settings.Instance.LastUsedFormsMachineId;
                    }
                    else
                    {
                        newAsIs.ModuleInstanceId = Settings.Instance.LastUsedFormsProjectId;
                    }
                }

                result = await SetCurrentItemAsync(newAsIs);
            }

            return result;
        }

        /// <summary>
        /// Does nothing without a current item; otherwise resets the form-level Signature.
        /// </summary>
        public void ResetSignature()
        {
            if (this.currentItem == null)
            {
                return;
            }

            this.currentItem.Signature.Reset();
        }
        #endregion

        #region FormsDefinitions
        /// <summary>
        /// Unless forced, filled definitions skip the fetch. A successful fetch clears the local
        /// list, so FormsDefinitions rebuilds from the cache.
        /// </summary>
        public async Task<BaseResult> GetFormsDefinitionsAsync(bool force = false)
        {
            FormDefinitionResult result = new FormDefinitionResult();
            result.StatusCode = HttpStatusCode.OK;
            if (this.FormsDefinitions != null && this.FormsDefinitions.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await ViewModelBase.cache.GetFormsDefinitionsAsync();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    formsDefinitions.Clear();
                    OnPropertyChanged("FormsDefinitions");
                }

                Loading = false;
            }
            return result;
        }

        /// <summary>
        /// Reloads the selectable machine categories through the cache.
        /// </summary>
        public async Task<BaseResult> GetMachineCategoriesAsync(bool force = false)
        {
            MachineCategoriesResult result = new MachineCategoriesResult();
            var categoriesCount = 0;

            // The synthetic "All" entry (-1) is not counted. A list holding only "All" counts as
            // empty and triggers a fetch.
            if (this.SelectableMachineCategories.FirstOrDefault(x => x.Id == -1) != null)
            {
                categoriesCount = 1;
            }

            // For example, ['All', 'Pumps'] has two entries, more than 1, so an unforced call
            // skips the fetch. ['All'] alone triggers it.
            if (this.SelectableMachineCategories != null
               && this.SelectableMachineCategories.Count > categoriesCount
               && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await ViewModelBase.cache.GetMachineCategoriesAsync();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // Clearing makes the next SelectableMachineCategories read rebuild the list
                    // and add 'All' again.
                    machineCategories.Clear();
                    OnPropertyChanged("SelectableMachineCategories");

                    if (this.contextAwareCollection != null)
                    {
                        // An open picker's view is also told to refresh.
                        OnPropertyChanged("ContextAwareCollection");
                    }
                }

                Loading = false;
            }
            return result;
        }

        /// <summary>
        /// Unlike the cache-based loaders, this fetches from DataManager and refills both
        /// CollectionCache.Instance.Machines and the local list itself, so no rebuild is needed.
        /// </summary>
        public async Task<BaseResult> GetMachinesAsync(bool force = false)
        {
            MachinesResult result = new MachinesResult();
            if (this.Machines != null && this.Machines.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await ViewModelBase.DataManager.GetMachinesAsync();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    if (CollectionCache.Instance.Machines == null)
                    {
                        CollectionCache.Instance.Machines = new ObservableCollection<Models.Machines.Machine>();
                    }
                    else
                    {
                        // The shared cache list is cleared first, then the local list, which is
                        // filled with the new machines.
                        CollectionCache.Instance.Machines.Clear();
                    }

                    this.machines.Clear();

                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        CollectionCache.Instance.Machines.Add(result.Items[i]);
                        this.machines.Add(result.Items[i]);
                    }

                    // filteredMachines is rebuilt from the new list for the current category.
                    this.FilterMachines();
                    OnPropertyChanged("Machines");
                }

                Loading = false;
            }
            return result;
        }

        /// <summary>
        /// Unless forced, filled permissions skip the fetch. A successful fetch refills the local
        /// list in place.
        /// </summary>
        public async Task<BaseResult> GetUserPermissionsAsync(bool force = false)
        {
            UserPermissionsResult result = new UserPermissionsResult();

            if (this.UserPermissions != null
                && this.UserPermissions.Count > 0
                && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await ViewModelBase.cache.GetUserPermissionsAsync();

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // The userPermissions instance is kept, so bindings see the refilled entries.
                    this.userPermissions.Clear();

                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        // Permissions are stored as clones, so selection flags set in pickers do
                        // not reach the cached results.
                        this.userPermissions.Add(result.Items[i].Clone() as UserPermission);
                    }
                }

                Loading = false;
            }

            return result;
        }
        #endregion

        #region ActionMethods

        /// <summary>
        /// Adds an image to the container chosen by ItemWithImagesContextId and marks it Local, so
        /// the next save uploads it.
        /// </summary>
        public void AppendImage(ImageMetaData md)
        {
            IImageContainer container = this.currentItem;

            // -1 targets the form itself. Any other value targets the element with that Id that
            // holds images.
            if (this.ItemWithImagesContextId != -1)
            {
                container = this.currentItem.Elements.OfType<IImageContainer>().FirstOrDefault(x => x.Id == ItemWithImagesContextId);
            }

            if (container == null)
            {
                // Also reached when no image element has that Id, not only when the form is
                // missing.
                throw new NullReferenceException("CurrentItem has not been set");
            }

            md.Status = ImageStatus.Local;
            // Inserting at Count appends to the end.
            container.Images.Insert(container.Images.Count, md);

            // Change tracking is updated after every append.
            bool unchanged = container.EqualsImagesLocal();
            container.Track(ref unchanged);
        }

        /// <summary>
        /// Removes the image at index from the targeted container. Out-of-range indexes are
        /// ignored.
        /// </summary>
        public void RemoveImage(int index)
        {
            IImageContainer container = this.currentItem;

            if (this.ItemWithImagesContextId != -1)
            {
                container = this.currentItem.Elements.OfType<IImageContainer>().FirstOrDefault(x => x.Id == ItemWithImagesContextId);
            }

            if (container == null)
            {
                throw new NullReferenceException("CurrentItem has not been set");
            }

            if (index >= 0 && index < container.Images.Count)
            {
                ImageMetaData md = container.Images[index];
                // Only images not yet uploaded (Local) or failed uploads (Fail) can be removed.
                // Uploaded images stay.
                if (md.Status == ImageStatus.Fail || md.Status == ImageStatus.Local)
                {
                    container.Images.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Checks or discards image edits in the targeted container. When forced, it restores the
        /// backup. Otherwise it reports Ambiguous when the images differ from the backup and
        /// changes nothing.
        /// </summary>
        public BaseResult ResetImages(bool force = false)
        {
            IImageContainer container = this.currentItem;

            if (this.ItemWithImagesContextId != -1)
            {
                container = this.currentItem.Elements.OfType<IImageContainer>().FirstOrDefault(x => x.Id == ItemWithImagesContextId);
            }

            if (container == null)
            {
                throw new NullReferenceException("CurrentItem has not been set");
            }

            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            // With no images and no backup there is nothing to compare or restore.
            if (container.Images.Count == 0 && container.ImagesBackup.Count == 0)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            if (force)
            {
                container.RestoreImagesBackup();
            }
            else
            {
                // Differences in both directions are checked, so an added image and a removed
                // image each count as an unsaved change.
                int diffCountWithin = container.Images.Except(container.ImagesBackup, new ImageMetaDataComparer()).Count();

                // For example, with backup {a, b} and current {a, b, c}, the first check finds c
                // and returns Ambiguous. With current {a}, this check passes and the second finds
                // b.
                if (diffCountWithin > 0)
                {
                    result.StatusCode = HttpStatusCode.Ambiguous;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return result;
                }

                int diffCountBehind = container.ImagesBackup.Except(container.Images, new ImageMetaDataComparer()).Count();

                if (diffCountBehind > 0)
                {
                    result.StatusCode = HttpStatusCode.Ambiguous;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Makes the current images of the targeted container the new backup that ResetImages
        /// compares against.
        /// </summary>
        public void SaveImages()
        {
            IImageContainer container = this.currentItem;

            if (this.ItemWithImagesContextId != -1)
            {
                container = this.currentItem.Elements.OfType<IImageContainer>().FirstOrDefault(x => x.Id == ItemWithImagesContextId);
            }

            if (container == null)
            {
                throw new NullReferenceException("CurrentItem has not been set");
            }

            container.BackupImages();
        }

        /// <summary>
        /// Validates the form, sends it, uploads images and signatures, and sends e-mail if
        /// requested. It then builds the user message and, on full success with cancelCurrentItem,
        /// moves on through ProcessBackStepsAsync.
        /// </summary>
        public async Task<SaveFormResult> SaveCurrentItemAsync(bool temporarily = false, bool cancelCurrentItem = true)
        {
            SaveFormResult result = new SaveFormResult();
            FormValidationResult validationResult = null;
            // Validation runs before anything is sent. An invalid form returns NotAcceptable with
            // the rule's code and definition Id and is not saved.
            RegistrationRules.Instance.Validate(ref validationResult, ref this.currentItem, temporarily);

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            if (validationResult != null && !validationResult.Valid)
            {
                result.Title = StringService.Error;
                result.Error = validationResult.Error;
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Id = validationResult.Code;
                result.Message = validationResult.Error;
                result.DefinitionId = validationResult.DefinitionId;

                return result;
            }

            // A draft cannot be saved while an unsaved signature is ready. The user has to submit
            // or clear it first.
            if (temporarily && !this.currentItem.IsSigned && this.currentItem.Signature != null && this.currentItem.Signature.IsReady)
            {
                result.Title = StringService.AlertInformation;
                result.Error = StringService.TemporarilyFormWithSingMessage;
                result.StatusCode = HttpStatusCode.MethodNotAllowed;
                result.Message = StringService.TemporarilyFormWithSingMessage;

                return result;
            }

            bool previosTempState = this.currentItem.TemporarilySaved;
            // The draft flag is set before sending and restored if the save fails, so a failed
            // save leaves the form as it was.
            this.currentItem.TemporarilySaved = temporarily;
            // The whole current item is sent in one call.
            var modelResult = await ViewModelBase.DataManager.SaveFormAsync(this.currentItem);

            if (modelResult.StatusCode == HttpStatusCode.OK)
            {
                // Impersonated sessions do not update the last used project or machine, which new
                // forms take as their default.
                if (!Settings.Instance.IsImpersonated)
                {
                    if (this.currentItem.ModuleId == FormsMode.Machine)
                    {
                        // Machine mode requires the form to have a machine, since its Id is read
                        // here.
                        Settings.Instance.LastUsedFormsMachineId = this.currentItem.Machine.Id;
                    }
                    else
                    {
                        Settings.Instance.LastUsedFormsProjectId = (this.currentItem as Form).Project.Id;
                    }

                    Settings.Instance.FlushIndices();
                }

                List<SignatureResult> signResults = new List<SignatureResult>();
                BaseResult emailBaseResult = new BaseResult();
                List<BaseResult> imageResults = new List<BaseResult>();

                // Images, signatures and e-mail are handled only when the server returned saved
                // records. Their Ids are the upload targets.
                if (modelResult.Result.Count > 0)
                {
                    // A clone is kept so RetryImageUpload can resend against the same saved
                    // records.
                    this.lastSaveResult = modelResult.Clone() as SaveFormResult;
                    imageResults = await this.SaveImagesAsync(modelResult, modelResult.Result.Select(x => x.Id).ToArray());
                    signResults = await this.SaveSignatures(modelResult, modelResult.Result.Select(x => x.Id).ToArray());
                    if (this.currentItem.SendEmail)
                    {
                        // E-mail is sent for the first saved record only, with the form's copy
                        // flags.
                        emailBaseResult = await ViewModelBase.DataManager.FormSendMailAsync(modelResult.Result.FirstOrDefault().Id, this.currentItem.CopyToProjectManager, this.currentItem.CopyToEmployer);
                    }
                    else
                    {
                        emailBaseResult.StatusCode = HttpStatusCode.OK;
                    }

                    // Each failed image upload counts once, so errorsCount is the number given in
                    // the retry message.
                    int errorsCount = imageResults.Where(x => x.StatusCode != HttpStatusCode.OK).Count();
                    bool imagesFilesError = errorsCount > 0;
                    bool signatureFilesError = signResults.FirstOrDefault(x => x.StatusCode != HttpStatusCode.OK) != null;
                    // A status code of 0 means no e-mail request was made, so it is not counted as
                    // an error.
                    bool emailError = emailBaseResult.StatusCode != HttpStatusCode.OK && emailBaseResult.StatusCode != 0;
                    var emailErrorMsg = emailBaseResult.Error;
                    // Image and signature failures downgrade the result to PartialContent. An
                    // e-mail failure alone keeps OK and only adds to the message.
                    result.StatusCode = (!imagesFilesError && !signatureFilesError) ? HttpStatusCode.OK : HttpStatusCode.PartialContent;
                    result.Title = StringService.AlertInformation;
                    // The base message depends on whether this save was a draft.
                    string userFormMessage = this.currentItem.TemporarilySaved ? StringService.FormTemporarilySaved : StringService.FormSubmitted;
                    var messageType = SaveFormAdditionalErrorType.None;

                    if (imagesFilesError || signatureFilesError || emailError)
                    {
                        if (imagesFilesError)
                        {
                            messageType |= SaveFormAdditionalErrorType.Image;
                        }

                        if (signatureFilesError)
                        {
                            messageType |= SaveFormAdditionalErrorType.Signature;
                        }

                        if (emailError)
                        {
                            messageType |= SaveFormAdditionalErrorType.Email;
                        }

                        bool retryEnabled = false;
                        var errorMessage = string.Empty;
                        // Retry is offered only when images alone failed. The message gives the
                        // failed count, for example "3 images".
                        if (imagesFilesError && !signatureFilesError)
                        {
                            // One failure uses the singular word and two or more the plural. The
                            // count and the word are formatted into the retry text.
                            var message = errorsCount > 1 ? StringService.Images : StringService.Image;
                            errorMessage = $"{StringService.HoweverErrorsWithImagesOccured}. {string.Format(StringService.ImagesFailedToUploadRetry, errorsCount, message.ToLower())}";
                            retryEnabled = true;
                        }
                        else if (!imagesFilesError && signatureFilesError)
                        {
                            errorMessage = StringService.HoweverErrorsWithSignatureOccured;
                        }
                        else if (!imagesFilesError && !signatureFilesError && emailError)
                        {
                            errorMessage = StringService.HoweverErrorsWithEmailsOccured;
                            if (!string.IsNullOrEmpty(emailErrorMsg))
                            {
                                errorMessage += $" ({emailErrorMsg})";
                            }
                        }
                        else
                        {
                            // Reached when both images and signatures failed, with or without an
                            // e-mail error.
                            errorMessage = StringService.HoweverErrorsWithImagesAndSignatureOccured;
                        }

                        // A period is added when the message does not end with one.
                        if (!errorMessage.EndsWith("."))
                        {
                            errorMessage += ".";
                        }

                        // The error text follows the success text after a comma, and the retry
                        // question is added only when retry is offered.
                        userFormMessage += $", {errorMessage}";

                        if (retryEnabled)
                        {
                            userFormMessage += $" {StringService.WouldYouLikeToRetry}";
                        }
                    }


                    if (ItemSaved != null)
                    {
                        ItemSaved(null, null);
                    }

                    result.Message = userFormMessage;
                    result.Error = userFormMessage;
                    result.MessageType = messageType;
                }

            }
            else
            {
                // Server failures pass through with their status, title, error, Id and message.
                result.StatusCode = modelResult.StatusCode;
                result.Title = modelResult.Title;
                result.Error = modelResult.Error;
                result.Id = modelResult.Id;
                result.Message = modelResult.Message;

                this.currentItem.TemporarilySaved = previosTempState;
            }

            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;
            string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
            Console.WriteLine("SaveTime " + elapsedTime);

            // Only a fully successful save moves on. PartialContent stays on the form, so the user
            // can retry the uploads.
            if (result.StatusCode == HttpStatusCode.OK && cancelCurrentItem)
            {
                // Only BackStepsCount is taken from the back-steps result.
                var res = await ProcessBackStepsAsync(result);
                result.BackStepsCount = res.BackStepsCount;
            }

            stopWatch.Stop();
            ts = stopWatch.Elapsed;
            elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
            Console.WriteLine("Rebuild " + elapsedTime);

            // Loading is cleared here, after the whole save sequence.
            this.Loading = false;
            return result;
        }

        /// <summary>
        /// Uploads element signatures and the form-level signature. It returns one result per
        /// upload, plus the reserved form-level slot.
        /// </summary>
        private async Task<List<SignatureResult>> SaveSignatures(SaveFormResult modelResult, int[] ids)
        {
            List<SignatureResult> results = new List<SignatureResult>();

            // Slot 0 is reserved for the form-level signature result. It stays OK unless that
            // signature is uploaded below.
            results.Add(new SignatureResult { StatusCode = HttpStatusCode.OK });

            // Element signatures are sent only when online. The form-level signature below is
            // tried in any state.
            if (ViewModelBase.IsOffline == false)
            {
                for (int i = 0; i < this.currentItem.Elements.Count; i++)
                {
                    if (currentItem.Elements[i].ControlType == Models.Forms.ControlsV2.FormControlType.Signature)
                    {
                        var signature = this.currentItem.Elements[i] as Models.Forms.ControlsV2.SignatureFormControl;
                        // Element records are looked up in the first saved record by
                        // FormControlId.
                        var element = modelResult.Result[0].ElementsData.FirstOrDefault(x => x.FormControlId == signature.Id);

                        // A signature element is uploaded when the server has data for it and it
                        // was filled in.
                        if (element != null && signature.IsFilled)
                        {
                            var bytes = await ViewModelBase.MediaService.GetBytesAsync(signature.Url);

                            if (bytes != null)
                            {
                                var result = await ViewModelBase.DataManager.UploadSignatureAsync(bytes, 19, new int[] { element.Id }, currentItem.Id, signature.Name, string.Empty, signature.Url);

                                if (result.StatusCode == HttpStatusCode.OK)
                                {
                                    // The local signature file is deleted once its upload
                                    // succeeded.
                                    ViewModelBase.MediaService.DeleteImageFile(signature.Url);
                                }

                                results.Add(result);
                            }
                        }
                    }
                }
            }

            // The form-level signature is uploaded only when it is ready and the form was not
            // already signed, so a reopened signed form does not send it again.
            if (currentItem.IsSigned == false && this.currentItem.Signature != null && this.currentItem.Signature.IsReady)
            {
                var bytes = await ViewModelBase.MediaService.GetBytesAsync(currentItem.Signature.Url, null);

                if (bytes != null)
                {
                    var result = await ViewModelBase.DataManager.UploadSignatureAsync(bytes, 5, modelResult.Result.Select(x => x.Id).ToArray(), currentItem.Id, currentItem.Signature.Name, currentItem.Signature.Email, currentItem.Signature.Url);

                    if (result.StatusCode == HttpStatusCode.OK)
                    {
                        // The local signature file is kept while offline or overdue, since the
                        // upload may only have been queued.
                        if (ViewModelBase.AppState == ApplicationState.Online || ViewModelBase.AppState == ApplicationState.Syncing)
                        {
                            ViewModelBase.MediaService.DeleteImageFile(currentItem.Signature.Url);
                        }
                    }


                    // The upload result replaces the placeholder in slot 0, whether it succeeded
                    // or not.
                    results[0] = result;
                }
            }

            return results;
        }

        /// <summary>
        /// After a successful save, refreshes the draft lists, trims the category trail to what
        /// still exists, and either closes the form or opens a new blank one. BackStepsCount tells
        /// the caller how many screens to leave.
        /// </summary>
        public async Task<SaveFormResult> ProcessBackStepsAsync(SaveFormResult result)
        {
            if (currentFormType == Models.Forms.FormType.Temp)
            {
                // Saving a draft can add or remove draft nodes, so the draft tree is reloaded
                // first. A failure ends the method with that status.
                var getCategoriesResult = await this.GetItemsWithTemporaryFormsAsync(true);

                if (getCategoriesResult.StatusCode != HttpStatusCode.OK)
                {
                    result.StatusCode = getCategoriesResult.StatusCode;
                    result.Error = getCategoriesResult.Error;
                    return result;
                }
            }

            if (this.CurrentCategory != null)
            {
                if (this.CurrentCategory.IsTemporary)
                {
                    var index = 0;
                    IEnumerable<FormCategory> searchCollection = this.ItemsTempForms;
                    var categoryChanged = false;

                    // The category trail is checked against the reloaded draft tree. At the first
                    // Id that no longer exists, that level and all below are dropped.
                    // BackStepsCount tells the caller how many screens to pop, for example 2 when
                    // the last two levels are gone.
                    for (index = 0; index < this.categoryQueue.Count; index++)
                    {
                        if (searchCollection == null)
                        {
                            break;
                        }

                        FormCategory foundCategory = searchCollection.FirstOrDefault(x => x.Id == this.categoryQueue[index]);

                        if (foundCategory == null)
                        {
                            result.BackStepsCount = this.categoryQueue.Count - index;
                            // For example, trail [3, 8, 12] with 8 missing gives BackStepsCount 2
                            // and leaves [3].
                            this.categoryQueue.RemoveRange(index, result.BackStepsCount);

                            if (this.categoryQueue.Count > 0)
                            {
                                // The new last level is searched only at the top of the draft
                                // tree. If it is not found there, the loop ends without reopening
                                // a category.
                                var c = this.ItemsTempForms.FirstOrDefault(x => x.Id == this.categoryQueue[this.categoryQueue.Count - 1]);

                                if (c == null)
                                {
                                    break;
                                }

                                await this.SetCurrentCategoryAsync(c);
                                categoryChanged = true;
                            }
                            else
                            {
                                // With the whole trail gone, no category is current.
                                this.CurrentCategory = null;
                            }

                            break;
                        }

                        searchCollection = foundCategory.ChildCollection;
                    }

                    // If the category did not change, its drafts are reloaded, so the saved form
                    // shows up or disappears.
                    if (!categoryChanged && this.CurrentCategory != null)
                    {
                        await this.GetTemporaryFormsAsync(true);
                    }
                }
            }

            // Existing forms are closed after saving. Local files are deleted only when online. A
            // new form is followed by a new blank form from the same definition, with a forced
            // reload of definitions if it is not found.
            if (this.currentItem.Id > 0)
            {
                this.CancelCurrentItemAsync(true, !ViewModelBase.IsOffline);
            }
            else
            {
                var definition = this.FormsDefinitions.FirstOrDefault(x => x.Id == this.currentItem.DefFormId);
                if (definition != null)
                {
                    await this.CreateNewAsync(definition);
                }
                else
                {
                    // If the definition is not cached, definitions are reloaded once and the
                    // lookup is repeated. If it is still missing, no new form is created.
                    await this.GetFormsDefinitionsAsync(true);
                    definition = this.FormsDefinitions.FirstOrDefault(x => x.Id == this.currentItem.DefFormId);
                    if (definition != null)
                    {
                        await this.CreateNewAsync(definition);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Uploads the form's own images, and element images when online. It returns one result per
        /// attempted upload.
        /// </summary>
        private async Task<List<BaseResult>> SaveImagesAsync(SaveFormResult modelResult, int[] ids)
        {
            List<BaseResult> imageResults = new List<BaseResult>();

            if (this.currentItem.Images.Count > 0)
            {
                // Form-level images go against all saved record Ids, with the form Id as primary
                // reference.
                imageResults.AddRange(await this.UploadImagesAsync(5, ids, this.currentItem.Images, currentItem.Id));
            }

            if (ViewModelBase.IsOffline == false)
            {
                foreach (var control in this.currentItem.Elements.OfType<IImageContainer>())
                {
                    if (control.Images.Count > 0)
                    {
                        // Each image control uploads against the server record for that control,
                        // found by FormControlId.
                        var controlId = modelResult.Result[0].ElementsData.FirstOrDefault(x => x.FormControlId == control.Id).Id;
                        // Each element uploads against its own saved record, whose Id is also
                        // passed as secondary reference.
                        imageResults.AddRange(await this.UploadImagesAsync(control.PictureType, new int[] { controlId }, control.Images, currentItem.Id, controlId));
                    }
                }
            }

            return imageResults;
        }

        /// <summary>
        /// Uploads each pending image and updates its status and URL in place. Images whose bytes
        /// cannot be read are skipped without a result.
        /// </summary>
        private async Task<List<BaseResult>> UploadImagesAsync(int type, int[] ids, IList<ImageMetaData> images, int? dtoRefPrimaryId = null, int? dtoRefSecondaryId = null)
        {
            ImagesResult result = new ImagesResult();
            result.StatusCode = HttpStatusCode.OK;
            List<BaseResult> results = new List<BaseResult>();

            for (int i = 0; i < images.Count; i++)
            {
                var imd = images[i];
                // Images already on the server (Web) or queued (Offline) are skipped. Only Local
                // and Fail images are uploaded.
                if (imd.Status != ImageStatus.Web && imd.Status != ImageStatus.Offline)
                {
                    var bytes = await ViewModelBase.MediaService.GetBytesAsync(imd.Url);
                    if (bytes != null)
                    {
                        var dto = new Models.DTO.ImageDTO(
                                type,
                                dtoRefPrimaryId,
                                dtoRefSecondaryId,
                                null,
                                null,
                                imd.Latitude,
                                imd.Longitude,
                                imd.Altitude,
                                imd.Accuracy,
                                imd.Url,
                                string.Empty,
                                null,
                                imd.RoadReference,
                                imd.DateTimeStr);

                        result = await ViewModelBase.DataManager.UploadImageAsync(bytes, ids, dto);
                        if (result.StatusCode == HttpStatusCode.OK)
                        {
                            if (result.Urls.Count > 0)
                            {
                                // The local file is kept while offline.
                                if (!ViewModelBase.IsOffline)
                                {
                                    var filePath = imd.Url;
                                    ViewModelBase.MediaService.DeleteImageFile(filePath);
                                }

                                // Status becomes Web when online or syncing, and Offline
                                // otherwise. Either way, later saves skip this image.
                                imd.Status = ViewModelBase.AppState == ApplicationState.Online || ViewModelBase.AppState == ApplicationState.Syncing ? ImageStatus.Web : ImageStatus.Offline;
                                // The returned URL may be wrapped in double quotes. A value like
                                // "\"x\"" becomes x.
                                imd.Url = result.Urls[0].StartsWith("\"") ? result.Urls[0].Substring(1, result.Urls[0].Length - 2) : result.Urls[0];
                            }
                        }
                        else
                        {
                            // Failed images are marked Fail. They stay removable and are sent
                            // again on the next save or retry.
                            imd.Status = ImageStatus.Fail;
                        }

                        // Every attempted upload adds its result, success or failure.
                        results.Add(result);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Resends images and signatures against the records of the last save. Image results come
        /// first, then signature results.
        /// </summary>
        public async Task<List<BaseResult>> RetryImageUpload()
        {
            List<BaseResult> result = new List<BaseResult>();
            // Requires a previous save that returned records. lastSaveResult is null before any
            // save and after a form is loaded.
            result = await this.SaveImagesAsync(this.lastSaveResult, this.lastSaveResult.Result.Select(x => x.Id).ToArray());

            List<SignatureResult> signResult = await this.SaveSignatures(this.lastSaveResult, this.lastSaveResult.Result.Select(x => x.Id).ToArray());
            result.AddRange(signResult);

            return result;
        }

        #region Cancel
        /// <summary>
        /// Closes the current form. Without force, unsaved changes return Ambiguous and the form
        /// stays open. With force, files of images never uploaded are deleted when allowed. It
        /// returns a BaseResult directly, so callers do not await it.
        /// </summary>
        public BaseResult CancelCurrentItemAsync(bool force = false, bool allowDeleteFiles = true)
        {
            BaseResult result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            if (currentItem == null)
            {
                // With no form there is nothing to close, and OK is returned.
                return result;
            }

            // Force = Alredy validated
            if (!force)
            {
                // Without force, edits compared against the backup from SetCurrentItemAsync block
                // closing.
                if (!currentItem.Equals())
                {
                    result.StatusCode = HttpStatusCode.Ambiguous;
                    result.Title = StringService.Warning;
                    result.Error = StringService.RegisterNotSaved;
                    return result;
                }
            }
            else
            {
                if (allowDeleteFiles)
                {
                    foreach (var currentImage in currentItem.Images)
                    {
                        if (currentImage.Status == ImageStatus.Local || currentImage.Status == ImageStatus.Fail)
                        {
                            ViewModelBase.MediaService.DeleteImageFile(currentImage.LocalUrl);
                        }
                    }

                    foreach (var control in this.currentItem.Elements.OfType<IImageContainer>())
                    {
                        foreach (var currentImage in control.Images)
                        {
                            if (currentImage.Status == ImageStatus.Local || currentImage.Status == ImageStatus.Fail)
                            {
                                ViewModelBase.MediaService.DeleteImageFile(currentImage.LocalUrl);
                            }
                        }
                    }
                }
            }

            // The form is cleared through the property, so views see it go.
            CurrentItem = null;

            return result;
        }
        #endregion
        #endregion

        #region Initializable

        /// <summary>
        /// Clearing the view model runs the same Reset as construction.
        /// </summary>
        public override void Clear()
        {
            this.Reset();
        }

        /// <summary>
        /// No refresh work is done here.
        /// </summary>
        public override void Refresh()
        {
        }

        public override void ResetIntermidiateViewState()
        {
        }

        /// <summary>
        /// Collections are cleared in place when they already exist, so bound views keep their
        /// instances. The broker subscription is also renewed on every reset.
        /// </summary>
        private void Reset()
        {
            // Fields are written directly, so these resets raise no change notifications.
            this.currentCategory = null;
            this.currentItem = null;
            this.filter = null;
            this.ItemWithImagesContextId = -1;
            this.mode = FormsMode.None;

            if (this.orders == null)
            {
                this.orders = new ObservableCollection<ProjectBase>();
            }
            else
            {
                this.orders.Clear();
            }

            if (this.currentSubprojects == null)
            {
                this.currentSubprojects = new ObservableCollection<INamed>();
            }
            else
            {
                this.currentSubprojects.Clear();
            }

            if (this.currentFilterSubprojects == null)
            {
                this.currentFilterSubprojects = new ObservableCollection<INamed>();
            }
            else
            {
                this.currentFilterSubprojects.Clear();
            }

            if (this.currentControlSubProjects == null)
            {
                this.currentControlSubProjects = new ObservableCollection<INamed>();
            }
            else
            {
                this.currentControlSubProjects.Clear();
            }

            if (this.projectCategories == null)
            {
                this.projectCategories = new ObservableCollection<FormCategory>();
            }
            else
            {
                this.projectCategories.Clear();
            }

            if (this.machinesCategories == null)
            {
                this.machinesCategories = new ObservableCollection<FormCategory>();
            }
            else
            {
                this.machinesCategories.Clear();
            }

            if (this.formsProjects == null)
            {
                this.formsProjects = new ObservableCollection<FormCategory>();
            }
            else
            {
                this.formsProjects.Clear();
            }

            if (this.projectsWithTempForms == null)
            {
                this.projectsWithTempForms = new ObservableCollection<FormCategory>();
            }
            else
            {
                this.projectsWithTempForms.Clear();
            }

            if (this.machinesWithTempForms == null)
            {
                this.machinesWithTempForms = new ObservableCollection<FormCategory>();
            }
            else
            {
                this.machinesWithTempForms.Clear();
            }

            if (this.submittedFormsForProjects == null)
            {
                this.submittedFormsForProjects = new ObservableCollection<Form>();
            }
            else
            {
                this.submittedFormsForProjects.Clear();
            }

            if (this.submittedFormsForMachines == null)
            {
                this.submittedFormsForMachines = new ObservableCollection<Form>();
            }
            else
            {
                this.submittedFormsForMachines.Clear();
            }

            if (this.machineCategories == null)
            {
                this.machineCategories = new ObservableCollection<INamed>();
            }
            else
            {
                this.machineCategories.Clear();
            }

            if (this.machines == null)
            {
                this.machines = new ObservableCollection<INamed>();
            }
            else
            {
                this.machines.Clear();
            }

            if (this.filteredMachines == null)
            {
                this.filteredMachines = new ObservableCollection<INamed>();
            }
            else
            {
                this.filteredMachines.Clear();
            }

            if (this.formsDefinitions == null)
            {
                this.formsDefinitions = new ObservableCollection<FormDefinition>();
            }
            else
            {
                this.formsDefinitions.Clear();
            }

            // Subscribes this instance to form, machine, image, signature and permission
            // notifications, which then reach the push handlers below.
            ViewModelBase.Broker.Subscribe(this,
            NotificationType.NewFormSubmitted,
            NotificationType.FormTempSaved,

            NotificationType.MachineReloaded,
            NotificationType.FormSignatureFile,
            NotificationType.FormsReloaded,
            NotificationType.FormImageFileReloaded,
            NotificationType.PermissionControlReloaded,
            NotificationType.FormControlSignatureFile,
            NotificationType.FormControlImageFileReloaded);
        }
        #endregion

        #region Push

        /// <summary>
        /// Rebuilds the current picker list for each local notification, with extra handling for
        /// machine reloads.
        /// </summary>
        protected override void HandleLocalPush(PushNotification message)
        {
            var messageType = message.Type;

            // Push handling runs on the UI context, because it rebuilds collections bound to
            // views.
            ViewModelBase.SynchronizationContext.Post((o) =>
            {
                // The picker list is rebuilt for every notification type, and the search term is
                // kept.
                this.RebuildInternal();

                if (messageType == NotificationType.MachineReloaded)
                {
                    // A machine reload refills the category-filtered list and reapplies the open
                    // machine control's selection flags.
                    this.FilterMachines();

                    if (this.collectionContext == FormsCollectionContext.ControlMachines)
                    {
                        var machinesControl = this.currentControl as MachinesMultiListFormsControl;

                        if (machinesControl != null)
                        {
                            this.PrepareMachinesSelection(ref machinesControl);
                        }
                    }
                }

                // The notification type is passed on, so listeners can react to it.
                this.RaisePulseUpdate(ref messageType);
            }, null);
        }

        private void RebuildInternal()
        {
            string augmented = this.ContextAwareSearchTerm;

            // Setting the context to its own value is not a no-op. The setter always rebuilds
            // contextAwareCollection and clears the search term. The term is captured before and
            // restored after, so the visible filter is kept.
            this.CollectionContext = this.collectionContext;

            this.ContextAwareSearchTerm = augmented;
        }

        /// <summary>
        /// Localization notifications need no handling here.
        /// </summary>
        protected override void HandleLocalizationPush(PushNotification message)
        {
        }

        /// <summary>
        /// Remote notifications need no handling here.
        /// </summary>
        protected override void HandleRemotePush(PushNotification message)
        {
        }

        /// <summary>
        /// Rebuilds the current picker list and returns it, already filtered by the restored search
        /// term.
        /// </summary>
        public override IList<INamed> Rebuild(bool isMultiChoice)
        {
            RebuildInternal();
            return ContextAwareCollection;
        }
        #endregion
    }
}
