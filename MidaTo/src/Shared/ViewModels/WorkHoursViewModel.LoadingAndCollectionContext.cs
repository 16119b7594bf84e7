/*
 * Part of WorkHoursViewModel that tracks loading state, serves the cached work plan list, and
 * drives a single shared picker list. Every per-resource loading flag raises its own change
 * notification and also one for Loading, whose getter ORs the local loading field with the flags
 * it lists, so one busy indicator can follow several concurrent loads. WorkPlanCollection rebuilds
 * itself from ViewModelBase.cache whenever the cache's sync stamp moves. Setting CollectionContext
 * points ContextAwareCollection at the lookup list matching the field being edited, finds the
 * current value in it, and stores its position in contextAwareSelectedIndex.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.WorkPlan;

namespace MidaTo.Shared.ViewModels
{
    public partial class WorkHoursViewModel : PushListenerViewModel
    {
        #region Loading
        public override bool Loading
        {
            // True while the local loading field or any flag named here is set, so the view stays
            // busy until every one of these loads has cleared its own flag.
            get { return loading || LoadingSummary || IsLoadingChart || LoadingHours || LoadingProjects || LoadingSubProjects || LoadingAreas || LoadingWages || LoadingDepartments || LoadingWorkDescriptions || LoadingWageAdditions || LoadingUnitAdditions || LoadingAllowances || LoadingMachines || LoadingMachinesCategories || LoadingChangeLog; }
            set
            {
                // Only the base value is written. The per-resource flags are left alone, so
                // setting Loading to false while, say, LoadingHours is still true leaves this
                // getter returning true.
                base.Loading = value;
            }
        }

        /// <summary>
        /// The setter is private, so only this class can mark the summary as loading or done.
        /// </summary>
        public bool LoadingSummary
        {
            get
            {
                return loadingSummary;
            }
            private set
            {
                SetProperty(ref loadingSummary, value, "LoadingSummary");
                // Raised after SetProperty so bindings on the aggregate Loading re-read the OR
                // above. It fires even when the flag's value did not change.
                OnPropertyChanged("Loading");
            }
        }

        /// <summary>
        /// This and the flags below follow the LoadingSummary pattern, but their setters are
        /// public, so loading code anywhere with a reference to the view model can toggle them.
        /// </summary>
        public bool LoadingHours
        {
            get
            {
                return loadingHours;
            }
            set
            {
                SetProperty(ref loadingHours, value, "LoadingHours");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingProjects
        {
            get
            {
                return loadingProjects;
            }
            set
            {
                SetProperty(ref loadingProjects, value, "LoadingProjects");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingSubProjects
        {
            get
            {
                return loadingSubProjects;
            }
            set
            {
                SetProperty(ref loadingSubProjects, value, "LoadingSubProjects");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingAreas
        {
            get
            {
                return loadingAreas;
            }
            set
            {
                SetProperty(ref loadingAreas, value, "LoadingAreas");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingWages
        {
            get
            {
                return loadingWages;
            }
            set
            {
                SetProperty(ref loadingWages, value, "LoadingWages");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingWorkHourTypes
        {
            get
            {
                return loadingWorkHourTypes;
            }
            set
            {
                SetProperty(ref loadingWorkHourTypes, value, "LoadingWorkHourTypes");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingDepartments
        {
            get
            {
                return loadingDepartments;
            }
            set
            {
                SetProperty(ref loadingDepartments, value, "LoadingDepartments");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingWorkDescriptions
        {
            get
            {
                return loadingWorkDescriptions;
            }
            set
            {
                SetProperty(ref loadingWorkDescriptions, value, "LoadingWorkDescriptions");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingWorkDescriptionCategories
        {
            get
            {
                return loadingWorkDescriptionCategories;
            }
            set
            {
                SetProperty(ref loadingWorkDescriptionCategories, value, "LoadingWorkDescriptionCategories");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingWageAdditions
        {
            get
            {
                return loadingWageAdditions;
            }
            set
            {
                SetProperty(ref loadingWageAdditions, value, "LoadingWageAdditions");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingUnitAdditions
        {
            get
            {
                return loadingUnitAdditions;
            }
            set
            {
                SetProperty(ref loadingUnitAdditions, value, "LoadingUnitAdditions");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingAllowances
        {
            get
            {
                return loadingAllowances;
            }
            set
            {
                SetProperty(ref loadingAllowances, value, "LoadingAllowances");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingMachines
        {
            get
            {
                return loadingMachines;
            }
            set
            {
                SetProperty(ref loadingMachines, value, "LoadingMachines");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingMachinesCategories
        {
            get
            {
                return loadingMachinesCategories;
            }
            set
            {
                SetProperty(ref loadingMachinesCategories, value, "LoadingMachinesCategories");
                OnPropertyChanged("Loading");
            }
        }

        public bool LoadingChangeLog
        {
            get
            {
                return loadingChangeLog;
            }
            set
            {
                SetProperty(ref loadingChangeLog, value, "LoadingChangeLog");
                OnPropertyChanged("Loading");
            }
        }

        public bool IsLoadingChart
        {
            get
            {
                return isLoadingChart;
            }
            set
            {
                SetProperty(ref isLoadingChart, value, "IsLoadingChart");
                OnPropertyChanged("Loading");
            }
        }
        #endregion

        /// <summary>
        /// Lazily mirrors the shared cache's work plans as an observable list that the view can
        /// bind to.
        /// </summary>
        public ObservableCollection<WorkhourItemCompact> WorkPlanCollection
        {
            get
            {
                // Rebuilds when there is no list yet, when the list is empty, or when the cache's
                // SyncTimeWorkPlans differs from the stamp saved at the last rebuild. If the cache
                // holds no work plans, the list stays empty and is rebuilt on every get.
                if (workPlanCollection == null || workPlanCollection.Count == 0 || syncTimeUnitWorkPlans != ViewModelBase.cache.SyncTimeWorkPlans)
                {
                    // The new collection is filled from the cache's sequence, so adding or
                    // removing items here does not change the cache's own list. The field is
                    // assigned directly and no change notification is raised, so bindings see the
                    // new instance only when they next read the property.
                    workPlanCollection = new ObservableCollection<WorkhourItemCompact>(ViewModelBase.cache.WorkPlans);
                    // Recording the stamp stops the next get from rebuilding until the cache syncs
                    // again. For example, if the stamp is T1 and a cache sync moves it to T2, the
                    // following get copies the plans afresh and saves T2.
                    syncTimeUnitWorkPlans = ViewModelBase.cache.SyncTimeWorkPlans;
                }

                return workPlanCollection;
            }
            private set
            {
                // Unlike the refresh in the getter, assigning through this setter notifies
                // bindings of the new instance.
                SetProperty(ref workPlanCollection, value, "WorkPlanCollection");
            }
        }

        public string RegistrationRulesContent
        {
            get { return registrationRulesContent; }
        }

        public RelatedResources CurrentWorkPlanRelatedResources
        {
            get { return currentWorkPlanRelatedResources; }
        }

        #region Editing
        /// <summary>
        /// Selects which lookup list the shared picker shows and which entry in it is preselected.
        /// The getter just returns the stored context.
        /// </summary>
        public CollectionContext CollectionContext
        {
            get { return collectionContext; }
            set
            {
                // The old index is cleared and announced before the collection is swapped, so a
                // bound list does not briefly apply an index from the previous list to the new
                // one.
                contextAwareSelectedIndex = -1;
                OnPropertyChanged("ContextAwareSelectedIndex", false);
                collectionContext = value;
                // Each context switch starts with an empty search, so a filter typed for one list
                // does not carry over to the next.
                ContextAwareSearchTerm = string.Empty;

                // Stays null for contexts with no current value, which gives index -1 at the end.
                INamed item = null;
                switch (collectionContext)
                {
                    case CollectionContext.Wages:
                        ContextAwareCollection = Wages;

                        // With no current item or no wage set, the lookup compares against -1, so
                        // it matches only an entry whose Id is -1.
                        item = Wages.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.Wage == null ? -1 : currentItem.Wage.Id));

                        // Only an unsaved item (Id 0) has its value cleared when that value is not
                        // in the list. A saved item keeps its wage even if the list no longer
                        // contains it. The cases below that use this check follow the same rule.
                        if (currentItem != null && currentItem.Id == 0 && item == null)
                        {
                            currentItem.Wage = null;
                        }

                        break;
                    case CollectionContext.WorkDescriptions:
                        ContextAwareCollection = WorkDescriptions;

                        item = WorkDescriptions.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.WorkDescription == null ? -1 : currentItem.WorkDescription.Id));

                        if (currentItem != null && currentItem.Id == 0 && item == null)
                        {
                            currentItem.WorkDescription = null;
                        }

                        break;
                    case CollectionContext.WorkDescriptionCategories:
                        // The categories are copied into a new ObservableCollection<INamed> rather
                        // than assigned, so later changes to WorkDescriptionCategories do not show
                        // up in the picker until the context is set again.
                        ContextAwareCollection = new ObservableCollection<INamed>(WorkDescriptionCategories);

                        item = WorkDescriptionCategories.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.WorkDescriptionCategory == null ? -1 : currentItem.WorkDescriptionCategory.Id));

                        if (currentItem != null && currentItem.Id == 0 && item == null)
                        {
                            currentItem.WorkDescriptionCategory = null;
                        }

                        break;
                    case CollectionContext.Elements:
                        // Only active elements of the current item's category are offered. If the
                        // category is missing or has no elements, ContextAwareCollection keeps its
                        // previous value. In this case item is never set, so the index always ends
                        // at -1.
                        if (currentItem.WorkDescriptionCategory != null && currentItem.WorkDescriptionCategory.Elements != null && currentItem.WorkDescriptionCategory.Elements.Count > 0)
                        {
                            ContextAwareCollection = new ObservableCollection<INamed>(currentItem.WorkDescriptionCategory.Elements.Where(x => x.IsActive));
                        }
                        break;
                    case CollectionContext.MachineCategories:
                        ContextAwareCollection = MachineCategories;

                        if (currentMachine != null)
                        {
                            // Categories are matched by the machine's CategoryId, not by a
                            // category object. An unmatched value is not cleared here.
                            item = MachineCategories.FirstOrDefault(x => x.Id == currentMachine.CategoryId);
                        }

                        break;
                    case CollectionContext.Machines:
                        // Runs before Machines is read, so the list handed to the picker reflects
                        // whatever this preparation produces.
                        PrepareMachinesCollection();

                        ContextAwareCollection = Machines;

                        if (currentMachine != null)
                        {
                            item = Machines.FirstOrDefault(x => x.Id == currentMachine.Id);
                        }

                        break;
                    case CollectionContext.Allowances:
                        ContextAwareCollection = Allowances;

                        item = Allowances.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.Allowance == null ? -1 : currentItem.Allowance.Id));

                        if (currentItem != null && currentItem.Id == 0 && item == null)
                        {
                            currentItem.Allowance = null;
                        }

                        break;
                    case CollectionContext.WorkHourTypes:
                        ContextAwareCollection = WorkHourTypes;

                        item = WorkHourTypes.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.Type == null ? -1 : currentItem.Type.Id));

                        if (currentItem != null && currentItem.Id == 0 && item == null)
                        {
                            currentItem.Type = null;
                        }

                        break;
                    case CollectionContext.Departments:
                        ContextAwareCollection = Departments;

                        item = Departments.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.Department == null ? -1 : currentItem.Department.Id));

                        if (currentItem != null && currentItem.Id == 0 && item == null)
                        {
                            currentItem.Department = null;
                        }

                        break;
                    case CollectionContext.Projects:
                        ContextAwareCollection = new ObservableCollection<INamed>(Projects);

                        item = Projects.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.Project == null ? -1 : currentItem.Project.Id));

                        if (currentItem != null && currentItem.Id == 0 && item == null)
                        {
                            currentItem.Project = null;
                        }

                        break;
                    case CollectionContext.SubProjects:
                        ContextAwareCollection = new ObservableCollection<INamed>(CurrentSubprojects);

                        item = currentSubprojects.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.SubProject == null ? -1 : currentItem.SubProject.Id));

                        if (currentItem != null && currentItem.Id == 0 && item == null)
                        {
                            currentItem.SubProject = null;
                        }

                        break;
                    case CollectionContext.Areas:
                        ContextAwareCollection = new ObservableCollection<INamed>(CurrentAreas);

                        // Unlike the other current-item fields, an area not found in the list is
                        // not cleared, even on an unsaved item.
                        item = currentAreas.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.Area == null ? -1 : currentItem.Area.Id));

                        break;
                    case CollectionContext.Statuses:

                        ContextAwareCollection = Statuses;

                        // A status is preselected only when a new status has been chosen. Its Id
                        // is then looked up in statuses.
                        if (currentStatus != null && currentStatus.NewStatus != null)
                        {
                            var id = -1;
                            if (currentStatus.NewStatus != null)
                            {
                                id = currentStatus.NewStatus.Id;
                            }
                            else
                            {
                                id = currentStatus.OldStatus.Id;
                            }

                            item = statuses.FirstOrDefault(x => x.Id == id);
                        }
                        break;
                    case CollectionContext.StatusProject:
                        // localProjects is emptied each time the status-project picker opens. The
                        // picker itself lists all Projects.
                        localProjects.Clear();
                        ContextAwareCollection = new ObservableCollection<INamed>(Projects);

                        if (currentStatus != null && currentStatus.Project != null)
                        {
                            item = Projects.FirstOrDefault(x => x.Id == currentStatus.Project.Id);
                        }
                        break;
                    case CollectionContext.DaytimeItems:
                        ContextAwareCollection = DaytimeItems;

                        item = DaytimeItems.FirstOrDefault(x => x.Id == (currentItem == null || currentItem.DayTime == null ? -1 : currentItem.DayTime.Id));

                        if (currentItem != null && currentItem.Id == 0 && item == null)
                        {
                            currentItem.DayTime = null;
                        }

                        break;
                    default:
                        // Unknown contexts show an empty list. Because item stays null, the index
                        // becomes -1.
                        ContextAwareCollection = new ObservableCollection<INamed>();
                        break;
                }

                // Each switch can discard a previously built list. This asks for a generation-1
                // collection in Optimized mode, which lets the runtime skip it when collecting now
                // would not pay off.
                GC.Collect(1, GCCollectionMode.Optimized);
                // The index is computed from the field just assigned through
                // ContextAwareCollection. It is written directly, after the earlier notification,
                // so no further change event is raised here.
                if (contextAwareCollection == null || item == null)
                {
                    contextAwareSelectedIndex = -1;
                }
                else
                {
                    // IndexOf returns the matched entry's position. For example, with Wages
                    // holding Ids 3 and 7 and currentItem.Wage.Id equal to 7, item is the second
                    // entry and the index becomes 1. If IndexOf finds no equal element, the result
                    // is -1.
                    contextAwareSelectedIndex = contextAwareCollection.IndexOf(item);
                }
            }
        }
        #endregion

        /// <summary>
        /// Nothing is stored here. Each read returns the Breaks list currently held by the
        /// SuggestionCache singleton.
        /// </summary>
        public List<WorkhourDayBreak> Breaks { get { return SuggestionCache.Instance.Breaks; } }

        public bool NeedToScrollDown { get; set; }

        public bool ShowFutureWorkHours { get; set; }

        /// <summary>
        /// These events are declared here and raised from other parts of the class. Subscribers get
        /// nothing until that code invokes them.
        /// </summary>
        public event EventHandler ItemSaved;
        public event OnChartLoadingChanged ChartLoadingChanged;
        public event OnWeeksUpdated WeeksUpdated;
        public event OnCurrentItemUpdated CurrentItemUpdated;
        /// <summary>
        /// Read-only view of the backing field. Callers can change the collection's contents but
        /// cannot replace the collection itself.
        /// </summary>
        public ObservableCollection<SubsequentNavigationOption> SubsequentOptions { get { return subsequentOptions; } }
    }
}
