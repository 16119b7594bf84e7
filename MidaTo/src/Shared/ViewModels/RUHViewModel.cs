/*
 * Runs the screens that list, filter, open, create and save RUE and QD reports, along with their
 * messages and photos. One shared instance keeps the project, order and sub-project lists, the RUE
 * and QD choice lists, and the open report in currentItem. GetInitializeAsync loads those lists
 * and builds the filter controls, and GetRUHReportsAsync pages the overview list through that
 * filter. SetCurrentItemAsync loads a report or a blank template, then builds control data models
 * whose getter and setter callbacks read and write currentItem. SaveCurrentItemAsync validates,
 * saves and uploads photos, and the push handlers refresh lists and messages on the
 * SynchronizationContext member.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Services;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.RUH;
using MidaTo.Shared.Models.Results.RUH;
using System.Net;
using MidaTo.Shared.Models.ControlDataModels;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Models.PushNotifications;

namespace MidaTo.Shared.ViewModels
{
    public class RUHViewModel: PushListenerViewModel
    {
        #region Singleton
        /// <summary>
        /// Lock object for the double-checked creation of the single instance in Instance.
        /// </summary>
        static object syncRoot = new Object();
        static RUHViewModel instance;
        public static RUHViewModel Instance
        {
            get
            {
                // The first null test skips the lock once the instance exists. The second test,
                // inside the lock, stops two threads that both passed the first test from each
                // creating an instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new RUHViewModel();
                        }
                    }
                }
                // Every read of Instance, not only the first one, sets
                // Settings.Instance.TopListener to this view model, so reading the property has
                // that side effect each time.
                Settings.Instance.TopListener = instance;
                return instance;
            }
        }
        #endregion

        #region variables

        /// <summary>
        /// Current overview filter (project, sub-project, report type, closed-only).
        /// GetInitializeAsync and Reset replace it with a new object. The filter control callbacks
        /// read this field each time they run, so they always see the current object.
        /// </summary>
        RUHFilter filter;
        /// <summary>
        /// Starts true and is set to false when the server answers NotFound on a QD endpoint. After
        /// that, overview paging uses the back-compatible RUE-only call, and new QD reports are
        /// refused. No code in this class sets it back to true.
        /// </summary>
        bool haveQD = true;

        private ObservableCollection<SubProject> subProjects;
        private DateTime syncTimeSubProjects;
        private ObservableCollection<Order> orders;
        /// <summary>
        /// Merged list of choice items, holding the RUE items followed by the QD items.
        /// SetupCollectionItems rebuilds it each time a report is opened.
        /// </summary>
        private ObservableCollection<RUHListItem> collectionItems;
        private ObservableCollection<RUHListItem> qdCollectionItems;
        private ObservableCollection<RUHListItem> rueCollectionItems;
        /// <summary>
        /// Maps each choice value type to the item ids that the open report's template allows.
        /// FilterCollection uses it to narrow rueCollectionItems or qdCollectionItems to those ids.
        /// </summary>
        private Dictionary<RUHValueType, List<int>> collectionFilters;
        /// <summary>
        /// The report being edited or viewed. It is a clone of the loaded report, and all control
        /// callbacks read and write this object.
        /// </summary>
        private RUHReport currentItem;
        /// <summary>
        /// Project id whose sub-projects fill currentFilterSubProjects. -1 means no project is
        /// chosen in the filter.
        /// </summary>
        private int _currentFilterProjectId;

        #endregion

        #region General
        private RUHViewModel()
        {
            // Builds every collection through Clear and Reset, so the fields are non-null from
            // construction onward.
            Clear();
        }

        public override void Clear()
        {
            Reset();
        }

        /// <summary>
        /// Clears cached lists and the filter while keeping existing collection instances where
        /// they exist, then rebuilds the report-type choices and subscribes to the four push types
        /// handled below.
        /// </summary>
        private void Reset()
        {
            PrepareFilterReportTypes();
            filter = new RUHFilter();
            RUHOverwiewBottomReached = false;
            // Existing collections are cleared rather than replaced, so anything still bound to
            // the old instance stays attached to the live one.
            if (collectionItems == null)
            {
                collectionItems = new ObservableCollection<RUHListItem>();
            }
            else
            {
                collectionItems.Clear();
            }
            if (qdCollectionItems == null)
            {
                qdCollectionItems = new ObservableCollection<RUHListItem>();
            }
            else
            {
                qdCollectionItems.Clear();
            }
            if (rueCollectionItems == null)
            {
                rueCollectionItems = new ObservableCollection<RUHListItem>();
            }
            else
            {
                rueCollectionItems.Clear();
            }
            if (projects == null)
            {
                projects = new ObservableCollection<ProjectBase>();
            }
            else
            {
                projects.Clear();
            }
            if (subProjects == null)
            {
                subProjects = new ObservableCollection<SubProject>();
            }
            else
            {
                subProjects.Clear();
            }
            if (currentSubProjects == null)
            {
                currentSubProjects = new ObservableCollection<INamed>();
            }
            else
            {
                currentSubProjects.Clear();
            }
            if (orders == null)
            {
                orders = new ObservableCollection<Order>();
            }
            else
            {
                orders.Clear();
            }
            if (collectionFilters == null)
            {
                collectionFilters = new Dictionary<RUHValueType, List<int>>();
            }
            else
            {
                collectionFilters.Clear();
            }
            if (ruhOverviewItems == null)
            {
                ruhOverviewItems = new ObservableCollection<RUHReport>();
            }
            else
            {
                ruhOverviewItems.Clear();
            }
            // These are the notification types that HandleLocalPush and HandleRemotePush react to.
            Broker.Subscribe(this, NotificationType.ProjectCreated, NotificationType.SubProjectCreated,
                    NotificationType.RUHNewComment, NotificationType.QDNewComment);
        }
        #endregion

        #region Properties

        private ObservableCollection<ProjectBase> projects;
        private ObservableCollection<INamed> reportTypes;
        /// <summary>
        /// Projects listed first, then orders, in a new collection built on every read. Callers
        /// that index into it, such as SetProjectSelection, depend on that order: for example, with
        /// 3 projects and 2 orders, index 3 is the first order.
        /// </summary>
        public ObservableCollection<ProjectBase> Projects
        {
            get
            {
                // The cached project list is rebuilt when it is empty or when the cache's project
                // sync time differs from the last one seen. Clearing projects is therefore enough
                // to force a reload from cache.Projects.
                if (projects == null || projects.Count == 0 || syncTimeProjects != cache.SyncTimeProject)
                {
                    var absProject = RegistrationRules.Instance.AnAbsenceProject;
                    IEnumerable<Project> resultSet = null;
                    // A DepartmentId above 1 lists projects flagged ShowInRegistrations. Any other
                    // department lists projects that are active and not done.
                    if (RegistrationRules.Instance.DepartmentId > 1)
                    {
                        resultSet = cache.Projects.Where<Project>(x => x.ShowInRegistrations);
                    }
                    else
                    {
                        resultSet = cache.Projects.Where<Project>(x => x.IsActive && !x.IsDone);
                    }
                    projects = new ObservableCollection<ProjectBase>(resultSet);
                    syncTimeProjects = cache.SyncTimeProject;
                }
                // The orders are appended on every read and are not stored in projects. As a
                // result the setter and the cache check only concern the project part.
                var projectsAndOrders = new List<ProjectBase>();
                projectsAndOrders.AddRange(projects);
                projectsAndOrders.AddRange(orders);
                return new ObservableCollection<ProjectBase>(projectsAndOrders);
            }
            set
            {
                // Replaces only the project part; orders still come from the orders field on the
                // next read.
                SetProperty(ref projects, value);
            }
        }

        private CustomTextControlDataModel deviationIdControlDataModel;
        public CustomTextControlDataModel DeviationIdControlDataModel
        {
            get
            {
                return deviationIdControlDataModel;
            }
        }

        private CustomDateTimeControlDataModel eventDateControlDataModel;
        public CustomDateTimeControlDataModel EventDateControlDataModel
        {
            get
            {
                return eventDateControlDataModel;
            }
        }

        private CustomDateTimeControlDataModel submissionDateControlDataModel;
        public CustomDateTimeControlDataModel SubmitionDateControlDataModel
        {
            get
            {
                return submissionDateControlDataModel;
            }
        }

        private CustomLookupControlDataModel projectControlDataModel;
        public CustomLookupControlDataModel ProjectControlDataModel
        {
            get
            {
                return projectControlDataModel;
            }
        }

        private CustomLookupControlDataModel subProjectControlDataModel;
        public CustomLookupControlDataModel SubProjectControlDataModel
        {
            get
            {
                return subProjectControlDataModel;
            }
        }

        private CustomCommentControlDataModel commentControlDataModel;
        public CustomCommentControlDataModel CommentControlDataModel
        {
            get
            {
                return commentControlDataModel;
            }
        }

        /// <summary>
        /// Template-driven controls for the open report, sorted by their Order. The comments
        /// control is appended after the sort when it is present.
        /// </summary>
        private List<IControlDataModel> dynamicSectionDataModels;
        public List<IControlDataModel> DynamicSectionDataModels
        {
            get
            {
                return dynamicSectionDataModels;
            }
        }

        /// <summary>
        /// Filter controls are created in GetInitializeAsync, so they stay null until it has run
        /// once.
        /// </summary>
        private CustomLookupControlDataModel filterProjectControlDataModel;
        public CustomLookupControlDataModel FilterProjectControlDataModel
        {
            get
            {
                return filterProjectControlDataModel;
            }
        }

        private CustomLookupControlDataModel filterSubProjectControlDataModel;
        public CustomLookupControlDataModel FilterSubProjectControlDataModel
        {
            get
            {
                return filterSubProjectControlDataModel;
            }
        }

        private CustomLookupControlDataModel filterRegistrationTypeControlDataModel;
        public CustomLookupControlDataModel FilterRegistrationTypeControlDataModel
        {
            get
            {
                return filterRegistrationTypeControlDataModel;
            }
        }

        private CustomBooleanControlDataModel filterIncludeItemTypeControlDataModel;
        public CustomBooleanControlDataModel FilterIncludeItemTypeControlDataModel
        {
            get
            {
                return filterIncludeItemTypeControlDataModel;
            }
        }

        private int _currentProjectId;
        /// <summary>
        /// Sub-project choices for the editor (by _currentProjectId) and for the filter (by
        /// _currentFilterProjectId). Emptying either one makes its Prepare or Get method rebuild it
        /// from subProjects.
        /// </summary>
        private ObservableCollection<INamed> currentSubProjects;
        private ObservableCollection<INamed> currentFilterSubProjects;

        private ObservableCollection<RUHReport> ruhOverviewItems;
        public ObservableCollection<RUHReport> RUHOverviewItems
        {
            get
            {
                return ruhOverviewItems;
            }
            private set
            {
                SetProperty(ref ruhOverviewItems, value);
            }
        }

        /// <summary>
        /// Raised from Track with edited set to true when currentItem no longer matches its
        /// baseline.
        /// </summary>
        public event OnEditStateChanged EditStateChanged;

        public int OrigId
        {
            get
            {
                return origId;
            }
        }

        /// <summary>
        /// Id of currentItem just before the last SaveCurrentItemAsync call, so 0 means the save
        /// was for a new report.
        /// </summary>
        int origId;

        /// <summary>
        /// True once a page came back shorter than requested or the request failed, which signals
        /// the overview that no more items should be fetched.
        /// </summary>
        public bool RUHOverwiewBottomReached { get; private set; }

        /// <summary>
        /// Negation of the same no-argument currentItem.Equals() check used by TrackChanges and
        /// CancelCurrentItemAsync. It needs currentItem to be set.
        /// </summary>
        public bool ItemChanged
        { 
            get 
            {
                return !currentItem.Equals();
            }
        }

        /// <summary>
        /// Identify the open report after SetCurrentItemAsync. CancelCurrentItemAsync resets the id
        /// to 0 when it drops the report, but leaves the type unchanged.
        /// </summary>
        public int CurrentReportId { get; private set; }
        public ReportType CurrentReportType { get; private set; }

        /// <summary>
        /// Clone taken at the end of SetCurrentItemAsync. It is handed to currentItem through
        /// SetBackup and reloaded by CancelCurrentItemAsync when preserveCurrent is set.
        /// </summary>
        RUHReport backup;
        #endregion

        #region public async methods
        /// <summary>
        /// Fetches one page of overview reports and appends it to RUHOverviewItems. By default it
        /// asks for PageSize items starting at the current count. force reloads from offset 0
        /// instead. overrideCount replaces the amount and addedCount increases it.
        /// </summary>
        public async Task<BaseResult> GetRUHReportsAsync(bool force = false, int overrideCount = 0, int addedCount = 0)
        {
            var reportsResult = new RUHReportsResult();
            var amount = cache.PageSize;
            var offset = ruhOverviewItems.Count;
            // A forced reload asks for everything already shown, rounded up to whole pages. For
            // example, with PageSize 20 and 45 items shown: amount is 45, the remainder is 5, 15
            // is added, and 60 items are requested from offset 0. With 10 shown, amount is just
            // 20.
            if (force == true)
            {
                // reset
                offset = 0;
                amount = ruhOverviewItems.Count > cache.PageSize ? ruhOverviewItems.Count : cache.PageSize;
                var remainder = amount % cache.PageSize;
                if (remainder != 0)
                {
                    amount += (cache.PageSize - remainder);
                }
                RUHOverwiewBottomReached = false;
            }
            // overrideCount is applied after the force rounding and replaces it. addedCount is
            // then added on top of whichever amount resulted.
            if (overrideCount > 0)
            {
                amount = overrideCount;
            }
            if (addedCount > 0)
            {
                amount = amount + addedCount;
            }
            // -1 is sent for each filter part that is not set.
            var projectId = filter.Project == null ? -1 : filter.Project.Id;
            var subProjectId = filter.SubProject == null ? -1 : filter.SubProject.Id;
            var onlyClosed = filter.ShowClosedOnly;
            if (haveQD)
            {
                var typeId = filter.ReportType == null ? -1 : filter.ReportType.Id;
                reportsResult = await DataManager.GetRUHReportsAsync(offset, amount, projectId, subProjectId, typeId, onlyClosed);
                // NotFound from the typed endpoint means the server has no QD support. The flag is
                // cleared and the same page is retried through the call that takes no report type.
                if (reportsResult.StatusCode == HttpStatusCode.NotFound)
                {
                    // backward compatibility
                    haveQD = false;
                    reportsResult = await DataManager.GetRUHReportsBackCompatibleAsync(offset, amount, projectId, subProjectId, onlyClosed);
                }
            }
            else // get only rue
            {
                reportsResult = await DataManager.GetRUHReportsBackCompatibleAsync(offset, amount, projectId, subProjectId, onlyClosed);
            }
            if (reportsResult.StatusCode == HttpStatusCode.OK)
            {
                // On a forced reload, the old items are cleared only after a successful fetch, so
                // a failed refresh keeps the list that was shown.
                if (force == true)
                {
                    ruhOverviewItems.Clear();
                }
                for (int i = 0; i < reportsResult.Items.Count; ++i)
                {
                    ruhOverviewItems.Add(reportsResult.Items[i]);
                }
                // A page shorter than requested means the end is reached. For example, asking for
                // 20 and getting 12 sets the flag.
                RUHOverwiewBottomReached = reportsResult.Items.Count < amount ? true : false;
            }
            else
            {
                // Any failed fetch also sets the flag, which stops further paging until a forced
                // reload clears it.
                RUHOverwiewBottomReached = true;
            }

            return reportsResult;
        }

        /// <summary>
        /// Resets the filter, loads projects, all sub-projects, orders and both choice lists in
        /// parallel, and then builds the four filter controls. The result is OK unless one of the
        /// loads failed.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync(bool force = false)
        {
            filter = new RUHFilter();
            var mainResult = new BaseResult { StatusCode = HttpStatusCode.OK};
            var results = await Task.WhenAll(new List<Task<BaseResult>>() { GetProjectsAsync(force), GetSubprojectsAsync(-1, force), GetOrdersAsync(force), GetRUHListItemsAsync(force), GetQDListItemsAsync(force) });
            // Each failed load overwrites the status, error and title, so the last failure in
            // array order is the one reported.
            for (int i = 0; i < results.Length; ++i)
            {
                if (results[i].StatusCode != HttpStatusCode.OK)
                {
                    mainResult.StatusCode = results[i].StatusCode;
                    mainResult.Error = results[i].Error;
                    mainResult.Title = results[i].Title;
                }
            }
            PrepareFilterReportTypes();
            // The lookup takes display, items, selection, refresh and selected-id callbacks.
            // Refresh forces a project reload, and the selected id is -1 when no project is
            // filtered.
            filterProjectControlDataModel = new CustomLookupControlDataModel(null, () => GetFilterProjectDisplay(),
                                                                             () => GetFilterProjectItems(),
                                                                             index => SetFilterProjectItem(index),
                                                                             new RefreshCallback(async () => { return await GetProjectsAsync(true); }),
                                                                             this,
                                                                             default(Func<string>), () => filter.Project == null ? - 1 : filter.Project.Id);
            filterProjectControlDataModel.IsEnabled = true;
            filterProjectControlDataModel.IsVisible = true;

            filterSubProjectControlDataModel = new CustomLookupControlDataModel(null, () => GetFilterSubProjectDisplay(),
                                                                             () => GetFilterSubProjectItems(),
                                                                             index => SetFilterSubProjectItem(index),
                                                                             new RefreshCallback(async () => { return await GetSubprojectsAsync(filter == null || filter.Project == null ? -1 : filter.Project.Id, true);}),
                                                                             this,
                                                                             default(Func<string>), () => filter.SubProject == null ? -1 : filter.SubProject.Id);
            // IsEnabled is not set here. GetFilterSubProjectItems turns it on only when the chosen
            // project has sub-projects.
            filterSubProjectControlDataModel.IsVisible = true;

            filterIncludeItemTypeControlDataModel = new CustomBooleanControlDataModel(
                value => SetFilterCheck(value),
                () => GetFilterCheck());
            filterIncludeItemTypeControlDataModel.IsEnabled = true;

            filterRegistrationTypeControlDataModel = new CustomLookupControlDataModel(null,
                                                                                      () => GetFilterRegistrationTypeDisplay(),
                                                                                      () => GetFilterRegistrationTypeItems(),
                                                                                      index => SetFilterRegistrationTypeItem(index),
                                                                                      default(RefreshCallback),
                                                                                      this,
                                                                                      default(Func<string>), () => filter.ReportType == null ? -1 : filter.ReportType.Id);
            filterRegistrationTypeControlDataModel.IsVisible = true;
            filterRegistrationTypeControlDataModel.IsEnabled = true;

            return mainResult;
        }

        /// <summary>
        /// Rebuilds the three report-type choices in a fixed order. Index 0 (Id -1, None) stands
        /// for all types, index 1 is RUE (Id 0) and index 2 is QD (Id 1).
        /// SetFilterRegistrationTypeItem depends on this order.
        /// </summary>
        private void PrepareFilterReportTypes()
        {
            if (reportTypes == null)
            {
                reportTypes = new ObservableCollection<INamed>();
            }
            else
            {
                reportTypes.Clear();
            }
            reportTypes.Add(new NamedReportType
            {
                Id = -1,
                ReportType = ReportType.None
            });
            reportTypes.Add(new NamedReportType
            {
                Id = 0,
                ReportType = ReportType.RUE
            });
            reportTypes.Add(new NamedReportType
            {
                Id = 1,
                ReportType = ReportType.QD
            });
        }

        /// <summary>
        /// Index 0 is the "All" entry that GetFilterSubProjectItems inserts at the front, so it
        /// clears the sub-project filter. Other indexes point straight into
        /// currentFilterSubProjects.
        /// </summary>
        private void SetFilterSubProjectItem(int index)
        {
            if (index == 0)
            {
                filter.SubProject = null;
                return;
            }
            filter.SubProject = currentFilterSubProjects[index] as SubProject;
        }

        /// <summary>
        /// Rebuilds the filter sub-project choices from subProjects when the list is empty, enables
        /// the control only when there are real choices, and adds an "All" entry with Id -1 at the
        /// front.
        /// </summary>
        private IList<INamed> GetFilterSubProjectItems()
        {
            if (currentFilterSubProjects == null || currentFilterSubProjects.Count == 0)
            {
                currentFilterSubProjects = new ObservableCollection<INamed>(subProjects.Where(x => x.ProjectId == _currentFilterProjectId));
            }
            if (filterSubProjectControlDataModel != null)
            {
                filterSubProjectControlDataModel.IsEnabled = currentFilterSubProjects.Count > 0;
            }

            // The "All" entry is added only when no entry with Id -1 exists yet, so repeated calls
            // on the same list do not stack several of them.
            if (currentFilterSubProjects.FirstOrDefault(x => x.Id == -1) == null)
            {
                currentFilterSubProjects.Insert(0, new SubProject { Id = -1, Name = StringService.All });
            }
            return currentFilterSubProjects;
        }

        private string GetFilterSubProjectDisplay()
        {
            if (filter.SubProject != null)
            {
                return filter.SubProject.Name;
            }
            return StringService.All;
        }

        /// <summary>
        /// Index 0 is the None entry that stands for all types, so it clears the filter. For
        /// example, index 2 selects the QD entry, and GetRUHReportsAsync then sends type id 1.
        /// </summary>
        private void SetFilterRegistrationTypeItem(int index)
        {
            if (index == 0)
            {
                filter.ReportType = null;
                return;
            }
            filter.ReportType = reportTypes[index] as NamedReportType;
        }

        private IList<INamed> GetFilterRegistrationTypeItems()
        {
            return reportTypes;
        }

        private string GetFilterRegistrationTypeDisplay()
        {
            if (filter.ReportType != null)
            {
                return filter.ReportType.Name;
            }
            return StringService.All;
        }

        /// <summary>
        /// Applies a filter project chosen from GetFilterProjectItems, refills the filter
        /// sub-project choices and tells the sub-project control that its items changed. Index 0 is
        /// the "All" entry and clears the project, the sub-project and the current filter project
        /// id.
        /// </summary>
        private void SetFilterProjectItem(int index)
        {
            if (index == 0)
            {
                filter.Project = null;
                filter.SubProject = null;
                _currentFilterProjectId = -1;
                filterSubProjectControlDataModel.NotifyItemsChanged();
                return;
            }
            // The list shown to the user has "All" in front, so the position in Projects is one
            // less. For example, index 1 is Projects[0].
            var item = Projects[index - 1];
            var prevId = -1;
            if (filter.Project != null)
            {
                prevId = filter.Project.Id;
            }
            // A new Project or Order object receives only the Id and Name of the chosen item, and
            // its type later decides whether sub-projects apply. An order has no sub-projects, so
            // the sub-project choice is dropped.
            if (item.ProjectType == ProjectBaseType.Project)
            {
                filter.Project = new Project();
            }
            else
            {
                filter.Project = new Order();
                filter.SubProject = null;
                currentSubProjects.Clear();
            }
            filter.Project.Id = item.Id;
            filter.Project.Name = item.Name;
            _currentFilterProjectId = item.Id;
            currentFilterSubProjects.Clear();
            // For a project, the sub-project filter is kept only when the same project is chosen
            // again. The choices come from the project's own indexer, Count entries in order.
            if (filter.Project.ProjectType == ProjectBaseType.Project)
            {
                var proj = item as Project;
                if (proj.Id != prevId)
                {
                    filter.SubProject = null;
                }
                for (int i = 0; i < proj.Count; ++i)
                {
                    currentFilterSubProjects.Add(proj[i]);
                }
            }
            filterSubProjectControlDataModel.NotifyItemsChanged();
        }

        /// <summary>
        /// Projects and orders for the filter, with an "All" entry (Id -1) inserted at the front
        /// unless one is already present.
        /// </summary>
        private IList<INamed> GetFilterProjectItems()
        {
            var projectsAndAll = new ObservableCollection<INamed>(Projects);
            if (projectsAndAll.FirstOrDefault(x => x.Id == -1) == null)
            {
                projectsAndAll.Insert(0, new Project { Id = -1, Name = StringService.All });
            }
            return projectsAndAll;
        }

        private string GetFilterProjectDisplay()
        {
            if (filter.Project != null)
            {
                return filter.Project.Name;
            }
            return StringService.All;
        }

        private bool GetFilterCheck()
        {
            return filter.ShowClosedOnly;
        }

        void SetFilterCheck(bool value)
        {
            filter.ShowClosedOnly = value;
        }

        /// <summary>
        /// Opens a blank report of the given type by passing a report with Id 0 to
        /// SetCurrentItemAsync, which loads the type's template.
        /// </summary>
        public async Task<BaseResult> CreateNewAsync(ReportType reportType = ReportType.RUE)
        {
            var result = new BaseResult();
            var item = new RUHReport(reportType);
            return await SetCurrentItemAsync(item);
        }

        /// <summary>
        /// Loads the full report, or the blank template when the Id is 0, from the RUE or QD
        /// endpoint. It then builds the control models, copies the report into currentItem and
        /// fills in related data. Last it stores a clone as the baseline for change tracking. On a
        /// failed fetch it returns that error and leaves currentItem as it was.
        /// </summary>
        public async Task<BaseResult> SetCurrentItemAsync(RUHReport report)
        {
            collectionFilters.Clear();
            SetupCollectionItems();

            var result = new BaseResult();

            var id = report.Id;

            // A new QD report cannot be made once the server has been found to lack QD support.
            if (report.ReportType == ReportType.QD && id == 0 && haveQD == false)
            {
                result.StatusCode = HttpStatusCode.ExpectationFailed;
                result.Title = StringService.Error;
                result.Error = StringService.NotUsable;
                return result;
            }


            // The report type of the argument chooses the endpoint and is copied onto the loaded
            // report below, so the returned object carries the requested type.
            var reportResult = report.ReportType == ReportType.RUE ?
                               await dManager.GetRUHReportAsync(id)
                               :
                               await dManager.GetQDReportAsync(id);

            RUHReport item = null;
            if (reportResult.StatusCode == HttpStatusCode.OK)
            {
                if (dynamicSectionDataModels == null)
                {
                    dynamicSectionDataModels = new List<IControlDataModel>();
                }
                else
                {
                    dynamicSectionDataModels.Clear();
                }

                item = reportResult.Report;
                item.ReportType = report.ReportType;

                var controls = item.Template.TemplateControls;

                ControlPrototype control = null;
                SeverityType severityType = SeverityType.None;
                if(item.Template.SeverityIndicator != null)
                {
                    severityType = item.Template.SeverityIndicator.Value;
                }
                List<int> ids = null;

                // Every template control gets a value type if it has none, then a data model
                // through GetDataModel. Controls of types GetDataModel does not handle produce no
                // model and are skipped.
                for (int i = 0; i < controls.Count; ++i)
                {
                    control = controls[i];
                    IControlDataModel dataModel = null;
                    if(control.Type == null)
                    {
                        MapControlValueType(ref control);
                    }

                    GetDataModel(ref control, out dataModel, out ids, severityType);
                    if (dataModel != null)
                    {
                        dataModel.LabelKey = control.ControlType.ToString();
                        // These are ordinal comparisons on ControlStatusType, so its declaration
                        // order sets each threshold: above Invisible is shown, and above Visible
                        // marks the field as required in the view. The Photos control always
                        // counts as visibly required.
                        dataModel.IsVisible = control.Status > ControlStatusType.Invisible;
                        dataModel.IsVisibleRequired = control.Status > ControlStatusType.Visible || control.ControlType == RUHControlType.Photos;
                        // The required check used by ValidateInput is set only for new reports,
                        // and editing is allowed only for them. Existing reports are read-only.
                        if (item.Id == 0)
                        {
                            dataModel.IsRequired = control.Status > ControlStatusType.VisibleRequired;
                        }
                        dataModel.IsEnabled = item.Id == 0;
                        // The id filter below is registered even for hidden controls, but only
                        // visible models are added to the form.
                        if (control.Status > ControlStatusType.Invisible)
                        {
                            dynamicSectionDataModels.Add(dataModel);
                        }
                        // The first control of a given value type sets that type's allowed ids,
                        // and later duplicates are ignored.
                        if (ids != null && control.Type != null)
                        {
                            var ruhType = control.Type.Value;
                            if (!collectionFilters.ContainsKey(ruhType))
                            {
                                collectionFilters.Add(ruhType, ids);
                            }
                        }
                    }
                }
                // Sorting happens before the comments control is appended, so comments end up
                // after every template control.
                dynamicSectionDataModels.Sort((x, y) => x.Order.CompareTo(y.Order));
            }
            else
            {
                result.StatusCode = reportResult.StatusCode;
                result.Error = reportResult.Error;
                result.Title = reportResult.Title;
                return result;
            }
            // Shows the report's display id, upper-cased, only for existing reports (id > 0), and
            // never as editable.
            deviationIdControlDataModel = new CustomTextControlDataModel(() =>
                                                                    {
                                                                        return GetDeviationIdString();
                                                                    },
                                                                    value => 
                                                                    {
                                                                        SetDeviationIdString(value);
                                                                        return;
                                                                    });
            deviationIdControlDataModel.LabelKey = "DeviationNum";
            deviationIdControlDataModel.IsVisible = id > 0;
            deviationIdControlDataModel.IsEnabled = false;
            eventDateControlDataModel = new CustomDateTimeControlDataModel(() => GetEventDate(),
                                                                            value => SetEventDate(value),
                                                                            null,
                                                                            null);

            // The label depends on the report type, and only a new report can change the date.
            eventDateControlDataModel.LabelKey = report.ReportType == ReportType.RUE ? "EventTime" : "Discovered";
            eventDateControlDataModel.IsEnabled = id == 0;
            // The pickable range is from 00:00 one month back to 23:59 today. For example, on day
            // D the range is D minus one month at 00:00 up to D at 23:59.
            eventDateControlDataModel.MaxValue = DateTime.Today.AddDays(1).AddMinutes(-1);
            eventDateControlDataModel.MinValue = DateTime.Today.AddMonths(-1);
            eventDateControlDataModel.IsVisible = true;

            // Submission date is shown only for saved reports.
            submissionDateControlDataModel = new CustomDateTimeControlDataModel(() => GetSubmissionDate(), value => SetSubmissionDate(value), null, null);
            submissionDateControlDataModel.LabelKey = "DateSubmitted";
            submissionDateControlDataModel.IsVisible = id > 0;
            submissionDateControlDataModel.IsEnabled = id == 0;

            // Project lookup over projects followed by orders (PrepareProjects). It is always
            // required, can be changed only on a new report, and its Type lets
            // SaveCurrentItemAsync send a server project error here.
            projectControlDataModel = new CustomLookupControlDataModel(null, () => GetProjectDisplayValue(),
                                                                       () => PrepareProjects(),
                                                                       index => SetProjectSelection(index),
                                                                       new RefreshCallback(async () => { return await GetProjectsAsync(true); }),
                                                                       this,default(Func<string>), () => GetSelectedProjectId());
            projectControlDataModel.IsRequired = true;
            projectControlDataModel.LabelKey = "Project";
            projectControlDataModel.Type = RUHControlType.Project;
            projectControlDataModel.IsVisible = true;
            if (item.Id == 0)
            {
                projectControlDataModel.IsEnabled = true;
            }

            subProjectControlDataModel = new CustomLookupControlDataModel(
                null, 
                () => GetSubProjectDisplayValue(),
                () => PrepareSubProjects(), 
                index => SetSubProjectSelection(index),
                new RefreshCallback(async () => { return await GetSubprojectsAsync(-1, true); }),
                this,
                () => GetHintSubproject(),
                () => GetSelectedSubProjectId());
            // Whether the sub-project lookup is shown and required comes from RegistrationRules.
            // When it is mandatory the hint may change too, so GetHintSubproject can ask the user
            // to select.
            subProjectControlDataModel.IsVisible = RegistrationRules.Instance.SubProject;
            if (subProjectControlDataModel.IsVisible)
            {
                subProjectControlDataModel.IsRequired = subProjectControlDataModel.AllowedHintChange = RegistrationRules.Instance.MandatorySubProjectSelection;
                subProjectControlDataModel.LabelKey = "SubProjects";
                subProjectControlDataModel.Type = RUHControlType.SubProject;
            }

            // Messages are offered only for saved reports that have a submitter id.
            if (item.Id != 0 && !string.IsNullOrEmpty(item.SubmitterId))
            {
                commentControlDataModel = new CustomCommentControlDataModel(
                    () => GetDisplayCommentsCount(),
                    () => GetMessages(),
                    () => GetAllowAddComment());
                commentControlDataModel.LabelKey = "Messages";
                commentControlDataModel.IsVisibleRequired = true;
                dynamicSectionDataModels.Add(commentControlDataModel);
            }

            // Working copy of the loaded report. Edits go to this clone, and backup below is a
            // second clone of its prepared state.
            currentItem = (RUHReport)item.Clone();

            // New reports start at the current time and, unless impersonated, preselect the last
            // used project and sub-project. Saved reports get their project, sub-project and
            // choice values resolved from ids, plus their messages.
            if (currentItem.Id == 0)
            {
                currentItem.EventTime = DateTime.Now;
                if (!Settings.Instance.IsImpersonated)
                {
                    ApplyCachedData();
                }
            }
            else
            {
                ApplyData();
                if (currentItem.MessageCount > 0)
                {
                    // QD messages are addressed by ChatId and RUE messages by the report Id, the
                    // same rule AppendMessageAsync and HandleRemotePush use.
                    var id2 = currentItem.ReportType == ReportType.QD ? currentItem.ChatId : currentItem.Id;
                    var messagesResult = currentItem.ReportType == ReportType.QD ? await DataManager.GetQDReportMessagesAsync(id2) : await DataManager.GetRUHReportMessagesAsync(id2);
                    if (messagesResult.StatusCode == HttpStatusCode.OK)
                    {
                        var messages = messagesResult.Items;
                        if (messages != null)
                        {
                            currentItem.Messages.Clear();
                            currentItem.Messages.AddRange(messages);
                        }
                    }
                }
            }
            // The baseline is taken after the preselection and after messages are loaded, so those
            // steps do not count as user changes.
            backup = (RUHReport)currentItem.Clone();
            currentItem.SetBackup(ref backup);
            result.StatusCode = reportResult.StatusCode;
            CurrentReportId = currentItem.Id;
            CurrentReportType = currentItem.ReportType;
            return result;
        }

        /// <summary>
        /// Fills in the value type for template controls that arrived without one, so
        /// FilterCollection and collectionFilters can key on it. Control types not listed here keep
        /// a null type.
        /// </summary>
        void MapControlValueType(ref ControlPrototype control)
        {
            switch (control.ControlType)
            {
                case RUHControlType.CauseOfEvent:
                    {
                        control.Type = RUHValueType.RUECauseOfEvent;
                        break;
                    }
                case RUHControlType.EventInvolved:
                    {
                        control.Type = RUHValueType.RUEEventInvolved;
                        break;
                    }
                case RUHControlType.EventType:
                    {
                        control.Type = RUHValueType.RUEEventType;
                        break;
                    }
                case RUHControlType.WorkOperation:
                    {
                        control.Type = RUHValueType.RUEWorkOperation;
                        break;
                    }
                case RUHControlType.Cause:
                    {
                        control.Type = RUHValueType.QDCause;
                        break;
                    }
                case RUHControlType.RelatesTo:
                    {
                        control.Type = RUHValueType.QDRelatesTo;
                        break;
                    }
                case RUHControlType.Concerning:
                    {
                        control.Type = RUHValueType.QDConcerning;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Rebuilds the merged choice list as RUE items followed by QD items.
        /// </summary>
        private void SetupCollectionItems()
        {
            collectionItems.Clear();
            for(int i = 0; i < rueCollectionItems.Count; ++i)
            {
                collectionItems.Add(rueCollectionItems[i]);
            }
            for (int i = 0; i < qdCollectionItems.Count; ++i)
            {
                collectionItems.Add(qdCollectionItems[i]);
            }
        }

        /// <summary>
        /// Preselects the project and sub-project ids stored under the RUH settings keys, if they
        /// are still in the current lists. SetProjectSelection fills currentSubProjects first, and
        /// the sub-project is looked up there.
        /// </summary>
        private void ApplyCachedData()
        {
            var projectId = Settings.Instance.RUHLastProjectId;
            var subProjectId = Settings.Instance.RUHLastSubProjectId;
            // Projects builds a new collection on each read, but from the same project and order
            // objects unless the cache changed in between. So IndexOf on a second read finds the
            // object that FirstOrDefault returned.
            var project = Projects.FirstOrDefault(x => x.Id == projectId);
            if (project != null)
            {
                var index = Projects.IndexOf(project);
                if (index > -1)
                {
                    SetProjectSelection(index);
                    if (currentSubProjects.Count > 0)
                    {
                        var subProject = currentSubProjects.FirstOrDefault(x => x.Id == subProjectId);
                        if (subProject != null)
                        {
                            var subIndex = currentSubProjects.IndexOf(subProject);
                            if (subIndex > -1)
                            {
                                SetSubProjectSelection(subIndex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selected-id callback of the project lookup. It returns -1 when there is no report or no
        /// project.
        /// </summary>
        private int GetSelectedProjectId()
        {
            if (currentItem == null)
            {
                return -1;
            }
            if (currentItem.Project != null)
            {
                return currentItem.Project.Id;
            }
            return -1;
        }

        private int GetSelectedSubProjectId()
        {
            if (currentItem == null)
            {
                return -1;
            }
            if (currentItem.SubProject != null)
            {
                return currentItem.SubProject.Id;
            }
            return -1;
        }

        /// <summary>
        /// Posts a message to the open report's chat (ChatId for QD, Id for RUE), then reloads the
        /// whole message list and count and refreshes the comments control.
        /// </summary>
        public async Task<BaseResult> AppendMessageAsync(string message)
        {
            var result = new BaseResult();
            var chatId = currentItem.ReportType == ReportType.QD ? currentItem.ChatId : currentItem.Id;
            result = currentItem.ReportType == ReportType.QD ? await dManager.AppendQDReportMessageAsync(chatId, message) : await dManager.AppendRUHReportMessageAsync(chatId, message);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // Messages are cleared before the reload, so a failed reload leaves the list empty
                // until the next successful fetch.
                currentItem.Messages.Clear();
                var messagesResult = currentItem.ReportType == ReportType.QD ? await dManager.GetQDReportMessagesAsync(chatId) : await dManager.GetRUHReportMessagesAsync(chatId);
                if (messagesResult.StatusCode == HttpStatusCode.OK)
                {
                    currentItem.Messages.AddRange(messagesResult.Items);
                    currentItem.MessageCount = messagesResult.Items.Count;
                    commentControlDataModel.NotifyItemsChanged();
                }
                else
                {
                    // Ambiguous here means the message was posted but the list could not be
                    // reloaded.
                    result.StatusCode = HttpStatusCode.Ambiguous;
                    result.Error = messagesResult.Error;
                    result.Title = messagesResult.Title;
                }
            }
            return result;
        }

        /// <summary>
        /// Turns the id-based data of a saved report into the objects the controls show: the
        /// selected project, the sub-project, each choice list value and the map position.
        /// </summary>
        private void ApplyData()
        {
            var index = 0;
            // index stays 0 and no selection is made when the report's project is not in the
            // current list. GetProjectDisplayValue then falls back to ProjectName.
            var project = Projects.FirstOrDefault(x => x.Id == currentItem.ProjectId);
            if (project != null)
            {
                index = Projects.IndexOf(project);
                SetProjectSelection(index);
            }

            // currentSubProjects was just filled by SetProjectSelection. Both sub-project controls
            // are disabled because a saved report cannot change them.
            var subProject = currentSubProjects.FirstOrDefault(x => x.Id == currentItem.SubProjectId);
            if (subProject != null)
            {
                currentItem.SubProject = subProject as SubProject;
            }
            subProjectControlDataModel.IsEnabled = false;
            subProjectControlDataModel.NotifyItemsChanged();

            // Concerning, EventType and WorkOperation hold one value, so only Values[0] is used.
            // For example, Values [5, 9] resolves to the item with Id 5.
            var controlData = currentItem.ControlsData.FirstOrDefault(x => x.Type == RUHValueType.QDConcerning);
            if (controlData != null)
            {
                if (controlData.Values != null && controlData.Values.Count > 0)
                {
                    currentItem.Concerning = qdCollectionItems.FirstOrDefault(x => x.Id == controlData.Values[0]);
                }
            }

            // Causes, RelatesTo and EventCauses/EventInvolved can hold several values, and each id
            // is looked up and added in the stored order.
            controlData = currentItem.ControlsData.FirstOrDefault(x => x.Type == RUHValueType.QDCause);
            if (controlData != null)
            {
                if (controlData.Values != null && controlData.Values.Count > 0)
                {
                    for (int i = 0; i < controlData.Values.Count; ++i)
                    {
                        currentItem.Causes.Add(qdCollectionItems.FirstOrDefault(x => x.Id == controlData.Values[i]));
                    }
                }
            }

            controlData = currentItem.ControlsData.FirstOrDefault(x => x.Type == RUHValueType.QDRelatesTo);
            if (controlData != null)
            {
                if (controlData.Values != null && controlData.Values.Count > 0)
                {
                    for (int i = 0; i < controlData.Values.Count; ++i)
                    {
                        currentItem.RelatesTo.Add(qdCollectionItems.FirstOrDefault(x => x.Id == controlData.Values[i]));
                    }
                }
            }

            controlData = currentItem.ControlsData.FirstOrDefault(x => x.Type == RUHValueType.RUEEventType);
            if (controlData != null)
            {
                if (controlData.Values != null && controlData.Values.Count > 0)
                {
                    currentItem.EventType = rueCollectionItems.FirstOrDefault(x => x.Id == controlData.Values[0]);
                }
            }

            controlData = currentItem.ControlsData.FirstOrDefault(x => x.Type == RUHValueType.RUEEventInvolved);
            if (controlData != null)
            {
                if (controlData.Values != null && controlData.Values.Count > 0)
                {
                    for (int i = 0; i < controlData.Values.Count; ++i)
                    {
                        currentItem.EventInvolved.Add(rueCollectionItems.FirstOrDefault(x => x.Id == controlData.Values[i]));
                    }
                }
            }

            controlData = currentItem.ControlsData.FirstOrDefault(x => x.Type == RUHValueType.RUECauseOfEvent);
            if (controlData != null)
            {
                if (controlData.Values != null && controlData.Values.Count > 0)
                {
                    for (int i = 0; i < controlData.Values.Count; ++i)
                    {
                        currentItem.EventCauses.Add(rueCollectionItems.FirstOrDefault(x => x.Id == controlData.Values[i]));
                    }
                }
            }

            controlData = currentItem.ControlsData.FirstOrDefault(x => x.Type == RUHValueType.RUEWorkOperation);
            if (controlData != null)
            {
                if (controlData.Values != null && controlData.Values.Count > 0)
                {
                    currentItem.WorkOperation = rueCollectionItems.FirstOrDefault(x => x.Id == controlData.Values[0]);
                }
            }
            // A position is set only when both latitude and longitude are present.
            if (currentItem.Lat != null)
            {
                if (currentItem.Lon != null)
                {
                    currentItem.Position = new LocationPoint { Lat = (double)currentItem.Lat, Lon = (double)currentItem.Lon };
                }
            }
        }

        /// <summary>
        /// For a new report: validates, saves, stores the last used project and sub-project, then
        /// uploads local photos. For a saved report only the photo upload runs. A photo failure
        /// changes the result to that status but keeps the saved report.
        /// </summary>
        public async Task<RUHSaveResult> SaveCurrentItemAsync()
        {
            var saveResult = new RUHSaveResult { StatusCode = HttpStatusCode.OK };
            var imageResults = new List<BaseResult>();
            IControlDataModel errorModel = null;
            var currentId = currentItem.Id;
            var attachmentId = currentItem.ReportType == ReportType.QD ? currentItem.AttachmentId : currentItem.Id;
            // Recorded before the save assigns an id, so OrigId tells callers whether this save
            // created the report.
            origId = currentId;

            // Photos are uploaded at once for saved reports. For new ones, only after the server
            // accepts the report and returns its id.
            var allowImageSaving = currentId > 0;
            var newReport = false;
            if (currentId == 0)
            {
                newReport = true;
                var message = string.Empty;
                // Local validation stops at the first failing control, marks it with the message
                // and returns without contacting the server.
                errorModel = ValidateInput(out message);
                if (errorModel != null)
                {
                    errorModel.SetAlarm(message, errorModel.LabelKey, true);
                    saveResult.StatusCode = HttpStatusCode.ExpectationFailed;
                    return saveResult;
                }

                saveResult = currentItem.ReportType == ReportType.QD ? await DataManager.SaveQDReportAsync(currentItem) : await DataManager.SaveRUHReportAsync(currentItem);

                if (saveResult.StatusCode == HttpStatusCode.OK)
                {
                    // An HTTP OK can still carry a validation code in Result. Any value other than
                    // Success means the server rejected a field.
                    var qdValRes = saveResult.Result;
                    if (qdValRes != (int)QDValidationResult.Success)
                    {
                        saveResult.StatusCode = HttpStatusCode.ExpectationFailed;
                        var cType = RUHControlType.Nothing;
                        // For RUE, only the Description code goes through the mapping table. Other
                        // codes are cast straight to RUHControlType, so their numbers are taken as
                        // control type values.
                        if (currentItem.ReportType == ReportType.RUE)
                        {
                            if (qdValRes == (int)QDValidationResult.Description)
                            {
                                cType = (RUHControlType)MapErrorToControlType((QDValidationResult)qdValRes);
                            }
                            else
                            {
                                cType = (RUHControlType)qdValRes;
                            }
                        }
                        else if (currentItem.ReportType == ReportType.QD)
                        {
                            cType = MapErrorToControlType((QDValidationResult)qdValRes);
                        }
                        // The alarm goes on the project or sub-project lookup when its Type
                        // matches, and otherwise on the first form control of that type. Undefined
                        // values and Nothing get no alarm.
                        if (Enum.IsDefined(typeof(RUHControlType), cType) && cType != RUHControlType.Nothing)
                        {
                            if (projectControlDataModel.Type == cType)
                            {
                                projectControlDataModel.SetAlarm(saveResult.Error);
                            }
                            else if (subProjectControlDataModel.Type == cType)
                            {
                                subProjectControlDataModel.SetAlarm(saveResult.Error);
                            }
                            else
                            {
                                var errorControl = dynamicSectionDataModels.FirstOrDefault(x => x.Type == cType);
                                if (errorControl != null)
                                {
                                    errorControl.SetAlarm(saveResult.Error);
                                }
                            }
                        }
                    }
                    else
                    {
                        // QD photos attach to the returned attachment id and RUE photos to the
                        // saved report id.
                        attachmentId = currentItem.ReportType == ReportType.QD ? saveResult.AttachmentId : saveResult.SavedId;
                        currentItem.Id = (int)saveResult.SavedId;
                        // The last used ids are stored per report type, and only for a newly
                        // created report when not impersonating.
                        if (origId == 0 && !Settings.Instance.IsImpersonated)
                        {
                            if (currentItem.ReportType == ReportType.RUE)
                            {
                                Settings.Instance.RUHLastProjectId = currentItem.Project.Id;
                            }
                            else
                            {
                                Settings.Instance.QDLastProjectId = currentItem.Project.Id;
                            }
                            if (currentItem.SubProject != null)
                            {
                                if (currentItem.ReportType == ReportType.RUE)
                                {
                                    Settings.Instance.RUHLastSubProjectId = currentItem.SubProject.Id;
                                }
                                else
                                {
                                    Settings.Instance.QDLastSubProjectId = currentItem.SubProject.Id;
                                }
                            }
                        }

                        allowImageSaving = true;
                    }
                }
            }
            // Photos are skipped while offline. They keep their Local status, so a later save of
            // the now saved report can upload them.
            if (allowImageSaving && !IsOffline)
            {
                imageResults = await UploadImagesAsync(new int[] { attachmentId }, newReport, currentItem.ReportType);
            }

            // Only the first failed photo result is reported. Its status replaces OK, and the text
            // says the report succeeded but photos failed.
            var firstError = imageResults.FirstOrDefault(x => x.StatusCode != HttpStatusCode.OK);
            if (firstError != null)
            {
                saveResult.StatusCode = firstError.StatusCode;
                saveResult.Error = StringService.Success + " " + StringService.HoweverErrorsWithImagesOccured;
                saveResult.Title = StringService.Error;
            }

            return saveResult;
        }

        /// <summary>
        /// Maps a server validation code to the control type that should show the error. Codes not
        /// listed map to Nothing, which gets no alarm.
        /// </summary>
        private RUHControlType MapErrorToControlType(QDValidationResult qdValRes)
        {
            var controlTypeMapping = RUHControlType.Nothing;
            switch (qdValRes)
            {
                case QDValidationResult.Description:
                    {
                        controlTypeMapping = RUHControlType.Description;
                        break;
                    }
                case QDValidationResult.Concerning:
                    {
                        controlTypeMapping = RUHControlType.Concerning;
                        break;
                    }
                case QDValidationResult.RelatesTo:
                    {
                        controlTypeMapping = RUHControlType.RelatesTo;
                        break;
                    }
                case QDValidationResult.Cause:
                    {
                        controlTypeMapping = RUHControlType.Cause;
                        break;
                    }
                case QDValidationResult.ImmediateMeasures:
                    {
                        controlTypeMapping = RUHControlType.ImmediateMeasures;
                        break;
                    }
                case QDValidationResult.Severity:
                    {
                        controlTypeMapping = RUHControlType.Severity;
                        break;
                    }
                case QDValidationResult.Project:
                    {
                        controlTypeMapping = RUHControlType.Project;
                        break;
                    }
                case QDValidationResult.SubProject:
                    {
                        controlTypeMapping = RUHControlType.SubProject;
                        break;
                    }
                case QDValidationResult.Title:
                    {
                        controlTypeMapping = RUHControlType.Title;
                        break;
                    }
            }
            return controlTypeMapping;
        }

        /// <summary>
        /// Uploads every photo of currentItem that is not yet on the server, attaching it to the
        /// given ids, and returns one result per upload attempted. Photos whose bytes cannot be
        /// read are skipped without a result.
        /// </summary>
        private async Task<List<BaseResult>> UploadImagesAsync(int[] ids, bool? newReport = null, ReportType reportType = ReportType.RUE)
        {
            var galleryResult = new ImagesResult();
            galleryResult.StatusCode = HttpStatusCode.OK;
            var results = new List<BaseResult>();
            for (int i = 0; i < currentItem.Images.Count; ++i)
            {
                var imgMetaData = currentItem.Images[i];
                if (imgMetaData.Status != ImageStatus.Web)
                {
                    var bytes = await MediaService.GetBytesAsync(imgMetaData.Url, default(string[]));

                    if (bytes != null)
                    {
                        // The first argument is one fixed value for QD and another for RUE. The
                        // photo's location data, URL, road reference and time are passed along,
                        // and newReport tells the server whether the report was just created.
                        var dto = new ImageDTO(reportType == ReportType.QD ? 23 : 21,
                                default(int?), default(int?), default(int?), default(int?),
                                imgMetaData.Latitude, imgMetaData.Longitude, imgMetaData.Altitude, imgMetaData.Accuracy,
                                imgMetaData.Url, string.Empty, newReport, imgMetaData.RoadReference, imgMetaData.DateTimeStr);
                        galleryResult = await dManager.UploadImageAsync(bytes, ids, dto);
                        if (galleryResult.StatusCode == HttpStatusCode.OK)
                        {
                            // After a successful upload the local file is deleted, and the photo
                            // then points at the server copy.
                            if (!IsOffline)
                            {
                                var localFilePath = imgMetaData.Url;
                                MediaService.DeleteImageFile(localFilePath);
                            }
                            imgMetaData.Status = ImageStatus.Web;
                            // A returned URL wrapped in quotes is unwrapped. For example, the text
                            // "x" with its quotes becomes x, because the first and last characters
                            // are dropped.
                            imgMetaData.Url = galleryResult.Urls[0].StartsWith("\"") ? galleryResult.Urls[0].Substring(1, galleryResult.Urls[0].Length - 2) : galleryResult.Urls[0];
                        }
                        else
                        {
                            imgMetaData.Status = ImageStatus.Fail;
                        }
                        results.Add(galleryResult);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Checks the controls in on-screen priority and returns the first one that fails, with its
        /// message: event date, project, sub-project, then the required template controls in sorted
        /// order. It returns null when all of them pass.
        /// </summary>
        private IControlDataModel ValidateInput(out string message)
        {
            message = string.Empty;
            if (!eventDateControlDataModel.Validate(ref message))
            {
                return eventDateControlDataModel;
            }
            if (!projectControlDataModel.Validate(ref message))
            {
                return projectControlDataModel;
            }
            // The sub-project is checked only when it is required and the chosen project actually
            // has sub-projects.
            if (subProjectControlDataModel.IsRequired && subProjectControlDataModel.Items.Count > 0 && !subProjectControlDataModel.Validate(ref message))
            {
                return subProjectControlDataModel;
            }
            for (int i = 0; i < dynamicSectionDataModels.Count; ++i)
            {
                if (dynamicSectionDataModels[i].IsRequired && !dynamicSectionDataModels[i].Validate(ref message))
                {
                    return dynamicSectionDataModels[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Leaves the open report. Unsaved changes without force return Ambiguous so the caller can
        /// ask for confirmation. preserveCurrent reloads the report or starts a blank one of the
        /// same type instead of dropping it.
        /// </summary>
        public async Task<BaseResult> CancelCurrentItemAsync(bool force = false, bool preserveCurrent = false)
        {
            var results = new BaseResult() { StatusCode = HttpStatusCode.OK };
            if (currentItem == null)
            {
                return results;
            }
            if (!force)
            {
                if (!currentItem.Equals())
                {
                    results.StatusCode = HttpStatusCode.Ambiguous;
                    results.Title = StringService.Warning;
                    results.Error = StringService.RegisterNotSaved;
                    return results;
                }
            }
            else
            {
                // Remove any local Images that has not been uploaded
                foreach (var imgd in currentItem.Images)
                {
                    if (imgd.Status == ImageStatus.Local || imgd.Status == ImageStatus.Fail)
                    {
                        MediaService.DeleteImageFile(imgd.LocalUrl);
                    }
                }
            }

            // A saved report is reloaded from backup's id, which drops the edits. An unsaved one
            // is replaced by a fresh template.
            if (preserveCurrent)
            {
                if (currentItem.Id > 0)
                {
                    results = await SetCurrentItemAsync(backup);
                }
                else
                {
                    results = await CreateNewAsync(currentItem.ReportType);
                }
            }
            else
            {
                // Dropping the report makes the property callbacks and push handlers see no
                // current item.
                currentItem = null;
                CurrentReportId = 0;
            }

            return results;
        }

        /// <summary>
        /// Skips the call when projects are already loaded unless forced. On success it only clears
        /// the local list, and the Projects getter then rebuilds it from cache.Projects on the next
        /// read, which the property change triggers.
        /// </summary>
        public async Task<BaseResult> GetProjectsAsync(bool force = false)
        {
            Loading = true;
            var projectsResult = new ProjectsResult();
            if (projects.Count > 0 && force == false)
            {
                Loading = false;
                projectsResult.StatusCode = HttpStatusCode.OK;
                return projectsResult;
            }

            projectsResult = await cache.GetProjectsAsync(false);
            if (projectsResult.StatusCode == HttpStatusCode.OK)
            {
                projects.Clear();
            }
            OnPropertyChanged(nameof(Projects));
            Loading = false;

            return projectsResult;
        }

        /// <summary>
        /// Returns the cached orders unless forced or empty, otherwise refills them from the cache.
        /// </summary>
        public async Task<BaseResult> GetOrdersAsync(bool force = false)
        {
            var ordersResult = new OrderResult();
            if (orders != null && orders.Count > 0 && force == false)
            {
                ordersResult.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                Loading = true;
                ordersResult = await cache.GetOrdersAsync(true);
                if (ordersResult.StatusCode == HttpStatusCode.OK)
                {
                    if (orders == null)
                    {
                        orders = new ObservableCollection<Order>();
                    }
                    else
                    {
                        orders.Clear();
                    }
                    for (int i = 0; i < ordersResult.Items.Count; ++i)
                    {
                        // Order names get a leading asterisk, for example "A" becomes "*A", so
                        // orders stand out among projects in the combined list.
                        ordersResult.Items[i].Name = string.Format("*{0}", ordersResult.Items[i].Name);
                        orders.Add(ordersResult.Items[i]);
                    }
                }
                Loading = false;
            }
            return ordersResult;
        }

        /// <summary>
        /// Loads sub-projects, either only those of one project (projectId &gt; -1) or all of them.
        /// It skips the call when some are loaded and force is false.
        /// </summary>
        public async Task<BaseResult> GetSubprojectsAsync(int projectId = -1, bool force = false)
        {
            var subProjectsResult = new SubProjectsResult();
            if (subProjects != null && subProjects.Count > 0 && force == false)
            {
                Loading = false;
                subProjectsResult.StatusCode = HttpStatusCode.OK;
                return subProjectsResult;
            }

            Loading = true;


            subProjectsResult = await cache.GetSubprojectsAsync(projectId);

            if (subProjectsResult.StatusCode == HttpStatusCode.OK)
            {
                if (projectId > -1)
                {
                    // The matching entries are removed first so the fresh copies from the cache
                    // are not duplicated. i is stepped back after each RemoveAt because the next
                    // item moves into that slot.
                    for (int i = 0; i < subProjects.Count; ++i)
                    {
                        if (subProjects[i].ProjectId == projectId)
                        {
                            subProjects.RemoveAt(i);
                            i--;
                        }
                    }
                    var augSubProj = cache.SubProjects?.Where(x => x.ProjectId == projectId);
                    foreach (var subProj in augSubProj)
                    {
                        subProjects.Add(subProj);
                    }

                }
                else
                {
                    subProjects.Clear();
                    subProjects = new ObservableCollection<SubProject>(cache.SubProjects);
                }
                syncTimeSubProjects = cache.SyncTimeSubProject;
                // Both derived sub-project lists are emptied so their Prepare or Get methods
                // rebuild them from the new subProjects.
                if (currentSubProjects != null)
                {
                    currentSubProjects.Clear();
                }
                if (currentFilterSubProjects != null)
                {
                    currentFilterSubProjects.Clear();
                }
            }
            OnPropertyChanged(nameof(Projects));
            Loading = false;

            return subProjectsResult;
        }

        /// <summary>
        /// Fills the RUE choice list from the server unless it is already loaded and not forced.
        /// </summary>
        public async Task<BaseResult> GetRUHListItemsAsync(bool force = false)
        {
            var ruheResult = new RUHCollectionResult();
            if (rueCollectionItems != null && rueCollectionItems.Count > 0 && force == false)
            {
                ruheResult.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                ruheResult = await DataManager.GetRUHCollectionAsync();
                if (ruheResult.StatusCode == HttpStatusCode.OK)
                {
                    if (rueCollectionItems == null)
                    {
                        rueCollectionItems = new ObservableCollection<RUHListItem>();
                    }
                    else
                    {
                        rueCollectionItems.Clear();
                    }

                    for (int i = 0; i < ruheResult.Items.Count; ++i)
                    {
                        rueCollectionItems.Add(ruheResult.Items[i]);
                    }
                }
            }

            return ruheResult;
        }

        /// <summary>
        /// Fills the QD choice list. A NotFound answer is treated as a server without QD support:
        /// the flag is cleared and OK is returned, so initialization does not report an error.
        /// </summary>
        public async Task<BaseResult> GetQDListItemsAsync(bool force = false)
        {
            var qdResult = new RUHCollectionResult();
            if (qdCollectionItems != null && qdCollectionItems.Count > 0 && force == false)
            {
                qdResult.StatusCode = HttpStatusCode.OK;
            }
            else
            {
                qdResult = await DataManager.GetQDCollectionAsync();
                if (qdResult.StatusCode == HttpStatusCode.OK)
                {
                    if (qdCollectionItems == null)
                    {
                        qdCollectionItems = new ObservableCollection<RUHListItem>();
                    }
                    else
                    {
                        qdCollectionItems.Clear();
                    }

                    for (int i = 0; i < qdResult.Items.Count; ++i)
                    {
                        qdCollectionItems.Add(qdResult.Items[i]);
                    }
                }
                else if (qdResult.StatusCode == HttpStatusCode.NotFound)
                {
                    haveQD = false;
                    qdResult.StatusCode = HttpStatusCode.OK;
                }
            }

            return qdResult;
        }

        /// <summary>
        /// Returns the display id upper-cased, or an empty string when there is none.
        /// </summary>
        string GetDeviationIdString()
        {
            if (string.IsNullOrEmpty(currentItem.DisplayId))
            {
                return string.Empty;
            }
            return currentItem.DisplayId.ToUpper();
        }

        /// <summary>
        /// Intentionally empty, because the deviation id control is created disabled.
        /// </summary>
        void SetDeviationIdString(string value)
        {
        }

        #endregion

        #region Property handlers

        private DateTime GetEventDate()
        {
            return currentItem.EventTime;
        }

        /// <summary>
        /// Changing the date updates the edited state through TrackChanges.
        /// </summary>
        private void SetEventDate(DateTime dateTime)
        {
            currentItem.EventTime = dateTime;
            TrackChanges();
        }

        private DateTime GetSubmissionDate()
        {
            return currentItem.SubmissionDate;
        }

        private void SetSubmissionDate(DateTime dateTime)
        {
            currentItem.SubmissionDate = dateTime;
        }

        private IList<INamed> PrepareProjects()
        {
            return new ObservableCollection<INamed>(Projects);
        }

        private DateTime syncTimeProjects;

        /// <summary>
        /// Applies the editor's project choice. Index points straight into Projects, with no "All"
        /// entry as in the filter. It refills the sub-project choices from the chosen project and
        /// reports the edit state.
        /// </summary>
        void SetProjectSelection(int index)
        {
            var item = Projects[index];
            var prevId = -1;
            if (currentItem.Project != null)
            {
                prevId = currentItem.Project.Id;
            }
            // The report gets a new Project or Order object carrying only the chosen Id and Name.
            // Choosing an order clears the sub-project, since orders have none.
            if (item.ProjectType == ProjectBaseType.Project)
            {
                currentItem.Project = new Project();
            }
            else
            {
                currentItem.Project = new Order();
                currentItem.SubProject = null;
                currentSubProjects.Clear();
            }
            currentItem.Project.Id = item.Id;
            currentItem.Project.Name = item.Name;
            _currentProjectId = item.Id;
            currentSubProjects.Clear();
            if (currentItem.Project.ProjectType == ProjectBaseType.Project)
            {
                var project = item as Project;
                // The sub-project is kept when the same project is chosen again, as happens when
                // ApplyCachedData or ApplyData reapply a selection.
                if (project.Id != prevId)
                {
                    currentItem.SubProject = null;
                }
                for (int i = 0; i < project.Count; ++i)
                {
                    currentSubProjects.Add(project[i]);
                }
            }
            subProjectControlDataModel.NotifyItemsChanged();
            TrackChanges();
        }

        /// <summary>
        /// For a new report this is the chosen project's name, or null. For a saved report the
        /// server's ProjectName is used when the project could not be matched in the current list.
        /// </summary>
        string GetProjectDisplayValue()
        {
            if (currentItem.Id == 0)
            {
                return currentItem?.Project?.Name;
            }
            else
            {
                if (currentItem?.Project != null)
                {
                    return currentItem?.Project.Name;
                }
                return currentItem.ProjectName;
            }
        }

        /// <summary>
        /// Rebuilds the editor's sub-project choices from subProjects when empty. The lookup is
        /// enabled only for a new report whose project has sub-projects.
        /// </summary>
        private IList<INamed> PrepareSubProjects()
        {
            if (currentSubProjects == null || currentSubProjects.Count == 0)
            {
                currentSubProjects = new ObservableCollection<INamed>(subProjects.Where(x => x.ProjectId == _currentProjectId));
            }
            if (subProjectControlDataModel != null)
            {
                subProjectControlDataModel.IsEnabled = currentSubProjects.Count > 0 && currentItem != null && currentItem.Id == 0;
            }
            return currentSubProjects;
        }

        string GetSubProjectDisplayValue()
        {
            string result = null;
            if (currentItem.Id == 0)
            {
                if (currentItem.SubProject != null)
                {
                    result = currentItem.SubProject.Name;
                }
            }
            else
            {
                result = currentItem.SubProject == null ? currentItem.SubProjectName : currentItem.SubProject.Name;
            }
            return result;
        }

        /// <summary>
        /// -1 clears the sub-project. Any other index points into currentSubProjects, so it must
        /// come from the list PrepareSubProjects returned.
        /// </summary>
        void SetSubProjectSelection(int index)
        {
            if (index == -1)
            {
                currentItem.SubProject = null;
            }
            else
            {
                currentItem.SubProject = currentSubProjects[index] as SubProject;
            }
            TrackChanges();
        }

        /// <summary>
        /// The hint is checked in this order: no project chosen, then no sub-projects available,
        /// then mandatory selection. It is null when none of these apply.
        /// </summary>
        string GetHintSubproject()
        {
            string hint = null;
            if (currentItem.Project == null)
            {
                hint = StringService.SelectProjectFirst;
            }
            else if (currentSubProjects.Count == 0)
            {
                hint = StringService.NoSubprojectsAvailable;
            }
            else if (RegistrationRules.Instance.MandatorySubProjectSelection)
            {
                hint = StringService.Select;
            }
            return hint;
        }

        /// <summary>
        /// index points into the template-filtered Concerning list from FilterCollection, not into
        /// qdCollectionItems. A negative index clears the value.
        /// </summary>
        void SetConcerningSelection(int index)
        {
            if (index < 0)
            {
                currentItem.Concerning = null;
            }
            else
            {
                var list = FilterCollection(RUHValueType.QDConcerning);
                currentItem.Concerning = list[index] as RUHListItem;
            }
            TrackChanges();
        }

        string GetConcerningDisplayValue()
        {
            return currentItem?.Concerning?.Name;
        }

        /// <summary>
        /// Despite the name, this returns the selected item's Id, or -1, like the other selected-id
        /// callbacks passed last to a lookup.
        /// </summary>
        int GetConcerningIndex()
        {
            if (currentItem == null)
            {
                return -1;
            }
            if (currentItem.Concerning != null)
            {
                return currentItem.Concerning.Id;
            }
            return -1;
        }

        void SetEventTypeSelection(int index)
        {
            if (index < 0)
            {
                currentItem.EventType = null;
            }
            else
            {
                var list = FilterCollection(RUHValueType.RUEEventType);
                currentItem.EventType = list[index] as RUHListItem;
            }
            TrackChanges();
        }

        string GetEventTypeDisplayValue()
        {
            return currentItem?.EventType?.Name;
        }

        int GetEventTypeIndex()
        {
            if (currentItem == null)
            {
                return -1;
            }
            if (currentItem.EventType != null)
            {
                return currentItem.EventType.Id;
            }
            return -1;
        }

        void SetDescriptionValue(string value)
        {
            if (currentItem != null)
            {
                currentItem.Description = value;
                TrackChanges();
            }
        }

        string GetDescriptionValue()
        {
            return currentItem?.Description;
        }

        string GetTitleValue()
        {
            return currentItem?.Title;
        }

        void SetTitleValue(string value)
        {
            if (currentItem != null)
            {
                currentItem.Title = value;
                TrackChanges();
            }
        }

        string GetImmediateMeasuresValue()
        {
            return currentItem?.ImmediateMeasuresDescription;
        }

        void SetImmediateMeasuresValue(string value)
        {
            if (currentItem != null)
            {
                currentItem.ImmediateMeasuresDescription = value;
                TrackChanges();
            }
        }

        int GetWorkOperationId()
        {
            if (currentItem == null)
            {
                return -1;
            }
            if (currentItem.WorkOperation != null)
            {
                return currentItem.WorkOperation.Id;
            }
            return -1;
        }

        void SetWorkOperationIndex(int index)
        {
            if (index < 0)
            {
                currentItem.WorkOperation = null;
            }
            else
            {
                var list = FilterCollection(RUHValueType.RUEWorkOperation);
                currentItem.WorkOperation = list[index] as RUHListItem;
            }
            TrackChanges();
        }

        string GetWorkOperationDisplayValue()
        {
            return currentItem?.WorkOperation?.Name;
        }

        /// <summary>
        /// Returns the RUE or QD choice items whose Id is among those the open report's template
        /// allows for this type, in source order. For example, allowed ids [3, 7] with RUE items 1,
        /// 3, 5, 7 give items 3 and 7. A type with no registered ids gives an empty list.
        /// </summary>
        IList<INamed> FilterCollection(RUHValueType type)
        {
            List<int> allowedIds;
            collectionFilters.TryGetValue(type, out allowedIds);
            if (allowedIds == null)
            {
                allowedIds = new List<int>();
            }
            ObservableCollection<RUHListItem> source = null;
            switch (type)
            {
                case RUHValueType.RUEEventType:
                case RUHValueType.RUECauseOfEvent:
                case RUHValueType.RUEEventInvolved:
                case RUHValueType.RUEWorkOperation:
                    {
                        source = rueCollectionItems;
                        break;
                    }
                case RUHValueType.QDConcerning:
                case RUHValueType.QDCause:
                case RUHValueType.QDRelatesTo:
                    {
                        source = qdCollectionItems;
                        break;
                    }
            }
            if (source == null)
            {
                return new ObservableCollection<INamed>();
            }
            return new ObservableCollection<INamed>(source.Where(x => allowedIds.Contains(x.Id)));
        }

        bool GetSubmiAnonymousValue()
        {
            return currentItem.AnonymousSubmission;
        }

        void SetSubmiAnonymousValue(bool value)
        {
            currentItem.AnonymousSubmission = value;
            TrackChanges();
        }

        /// <summary>
        /// Shows the photo count as text, or nothing when there are no photos.
        /// </summary>
        string GetGalleryDisplayValue()
        {
            if (currentItem.Images.Count <= 0)
            {
                return string.Empty;
            }
            return currentItem.Images.Count.ToString();
        }

        IList<ImageMetaData> GetImages()
        {
            return currentItem.Images;
        }

        /// <summary>
        /// New photos are marked Local so UploadImagesAsync picks them up and RemoveImage may
        /// delete them. They are added at the end of the list.
        /// </summary>
        public void AppendImage(ImageMetaData md)
        {
            if (currentItem == null)
            {
                throw new NullReferenceException("CurrentItem has not been set");
            }
            md.Status = ImageStatus.Local;
            currentItem.Images.Insert(currentItem.Images.Count, md);
            TrackChanges();
        }

        /// <summary>
        /// Only photos not yet on the server (Local or Fail) can be removed. Uploaded ones and
        /// out-of-range indexes are ignored.
        /// </summary>
        public void RemoveImage(int index)
        {
            if (index >= 0 && index < currentItem.Images.Count)
            {
                var image = currentItem.Images[index];
                if (image.Status == ImageStatus.Fail || image.Status == ImageStatus.Local)
                {
                    currentItem.Images.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Decides whether the gallery can be left: force restores the photo backup. Otherwise any
        /// difference between the photos and their backup returns Ambiguous, so the caller can
        /// confirm and call again with force.
        /// </summary>
        public BaseResult ResetImages(bool force = false)
        {
            var result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;
            if (currentItem.Images.Count == 0 && currentItem.ImagesBackup.Count == 0)
            {
                return result;
            }
            if (force)
            {
                currentItem.RestoreImagesBackup();
            }
            else
            {
                // Both directions are checked, because Except alone misses photos present only on
                // the other side. For example, a removed photo shows up only in the second check.
                if (currentItem.Images.Except(currentItem.ImagesBackup, new ImageMetaDataComparer()).Count() > 0)
                {
                    result.StatusCode = HttpStatusCode.Ambiguous;
                    result.Title = StringService.AlertInformation;
                    result.Error = StringService.UnsavedMachinesChangesWillBeLost;
                    return result;
                }
                if (currentItem.ImagesBackup.Except(currentItem.Images, new ImageMetaDataComparer()).Count() > 0)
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
        /// Makes the current photos the new backup that ResetImages compares against.
        /// </summary>
        public void SaveImages()
        {
            currentItem.BackupImages();
        }

        /// <summary>
        /// Photos can be added unless there is no report or it is closed.
        /// </summary>
        bool GetAllowAddImage()
        {
            return currentItem != null && currentItem.Status != RUHReportStatus.Closed;
        }

        void SetLocationPoint(LocationPoint point)
        {
            currentItem.Position = point;
            TrackChanges();
        }

        LocationPoint GetLocationPoint()
        {
            return currentItem.Position;
        }

        int GetSeverityValue()
        {
            return currentItem.Severity;
        }

        void SetSeverityValue(int value)
        {
            currentItem.Severity = value;
            TrackChanges();
        }

        /// <summary>
        /// One item shows its name, several show the count ("3" for three) and none shows null. The
        /// three methods below follow the same rule.
        /// </summary>
        string GetEventInvolvedDisplayValue()
        {
            string result = null;
            if (currentItem?.EventInvolved.Count == 1)
            {
                result = currentItem.EventInvolved[0].Name;
            }
            else if (currentItem?.EventInvolved.Count > 1)
            {
                result = currentItem?.EventInvolved.Count.ToString();
            }
            return result;
        }

        string GetEventCausedDisplayValue()
        {
            string result = null;
            if (currentItem?.EventCauses.Count == 1)
            {
                result = currentItem.EventCauses[0].Name;
            }
            else if (currentItem?.EventCauses.Count > 1)
            {
                result = currentItem?.EventCauses.Count.ToString();
            }
            return result;
        }

        string GetRelatesToDisplayValue()
        {
            string result = null;
            if (currentItem?.RelatesTo.Count == 1)
            {
                result = currentItem.RelatesTo[0].Name;
            }
            else if (currentItem?.RelatesTo.Count > 1)
            {
                result = currentItem?.RelatesTo.Count.ToString();
            }
            return result;
        }

        string GetCauseDisplayValue()
        {
            string result = null;
            if (currentItem?.Causes.Count == 1)
            {
                result = currentItem.Causes[0].Name;
            }
            else if (currentItem?.Causes.Count > 1)
            {
                result = currentItem?.Causes.Count.ToString();
            }
            return result;
        }

        /// <summary>
        /// Sets the selection flag on each list item from selectedIds and clears it on the rest, so
        /// flags left from an earlier opening do not remain. The items are the shared objects from
        /// the choice lists, so the flags are set on those.
        /// </summary>
        IList<INamed> PrepareItemsSelection(ref IList<INamed> list, ref int[] selectedIds)
        {
            var hasSelectedItems = selectedIds == null || selectedIds.Length == 0 ? false : true;
            for (int i = 0; i < list.Count; ++i)
            {
                if(hasSelectedItems && selectedIds.Contains(list[i].Id))
                {
                    list[i].LogicAttributeIsSelected = true;
                }
                else
                {
                    list[i].LogicAttributeIsSelected = false;
                }
            }
            TrackChanges();
            return list;
        }

        /// <summary>
        /// Stores a multi-lookup result into the matching list of currentItem, keeping choice-list
        /// order. Single-value types reach no case in the second switch and nothing is stored.
        /// </summary>
        void SaveSelection(List<int> items, RUHValueType type)
        {
            // A result of exactly [-1] stands for the "all" choice and empties the list rather
            // than storing -1.
            var reportAllItemsSelected = items != null && items.Count == 1 && items[0] == -1 ? true : false;
            ObservableCollection<RUHListItem> itemCollection = null;
            switch (type)
            {
                case RUHValueType.RUECauseOfEvent:
                case RUHValueType.RUEEventInvolved:
                case RUHValueType.RUEEventType:
                case RUHValueType.RUEWorkOperation:
                    {
                        itemCollection = rueCollectionItems;
                        break;
                    }
                case RUHValueType.QDCause:
                case RUHValueType.QDConcerning:
                case RUHValueType.QDRelatesTo:
                    {
                        itemCollection = qdCollectionItems;
                        break;
                    }
            }
            if(itemCollection == null)
            {
                return;
            }

            // The filter is lazy and is materialized by ToList only in the case that uses it.
            var seleection = itemCollection.Where(x => items.Contains(x.Id));
            switch (type)
            {
                case RUHValueType.RUECauseOfEvent:
                    {
                        if (reportAllItemsSelected)
                        {
                            currentItem.EventCauses.Clear();
                        }
                        else
                        {
                            currentItem.EventCauses = seleection.ToList();
                        }
                        break;
                    }
                case RUHValueType.RUEEventInvolved:
                    {
                        if (reportAllItemsSelected)
                        {
                            currentItem.EventInvolved.Clear();
                        }
                        else
                        {
                            currentItem.EventInvolved = seleection.ToList();
                        }
                        break;
                    }
                case RUHValueType.QDRelatesTo:
                    {
                        if (reportAllItemsSelected)
                        {
                            currentItem.RelatesTo.Clear();
                        }
                        else
                        {
                            currentItem.RelatesTo = seleection.ToList();
                        }
                        break;
                    }
                case RUHValueType.QDCause:
                    {
                        if (reportAllItemsSelected)
                        {
                            currentItem.Causes.Clear();
                        }
                        else
                        {
                            currentItem.Causes = seleection.ToList();
                        }
                        break;
                    }
            }
        }

        string GetDisplayCommentsCount()
        {
            return currentItem?.MessageCount.ToString();
        }

        IList<RUHReportComment> GetMessages()
        {
            return currentItem.Messages;
        }

        /// <summary>
        /// Comments can be added unless there is no report or it is closed.
        /// </summary>
        bool GetAllowAddComment()
        {
            return currentItem == null ? false : currentItem.Status == RUHReportStatus.Closed ? false : true;
        }

        /// <summary>
        /// Compares currentItem with its baseline and tells listeners through EditStateChanged
        /// whether it has been edited.
        /// </summary>
        private void TrackChanges()
        {
            var equals = currentItem.Equals();
            Track(ref equals);
        }

        void Track(ref bool equals)
        {
            if (EditStateChanged != null)
            {
                var edited = !equals;
                EditStateChanged.Invoke(ref edited);
            }
        }

        /// <summary>
        /// Builds the data model for one template control, wiring its callbacks to currentItem
        /// through the value type captured in vType. It also returns the control's allowed value
        /// ids. Unhandled control types leave both outputs null.
        /// </summary>
        private void GetDataModel(ref ControlPrototype control, out IControlDataModel cdm, out List<int> ids, SeverityType severityType = SeverityType.None)
        {
            ids = null;
            cdm = null;
            var vType = RUHValueType.None;
            if (control.Type != null)
            {
                vType = control.Type.Value;
            }
            switch (control.ControlType)
            {
                case RUHControlType.EventType:
                    {
                        // Single-choice lookups list the filtered items and take the selected
                        // item's Id. CollectionDirty is set so the list is fetched when the
                        // control is first shown.
                        cdm = new CustomLookupControlDataModel(null, () => GetEventTypeDisplayValue(),
                                                    () => FilterCollection(vType),
                                                    index => SetEventTypeSelection(index),
                                                    default(RefreshCallback),
                                                    this,
                                                    default(Func<string>), () => GetEventTypeIndex());
                        (cdm as CustomLookupControlDataModel).CollectionDirty = true;
                        break;
                    }
                case RUHControlType.Concerning:
                    {
                        cdm = new CustomLookupControlDataModel(null, () => GetConcerningDisplayValue(),
                                                    () => FilterCollection(vType),
                                                    index => SetConcerningSelection(index),
                                                    default(RefreshCallback),
                                                    this,
                                                    default(Func<string>), () => GetConcerningIndex());
                        (cdm as CustomLookupControlDataModel).CollectionDirty = true;
                        break;
                    }
                case RUHControlType.RelatesTo:
                    {
                        // Multi-choice lookups mark the report's current values as selected before
                        // returning the list, and save the picked ids through SaveSelection.
                        cdm = new CustomMultiLookupControlDataModel(() => GetRelatesToDisplayValue(),
                                                    () =>
                                                    {
                                                        var list = FilterCollection(vType);
                                                        var selectedIds = currentItem.RelatesTo.Select(x => x.Id).ToArray();
                                                        PrepareItemsSelection(ref list, ref selectedIds);
                                                        return list;
                                                    },
                                                    items => SaveSelection(items, vType),
                                                    default(RefreshCallback),
                                                    this);
                        (cdm as CustomMultiLookupControlDataModel).CollectionDirty = true;
                        break;
                    }
                case RUHControlType.Cause:
                    {
                        cdm = new CustomMultiLookupControlDataModel(() => GetCauseDisplayValue(),
                                                    () =>
                                                    {
                                                        var list = FilterCollection(vType);
                                                        var selectedIds = currentItem.Causes.Select(x => x.Id).ToArray();
                                                        PrepareItemsSelection(ref list, ref selectedIds);
                                                        return list;
                                                    },
                                                    items => SaveSelection(items, vType),
                                                    default(RefreshCallback),
                                                    this);
                        (cdm as CustomMultiLookupControlDataModel).CollectionDirty = true;
                        break;
                    }
                case RUHControlType.EventInvolved:
                    {
                        cdm = new CustomMultiLookupControlDataModel(() => GetEventInvolvedDisplayValue(),
                                                    () =>
                                                    {
                                                        var list = FilterCollection(vType);
                                                        var selectedIds = currentItem.EventInvolved.Select(x => x.Id).ToArray();
                                                        PrepareItemsSelection(ref list, ref selectedIds);
                                                        return list;
                                                    },
                                                    items => SaveSelection(items, vType),
                                                    default(RefreshCallback),
                                                    this);
                        (cdm as CustomMultiLookupControlDataModel).CollectionDirty = true;
                        break;
                    }
                case RUHControlType.CauseOfEvent:
                    {
                        cdm = new CustomMultiLookupControlDataModel(() => GetEventCausedDisplayValue(),
                                                    () =>
                                                    {
                                                        var list = FilterCollection(vType);
                                                        var selectedIds = currentItem.EventCauses.Select(x => x.Id).ToArray();
                                                        PrepareItemsSelection(ref list, ref selectedIds);
                                                        return list;
                                                    },
                                                    items => SaveSelection(items, vType),
                                                    default(RefreshCallback),
                                                    this);
                        (cdm as CustomMultiLookupControlDataModel).CollectionDirty = true;
                        break;
                    }
                case RUHControlType.Severity:
                    {
                        // Severity runs from 1 to 3, or from 1 to 5 for the five-stage type.
                        var minValue = 1;
                        var maxValue = 3;
                        if (severityType == SeverityType.FiveStage)
                        {
                            maxValue = 5;
                        }
                        // The object initializer runs after the constructor, so SeverityType ends
                        // up as the template's type, not the ThreeStage passed in.
                        cdm = new CustomIntegerControlDataModel(value => SetSeverityValue(value), () => GetSeverityValue(), SeverityType.ThreeStage) { MinValue = minValue, MaxValue = maxValue, SeverityType = severityType };
                        break;
                    }
                case RUHControlType.ImmediateMeasures:
                    {
                        cdm = new CustomTextControlDataModel(() => GetImmediateMeasuresValue(), value => SetImmediateMeasuresValue(value));
                        break;
                    }
                case RUHControlType.WorkOperation:
                    {
                        cdm = new CustomLookupControlDataModel(null, () => GetWorkOperationDisplayValue(),
                                            () => FilterCollection(vType),
                                            (index) => SetWorkOperationIndex(index),
                                            default(RefreshCallback),
                                            this,
                                            default(Func<string>),
                                            () => GetWorkOperationId());
                        (cdm as CustomLookupControlDataModel).CollectionDirty = true;
                        break;
                    }
                case RUHControlType.Description:
                    {
                        cdm = new CustomTextControlDataModel(() => GetDescriptionValue(), value => SetDescriptionValue(value));
                        break;
                    }
                case RUHControlType.Title:
                    {
                        // Title input is capped at 50 characters.
                        cdm = new CustomTextControlDataModel(() => GetTitleValue(), value => SetTitleValue(value)) { MaxLength = 50 };
                        break;
                    }
                case RUHControlType.Position:
                    {
                        cdm = new CustomLocationPointControlDataModel(() => GetLocationPoint(), value => SetLocationPoint(value));
                        break;
                    }
                case RUHControlType.SubmitAnonymously:
                    {
                        cdm = new CustomBooleanControlDataModel(value => SetSubmiAnonymousValue(value), () => GetSubmiAnonymousValue());
                        break;
                    }
                case RUHControlType.Photos:
                    {
                        cdm = new CustomGalleryControlDataModel(() => GetGalleryDisplayValue(),
                                                                () => GetImages(),
                                                                image => AppendImage(image),
                                                                index => RemoveImage(index),
                                                                () => SaveImages(),
                                                                force => ResetImages(force),
                                                                () => GetAllowAddImage());
                        break;
                    }
            }
            // Order and Type are copied so the form can be sorted and server errors can be routed
            // to the control.
            if (cdm != null)
            {
                ids = control.Values;
                cdm.Order = control.Order;
                cdm.Type = control.ControlType;
            }
        }

        [Obsolete("do not use it")]
        private void SetEventInvolvedSelection(int index)
        {
            var list = FilterCollection(RUHValueType.RUEEventInvolved);
            if (currentItem?.EventInvolved == null)
            {
                currentItem.EventInvolved = new List<RUHListItem>();
            }
            if (currentItem?.EventInvolved.Count > 0)
            {
                currentItem.EventInvolved[0] = list[index] as RUHListItem;
            }
            else
            {
                currentItem.EventInvolved.Add(list[index] as RUHListItem);
            }
        }

        /// <summary>
        /// Clears every filter field, so the next fetch lists all reports.
        /// </summary>
        public void ResetFilter()
        {
            filter.Project = null;
            filter.SubProject = null;
            filter.ReportType = null;
            filter.ShowClosedOnly = false;
        }

        #endregion

        #region PushListener
        /// <summary>
        /// Reacts to local project or sub-project creation by dropping the cached lists and marking
        /// the affected lookups as needing a reload.
        /// </summary>
        protected override void HandleLocalPush(PushNotification message)
        {
            var pushType = message.Type;

            // The work is posted to the SynchronizationContext member, so the collection changes
            // and notifications run there rather than on the caller's thread.
            SynchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
            {
                // Emptying projects makes the Projects getter rebuild from the cache, and
                // subProjects is replaced with the cache's list.
                projects.Clear();
                currentSubProjects.Clear();
                subProjects.Clear();
                subProjects = new ObservableCollection<SubProject>(cache.SubProjects);
                if (message.Type == NotificationType.ProjectCreated)
                {
                    if (filterProjectControlDataModel != null)
                    {
                        filterProjectControlDataModel.CollectionDirty = true;
                        filterProjectControlDataModel.NotifyItemsChanged();
                    }
                    if (projectControlDataModel != null)
                    {
                        projectControlDataModel.CollectionDirty = true;
                        projectControlDataModel.NotifyItemsChanged();
                    }
                }
                else if (message.Type == NotificationType.SubProjectCreated)
                {
                    if (subProjectControlDataModel != null)
                    {
                        subProjectControlDataModel.CollectionDirty = true;
                        subProjectControlDataModel.NotifyItemsChanged();
                    }
                    if (filterSubProjectControlDataModel != null)
                    {
                        // Reapplying the current filter project selection refills the filter
                        // sub-project choices from the updated project.
                        SetFilterProjectItem(filterProjectControlDataModel.SelectedIndex);
                        filterSubProjectControlDataModel.CollectionDirty = true;
                        filterSubProjectControlDataModel.NotifyItemsChanged();
                    }
                }

                // Passes the notification type on after the lists are refreshed.
                RaisePulseUpdate(ref pushType);

            }), null);
        }

        /// <summary>
        /// Refreshes messages when a comment push arrives for the report that is currently open,
        /// identified by the first id in the push.
        /// </summary>
        protected override async void HandleRemotePush(PushNotification message)
        {
            // Pushes for other reports, or pushes that arrive with no report open, are ignored.
            if (message == null || message.Ids == null || message.Ids.Count == 0 || currentItem == null || currentItem?.Id != message.Ids[0])
            {
                return;
            }

            var pushType = message.Type;
            switch (pushType)
            {
                case NotificationType.RUHNewComment:
                case NotificationType.QDNewComment:
                    {
                        var id = currentItem.ReportType == ReportType.QD ? currentItem.ChatId : currentItem.Id;
                        var result = currentItem.ReportType == ReportType.QD ? await dManager.GetQDReportMessagesAsync(id) : await dManager.GetRUHReportMessagesAsync(id);
                        if (result.StatusCode == HttpStatusCode.OK)
                        {
                            var messages = result.Items;
                            currentItem.Messages.Clear();
                            currentItem.Messages.AddRange(messages);
                            currentItem.MessageCount = messages.Count;
                            // The messages are replaced here, and only the control refresh is
                            // posted to the SynchronizationContext member.
                            SynchronizationContext.Post(new System.Threading.SendOrPostCallback((o) =>
                            {
                                commentControlDataModel.NotifyItemsChanged();

                            }), null);
                        }
                        break;
                    }
            }
        }
        #endregion
    }
}
