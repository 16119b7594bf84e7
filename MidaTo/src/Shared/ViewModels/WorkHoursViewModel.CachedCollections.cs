/*
 * Supplies the lookup lists for the work hours editor: departments, areas, work hour types, work
 * descriptions and their categories, machine categories, allowances, wages, daytime items and
 * machines. Each getter copies its list from the shared cache when the stored copy is null or
 * empty, or when the cache's sync time for that list differs from the one last copied. Several
 * getters then append the current saved item's own entry, marked temporary, when the cache no
 * longer has it. Others filter on read: wages by WageFilter, descriptions by category or project
 * rules, machines by selected category and search term. Machine selection runs CurrentMachineIndex
 * → CurrentMachine → CurrentMachineCategoryIndex → PrepareMachinesCollection.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.Allowances;
using MidaTo.Shared.Models.Wage;
using System.Globalization;

namespace MidaTo.Shared.ViewModels
{
    public partial class WorkHoursViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Which wages should be displayed?
        /// </summary>
        public WageFilter WageFilter
        {
            get { return wageFilter; }
            set
            {
                // Compared before SetProperty, because after the assignment the field and value
                // are always equal.
                var different = wageFilter != value;
                SetProperty(ref wageFilter, value);
                // Wages reads wageFilter on every get, so bound views are told to re-read it and
                // the related lists.
                OnPropertyChanged(nameof(Wages));
                OnPropertyChanged(nameof(Projects));
                OnPropertyChanged(nameof(ContextAwareCollection));

                // The project selection is cleared only on a real filter change, so re-assigning
                // the same filter keeps it.
                if (different)
                    CurrentProjectIndex = -1;
                
                // Clearing the field first and then assigning the previous context through the
                // property means the CollectionContext setter sees a value different from the
                // stored one and runs again for the new filter.
                if (collectionContext != CollectionContext.None)
                {
                    var prevContext = collectionContext;
                    collectionContext = CollectionContext.None;
                    CollectionContext = prevContext;
                }
            }
        }


        /// <summary>
        /// Department "all"
        /// </summary>
        public ObservableCollection<INamed> Departments
        {
            get
            {
                // The list is refreshed when it is null, empty or stale. An empty cache therefore
                // gives an empty list that is re-read from the cache on every get.
                if (departments == null || departments.Count == 0 || syncTimeDepartments != cache.SyncTimeDepartments)
                {
                    departments = new ObservableCollection<INamed>(cache.Departments);
                    syncTimeDepartments = cache.SyncTimeDepartments;
                }

                // Only saved items (Id > 0) are considered. If their department is missing from
                // the list, the item's own department object is flagged IsTemporary and appended.
                // It stays in the list until the next cache sync rebuilds it.
                if (currentItem != null && currentItem.Id > 0 && currentItem.Department != null && departments.FirstOrDefault(w => w.Id == currentItem.Department.Id) == null)
                {
                    currentItem.Department.IsTemporary = true;
                    departments.Add(currentItem.Department);
                }

                return departments;
            }
            private set { SetProperty(ref departments, value); }
        }

        /// <summary>
        /// Area "all"
        /// </summary>
        public ObservableCollection<Area> Areas
        {
            get
            {
                if (areas == null || areas.Count == 0 || syncTimeAreas != cache.SyncTimeAreas)
                {
                    areas = new ObservableCollection<Area>(cache.Areas);
                    syncTimeAreas = cache.SyncTimeAreas;
                }

                // Same rule as for departments: a saved item's area that is absent from the list
                // is flagged temporary and appended.
                if (currentItem != null && currentItem.Id > 0 && currentItem.Area != null && areas.FirstOrDefault(w => w.Id == currentItem.Area.Id) == null)
                {
                    var current = currentItem.Area;
                    current.IsTemporary = true;
                    areas.Add(current);
                }

                return areas;
            }
            private set { SetProperty(ref areas, value); }
        }

        /// <summary>
        /// Work hour types "all"
        /// </summary>
        public ObservableCollection<INamed> WorkHourTypes
        {
            get
            {
                // Unlike the other lists, no entry from the current item is merged in here.
                if (workHourTypes == null || workHourTypes.Count == 0 || syncTimeWorkHourTypes != cache.SyncTimeWorkHourTypes)
                {
                    workHourTypes = new ObservableCollection<INamed>(cache.WorkHourTypes);
                    syncTimeWorkHourTypes = cache.SyncTimeWorkHourTypes;
                }

                return workHourTypes;
            }
            private set { SetProperty(ref workHourTypes, value); }
        }

        /// <summary>
        /// Work description "all"
        /// </summary>
        public ObservableCollection<INamed> WorkDescriptions
        {
            get
            {
                if (workDescriptions == null || workDescriptions.Count == 0 || syncTimeDescriptions != cache.SyncTimeWorkDescriptions)
                {
                    workDescriptions = new ObservableCollection<INamed>(cache.WorkDescriptions);
                    syncTimeDescriptions = cache.SyncTimeWorkDescriptions;
                }

                // A saved item's description that is missing from the list is flagged temporary
                // and appended before any of the filtering below.
                if (currentItem != null && currentItem.Id > 0 && currentItem.WorkDescription != null && workDescriptions.FirstOrDefault(w => w.Id == currentItem.WorkDescription.Id) == null)
                {
                    currentItem.WorkDescription.IsTemporary = true;
                    workDescriptions.Add(currentItem.WorkDescription);
                }

                // Without an item or project, the full list is returned and neither rule below
                // applies.
                if (currentItem == null || currentItem.Project == null)
                    return workDescriptions;

                // The category rule applies to hour rows, and to absence rows only when absence
                // descriptions are allowed. For other registration types, control falls through to
                // the per-project rule.
                if (RegistrationRules.Instance.WorkDescriptionCategory)
                {
                    if (currentItem.RegType == HoursRegistrationType.Hours || ((currentItem.RegType == HoursRegistrationType.Absence) && RegistrationRules.Instance.AbsenceWithWorkDescription))
                    {
                        var include = true;
                        if (currentItem != null && currentItem.WorkDescriptionCategory != null)
                        {
                            include = currentItem.WorkDescriptionCategory.IncludeAllWorkDescriptions;
                        }

                        // A category that does not include all descriptions yields a new
                        // collection of its own descriptions, sorted by name, on each get. Its
                        // elements are expected to be WorkDescription, as ToList<WorkDescription>
                        // requires.
                        if (!include)
                            return new ObservableCollection<INamed>(currentItem.WorkDescriptionCategory.WorkDescriptions.OrderBy(item => item.Name).ToList<WorkDescription>());
                        else
                            return workDescriptions;
                    }
                }

                // Only projects with ProjectType 0 that are found in Projects, and that have
                // descriptions, narrow the list. Every other case returns the full list.
                if (RegistrationRules.Instance.WorkDescriptionPerProject)
                {
                    var project = currentItem.Project;
                    if (project.ProjectType != 0)
                        return workDescriptions;

                    var p = Projects.FirstOrDefault(x => x.Id == project.Id) as Project;
                    if (p == null)
                        return workDescriptions;

                    if (p.Descriptions.Count > 0)
                    {
                        INamed item = null;
                        // currentDescriptions is updated in place rather than replaced, so a bound
                        // view keeps the same instance and receives item changes. The loop runs
                        // backwards so RemoveAt does not shift entries still to be checked.
                        if (currentDescriptions.Count > 0)
                        {
                            for (int x = currentDescriptions.Count - 1; x >= 0; x--)
                            {
                                item = currentDescriptions[x];
                                // Entries no longer in the project, or now inactive, are dropped.
                                if (!p.Descriptions.Contains(item) || !(currentDescriptions[x] as WorkDescription).IsActive)
                                {
                                    currentDescriptions.RemoveAt(x);
                                }
                            }
                        }

                        // Active project descriptions that are not yet present are appended in
                        // project order, after the entries that were kept.
                        for (int x = 0; x < p.Descriptions.Count; x++)
                        {
                            item = p.Descriptions[x];
                            if (!currentDescriptions.Contains(item) && (p.Descriptions[x] as WorkDescription).IsActive)
                            {
                                currentDescriptions.Add(item);
                            }
                        }

                        return currentDescriptions;
                    }
                    else
                        return workDescriptions;
                }
                else
                    return workDescriptions;
            }
            // Assigning stores the backing list and raises WorkDescriptions. The next get may
            // still replace it if the cache sync time differs.
            set { SetProperty(ref workDescriptions, value, nameof(WorkDescriptions)); }
        }

        /// <summary>
        /// Description categories 
        /// </summary>
        public ObservableCollection<WorkDescriptionCategory> WorkDescriptionCategories
        {
            get
            {
                if (workDescriptionCategories == null || workDescriptionCategories.Count == 0 || syncTimeDescriptionCategories != cache.SyncTimeWorkDescriptionCategories)
                {
                    // Only active categories are copied from the cache.
                    workDescriptionCategories = new ObservableCollection<WorkDescriptionCategory>(cache.WorkDescriptionCategories.Where(x => x.IsActive));
                    syncTimeDescriptionCategories = cache.SyncTimeWorkDescriptionCategories;
                }

                return workDescriptionCategories;

            }
            // Assignments are ignored; the value always comes from the cache.
            set { }
        }

        /// <summary>
        /// Machine categories 
        /// </summary>
        public ObservableCollection<INamed> MachineCategories
        {
            get
            {
                if (machineCategories == null || machineCategories.Count == 0 || syncTimeMachineCategories != cache.SyncTimeMachineCategories)
                {
                    machineCategories = new ObservableCollection<INamed>(cache.MachineCategories);
                    // A pseudo-category with Id -1 and the "All" label is put at index 0. The
                    // Machines getter treats index 0 as unfiltered. Because of this entry, the
                    // list is never empty after a rebuild.
                    machineCategories.Insert(0, new MachineCategory() { Id = -1, Name = StringService.All });
                    syncTimeMachineCategories = cache.SyncTimeMachineCategories;
                }

                if (currentItem != null && currentItem.Id > 0 && (currentItem.Machines.Count > 0))
                {
                    foreach (Machine mach in currentItem.Machines)
                    {
                        if (machineCategories.FirstOrDefault(w => w.Id == mach.CategoryId) == null)
                        {
                            // Categories of a saved item's machines that are missing from the list
                            // are added as temporary entries, built from the machine's CategoryId
                            // and CategoryName.
                            machineCategories.Add(new MachineCategory() { Name = mach.CategoryName, Id = mach.CategoryId, IsTemporary = true });
                        }
                    }
                }

                if (CollectionContext == CollectionContext.MachineCategories && !string.IsNullOrEmpty(contextAwareSearchTerm))
                {
                    // The search uses a culture-aware, case-insensitive substring match and
                    // returns a new collection. CurrentMachineCategoryIndex and
                    // PrepareMachinesCollection index through this getter, so while the search is
                    // active they index into the filtered list.
                    return new ObservableCollection<INamed>(machineCategories.Where(x => culture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0));
                }
                else
                    return machineCategories;
            }
            private set { SetProperty(ref machineCategories, value); }
        }

        /// <summary>
        /// Allowances "all"
        /// </summary>
        public ObservableCollection<INamed> Allowances
        {
            get
            {
                if (allowances == null || allowances.Count == 0 || syncTimeAllowances != cache.SyncTimeAllowances)
                {
                    allowances = new ObservableCollection<INamed>(cache.Allowances);
                    // The "None" entry (Id -1) is added only for a non-empty cache. An empty cache
                    // leaves the list empty, so it is re-read on every get.
                    if (allowances.Count > 0) // No add if cache is empty
                        allowances.Insert(0, new Allowance() { Id = -1, Name = StringService.None, IsCommentRequired = false, IsTemporary=false });
                    syncTimeAllowances = cache.SyncTimeAllowances;
                }

                // A saved item's allowance that is missing from the list is flagged temporary and
                // appended.
                if (currentItem != null && currentItem.Id > 0 && currentItem.Allowance != null && allowances.FirstOrDefault(w => w.Id == currentItem.Allowance.Id) == null)
                {
                    var allowance = currentItem.Allowance;
                    allowance.IsTemporary = true;
                    allowances.Add(allowance);
                }

                return allowances;
            }
            private set
            { SetProperty(ref allowances, value); }
        }

        /// <summary>
        /// Wages
        /// </summary>
        public ObservableCollection<INamed> Wages
        {
            get
            {
                ObservableCollection<INamed> w = null;
                if (wages == null || wages.Count == 0 || syncTimeWages != cache.SyncTimeWages)
                {
                    wages = new ObservableCollection<INamed>(cache.Wages);
                    syncTimeWages = cache.SyncTimeWages;
                }

                // A saved item's wage is merged only when the cache supplied at least one wage.
                if (wages.Count > 0 && currentItem != null && currentItem.Id > 0 && currentItem.Wage != null && wages.FirstOrDefault(b => b.Id == currentItem.Wage.Id) == null)
                {
                    var wage = currentItem.Wage;
                    wage.IsTemporary = true;
                    wages.Add(wage);
                }

                // With WageFilter.All, the result is a copy of the whole list. Each get returns a
                // new collection, not the backing field.
                if (wageFilter == WageFilter.All)
                {
                    w = new ObservableCollection<INamed>(wages);
                }
                else
                {
                    // The filter's integer value becomes a bool: 0 gives false, so wages with
                    // IsAbsence false are kept; any other value gives true, so absence wages are
                    // kept. Elements must be Output for the cast.
                    var filter = Convert.ToBoolean((int)wageFilter);
                    w = new ObservableCollection<INamed>(wages.Where(x => (x as MidaTo.Shared.Models.Wage.Output).IsAbsence == filter));
                }

                if (RegistrationRules.Instance.WorkDescriptionCategory)
                {
                    // Under the category rule, a filtered list for an hour row is replaced by
                    // categoryWages.
                    if (wageFilter != WageFilter.All && currentItem != null && currentItem.RegType == HoursRegistrationType.Hours)
                        return categoryWages;
                }

                return w;
            }
            private set { SetProperty(ref wages, value); }
        }

        /// <summary>
        /// DayTime items
        /// </summary>
        public ObservableCollection<INamed> DaytimeItems
        {
            get
            {
                if (daytimeItems == null || daytimeItems.Count == 0 || syncTimeDaytimeItems != cache.SyncTimeDayTimeItems)
                {
                    // Only active daytime items are copied. Every cached entry is cast to
                    // DayTimeItem.
                    daytimeItems = new ObservableCollection<INamed>(cache.DaytimItems.Where(x => (x as MidaTo.Shared.Models.WorkHours.DayTimeItem).IsActive));
                    syncTimeDaytimeItems = cache.SyncTimeDayTimeItems;
                }

                return daytimeItems;
            }
            private set { SetProperty(ref daytimeItems, value); }
        }

        /// <summary>
        /// Machine category
        /// </summary>
        public int CurrentMachineCategoryIndex
        {
            get { return machineCatIndex; }
            set
            {
                // Negative indexes are stored as 0, the "All" category.
                SetProperty(ref machineCatIndex, value > -1 ? value : 0);
                // An index past the end of the list is stored but triggers no refresh.
                if (MachineCategories.Count() <= machineCatIndex)
                    return;

                int catId = MachineCategories[machineCatIndex].Id;
                // Work happens only when the category Id actually changes. For example, choosing
                // another row of the same category leaves the search term and machine list alone.
                if (catId != lastMachineCatId)
                {
                    // The search term is cleared before the rebuild. Its setter also raises
                    // Machines.
                    MachineSearchTerm = string.Empty;
                    PrepareMachinesCollection();
                    lastMachineCatId = catId;

                    // A current machine from another category is reset to a blank machine (Id 0,
                    // empty name) in the newly chosen category. This changes that object inside
                    // the item's machine list.
                    if (currentMachine != null && currentMachine.CategoryId != MachineCategories[machineCatIndex].Id)
                    {
                        currentMachine.CategoryId = MachineCategories[machineCatIndex].Id;
                        currentMachine.CategoryName = MachineCategories[machineCatIndex].Name;
                        currentMachine.Name = string.Empty;
                        currentMachine.Id = 0;
                    }

                    OnPropertyChanged(nameof(Machines));
                }
            }
        }

        /// <summary>
        /// Fills filteredMachines with the cache's registration-visible machines whose CategoryId
        /// matches the selected category. The Machines getter returns this list for any index other
        /// than 0.
        /// </summary>
        private void PrepareMachinesCollection()
        {
            if (machineCatIndex == -1)
                return;

            if (filteredMachines == null)
                filteredMachines = new ObservableCollection<INamed>();

            // The same instance is cleared and refilled, so bound views see item changes rather
            // than a new collection.
            filteredMachines.Clear();

            int catId = MachineCategories[machineCatIndex].Id;

            var cmachines = cache.Machines.Where(x => x.ShowInWorkRegistration).ToList();
            for (int x = 0; x < cmachines.Count; x++)
            {
                if (cmachines[x].CategoryId == catId)
                {
                    filteredMachines.Add(cmachines[x]);
                }
            }

            // When a machine hour is mandatory, a "no machine driven" placeholder with Id
            // int.MinValue is placed first, under the selected category.
            if (RegistrationRules.Instance.MandatoryMachineHour)
            {
                var machine = new Machine() { Id = int.MinValue, Name = NoMachineDriven, CategoryId = catId };
                filteredMachines.Insert(0, machine);
            }
        }


        /// <summary>
        /// Machines
        /// </summary>
        public ObservableCollection<INamed> Machines
        {
            get
            {
                if (machines == null || machines.Count == 0 || syncTimeMachines != cache.SyncTimeMachines)
                {
                    // The unfiltered list holds only machines shown in work registration.
                    machines = new ObservableCollection<INamed>(cache.Machines.Where(x => x.ShowInWorkRegistration));

                    if (RegistrationRules.Instance.MandatoryMachineHour)
                    {
                        // The placeholder here carries category Id -1 and the "All" label,
                        // matching the pseudo-category at index 0.
                        var machine = new Machine() { Id = int.MinValue, Name = NoMachineDriven, CategoryId = -1, CategoryName = StringService.All };
                        machines.Insert(0, machine);
                    }

                    syncTimeMachines = cache.SyncTimeMachines;
                }

                if (currentItem != null && currentItem.Id > 0 && (currentItem.Machines.Count > 0))
                {
                    foreach (Machine mach in currentItem.Machines)
                    {
                        // Machines with Id 0 are blank entries and are skipped. Any other machine
                        // of a saved item that is missing from the list is appended using the
                        // item's own machine object.
                        if (mach.Id != 0 && machines.FirstOrDefault(w => w.Id == mach.Id) == null)
                        {
                            var m = new Machine() { Id = mach.Id, Name = mach.Name, IsTemporary = true };
                            m.Category = new MachineCategory() { Id = mach.Category.Id, Name = mach.Category.Name };
                            machines.Add(mach);
                        }
                    }
                }

                // Index 0, the "All" category, uses the full list; every other index uses
                // filteredMachines.
                var machCol = machineCatIndex == 0 ? machines : filteredMachines;               

                
                if (string.IsNullOrEmpty(machineSearchTerm))
                    return machCol;
                else
                    return new ObservableCollection<INamed>(machCol.Where(x => x.Name.StartsWith(machineSearchTerm, StringComparison.OrdinalIgnoreCase)));
            }
            private set { SetProperty(ref machines, value); }
        }

        /// <summary>
        /// Index to current machine item
        /// </summary>
        public int CurrentMachineIndex
        {
            get { return currentMachineIndex; }
            set
            {
                // The previous index is kept before the new one is stored.
                lastMachineIndex = currentMachineIndex;
                SetProperty(ref currentMachineIndex, value);
                // The index refers to the current item's own Machines list, not to the Machines
                // property. Negative values change the index but not the selected machine.
                if (currentItem != null && currentItem.Machines != null && currentItem.Machines.Count > 0 && currentMachineIndex > -1)
                {
                    CurrentMachine = currentItem.Machines[currentMachineIndex];
                }
            }
        }

        /// <summary>
        /// Current machine (model)
        /// </summary>
        public Machine CurrentMachine
        {
            get { return currentMachine; }
            private set
            {
                // After the machine is stored, its category is selected when it appears in
                // MachineCategories. That selection can rebuild the filtered machine list through
                // CurrentMachineCategoryIndex.
                SetProperty(ref currentMachine, value);

                int catId = currentMachine.CategoryId;
                var category = MachineCategories.FirstOrDefault(x => x.Id == catId);
                if (category != null)
                    CurrentMachineCategoryIndex = MachineCategories.IndexOf(category);

                // All machines of the item lose Tracking, and then the selected one regains it. As
                // a result, only the selected machine is left tracking.
                if (currentItem != null)
                {
                    for (int x = 0; x < currentItem.Machines.Count; x++)
                    {
                        currentItem.Machines[x].Tracking = false;
                    }
                }

                if (currentMachine != null)
                    currentMachine.Tracking = true;
            }
        }

        /// <summary>
        /// Machine search term
        /// </summary>
        public string MachineSearchTerm
        {
            get { return machineSearchTerm; }
            set
            {
                SetProperty(ref machineSearchTerm, value);
                // Machines applies the search term on every get, so its change is raised here.
                OnPropertyChanged(nameof(Machines));
            }
        }

        /// <summary>
        /// Type of addition
        /// </summary>
        public AdditionType AdditionType
        {
            get { return additionType; }
            set
            {
                SetProperty(ref additionType, value);
            }
        }
    }
}
