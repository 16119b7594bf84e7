/*
 * Drives one shared pick list for the work-hours view model: a context value decides which source
 * list the picker stands for, a search term filters it, and choosing an index writes the picked
 * entry into the work-hour item, machine or status being edited. A pick is matched back to its
 * source list by Id, applied, and may auto-fill dependent fields when only one option remains;
 * then the search term and selection are reset. The department, project and machine-category
 * helpers briefly switch the context while refreshing dependent lists and restore it before
 * returning. The remaining properties serve addition lists copied from the shared cache and
 * missing-comment and missing-quantity counters kept per addition type.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Allowances;
using MidaTo.Shared.Models.Departments;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Wage;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Shared.ViewModels
{
    public partial class WorkHoursViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Index of the entry picked in ContextAwareCollection. Setting it applies the entry to the
        /// edited data, and a successful pick leaves it at -1 again.
        /// </summary>
        public int ContextAwareSelectedIndex
        {
            get
            {
                return contextAwareSelectedIndex;
            }
            set
            {
                // Negative values are dropped, so a picker that reports -1 when it clears its own
                // selection triggers no lookup or assignment.
                if (value < 0)
                    return;

                SetProperty(ref this.contextAwareSelectedIndex, value);
                if (this.contextAwareSelectedIndex > -1)
                {

                    // The index refers to the list as shown, which is the filtered copy while a
                    // search term is set. With the term "ab" showing Ids [7, 12], index 1 yields
                    // the entry with Id 12.
                    INamed contextItem = ContextAwareCollection[contextAwareSelectedIndex];

                    ObservableCollection<INamed> collection =  null;
                    int translatedIndex = -1;

                    // Picks the list the filtered index must be translated into. Some cases wrap
                    // the source in a new collection; that copy keeps the source order, so
                    // positions in it match the source.
                    switch (collectionContext)
                    {
                        case CollectionContext.Wages:
                            collection = Wages;
                            break;
                        case CollectionContext.WorkDescriptions:
                            collection = WorkDescriptions;
                            break;
                        case CollectionContext.WorkDescriptionCategories:
                            collection = new ObservableCollection<INamed>(WorkDescriptionCategories);
                            break;
                        case CollectionContext.Elements:
                            collection = new ObservableCollection<INamed>(currentItem.WorkDescriptionCategory.Elements);
                            break;
                        case CollectionContext.MachineCategories:
                            collection = MachineCategories;
                            break;
                        case CollectionContext.Machines:
                            collection = Machines;
                            break;
                        case CollectionContext.Allowances:
                            collection = Allowances;
                            break;
                        case CollectionContext.WorkHourTypes:
                            collection = WorkHourTypes;
                            break;
                        case CollectionContext.Departments:
                            collection = Departments;
                            break;
                        case CollectionContext.Projects:
                            collection = new ObservableCollection<INamed>(Projects);
                            break;
                        case CollectionContext.SubProjects:
                            collection = new ObservableCollection<INamed>(currentSubprojects);
                            break;
                        case CollectionContext.Areas:
                            collection = new ObservableCollection<INamed>(currentAreas);
                            break;
                        case CollectionContext.StatusProject:
                            collection = new ObservableCollection<INamed>(Projects);
                            break;
                        case CollectionContext.Statuses:
                            collection = statuses;
                            break;
                        case CollectionContext.DaytimeItems:
                            collection = DaytimeItems;
                            break;
                        // These two contexts leave collection null, so translatedIndex stays -1,
                        // nothing is applied and the search term is kept.
                        case CollectionContext.Customers:
                            break;
                        case CollectionContext.Permissions:
                            break;
                    }

                    if (collection != null)
                    {
                        // Matching is by Id and takes the first hit. For the Id 12 example above,
                        // if Wages holds that Id at position 4, translatedIndex becomes 4.
                        INamed item = collection.FirstOrDefault(x => x.Id == contextItem.Id);
                        if (item != null)
                        {
                            translatedIndex = collection.IndexOf(item);
                        }
                    }

                    // Only a pick that was found in its source list is applied and resets the
                    // search.
                    if (translatedIndex > -1)
                    {
                        switch (collectionContext)
                        {
                            case CollectionContext.Wages:
                                currentItem.Wage = Wages[translatedIndex] as Output;
                                
                                // The absence flag of the chosen wage decides which registration
                                // mode SwitchRegistrationType moves to, Absence or Hours.
                                HoursRegistrationType registrationType = currentItem.Wage.IsAbsence ? HoursRegistrationType.Absence : HoursRegistrationType.Hours;
                                SwitchRegistrationType(registrationType);

                                // When the wage needs a daytime and only one daytime item exists,
                                // that item is filled in so the user need not pick it.
                                if (currentItem.Wage != null && currentItem.Wage.IsDaytime && DaytimeItems != null && DaytimeItems.Count == 1)
                                {
                                    currentItem.DayTime = DaytimeItems[0] as DayTimeItem;
                                }
                                break;
                            case CollectionContext.WorkDescriptions:
                                currentItem.WorkDescription = WorkDescriptions[translatedIndex] as WorkDescription;
                                break;
                            case CollectionContext.WorkDescriptionCategories:
                                // Choosing a category also fills Element and WorkDescription when
                                // the category has exactly one of each. Each is a fresh object
                                // carrying just the Id and Name of that single entry.
                                currentItem.WorkDescriptionCategory = WorkDescriptionCategories[translatedIndex];
                                if (currentItem.WorkDescriptionCategory.Elements != null && currentItem.WorkDescriptionCategory.Elements.Count == 1)
                                    currentItem.Element = new Element { Id = currentItem.WorkDescriptionCategory.Elements[0].Id, Name = currentItem.WorkDescriptionCategory.Elements[0].Name };
                                if (currentItem.WorkDescriptionCategory.WorkDescriptions != null && currentItem.WorkDescriptionCategory.WorkDescriptions.Count == 1)
                                    currentItem.WorkDescription = new WorkDescription { Id = currentItem.WorkDescriptionCategory.WorkDescriptions[0].Id, Name = currentItem.WorkDescriptionCategory.WorkDescriptions[0].Name };

                                //remember wages for day controlls
                                if (RegistrationRules.Instance.WorkDescriptionCategory && currentItem != null && currentItem.Id == default(int))
                                {
                                    // A category without its own wages falls back to the full
                                    // Wages list.
                                    if (currentItem.WorkDescriptionCategory.Wages != null && currentItem.WorkDescriptionCategory.Wages.Count > 0)
                                    {
                                        categoryWages = new ObservableCollection<INamed>(currentItem.WorkDescriptionCategory.Wages);
                                    }
                                    else
                                    {
                                        categoryWages = new ObservableCollection<INamed>(Wages);
                                    }
                                    
                                    // With exactly one candidate wage it is set as a new Output
                                    // holding only Id, Name and IsDaytime.
                                    if (categoryWages.Count == 1)
                                    {
                                        currentItem.Wage = new MidaTo.Shared.Models.Wage.Output { Id = categoryWages[0].Id, Name = categoryWages[0].Name, IsDaytime = (categoryWages[0] as MidaTo.Shared.Models.Wage.Output).IsDaytime };

                                        if (DaytimeItems != null && DaytimeItems.Count == 1)
                                        {
                                            currentItem.DayTime = DaytimeItems[0] as DayTimeItem;
                                        }
                                        // These flags are read from the single wage in
                                        // categoryWages, whichever list it came from.
                                        MidaTo.Shared.Models.Wage.Output onlyWage = categoryWages[0] as MidaTo.Shared.Models.Wage.Output;
                                        currentItem.ShowWageComment = onlyWage.IsCommentRequired;
                                        currentItem.ShowDayTime = onlyWage.IsDaytime;
                                    }
                                    else
                                    {
                                        // With zero or several candidate wages the previous wage
                                        // is cleared, so one that does not belong to the new
                                        // category cannot stay selected.
                                        currentItem.Wage = null;
                                    }
                                }
                                break;
                            case CollectionContext.Elements:
                                // Here the copy built above is indexed directly, because it was
                                // made from the current category's Elements.
                                currentItem.Element = collection[translatedIndex] as Element;
                                break;
                            case CollectionContext.MachineCategories:
                                SetMachineCategory(ref translatedIndex);
                                break;
                            case CollectionContext.Machines:
                                Machine machine = Machines[translatedIndex] as Machine;
                                // The chosen machine's values are copied into the existing
                                // currentMachine object rather than replacing it. Without a
                                // currentMachine the pick is ignored.
                                if (currentMachine != null)
                                {
                                    MachineCategory category = MachineCategories.FirstOrDefault(x => x.Id == machine.CategoryId) as MachineCategory;
                                    // The category is copied only when it is found in
                                    // MachineCategories with a non-empty name; otherwise the
                                    // previous category stays.
                                    if (category != null && !string.IsNullOrEmpty(category.Name))
                                    {
                                        currentMachine.CategoryId = machine.CategoryId;
                                        currentMachine.CategoryName = category.Name;
                                    }

                                    currentMachine.Id = machine.Id;
                                    currentMachine.InternalNumber = machine.InternalNumber;
                                    currentMachine.Name = machine.Name;
                                }
                                break;
                            case CollectionContext.Allowances:
                                Allowance allowance = Allowances[translatedIndex] as Allowance;
                                // An allowance whose Id is -1 clears the allowance instead of
                                // being stored.
                                currentItem.Allowance = allowance.Id == -1 ? null : allowance;
                                break;
                            case CollectionContext.WorkHourTypes:
                                WorkHourType workHourType = WorkHourTypes[translatedIndex] as WorkHourType;
                                // The type Id decides the DCC field and the three mutually
                                // exclusive hour flags. Id 0 clears the DCC number and hides it,
                                // while Ids 1 to 3 show it and set exactly one flag. Other Ids
                                // leave all of these as they were.
                                switch (workHourType.Id)
                                {
                                    //regular
                                    case 0:
                                        currentItem.DccNumber = null;
                                        currentItem.ShowDccNumber = false;
                                        currentItem.IsDeviationHour = false;
                                        currentItem.IsChangeHour = false;
                                        currentItem.IsCalculationHour = false;
                                        break;
                                    //deviation
                                    case 1:
                                        currentItem.ShowDccNumber = true;
                                        currentItem.IsDeviationHour = true;
                                        currentItem.IsChangeHour = false;
                                        currentItem.IsCalculationHour = false;
                                        break;
                                    //change
                                    case 2:
                                        currentItem.ShowDccNumber = true;
                                        currentItem.IsDeviationHour = false;
                                        currentItem.IsChangeHour = true;
                                        currentItem.IsCalculationHour = false;
                                        break;
                                    //calc
                                    case 3:
                                        currentItem.ShowDccNumber = true;
                                        currentItem.IsDeviationHour = false;
                                        currentItem.IsChangeHour = false;
                                        currentItem.IsCalculationHour = true;
                                        break;
                                }
                                // The type is stored for every Id, including ones the switch above
                                // does not handle.
                                currentItem.Type = workHourType;
                                break;
                            case CollectionContext.Departments:
                                SetDepartment(ref translatedIndex);
                                break;
                            case CollectionContext.Projects:
                                SetProject(ref translatedIndex);
                                break;
                            case CollectionContext.SubProjects:
                                CurrentSubProjectIndex = translatedIndex;
                                break;
                            case CollectionContext.Areas:
                                CurrentAreaIndex = translatedIndex;
                                break;
                            case CollectionContext.Statuses:
                                OnProjectStatus status = statuses[translatedIndex] as OnProjectStatus;
                                ChangeCurrentStatus(status);
                                break;
                            case CollectionContext.StatusProject:
                                ProjectBase selectedProject = Projects[translatedIndex];
                                if (selectedProject != null)
                                {
                                    // The status gets a new object of the same runtime type
                                    // holding only Id and Name, not the list entry itself.
                                    // Activator.CreateInstance needs a public parameterless
                                    // constructor on that type.
                                    ProjectBase cloned = (ProjectBase)Activator.CreateInstance(selectedProject.GetType());
                                    cloned.Id = selectedProject.Id;
                                    cloned.Name = selectedProject.Name;
                                    currentStatus.Project = cloned;
                                }
                                break;
                            case CollectionContext.DaytimeItems:
                                currentItem.DayTime = DaytimeItems[translatedIndex] as DayTimeItem;
                                break;
                            case CollectionContext.Customers:
                                break;
                            case CollectionContext.Permissions:
                                break;
                        }
                               
                        // Reset Search
                        contextAwareSearchTerm = string.Empty;
                        // Both backing fields are written directly, so no change notification is
                        // raised. lastContextAwareSearchTerm is left as it was.
                        contextAwareSelectedIndex = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the chosen department. When the department rule is on, it also drops the project,
        /// subproject and area if the project is no longer in the Projects list.
        /// </summary>
        void SetDepartment(ref int translatedIndex)
        {
            currentItem.Department = Departments[translatedIndex] as Department;
            if (RegistrationRules.Instance.WorkhourRegistrationDepartment)
            {
                // The context is switched to Projects while localProjects is cleared and Projects
                // is read. It is restored afterwards so the outer selection logic still sees its
                // own context.
                CollectionContext backupCollectionContext = collectionContext;

                collectionContext = CollectionContext.Projects;
                localProjects.Clear();
                int projectCount = Projects.Count;
                // The project is looked up by Id. A missing project clears the area and subproject
                // with it and hides their fields, so nothing below a dropped project survives.
                if (currentItem.Project != null && Projects.FirstOrDefault(x => x.Id == currentItem.Project.Id) == null)
                {
                    currentItem.Area = null;
                    currentItem.SubProject = null;
                    currentItem.Project = null;
                    currentItem.ShowArea = false;
                    currentItem.ShowSubProject = false;
                }
                collectionContext = backupCollectionContext;

            }

        }

        /// <summary>
        /// Applies the project through CurrentProjectIndex. It then clears a work description that
        /// is no longer offered and, when subprojects are mandatory, auto-selects a sole
        /// subproject.
        /// </summary>
        void SetProject(ref int translatedIndex)
        {
            CurrentProjectIndex = translatedIndex;
            if (currentItem != null)
            {
                // WorkDescriptions is read after the project index changed. A description whose Id
                // is not in it is dropped.
                if (currentItem.WorkDescription != null && WorkDescriptions.FirstOrDefault(x => x.Id == currentItem.WorkDescription.Id) == null)
                {
                    currentItem.WorkDescription = null;
                }
            }
            
            if (RegistrationRules.Instance.MandatorySubProjectSelection)
            {
                // As in SetDepartment, the context is switched to SubProjects only while the
                // subproject list is refreshed, and then restored.
                CollectionContext backupCollectionContext = collectionContext;

                collectionContext = CollectionContext.SubProjects;
                // The backing field is cleared before CurrentSubprojects is read, so the count
                // below is taken from the list read after the clear.
                currentSubprojects.Clear();
                // Exactly one subproject is selected automatically; with none or several the user
                // has to choose.
                if (CurrentSubprojects.Count == 1)
                {
                    CurrentSubProjectIndex = 0;
                }

                collectionContext = backupCollectionContext;
            }                    
        }

        #region Work Hours All Days
        /// <summary>
        /// Applies the machine category. When machine hours are mandatory and the category leaves
        /// exactly one machine, that machine is copied into currentMachine without a second pick.
        /// </summary>
        void SetMachineCategory(ref int translatedIndex)
        {
            CurrentMachineCategoryIndex = translatedIndex;
            if (RegistrationRules.Instance.MandatoryMachineHour && Machines.Count == 1)
            {
                CollectionContext backupCollectionContext = collectionContext;
                collectionContext = CollectionContext.Machines;
                if (currentMachine != null)
                {
                    Machine machine = Machines[0] as Machine;
                    if (machine != null)
                    {
                        currentMachine.CategoryId = machine.CategoryId;
                        string categoryName = machine.CategoryName;

                        // A machine without its own category name falls back to the name found in
                        // MachineCategories by CategoryId.
                        if (string.IsNullOrEmpty(categoryName))
                        {
                            MachineCategory category = MachineCategories.FirstOrDefault(x => x.Id == machine.CategoryId) as MachineCategory;
                            if (category != null)
                                categoryName = category.Name;
                        }

                        // An empty name never overwrites one already on currentMachine.
                        if (!string.IsNullOrEmpty(categoryName))
                        {
                            currentMachine.CategoryName = categoryName;
                        }

                        currentMachine.Id = machine.Id;
                        currentMachine.InternalNumber = machine.InternalNumber;
                        currentMachine.Name = machine.Name;
                        
                        // A machine Id of int.MinValue gets a zero driving time; any other machine
                        // takes the item's TimeSum, e.g. 7:30.
                        TimeSpan drivingTime = machine.Id == int.MinValue ? TimeSpan.Zero : currentItem.TimeSum;
                        // The driving time is only filled in when the item holds a single machine,
                        // so times already spread over several machines are left alone.
                        if (currentItem.Machines.Count == 1)
                        {
                            currentMachine.DrivingTime = drivingTime;
                        }
                    }
                }
                collectionContext = backupCollectionContext;
            }
        }

        #endregion

        /// <summary>
        /// Search text for the shared pick list. A change asks bound views to read
        /// ContextAwareCollection again, which applies the new filter.
        /// </summary>
        public string ContextAwareSearchTerm
        {
            get
            {
                return contextAwareSearchTerm;
            }
            set
            {
                // The comparison ignores case and is made against the last accepted term. Typing
                // "Abc" after "abc" is therefore ignored and causes no refresh.
                if (string.Compare(lastContextAwareSearchTerm, value, true) != 0)
                {
                    SetProperty(ref contextAwareSearchTerm, value);
                    OnPropertyChanged(nameof(ContextAwareCollection));
                    lastContextAwareSearchTerm = contextAwareSearchTerm;
                }
            }
        }

        /// <summary>
        /// Returns the backing list when the search term is empty. Otherwise it returns a new
        /// filtered copy on every read, so a selected index refers to that copy and must be
        /// translated back by Id.
        /// </summary>
        public ObservableCollection<INamed> ContextAwareCollection
        {
            get
            {
                if (!string.IsNullOrEmpty(contextAwareSearchTerm))
                {
                    // Filter
                    if (collectionContext == CollectionContext.Projects)
                    {
                        // In the project context an entry also matches on its project number. The
                        // term "12" finds a project numbered "P-1203" even when its name lacks
                        // "12".
                        return new ObservableCollection<INamed>(contextAwareCollection.Where(x => culture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0
                            || ((x as ProjectBase)?.Number != null && culture.CompareInfo.IndexOf((x as ProjectBase).Number, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                        ));
                    }

                    // Matching is a culture-aware, case-insensitive substring test on the name.
                    return new ObservableCollection<INamed>(contextAwareCollection.Where(x => culture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0));

                }

                return contextAwareCollection;
            }
            set
            {
                SetProperty(ref contextAwareCollection, value);
                // A new list invalidates any old index. The field is reset directly, so no
                // selection change is raised and no pick is applied.
                contextAwareSelectedIndex = -1;
            }
        }

        /// <summary>
        /// Lazily copies the wage additions from the shared cache. The copy is rebuilt when it is
        /// missing or empty, or when the cache's sync time differs from the one recorded, so a
        /// refreshed cache is picked up on the next read.
        /// </summary>
        public ObservableCollection<INamed> WageAdditions
        {
            get {
                // An empty copy is rebuilt on each read, so additions loaded into the cache later
                // still appear. A rebuild here raises no change notification.
                if (wageAdditions == null || wageAdditions.Count == 0 || syncTimeWageAdditions != ViewModelBase.cache.SyncTimeWageAdditions)
                {
                    wageAdditions = new ObservableCollection<INamed>(ViewModelBase.cache.WageAdditions);
                    syncTimeWageAdditions = ViewModelBase.cache.SyncTimeWageAdditions;
                }
                    
                return wageAdditions;

            }
            private set {
                SetProperty(ref wageAdditions, value);
            }
        }

        /// <summary>
        /// One public counter backed by two fields chosen by additionType: Wage uses
        /// missingWageCommentCount and Unit uses missingUnitCommentCount. Any other type reads 0
        /// and ignores writes.
        /// </summary>
        public int MissingAdditionsCommentCount
        {
            get { return additionType == AdditionType.Wage ? missingWageCommentCount : additionType == AdditionType.Unit ? missingUnitCommentCount : 0; }
            set
            {
                if (additionType == AdditionType.Wage)
                {
                    SetProperty(ref missingWageCommentCount, value);
                }
                else if (additionType == AdditionType.Unit)
                {
                    SetProperty(ref missingUnitCommentCount, value);
                }
            }
        }

        /// <summary>
        /// Quantities only apply to unit additions. For any other type the getter returns 0 and a
        /// write stores 0 instead of the given value.
        /// </summary>
        public int MissingAdditionsQuantityCount
        {
            get
            {
                return additionType == AdditionType.Unit ? missingAdditionsQuantityCount : 0;
            }
            set
            {
                if (additionType == AdditionType.Unit)
                {
                    SetProperty(ref missingAdditionsQuantityCount, value);
                }
                else
                {
                    SetProperty(ref missingAdditionsQuantityCount, 0);
                }
                
            }
        }

        /// <summary>
        /// Same caching as WageAdditions, keyed on the cache's unit-addition list and its own sync
        /// time.
        /// </summary>
        public ObservableCollection<INamed> UnitAdditions
        {
            get
            {
                if (unitAdditions == null || unitAdditions.Count == 0 || syncTimeUnitAdditions != ViewModelBase.cache.SyncTimeUnitAdditions)                
                {
                    unitAdditions = new ObservableCollection<INamed>(ViewModelBase.cache.UnitAdditions);
                    syncTimeUnitAdditions = ViewModelBase.cache.SyncTimeUnitAdditions;
                }
                
                return unitAdditions;
            }
            private set
            {
                SetProperty(ref unitAdditions, value);
            }
        }
    }
}
