/*
 * Coordinates machine reporting: editing fault reports and hours, fuel and log reports, filtering
 * fault-report lists and paging machine remarks. Lookup lists are local copies that reload from a
 * shared cache when they are empty or when the cache sync time moves. The async Get methods
 * refresh the source and clear the copy, so the next read rebuilds it. One picker runs in order:
 * CollectionContext picks the source list, ContextAwareSearchTerm filters a copy, and
 * ContextAwareSelectedIndex maps the row back and writes it into the open report or a filter.
 * Reports and filters are edited against backups, so cancel methods answer Ambiguous on unsaved
 * changes until forced.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MidaTo.Shared.LocalCache;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Machines.FaultReports;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.Results.Permissions;
using MidaTo.Shared.Models.WorkHours;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MidaTo.Shared.Helpers;
using System.Threading;
using System.Threading.Tasks;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.ViewModels
{
    /// <summary>
    /// A single instance is created lazily through Instance, and the private constructor runs
    /// Reset, which builds every collection and subscribes to push types. One instance serves every
    /// screen. State left by one screen, such as ViewModelMode, the category indexes or the picker
    /// context, is what the next screen sees until it is set again.
    /// </summary>
    public class MachinesViewModel : PushListenerViewModel
    {
        #region fields

        /// <summary>
        /// Decides where a machine picked in the Other view mode goes. MachinesReportType.Other
        /// writes it to currentMachineReport, and anything else writes it to currentFaultReport.
        /// CreateNew sets Other, while CreateNewFaultReportAsync and SetCurrentFaultReportAsync set
        /// Fault, so the report kind started most recently decides.
        /// </summary>
        private MachinesReportType reportType;

        private bool isEditingFaultReport;
        /// <summary>
        /// Server-supplied status list, filled in place by GetStatusesAsync. The Statuses getter
        /// returns it as it is in the Other mode, and returns a copy with an "All" entry in front
        /// in the other modes.
        /// </summary>
        private ObservableCollection<INamed> statuses;
        /// <summary>
        /// Filled from SubmissionPeriod.Items by GetInitializeAsync and
        /// RefreshContextAwareCollectionAsync. Picking an entry writes it to filter.Period.
        /// </summary>
        private ObservableCollection<INamed> periods;
        /// <summary>
        /// Refilled in place by GetSubmittedByUsersListAsync. Once it has items, its getter keeps
        /// an "All" entry with Id -1 at index 0.
        /// </summary>
        private ObservableCollection<INamed> submittedByUsersList;

        /// <summary>
        /// Filter sent with every fault-report page request. It is created once in Reset. After
        /// that it is only reset, edited by the picker, or restored from the backup taken in
        /// ApplyFilterAsync.
        /// </summary>
        private FaultReportsFilter filter;
        /// <summary>
        /// Remarks filter edited by the remarks pickers. ApplyRemarksFilter and CancelRemarksFilter
        /// move it to and from its backup, and GetRemarksOverviewAsync sends it with each page
        /// request.
        /// </summary>
        private MachineRemarksFilter remarksFilter;

        /// <summary>
        /// Work-done choices for log reports. Their LogicAttributeIsSelected flags serve as the
        /// picker state, and PrepareWorkDoneCollection syncs them with the report.
        /// </summary>
        private ObservableCollection<INamed> workDoneItems;
        private ObservableCollection<INamed> parts;
        private ObservableCollection<INamed> errorTypes;
        /// <summary>
        /// Paged result lists. They are cleared in place rather than replaced, so the instances
        /// exposed through the properties stay the same across reloads.
        /// </summary>
        private ObservableList<FaultReport> myFaultReports;
        private ObservableList<MachineReport> remarks;
        private ObservableList<FaultReport> faultReportsPerMachine;

        /// <summary>
        /// All faulty machines from the server, across every category. filteredFaultyMachines holds
        /// the subset for faultyMachineCatIndex. Whichever of the two FaultyMachines returns gets
        /// an "All" entry at index 0 if it has items.
        /// </summary>
        private ObservableCollection<INamed> faultyMachines;
        /// <summary>
        /// GetFaultyMachinesAsync sends this term to the server. It is cleared whenever the
        /// Machines picker context opens in a fault-report mode.
        /// </summary>
        private string faultyMachineSearchTerm;

        private static MachinesViewModel instance;
        private FaultReport currentFaultReport;
        /// <summary>
        /// Other means a report is being edited, and the other values are filter screens. Many
        /// getters and both picker setters branch on this value, so set it before opening the
        /// picker context. SetCurrentFaultReportAsync forces it to Other.
        /// </summary>
        private MachinesViewModelMode viewModelMode = MachinesViewModelMode.Other;
        /// <summary>
        /// backup is the clone registered with SetBackup in SetCurrentMachineReportAsync.
        /// CancelCurrentMachineReportAsync relies on the report's argument-less Equals() against
        /// it.
        /// </summary>
        private MachineReport currentMachineReport;
        private MachineReport backup;

        private ObservableCollection<INamed> machines;
        private ObservableCollection<INamed> filteredMachines;
        private ObservableCollection<INamed> machineCategories;
        private string machineCategoriesSearchTerm;

        /// <summary>
        /// Index of the chosen category in the unfiltered category list, where 0 is the "All"
        /// entry. A value above 0 makes readers use filteredMachines instead of Machines.
        /// </summary>
        private int machineCatIndex;

        /// <summary>
        /// Cache sync times seen at the last copy. When a getter finds its value different from the
        /// cache's, it rebuilds its local list.
        /// </summary>
        private DateTime syncTimeMachineCategories;
        private DateTime syncTimeMachines;
        private DateTime syncTimeMachinesParts;
        private DateTime syncTimeMachinesErrorTypes;
        private DateTime syncTimePermissions;

        /// <summary>
        /// Backing state of the shared picker: the list it currently shows, the picked row in that
        /// list, and the search text. The selected index refers to contextAwareCollection, which
        /// may be a filtered copy rather than the source list.
        /// </summary>
        private ObservableCollection<INamed> contextAwareCollection;
        private int contextAwareSelectedIndex;
        private string contextAwareSearchTerm;
        /// <summary>
        /// Last term accepted by the ContextAwareSearchTerm setter. New values are compared against
        /// this field, not against contextAwareSearchTerm, which other methods clear directly.
        /// </summary>
        private string lastContextAwareSearchTerm;
        /// <summary>
        /// Category indexes at the last rebuild. A setter rebuilds its filtered machine list only
        /// when the index really changes.
        /// </summary>
        private int lastMachineCatIndex;
        private int lastFaultyMachineCatIndex;
        private int faultyMachineCatIndex;
        /// <summary>
        /// Set while a request for that list is running. A second call made meanwhile returns
        /// NotAcceptable instead of starting another request.
        /// </summary>
        private bool faultyMachinesLoading;
        private bool faultReportsPerMachineLoading;
        private bool myFaultReportsLoading;
        /// <summary>
        /// Id of the last faulty machine picked. int.MinValue means nothing has been picked yet, so
        /// the first pick counts as a change, even a pick of the "All" entry with Id -1.
        /// </summary>
        private int faultyMachineId = int.MinValue;
        /// <summary>
        /// Kind of machine report the Create methods build. CancelCurrentMachineReportAsync falls
        /// back to it when no report is open.
        /// </summary>
        private MachineReportMode mode = MachineReportMode.None;
        private ObservableCollection<INamed> filteredFaultyMachines;
        /// <summary>
        /// Clone of the fault report taken when it was opened. It is registered with SetBackup as
        /// the point that unsaved changes are measured from.
        /// </summary>
        private FaultReport frBackup;

        /// <summary>
        /// Which list the shared picker works on. Assign it through the CollectionContext property
        /// so that the matching source list is chosen.
        /// </summary>
        private CollectionContext collectionContext = CollectionContext.None;
        /// <summary>
        /// Part picked last in the FaultParts context. The FaultCodes context writes its error code
        /// to this part, so a part should be picked before its code. The field starts at 0, the
        /// first part.
        /// </summary>
        private int currentFaultPartIndex;

        /// <summary>
        /// Users offered for repaired-by and being-fixed-by. The repaired-by list is filled from
        /// the permissions fetch result, while the being-fixed-by list copies cache.Permissions in
        /// its getter.
        /// </summary>
        private ObservableCollection<INamed> repairedByUsersList;
        private ObservableCollection<INamed> beingFixedByUsersList;
        

        #endregion

        #region events

        /// <summary>
        /// RaiseLoading raises this with true when a faulty-machine or fault-report page request
        /// starts, and with false when it ends.
        /// </summary>
        public event OnLoadingStateChanged LoadingStateChanged;

        #endregion

        #region public properties

        public FaultReportsFilter Filter { get { return filter; } private set { filter = value; } }
        public MachineRemarksFilter RemarksFilter { get { return remarksFilter; } private set { remarksFilter = value; } }
        public bool IsEditingFaultReport { get { return isEditingFaultReport; } set { isEditingFaultReport = value; } }

        /// <summary>
        /// Writes through SetProperty. Changing the mode changes what Statuses and
        /// RepairedByUsersList return and which machine list the picker uses, so open the picker
        /// context after setting it.
        /// </summary>
        public MachinesViewModelMode ViewModelMode
        {
            get { return viewModelMode; }
            set { SetProperty(ref viewModelMode, value); }
        }

        #endregion

        #region public collections

        public ObservableCollection<INamed> MachineCategories
        {
            get
            {

                // Reloads from the cache when the list is empty, holds only the "All" entry, or
                // the cache sync time has changed since the last copy. Otherwise the existing
                // instance is kept, so selection flags on it survive.
                if (machineCategories == null
                    || machineCategories.Count == 0
                    || (machineCategories.Count == 1 && machineCategories[0].Id == -1)
                    || syncTimeMachineCategories != cache.SyncTimeMachineCategories)
                {
                    machineCategories = new ObservableCollection<INamed>(cache.MachineCategories);
                    syncTimeMachineCategories = (DateTime)cache.SyncTimeMachineCategories;
                }

                // The "All" placeholder uses Id -1. Code elsewhere treats Id -1 (or any negative
                // Id) as "no category filter", so every list shown to the user starts with this
                // entry.
                var allItem = new MachineCategory() { Id = -1, Name = StringService.All };
                if (machineCategories.Count > 0)
                {
                    if (machineCategories[0].Id != -1)
                    {
                        machineCategories.Insert(0, allItem);
                    }
                }
                else
                {
                    machineCategories.Add(allItem);
                }

                if (string.IsNullOrEmpty(machineCategoriesSearchTerm))
                {
                    return machineCategories;
                }

                // The search term filters the category list by a case-insensitive substring match.
                // For example "ex" matches "Excavator". The result is a new collection, so indexes
                // into it differ from indexes into the stored list.
                return new ObservableCollection<INamed>(
                    machineCategories.Where(x => invariantCulture.CompareInfo.IndexOf(x.Name, machineCategoriesSearchTerm, CompareOptions.IgnoreCase) >= 0));
            }
            private set { SetProperty(ref machineCategories, value); }
        }

        /// <summary>
        /// Copies CollectionCache.Instance.Machines but checks the sync time on cache. No "All"
        /// entry is added, and the category search term does not filter this list; category
        /// filtering lives in filteredMachines.
        /// </summary>
        public ObservableCollection<INamed> Machines
        {
            get
            {
                if (machines == null
                    || machines.Count == 0
                    || syncTimeMachines != cache.SyncTimeMachines)
                {
                    machines = new ObservableCollection<INamed>(CollectionCache.Instance.Machines);
                    syncTimeMachines = (DateTime)cache.SyncTimeMachines;

                }

                return machines;
            }
            private set { SetProperty(ref machines, value); }
        }

        /// <summary>
        /// The MachineCategories getter is the only reader of this term. The setter raises a change
        /// for Machines, not for MachineCategories.
        /// </summary>
        public string MachineCategoriesSearchTerm
        {
            get { return machineCategoriesSearchTerm; }
            set
            {
                SetProperty(ref machineCategoriesSearchTerm, value);
                OnPropertyChanged(() => Machines);
            }
        }

        /// <summary>
        /// value indexes MachineCategories as it is currently shown, which may be search-filtered.
        /// In the Other mode it is translated into an index in the full list. Other modes pass it
        /// unchanged to CurrentFaultyMachineCategoryIndex.
        /// </summary>
        public int CurrentMachineCategoryIndex
        {
            get { return machineCatIndex; }
            set
            {
                if (viewModelMode == MachinesViewModelMode.Other)
                {
                    // Rebuilds the unfiltered list with "All" at index 0. This maps an index from
                    // the possibly search-filtered MachineCategories back to a stable position.
                    // For example, with search "ex", filtered index 0 might be original index 3.
                    var originalList = new ObservableCollection<INamed>(cache.MachineCategories);

                    var allItem = new MachineCategory() { Id = -1, Name = StringService.All };
                    if (originalList.Count > 0)
                    {
                        if (originalList[0].Id != -1)
                        {
                            originalList.Insert(0, allItem);
                        }
                    }
                    else
                    {
                        originalList.Add(allItem);
                    }

                    // MachineCategories[value] throws when value is outside the shown list.
                    // originalList gets its own new "All" entry. Unless item equality compares
                    // values, the shown "All" is not found there, and the fallback to 0 still
                    // lands on "All".
                    var selectedIndex = originalList.IndexOf(MachineCategories[value]);
                    // Cleared on the field, with no change notification. The next
                    // MachineCategories read then returns the full list that the new index refers
                    // to.
                    machineCategoriesSearchTerm = string.Empty;
                    // If the item is not found, the index falls back to 0, the "All" entry.
                    SetProperty(ref machineCatIndex, selectedIndex > -1 ? selectedIndex : 0);
                    // Compared with the last rebuilt index rather than the old field. Reselecting
                    // the current category therefore skips the rebuild and the Machines
                    // notification.
                    if (selectedIndex != lastMachineCatIndex)
                    {
                        PrepareMachinesCollection();
                        lastMachineCatIndex = selectedIndex;
                        OnPropertyChanged(() => Machines);
                    }
                }
                else
                {
                    // In fault-report modes the same index drives the faulty-machines category
                    // instead.
                    CurrentFaultyMachineCategoryIndex = value;
                }
            }
        }

        /// <summary>
        /// Puts the report's work-done list back to its last backup, then resyncs the picker flags
        /// and takes a fresh backup. The restore must come before PrepareWorkDoneCollection,
        /// because the flags are computed from the report's list.
        /// </summary>
        internal void RestoreWorkDone()
        {
            currentMachineReport.RestoreWorkDone();
            contextAwareSearchTerm = string.Empty;
            PrepareWorkDoneCollection();
            currentMachineReport.BackupWorkDone();
        }

        public void SaveWorkDone()
        {
            // Rebuilds the report's work-done list from the items flagged as selected in the
            // picker. Backing it up afterwards makes the new set the restore point for
            // RestoreWorkDone.
            currentMachineReport.WorkDoneCollection.Clear();
            // The filter is deferred, so Count and each ElementAt call re-run it over
            // workDoneItems. Items that are not BaseINamed are added as null by the as cast.
            var myItems = workDoneItems.Where(x => x.LogicAttributeIsSelected);
            var count = myItems.Count();
            for (int i = 0; i < count; i++)
            {
                currentMachineReport.WorkDoneCollection.Add(myItems.ElementAt(i) as BaseINamed);
            }

            currentMachineReport.BackupWorkDone();
            contextAwareSearchTerm = string.Empty;
            PrepareWorkDoneCollection();
        }

        public ObservableList<FaultReport> MyFaultReports
        {
            get { return myFaultReports; }
            private set { SetProperty(ref myFaultReports, value); }
        }

        public ObservableList<FaultReport> FaultReportsPerMachine
        {
            get { return faultReportsPerMachine; }
            private set { SetProperty(ref faultReportsPerMachine, value); }
        }

        public ObservableList<MachineReport> Remarks
        {
            get { return remarks; }
            private set { SetProperty(ref remarks, value); }
        }

        /// <summary>
        /// The setters notify. Several methods assign currentMachineReport and currentFaultReport
        /// directly, which changes them without a notification.
        /// </summary>
        public MachineReport CurrentMachineReport { get { return currentMachineReport; } private set { SetProperty(ref currentMachineReport, value); } }

        public FaultReport CurrentFaultReport { get { return currentFaultReport; } private set { SetProperty(ref currentFaultReport, value); } }

        /// <summary>
        /// Reloads from cache.MachinesParts when the list is empty or the cache sync time has
        /// changed. GetMachinePartsAsync clears this list to force that reload.
        /// </summary>
        public ObservableCollection<INamed> Parts
        {
            get
            {
                if (parts == null || parts.Count == 0 || syncTimeMachinesParts != cache.SyncTimeMachinesParts)
                {

                    parts = new ObservableCollection<INamed>(cache.MachinesParts);
                    syncTimeMachinesParts = cache.SyncTimeMachinesParts;
                }

                return parts;
            }
            private set { SetProperty(ref parts, value); }
        }

        /// <summary>
        /// Same reload rule as Parts, from cache.MachinesErrorTypes. SetErrorCode and
        /// FillInErrorCodes index and search this list.
        /// </summary>
        public ObservableCollection<INamed> ErrorTypes
        {
            get
            {
                if (errorTypes == null || errorTypes.Count == 0 || syncTimeMachinesErrorTypes != cache.SyncTimeMachinesErrorTypes)
                {
                    errorTypes = new ObservableCollection<INamed>(cache.MachinesErrorTypes);
                    syncTimeMachinesErrorTypes = cache.SyncTimeMachinesErrorTypes;
                }

                return errorTypes;
            }
            private set { SetProperty(ref errorTypes, value); }
        }

        public ObservableCollection<INamed> Statuses
        {
            get
            {
                // Only the search/filter modes get an "All" status at the front. The insert goes
                // into a copy, so the stored statuses list stays without it.
                if (ViewModelMode == MachinesViewModelMode.Other)
                {
                    return statuses;
                }
                else
                {
                    var temp = new ObservableCollection<INamed>(statuses);
                    temp.Insert(0, FaultReportStatus.All);
                    return temp;
                }
            }
            private set { SetProperty(ref statuses, value); }
        }
        public ObservableCollection<INamed> Periods { get { return periods; } private set { SetProperty(ref periods, value); } }

        public ObservableCollection<INamed> SubmittedByUsersList
        {
            get
            {
                // Inserts the "All" entry once, into the stored list itself. A later reload clears
                // it, and the next read adds it back.
                if (submittedByUsersList.Count > 0 && submittedByUsersList[0].Id != -1)
                {
                    submittedByUsersList.Insert(0, new UserPermission() { Id = -1, Name = StringService.All });
                }

                return submittedByUsersList;
            }
            private set { SetProperty(ref submittedByUsersList, value, "SubmittedByList"); }
        }

        /// <summary>
        /// Copies cache.Permissions and reloads when the list is empty or the permissions sync time
        /// has changed. No "All" entry is added here, unlike the submitted-by and repaired-by
        /// lists.
        /// </summary>
        public ObservableCollection<INamed> BeingFixedByUsersList
        {
            get
            {
                if (beingFixedByUsersList == null 
                    || beingFixedByUsersList.Count == 0 
                    || (DateTime)cache.SyncTimePermissions != syncTimePermissions)
                {
                    beingFixedByUsersList = new ObservableCollection<INamed>(cache.Permissions);
                    syncTimePermissions = (DateTime)cache.SyncTimePermissions;
                }

                return beingFixedByUsersList;

            }
            private set { SetProperty(ref beingFixedByUsersList, value); }
        }

        public ObservableCollection<INamed> RepairedByUsersList
        {
            get
            {
                // The repaired-by list carries the "All" entry only in SearchFaultReports mode. In
                // other modes it is removed, so a report can't be assigned to "All".
                if (viewModelMode == MachinesViewModelMode.FaultReports)
                {
                    if (repairedByUsersList.Count > 0 && repairedByUsersList[0].Id != -1)
                    {
                        repairedByUsersList.Insert(0, new UserPermission() { Id = -1, Name = StringService.All });
                    }
                }
                else
                {
                    if (repairedByUsersList.Count > 0 && repairedByUsersList[0].Id == -1)
                    {
                        repairedByUsersList.RemoveAt(0);
                    }
                }

                return repairedByUsersList;
            }
            private set { SetProperty(ref repairedByUsersList, value); }
        }

        /// <summary>
        /// Machine picked last in a machine picker. It is set in ContextAwareSelectedIndex and
        /// cleared when a fault report is created or the state is reset.
        /// </summary>
        public INamed CurrentFaultyMachine
        {
            get;
            private set;
        }

        public CollectionContext CollectionContext
        {
            get { return collectionContext; }
            set
            {
                // A new context starts with an empty search so the previous list's filter doesn't
                // carry over.
                if (collectionContext != value)
                {
                    contextAwareSearchTerm = string.Empty;
                }

                // Only these contexts are accepted. Any other value throws before state changes,
                // except the cleared search term above.
                if (value == CollectionContext.None
                    || value == CollectionContext.MachineCategories
                    || value == CollectionContext.Machines
                    || value == CollectionContext.WorkDone
                    || value == CollectionContext.FaultParts
                    || value == CollectionContext.FaultCodes
                    || value == CollectionContext.FaultReportStatuses
                    || value == CollectionContext.FaultReportSubmittedByUsers
                    || value == CollectionContext.FaultReportRepairedByUsers
                    || value == CollectionContext.FaultReportPeriods
                    || value == CollectionContext.FaultReportBeingFixedBy
                    || value == CollectionContext.RemarksCategories
                    || value == CollectionContext.RemarksMachines
                    )
                {
                    SetProperty(ref collectionContext, value);
                }
                else
                {
                    // The message text is shown as-is to whoever catches the exception.
                    throw new Exception("Provided context is not allowed here");
                }

                // Fills contextAwareCollection directly, without notifying ContextAwareCollection,
                // so the caller reads the list afterwards. None gets a new empty list.
                switch (collectionContext)
                {
                    case CollectionContext.None:
                        contextAwareCollection = new ObservableCollection<INamed>();
                        break;
                    // Both category contexts share the same MachineCategories list, including its
                    // "All" entry.
                    case CollectionContext.MachineCategories:
                    case CollectionContext.RemarksCategories:
                        contextAwareCollection = MachineCategories;
                        break;
                    case CollectionContext.RemarksMachines:
                        // Built fresh from Machines on each call and limited to the remarks
                        // filter's category.
                        contextAwareCollection = GetRemarksFilterMachines();
                        break;
                    case CollectionContext.Machines:
                        // The Other mode picks from all machines. Fault-report modes pick from the
                        // faulty machines, whose getter adds "All". Each path also clears its own
                        // machine search term.
                        if (viewModelMode == MachinesViewModelMode.Other)
                        {
                            contextAwareCollection = Machines;
                            machineCategoriesSearchTerm = string.Empty;
                        }
                        else
                        {
                            contextAwareCollection = FaultyMachines;
                            faultyMachineSearchTerm = string.Empty;
                        }
                        break;
                    case CollectionContext.FaultParts:
                        contextAwareCollection = Parts;
                        break;
                    case CollectionContext.FaultCodes:
                        contextAwareCollection = ErrorTypes;
                        break;
                    case CollectionContext.FaultReportRepairedByUsers:
                        contextAwareCollection = RepairedByUsersList;
                        // Marking happens only in the FaultReports mode. In other modes the flags
                        // are left as they were.
                        if (viewModelMode == MachinesViewModelMode.FaultReports)
                        {
                            // Selection flags live on shared list items, so they are all reset
                            // first. Then only the filter's current user is marked, matched by
                            // AlternativeId.
                            for (int i = 0; i < RepairedByUsersList.Count; i++)
                            {
                                RepairedByUsersList[i].LogicAttributeIsSelected = false;
                            }

                            // A null filter user or the "All" entry leaves nothing marked and
                            // contextAwareSelectedIndex unchanged.
                            if (filter.RepairedBy != null && filter.RepairedBy.Id != -1)
                            {
                                var item = RepairedByUsersList.FirstOrDefault(x => x.AlternativeId == filter.RepairedBy.AlternativeId);
                                var itemIndex = RepairedByUsersList.IndexOf(item);
                                if (itemIndex > -1 && itemIndex < RepairedByUsersList.Count)
                                {
                                    RepairedByUsersList[itemIndex].LogicAttributeIsSelected = true;
                                    contextAwareSelectedIndex = itemIndex;
                                }
                            }
                        }
                        break;
                    case CollectionContext.FaultReportSubmittedByUsers:
                        contextAwareCollection = SubmittedByUsersList;
                        for (int i = 0; i < SubmittedByUsersList.Count; i++)
                        {
                            SubmittedByUsersList[i].LogicAttributeIsSelected = false;
                        }

                        // Marks the filter's user only while the submitted-by filter is in use.
                        // SetFilterMode turns that filter off for the submitted-by-me view.
                        if (filter.SubmittedByVisible && filter.SubmittedBy != null && filter.SubmittedBy.Id != -1)
                        {
                            var item = SubmittedByUsersList.FirstOrDefault(x => x.AlternativeId == filter.SubmittedBy.AlternativeId);
                            var itemIndex = SubmittedByUsersList.IndexOf(item);
                            if (itemIndex > -1)
                            {
                                SubmittedByUsersList[itemIndex].LogicAttributeIsSelected = true;
                                contextAwareSelectedIndex = itemIndex;
                            }
                        }
                        break;
                    case CollectionContext.FaultReportBeingFixedBy:
                        contextAwareCollection = BeingFixedByUsersList;
                        for (int i = 0; i < contextAwareCollection.Count; i++)
                        {
                            contextAwareCollection[i].LogicAttributeIsSelected = false;
                        }

                        // The BeingFixedBy context requires currentFaultReport to be set. If the
                        // user is no longer in the list, the selected index becomes -1.
                        if (currentFaultReport.BeingFixedBy != null)
                        {
                            var altId = currentFaultReport.BeingFixedBy.AlternativeId;
                            var item = contextAwareCollection.FirstOrDefault(x => x.AlternativeId ==  altId);
                            var itemIndex = -1;
                            if (item != null)
                            {
                                itemIndex = contextAwareCollection.IndexOf(item);
                                item.LogicAttributeIsSelected = true;
                            }
                            
                            contextAwareSelectedIndex = itemIndex;
                        }
                        break;
                    case CollectionContext.FaultReportStatuses:
                        // In filter modes, each Statuses read returns a new copy. The picker list
                        // and the source used later differ as instances but match in content and
                        // order.
                        contextAwareCollection = Statuses;
                        break;
                    case CollectionContext.FaultReportPeriods:
                        contextAwareCollection = Periods;
                        break;
                    case CollectionContext.WorkDone:
                        // Syncs the flags before exposing the list, so the picker opens with the
                        // report's current work done ticked. currentMachineReport must be set,
                        // because PrepareWorkDoneCollection reads it.
                        PrepareWorkDoneCollection();
                        contextAwareCollection = workDoneItems;
                        break;
                }
            }
        }

        public ObservableCollection<INamed> ContextAwareCollection
        {
            get
            {
                // With no search term the live source list is returned, so picker indexes match
                // source indexes. Any search term yields a filtered copy instead.
                if (string.IsNullOrEmpty(contextAwareSearchTerm))
                {
                    // Each read re-selects the source list, so lists rebuilt since the context was
                    // set are shown. Contexts without a case here, None and FaultParts, return
                    // whatever the setter stored last.
                    switch (collectionContext)
                    {
                        case CollectionContext.RemarksCategories:
                            contextAwareCollection = MachineCategories;
                            break;
                        case CollectionContext.RemarksMachines:
                            var remarksMachines = GetRemarksFilterMachines();
                            contextAwareCollection = remarksMachines;
                            break;
                        case CollectionContext.WorkDone:
                            contextAwareCollection = workDoneItems;
                            break;
                        case CollectionContext.Machines:
                            if (viewModelMode == MachinesViewModelMode.Other)
                            {
                                // Each read rebuilds filteredMachines for the chosen category. At
                                // index 0 the full Machines list is shown instead.
                                if (machineCatIndex > 0)
                                {
                                    PrepareMachinesCollection();
                                    contextAwareCollection = filteredMachines;
                                }
                                else
                                {
                                    contextAwareCollection = Machines;
                                }
                            }
                            else
                            {
                                // Reads the fields, not FaultyMachines. The "All" entry is
                                // therefore present only if an earlier FaultyMachines read
                                // inserted it.
                                if (faultyMachineCatIndex > 0)
                                {
                                    contextAwareCollection = filteredFaultyMachines;
                                }
                                else
                                {
                                    contextAwareCollection = faultyMachines;
                                }
                            }

                            break;
                        case CollectionContext.FaultReportRepairedByUsers:
                            contextAwareCollection = RepairedByUsersList;
                            break;
                        case CollectionContext.FaultReportSubmittedByUsers:
                            contextAwareCollection = SubmittedByUsersList;
                            break;
                        case CollectionContext.FaultReportStatuses:
                            contextAwareCollection = Statuses;
                            break;
                        case CollectionContext.FaultReportPeriods:
                            contextAwareCollection = Periods;
                            break;
                        case CollectionContext.MachineCategories:
                            contextAwareCollection = MachineCategories;
                            break;
                        case CollectionContext.FaultReportBeingFixedBy:
                            contextAwareCollection = BeingFixedByUsersList;
                            break;
                        case CollectionContext.FaultCodes:
                            contextAwareCollection = ErrorTypes;
                            break;
                    }
                    return contextAwareCollection;
                }

                ObservableCollection<INamed> source = null;

                switch (collectionContext)
                {
                    case CollectionContext.RemarksMachines:
                        source = GetRemarksFilterMachines();
                        // Machines match on name or internal number. For example, the term "12"
                        // keeps a machine named "Loader" whose internal number contains "12".
                        // Items that are not Machine never match.
                        contextAwareCollection = new ObservableCollection<INamed>(source.Where(x =>
                        {
                            var machine = x as Machine;
                            if (machine != null)
                            {
                                if (invariantCulture.CompareInfo.IndexOf(machine.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }

                                if (!string.IsNullOrEmpty(machine.InternalNumber)
                                    && invariantCulture.CompareInfo.IndexOf(machine.InternalNumber, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }
                            }

                            return false;
                        }));
                        break;
                    case CollectionContext.WorkDone:
                        contextAwareCollection = new ObservableCollection<INamed>(workDoneItems.Where(x =>
                        {
                            if (x != null)
                            {
                                // Work-done search keeps items already selected, and the entry
                                // with Id int.MinValue, so they stay visible while the list is
                                // filtered.
                                if (invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0 || x.LogicAttributeIsSelected || x.Id == int.MinValue)
                                {
                                    return true;
                                }
                            }

                            return false;
                        }));
                        break;
                    case CollectionContext.Machines:
                        if (viewModelMode == MachinesViewModelMode.Other)
                        {
                            // Searches the same list the empty-term branch would show, filtered by
                            // category when one is chosen.
                            source = machineCatIndex > 0 ? filteredMachines : Machines;
                        }
                        else
                        {
                            source = faultyMachineCatIndex > 0 ? filteredFaultyMachines : faultyMachines;
                        }
                        
                        contextAwareCollection = new ObservableCollection<INamed>(source.Where(x =>
                        {
                            var machine = x as Machine;
                            if (machine != null)
                            {
                                if (invariantCulture.CompareInfo.IndexOf(machine.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }

                                if (!string.IsNullOrEmpty(machine.InternalNumber)
                                    && invariantCulture.CompareInfo.IndexOf(machine.InternalNumber, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }
                            }

                            return false;
                        }));
                        break;
                    case CollectionContext.MachineCategories:
                    case CollectionContext.RemarksCategories:
                        // The "All" entry is filtered like any other item, so it stays only if its
                        // text contains the term.
                        contextAwareCollection = new ObservableCollection<INamed>(MachineCategories.Where(x =>
                        {
                            if (x != null)
                            {
                                if (invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }
                            }

                            return false;
                        }));
                        break;
                    case CollectionContext.FaultCodes:
                        contextAwareCollection = new ObservableCollection<INamed>(ErrorTypes.Where(x =>
                        {
                            var machine = x as MachinePartErrorType;
                            if (machine != null)
                            {
                                if (invariantCulture.CompareInfo.IndexOf(machine.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }
                            }

                            return false;
                        }));
                        break;
                    case CollectionContext.FaultParts:
                        contextAwareCollection = new ObservableCollection<INamed>(Parts.Where(x =>
                        {
                            // Parts match on a case-insensitive substring of the name, like every
                            // other context.
                            return x != null && invariantCulture.CompareInfo.IndexOf(x.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0;
                        }));

                        break;

                    case CollectionContext.FaultReportRepairedByUsers:
                        contextAwareCollection = new ObservableCollection<INamed>(RepairedByUsersList.Where(x =>
                        {
                            var machine = x as UserPermission;
                            if (machine != null)
                            {
                                if (invariantCulture.CompareInfo.IndexOf(machine.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }
                            }

                            return false;
                        }));
                        break;
                    case CollectionContext.FaultReportSubmittedByUsers:
                        // Reads the field, so this search sees "All" only if an earlier getter
                        // read inserted it.
                        contextAwareCollection = new ObservableCollection<INamed>(submittedByUsersList.Where(x =>
                        {
                            var machine = x as UserPermission;
                            if (machine != null)
                            {
                                if (invariantCulture.CompareInfo.IndexOf(machine.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }
                            }

                            return false;
                        }));
                        break;
                    case CollectionContext.FaultReportBeingFixedBy:
                        contextAwareCollection = new ObservableCollection<INamed>(beingFixedByUsersList.Where(x =>
                        {
                            var machine = x as UserPermission;
                            if (machine != null)
                            {
                                if (invariantCulture.CompareInfo.IndexOf(machine.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }
                            }

                            return false;
                        }));
                        break;



                    case CollectionContext.FaultReportStatuses:

                        // Searches the raw statuses. The "All" status shown in filter modes is
                        // therefore absent while a term is set.
                        contextAwareCollection = new ObservableCollection<INamed>(statuses.Where(x =>
                        {
                            var machine = x as FaultReportStatus;
                            if (machine != null)
                            {
                                if (invariantCulture.CompareInfo.IndexOf(machine.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }
                            }

                            return false;
                        }));
                        break;
                    case CollectionContext.FaultReportPeriods:
                        contextAwareCollection = new ObservableCollection<INamed>(periods.Where(x =>
                        {
                            var machine = x as SubmissionPeriod;
                            if (machine != null)
                            {
                                if (invariantCulture.CompareInfo.IndexOf(machine.Name, contextAwareSearchTerm, CompareOptions.IgnoreCase) >= 0)
                                {
                                    return true;
                                }
                            }

                            return false;
                        }));
                        break;
                }

                return contextAwareCollection;
            }
            private set { SetProperty(ref contextAwareCollection, value); }
        }

        /// <summary>
        /// Expects every item in Machines to be a Machine. When a category is set, machines without
        /// a category are left out.
        /// </summary>
        private ObservableCollection<INamed> GetRemarksFilterMachines()
        {
            // Limits machines to the remarks filter's category. "All" is offered only when no
            // category is set, so a category-bound list never contains the Id -1 placeholder.
            var result = new ObservableCollection<INamed>(remarksFilter.Category != null 
                ? Machines.Where(x => (x as Machine).Category != null && (x as Machine).Category.Id == remarksFilter.Category.Id) : Machines);
            if (result.Count > 0 && result[0].Id != -1 && remarksFilter.Category == null)
            {
                result.Insert(0, new Machine() { Id = -1, Name = StringService.All });
            }

            return result;
        }

        private void PrepareWorkDoneCollection()
        {
            // Syncs the picker's selection flags with the report's current work-done items by Id.
            for (int i = 0; i < workDoneItems.Count; i++)
            {
                var id = workDoneItems[i].Id;
                // Matches by Id, so an item is ticked even when the report holds a different
                // instance with the same Id. currentMachineReport must be set.
                var item = currentMachineReport.WorkDoneCollection.FirstOrDefault(x => x.Id == id);
                if (item != null)
                {
                    workDoneItems[i].LogicAttributeIsSelected = true;
                }
                else
                {
                    workDoneItems[i].LogicAttributeIsSelected = false;
                }
            }
        }

        public string ContextAwareSearchTerm
        {
            get { return contextAwareSearchTerm; }
            set
            {

                // The comparison ignores case, so changing only the letter case does not
                // re-filter.
                if (string.Compare(lastContextAwareSearchTerm, value, true) != 0)
                {
                    // Stores the term, then raises a change for ContextAwareCollection so that the
                    // bound picker reads the filtered copy.
                    SetProperty(ref contextAwareSearchTerm, value);
                    OnPropertyChanged(() => ContextAwareCollection);
                    lastContextAwareSearchTerm = contextAwareSearchTerm;
                }

            }
        }

        public int ContextAwareSelectedIndex
        {
            get { return contextAwareSelectedIndex; }
            set
            {
                // Negative indexes (no selection) are ignored.
                if (value < 0)
                {
                    return;
                }

                // In the default mode a selection needs a report being edited, except for the
                // remarks filter pickers.
                if (viewModelMode == MachinesViewModelMode.Other
                    && currentMachineReport == null
                    && currentFaultReport == null
                    && collectionContext != CollectionContext.RemarksMachines
                    && collectionContext != CollectionContext.RemarksCategories)
                {
                    return;
                }
                

                // The index is stored before mapping. It refers to contextAwareCollection, the
                // list the picker is showing.
                SetProperty(ref contextAwareSelectedIndex, value);

                INamed item = null;
                ObservableCollection<INamed> collection = null;
                int selectedIndex = -1;

                // Picks the unfiltered source list that the picked item is looked up in. It
                // matches the list each case below writes from.
                switch (collectionContext)
                {
                    case CollectionContext.RemarksMachines:
                        collection = GetRemarksFilterMachines();
                        break;
                    case CollectionContext.MachineCategories:
                    case CollectionContext.RemarksCategories:
                        collection = MachineCategories;
                        break;
                    case CollectionContext.Machines:
                        if (viewModelMode == MachinesViewModelMode.Other)
                        {
                            collection = machineCatIndex > 0 ? filteredMachines : Machines;
                        }
                        else
                        {
                            // FaultyMachines returns the same instance that the Machines case
                            // below picks by faultyMachineCatIndex, so selectedIndex stays valid
                            // there.
                            collection = FaultyMachines;
                        }
                        break;
                    case CollectionContext.FaultParts:
                        collection = Parts;
                        break;
                    case CollectionContext.FaultCodes:
                        collection = ErrorTypes;
                        break;
                    case CollectionContext.FaultReportRepairedByUsers:
                        collection = RepairedByUsersList;
                        break;
                    case CollectionContext.FaultReportSubmittedByUsers:
                        collection = SubmittedByUsersList;
                        break;
                    case CollectionContext.FaultReportBeingFixedBy:
                        collection = BeingFixedByUsersList;
                        break;
                    case CollectionContext.FaultReportStatuses:
                        collection = Statuses;
                        break;
                    case CollectionContext.FaultReportPeriods:
                        collection = periods;
                        break;
                    case CollectionContext.WorkDone:
                        collection = workDoneItems;
                        break;
                }

                // Indexes the filtered list the picker is showing, so selectedIndex below is that
                // item's position in the unfiltered source list. Indexing the source list directly
                // with the picker index would pick the wrong item after a search.
                item = contextAwareCollection[contextAwareSelectedIndex];
                // selectedIndex stays -1 when the item is not in the source, and then nothing
                // below runs. A contextAwareSelectedIndex past the end of the shown list makes the
                // indexer above throw.
                if (collection != null && item != null)
                {
                    selectedIndex = collection.IndexOf(item);
                }

                if (selectedIndex > -1)
                {
                    // Clearing the search term first means later reads of ContextAwareCollection
                    // show the full list again, so a new selection indexes the same list that
                    // selectedIndex refers to.
                    ContextAwareSearchTerm = string.Empty;

                    switch (collectionContext)
                    {
                        case CollectionContext.RemarksCategories:
                            // Picking "All", which has a negative Id, clears the remarks category.
                            // A real category is stored as it is.
                            item = MachineCategories[selectedIndex];
                            if (item.Id < 0)
                            {
                                remarksFilter.Category = null;
                            }
                            else
                            {
                                remarksFilter.Category = item as MachineCategory;
                            }

                            break;
                        case CollectionContext.MachineCategories:
                            item = MachineCategories[selectedIndex];
                            if (item.Id > -1)
                            {
                                // Example: with [All(-1), Excavators(5), Trucks(7)], picking
                                // Trucks gives selectedIndex 2. In the Other mode,
                                // filteredMachines then holds the machines with CategoryId 7.
                                machineCatIndex = selectedIndex;
                                if (viewModelMode == MachinesViewModelMode.Other)
                                {
                                    PrepareMachinesCollection();
                                    PrepareFaultyMachinesCollection();
                                }
                                else
                                {
                                    // Fault-report modes share the index with the faulty-machine
                                    // list and also store the category in the filter.
                                    faultyMachineCatIndex = selectedIndex;
                                    var category = item as MachineCategory;
                                    filter.Category = category;

                                    PrepareFaultyMachinesCollection();
                                    // Reading FaultyMachines may insert the "All" placeholder with
                                    // Id -1 at index 0. If that placeholder is there, a count of 1
                                    // means an empty category, and FaultyMachines[0] is the
                                    // placeholder.
                                    var count = FaultyMachines.Count;
                                    // Drops a machine from another category so the filter never
                                    // pairs a category with a machine outside it.
                                    if (filter.Machine != null && !FaultyMachines.Any(x => x.Id == filter.Machine.Id))
                                    {
                                        filter.Machine = null;
                                    }

                                    // The getter adds "All" only to a non-empty list, so a count
                                    // of 0 means no faulty machine is in this category.
                                    if (count == 0)
                                    {
                                        filter.Machine = null;
                                    }
                                    else if (count == 1)
                                    {
                                        var ma = FaultyMachines[0] as Machine;
                                        filter.Machine = ma;
                                        CurrentFaultyMachine = ma;
                                        faultyMachineId = ma.Id;
                                    }
                                }

                                // Setting the field to None before assigning the property makes
                                // the setter see a changed context, so the search term is cleared
                                // and the category list with its "All" entry is rebuilt.
                                collectionContext = CollectionContext.None;
                                // Re-enters the CollectionContext setter, which reassigns
                                // contextAwareCollection for the categories context.
                                CollectionContext = CollectionContext.MachineCategories;
                            }
                            else
                            {
                                // The "All" entry was picked. The Other mode just returns to the
                                // full list. Fault-report modes store the placeholder itself as
                                // filter.Category, so a restored filter holding it maps back to
                                // index 0 in CancelFilterAsync.
                                if (viewModelMode == MachinesViewModelMode.Other)
                                {
                                    machineCatIndex = 0;
                                }
                                else
                                {
                                    faultyMachineCatIndex = 0;
                                    var category = item as MachineCategory;
                                    filter.Category = category;
                                    
                                }
                            }

                            break;
                        case CollectionContext.RemarksMachines:
                            item = GetRemarksFilterMachines()[selectedIndex];
                            // Picking "All", whose Id is below 0, clears the remarks machine.
                            remarksFilter.Machine = item.Id < 0 ? null : item as Machine;
                            break;
                        case CollectionContext.Machines:
                            Machine machine = null;

                            // In the Other mode the machine goes into the report being edited, and
                            // reportType chooses which report. CurrentFaultyMachine is updated
                            // only for machine reports.
                            if (viewModelMode == MachinesViewModelMode.Other)
                            {
                                collection = machineCatIndex > 0 ? filteredMachines : Machines;
                                item = collection[selectedIndex];
                                machine = item as Machine;
                                if (reportType == MachinesReportType.Other)
                                {
                                    currentMachineReport.Machine = machine;
                                    CurrentFaultyMachine = item;
                                }
                                else
                                {
                                    currentFaultReport.Machine = machine;
                                }
                                
                            }
                            else
                            {
                                var oldMachineId = faultyMachineId;
                                collection = faultyMachineCatIndex > 0 ? filteredFaultyMachines : faultyMachines;
                                item = collection[selectedIndex];
                                CurrentFaultyMachine = item;
                                faultyMachineId = item.Id;

                                // The filter machine is touched only when the selection changes or
                                // no category is chosen. Id -1 (the "All" entry) or any
                                // non-positive id clears it.
                                if (faultyMachineId != oldMachineId || faultyMachineCatIndex == 0)
                                {
                                    if (faultyMachineId > 0)
                                    {
                                        machine = item as Machine;
                                        filter.Machine = machine;
                                    }
                                    else
                                    {
                                        filter.Machine = null;
                                    }

                                    // Assigns a local variable only, so it has no effect on state.
                                    oldMachineId = faultyMachineId;

                                }
                            }

                            break;

                        case CollectionContext.FaultParts:
                            // For new reports, ErrorParts is built in Parts order, so this index
                            // also addresses the matching ErrorParts entry.
                            currentFaultPartIndex = selectedIndex;
                            break;

                        case CollectionContext.FaultCodes:
                            // Needs a fault report open. The code goes to the part picked last, or
                            // to index 0 if no part was ever picked.
                            if (currentFaultPartIndex > -1 && currentFaultPartIndex < currentFaultReport.ErrorParts.Count)
                            {
                                SetErrorCode(currentFaultPartIndex, selectedIndex);
                            }
                            break;
                        case CollectionContext.FaultReportPeriods:
                            filter.Period = (collection[selectedIndex] as SubmissionPeriod);
                            
                            break;
                        case CollectionContext.FaultReportStatuses:
                            // In the FaultReports mode the list starts with "All", and picking it
                            // clears the status filter. Every other mode sets the open report's
                            // status.
                            if(ViewModelMode == MachinesViewModelMode.FaultReports)
                            {
                                var newItem = collection[selectedIndex];
                                filter.Status = newItem.Id == -1 ? null : newItem as FaultReportStatus;
                            }
                            else
                            {
                                currentFaultReport.ReportStatus = collection[selectedIndex] as FaultReportStatus;
                            }
                            break;
                        case CollectionContext.FaultReportRepairedByUsers:
                            // Outside the FaultReports mode, a pick only moves the selection mark
                            // and no report field is written.
                            var repair = collection[selectedIndex] as UserPermission;
                            if (repair != null)
                            {
                                // Clears the flags on the items the picker is showing. They are
                                // the same item instances as those in collection.
                                for (int i = 0; i < contextAwareCollection.Count; i++)
                                {
                                    contextAwareCollection[i].LogicAttributeIsSelected = false;
                                }

                                // IndexOf finds the first equal item, which is selectedIndex
                                // unless the list holds the same user twice.
                                var selIndex = collection.IndexOf(repair);

                                if (ViewModelMode == MachinesViewModelMode.FaultReports)
                                {
                                    if (repair.Id != -1)
                                    {
                                        filter.RepairedBy = repair;
                                    }
                                    else
                                    {
                                        filter.RepairedBy = null;
                                    }
                                }

                                if (selIndex > -1)
                                {
                                    collection[selIndex].LogicAttributeIsSelected = true;
                                }
                            }
                            break;
                        case CollectionContext.FaultReportBeingFixedBy:
                            // Only the Other mode writes the user into the open report. Filter
                            // modes just move the mark.
                            var repairNamed = collection[selectedIndex] as UserPermission;
                            if (repairNamed != null)
                            {
                                for (int i = 0; i < contextAwareCollection.Count; i++)
                                {
                                    contextAwareCollection[i].LogicAttributeIsSelected = false;
                                }

                                var selIndex = collection.IndexOf(repairNamed);

                                if (viewModelMode == MachinesViewModelMode.Other)
                                {
                                    currentFaultReport.BeingFixedBy = repairNamed;
                                }

                                if (selIndex > -1)
                                {
                                    collection[selIndex].LogicAttributeIsSelected = true;
                                }
                            }
                            break;
                        case CollectionContext.FaultReportSubmittedByUsers:
                            var submit = collection[selectedIndex] as UserPermission;

                            if (submit != null)
                            {
                                for (int i = 0; i < contextAwareCollection.Count; i++)
                                {
                                    // Indexes SubmittedByUsersList with the filtered count. This
                                    // works because the filtered list is never longer than the
                                    // source list.
                                    SubmittedByUsersList[i].LogicAttributeIsSelected = false;
                                }

                                var selIndex = collection.IndexOf(submit);

                                // With the submitted-by filter off, the pick is ignored and
                                // nothing stays marked.
                                if (filter.SubmittedByVisible)
                                {
                                    if (submit.Id != -1)
                                    {
                                        filter.SubmittedBy = submit;
                                    }
                                    else
                                    {
                                        filter.SubmittedBy = null;    
                                    }

                                    if(selIndex > -1)
                                    {
                                        collection[selIndex].LogicAttributeIsSelected = true;    
                                    }
                                }
                                
                            }
                            break;
                        case CollectionContext.WorkDone:
                            // Work done is multi-choice: each pick toggles the item's flag, and
                            // SaveWorkDone copies the ticked items into the report.
                            var org = workDoneItems[selectedIndex];
                            org.LogicAttributeIsSelected = !org.LogicAttributeIsSelected;
                            break;
                    }


                }
            }
        }

        public ObservableCollection<INamed> FaultyMachines
        {
            get
            {
                // Returns the live stored list rather than a copy, so the "All" entry inserted
                // here stays in faultyMachines or filteredFaultyMachines until they are cleared.
                var result = faultyMachineCatIndex > 0 ? filteredFaultyMachines : faultyMachines;

                if (result.Count > 0 && result[0].Id != -1)
                {
                    result.Insert(0, new Machine() { Id = -1, Name = StringService.All });
                }

                return result;
            }
            // Sets the unfiltered list even when a category is chosen. The getter may return
            // filteredFaultyMachines instead.
            set { SetProperty(ref faultyMachines, value); }
        }

        public bool FaultyMachineLoading
        {
            get
            {
                return faultyMachinesLoading;
            }
        }

        public bool FaultReportsPerMachineLoading { get { return faultReportsPerMachineLoading; } }
        public bool MyFaultReportsLoading { get { return myFaultReportsLoading; } }
        public int CurrentFaultyMachineCategoryIndex
        {
            get { return faultyMachineCatIndex; }
            set
            {
                // Negative values are clamped to 0. The list is rebuilt only when the index really
                // changed.
                SetProperty(ref faultyMachineCatIndex, value > -1 ? value : 0);
                if (faultyMachineCatIndex != lastFaultyMachineCatIndex)
                {
                    PrepareFaultyMachinesCollection();
                    lastFaultyMachineCatIndex = faultyMachineCatIndex;
                    OnPropertyChanged(() => FaultyMachines);
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Clears the per-session fault-report state, then loads every lookup list in parallel. The
        /// first non-OK result is returned, but IsDataLoaded is set either way.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync(bool force = false)
        {
            // Starts as OK, so the method reports OK when every load succeeds.
            var result = new BaseResult { StatusCode = HttpStatusCode.OK };
            var tasks = new List<Task<BaseResult>>();

            if (myFaultReports == null)
            {
                myFaultReports = new ObservableList<FaultReport>();
            }
            else
            {
                myFaultReports.Clear();
            }

            if (faultReportsPerMachine == null)
            {
                faultReportsPerMachine = new ObservableList<FaultReport>();
            }
            else
            {
                faultReportsPerMachine.Clear();
            }

            CurrentFaultyMachine = null;
            // The setter rebuilds filteredFaultyMachines when the previous index was not 0. The
            // field assignments below then pin both indexes to 0.
            CurrentFaultyMachineCategoryIndex = 0;
            // Going through the setters clears the search terms with change notifications, so an
            // open picker drops its filter.
            ContextAwareSearchTerm = string.Empty;
            MachineCategoriesSearchTerm = string.Empty;
            lastFaultyMachineCatIndex = 0;
            faultyMachineCatIndex = 0;
            
            faultyMachineId = int.MinValue;
            CurrentFaultyMachine = null;        
            CurrentFaultyMachineCategoryIndex = 0;
            
            if (faultReportsPerMachine != null && faultReportsPerMachine.Count > 0)
            {
                faultReportsPerMachine.Clear();
            }
            faultyMachineId = int.MinValue;

            // Each Get call starts as it is added, so the loads overlap. The loads guarded by a
            // loading flag may answer NotAcceptable if one of their own requests is already
            // running.
            tasks.Add(GetMachinePartsAsync(force));
            tasks.Add(GetMachinePartErrorTypesAsync(force));
            tasks.Add(GetMachineCategoriesAsync(force));
            tasks.Add(GetMachinesAsync(force));
            tasks.Add(GetFaultyMachinesAsync(force));
            tasks.Add(GetSubmittedByUsersListAsync(force));
            tasks.Add(GetRepairedByUsersListAsync(force));
            tasks.Add(GetStatusesAsync(force));
            tasks.Add(GetBeingFixedByUsersListAync(force));
            tasks.Add(GetWorkDoneItemsAsync(force));

            // Periods need no request, so they are filled while the loads run.
            periods.Clear();
            for (int i = 0; i < SubmissionPeriod.Items.Count; i++)
            {
                periods.Add(SubmissionPeriod.Items[i]);
            }

            // Always true here, because myFaultReports was cleared above.
            if (myFaultReports == null || myFaultReports.Count == 0)
            {
                tasks.Add(GetMyFaultReports(force));
            }

            var r = await Task.WhenAll(tasks);
            // Takes the first failure in the order the tasks were added, not the order in which
            // they finished.
            for (int i = 0; i < r.Length; i++)
            {
                if (r[i].StatusCode != HttpStatusCode.OK)
                {
                    result = r[i];
                    break;
                }
            }
            IsDataLoaded = true;
            return result;
        }

        public async Task<BaseResult> GetMachinePartErrorTypesAsync(bool force = false)
        {
            var result = new MachinePartErrorTypesResult();

            // Reading ErrorTypes first lets the getter copy from the cache, and a non-empty list
            // without force skips the request. A failed request leaves the local list as it was
            // and returns the failure.
            if (ErrorTypes != null && ErrorTypes.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await cache.GetMachinePartErrorTypesAsync();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // The fetch refills the cache. Clearing the local copy makes the ErrorTypes
                    // getter reload it from the cache on the next read.
                    errorTypes.Clear();
                    OnPropertyChanged(() => ErrorTypes);
                }

                Loading = false;
            }

            return result;
        }

        public async Task<BaseResult> GetMachinePartsAsync(bool force = false)
        {
            var result = new MachinePartsResult();

            // Same pattern as GetMachinePartErrorTypesAsync, applied to parts.
            if (Parts != null && Parts.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await cache.GetMachinePartsAsync();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // The local copy is cleared so the Parts getter reloads it from the refreshed
                    // cache.
                    parts.Clear();
                    OnPropertyChanged(() => Parts);
                }
                Loading = false;
            }

            return result;
        }

        public async Task<BaseResult> GetBeingFixedByUsersListAync(bool force = false)
        {
            var result = new BaseResult();
            var count = 0;
            // Any item counts as loaded. Unlike the other lookup loads, this one leaves Loading
            // untouched.
            if (BeingFixedByUsersList != null && BeingFixedByUsersList.Count > count && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                result = await cache.GetUserPermissionsAsync();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // Cleared so the BeingFixedByUsersList getter copies the refreshed cache
                    // permissions on the next read.
                    beingFixedByUsersList.Clear();
                }
            }

            return result;
        }

        public async Task<BaseResult> GetSubmittedByUsersListAsync(bool force = false)
        {
            var result = new UserPermissionsResult();

            if (SubmittedByUsersList != null && SubmittedByUsersList.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                // Fetched from the data manager rather than the cache. The list is refilled in
                // place, so holders of the collection see the new users, and the next getter read
                // puts "All" back in front.
                result = await dManager.GetSubmittedByListAsync();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    submittedByUsersList.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        submittedByUsersList.Add(result.Items[i]);
                    }

                    OnPropertyChanged("SubmittedByList", false);
                }
                Loading = false;
            }

            return result;
        }

        public async Task<BaseResult> GetRepairedByUsersListAsync(bool force = false)
        {
            var result = new UserPermissionsResult();

            if (RepairedByUsersList != null && RepairedByUsersList.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                // Takes the permissions from the cache fetch's result and copies them into the
                // stored list in place.
                result = await cache.GetUserPermissionsAsync();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    repairedByUsersList.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        repairedByUsersList.Add(result.Items[i]);
                    }

                    OnPropertyChanged("SubmittedByList", false);
                }
                Loading = false;
            }

            return result;
        }

        /// <summary>
        /// Always fetches. The force flag is not checked.
        /// </summary>
        public async Task<BaseResult> GetStatusesAsync(bool force = false)
        {
            var result = new BaseNamedResult();
            result.StatusCode = HttpStatusCode.OK;

            // The preset OK is overwritten by the request's result. On failure the old statuses
            // stay.
            result = await dManager.GetSubmissionStatusesAsync();
            if(result.StatusCode == HttpStatusCode.OK)
            {
                statuses.Clear();
                for (int i = 0; i < result.Items.Count; i++)
                {
                    statuses.Add(result.Items[i]);
                }

            }

            return result;
        }

        /// <summary>
        /// Passing true turns the submitted-by filter off. ApplyFilterAsync then loads
        /// MyFaultReports, and the pickers ignore submitted-by picks.
        /// </summary>
        public void SetFilterMode(bool submittedByMe = false)
        {
            filter.SubmittedByVisible = !submittedByMe;
        }

        public async Task<BaseResult> ApplyFilterAsync(bool force = false)
        {
            var result = new BaseResult();
            var overrideCount = 0;
            // When the filter differs from its backup, exactly 20 items are requested from the
            // start of paging state.
            if (!filter.Equals())
            {
                // An unchanged filter uses the normal paging amount. Example with a page size of
                // 20: a changed filter with force reloads 20 rows from offset 0. An unchanged
                // filter with force reloads all loaded rows, rounded up to whole pages.
                overrideCount = 20;
            }

            if (filter.SubmittedByVisible)
            {
                // The submitted-by view pages FaultReportsPerMachine, and the my-reports view
                // pages MyFaultReports. Both send the same filter.
                result = await GetFaultReports(force, overrideCount);
            }
            else
            {
                result = await GetMyFaultReports(force, overrideCount);
            }

            if(result.StatusCode == HttpStatusCode.OK)
            {
                // The filter is backed up only after a successful load. CancelFilterAsync restores
                // that last applied state.
                var backup = (FaultReportsFilter)filter.Clone();
                filter.SetBackup(ref backup);
            }

            return result;
        }

        public async Task<BaseResult> CancelFilterAsync(bool force = false)
        {
            // Keeps the method asynchronous; all the work below is synchronous.
            await Task.Delay(1);
            var result = new BaseResult();
            // Reports Ambiguous for unapplied changes, so the caller can confirm before discarding
            // them unless force is set.
            if(!force && !filter.Equals())
            {
                result.Title = StringService.AlertInformation;
                result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                result.StatusCode = HttpStatusCode.Ambiguous;
                return result;
            }

            // Forgets the last picked faulty machine, so the next pick counts as a change.
            faultyMachineId = int.MinValue;
            filter.RestoreBackup();

            // Moves the faulty-machine category index to the restored category, or to 0 when that
            // category is not in the list, then rebuilds the filtered list. When the backup holds
            // no category, the index is left as it is.
            if (filter.Category != null)
            {
                var index = 0;
                var oldCat = MachineCategories.FirstOrDefault(x => x.Id == filter.Category.Id);
                if(oldCat != null)
                {
                    index = MachineCategories.IndexOf(oldCat);
                }

                CurrentFaultyMachineCategoryIndex = index;
                PrepareFaultyMachinesCollection();
            }

            result.StatusCode = HttpStatusCode.OK;
            return result;
        }

        public async Task<BaseResult> GetMyFaultReports(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            var result = new FaultReportsResult();

            // Rejects overlapping loads with NotAcceptable so two pages can't be appended at once.
            if (myFaultReportsLoading)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                return result;
            }

            var amount = cache.PageSize;
            // Without force, the offset is the number of rows already loaded, so the call appends
            // the next page.
            var count = myFaultReports.Count;

            if (force)
            {
                count = 0;
                // On refresh, reloads everything shown so far from offset 0, rounded up to whole
                // pages. For example, with a page size of 20 and 45 rows loaded, the amount is 45
                // → 60.
                amount = myFaultReports.Count > cache.PageSize ? myFaultReports.Count : cache.PageSize; // make sure we never query only 20 elements, no matter how often we already have scrolled down
                int mod = amount % cache.PageSize;
                if (mod != 0) amount += cache.PageSize - mod; // round to next possible amount that can be queried via paging
                MyFaultReportsBottomReached = false;
            }

            // overrideCount replaces the amount and addedCount adds to it. For example, a page
            // size of 20 with addedCount 1 requests 21 rows.
            if (overrideCount > 0)
            {
                amount = overrideCount;
            }

            if (addedCount > 0)
            {
                amount += addedCount;
            }

            Loading = true;
            myFaultReportsLoading = true;
            RaiseLoading(myFaultReportsLoading);
            result = await dManager.GetFaultReportsAsync(-1, count, amount, filter);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (force)
                {
                    // Clearing only after a successful response keeps the old rows when a refresh
                    // fails.
                    myFaultReports.Clear();
                }

                if (result.Items.Count > 0)
                {
                    myFaultReports.AddRange(result.Items);
                }

                // Fewer items than requested means the server has no more, so further paging
                // stops.
                MyFaultReportsBottomReached = result.Items.Count < amount;
            }

            Loading = false;
            myFaultReportsLoading = false;
            RaiseLoading(myFaultReportsLoading);
            OnPropertyChanged(() => MyFaultReports);
            return result;
        }

        public async Task<BaseResult> GetFaultReports(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            var result = new FaultReportsResult();

            // This rejection also carries an error title and message for the caller to show.
            if (faultReportsPerMachineLoading)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = StringService.MachinesError1;
                return result;
            }

            // Here the loading flags are set before the amount is computed. The request and paging
            // rules match GetMyFaultReports, with FaultReportsPerMachine as the target list.
            Loading = true;
            faultReportsPerMachineLoading = true;
            RaiseLoading(faultReportsPerMachineLoading);
            var amount = cache.PageSize;
            var count = faultReportsPerMachine.Count;

            // Example with a page size of 20: 40 loaded rows give an amount of 40, already whole
            // pages, and 5 loaded rows give 20.
            if (force)
            {
                count = 0;
                amount = faultReportsPerMachine.Count > cache.PageSize ? faultReportsPerMachine.Count : cache.PageSize; // make sure we never query only 20 elements, no matter how often we already have scrolled down
                int mod = amount % cache.PageSize;
                if (mod != 0) amount += cache.PageSize - mod; // round to next possible amount that can be queried via paging
                FaultReportsPerMachineBottomReached = false;
            }

            if (overrideCount > 0) amount = overrideCount;

            if (addedCount > 0) amount += addedCount;

            result = await dManager.GetFaultReportsAsync(-1, count, amount, filter);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (force)
                {
                    faultReportsPerMachine.Clear();
                }
                
                faultReportsPerMachine.AddRange(result.Items);
                FaultReportsPerMachineBottomReached = result.Items.Count < amount;
            }

            Loading = false;
            faultReportsPerMachineLoading = false;
            RaiseLoading(faultReportsPerMachineLoading);
            OnPropertyChanged(() => FaultReportsPerMachine);
            return result;
        }

        public async Task<BaseResult> GetMachineCategoriesAsync(bool force = false)
        {
            var result = new MachineCategoriesResult();

            var expectedCount = 0;
            // The "All" placeholder doesn't count as loaded data, so a list holding only it still
            // triggers a fetch.
            var disp = MachineCategories.FirstOrDefault(x => x.Id == -1);
            if (disp != null)
            {
                expectedCount = 1;
            }

            // The getter holds at least "All", so loaded data means more than one item.
            if (MachineCategories != null && MachineCategories.Count > expectedCount && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await cache.GetMachineCategoriesAsync();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // Cleared so the getter rebuilds categories from the cache and re-adds "All".
                    machineCategories.Clear();
                    OnPropertyChanged(() => MachineCategories);
                }
                Loading = false;
            }

            return result;
        }

        public async Task<BaseResult> GetMachinesAsync(bool force = false)
        {
            var result = new MachinesResult();

            // Reading Machines first copies CollectionCache.Instance.Machines. The request runs
            // only when that copy is empty or force is set.
            if (Machines != null && Machines.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                result = await cache.GetMachinesAsync();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    machines.Clear();
                    OnPropertyChanged(() => Machines);
                }
                Loading = false;
            }

            return result;
        }

        public async Task<BaseResult> GetWorkDoneItemsAsync(bool force = false)
        {
            var result = new BaseNamedResult();

            if (workDoneItems != null && workDoneItems.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                // Fetched from the data manager with no cache and refilled in place. Selection
                // flags on the new items are synced only when PrepareWorkDoneCollection next runs.
                result = await dManager.GetWorkDoneItemsAsync();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    if (workDoneItems == null)
                    {
                        workDoneItems = new ObservableCollection<INamed>();
                    }
                    else
                    {
                        workDoneItems.Clear();
                    }

                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        workDoneItems.Add(result.Items[i]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the fault-report filter's machine by Id. Nothing happens outside the FaultReports
        /// mode, for negative Ids including "All", or for Ids not among the faulty machines shown.
        /// </summary>
        public void ApplyFilterMachine(int id)
        {
            if(viewModelMode != MachinesViewModelMode.FaultReports)
            {
                return;
            }

            if(id < 0)
            {
                return;
            }

            var machine = FaultyMachines.FirstOrDefault(x => x.Id == id);
            if(machine == null)
            {
                return;
            }

            filter.Machine = machine as Machine;

        }
        public async Task<BaseResult> GetFaultyMachinesAsync(bool force = false)
        {
            var result = new MachinesResult();
            if (faultyMachinesLoading)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                return result;
            }

            // The check reads the list for the current category. An empty category therefore
            // triggers a full reload even when other categories hold machines.
            if (FaultyMachines != null && FaultyMachines.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                faultyMachinesLoading = true;
                RaiseLoading(faultyMachinesLoading);
                if (faultyMachineCatIndex < 0)
                {
                    faultyMachineCatIndex = 0;
                }

                // Always requests all categories. Category filtering is applied locally in
                // PrepareFaultyMachinesCollection.
                int catId = -1;
                result = await dManager.GetFaultyMachinesAsync(catId, faultyMachineSearchTerm);
                // The list is cleared even when the request fails, which leaves it empty on error.
                faultyMachines.Clear();
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // Replaces the unfiltered list only. filteredFaultyMachines keeps its old
                    // content until PrepareFaultyMachinesCollection runs, as HandleLocalPush does
                    // next.
                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        var machine = result.Items[i] as Machine;
                        faultyMachines.Add(machine);
                    }
                }

                Loading = false;
                faultyMachinesLoading = false;
                RaiseLoading(faultyMachinesLoading);
            }

            return result;
        }

        private void RaiseLoading(bool isLoading)
        {
            if (LoadingStateChanged != null)
            {
                LoadingStateChanged.Invoke(isLoading);
            }
        }

        public async Task<FaultReportsResult> CreateNewFaultReportAsync()
        {
            // Starts a blank fault report with Id 0, which takes the new-report branch of
            // SetCurrentFaultReportAsync.
            reportType = MachinesReportType.Fault;
            var result = new FaultReportsResult();
            var report = new FaultReport();

            CurrentFaultyMachine = null;

            return await SetCurrentFaultReportAsync(report);
        }

        public async Task<FaultReportsResult> SetCurrentFaultReportAsync(FaultReport report)
        {
            if (report == null)
            {
                throw new NullReferenceException("report is null");
            }

            // Forces the editing mode, so the pickers write into this report rather than into the
            // filter.
            ViewModelMode = MachinesViewModelMode.Other;

            reportType = MachinesReportType.Fault;
            var result = new FaultReportsResult();
            // Works on a clone, so edits don't touch the caller's instance until they are saved.
            var entry = (FaultReport)report.Clone();
            machineCatIndex = 0;
            contextAwareSearchTerm = string.Empty;

            if (entry.Id > 0)
            {
                // An existing report is reloaded from the server by Id. Its error codes, web
                // images and status object are then rebuilt.
                result = await dManager.GetFaultReportsAsync(entry.Id, 0, 20);
                // If the request fails or finds nothing, entry stays the clone and still becomes
                // the current report, while the returned result carries the status.
                if (result.StatusCode == HttpStatusCode.OK && result.Items.Count > 0)
                {
                    entry = result.Items[0];
                    FillInErrorCodes(ref entry);

                    if(entry.HasPictures)
                    {
                        // Server images are added with status Web, so RemoveImage keeps them and
                        // UploadImagesAsync skips them.
                        var imagesResult = await dManager.GetImages(4, entry.Id);
                        if(imagesResult.StatusCode == HttpStatusCode.OK)
                        {
                            for (int i = 0; i < imagesResult.Urls.Count; i++)
                            {
                                var imd = new ImageMetaData
                                {
                                    Status = ImageStatus.Web,
                                    Url = imagesResult.Urls[i]
                                };

                                entry.Images.Add(imd);
                            }
                        }
                    }

                    // Without loaded statuses, ReportStatus keeps whatever the server entry had.
                    if (statuses != null && statuses.Count > 0)
                    {
                        if(!string.IsNullOrWhiteSpace(entry.Status))
                        {
                            for (int i = 0; i < statuses.Count; i++)
                            {
                                // string.Equals(string) compares ordinally, so the names must
                                // match exactly, including case.
                                if (statuses[i].Name.Equals(entry.Status))
                                {
                                    entry.ReportStatus = statuses[i] as FaultReportStatus;
                                    break;
                                }
                            }

                            // A status name the list doesn't recognise falls back to the first
                            // status.
                            if(entry.ReportStatus == null)
                            {
                                entry.ReportStatus = statuses[0] as FaultReportStatus;
                            }
                        }
                        else
                        {
                            entry.ReportStatus = statuses[0] as FaultReportStatus;
                        }

                        
                    }
                }
            }
            else
            {
                // A new report gets one error slot per known part, preselects the last used
                // machine (unless impersonated) or else the first machine.
                PrepareErrorsCollection(ref entry);
                INamed machine = null;
                if (!Settings.Instance.IsImpersonated)
                {
                    var lastMachineId = Settings.Instance.MachinesLastUsedMachineId;
                    machine = Machines.FirstOrDefault(x => x.Id == lastMachineId);
                }

                if (machine == null)
                {
                    // With no machines at all, the report starts without a machine.
                    var first = Machines.Count > 0 ? 0 : -1;
                    if (first >= 0)
                    {
                        machine = Machines[0];
                    }
                }

                if (machine != null)
                {
                    // With no category search term set, MachineCategories[0] is the "All" entry
                    // the getter puts in front. The copy then gets CategoryId -1 and the "All"
                    // text as its category name.
                    var l = new Machine
                    {
                        Id = machine.Id,
                        Name = machine.Name,
                        CategoryId = MachineCategories[0].Id,
                        CategoryName = MachineCategories[0].Name,
                        ResponsibleUsers = (machine as Machine).ResponsibleUsers
                    };

                    entry.Machine = l;
                }

                result.StatusCode = HttpStatusCode.OK;
            }

            // The backup is taken after all fields are filled, so Equals() reports unsaved changes
            // only for the user's own edits.
            CurrentFaultReport = entry;
            // The image backup set here is the restore point for ResetImages and SaveImages.
            currentFaultReport.BackupImages();
            frBackup = (FaultReport)currentFaultReport.Clone();
            currentFaultReport.SetBackup(ref frBackup);
            currentFaultReport.SuppresTrackEvent = false;

            return result;
        }

        public async Task<FaultReportSaveResult> SaveCurrentFaultReportAsync()
        {
            var result = new FaultReportSaveResult();

            ValidationResult vr = null;
            // Validate fills vr through the ref parameter. An invalid report returns NotAcceptable
            // without contacting the server, with the rule's code as Id and its text as both Error
            // and Message.
            RegistrationRules.Instance.Validate(ref vr, ref currentFaultReport);
            if (!vr.Valid)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Error = vr.Error;
                result.Title = StringService.Error;
                result.Id = vr.Code;
                result.Message = vr.Error;
                return result;
            }

            result = await dManager.SaveMachineFaultReportAsync(currentFaultReport);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                if(!Settings.Instance.IsImpersonated)
                {
                    // Remembers the machine for preselection in the next new report, except while
                    // impersonating.
                    Settings.Instance.MachinesLastUsedMachineId = currentFaultReport.Machine.Id;
                    Settings.Instance.FlushIndices();
                }
                
                // imgResults starts empty. With no local images it stays empty, FirstOrDefault
                // returns null below, and the refresh still runs.
                var imgResults = new List<BaseResult>();
                // Copies the server's status and creation date into the open report before the
                // upload, because the photo overlay in UploadImagesAsync prints ReportStatus and
                // DateCreated.
                for (int i = 0; i < result.Items.Count; i++)
                {
                    var repId = result.Items[i].Id;
                    currentFaultReport.ReportStatus = result.Items[i].ReportStatus;
                    currentFaultReport.Status = result.Items[i].Status;
                    currentFaultReport.DateCreated = result.Items[i].DateCreated;
                    // Only the result of the last iteration's upload survives in imgResults.
                    imgResults = await UploadImagesAsync(new[] { repId });
                }

                // The follow-up refresh and reset run only if every image uploaded. Failed images
                // stay on the report with status Fail so they can be retried.
                if (imgResults.FirstOrDefault(x => x.StatusCode != HttpStatusCode.OK) == null)
                {
                    // Reloads the overview's machines and reselects the machine it showed, found
                    // again by Id.
                    if (MachinesOverviewViewModel.Instance.CurrentItem != null)
                    {
                        var tempId = MachinesOverviewViewModel.Instance.CurrentItem.Id;
                        await MachinesOverviewViewModel.Instance.GetMachinesAsync(true);
                        var tempItem = MachinesOverviewViewModel.Instance.Machines.FirstOrDefault(x => x.Id == tempId);
                        if (tempItem != null)
                        {
                            await MachinesOverviewViewModel.Instance.SetCurrentItem(tempItem);
                        }
                    }

                    // Next the lists a saved report can change are reloaded: submitted-by users,
                    // faulty machines and the filtered fault-report list.
                    await GetSubmittedByUsersListAsync(true);
                    await GetFaultyMachinesAsync(true);
                    await ApplyFilterAsync(true);
                    // Force skips the unsaved-change check, and preserve true opens a new blank
                    // report.
                    await CancelCurrentFaultReportAsync(true, true);
                }
            }

            return result;
        }

        public async Task<BaseResult> CancelCurrentFaultReportAsync(bool force = false, bool preserve = true)
        {
            var result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;
           
            // The argument-less Equals() compares the report with its backup. A difference stops
            // here unless force is set.
            if (!force && !currentFaultReport.Equals())
            {
                result.StatusCode = HttpStatusCode.Ambiguous;
                result.Title = StringService.AlertInformation;
                result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                return result;
            }

            // With the mode at Other, this goes through the machine-category path of the setter.
            CurrentMachineCategoryIndex = 0;
            lastMachineCatIndex = 0;

            if (!preserve)
            {
                // Cleared on the field, without a change notification.
                currentFaultReport = null;
            }
            else
            {
                var r = await CreateNewFaultReportAsync();
            }

            return result;
        }

        private async Task<List<BaseResult>> UploadImagesAsync(int[] ids)
        {
            var result = new ImagesResult();
            result.StatusCode = HttpStatusCode.OK;
            var results = new List<BaseResult>();
            // Web images are already on the server and are skipped. When GetBytesAsync returns
            // null the image is skipped as well: its status stays and no result is added.
            for (int i = 0; i < currentFaultReport.Images.Count; i++)
            {
                var imd = currentFaultReport.Images[i];
                if (imd.Status != ImageStatus.Web)
                {
                    // Text rows drawn onto the uploaded photo: the status, then the current time
                    // for existing reports, or the creation date for new ones.
                    var overlayRows = new List<string>
                    {
                        $"Status: {currentFaultReport.ReportStatus.Name}",
                        "/",
                        TimeHelper.DisplayDateFormatWithTime(currentFaultReport.Id > 0 ? DateTime.Now : currentFaultReport.DateCreated),
                    };
                    var imgByte = await MediaService.GetBytesAsync(imd.Url, overlayRows.ToArray());
                    if (imgByte != null)
                    {
                        var mdDto = new ImageDTO(
                            4,
                            null,
                            null,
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
                            imd.DateTimeStr
                            );

                        // Sends the bytes with the report Ids from the caller, so every image goes
                        // to the same Ids.
                        result = await dManager.UploadImageAsync(imgByte, ids, mdDto);
                        if (result.StatusCode == HttpStatusCode.OK)
                        {
                            // The local file is deleted only when online after a successful
                            // upload.
                            if(!IsOffline)
                            {
                                var path = imd.Url;
                                MediaService.DeleteImageFile(path);
                            }
                                
                            // Marked Web, so later saves skip it and RemoveImage keeps it.
                            imd.Status = ImageStatus.Web;
                            // Strips surrounding quotes when the server returns the URL as a JSON
                            // string literal.
                            imd.Url = result.Urls[0].StartsWith("\"") ?
                                              result.Urls[0].Substring(1, result.Urls[0].Length - 2) :
                                              result.Urls[0];
                        }
                        else
                        {
                            imd.Status = ImageStatus.Fail;
                        }

                        results.Add(result);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Ignores indexes outside the responsible users. After flipping the flag, it checks
        /// whether the report still equals its backup and passes that to Track.
        /// </summary>
        public void SendSMSToResponsibleUser(int index, bool value)
        {
            if(index >=0 && index < currentFaultReport.ResponsibleUsers.Count)
            {
                currentFaultReport.ResponsibleUsers[index].LogicAttributeIsSelected = value;
                var unchanged = currentFaultReport.Equals();
                currentFaultReport.Track(ref unchanged);
            }
        }

        /// <summary>
        /// Acts only for unsaved reports (Id 0) and a part index in range; otherwise nothing
        /// happens.
        /// </summary>
        public void ClearErrorCode(int partIndex)
        {
            if (currentFaultReport != null
                && partIndex >= 0
                && partIndex < currentFaultReport.ErrorParts.Count
                && currentFaultReport.Id == 0)
            {
                currentFaultReport.ErrorParts[partIndex].ErrorCode = null;
                var unchanged = currentFaultReport.Equals();
                currentFaultReport.Track(ref unchanged);
            }
        }

        public void SetErrorCode(int partIndex, int errorCodeIndex)
        {
            // Out-of-range or missing inputs are ignored. errorCodeIndex indexes ErrorTypes, the
            // unfiltered list, which the picker maps to before calling.
            if (currentFaultReport == null
                || partIndex < 0
                || partIndex >= currentFaultReport.ErrorParts.Count
                || errorCodeIndex < 0
                || errorCodeIndex >= ErrorTypes.Count)
            {
                return;
            }

            // An Id of -1 is the "none" entry and clears the code.
            if (ErrorTypes[errorCodeIndex].Id == -1)
            {
                currentFaultReport.ErrorParts[partIndex].ErrorCode = null;
            }
            else
            {
                currentFaultReport.ErrorParts[partIndex].ErrorCode = ErrorTypes[errorCodeIndex] as MachinePartErrorType;
            }

            var unchanged = currentFaultReport.Equals();
            currentFaultReport.Track(ref unchanged);
        }

        public void AppendImage(ImageMetaData md)
        {
            if (currentFaultReport == null)
            {
                throw new NullReferenceException("CurrentFaultReport has not been set");
            }

            // AppendImage always marks new images Local, and Insert at Count appends. The result
            // of EqualsImagesLocal is passed to Track, as the error-code setters do with Equals().
            md.Status = ImageStatus.Local;
            currentFaultReport.Images.Insert(currentFaultReport.Images.Count, md);

            var unchanged = currentFaultReport.EqualsImagesLocal();
            currentFaultReport.Track(ref unchanged);
        }

        public void RemoveImage(int index)
        {
            // Out-of-range indexes are ignored.
            if (index >= 0 && index < currentFaultReport.Images.Count)
            {
                var md = currentFaultReport.Images[index];
                // Only local or failed images can be removed. Images already uploaded stay.
                if (md.Status == ImageStatus.Fail || md.Status == ImageStatus.Local)
                {
                    currentFaultReport.Images.RemoveAt(index);
                }
            }
        }

        public BaseResult ResetImages(bool force = false)
        {
            var result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            // With no images and no backup, there is nothing to compare or restore.
            if (currentFaultReport.Images.Count == 0 && currentFaultReport.ImagesBackup.Count == 0)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            if (force)
            {
                // force drops unsaved image changes by restoring the backup without checking.
                currentFaultReport.RestoreImagesBackup();
            }
            else
            {
                // Images are compared with the backup in both directions. Any added or removed
                // image counts as an unsaved change.
                var firstExcept = currentFaultReport.Images.Except(currentFaultReport.ImagesBackup, new ImageMetaDataComparer()).Count();

                if (firstExcept > 0)
                {
                    result.StatusCode = HttpStatusCode.Ambiguous;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return result;
                }

                var secondExcept = currentFaultReport.ImagesBackup.Except(currentFaultReport.Images, new ImageMetaDataComparer()).Count();

                if (secondExcept > 0)
                {
                    result.StatusCode = HttpStatusCode.Ambiguous;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return result;
                }
            }

            return result;
        }

        public void SaveImages()
        {
            // Makes the current images the restore point for ResetImages.
            currentFaultReport.BackupImages();
        }

        private void PrepareErrorsCollection(ref FaultReport entry)
        {
            entry.ErrorParts.Clear();
            // One entry per known part, in Parts order. Reset is called on the shared part, and
            // the report gets a new MachinePart holding only Name and Id, so the report's entries
            // are separate objects.
            for (int i = 0; i < Parts.Count; i++)
            {
                var part = Parts[i];
                (part as MachinePart).Reset();
                entry.ErrorParts.Add(new MachinePart
                {
                    Name = part.Name,
                    Id = part.Id
                });
            }
        }

        private void FillInErrorCodes(ref FaultReport entry)
        {
            entry.ErrorParts.Clear();
            // Builds entries only from proxies that have both a part and an error, in proxy order.
            // A part Id not in Parts is skipped. An error Id not in ErrorTypes leaves the part's
            // previous ErrorCode in place.
            for (int i = 0; i < entry.ErrorCodeProxies.Count; i++)
            {
                if (entry.ErrorCodeProxies[i].Part != null && entry.ErrorCodeProxies[i].Error != null)
                {
                    var partId = entry.ErrorCodeProxies[i].Part.Id;
                    var errId = entry.ErrorCodeProxies[i].Error.Id;

                    MachinePart part = null;
                    for (int j = 0; j < Parts.Count; j++)
                    {
                        if (Parts[j].Id == partId)
                        {
                            part = Parts[j] as MachinePart;
                            break;
                        }
                    }

                    if (part != null)
                    {
                        for (int k = 0; k < ErrorTypes.Count; k++)
                        {
                            if (ErrorTypes[k].Id == errId)
                            {
                                part.ErrorCode = ErrorTypes[k] as MachinePartErrorType;
                                break;
                            }
                        }

                        // Adds the shared Parts instance itself, with the error code set on it.
                        entry.ErrorParts.Add(part);
                    }
                }
            }
        }

        /// <summary>
        /// mode is set before CreateNew because the report's constructor takes it. CreateFuelAsync
        /// and CreateLogEntryAsync follow the same steps for their kinds.
        /// </summary>
        public async Task<BaseResult> CreateHoursAsync()
        {
            mode = MachineReportMode.Hours;
            var result = new BaseResult();
            MachineReport report = null;
            CreateNew(ref report);

            return await SetCurrentMachineReportAsync(report);
        }

        public async Task<BaseResult> CreateFuelAsync()
        {
            mode = MachineReportMode.Fuel;
            var result = new BaseResult();
            MachineReport report = null;
            CreateNew(ref report);

            return await SetCurrentMachineReportAsync(report);
        }

        public async Task<BaseResult> CreateLogEntryAsync()
        {
            mode = MachineReportMode.Logs;
            var result = new BaseResult();
            MachineReport report = null;
            CreateNew(ref report);

            return await SetCurrentMachineReportAsync(report);
        }

        /// <summary>
        /// Marks the next machine pick as going to a machine report. Fuel reports start with the
        /// current time as the fuel date.
        /// </summary>
        private void CreateNew(ref MachineReport report)
        {
            reportType = MachinesReportType.Other;
            report = new MachineReport(mode);
            
            if(mode == MachineReportMode.Fuel)
            {
                report.DateFueled = DateTime.Now;
            }
        }

        public async Task<BaseResult> SetCurrentMachineReportAsync(MachineReport report)
        {
            // Short delay before building the report, which also keeps the method asynchronous.
            await Task.Delay(10);
            var result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;
            // Works on a clone, so the caller's report is untouched until it is saved.
            var entry = (MachineReport)report.Clone();
            CurrentMachineReport = entry;

            INamed machine = null;

            // Same preselection as for new fault reports: the last used machine unless
            // impersonating, otherwise the first machine.
            if (!Settings.Instance.IsImpersonated)
            {
                var lastMachineId = Settings.Instance.MachinesLastUsedMachineId;
                machine = Machines.FirstOrDefault(x => x.Id == lastMachineId);
            }

            // For saved reports (Id not 0), neither lookup changes the machine, because the
            // condition below applies only to new ones.
            if (machine == null && CurrentMachineReport.Id == 0)
            {
                var first = Machines.Count > 0 ? 0 : -1;
                if (first >= 0)
                {
                    machine = Machines[0];
                }
            }

            // Only new reports (Id 0) get a default machine with the first category's name.
            if (machine != null && CurrentMachineReport.Id == 0)
            {
                // With no category search term, the getter puts "All" first, so cat is that entry
                // and the machine copy carries CategoryId -1.
                var cat = MachineCategories.Count > 0 ? MachineCategories[0] : null;
                var l = new Machine
                {
                    Id = machine.Id,
                    Name = machine.Name,
                    CategoryId = cat == null ? -1 : cat.Id,
                    CategoryName = cat == null ? string.Empty : cat.Name,
                };

                currentMachineReport.Machine = l;
            }

            // The backup is taken after the default machine is set, so that default does not count
            // as an unsaved change.
            backup = (MachineReport)currentMachineReport.Clone();
            currentMachineReport.SetBackup(ref backup);
            // Runs after CurrentMachineReport is set, because FillDescriptors reads it.
            FillDescriptors();
            return result;
        }

        protected override void FillDescriptors()
        {
            // After the base descriptors, passes the name of each property the report's mode uses,
            // with the report's type, to GetDescriptor. Machine is registered for every mode, and
            // modes other than Fuel, Hours and Logs add nothing more.
            base.FillDescriptors();

            var t = currentMachineReport.GetType();
            var v = string.Empty;

            v = GetPropertyName(() => currentMachineReport.Machine);
            GetDescriptor(ref v, ref t);

            switch (currentMachineReport.Mode)
            {
                case MachineReportMode.Fuel:
                    v = GetPropertyName(() => currentMachineReport.Hours);
                    GetDescriptor(ref v, ref t);
                    v = GetPropertyName(() => currentMachineReport.Kilometers);
                    GetDescriptor(ref v, ref t);
                    v = GetPropertyName(() => currentMachineReport.Liters);
                    GetDescriptor(ref v, ref t);
                    v = GetPropertyName(() => currentMachineReport.AdBlue);
                    GetDescriptor(ref v, ref t);
                    break;

                case MachineReportMode.Hours:
                    v = GetPropertyName(() => currentMachineReport.Hours);
                    GetDescriptor(ref v, ref t);
                    v = GetPropertyName(() => currentMachineReport.Kilometers);
                    GetDescriptor(ref v, ref t);
                    break;

                case MachineReportMode.Logs:
                    v = GetPropertyName(() => currentMachineReport.Comments);
                    GetDescriptor(ref v, ref t);
                    v = GetPropertyName(() => currentMachineReport.WorkDoneCollection);
                    GetDescriptor(ref v, ref t);
                    v = GetPropertyName(() => currentMachineReport.Topic);
                    GetDescriptor(ref v, ref t);
                    break;
            }
        }

        public async Task<BaseResult> SaveCurrentMachineReportAsync()
        {
            var result = new SaveMachineReportResult();

            ValidationResult vr = null;
            // Validation fills vr. An invalid report returns NotAcceptable with the rule's code
            // and text, without any request.
            RegistrationRules.Instance.Validate(ref vr, ref currentMachineReport);
            if (!vr.Valid)
            {
                result.Title = StringService.Error;
                result.Error = vr.Error;
                result.Id = vr.Code;
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Message = vr.Error;
                return result;
            }

            result = await dManager.SaveMachineReportAsync(currentMachineReport);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                if(!Settings.Instance.IsImpersonated)
                {
                    Settings.Instance.MachinesLastUsedMachineId = currentMachineReport.Machine.Id;
                    Settings.Instance.FlushIndices();
                }
                
                // Force and preserve start a fresh report of the same kind after a successful
                // save.
                await CancelCurrentMachineReportAsync(true, true);
            }

            return result;
        }

        /// <summary>
        /// Unlike the fault-report cancel, preserveCurrent defaults to false, which drops the
        /// report.
        /// </summary>
        public async Task<BaseResult> CancelCurrentMachineReportAsync(bool force = false, bool preserveCurrent = false)
        {
            var result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            if (!force)
            {
                var compareResult = true;
                // With no report open there is nothing to lose, so the check passes.
                if (currentMachineReport != null)
                {
                    compareResult = currentMachineReport.Equals();
                }

                if (!compareResult)
                {
                    result.StatusCode = HttpStatusCode.Ambiguous;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return result;
                }
            }

            CurrentMachineCategoryIndex = 0;
            lastMachineCatIndex = 0;

            if (!preserveCurrent)
            {
                currentMachineReport = null;
            }
            else
            {
                // After a save or cancel, a fresh report of the same kind is created so the form
                // stays usable.
                var m = currentMachineReport == null ? mode : currentMachineReport.Mode;
                // A mode of None creates nothing, so the report stays as it was.
                switch (m)
                {
                    case MachineReportMode.Hours:
                        await CreateHoursAsync();
                        break;
                    case MachineReportMode.Fuel:
                        await CreateFuelAsync();
                        break;
                    case MachineReportMode.Logs:
                        await CreateLogEntryAsync();
                        break;
                }
            }

            return result;
        }

        private void PrepareMachinesCollection()
        {
            if (machineCatIndex == -1)
            {
                return;
            }

            if (filteredMachines == null)
            {
                filteredMachines = new ObservableCollection<INamed>();
            }

            filteredMachines.Clear();
            // The index refers to MachineCategories, where index 0 is the "All" entry.
            var machineCatId = MachineCategories[machineCatIndex].Id;

            // Uses the category at machineCatIndex in MachineCategories as currently returned.
            // Example: index 2 with category Id 7 keeps machines whose CategoryId is 7. At index 0
            // the Id is -1, but readers use Machines whenever the index is 0.
            for (int i = 0; i < Machines.Count; i++)
            {
                if ((Machines[i] as Machine).CategoryId == machineCatId)
                {
                    filteredMachines.Add(Machines[i]);
                }
            }
        }

        private void PrepareFaultyMachinesCollection()
        {
            if (faultyMachineCatIndex == -1)
            {
                return;
            }

            if (filteredFaultyMachines == null)
            {
                filteredFaultyMachines = new ObservableCollection<INamed>();
            }

            filteredFaultyMachines.Clear();
            // faultyMachineCatIndex also indexes MachineCategories. Every item must be a Machine,
            // or the cast gives null and reading CategoryId throws.
            var machineCatId = MachineCategories[faultyMachineCatIndex].Id;

            for (int i = 0; i < faultyMachines.Count; i++)
            {
                if ((faultyMachines[i] as Machine).CategoryId == machineCatId)
                {
                    filteredFaultyMachines.Add(faultyMachines[i]);
                }
            }
        }

        public async Task<BaseResult> RefreshContextAwareCollectionAsync()
        {
            var result = new BaseResult();

            // Without a context there is no list to refresh.
            if(collectionContext == CollectionContext.None)
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = "CollectionContext has not been set on ViewModel";
                return result;
            }

            // Each case forces a reload of the list behind the current context.
            switch (collectionContext)
            {
                case CollectionContext.RemarksCategories:
                    result = await GetMachineCategoriesAsync(true);
                    break;
                case CollectionContext.RemarksMachines:
                    result = await GetMachinesAsync(true);
                    break;
                case CollectionContext.Machines:
                    if (viewModelMode == MachinesViewModelMode.Other)
                    {
                        result = await GetMachinesAsync(true);
                    }
                    else
                    {
                        result = await GetFaultyMachinesAsync(true);
                    }
                    
                    break;
                case CollectionContext.MachineCategories:
                    result = await GetMachineCategoriesAsync(true);
                    break;
                // Error types are not refetched here.
                case CollectionContext.FaultCodes:
                    result.StatusCode = HttpStatusCode.OK;
                    break;

                case CollectionContext.FaultReportRepairedByUsers:
                    result = await GetRepairedByUsersListAsync(true);
                    break;

                case CollectionContext.FaultReportSubmittedByUsers:
                    result =  await GetSubmittedByUsersListAsync(true);
                    break;

                case CollectionContext.FaultReportStatuses:
                    result = await GetStatusesAsync(true);
                    break;

                case CollectionContext.FaultReportPeriods:
                    periods.Clear();
                    for (int i = 0; i < SubmissionPeriod.Items.Count; i++)
                    {
                        periods.Add(SubmissionPeriod.Items[i]);
                    }

                    result.StatusCode = HttpStatusCode.OK;
                    break;

                case CollectionContext.FaultReportBeingFixedBy:
                    result = await GetBeingFixedByUsersListAync(true);
                    break;

                case CollectionContext.WorkDone:
                    result = await GetWorkDoneItemsAsync(true);
                    break;

                // FaultParts has no case and ends here, so parts are not refetched and NotModified
                // is returned.
                default:
                    result.StatusCode = HttpStatusCode.NotModified;
                    break;

            }

            // Runs whatever the result, so a failed refresh still rebuilds the picker list from
            // the data already held.
            RebuildInternal(true);
            return result;
        }

        #endregion

        #region singleton instance

        /// <summary>
        /// Lock for the double-checked creation in Instance, so two threads cannot both build an
        /// instance.
        /// </summary>
        private static readonly object syncRoot = new object();

        private MachinesViewModel()
        {
            Reset();
        }

        public static MachinesViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new MachinesViewModel();
                        }
                    }
                }

                // Each access registers this instance as the settings' top listener.
                Settings.Instance.TopListener = instance;
                return instance;
            }
        }


        #endregion

        /// <summary>
        /// Set when a page request returns fewer rows than asked for. A forced reload clears them
        /// first.
        /// </summary>
        public bool MyFaultReportsBottomReached { get; private set; }
        /// <summary>
        /// GetInitializeAsync sets this after all loads finish, even if one of them failed.
        /// </summary>
        public bool IsDataLoaded { get; private set; }
        public bool FaultReportsPerMachineBottomReached { get; private set; }
        public bool RemarksBottomReached { get; private set; }

        /// <summary>
        /// Empties everything by running Reset again.
        /// </summary>
        public override void Clear()
        {
            Reset();
        }

        /// <summary>
        /// Empties collections in place instead of replacing them. Sync-time fields are not reset,
        /// but cache-backed lists still reload on their next read because each such getter also
        /// reloads when its list is empty. The picker context and search terms are not touched.
        /// </summary>
        private void Reset()
        {
            MyFaultReportsBottomReached = false;
            FaultReportsPerMachineBottomReached = false;
            faultyMachineId = int.MinValue;

            #region objects

            if (filter == null)
            {
                filter = new FaultReportsFilter();
            }
            else
            {
                // Resets the existing filter object rather than creating a new one.
                filter.Reset();
            }

            ResetRemarksFilter();

            if (remarks == null)
            {
                remarks = new ObservableList<MachineReport>();
            }
            else
            {
                remarks.Clear();
            }
            

            #endregion

            #region collections

            if (parts == null)
            {
                parts = new ObservableCollection<INamed>();
            }
            else
            {
                parts.Clear();
            }

            if (errorTypes == null)
            {
                errorTypes = new ObservableCollection<INamed>();
            }
            else
            {
                errorTypes.Clear();
            }

            if (machines == null)
            {
                machines = new ObservableCollection<INamed>();
            }
            else
            {
                machines.Clear();
            }

            if (machineCategories == null)
            {
                machineCategories = new ObservableCollection<INamed>();
            }
            else
            {
                machineCategories.Clear();
            }

            if (myFaultReports == null)
            {
                myFaultReports = new ObservableList<FaultReport>();
            }
            else
            {
                myFaultReports.Clear();
            }

            if (faultReportsPerMachine == null)
            {
                faultReportsPerMachine = new ObservableList<FaultReport>();
            }
            else
            {
                faultReportsPerMachine.Clear();
            }

            if (filteredMachines == null)
            {
                filteredMachines = new ObservableCollection<INamed>();
            }
            else
            {
                filteredMachines.Clear();
            }

            if (repairedByUsersList == null)
            {
                repairedByUsersList = new ObservableCollection<INamed>();
            }
            else
            {
                repairedByUsersList.Clear();
            }

            if (submittedByUsersList == null)
            {
                submittedByUsersList = new ObservableCollection<INamed>();
            }
            else
            {
                submittedByUsersList.Clear();
            }

            if(beingFixedByUsersList == null)
            {
                beingFixedByUsersList = new ObservableCollection<INamed>();
            }else
            {
                beingFixedByUsersList.Clear();
            }

            if (faultyMachines == null)
            {
                faultyMachines = new ObservableCollection<INamed>();
            }
            else
            {
                faultyMachines.Clear();
            }

            if (filteredFaultyMachines == null)
            {
                filteredFaultyMachines = new ObservableCollection<INamed>();
            }
            else
            {
                filteredFaultyMachines.Clear();
            }

            if (statuses == null)
            {
                statuses = new ObservableCollection<INamed>();
            }
            else
            {
                statuses.Clear();
            }

            if (periods == null)
            {
                periods = new ObservableCollection<INamed>();
            }
            else
            {
                periods.Clear();
            }

            if (submittedByUsersList == null)
            {
                submittedByUsersList = new ObservableCollection<INamed>();
            }
            else
            {
                submittedByUsersList.Clear();
            }

            if (workDoneItems == null)
            {
                workDoneItems = new ObservableCollection<INamed>();
            }
            else
            {
                workDoneItems.Clear();
            }
            #endregion

            #region objects

            currentFaultReport = null;
            currentMachineReport = null;
            CurrentFaultyMachine = null;
            lastFaultyMachineCatIndex = 0;
            faultyMachineCatIndex = 0;
            faultyMachineId = int.MinValue;

            machineCatIndex = 0;
            lastMachineCatIndex = 0;

            #endregion

            // Subscribes to push types handled in HandleLocalPush and HandleRemotePush.
            ViewModelBase.Broker.Subscribe(this, NotificationType.ToReportTypeChanged,
                                                NotificationType.FaultReportSolved,
                                                NotificationType.FaultReportPulse);

        }

        public void ResetRemarksFilter()
        {
            if(remarksFilter == null)
            {
                remarksFilter = new MachineRemarksFilter();
            }

            remarksFilter.Machine = null;
            remarksFilter.Category = null;
            // The default period is the last two months.
            remarksFilter.Period = new Period
            {
                Type = PeriodType.LastTwoMonths,
                Name = StringService.PreviousTwoMonths
            };

            // Takes the default filter as the restore point for CancelRemarksFilter.
            remarksFilter.SetBackup(ref remarksFilter);
        }

        public void ApplyRemarksFilterPeriod(Period period)
        {
            // Stores a clone of the given period rather than the caller's object.
            remarksFilter.Period = (Period)period.Clone();
        }

        public void CancelRemarksFilter()
        {
            // Returns to the last applied or default remarks filter.
            remarksFilter.RestoreBackup();
        }

        public void ApplyRemarksFilter()
        {
            // Makes the current remarks filter the restore point for CancelRemarksFilter.
            remarksFilter.SetBackup(ref remarksFilter);
        }

        public async Task<BaseResult> GetRemarksOverviewAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            var result = new MachineRemarksResult();
            var amount = cache.PageSize;
            // Paging works as in GetMyFaultReports. Without force, the rows already loaded are the
            // offset. With force, the shown rows are reloaded from 0, rounded up to whole pages.
            // There is no loading guard here.
            var count = remarks.Count;

            if (force)
            {
                count = 0;
                amount = remarks.Count > cache.PageSize ? remarks.Count : cache.PageSize; // make sure we never query only 20 elements, no matter how often we already have scrolled down
                int mod = amount % cache.PageSize;
                if (mod != 0) amount += cache.PageSize - mod; // round to next possible amount that can be queried via paging
                RemarksBottomReached = false;
            }

            if (overrideCount > 0)
            {
                amount = overrideCount;
            }

            if (addedCount > 0)
            {
                amount += addedCount;
            }

            result = await DataManager.GetMachineRemarksAsync(count, amount, remarksFilter);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                if (force)
                {
                    remarks.Clear();
                }

                if (result.Items.Count > 0)
                {
                    remarks.AddRange(result.Items);
                }

                RemarksBottomReached = result.Items.Count < amount;
            }

            return result;
        }

        public override void Refresh()
        {
            
        }

        public override void ResetIntermidiateViewState()
        {
            
        }

        /// <summary>
        /// async void, so the caller does not wait for the refetch. Only ToReportTypeChanged
        /// refetches faulty machines and rebuilds both filtered machine lists, and every push type
        /// then gets a pulse.
        /// </summary>
        protected async override void HandleLocalPush(PushNotification message)
        {
            var type = message.Type;
            var finalMessage = NotificationType.FaultReportSolvedUmbrella;
            var pulseFMachines = false;

            if (type == NotificationType.ToReportTypeChanged)
            {
                await GetFaultyMachinesAsync(true);
                PrepareFaultyMachinesCollection();
                pulseFMachines = true;
                PrepareMachinesCollection();
            }

            // Pulse events are raised on the synchronization context so UI listeners update on
            // their own thread.
            SynchronizationContext.Post(new SendOrPostCallback((o) =>
            {
                // After a refetch, listeners first get the umbrella message and then the original
                // type.
                if(pulseFMachines)
                {
                    RaisePulseUpdate(ref finalMessage);
                }
                   
                RaisePulseUpdate(ref type);
            }), null);

            
        }

        protected override void HandleLocalizationPush(PushNotification message)
        {
            
        }

        protected override void HandleRemotePush(PushNotification message)
        {
            // Other remote pushes are ignored here.
            var type = message.Type;

            // A status push for the single open, saved report reloads both the list and that
            // report.
            if (currentFaultReport != null &&
                currentFaultReport.Id > 0 &&
                message.Type == NotificationType.FaultReportPulse &&
                message.Ids != null && message.Ids.Count == 1)
            {
                // The callback is async, so Post returns before the reloads finish. The list is
                // reloaded first, then the open report by Id. That takes the server-fetch branch,
                // replaces any unsaved edits and sets the Other mode.
                SynchronizationContext.Post(new SendOrPostCallback(async (o) =>
                {
                    await GetFaultReports(true);
                    await SetCurrentFaultReportAsync(new FaultReport { Id = message.Ids[0] });
                    RaisePulseUpdate(ref type);
                }), null);
            }
        }

        public override IList<INamed> Rebuild(bool isMultiChoice)
        {
            // Rebuilds the current picker list, keeping the search term, then returns what the
            // picker shows.
            RebuildInternal();
            return ContextAwareCollection;
        }

        private void RebuildInternal(bool clearSearchTerm = false)
        {
            // searchTerm is read before the optional clear, so the last line restores it either
            // way. The clear makes the context setter run with no term.
            var searchTerm = ContextAwareSearchTerm;
            if (clearSearchTerm)
            {
                ContextAwareSearchTerm = string.Empty;
            }
            
            // Re-entering the setter with the same context rebuilds the current list. The search
            // term is then put back, unless clearSearchTerm emptied it first.
            CollectionContext = collectionContext;
            ContextAwareSearchTerm = searchTerm;
        }
    }
}
