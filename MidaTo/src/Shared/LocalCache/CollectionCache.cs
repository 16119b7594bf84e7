/*
 * Keeps one process-wide, in-memory copy of the lookup lists the app shows, such as projects,
 * machines, goods, forms and orders, and keeps them in step with the server. Most Get*Async
 * loaders fetch through ViewModelBase.DataManager, clear and refill the bound collection under a
 * per-collection lock, and stamp a sync time. On their first success they also register a refresh
 * action in the dictionary. StartPulsing runs PulseAsync at once and then on a timer, and
 * PulseAsync reruns the actions of registered collections the server reports as changed and stale.
 * PrefillCollectionsAsync loads the offline-relevant lists together and writes them locally in one
 * pass; outside a prefill, loaders write their own table.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Pulse;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Allowances;
using MidaTo.Shared.Models.Results.Areas;
using MidaTo.Shared.Models.Results.Customers;
using MidaTo.Shared.Models.Results.Departments;
using MidaTo.Shared.Models.Results.Forms;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Results.Goods.Production;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Models.Results.Permissions;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.Tools;
using MidaTo.Shared.Models.Results.WorkDescriptions;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.WorkDescriptions;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Services;
using MidaTo.Shared.ViewModels;

using static MidaTo.Shared.Models.Results.BaseResult;
using PushNotification = MidaTo.Shared.Models.PushNotifications.PushNotification;
using PushNotifications = MidaTo.Shared.Models.PushNotifications;

namespace MidaTo.Shared.LocalCache
{
	/// <summary>
	/// The constructor is protected, so outside code reaches the shared copy through Instance
	/// instead of building its own. The public lists are plain fields, so callers can read or even
	/// replace them directly. Most loaders refill the existing instance in place, so screens bound
	/// to a list keep receiving its change notifications across refreshes.
	/// </summary>
	public class CollectionCache
	{
        #region General methods & Attributes

        /// <summary>
        /// Static lock object used only while Instance creates the single cache. The loaders do not
        /// use it; they lock on the ObjLock of their own dictionary entry instead.
        /// </summary>
        private static object syncRoot = new Object();

        /// <summary>
        /// Built anew each time StartPulsing gets past its guards, and stopped by StopPulsing. A
        /// System.Timers.Timer keeps raising Elapsed every interval until it is stopped, so a
        /// single Start gives a pulse every three minutes for as long as pulsing lasts.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Pulse period in milliseconds: 1000 * 180 = 180000, so the server is checked every three
        /// minutes.
        /// </summary>
        private const int INTERVAL = 1000 * 180;

        /// <summary>
        /// Server-side stamp from the last successful pulse. It stays null until the first pulse
        /// succeeds, and PulseAsync treats null as "first seed" rather than "update".
        /// </summary>
        private DateTimeOffset? LastPulseTime;

        /// <summary>
        /// Device clock when LastPulseTime was received. PulseAsync uses it to move local sync
        /// times onto the server's clock.
        /// </summary>
        private DateTime? LastLocalPulseTime;

        /// <summary>
        /// Lazily created by Instance under syncRoot.
        /// </summary>
        private static CollectionCache instnace;

        /// <summary>
        /// Holds the two built-in production endpoints added by the constructor. After construction
        /// this class only reads it, and its entries are the source that PrepareEndpoints2 copies
        /// into the endpoint picker list.
        /// </summary>
        private List<APIEndPoint> staticEndpoints;

        /// <summary>
        /// Process-wide cache. The null check runs once outside the lock and once inside it, so
        /// only one thread can construct the instance, and later reads skip the lock.
        /// </summary>
        public static CollectionCache Instance
        {
            get
            {
                // This should ensure thread-safety and barebone best performance
                if (instnace == null)
                {
                    lock (syncRoot)
                    {
                        if (instnace == null)
                            instnace = new CollectionCache();
                    }
                }
                return instnace;
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so an endpoint a caller adds to or removes
        /// from it also changes what the next PrepareEndpoints2 call lists after the placeholder.
        /// </summary>
        public List<APIEndPoint> StaticEndpoints
        {
            get
            {
                return staticEndpoints;
            }
        }

        /// <summary>
        /// One entry per collection type that has been loaded at least once. Each entry holds the
        /// refresh action the pulse runs and the sync time it compares against. Clear and
        /// StopPulsing empty it, and the Get*Async methods register entries again on their next
        /// successful load.
        /// </summary>
        Dictionary<CollectionType, CollectionDetails> dictionary = new Dictionary<CollectionType, CollectionDetails>();

        /// <summary>
        /// The null initializers on these fields are overwritten in the constructor before anyone
        /// can read them. Most loaders still test for null before clearing, so a caller that sets
        /// one of these public fields to null gets a new collection on the next successful load
        /// instead of an exception from Clear.
        /// </summary>
        public ObservableCollection<INamed> WorkDescriptions = null;

        public ObservableCollection<WorkDescriptionCategory> WorkDescriptionCategories = null;

        public ObservableCollection<INamed> Departments = null;

        public ObservableCollection<SubProject> SubProjects = null;

        public ObservableCollection<Geofence> Geofences = null;

        public ObservableCollection<INamed> Customers = null;

        public ObservableCollection<INamed> DeviationsReasons = null;

        public ObservableCollection<INamed> DeviationsRelations = null;

        public ObservableCollection<INamed> DeviationsSeverities = null;

        public ObservableCollection<INamed> WeatherTypes = null;

        /// <summary>
        /// A plain List rather than an ObservableCollection, so filling it raises no change
        /// notifications for bound screens. GetID06FiltersAsync clears and refills this same
        /// instance, and Clear leaves it untouched, so filters survive a reset of the cache.
        /// </summary>
        public List<int> ID06Filters = null;

        public ObservableCollection<INamed> WorkHourTypes = null;

        public ObservableCollection<Area> Areas = null;

        public ObservableCollection<INamed> Allowances = null;

        public ObservableCollection<INamed> Wages = null;

        public ObservableCollection<INamed> WageAdditions = null;

        public ObservableCollection<INamed> UnitAdditions = null;

        /// <summary>
        /// Filled by GetWorkPlanAsync from the server's chart items. It is registered with the
        /// pulse under WorkPlans, so a change the server reports reloads it and pushes
        /// WorkPlansPulse to subscribers.
        /// </summary>
        public ObservableCollection<WorkhourItemCompact> WorkPlans = null;

        public ObservableCollection<INamed> DaytimItems = null;

        public ObservableCollection<INamed> MachineCategories = null;

        public ObservableCollection<MidaTo.Shared.Models.Machines.Machine> Machines = null;

        public ObservableCollection<INamed> MachinesParts = null;

        public ObservableCollection<INamed> MachinesErrorTypes = null;

        /// <summary>
        /// GoodsCategories, GoodsUnits, Goods, GoodsFlows and GoodsLocations each have their own
        /// loader and their own dictionary entry. Each is written to the local database when its
        /// type is offline-relevant, the app is online and no prefill is running.
        /// </summary>
        public ObservableCollection<GoodsCategory> GoodsCategories = null;

        public ObservableCollection<GoodsUnit> GoodsUnits = null;

        public ObservableCollection<GoodsItem> Goods = null;

        /// <summary>
        /// Filled through GetLocations, which it shares with ToolsLocations. Any LocationType other
        /// than Tools lands in this list, and only this list is written to the local database by
        /// that loader.
        /// </summary>
        public ObservableCollection<Location> TransportationLocations = null;

        public ObservableCollection<GoodsFlow> GoodsFlows = null;

        public ObservableCollection<GoodsLocation> GoodsLocations = null;

        /// <summary>
        /// Three order lists with separate loaders: GetOrdersAsync() refills AvailableOrders in
        /// place, GetMyOrdersAsync refills MyOrders in place, and GetOrdersAsync(bool) replaces
        /// AllOrders with a new collection. None of the three is registered with the pulse, so they
        /// change only when a caller reloads them.
        /// </summary>
        public ObservableCollection<Order> AvailableOrders = null;

        public ObservableCollection<Order> MyOrders = null;

        public ObservableCollection<Order> AllOrders = null;

        public ObservableCollection<INamed> OrderTypes = null;

        public ObservableCollection<Location> ToolsLocations = null;

        public ObservableCollection<INamed> ToolsCategories = null;

        public ObservableCollection<FormDefinition> FormsDefinitions = null;

        /// <summary>
        /// FormsProjectCategories and FormsMachineCategories are both filled by
        /// GetFormCategoriesAsync, chosen by FormsMode. ProjectsWithTempForms and
        /// MachinesWithTempForms are both filled by GetItemsWithTemporaryFormsAsync in the same
        /// way, each with its own entry and sync time.
        /// </summary>
        public ObservableCollection<FormCategory> FormsProjectCategories = null;

        public ObservableCollection<FormCategory> FormsMachineCategories = null;

        public ObservableCollection<FormCategory> FormsProjects = null;

        public ObservableCollection<FormCategory> ProjectsWithTempForms = null;

        public ObservableCollection<FormCategory> MachinesWithTempForms = null;

        /// <summary>
        /// Dev endpoints received by GetDevUrlsAsync. It starts empty, so until that call succeeds
        /// PrepareEndpoints2 lists only the placeholder and the static endpoints. Clear does not
        /// touch it, so the dev list survives a Clear of the cache.
        /// </summary>
        ObservableCollection<INamed> devUrls = new ObservableCollection<INamed>();

        /// <summary>
        /// Pagesize Is used for calculating how many projects is loaded each time the altk to server is used. Default value is 20;
        /// </summary>
        public int PageSize = 20;

        /// <summary>
        /// Backing field for Projects. GetProjectsAsync, CombineSubProjects, Clear and the database
        /// write all use this field directly, so the Subcontractor filter in the Projects getter
        /// never applies to them.
        /// </summary>
        ObservableCollection<Project> projects = new ObservableCollection<Project>();

        /// <summary>
        /// Every public collection is created here and never left null, so screens can bind to it
        /// before any data arrives. The loaders later clear and refill these same instances.
        /// </summary>
        protected CollectionCache()
        {
            // The built-in endpoints are added here in a fixed order, and PrepareEndpoints2
            // numbers them in that same order. Dev endpoints are not known at this point; they
            // arrive only when GetDevUrlsAsync runs.
            staticEndpoints = new List<APIEndPoint>();
            staticEndpoints.Add(APIEndPoint.ProductionNorway);
            staticEndpoints.Add(APIEndPoint.ProductionSweden);

            // Replaces the instance created by the field initializer, before any caller can bind
            // to it, so only this instance is ever exposed by a fresh cache.
            projects = new ObservableCollection<Project>();
            WorkDescriptions = new ObservableCollection<INamed>();
            WorkDescriptionCategories = new ObservableCollection<WorkDescriptionCategory>();
            Departments = new ObservableCollection<INamed>();
            SubProjects = new ObservableCollection<SubProject>();
            Geofences = new ObservableCollection<Geofence>();
            Customers = new ObservableCollection<INamed>();
            // The permissions backing field is reset here too, so both Permissions and
            // PermissionsAll return a usable list before the first permission load has happened.
            permissions = new ObservableCollection<INamed>();
            WorkHourTypes = new ObservableCollection<INamed>();
            Areas = new ObservableCollection<Area>();
            Allowances = new ObservableCollection<INamed>();
            Wages = new ObservableCollection<INamed>();
            WageAdditions = new ObservableCollection<INamed>();
            UnitAdditions = new ObservableCollection<INamed>();
            WorkPlans = new ObservableCollection<WorkhourItemCompact>();
            DaytimItems = new ObservableCollection<INamed>();
            AvailableOrders = new ObservableCollection<Order>();
            MyOrders = new ObservableCollection<Order>();
            AllOrders = new ObservableCollection<Order>();
            OrderTypes = new ObservableCollection<INamed>();
            GoodsCategories = new ObservableCollection<GoodsCategory>();
            GoodsUnits = new ObservableCollection<GoodsUnit>();
            Goods = new ObservableCollection<GoodsItem>();
            TransportationLocations = new ObservableCollection<Location>();
            GoodsFlows = new ObservableCollection<GoodsFlow>();
            GoodsLocations = new ObservableCollection<GoodsLocation>();
            MachineCategories = new ObservableCollection<INamed>();
            Machines = new ObservableCollection<MidaTo.Shared.Models.Machines.Machine>();
            MachinesParts = new ObservableCollection<INamed>();
            MachinesErrorTypes = new ObservableCollection<INamed>();
            ToolsLocations = new ObservableCollection<Location>();
            ToolsCategories = new ObservableCollection<INamed>();
            FormsDefinitions = new ObservableCollection<FormDefinition>();
            FormsProjectCategories = new ObservableCollection<FormCategory>();
            FormsMachineCategories = new ObservableCollection<FormCategory>();
            FormsProjects = new ObservableCollection<FormCategory>();
            ProjectsWithTempForms = new ObservableCollection<FormCategory>();
            MachinesWithTempForms = new ObservableCollection<FormCategory>();
            DeviationsReasons = new ObservableCollection<INamed>();
            DeviationsRelations = new ObservableCollection<INamed>();
            DeviationsSeverities = new ObservableCollection<INamed>();
            WeatherTypes = new ObservableCollection<INamed>();
            ID06Filters = new List<int>();

            // Sync times start at construction time. A collection that is registered later is
            // compared against these until its first refresh updates them.
            SyncTimeProject = DateTime.Now;
            // Assigning DateTime.Now to these RefDateTime properties goes through a conversion
            // that RefDateTime defines from DateTime. The plain DateTime sync times for work hour
            // types, machine parts, machine error types, orders and order types are not set here
            // and stay DateTime.MinValue until their loaders succeed.
            SyncTimeSubProject = DateTime.Now;
            SyncTimeWorkDescriptions = DateTime.Now;
            SyncTimeWorkDescriptionCategories = DateTime.Now;
            SyncTimeDepartments = DateTime.Now;
            SyncTimeAllowances = DateTime.Now;
            SyncTimeWages = DateTime.Now;
            SyncTimeDayTimeItems = DateTime.Now;
            SyncTimeMachines = DateTime.Now;
            SyncTimeCustomers = DateTime.Now;
            SyncTimePermissions = DateTime.Now;
            SyncTimeAreas = DateTime.Now;
            SyncTimeWorkPlans = DateTime.Now;
            SyncTimeWageAdditions = DateTime.Now;
            SyncTimeUnitAdditions = DateTime.Now;
            SyncTimeDeviationsRelations = DateTime.Now;
            SyncTimeDeviationsReasons = DateTime.Now;
            SyncTimeDeviationsSeverities = DateTime.Now;
            SyncTimeGoodsCategories = DateTime.Now;
            SyncTimeGoodsUnits = DateTime.Now;
            SyncTimeGoods = DateTime.Now;
            SyncTimeToolsLocations = DateTime.Now;
            SyncTimeTransportationLocations = DateTime.Now;
            SyncTimeGoodsFlows = DateTime.Now;
            SyncTimeGoodsLocations = DateTime.Now;
            SyncTimeToolsCategories = DateTime.Now;
            SyncTimeMachineCategories = DateTime.Now;
            SyncTimeWeatherTypes = DateTime.Now;
            SyncTimeFormsDefinitions = DateTime.Now;
            SyncTimeFormsProjectCategories = DateTime.Now;
            SyncTimeFormsMachineCategories = DateTime.Now;
            SyncTimeFormsProjects = DateTime.Now;
            SyncTimeProjectsWithTempForms = DateTime.Now;
            SyncTimeMachinesWithTempForms = DateTime.Now;
            SyncTimeDepots = DateTime.Now;
            SyncTimeSuppliers = DateTime.Now;
        }

        /// <summary>
        /// Builds the endpoint picker list. Entry 0 is a "Select" placeholder with Id -1 and no
        /// URLs. Each static endpoint gets Id = the list count at insertion, so the two shown
        /// become Ids 1 and 2. Dev URLs from GetDevUrlsAsync follow with the Ids they already have.
        /// </summary>
        public void PrepareEndpoints2(ref ObservableCollection<INamed> items)
        {
            // The list is passed by ref so a null caller variable receives a new instance. An
            // existing one is cleared in place, which keeps any bindings to it.
            if (items == null)
                items = new ObservableCollection<INamed>();
            else
                items.Clear();

            // The placeholder goes in first, and its Id of -1 sets it apart from real endpoints.
            // Its presence is also why numbering starts at 1: Count is already 1 when the first
            // static endpoint is added.
            items.Add(new MidaTo.Shared.Models.APIEndPoint() { Name = ViewModelBase.StringService.Select, Id = -1, Urls = null });

            foreach(APIEndPoint endpoint in staticEndpoints)
            {
                // The static endpoint is not added directly. A new APIEndPoint with a new
                // UrlsCollection is built, so the Id assigned here is set on that new object and
                // not on the shared static entry.
                items.Add(new MidaTo.Shared.Models.APIEndPoint
                {
                    Name = endpoint.Name,
                    Id = items.Count,
                    Urls = new UrlsCollection{ Url = endpoint.Urls.Url, WebUrl = endpoint.Urls.WebUrl, BffUrl = endpoint.Urls.BffUrl }
                });
            }
            // Dev endpoints are added as the very objects held in devUrls, so a caller that edits
            // an entry in the picker list also edits the cached dev list. Their Ids come from the
            // server response unchanged.
            foreach (INamed end in devUrls)
            {
                items.Add(end);
            }
        }


        /// <summary>
        /// Replaces the dev URL list only on HTTP 200. On any other status the previous dev URLs
        /// stay and the failed result is returned to the caller.
        /// </summary>
        public async Task<BaseResult> GetDevUrlsAsync()
        {
            DevUrlsResult result = new DevUrlsResult();
            result = await ViewModelBase.DataManager.GetDevUrlsAsync();
            // Only an HTTP 200 touches devUrls. The Clear before the refill makes the new list
            // replace the old one rather than add to it; the Count test only skips a Clear on a
            // list that is already empty.
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (devUrls.Count > 0)
                    devUrls.Clear();
                // EndPoints is enumerated without a null check, so an OK response must carry a
                // list, even if it is empty. An empty list leaves devUrls empty after the Clear
                // above.
                foreach(APIEndPoint end in result.EndPoints)
                {
                    devUrls.Add(end);
                }
            }
            return result;
        }


        /// <summary>
        /// Resets the list to empty (or creates it when null) and adds no entries.
        /// </summary>
        public void PrepareEndpoints(ref ObservableCollection<INamed> items)
        {
            if (items == null)
                items = new ObservableCollection<INamed>();
            else
                items.Clear();
        }

        /// <summary>
        /// For role 7 the getter builds a new filtered collection on every read. Changes to that
        /// copy do not reach the cache, and it does not follow later refreshes, so callers must
        /// read the property again. Every other role gets the live cached collection.
        /// </summary>
        public ObservableCollection<Project> Projects
        {
            get
            {
                // Settings.Instance.UserObject and its User are dereferenced without null checks,
                // so Projects must only be read after a user object has been set. The role is read
                // on every access, so a role change takes effect on the very next read.
                if (Settings.Instance.UserObject.User.Role == Role.Subcontractor)
                    return PrepareDepartmentProjects();

                // Roles other than Subcontractor get the backing field itself, so the loaders'
                // Clear and Add calls reach screens bound to it without any further work.
                return projects;
            }
            set
            {
                // Replaces the backing field. Later loads clear and refill the new instance, and
                // screens still bound to the old instance stop receiving updates.
                projects = value;
            }
        }

        /// <summary>
        /// Keeps only active projects that are not done. Of those, a project is kept if it lists no
        /// departments or if it lists the user's department. When the user has no department, only
        /// projects with no departments pass.
        /// </summary>
        private ObservableCollection<Project> PrepareDepartmentProjects()
        {
            var departmentProjects = new ObservableCollection<Project>();
            // Nullable department id. When it has no value, the second half of the test below is
            // skipped without calling Contains, so only projects with an empty department list
            // pass.
            var userDeparmentId = Settings.Instance.UserObject.User.DepartmentId;
            var activeProjects = new List<ProjectBase>();
            // The empty list created just above is replaced here. The filter runs over the Project
            // items but stores them as ProjectBase, which is why the loop below casts back with a
            // type test.
            activeProjects = new List<ProjectBase>(projects.Where(x => x.IsActive && !x.IsDone));
            for (int i = 0; i < activeProjects.Count; i++)
            {
                // Every element came from projects, which holds Project items, so this test
                // succeeds for each one; it only restores the Project type for DepartmentsRef and
                // the Add.
                if (activeProjects[i] is Project project)
                {
                    // Example: with user department 5, a project with DepartmentsRef [3, 5]
                    // passes, one with [3] is dropped, and one with an empty list passes for every
                    // user, including a user without a department.
                    if (project.DepartmentsRef.Count == 0 || (userDeparmentId.HasValue && project.DepartmentsRef.Contains(userDeparmentId.Value)))
                    {
                        departmentProjects.Add(project);
                        continue;
                    }
                }
            }

            // A new collection is built on every call, so two reads of Projects give two different
            // instances holding the same project objects.
            return departmentProjects;
        }

        ObservableCollection<INamed> permissions = new ObservableCollection<INamed>();

        /// <summary>
        /// Returns a new filtered copy: only UserPermission items whose Role is not 7 and that are
        /// not Inactive. Items of any other INamed type are dropped. Use PermissionsAll for the
        /// live, unfiltered list.
        /// </summary>
        public ObservableCollection<INamed> Permissions
        {
            get
            {
                // The pattern variable userP is assigned only when the type test succeeds, and
                // because && short-circuits, !userP.Inactive runs only for UserPermission items,
                // so other items are dropped instead of throwing. Example: an active permission
                // with Role Subcontractor is dropped, and an active one with any other role is
                // kept.
                return new ObservableCollection<INamed>(permissions.Where(t => (t is UserPermission userP && userP.Role != Role.Subcontractor) && !userP.Inactive));
            }
            set
            {
                // Replaces the backing list that PermissionsAll returns and that
                // GetUserPermissionsAsync refills, so later loads go into the new instance.
                permissions = value;
            }
        }

         /// <summary>
         /// Gives the live backing list, including Subcontractor and inactive permissions. It is
         /// the same list GetUserPermissionsAsync refills and writes to the local database, so a
         /// screen bound here sees every refresh.
         /// </summary>
         public ObservableCollection<INamed> PermissionsAll
        {
            get
            {
                return permissions;
            }
        }


        /// <summary>
        /// Most sync times are RefDateTime because the same object is stored in the dictionary
        /// entry's SyncTime. Calling Update on it changes the time the pulse reads. Assigning a new
        /// value to the property does not reach an entry registered earlier.
        /// </summary>
        public RefDateTime SyncTimeProject { get; internal set; }

        public RefDateTime SyncTimeSubProject { get; internal set; }

        public RefDateTime SyncTimeWorkDescriptions { get; internal set; }

        public RefDateTime SyncTimeWorkDescriptionCategories { get; internal set; }

        public RefDateTime SyncTimeDepartments { get; internal set; }

        public RefDateTime SyncTimeCustomers { get; internal set; }

        public RefDateTime SyncTimePermissions { get; internal set; }

        public RefDateTime SyncTimeDeviationsReasons { get; internal set; }

        public RefDateTime SyncTimeDeviationsRelations { get; internal set; }

        public RefDateTime SyncTimeDeviationsSeverities { get; internal set; }

        public RefDateTime SyncTimeWeatherTypes { get; internal set; }

        /// <summary>
        /// A plain DateTime that no dictionary entry shares, since work hour types never register
        /// with the pulse. The constructor and Clear do not set it, so it keeps DateTime.MinValue
        /// until GetWorkHourTypesAsync succeeds.
        /// </summary>
        public DateTime SyncTimeWorkHourTypes { get; internal set; }

        public RefDateTime SyncTimeAreas { get; internal set; }

        public RefDateTime SyncTimeAllowances { get; internal set; }

        public RefDateTime SyncTimeWages { get; internal set; }

        public RefDateTime SyncTimeDayTimeItems { get; internal set; }

        public RefDateTime SyncTimeWageAdditions { get; internal set; }

        public RefDateTime SyncTimeUnitAdditions { get; internal set; }

        public RefDateTime SyncTimeWorkPlans { get; internal set; }

        public RefDateTime SyncTimeMachineCategories { get; internal set; }

        public RefDateTime SyncTimeMachines { get; internal set; }

        /// <summary>
        /// Machine parts and machine error types also use plain DateTimes that only their own
        /// loaders set, and only on success. Neither collection is registered with the pulse, so
        /// nothing compares against these values.
        /// </summary>
        public DateTime SyncTimeMachinesParts { get; internal set; }

        public DateTime SyncTimeMachinesErrorTypes { get; internal set; }

        public RefDateTime SyncTimeGoodsCategories { get; internal set; }

        public RefDateTime SyncTimeGoodsUnits { get; internal set; }

        public RefDateTime SyncTimeGoods { get; internal set; }

        public RefDateTime SyncTimeTransportationLocations { get; internal set; }

        public RefDateTime SyncTimeGoodsFlows { get; internal set; }

        public RefDateTime SyncTimeGoodsLocations { get; internal set; }

        /// <summary>
        /// The order sync times are plain DateTimes written by the order loaders after a successful
        /// fill. GetOrdersAsync(bool), which replaces AllOrders, sets none of them.
        /// </summary>
        public DateTime SyncTimeAvailableOrders { get; internal set; }

        public DateTime SyncTimeMyOrders { get; internal set; }

        public DateTime SyncTimeOrderTypes { get; internal set; }

        public RefDateTime SyncTimeToolsLocations{ get; internal set; }

        public RefDateTime SyncTimeToolsCategories { get; internal set; }

        public RefDateTime SyncTimeDepots { get; internal set; }

        public RefDateTime SyncTimeSuppliers { get; internal set; }

        public RefDateTime SyncTimeFormsDefinitions { get; internal set; }

        public RefDateTime SyncTimeFormsProjectCategories { get; internal set; }

        public RefDateTime SyncTimeFormsMachineCategories { get; internal set; }

        public RefDateTime SyncTimeFormsProjects { get; internal set; }

        public RefDateTime SyncTimeProjectsWithTempForms { get; internal set; }

        public RefDateTime SyncTimeMachinesWithTempForms { get; internal set; }
        
        /// <summary>
        /// Resets the cache, for example for another login. Projects are emptied of their children
        /// before the list is cleared. The dictionary is cleared before new sync-time objects are
        /// assigned, so entries registered later capture the new objects.
        /// </summary>
        public void Clear()
        {
            // Forgetting the tracked types makes the next PrefillCollectionsAsync decide again
            // which collections are offline-relevant.
            if (collections == null)
                collections = new List<CollectionType>();
            else
                collections.Clear();

            // Each project is itself a collection of subprojects, so its children are cleared
            // first.
            if (projects.Count > 0)
            {
                // Clearing each project in place also empties the subproject lists that screens
                // reach through those same Project objects, not just the cache's own view of them.
                for (int c = 0; c < projects.Count; c++)
                    projects[c].Clear();
                projects.Clear();
            }

            // Each list is emptied in place rather than replaced, so bindings stay attached and
            // simply see empty lists. The Count tests skip lists that are already empty, because
            // ObservableCollection.Clear raises a reset notification even when nothing is removed.
            if (WorkDescriptions.Count > 0)
                WorkDescriptions.Clear();
            if (Areas.Count > 0)
                Areas.Clear();
            if (Allowances.Count > 0)
                Allowances.Clear();
            if (Departments.Count > 0)
                Departments.Clear();
            if (SubProjects.Count > 0)
                SubProjects.Clear();
            if (Geofences.Count > 0)
                Geofences.Clear();
            if (WorkHourTypes.Count > 0)
                WorkHourTypes.Clear();
            if (Wages.Count > 0)
                Wages.Clear();
            if (UnitAdditions.Count > 0)
                UnitAdditions.Clear();
            if (WageAdditions.Count > 0)
                WageAdditions.Clear();
            if (DaytimItems.Count > 0)
                DaytimItems.Clear();
            if (OrderTypes.Count > 0)
                OrderTypes.Clear();
            if (Customers.Count > 0)
                Customers.Clear();
            // The private field is cleared rather than the Permissions property, whose getter
            // returns a filtered copy that would not reach the cache.
            if (permissions.Count > 0)
                permissions.Clear();
            if (AvailableOrders.Count > 0)
                AvailableOrders.Clear();
            if (MyOrders.Count > 0)
                MyOrders.Clear();
            if (AllOrders.Count > 0)
                AllOrders.Clear();
            if (GoodsCategories.Count > 0)
                GoodsCategories.Clear();
            if (GoodsUnits.Count > 0)
                GoodsUnits.Clear();
            if (Goods.Count > 0)
                Goods.Clear();
            if (GoodsFlows.Count > 0)
                GoodsFlows.Clear();
            if (GoodsLocations.Count > 0)
                GoodsLocations.Clear();
            if (TransportationLocations.Count > 0)
                TransportationLocations.Clear();
            if (MachineCategories.Count > 0)
                MachineCategories.Clear();
            if (Machines.Count > 0)
                Machines.Clear();
            if (MachinesParts.Count > 0)
                MachinesParts.Clear();
            if (MachinesErrorTypes.Count > 0)
                MachinesErrorTypes.Clear();
            if (ToolsLocations.Count > 0)
                ToolsLocations.Clear();
            if (ToolsCategories.Count > 0)
                ToolsCategories.Clear();
            if (FormsDefinitions.Count > 0)
                FormsDefinitions.Clear();
            if (FormsProjectCategories.Count > 0)
                FormsProjectCategories.Clear();
            if (FormsMachineCategories.Count > 0)
                FormsMachineCategories.Clear();
            if (FormsProjects.Count > 0)
                FormsProjects.Clear();
            if (ProjectsWithTempForms.Count > 0)
                ProjectsWithTempForms.Clear();
            if (MachinesWithTempForms.Count > 0)
                MachinesWithTempForms.Clear();
            if (WorkPlans.Count > 0)
                WorkPlans.Clear();
            if (DeviationsReasons.Count > 0)
                DeviationsReasons.Clear();
            if (DeviationsRelations.Count > 0)
                DeviationsRelations.Clear();
            if (DeviationsSeverities.Count > 0)
                DeviationsSeverities.Clear();
            if (WeatherTypes.Count > 0)
                WeatherTypes.Clear();
            if (WorkDescriptionCategories.Count > 0)
                WorkDescriptionCategories.Clear();

            // With no entries, later pulses return early until loaders register again.
            dictionary.Clear();

            // ID06Filters, the dev URLs, the country list, the pulse stamps, isPulsing and the
            // timer are left as they are, so a running pulse timer keeps firing after a Clear. The
            // plain DateTime sync times also keep their old values.
            SyncTimeProject = DateTime.Now;
            SyncTimeSubProject = DateTime.Now;
            SyncTimeWorkDescriptions = DateTime.Now;
            SyncTimeWorkDescriptionCategories = DateTime.Now;
            SyncTimeDepartments = DateTime.Now;
            SyncTimeAllowances = DateTime.Now;
            SyncTimeWages = DateTime.Now;
            SyncTimeMachines = DateTime.Now;
            SyncTimeCustomers = DateTime.Now;
            SyncTimePermissions = DateTime.Now;
            SyncTimeAreas = DateTime.Now;
            SyncTimeWorkPlans = DateTime.Now;
            SyncTimeWageAdditions = DateTime.Now;
            SyncTimeUnitAdditions = DateTime.Now;
            SyncTimeDeviationsRelations = DateTime.Now;
            SyncTimeDeviationsReasons = DateTime.Now;
            SyncTimeDeviationsSeverities = DateTime.Now;
            SyncTimeGoodsCategories = DateTime.Now;
            SyncTimeGoodsUnits = DateTime.Now;
            SyncTimeGoods = DateTime.Now;
            SyncTimeGoodsFlows = DateTime.Now;
            SyncTimeGoodsLocations = DateTime.Now;
            SyncTimeToolsLocations = DateTime.Now;
            SyncTimeTransportationLocations = DateTime.Now;
            SyncTimeToolsCategories = DateTime.Now;
            SyncTimeMachineCategories = DateTime.Now;
            SyncTimeWeatherTypes = DateTime.Now;
            SyncTimeFormsDefinitions = DateTime.Now;
            SyncTimeFormsProjectCategories = DateTime.Now;
            SyncTimeFormsMachineCategories = DateTime.Now;
            SyncTimeFormsProjects = DateTime.Now;
            SyncTimeProjectsWithTempForms = DateTime.Now;
            SyncTimeMachinesWithTempForms = DateTime.Now;
            SyncTimeDepots = DateTime.Now;
            SyncTimeSuppliers = DateTime.Now;
        }

        /// <summary>
        /// Set by StartPulsing before the first pulse and cleared by StopPulsing, but only when a
        /// timer exists. It is what stops a second StartPulsing call from creating a second timer.
        /// </summary>
        bool isPulsing;

        public bool IsPulsing
        {
            get
            {
                return isPulsing;
            }
        }

        /// <summary>
        /// Offline-relevant types picked by PrefillCollectionsAsync. Loaders test membership here
        /// before writing their own table, so a type that was never picked by a prefill is not
        /// saved locally by its loader, however often it is loaded.
        /// </summary>
        List<CollectionType> collections = new List<CollectionType>();

        /// <summary>
        /// Starts only when the user is logged in, pulsing is not already active, and the app is
        /// online. If the app has gone offline while pulsing, the timer is stopped instead.
        /// </summary>
        public void StartPulsing()
        {
            // Example: logged in, not pulsing and online passes the guard. Already pulsing and now
            // offline stops the timer. Not logged in, or already pulsing while still online,
            // returns with nothing changed.
            if (!Settings.Instance.IsLoggedIn || isPulsing || ViewModelBase.AppState != ApplicationState.Online)
            {
                if (isPulsing && ViewModelBase.AppState == ApplicationState.Offline)
                    StopPulsing();
                return;
            }

            // Set before the first pulse starts, so another StartPulsing call made meanwhile
            // returns at the guard instead of building a second timer.
            isPulsing = true;
            // The first pulse is started without being awaited, so it runs right away instead of
            // after the first three-minute interval. A failure in it is not seen here.
            PulseAsync();
            // The timer is built after the first pulse has already started, so the second pulse
            // comes one INTERVAL from here, however long the first one takes.
            timer = new Timer(INTERVAL);
            // Timer callbacks run on thread-pool threads, so the refresh actions and the
            // collection changes they make also happen off the UI thread.
            timer.Elapsed += async (sender, e) =>
            {
                // Elapsed fires on schedule whether or not the previous handler has finished, so
                // two pulses can run at the same time when a server request takes longer than the
                // interval.
                await PulseAsync();
            };
            timer.Start();
        }

        /// <summary>
        /// Besides stopping the timer, this drops all refresh registrations. LastPulseTime is kept,
        /// so after a restart, pulses return early until some loader registers again. Nothing
        /// happens if StartPulsing never created a timer.
        /// </summary>
        public void StopPulsing()
        {
            // Only a created timer is stopped. The timer object itself is kept, and the next
            // StartPulsing builds a new one rather than restarting this one.
            if (timer != null)
            {
                timer.Stop();
                if (dictionary == null)
                    dictionary = new Dictionary<CollectionType, CollectionDetails>();
                else
                    dictionary.Clear();

                // Cleared last, so StartPulsing passes its guard again once this returns.
                isPulsing = false;
            }
        }

        /// <summary>
        /// The first successful call only records the server stamp. Later calls ask the server
        /// which collection types changed since LastPulseTime and rerun the loader of each
        /// registered type that is stale.
        /// </summary>
        public virtual async Task<BaseResult> PulseAsync()
        {
            // Update cache content after first seed from service
            bool update = LastPulseTime != null;        // Is this an update? If false CollectionCache is beeing initialized

            // The first call always goes to the server, even with nothing registered, because the
            // stamp has to be seeded before any later comparison can be made.
            if (update)
            {
                // In update mode with nothing registered there is nothing to refresh, so no
                // request is sent and the result is reported as OK.
                if (dictionary == null || dictionary.Count == 0)
                {
                    return new BaseResult() { StatusCode = System.Net.HttpStatusCode.OK };
                }
            }



            System.Diagnostics.Debug.WriteLine($"\nPulse - update : {update} - {DateTime.Now.ToString()}  -- {LastPulseTime?.DateTime.ToString()}");

            // LastPulseTime is null on the first call and the previous server stamp after that.
            PulseResult result = await ViewModelBase.DataManager.PulseAsync(LastPulseTime);
            // On any non-OK status neither stamp changes and no loader runs, so the next pulse
            // asks again from the same stamp and loses no reported changes.
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Stored before the loop, so the staleness checks below compare against this
                // pulse's stamp rather than the previous one.
                LastPulseTime = result.Item.UpdateDateTimeStamp;
                // Recorded at the same moment as the server stamp. Their difference approximates
                // the server-minus-device clock offset used below.
                LastLocalPulseTime = DateTime.Now;

                // When update is false this call only seeded the stamps, and ObjectsToBeUpdated is
                // not read at all.
                if (update)
                {
                    // Update local states
                    for (int i = 0; i < result.Item.ObjectsToBeUpdated.Count; i++)
                    {
                        // Types the server reports but that were never loaded here are ignored.
                        if (dictionary.ContainsKey(result.Item.ObjectsToBeUpdated[i]))
                        {
                            // LastLocalPulseTime was set just above, so this branch is taken
                            // whenever the server returned a stamp; a null stamp goes to the Null
                            // Object log line instead.
                            if (LastPulseTime.HasValue && LastLocalPulseTime != null)
                            {
                                // The sync time is on the device clock. Adding the offset (server
                                // stamp - device time at this pulse) moves it onto the server
                                // clock. Example: server says 12:00:30 while the device reads
                                // 12:00:00, so the offset is +30 s. A sync at device time 11:58:00
                                // becomes 11:58:30. That is 120 s before the stamp, so the
                                // collection is reloaded.
                                DateTime syncTime = (DateTime)dictionary[result.Item.ObjectsToBeUpdated[i]].SyncTime;
                                // LastLocalPulseTime is a DateTime and is converted to a
                                // DateTimeOffset using the device's local offset before the
                                // subtraction, so ts is the gap between two instants. It is
                                // negative when the device clock runs ahead: server 10:00:00
                                // against device 10:00:45 gives -45 s.
                                TimeSpan ts = LastPulseTime.Value - LastLocalPulseTime.Value;
                                DateTime correctedSyncTime = syncTime.Add(ts);
                                var delta = LastPulseTime.Value - correctedSyncTime;
                                // Reload only when the last sync is more than 10 seconds older
                                // than the server stamp. A collection loaded within that window is
                                // treated as current.
                                if ((LastPulseTime.Value - correctedSyncTime).TotalSeconds > 10)
                                {
                                    // The action starts the loader with pulse = true and does not
                                    // await it. The loader sends its own PulseDid* notification
                                    // when it finishes.
                                    dictionary[result.Item.ObjectsToBeUpdated[i]].Action();
                                    System.Diagnostics.Debug.WriteLine(String.Format("Produced a hit as SyncTimes({0}) is {1}", correctedSyncTime, result.Item.ObjectsToBeUpdated[i].ToString()));
                                }
                                else
                                    System.Diagnostics.Debug.WriteLine(String.Format("Did not produce a hit as SyncTimes({0}) is {1}", correctedSyncTime, result.Item.ObjectsToBeUpdated[i].ToString()));
                            }
                            else
                                System.Diagnostics.Debug.WriteLine(String.Format("Null Object: SyncTime({0}) is {1}", dictionary[result.Item.ObjectsToBeUpdated[i]].SyncTime, result.Item.ObjectsToBeUpdated[i].ToString()));
                        }
                    }

                    // Userobject is updated in case of shared device, like timer.
                    if (result.Item.UserObjectUpdate)
                    {
                        // The user object may have changed on the server. A notification is pushed
                        // so that its subscribers can reload it.
                        ViewModelBase.Broker.Push(new PushNotification { Type = PushNotifications.NotificationType.UserObjectUpdated });
                    }
                }
            }

          
            // Returned on every path that reached the server. When the request failed, the stamps,
            // the registrations and every list are left as they were.
            return result;
        }

        /// <summary>
        /// Volatile because loaders finishing on other threads read it to decide whether to skip
        /// their own database write.
        /// </summary>
        volatile bool prefillInProgress = false;

        public bool PrefillInProgress
        {
            get
            {
                return prefillInProgress;
            }
        }

        /// <summary>
        /// Built lazily, so the country names are taken from StringService at the first read, in
        /// whatever language it serves at that moment, and reused on later reads.
        /// </summary>
        List<CountryCodeItem> countries;

        /// <summary>
        /// Built on first read, and built again whenever the list is empty.
        /// </summary>
        public List<CountryCodeItem> Countries
        {
            get
            {
                // PrepareCountries inserts rather than replaces, and it is reached only when the
                // list is null or empty, so entries are never duplicated by repeated reads.
                if (countries == null || countries.Count == 0)
                {
                    PrepareCountries();
                }
                return countries;
            }
        }

        /// <summary>
        /// Both steps insert at index 0, which gives the intended order only on an empty list, as
        /// Countries guarantees. The sort uses the current thread's UI culture, so the order
        /// follows that culture rather than the user's saved language.
        /// </summary>
        private void PrepareCountries()
        {
            // Null only on the first call; after that the existing empty list is reused.
            if (countries == null)
                countries = new List<CountryCodeItem>();
            // The alphabetical part is inserted first and sorted with the current UI culture.
            countries.InsertRange(0, new List<CountryCodeItem>() {

                new CountryCodeItem {Id = 2, Name = ViewModelBase.StringService.Albania, MobilePrefix = "355"},
                new CountryCodeItem {Id = 16, Name = ViewModelBase.StringService.Austria, MobilePrefix = "43"},
                new CountryCodeItem {Id = 375, Name = ViewModelBase.StringService.Belarus, MobilePrefix = "375"},
                new CountryCodeItem {Id = 24, Name = ViewModelBase.StringService.Belgium, MobilePrefix = "32"},
                new CountryCodeItem {Id = 30, Name = ViewModelBase.StringService.BosniaAndHerzegovina, MobilePrefix = "387"},
                new CountryCodeItem {Id = 36, Name = ViewModelBase.StringService.Bulgaria, MobilePrefix = "359"},
                new CountryCodeItem {Id = 60, Name = ViewModelBase.StringService.Croatia, MobilePrefix = "385"},
                new CountryCodeItem {Id = 65, Name = ViewModelBase.StringService.CzechRepublic, MobilePrefix = "420"},
                new CountryCodeItem {Id = 80, Name = ViewModelBase.StringService.Estonia, MobilePrefix = "372"},
                new CountryCodeItem {Id = 83, Name = ViewModelBase.StringService.FaroeIslands, MobilePrefix = "298"},
                new CountryCodeItem {Id = 86, Name = ViewModelBase.StringService.France, MobilePrefix = "33"},
                new CountryCodeItem {Id = 93, Name = ViewModelBase.StringService.Germany, MobilePrefix = "49"},
                new CountryCodeItem {Id = 95, Name = ViewModelBase.StringService.Gibraltar, MobilePrefix = "350"},
                new CountryCodeItem {Id = 98, Name = ViewModelBase.StringService.Greece, MobilePrefix = "30"},
                new CountryCodeItem {Id = 99, Name = ViewModelBase.StringService.Greenland, MobilePrefix = "299"},
                new CountryCodeItem {Id = 110, Name = ViewModelBase.StringService.Hungary, MobilePrefix = "36"},
                new CountryCodeItem {Id = 111, Name = ViewModelBase.StringService.Iceland, MobilePrefix = "354"},
                new CountryCodeItem {Id = 120, Name = ViewModelBase.StringService.Ireland, MobilePrefix = "353"},
                new CountryCodeItem {Id = 123, Name = ViewModelBase.StringService.Italy, MobilePrefix = "39"},
                new CountryCodeItem {Id = 263, Name = ViewModelBase.StringService.Kosovo, MobilePrefix = "383"},
                new CountryCodeItem {Id = 135, Name = ViewModelBase.StringService.Latvia, MobilePrefix = "371"},
                new CountryCodeItem {Id = 141, Name = ViewModelBase.StringService.Lithuania, MobilePrefix = "370"},
                new CountryCodeItem {Id = 114, Name = ViewModelBase.StringService.Macedonia, MobilePrefix = "389"},
                new CountryCodeItem {Id = 159, Name = ViewModelBase.StringService.Moldova, MobilePrefix = "373"},
                new CountryCodeItem {Id = 170, Name = ViewModelBase.StringService.Netherlands, MobilePrefix = "31"},
                new CountryCodeItem {Id = 191, Name = ViewModelBase.StringService.Poland, MobilePrefix = "48"},
                new CountryCodeItem {Id = 192, Name = ViewModelBase.StringService.Portugal, MobilePrefix = "351"},
                new CountryCodeItem {Id = 196, Name = ViewModelBase.StringService.Romania, MobilePrefix = "40"},
                new CountryCodeItem {Id = 197, Name = ViewModelBase.StringService.Russia, MobilePrefix = "7"},
                new CountryCodeItem {Id = 211, Name = ViewModelBase.StringService.Serbia, MobilePrefix = "381"},
                new CountryCodeItem {Id = 216, Name = ViewModelBase.StringService.Slovakia, MobilePrefix = "421"},
                new CountryCodeItem {Id = 217, Name = ViewModelBase.StringService.Slovenia, MobilePrefix = "386"},
                new CountryCodeItem {Id = 222, Name = ViewModelBase.StringService.Spain, MobilePrefix = "34"},
                new CountryCodeItem {Id = 228, Name = ViewModelBase.StringService.Switzerland, MobilePrefix = "41"},
                new CountryCodeItem {Id = 240, Name = ViewModelBase.StringService.Turkey, MobilePrefix = "90"},
                new CountryCodeItem {Id = 245, Name = ViewModelBase.StringService.Ukraine, MobilePrefix = "380"},
                new CountryCodeItem {Id = 247, Name = ViewModelBase.StringService.UnitedKingdom, MobilePrefix = "44"}
            });

            // Sort and then insert non-sorted items
            countries.Sort(new NaturalSortComparer(true, System.Threading.Thread.CurrentThread.CurrentUICulture.Name));

            // Norway and Sweden are inserted at the front after sorting, so they stay first
            // regardless of their names.
            countries.InsertRange(0, new List<CountryCodeItem>() {
                new CountryCodeItem {Id = 181, Name = ViewModelBase.StringService.Norway, MobilePrefix = "47"},
                new CountryCodeItem {Id = 227, Name = ViewModelBase.StringService.Sweden, MobilePrefix = "46"}
            });
        }

        /// <summary>
        /// Loads every collection that RegistrationRules marks as offline-relevant. A type is
        /// included when force is set or when the local database has no data for it yet. While this
        /// runs, the loaders skip their individual database writes, and all tables are written once
        /// at the end.
        /// </summary>
        public async Task PrefillCollectionsAsync(bool force = false)
        {

            // Set before any loader starts, so every loader started below sees it and skips its
            // own database write.
            prefillInProgress = true;
        

            // Prefill non-UI dependant collection items only
            foreach (KeyValuePair<OfflineItem, List<CollectionType>> kp in RegistrationRules.Instance.OfflineTOC)
            {
                // An offline item may map to a null list, which is skipped.
                if (kp.Value != null)
                {
                    foreach (var value in kp.Value)
                    {
                        // The Contains check keeps a type listed under several offline items from
                        // being loaded twice. Types already added by an earlier call also stay in
                        // the list.
                        if (!collections.Contains(value))
                        {
                            // Example: Machines listed under two offline items, with data already
                            // in the local database and force false, is skipped both times. With
                            // force true it is added once, since on the second visit the Contains
                            // test fails.
                            if (force || !ViewModelBase.DBService.HasType(value))
                                collections.Add(value);
                        }
                    }
                }
            }

            List<Task> tasks = new List<Task>();


            // Each loader is started here without being awaited, so they all run together; the
            // order of these tests decides only the order in which they start.
            if (collections.Contains(CollectionType.Projects))
                tasks.Add(GetProjectsAsync());
            // -1 asks for the subprojects of every project. It is the only mode whose result
            // GetSubprojectsAsync writes locally, and the mode its pulse refresh uses.
            if (collections.Contains(CollectionType.SubProjects))
                tasks.Add(GetSubprojectsAsync(-1));
            if (collections.Contains(CollectionType.MachineCategories))
                tasks.Add(GetMachineCategoriesAsync());
            if (collections.Contains(CollectionType.Machines))
                tasks.Add(GetMachinesAsync());
            if (collections.Contains(CollectionType.GoodsCategories))
                tasks.Add(GetGoodsCategoriesAsync());
            if (collections.Contains(CollectionType.GoodsUnits))
                tasks.Add(GetGoodsUnitsAsync());
            if (collections.Contains(CollectionType.Goods))
                tasks.Add(GetGoodsAsync());
            if (collections.Contains(CollectionType.GoodsFlows))
                tasks.Add(GetGoodsFlowsAsync());
            if (collections.Contains(CollectionType.GoodsLocations))
                tasks.Add(GetGoodsLocationsAsync());
            // Only the Transportations location type is loaded here; tool locations are not part
            // of the prefill.
            if (collections.Contains(CollectionType.TransportationLocations))
                tasks.Add(GetLocations(LocationType.Transportations));
            if (collections.Contains(CollectionType.WorkhourTypes))
                tasks.Add(GetWorkHourTypesAsync());
            if (collections.Contains(CollectionType.DeviationsReasons))
                tasks.Add(GetDeviationsReasonsAsync());
            if (collections.Contains(CollectionType.DeviationsRelations))
                tasks.Add(GetDeviationsRelationsAsync());
            if (collections.Contains(CollectionType.DeviationsSeverities))
                tasks.Add(GetDeviationsSeveritiesAsync());
            // Project and machine form categories are two calls to the same loader, each filling
            // and registering its own list.
            if (collections.Contains(CollectionType.FormsProjectCategories))
                tasks.Add(GetFormCategoriesAsync(FormsMode.ProjectMode));
            if (collections.Contains(CollectionType.FormsMachineCategories))
                tasks.Add(GetFormCategoriesAsync(FormsMode.Machine));
            if (collections.Contains(CollectionType.FormsProjects))
                tasks.Add(GetFormsProjectsAsync());
            if (collections.Contains(CollectionType.FormsDefinition))
                tasks.Add(GetFormsDefinitionsAsync());
            // GetUserPermissionsAsync fills the private backing list, which is also the list the
            // database write uses, not the filtered copy Permissions returns.
            if (collections.Contains(CollectionType.Permissions))
                tasks.Add(GetUserPermissionsAsync());

            // Orders are loaded whenever the orders module is on, independent of the offline table
            // list.
            if (RegistrationRules.Instance.UseOrdersModule)
                tasks.Add(GetOrdersAsync(true));


            // Geofences are always reloaded. They are not registered with the pulse or written to
            // the local database here.
            tasks.Add(GetGeofencesAsync());

            // All loaders run concurrently, so loaders for different collections may finish in any
            // order. Those that lock use a lock per collection.
            try
            {
                // WhenAll waits for every task; if any loader throws, the exception surfaces here
                // after all of them have finished, and the finally block still runs.
                await Task.WhenAll(tasks);
                System.Diagnostics.Debug.WriteLine("Prefill all done");
            }
            finally
            {
                // The flag is cleared only after this write, so loaders that finish during the write
                // do not also write their own table.
                ViewModelBase.DBService.PrefillOfflineTables(collections);
                // Reset inside finally, so a loader that throws cannot leave later loads skipping
                // their database writes.
                prefillInProgress = false;
            }
        }


        /// <summary>
        /// Replaces the cached projects only when the server returns at least one. An empty or null
        /// list leaves the old projects in place but still counts as synced.
        /// </summary>
        public async Task<ProjectsResult> GetProjectsAsync(bool pulse = false)
        {
            ProjectsResult result = new ProjectsResult();
            // The as-cast yields null if another result type comes back, so the null test below
            // covers that case as well as a null response.
            result = await ViewModelBase.DataManager.GetProjectsAsync(false) as ProjectsResult;
            if (result != null && result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                // TryGetValue leaves item null when Projects is not registered yet, which is the
                // cue to build and register the entry.
                dictionary.TryGetValue(CollectionType.Projects, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    // The refresh action is registered only on the first successful load. Later
                    // loads reuse the entry and its sync-time object.
                    item.Action = () => { GetProjectsAsync(true); };
                    item.SyncTime = SyncTimeProject;
                    // Dictionary.Add throws on a duplicate key, so the TryGetValue test above is
                    // what lets repeated loads reuse the existing entry instead of adding a second
                    // one.
                    dictionary.Add(CollectionType.Projects, item);
                }
                System.Diagnostics.Debug.Assert(item != null);

                if (result.Projects != null && result.Projects.Count > 0)
                {
                    Project project = null;
                    var items = result.Projects;
                    var language = Settings.Instance.UserObject != null ? Settings.Instance.UserObject.User.Language : null;
                    // This lock serializes project loads against each other. GetSubprojectsAsync
                    // locks the ObjLock of its own entry, so it does not wait for this block.
                    lock (item.ObjLock)
                    {
                        // Cleared and refilled in place, so the Projects getter keeps returning
                        // the same instance to roles other than Subcontractor.
                        projects.Clear();
                        for (int i = 0; i < items.Count; i++)
                        {
                            project = items[i];
                            projects.Add(project);
                        }
                        // New Project objects come without children, so cached subprojects are
                        // attached again here.
                        if (SubProjects != null && SubProjects.Count > 0)
                            CombineSubProjects();
                        // When CombineSubProjects ran, it already stamped this sync time; this
                        // call stamps it again a moment later.
                        SyncTimeProject.Update(DateTime.Now);
                    }
                }
                else
                {
                    SyncTimeProject.Update(DateTime.Now);
                }

                // pulse = true comes from the registered refresh action and from
                // SetProjSubProjAsFavotiteAsync; a call with the default false pushes no
                // ProjectsPulse.
                if(pulse)                {
                    ViewModelBase.Broker
                    .Push(new MidaTo.Shared.Models.PushNotifications.PushNotification{
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.ProjectsPulse
                    });
                }

                // Written only when online, when Projects is an offline type, and when no prefill
                // is running (the prefill writes all tables itself).
                if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.Projects) && !prefillInProgress)
                    ViewModelBase.DBService.SetProjects(projects);                
            }
            // The result goes back whether or not the cache changed, so callers check StatusCode
            // themselves.
            return result;
        }

        /// <summary>
        /// Loads the stored geofences through GeoDManager rather than DataManager. It is not
        /// registered with the pulse and takes no lock. On OK a null list leaves the geofences as
        /// they were, while an empty list empties them.
        /// </summary>
        public async Task<GeofencesResult> GetGeofencesAsync()
        {
            GeofencesResult result = new GeofencesResult();
            result = await ViewModelBase.GeoDManager.GetStoredGeofencesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (result.Geofences != null)
                {
                    Geofences.Clear();
                    for (int i = 0; i < result.Geofences.Count; i++)
                    {
                        Geofences.Add(result.Geofences[i]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// projectId &gt; -1 replaces only that project's subprojects and leaves the others. -1
        /// replaces them all. Only a full load (-1) is written to the local database.
        /// </summary>
        public async Task<SubProjectsResult> GetSubprojectsAsync(int projectId, bool pulse = false)
        {
            SubProjectsResult result = new SubProjectsResult();
            result = await ViewModelBase.DataManager.GetSubprojectsAsync(projectId);
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.SubProjects, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    // The registered refresh always reloads every subproject with -1, whatever
                    // projectId the first successful call used.
                    item.Action = () => { GetSubprojectsAsync(-1, true); };
                    item.SyncTime = SyncTimeSubProject;
                    dictionary.Add(CollectionType.SubProjects, item);
                }
                lock (item.ObjLock)
                {
                    // Example: projectId 12 removes only the cached subprojects whose ProjectId is
                    // 12 and then appends the server's list for that project.
                    if (projectId > -1)
                    {
                        var items = result.SubProjects;
                        // ToList copies the matches first, because removing from SubProjects while
                        // a Where over it is still being enumerated would throw.
                        var cachedSubprojects = SubProjects.Where(x => x.ProjectId == projectId).ToList();
                        for (int i = 0; i < cachedSubprojects.Count; i++)
                            SubProjects.Remove(cachedSubprojects[i]);

                    }
                    else
                        SubProjects.Clear();
                    // Items are added as they arrive, so the server's order is kept.
                    for (int i = 0; result.SubProjects != null && i < result.SubProjects.Count; i++)
                    {
                        var s = result.SubProjects[i];
                        // Appended at the end, so after a partial load the reloaded project's
                        // subprojects sit behind those of other projects.
                        SubProjects.Add(s);
                    }
                    // Rebuilding the project children also updates both sync times.
                    if (SubProjects != null && SubProjects.Count > 0)
                        CombineSubProjects();
                    else
                        SyncTimeSubProject.Update(DateTime.Now);

                }
                // Runs after the lock as well, so an empty or null response stamps the sync time
                // even when the lock block merged the remaining subprojects.
                if (result.SubProjects == null || result.SubProjects.Count == 0)
                {
                    SyncTimeSubProject.Update(DateTime.Now);
                }

                if (pulse)
                {
                    ViewModelBase.Broker
                    .Push(new MidaTo.Shared.Models.PushNotifications.PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.SubProjectsPulse
                    });
                }

                if (!ViewModelBase.IsOffline && projectId == -1 && collections.Contains(CollectionType.SubProjects) && !prefillInProgress)
                    ViewModelBase.DBService.SetSubprojects(SubProjects);
            }
            return result;
        }

  
        /// <summary>
        /// Called with the default -1: subprojects are grouped by ProjectId into temporary holders,
        /// and each cached project that has a holder gets its children replaced. Cached projects
        /// with no subprojects in the list keep their current children. Subprojects whose project
        /// is not cached are dropped. With a positive id, the cached project is used as its own
        /// source, so its children are cleared and no others are added.
        /// </summary>
        private void CombineSubProjects(int refProjId = -1)
        {
            // Temporary Project objects keyed by ProjectId serve only as containers for grouping
            // and are never added to projects.
            Dictionary<int, Project> holders = new Dictionary<int, Project>();
            // Zero also takes the grouping path, since the test is <= 0.
            if (refProjId <= 0)
            {
                for (int i = 0; i < SubProjects.Count; i++)
                {
                    var sub = SubProjects[i];
                    Project proj;
                    // Example: subprojects with ProjectId 4, 4 and 9 produce two holders, one with
                    // two children for project 4 and one with a single child for project 9.
                    holders.TryGetValue(sub.ProjectId, out proj);
                    if (proj == null)
                    {
                        proj = new Project();
                        proj.Id = sub.ProjectId;
                        holders.Add(proj.Id, proj);
                    }
                    // A subproject is added to a holder only once, even if it appears twice in the
                    // list.
                    if (!proj.Contains(sub))
                        proj.Add(sub);
                }
            }
            else
            {
                var proj = projects.FirstOrDefault(x => x.Id == refProjId);
                if(proj != null)
                {
                    holders.Add(proj.Id, proj);
                }
            }
            // The holders are copied to an array so the merge loop works over a fixed set.
            var count = holders.Values.Count;
            Project[] projectsToMerge = new Project[count];
            holders.Values.CopyTo(projectsToMerge, 0);
            for (int i = 0; i < count; i++)
            {
                var key = projectsToMerge[i].Id;
                var proj = projectsToMerge[i];
                // A linear search per holder: 10 holders against 200 cached projects cost up to
                // 2000 comparisons.
                var existingProj = projects.FirstOrDefault(x => x.Id == key);
                if (existingProj != null)
                {
                    // Clearing before copying makes the server list the only source. Subprojects
                    // that were removed on the server disappear.
                    existingProj.Clear();
                    for (int j = 0; j < proj.Count; j++)
                    {
                        if (!existingProj.Contains(proj[j]))
                            existingProj.Add(proj[j]);
                    }
                }
            }
            holders.Clear();
            // One timestamp for both, so the two sync times stay equal after a merge.
            var now = DateTime.Now;
            SyncTimeProject.Update(now);
            SyncTimeSubProject.Update(now);
        }




        /*
         * ALl these are offline collections and needs to be handled by the prefill method to.
         */

        public async Task<GoodsCategoriesResult> GetGoodsCategoriesAsync(bool pulse = false)
        {
            // Categories is read without a null check, so an OK response must carry a list.
            GoodsCategoriesResult result = await ViewModelBase.DataManager.GetGoodsCategoriesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.GoodsCategories, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetGoodsCategoriesAsync(true); };
                    item.SyncTime = SyncTimeGoodsCategories;
                    dictionary.Add(CollectionType.GoodsCategories, item);
                }
                // Only the clear and refill are locked; the sync time, notification and database
                // write follow after the lock is released.
                lock (item.ObjLock)
                {
                    if (GoodsCategories == null)
                        GoodsCategories = new ObservableCollection<GoodsCategory>();
                    else
                        GoodsCategories.Clear();

                    for (int i = 0; i < result.Categories.Count; i++)
                    {
                        GoodsCategories.Add(result.Categories[i]);
                    }
                }
                SyncTimeGoodsCategories.Update(DateTime.Now);

                // GoodsCategoriesPulse is pushed after the list and sync time are updated, so a
                // subscriber reading the list sees the new items.
                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.GoodsCategoriesPulse
                    });
                }

                // Update local states
                if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.GoodsCategories) && !prefillInProgress)
                    ViewModelBase.DBService.SetGoodsCategories(GoodsCategories);
            }
            return result;
        }

        /// <summary>
        /// Like the other loaders, this one checks the status code before registering and
        /// rebuilding the collection.
        /// </summary>
        public async Task<GoodsUnitsResult> GetGoodsUnitsAsync(bool pulse = false)
        {
            GoodsUnitsResult result = await ViewModelBase.DataManager.GetGoodsUnitsAsync();
            // Returning early on failure means a failed refresh pushes no GoodsUnitsPulse and
            // writes nothing locally.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
                return result;
            CollectionDetails item = null;
            dictionary.TryGetValue(CollectionType.GoodsUnits, out item);
            if (item == null)
            {
                item = new CollectionDetails();
                item.Action = () => { GetGoodsUnitsAsync(true); };
                item.SyncTime = SyncTimeGoodsUnits;
                dictionary.Add(CollectionType.GoodsUnits, item);
            }
            // The lock is per collection, so a pulse refresh and a direct call cannot interleave
            // their Clear and Add steps on the same list.
            lock (item.ObjLock)
            {
                if (GoodsUnits == null)
                    GoodsUnits = new ObservableCollection<GoodsUnit>();
                else
                    GoodsUnits.Clear();

                // Items is read without a null check, so an OK response must carry a list.
                for (int i = 0; i < result.Items.Count; i++)
                {
                    GoodsUnits.Add(result.Items[i]);
                }
            }
            SyncTimeGoodsUnits.Update(DateTime.Now);

            if (pulse)
            {
                ViewModelBase.Broker.Push(new PushNotification
                {
                    Title = "",
                    Message = "",
                    Type = PushNotifications.NotificationType.GoodsUnitsPulse
                });
            }

            // Update local states
            if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.GoodsUnits) && !prefillInProgress)
                ViewModelBase.DBService.SetGoodsUnits(GoodsUnits);

            return result;
        }

        public async Task<GoodsResult> GetGoodsAsync(bool pulse = false)
        {
            GoodsResult result = new GoodsResult();
            CollectionDetails item = null;
            result = await ViewModelBase.DataManager.GetGoodsAsync(false);
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                dictionary.TryGetValue(CollectionType.Goods, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetGoodsAsync(true); };
                    item.SyncTime = SyncTimeGoods;
                    dictionary.Add(CollectionType.Goods, item);
                }
                lock (item.ObjLock)
                {
                    if (Goods == null)
                        Goods = new ObservableCollection<GoodsItem>();
                    else
                        Goods.Clear();
                    // The goods come from the result's Productions list, which is also read
                    // without a null check.
                    for (int i = 0; i < result.Productions.Count; i++)
                        Goods.Add(result.Productions[i]);
                }
                // Updates the shared sync-time object in place, so the next pulse compares against
                // this load.
                SyncTimeGoods.Update(DateTime.Now);

                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.GoodsPulse
                    });
                }

                if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.Goods) && !prefillInProgress)
                    ViewModelBase.DBService.SetGoods(Goods);
            }
            return result;
        }

        public async Task<MachineCategoriesResult> GetMachineCategoriesAsync(bool pulse = false)
        {
            MachineCategoriesResult result = new MachineCategoriesResult();
            result = await ViewModelBase.DataManager.GetMachineCategoriesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.MachineCategories, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetMachineCategoriesAsync(true); };
                    item.SyncTime = SyncTimeMachineCategories;
                    dictionary.Add(CollectionType.MachineCategories, item);
                }
                lock (item.ObjLock)
                {
                    if (MachineCategories == null)
                        MachineCategories = new ObservableCollection<INamed>();
                    else
                        MachineCategories.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        MachineCategories.Add(result.Items[i]);
                }
                SyncTimeMachineCategories.Update(DateTime.Now);
            }
            // Outside the status check, so a pulse notification is sent even when the request
            // failed.
            if (pulse)
            {
                ViewModelBase.Broker.Push(new PushNotification
                {
                    Title = "",
                    Message = "",
                    Type = PushNotifications.NotificationType.MachineCategoriesPulse
                });
            }

            // Update local states
            if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.MachineCategories) && !prefillInProgress)
                ViewModelBase.DBService.SetMachineCategories(MachineCategories);

            return result;
        }

        /// <summary>
        /// On success the machines are reloaded with pulse = true, so subscribers receive
        /// PulseDidUpdateMachines and see the new favorite state.
        /// </summary>
        public async Task<BaseResult> SetMachineAsFavotiteAsync(int id, bool isFavorite)
        {
            BaseResult result = new BaseResult();
            // The favorite flag goes to the server first; the cache changes only through the
            // reload below.
            result = await ViewModelBase.DataManager.SetMachineAsFavoriteAsync(id, isFavorite);

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Awaited, so the returned task finishes only after Machines has been refilled and
                // MachinesPulse pushed.
                await GetMachinesAsync(true);
            }
            return result;
        }

        public async Task<MachinesResult> GetMachinesAsync(bool pulse = false)
        {
            MachinesResult result = new MachinesResult();
            result = await ViewModelBase.DataManager.GetMachinesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.Machines, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    // The refresh action passes pulse = true, so machines reloaded by the pulse
                    // push MachinesPulse.
                    item.Action = () => { GetMachinesAsync(true); };
                    item.SyncTime = SyncTimeMachines;
                    dictionary.Add(CollectionType.Machines, item);
                }
                lock (item.ObjLock)
                {
                    if (Machines == null)
                        Machines = new ObservableCollection<MidaTo.Shared.Models.Machines.Machine>();
                    else
                        Machines.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        Machines.Add(result.Items[i]);
                }
                SyncTimeMachines.Update(DateTime.Now);

                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.MachinesPulse
                    });
                }

                // Update local states
                if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.Machines) && !prefillInProgress)
                    ViewModelBase.DBService.SetMachines(Machines);
            }

            return result;
        }

        /// <summary>
        /// Not registered with the pulse, so the server's change reports never trigger a reload of
        /// work hour types.
        /// </summary>
        public async Task<WorkHourTypesResult> GetWorkHourTypesAsync(bool pulse = false)
        {
            WorkHourTypesResult result = new WorkHourTypesResult();
            result = await ViewModelBase.DataManager.GetWorkHourTypesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // No lock is taken, because this type has no dictionary entry and so no ObjLock.
                if (WorkHourTypes == null)
                    WorkHourTypes = new ObservableCollection<INamed>();
                else
                    WorkHourTypes.Clear();
                for (int i = 0; i < result.Items.Count; i++)
                    WorkHourTypes.Add(result.Items[i]);

                // The plain DateTime property is overwritten; nothing in the pulse reads it.
                SyncTimeWorkHourTypes = DateTime.Now;
            }

            if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.WorkhourTypes) && !prefillInProgress)
                ViewModelBase.DBService.SetWorkHourTypes(WorkHourTypes);
            
            return result;
        }

        /// <summary>
        /// Tools and transportation locations share this loader. Only a successful, non-empty
        /// result replaces the target list. On failure with pulse set, the notification type is
        /// still Unknown.
        /// </summary>
        public async Task<LocationsResult> GetLocations(LocationType locationType, bool pulse = false)
        {
            // Starts as None and is changed only inside the success branch below.
            PushNotifications.NotificationType targetNotificationType = PushNotifications.NotificationType.None;
            LocationsResult result = new LocationsResult();
            result = await ViewModelBase.DataManager.GetLocations(locationType, true);
            // Example: OK with zero items keeps the current list, registers nothing and stamps
            // nothing. Only a non-empty OK result changes anything in this block.
            if (result.StatusCode == System.Net.HttpStatusCode.OK && result.Items != null && result.Items.Count > 0)
            {
                ObservableCollection<Location> targetCollection = null;
                CollectionDetails item = null;
                // Every location type other than Tools maps to the transportation list, which
                // matches the default case of the switch below.
                CollectionType targetCollectionType = locationType == LocationType.Tools ? CollectionType.ToolsLocations : CollectionType.TransportationLocations;
                // Picks the sync-time object that belongs to the target list, so the pulse
                // compares against the right collection.
                RefDateTime targetCollectionSyncTime = targetCollectionType == CollectionType.ToolsLocations ? SyncTimeToolsLocations : SyncTimeTransportationLocations;

                dictionary.TryGetValue(targetCollectionType, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetLocations(locationType, true); };
                    item.SyncTime = targetCollectionSyncTime;
                    dictionary.Add(targetCollectionType, item);
                }
                switch (locationType)
                {
                    case LocationType.Tools:
                        targetCollection = ToolsLocations;
                        targetNotificationType = PushNotifications.NotificationType.ToolsLocationsPulse;
                        break;
                    case LocationType.Transportations:
                        targetCollection = TransportationLocations;
                        targetNotificationType = PushNotifications.NotificationType.TransportationLocationsPulse;
                        break;
                    default:
                        targetCollection = TransportationLocations;
                        targetNotificationType = PushNotifications.NotificationType.TransportationLocationsPulse;
                        break;
                }
                // targetCollection holds the same reference as the chosen field, so Clear and Add
                // change that field's list.
                lock (item.ObjLock)
                {
                    if (targetCollection == null)
                        targetCollection = new ObservableCollection<Location>();
                    else
                        targetCollection.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        targetCollection.Add(result.Items[i]);
                }
                targetCollectionSyncTime.Update(DateTime.Now);
            }
            if (pulse)
            {
                ViewModelBase.Broker.Push(new PushNotification
                {
                    Title = "",
                    Message = "",
                    Type = targetNotificationType
                });
            }

            // Update local states
            if (locationType == LocationType.Transportations && collections.Contains(CollectionType.TransportationLocations) && !prefillInProgress)
                ViewModelBase.DBService.SetLocations(TransportationLocations, LocationType.Transportations);

            
            return result;
        }

        public async Task<GoodsFlowsResult> GetGoodsFlowsAsync(bool pulse = false)
        {
            GoodsFlowsResult result = new GoodsFlowsResult();
            result = await ViewModelBase.DataManager.GetGoodsFlowsAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.GoodsFlows, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetGoodsFlowsAsync(true); };
                    item.SyncTime = SyncTimeGoodsFlows;
                    dictionary.Add(CollectionType.GoodsFlows, item);
                }
                // The lock object belongs to the GoodsFlows entry and is shared by direct calls
                // and pulse refreshes.
                lock (item.ObjLock)
                {
                    if (GoodsFlows == null)
                        GoodsFlows = new ObservableCollection<GoodsFlow>();
                    else
                        GoodsFlows.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        GoodsFlows.Add(result.Items[i]);
                }
                SyncTimeGoodsFlows = DateTime.Now;
            }
            if (pulse)
            {
                ViewModelBase.Broker.Push(new PushNotification
                {
                    Title = "",
                    Message = "",
                    Type = PushNotifications.NotificationType.GoodsFlowsPulse
                });
            }

            // Update local states
            if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.GoodsFlows) && !prefillInProgress)
                ViewModelBase.DBService.SetGoodsFlows(GoodsFlows);

            
            return result;
        }

        public async Task<GoodsLocationsResult> GetGoodsLocationsAsync(bool pulse = false)
        {
            GoodsLocationsResult result = new GoodsLocationsResult();
            result = await ViewModelBase.DataManager.GetGoodsStorageLocationsAsync(null);
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.GoodsLocations, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetGoodsLocationsAsync(true); };
                    item.SyncTime = SyncTimeGoodsLocations;
                    dictionary.Add(CollectionType.GoodsLocations, item);
                }
                lock (item.ObjLock)
                {
                    if (GoodsLocations == null)
                        GoodsLocations = new ObservableCollection<GoodsLocation>();
                    else
                        GoodsLocations.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        GoodsLocations.Add(result.Items[i]);
                }
                SyncTimeGoodsLocations = DateTime.Now;
            }
            if (pulse)
            {
                ViewModelBase.Broker.Push(new PushNotification
                {
                    Title = "",
                    Message = "",
                    Type = PushNotifications.NotificationType.GoodsLocationsPulse
                });
            }

            // Update local states
            if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.GoodsLocations) && !prefillInProgress)
                ViewModelBase.DBService.SetGoodsStorageLocations(GoodsLocations);

           
            return result;
        }

        /// <summary>
        /// Registered with the pulse but not written to the local database here. A pulse refresh
        /// pushes CustomersPulse after the list and sync time are updated.
        /// </summary>
        public async Task<CustomersResult> GetCustomersAsync(bool pulse = false)
        {
            CustomersResult result = new CustomersResult();
            result = await ViewModelBase.DataManager.GetCustomersAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.Customers, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetCustomersAsync(true); };
                    item.SyncTime = SyncTimeCustomers;
                    dictionary.Add(CollectionType.Customers, item);
                }
                lock (item.ObjLock)
                {
                    if (Customers == null)
                        Customers = new ObservableCollection<INamed>();
                    else
                        Customers.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        Customers.Add(result.Items[i]);
                }
                SyncTimeCustomers.Update(DateTime.Now);

                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.CustomersPulse
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the same flow as customers: registered with the pulse, refilled under the
        /// entry's lock, and not stored locally.
        /// </summary>
        public async Task<DepartmentsResult> GetDepartmentsAsync(bool pulse = false)
        {
            DepartmentsResult result = new DepartmentsResult();
            result = await ViewModelBase.DataManager.GetDepartmentsAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.Departments, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetDepartmentsAsync(true); };
                    item.SyncTime = SyncTimeDepartments;
                    dictionary.Add(CollectionType.Departments, item);
                }
                lock (item.ObjLock)
                {
                    if (Departments == null)
                        Departments = new ObservableCollection<INamed>();
                    else
                        Departments.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        Departments.Add(result.Items[i]);
                }
                SyncTimeDepartments.Update(DateTime.Now);

                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.DepartmentsPulse
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Permissions with no department get DepartmentId 1. The object is added first and changed
        /// afterwards, so the cached item gets the default too.
        /// </summary>
        public async Task<UserPermissionsResult> GetUserPermissionsAsync(bool pulse = false)
        {
            UserPermissionsResult result = new UserPermissionsResult();
            result = await ViewModelBase.DataManager.GetUserPermissionsAsync(true);
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.Permissions, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetUserPermissionsAsync(true); };
                    item.SyncTime = SyncTimePermissions;
                    dictionary.Add(CollectionType.Permissions, item);
                }
                lock (item.ObjLock)
                {
                    if (permissions == null)
                        permissions = new ObservableCollection<INamed>();
                    else
                        permissions.Clear();
                    UserPermission permission;
                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        permission = result.Items[i];
                        permissions.Add(permission);
                        // Example: a permission arriving with no DepartmentId is cached with 1,
                        // while one arriving with 4 keeps 4.
                        if (!permission.DepartmentId.HasValue)
                            permission.DepartmentId = 1;
                    }
                }
                SyncTimePermissions.Update(DateTime.Now);

                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.PermissionsPulse
                    });
                }

                // Update local states
                if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.Permissions) && !prefillInProgress)
                    ViewModelBase.DBService.SetUserPermissions(permissions);
            }
            return result;
        }

        /// <summary>
        /// Not registered with the pulse and not stored locally; OrderTypes is refilled only on
        /// success.
        /// </summary>
        public async Task<OrderTypeResult> GetOrderTypesAsync()
        {
            OrderTypeResult result = new OrderTypeResult();
            result = await ViewModelBase.DataManager.GetOrderTypesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (OrderTypes == null)
                    OrderTypes = new ObservableCollection<INamed>();
                else
                    OrderTypes.Clear();
                OrderTypes.Clear();
                for (int i = 0; i < result.Items.Count; i++)
                {
                    OrderTypes.Add(result.Items[i]);
                }
                SyncTimeOrderTypes = DateTime.Now;
            }
            return result;
        }

		/// <summary>
		/// For role 7 no request is made and OK is returned, leaving AvailableOrders unchanged.
		/// </summary>
		public async Task<OrderResult> GetOrdersAsync()
		{
            // UserObject.User is read without a null check, so this must run after login.
            if (Settings.Instance.UserObject.User.Role == Role.Subcontractor)
            {
                return new OrderResult() { StatusCode = System.Net.HttpStatusCode.OK };
            }

            OrderResult result = await ViewModelBase.DataManager.GetOrdersAsync(false);
			if (result.StatusCode == System.Net.HttpStatusCode.OK)
			{
				if (AvailableOrders == null)
					AvailableOrders = new ObservableCollection<Order>();
				else
					AvailableOrders.Clear();
				// The list is cleared before the null check, so a null item list leaves
				// AvailableOrders empty.
				if (result.Items == null)
					return result;
				// Newest first by CreatedDate.
				result.Items.Sort((x, y) =>
				{
					// Comparing y to x reverses the order: an order created on the 5th comes
					// before one from the 3rd.
					return y.CreatedDate.CompareTo(x.CreatedDate);
				});
				for (int i = 0; i < result.Items.Count; i++)
				{
					AvailableOrders.Add(result.Items[i]);
				}
				// Set only when items were present, since the null-items path returns first.
				SyncTimeAvailableOrders = DateTime.Now;
			}
			return result;
		}

        /// <summary>
        /// Same flow as GetOrdersAsync(), but for MyOrders: no request for Subcontractor, then a
        /// clear, an early return on a null list and a newest-first sort.
        /// </summary>
        public async Task<OrderResult> GetMyOrdersAsync()
		{
            if (Settings.Instance.UserObject.User.Role == Role.Subcontractor)
            {
                return new OrderResult() { StatusCode = System.Net.HttpStatusCode.OK };
            }

            OrderResult result = await ViewModelBase.DataManager.GetMyOrdersAsync();
			if (result.StatusCode == System.Net.HttpStatusCode.OK)
			{
				if (MyOrders == null)
					MyOrders = new ObservableCollection<Order>();
				else
					MyOrders.Clear();
				if (result.Items == null)
					return result;
				// Sorts the result's own list, so the returned result.Items is in the same
				// newest-first order as MyOrders.
				result.Items.Sort((x, y) =>
				{
					return y.CreatedDate.CompareTo(x.CreatedDate);
				});
				for (int i = 0; i < result.Items.Count; i++)
				{
					MyOrders.Add(result.Items[i]);
				}
				SyncTimeMyOrders = DateTime.Now;
			}
			return result;
		}

        /// <summary>
        /// Not registered with the pulse. MachinesParts is refilled, and its plain DateTime stamp
        /// set, only on success.
        /// </summary>
        public async Task<MachinePartsResult> GetMachinePartsAsync()
        {
            MachinePartsResult result = new MachinePartsResult();
            result = await ViewModelBase.DataManager.GetMachinePartsAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (MachinesParts == null)
                    MachinesParts = new ObservableCollection<INamed>();
                else
                    MachinesParts.Clear();
                for (int i = 0; i < result.Items.Count; i++)
                {
                    MachinesParts.Add(result.Items[i]);
                }
                SyncTimeMachinesParts = DateTime.Now;
            }
            return result;
        }

        /// <summary>
        /// Follows the same pattern as GetMachinePartsAsync, for MachinesErrorTypes.
        /// </summary>
        public async Task<MachinePartErrorTypesResult> GetMachinePartErrorTypesAsync()
        {
            MachinePartErrorTypesResult result = new MachinePartErrorTypesResult();
            result = await ViewModelBase.DataManager.GetMachinePartErrorTypesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (MachinesErrorTypes == null)
                    MachinesErrorTypes = new ObservableCollection<INamed>();
                else
                    MachinesErrorTypes.Clear();
                for (int i = 0; i < result.Items.Count; i++)
                {
                    MachinesErrorTypes.Add(result.Items[i]);
                }
                SyncTimeMachinesErrorTypes = DateTime.Now;
            }
            return result;
        }

        /// <summary>
        /// Registered with the pulse and refilled under its entry's lock, but not written to the
        /// local database here.
        /// </summary>
        public async Task<WorkDescriptionsResult> GetWorkDescriptionsAsync(bool pulse = false)
        {
            WorkDescriptionsResult result = new WorkDescriptionsResult();
            result = await ViewModelBase.DataManager.GetWorkDescriptionsAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.WorkDescriptions, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetWorkDescriptionsAsync(true); };
                    item.SyncTime = SyncTimeWorkDescriptions;
                    dictionary.Add(CollectionType.WorkDescriptions, item);
                }
                lock (item.ObjLock)
                {
                    if (WorkDescriptions == null)
                        WorkDescriptions = new ObservableCollection<INamed>();
                    else
                        WorkDescriptions.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        WorkDescriptions.Add(result.Items[i]);
                }
                SyncTimeWorkDescriptions.Update(DateTime.Now);

                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.WorkDescriptionsPulse
                    });
                }
            }
            return result;
        }

        public async Task<WorkDescriptionCategoriesResult> GetWorkDescriptionCategoriesAsync(bool pulse = false)
        {
            WorkDescriptionCategoriesResult result = new WorkDescriptionCategoriesResult();
            result = await ViewModelBase.DataManager.GetWorkDescriptionCategoriesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.WorkDescriptionCategories, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetWorkDescriptionCategoriesAsync(true); };
                    item.SyncTime = SyncTimeWorkDescriptionCategories;
                    dictionary.Add(CollectionType.WorkDescriptionCategories, item);
                }
                lock (item.ObjLock)
                {
                    if (WorkDescriptionCategories == null)
                        WorkDescriptionCategories = new ObservableCollection<WorkDescriptionCategory>();
                    else
                        WorkDescriptionCategories.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        WorkDescriptionCategories.Add(result.Items[i]);
                }
                SyncTimeWorkDescriptionCategories.Update(DateTime.Now);

                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.WorkDescriptionCategoriesPulse
                    });
                }
            }
            return result;
        }

        public async Task<AreasResult> GetAreasAsync(bool pulse = false)
        {
            AreasResult result = new AreasResult();
            result = await ViewModelBase.DataManager.GetAreasAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.Areas, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetAreasAsync(true); };
                    item.SyncTime = SyncTimeAreas;
                    dictionary.Add(CollectionType.Areas, item);
                }
                lock (item.ObjLock)
                {
                    if (Areas == null)
                    {
                        Areas = new ObservableCollection<Area>();
                    }
                    else
                    {
                        Areas.Clear();
                        Areas.Clear();
                    }

                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        Areas.Add(result.Items[i]);
                    }
                }

                SyncTimeAreas.Update(DateTime.Now);

                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.AreasPulse
                    });
                }
            }
            return result;
        }

        public async Task<AllowanceResult> GetAllowancesAsync(bool pulse = false)
        {
            AllowanceResult result = new AllowanceResult();
            result = await ViewModelBase.DataManager.GetAllowancesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.Allowances, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetAllowancesAsync(true); };
                    item.SyncTime = SyncTimeAllowances;
                    dictionary.Add(CollectionType.Allowances, item);
                }
                lock (item.ObjLock)
                {
                    if (Allowances == null)
                        Allowances = new ObservableCollection<INamed>();
                    else
                        Allowances.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        Allowances.Add(result.Items[i]);
                }
                SyncTimeAllowances.Update(DateTime.Now);
                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.AllowancesPulse
                    });
                }
            }
            return result;
        }

		/// <summary>
		/// Replaces AllOrders with a new collection instead of refilling it. Screens bound to the
		/// previous instance do not see the new data.
		/// </summary>
		public async Task<OrderResult> GetOrdersAsync(bool all)
		{
			OrderResult result = new OrderResult();
            // No request is sent for Subcontractor, and AllOrders stays as it was.
            if (Settings.Instance.UserObject.User.Role == Role.Subcontractor)
            {
                result.StatusCode = System.Net.HttpStatusCode.OK;
                return result;
            }

			// true is passed whatever the all argument is; all only decides the database write
			// below.
			result = await ViewModelBase.DataManager.GetOrdersAsync(true);
			if (result.StatusCode == System.Net.HttpStatusCode.OK)
			{
				// Built directly from result.Items, so the response must contain a list.
				AllOrders = new ObservableCollection<Order>(result.Items);

				// Unlike most loaders, this write does not depend on the collections list, only on
				// being online, all being true and no prefill running.
				if (!ViewModelBase.IsOffline & all && !prefillInProgress)
					ViewModelBase.DBService.SetOrders(AllOrders);
			}
			return result;
		}

        /// <summary>
        /// Wages come from the result's Wages list rather than an Items list.
        /// </summary>
        public async Task<WagesResult> GetWagesAsync(bool pulse = false)
        {
            WagesResult result = new WagesResult();
            result = await ViewModelBase.DataManager.GetWagesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.Wages, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetWagesAsync(true); };
                    item.SyncTime = SyncTimeWages;
                    dictionary.Add(CollectionType.Wages, item);
                }
                lock (item.ObjLock)
                {
                    if (Wages == null)
                        Wages = new ObservableCollection<INamed>();
                    else
                        Wages.Clear();
                    for (int i = 0; i < result.Wages.Count; i++)
                        Wages.Add(result.Wages[i]);
                }
                SyncTimeWages.Update(DateTime.Now);
                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.WagesPulse
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Registered under DaytimeItems. The pulse flag is accepted but no notification is pushed,
        /// so a pulse refresh of this list is silent.
        /// </summary>
        public async Task<DayTimeItemsResult> GetDaytimeTimeAsync(bool pulse = false)
        {
            DayTimeItemsResult result = new DayTimeItemsResult();
            result = await ViewModelBase.DataManager.GetDaytimeItemsAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.DaytimeItems, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetDaytimeTimeAsync(true); };
                    item.SyncTime = SyncTimeDayTimeItems;
                    dictionary.Add(CollectionType.DaytimeItems, item);
                }
                lock (item.ObjLock)
                {
                    if (DaytimItems == null)
                        DaytimItems = new ObservableCollection<INamed>();
                    else
                        DaytimItems.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        DaytimItems.Add(result.Items[i]);
                }
                SyncTimeDayTimeItems.Update(DateTime.Now);
            }
            return result;
        }

        /// <summary>
        /// Wage additions use the Additions collection type and unit additions use UnitAdditions.
        /// An empty result leaves the current list untouched.
        /// </summary>
        public async Task<AdditionsResult> GetAdditions(AdditionType additionType, bool pulse = false)
        {
            AdditionsResult result = new AdditionsResult();
            PushNotifications.NotificationType targetNotificationType = PushNotifications.NotificationType.None;
            result = await ViewModelBase.DataManager.GetAdditions(additionType);
            if (result.StatusCode == System.Net.HttpStatusCode.OK && result.Items != null && result.Items.Count > 0)
            {
                ObservableCollection<INamed> targetCollection = null;
                CollectionDetails item = null;
                // Example: AdditionType.Wage registers under Additions and fills WageAdditions;
                // Unit, and any other value, registers under UnitAdditions and fills
                // UnitAdditions.
                CollectionType targetCollectionType = additionType == AdditionType.Wage ? CollectionType.Additions : CollectionType.UnitAdditions;
                RefDateTime targetCollectionSyncTime = targetCollectionType == CollectionType.Additions ? SyncTimeWageAdditions : SyncTimeUnitAdditions;
                dictionary.TryGetValue(targetCollectionType, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetAdditions(additionType, true); };
                    item.SyncTime = targetCollectionSyncTime;
                    dictionary.Add(targetCollectionType, item);
                }
                switch (additionType)
                {
                    case AdditionType.Wage:
                        targetCollection = WageAdditions;
                        targetNotificationType = PushNotifications.NotificationType.AdditionsPulse;
                        break;
                    case AdditionType.Unit:
                        targetCollection = UnitAdditions;
                        targetNotificationType = PushNotifications.NotificationType.UnitAdditionsPulse;
                        break;
                    default:
                        targetCollection = UnitAdditions;
                        targetNotificationType = PushNotifications.NotificationType.UnitAdditionsPulse;
                        break;
                }
                // The lock object belongs to the chosen entry, so wage and unit additions can
                // refill at the same time without waiting on each other.
                lock (item.ObjLock)
                {
                    if (targetCollection == null)
                        targetCollection = new ObservableCollection<INamed>();
                    else
                        targetCollection.Clear();
                    Addition addition = null;
                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        // New objects are built, UnitAddition for unit additions and Addition
                        // otherwise, and only Id, Name and IsCommentRequired are copied over.
                        addition = additionType == AdditionType.Unit ? new UnitAddition() : new Addition();
                        addition.Id = result.Items[i].Id;
                        addition.Name = result.Items[i].Name;
                        (addition as Addition).IsCommentRequired = result.Items[i].IsCommentRequired;
                        targetCollection.Add(addition);
                    }
                }
                targetCollectionSyncTime.Update(DateTime.Now);
            }
            if (pulse)
            {
                ViewModelBase.Broker.Push(new PushNotification
                {
                    Title = "",
                    Message = "",
                    Type = targetNotificationType
                });
            }
            return result;
        }

        public async Task<BaseNamedResult> GetDeviationsReasonsAsync(bool pulse = false)
        {
            BaseNamedResult result = new BaseNamedResult();
            result = await ViewModelBase.DataManager.GetDeviationsReasonsAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.DeviationsReasons, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetDeviationsReasonsAsync(true); };
                    item.SyncTime = SyncTimeDeviationsReasons;
                    dictionary.Add(CollectionType.DeviationsReasons, item);
                }
                lock (item.ObjLock)
                {
                    if (DeviationsReasons == null)
                        DeviationsReasons = new ObservableCollection<INamed>();
                    else
                        DeviationsReasons.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        DeviationsReasons.Add(result.Items[i]);
                }
                SyncTimeDeviationsReasons.Update(DateTime.Now);
                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.DeviationsReasonsPulse
                    });
                }

                // The number passed identifies the table or kind used for this list. Each
                // deviation list uses its own number.
                if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.DeviationsReasons) && !prefillInProgress)
                    ViewModelBase.DBService.SetBaseINamedItems(DeviationsReasons, 22);
            }
            return result;
        }
        /// <summary>
        /// Uses the same flow as the reasons loader, with its own entry, its own sync time and its
        /// own database number.
        /// </summary>
        public async Task<BaseNamedResult> GetDeviationsRelationsAsync(bool pulse = false)
        {
            BaseNamedResult result = new BaseNamedResult();
            result = await ViewModelBase.DataManager.GetDeviationsRelationsAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.DeviationsRelations, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetDeviationsRelationsAsync(true); };
                    item.SyncTime = SyncTimeDeviationsRelations;
                    dictionary.Add(CollectionType.DeviationsRelations, item);
                }
                lock (item.ObjLock)
                {
                    if (DeviationsRelations == null)
                        DeviationsRelations = new ObservableCollection<INamed>();
                    else
                        DeviationsRelations.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        DeviationsRelations.Add(result.Items[i]);
                }
                SyncTimeDeviationsRelations.Update(DateTime.Now);
                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.DeviationsRelationsPulse
                    });
                }

                if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.DeviationsRelations) && !prefillInProgress)
                    ViewModelBase.DBService.SetBaseINamedItems(DeviationsRelations, 23);

            }
            return result;
        }

        public async Task<BaseNamedResult> GetDeviationsSeveritiesAsync(bool pulse = false)
        {
            BaseNamedResult result = new BaseNamedResult();
            result = await ViewModelBase.DataManager.GetDeviationsSeveritiesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.DeviationsSeverities, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetDeviationsSeveritiesAsync(true); };
                    item.SyncTime = SyncTimeDeviationsSeverities;
                    dictionary.Add(CollectionType.DeviationsSeverities, item);
                }
                lock (item.ObjLock)
                {
                    if (DeviationsSeverities == null)
                        DeviationsSeverities = new ObservableCollection<INamed>();
                    else
                        DeviationsSeverities.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        DeviationsSeverities.Add(result.Items[i]);
                }
                SyncTimeDeviationsSeverities.Update(DateTime.Now);
                if (pulse)
                {
                    ViewModelBase.Broker.Push(new PushNotification
                    {
                        Title = "",
                        Message = "",
                        Type = PushNotifications.NotificationType.DeviationsSeveritiesPulse
                    });
                }

                if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.DeviationsSeverities) && !prefillInProgress)
                    ViewModelBase.DBService.SetBaseINamedItems(DeviationsSeverities, 24);

            }
            return result;
        }

        /// <summary>
        /// Not registered with the pulse and not written to the local database.
        /// </summary>
        public async Task<BaseNamedResult> GetWeatherStatusesAsync()
        {
            BaseNamedResult result = new BaseNamedResult();
            result = await ViewModelBase.DataManager.GetWeatherStatusesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (WeatherTypes == null)
                    WeatherTypes = new ObservableCollection<INamed>();
                else
                    WeatherTypes.Clear();
                for (int i = 0; i < result.Items.Count; i++)
                    WeatherTypes.Add(result.Items[i]);

                // The RefDateTime is updated in place, though no dictionary entry refers to it
                // because this loader never registers.
                SyncTimeWeatherTypes.Update(DateTime.Now);
            }
            return result;
        }

        public async Task<ToolCategoriesResult> GetToolsCategoriesAsync(bool pulse = false)
        {
            ToolCategoriesResult result = new ToolCategoriesResult();
            result = await ViewModelBase.DataManager.GetToolsCategoriesAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.ToolsCategories, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetToolsCategoriesAsync(true); };
                    item.SyncTime = SyncTimeToolsCategories;
                    dictionary.Add(CollectionType.ToolsCategories, item);
                }
                lock (item.ObjLock)
                {
                    if (ToolsCategories == null)
                        ToolsCategories = new ObservableCollection<INamed>();
                    else
                        ToolsCategories.Clear();
                    // A null item list on OK empties ToolsCategories instead of throwing.
                    if (result.Items != null)
                    {
                        // Categories marked IsEmpty are left out.
                        for (int i = 0; i < result.Items.Count; i++)
                            if (!result.Items[i].IsEmpty)
                                ToolsCategories.Add(result.Items[i]);
                    }
                }

                SyncTimeToolsCategories.Update(DateTime.Now);
            }
            if (pulse)
            {
                ViewModelBase.Broker.Push(new PushNotification
                {
                    Title = "",
                    Message = "",
                    Type = PushNotifications.NotificationType.ToolsCategoriesPulse
                });
            }
            return result;
        }

        /// <summary>
        /// Definitions are initialized in the response list itself before the lock, so the cached
        /// objects are the initialized ones.
        /// </summary>
        public async Task<FormDefinitionResult> GetFormsDefinitionsAsync(bool pulse = false)
        {
            FormDefinitionResult result = new FormDefinitionResult();
            result = await ViewModelBase.DataManager.GetFormsDefinitionsAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Definitions are initialized before they are published, so screens never see an
                // uninitialized definition.
                for (int i = 0; i < result.Items.Count; i++)
                    result.Items[i].Initialize();

                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.FormsDefinition, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetFormsDefinitionsAsync(true); };
                    item.SyncTime = SyncTimeFormsDefinitions;
                    dictionary.Add(CollectionType.FormsDefinition, item);
                }
                lock (item.ObjLock)
                {
                    if (FormsDefinitions == null)
                        FormsDefinitions = new ObservableCollection<FormDefinition>();
                    else
                        FormsDefinitions.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        FormsDefinitions.Add(result.Items[i]);
                }
                SyncTimeFormsDefinitions.Update(DateTime.Now);
            }
            if (pulse)
            {
                ViewModelBase.Broker.Push(new PushNotification
                {
                    Title = "",
                    Message = "",
                    Type = PushNotifications.NotificationType.FormsDefinitionsPulse
                });
            }

            // Only definitions marked AvailableOffline are written to the local database.
            if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.FormsDefinition) && !prefillInProgress)
                ViewModelBase.DBService.SetFormDefinitions(FormsDefinitions.Where(x => x.AvailableOffline));

            return result;
        }

        /// <summary>
        /// Project and machine form categories share this loader. An empty or failed result keeps
        /// the current list. The number passed to SetFormCategories identifies which of the two is
        /// stored.
        /// </summary>
        public async Task<FormCategoryResult> GetFormCategoriesAsync(FormsMode mode, bool pulse = false)
        {
            FormCategoryResult result = new FormCategoryResult();
            PushNotifications.NotificationType targetNotificationType = PushNotifications.NotificationType.None;
            result = await ViewModelBase.DataManager.GetFormsCategoriesAsync((int)mode);
            // Example: OK with an empty list keeps the current categories and their sync time; the
            // database write further down still runs when its own conditions hold.
            if (result.StatusCode == System.Net.HttpStatusCode.OK && result.Items != null && result.Items.Count > 0)
            {
                ObservableCollection<FormCategory> targetCollection = null;
                CollectionDetails item = null;
                // Machine mode maps to the machine list; every other mode, like the default case
                // below, maps to project categories.
                CollectionType targetCollectionType = mode == FormsMode.Machine ? CollectionType.FormsMachineCategories : CollectionType.FormsProjectCategories;
                RefDateTime targetCollectionSyncTime = targetCollectionType == CollectionType.FormsMachineCategories ? SyncTimeFormsMachineCategories : SyncTimeFormsProjectCategories;
                dictionary.TryGetValue(targetCollectionType, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetFormCategoriesAsync(mode, true); };
                    item.SyncTime = targetCollectionSyncTime;
                    dictionary.Add(targetCollectionType, item);
                }
                switch (mode)
                {
                    case FormsMode.ProjectMode:
                        targetCollection = FormsProjectCategories;
                        targetNotificationType = PushNotifications.NotificationType.FormsProjectCategoriesPulse;
                        break;
                    case FormsMode.Machine:
                        targetCollection = FormsMachineCategories;
                        targetNotificationType = PushNotifications.NotificationType.FormsMachineCategoriesPulse;
                        break;
                    default:
                        targetCollection = FormsProjectCategories;
                        targetNotificationType = PushNotifications.NotificationType.FormsProjectCategoriesPulse;
                        break;
                }
                
                // Sort result.Items by user language
                var categories = result.Items;
                // Falls back to "en-US" when no user is logged in. Items are sorted naturally in
                // the user's language before being published.
                var language = "en-US";
                if (Settings.Instance.UserObject != null)
                    language = Settings.Instance.UserObject.User.Language;
                    // Sorts result.Items in place, so the returned result is sorted as well.
                    categories.Sort(new NaturalSortComparer(true, language));

                lock (item.ObjLock)
                {
                    if (targetCollection == null)
                        targetCollection = new ObservableCollection<FormCategory>();
                    else
                        targetCollection.Clear();
                    for (int i = 0; i < categories.Count; i++)                        
                        targetCollection.Add(categories[i]);
                }
                targetCollectionSyncTime.Update(DateTime.Now);
                
            }
            if (pulse)
            {
                ViewModelBase.Broker.Push(new PushNotification
                {
                    Title = "",
                    Message = "",
                    Type = targetNotificationType
                });
            }


            if (!ViewModelBase.IsOffline && !prefillInProgress)
            {
                if (mode == FormsMode.Machine && collections.Contains(CollectionType.FormsMachineCategories))
                    ViewModelBase.DBService.SetFormCategories(FormsMachineCategories, 2);
                else if (mode == FormsMode.ProjectMode && collections.Contains(CollectionType.FormsProjectCategories))
                    ViewModelBase.DBService.SetFormCategories(FormsProjectCategories, 1);
            }


            return result;
        }

        /// <summary>
        /// Result items are sorted without a null check, so a successful response must contain a
        /// list.
        /// </summary>
        public async Task<FormCategoryResult> GetFormsProjectsAsync(bool pulse = false)
        {
            FormCategoryResult result = new FormCategoryResult();
            result = await ViewModelBase.DataManager.GetFormsProjectsAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.FormsProjects, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetFormsProjectsAsync(true); };
                    item.SyncTime = SyncTimeFormsProjects;
                    dictionary.Add(CollectionType.FormsProjects, item);
                }
                // Sort result.Items by user language
                var categories = result.Items;
                var language = "en-US";
                if (Settings.Instance.UserObject != null)
                    language = Settings.Instance.UserObject.User.Language;
                // Sorted in place before the lock, so the lock covers only the copy into
                // FormsProjects, and the returned result.Items is sorted too.
                categories.Sort(new NaturalSortComparer(true, language));

                lock (item.ObjLock)
                {
                    if (FormsProjects == null)
                        FormsProjects = new ObservableCollection<FormCategory>();
                    else
                        FormsProjects.Clear();
                    for (int i = 0; i < categories.Count; i++)
                        FormsProjects.Add(categories[i]);
                }
                SyncTimeFormsProjects.Update(DateTime.Now);
            }
            if (pulse)
            {
                ViewModelBase.Broker.Push(new PushNotification
                {
                    Title = "",
                    Message = "",
                    Type = PushNotifications.NotificationType.FormsProjectsPulse
                });
            }


            if (!ViewModelBase.IsOffline && collections.Contains(CollectionType.FormsProjects) && !prefillInProgress)
                ViewModelBase.DBService.SetFormCategories(FormsProjects, 3);
            
            return result;
        }

        /// <summary>
        /// Each item and its subprojects are copied into new FormCategory(true) objects. Subproject
        /// lists stay null when the server sends none. Unlike the category loader, an empty list
        /// does replace the cache.
        /// </summary>
        public async Task<FormCategoryResult> GetItemsWithTemporaryFormsAsync(FormsMode mode, bool pulse = false)
        {
            FormCategoryResult result = new FormCategoryResult();
            PushNotifications.NotificationType targetNotificationType = PushNotifications.NotificationType.None;
            result = await ViewModelBase.DataManager.GetItemsWithTemporaryFormsAsync((int)mode);
            // Example: OK with an empty list registers the entry, empties the target and stamps
            // it; OK with a null list leaves everything as it was.
            if (result.StatusCode == System.Net.HttpStatusCode.OK && result.Items != null)
            {
                ObservableCollection<FormCategory> targetCollection = null;
                CollectionDetails item = null;
                CollectionType targetCollectionType = mode == FormsMode.Machine ? CollectionType.MachinesWithTempForms : CollectionType.ProjectsWithTempForms;
                RefDateTime targetCollectionSyncTime = targetCollectionType == CollectionType.MachinesWithTempForms ? SyncTimeMachinesWithTempForms : SyncTimeProjectsWithTempForms;
                dictionary.TryGetValue(targetCollectionType, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetItemsWithTemporaryFormsAsync(mode, true); };
                    item.SyncTime = targetCollectionSyncTime;
                    dictionary.Add(targetCollectionType, item);
                }
                switch (mode)
                {
                    case FormsMode.ProjectMode:
                        targetCollection = ProjectsWithTempForms;
                        targetNotificationType = PushNotifications.NotificationType.ProjectsWithTempFormsPulse;
                        break;
                    case FormsMode.Machine:
                        targetCollection = MachinesWithTempForms;
                        targetNotificationType = PushNotifications.NotificationType.MachinesWithTempFormsPulse;
                        break;
                    default:
                        targetCollection = ProjectsWithTempForms;
                        targetNotificationType = PushNotifications.NotificationType.ProjectsWithTempFormsPulse;
                        break;
                }
                lock (item.ObjLock)
                {
                    if (targetCollection == null)
                        targetCollection = new ObservableCollection<FormCategory>();
                    else
                        targetCollection.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        // The top-level copy takes Id, Name and both form counts; subproject
                        // copies also take ParentId.
                        FormCategory cat = new FormCategory(true)
                        {
                            Id = result.Items[i].Id,
                            Name = result.Items[i].Name,
                            AmountOfForms = result.Items[i].AmountOfForms,
                            AmountOfTemporaryForms = result.Items[i].AmountOfTemporaryForms
                        };
                        if (result.Items[i].SubProjects != null)
                        {
                            cat.SubProjects = new List<FormCategory>();
                            for (int j = 0; j < result.Items[i].SubProjects.Count; j++)
                            {
                                cat.SubProjects.Add(new FormCategory(true)
                                {
                                    Id = result.Items[i].SubProjects[j].Id,
                                    Name = result.Items[i].SubProjects[j].Name,
                                    AmountOfForms = result.Items[i].SubProjects[j].AmountOfForms,
                                    ParentId = result.Items[i].SubProjects[j].ParentId,
                                    AmountOfTemporaryForms = result.Items[i].SubProjects[j].AmountOfTemporaryForms
                                });
                            }
                        }
                        targetCollection.Add(cat);
                    }
                }
                targetCollectionSyncTime.Update(DateTime.Now);
            }
            if (pulse)
            {
                ViewModelBase.Broker.Push(new PushNotification
                {
                    Title = "",
                    Message = "",
                    Type = targetNotificationType
                });
            }
            return result;
        }

        /// <summary>
        /// Registered with the pulse and not stored locally. WorkPlansPulse is pushed even when the
        /// request failed, because the push sits outside the status check.
        /// </summary>
        public async Task<ChartItemsResult> GetWorkPlanAsync(bool pulse = false)
        {
            ChartItemsResult result = new ChartItemsResult();
            result = await ViewModelBase.DataManager.GetWorkPlanAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                CollectionDetails item = null;
                dictionary.TryGetValue(CollectionType.WorkPlans, out item);
                if (item == null)
                {
                    item = new CollectionDetails();
                    item.Action = () => { GetWorkPlanAsync(true); };
                    item.SyncTime = SyncTimeWorkPlans;
                    dictionary.Add(CollectionType.WorkPlans, item);
                }
                lock (item.ObjLock)
                {
                    if (WorkPlans == null)
                        WorkPlans = new ObservableCollection<WorkhourItemCompact>();
                    else
                        WorkPlans.Clear();
                    for (int i = 0; i < result.Items.Count; i++)
                        WorkPlans.Add(result.Items[i]);
                }
                SyncTimeWorkPlans.Update(DateTime.Now);
            }
            if (pulse)
            {
                ViewModelBase.Broker.Push(new PushNotification
                {
                    Title = "",
                    Message = "",
                    Type = PushNotifications.NotificationType.WorkPlansPulse
                });
            }
            return result;
        }

        /// <summary>
        /// The same list instance is kept and refilled, and only on success.
        /// </summary>
        public async Task<ID06FiltersResult> GetID06FiltersAsync()
        {
            ID06FiltersResult result = new ID06FiltersResult();
            result = await ViewModelBase.DataManager.GetID06FiltersAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // AddRange throws on a null collection, so an OK response must carry a list.
                ID06Filters.Clear();
                ID06Filters.AddRange(result.Items);
            }
            return result;
        }

        /// <summary>
        /// Favorite changes go to the project or the subproject endpoint. On success the whole
        /// matching list is reloaded with pulse = true so subscribers are notified.
        /// </summary>
        public async Task<BaseResult> SetProjSubProjAsFavotiteAsync(int id, bool isFavorite, CollectionType collectionType)
        {
            BaseResult result = new BaseResult();
            // Any collectionType other than Projects goes to the subproject endpoint.
            if (collectionType == CollectionType.Projects)
            {
                result = await ViewModelBase.DataManager.SetProjectAsFavoriteAsync(id, isFavorite);
            }
            else
            {
                result = await ViewModelBase.DataManager.SetSubProjectAsFavoriteAsync(id, isFavorite);
            }

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (collectionType == CollectionType.Projects)
                {
                    // Awaited, so callers see the refreshed list once this returns.
                    await GetProjectsAsync(true);
                }
                else
                {
                    await GetSubprojectsAsync(-1, true);
                }
            }
            return result;
        }

        #endregion
    }
}
