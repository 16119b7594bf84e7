/*
 * Gives every view model one shared set of process-wide services and state. Static service slots
 * are filled by platform start-up code, and their getters throw a descriptive exception until
 * then, while the first instance constructed fills the broker, cache and platform fields. AppState
 * chooses the data source: DataManager hands out the online manager while the app is Online or
 * Syncing and the offline manager otherwise, and each stable state change is persisted and pulses
 * the cache. Instances also keep a per-view table of field descriptors built from
 * DescriptorAttribute, and a message event that views subscribe to.
 */
using MidaTo.Geopositioning.Managers;
using MidaTo.Shared.Internals;
using MidaTo.Shared.LocalCache;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Forms;
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.Models.SmartCard;
using MidaTo.Shared.Models.UsageStatistics;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Customers;
using MidaTo.Shared.Models.Triplog;
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Shared.ViewModels
{
    /// <summary>
    /// Shared base for view models. It holds process-wide services, the online/offline data
    /// managers and the app state. Platform entry points must assign the static services before
    /// first use; the getters throw until then.
    /// </summary>
    public abstract class ViewModelBase : BindableBase
    {
        /// <summary>
        /// Backing field for RoadRefService. It is protected, so derived classes can replace or
        /// null it directly and skip the private setter.
        /// </summary>
        protected static RoadRefService roadRefService;
        public static RoadRefService RoadRefService
        {
            get
            {
                // The static constructor assigns a service before any access, so this lazy branch
                // only builds one after the protected field has been set to null.
                if (roadRefService == null)
                {
                    lock (syncRoot)
                    {
                        if (roadRefService == null)
                        {
                            roadRefService = new RoadRefService();
                        }
                    }
                }
                return roadRefService;
            }
            private set
            {
                roadRefService = value;
            }
        }

        /// <summary>
        /// The list reference passed in is stored, not copied.
        /// </summary>
        protected static List<int> supportedIds = new List<int>();

        /// <summary>
        /// Replaces the list wholesale rather than merging into it, and passing null leaves
        /// supportedIds null. The ref modifier does not change what is stored, since ids is never
        /// reassigned here.
        /// </summary>
        public static void RegisterModules(ref List<int> ids)
        {
            supportedIds = ids;
        }

        /// <summary>
        /// Signature of MessageReceived handlers: the message text first, then a title that is
        /// passed through unchecked and may be null or empty.
        /// </summary>
        public delegate void OnMessageReceived(string message, string title);

        /// <summary>
        /// Per-instance map from property name to a descriptor word, "Enter" or "Select", filled by
        /// GetDescriptor and read by Get.
        /// </summary>
        protected Dictionary<string, string> descriptors = new Dictionary<string, string>();

        /// <summary>
        /// Lower bound for ItemsPerPage and also its starting value.
        /// </summary>
        private const int minItemsPerPage = 5;

        /// <summary>
        /// dManager is always the online manager, or the dummy one. DataManager picks between this
        /// and offDManager based on AppState.
        /// </summary>
        protected static IDataManager dManager = new OnlineDataManager();
        /// <summary>
        /// Offline manager returned by DataManager while AppState is Offline or Overdue. It is
        /// created once with the type, while the constructor can swap only dManager.
        /// </summary>
        protected static IDataManager offDManager = new OfflineDataManager();

        /// <summary>
        /// Backing fields for AppState, MaxDaysInOfline and OfflineStartDate. Assigning through
        /// those properties also writes Settings, while these fields hold the in-memory copy.
        /// </summary>
        private static ApplicationState appState;
        private static int maxDaysInOfline;
        private static DateTime offlineStartDate;

        /// <summary>
        /// Null until the first view model is constructed, and the constructor uses that null as
        /// its run-once marker.
        /// </summary>
        protected static DevicePlatform devicePlatform;

        /// <summary>
        /// Per-instance field, filled by the constructor only on the first non-dummy view model
        /// built.
        /// </summary>
        protected string appVersion;

        /// <summary>
        /// Shared collection cache, taken from CollectionCache.Instance by the first constructed
        /// view model and exposed through Cache.
        /// </summary>
        protected static CollectionCache cache;

        public abstract void Clear();

        public abstract void Refresh();

        public abstract void ResetIntermidiateViewState();

        /// <summary>
        /// Looks up the descriptor for the property named in the lambda, so () =&gt; Name finds key
        /// "Name". Returns an empty string when no descriptor was recorded, and a lambda that is
        /// not a plain member access throws from GetPropertyName.
        /// </summary>
        public virtual string Get<T>(Expression<Func<T>> propertyLambda)
        {
            string key = GetPropertyName(propertyLambda);
            if (!string.IsNullOrEmpty(key) && descriptors.ContainsKey(key))
            {
                return descriptors[key];
            }
            return string.Empty;
        }

        /// <summary>
        /// Starts the descriptor table empty. The null branch rebuilds it if a derived class has
        /// set the protected field to null.
        /// </summary>
        protected virtual void FillDescriptors()
        {
            if (descriptors == null)
            {
                descriptors = new Dictionary<string, string>();
            }
            else
            {
                descriptors.Clear();
            }
        }

        /// <summary>
        /// Accepts only a lambda whose body is a member access. A converted value-type member
        /// arrives wrapped in Convert and also throws.
        /// </summary>
        public string GetPropertyName<T>(Expression<Func<T>> propertyLambda)
        {
            // The as-cast yields null for any other body shape, such as a method call or a
            // constant, and the next check turns that into an ArgumentException.
            MemberExpression me = propertyLambda.Body as MemberExpression;

            if (me == null)
            {
                throw new ArgumentException( "You must pass a lambda of the form: " +
                    "'() => Class.Property' or '() => object.Property'");
            }

            // Only the member name is kept, so () => a.Name and () => b.Name give the same key.
            return me.Member.Name;
        }

        /// <summary>
        /// Records one descriptor for property key of type. A non-empty overridenValue wins and the
        /// attribute is not read; otherwise a DescriptorAttribute of Enter yields "Enter" and any
        /// other value yields "Select". With neither, nothing is added and Get later returns an
        /// empty string.
        /// </summary>
        protected void GetDescriptor(ref string key, ref Type type, string overridenValue = null)
        {
            string descriptor = string.Empty;
            if (!string.IsNullOrEmpty(overridenValue))
            {
                descriptor = overridenValue;
            }
            else
            {
                // Throws NullReferenceException if type has no public property named key.
                // Dictionary.Add throws if the same key is described twice before FillDescriptors
                // clears the dictionary.
                DescriptorAttribute attr = type.GetProperty(key).GetCustomAttributes(typeof(DescriptorAttribute)).FirstOrDefault() as DescriptorAttribute;
                if (attr != null)
                {
                    if (attr.Descriptor == TypeDescriptor.Enter)
                    {
                        descriptor = "Enter";
                    }
                    else
                    {
                        descriptor = "Select";
                    }
                }
            }

            if (!string.IsNullOrEmpty(descriptor))
            {
                descriptors.Add(key, descriptor);
            }
        }


        /// <summary>
        /// Returns the protected invariantCulture field, which starts as
        /// CultureInfo.InvariantCulture; a derived class can assign a different culture to that
        /// field.
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                return invariantCulture;
            }
        }

        public event OnMessageReceived MessageReceived;
        /// <summary>
        /// Public entry for views or services to raise MessageReceived. The ref parameters pass the
        /// caller's locals by reference, though RaiseEvent does not reassign them.
        /// </summary>
        public void PostNewMessage(string message, string title)
        {
            RaiseEvent(ref message, ref title);
        }
        protected virtual void RaiseEvent(ref string message, ref string title)
        {
            // The delegate is copied to a local first, so a handler removed on another thread
            // between the null check and the call cannot leave a null to invoke. A null or empty
            // message is dropped, and the title is passed as is.
            OnMessageReceived task = MessageReceived;
            if (task != null && !string.IsNullOrEmpty(message))
            {
                task(message, title);
            }
        }

        /// <summary>
        /// Returns an empty string instead of the type name, so a view model bound directly as text
        /// shows nothing.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        protected CultureInfo invariantCulture = CultureInfo.InvariantCulture;
        /// <summary>
        /// Each instance starts at the minimum of five items.
        /// </summary>
        protected int itemsPerPage = minItemsPerPage;
        public virtual int ItemsPerPage
        {
            get
            {
                return itemsPerPage;
            }
            set
            {
                // Values below 5, including zero and negatives, are clamped to 5.
                itemsPerPage = value < minItemsPerPage ? minItemsPerPage : value;
            }
        }

        /// <summary>
        /// Read on every call, so a state change redirects later requests at once, while calls
        /// already started keep the manager they were made on.
        /// </summary>
        public static IDataManager DataManager
        {
            get
            {
                // Both Offline and Overdue use the offline manager. Syncing and Online use the
                // online one.
                if (AppState != ApplicationState.Offline && (AppState != ApplicationState.Overdue))
                {
                    return dManager;
                }
                else
                {
                    return offDManager;
                }
            }
        }

        /// <summary>
        /// Raised only by RaiseApplicationStateChanged. The AppState setter does not raise it, so
        /// code that changes the state must call that method to notify listeners.
        /// </summary>
        public static event EventHandler ApplicationStateChanged;

        public static ApplicationState AppState
        {
            get
            {
                return appState;
            }

            set
            {
                appState = value;

                // Syncing is a transient state and is not persisted, so a restart restores the
                // last stable state. The cache is pulsed on every change, so the cache must exist
                // before AppState is first set.
                if (AppState != ApplicationState.Syncing)
                {
                    // Stored as the enum's integer value.
                    Settings.Instance.SetValue("AppState", (int)appState);
                }

                cache.StartPulsing();
            }
        }

        /// <summary>
        /// True for every state other than Online, including Syncing.
        /// </summary>
        public static bool IsOffline
        {
            get
            {
                return appState != ApplicationState.Online;
            }
        }

        public static int CurrentDayInOffline
        {
            get
            {
                // Counts from 1 on the start day itself. For example, a start three days ago gives
                // day 4. A future or unset-in-the-future start gives 1. When Overdue, the result
                // is at least MaxDaysInOfline + 1.
                int diff = (DateTime.Now - OfflineStartDate).Days + 1;
                if (diff <= 0)
                {
                    return 1;
                }
                else if (appState == ApplicationState.Overdue)
                {
                    // Example: with MaxDaysInOfline at 7 and a start two days ago, diff is 3, yet
                    // Overdue reports 8 so the count stays past the limit.
                    return Math.Max(MaxDaysInOfline + 1, diff);
                }
                return diff;
            }
        }

        public static int MaxDaysInOfline
        {
            get
            {
                return maxDaysInOfline;
            }
            set
            {
                maxDaysInOfline = value;
                // Persisted on every assignment, including unchanged values. No range check is
                // applied, so zero or negative limits are stored as given.
                Settings.Instance.SetValue("MaxDaysInOfline", value);
            }
        }

        public static DateTime OfflineStartDate
        {
            get
            {
                return offlineStartDate;
            }
            set
            {
                offlineStartDate = value;
                // MinValue stands for "not set" and is not persisted. The in-memory value is still
                // updated.
                if (offlineStartDate != DateTime.MinValue)
                {
                    Settings.Instance.SetValue("OfflineStartDate", offlineStartDate);
                }
            }
        }

        /// <summary>
        /// Sends null as sender and a fresh EventArgs, and copies the handler list first for the
        /// same reason as RaiseEvent.
        /// </summary>
        public static void RaiseApplicationStateChanged()
        {
            EventHandler task = ApplicationStateChanged;

            if (task != null)
            {
                task(null, new EventArgs());
            }
        }

        /// <summary>
        /// Exposes the shared cache, which stays null until the first view model is constructed.
        /// </summary>
        public static CollectionCache Cache
        {
            get
            {
                return cache;
            }
            private set
            {
                cache = value;
            }
        }

        /// <summary>
        /// Each instance lazily fills shared statics on first construction. Passing isDummy
        /// replaces the shared online manager for every view model. Registration with Settings
        /// keeps every constructed view model referenced.
        /// </summary>
        public ViewModelBase(bool isDummy = false)
        {
            if (isDummy)
            {
                dManager = new DummyDataManager();
            }

            // dManager is set when the type loads, so this branch only runs if a derived class has
            // nulled the protected field.
            if (dManager == null)
            {
                dManager = new OnlineDataManager();
            }
            // Broker and cache are filled once for the whole process by whichever view model is
            // constructed first.
            if (broker == null)
            {
                broker = new PushBrokerBase();
            }
            if (cache == null)
            {
                cache = CollectionCache.Instance;
            }
            // On the first non-dummy construction, sysInfo must already be set. The field is read
            // directly, so a missing SystemInfo fails with a plain null dereference rather than
            // the descriptive exception.
            if (devicePlatform == null)
            {
                // Assigning devicePlatform also marks the block as done, so later constructions
                // skip it. AppVersion is an instance property, so only the first view model built,
                // and only when it is not a dummy, receives the version here.
                devicePlatform = DevicePlatform.Android;
                if (!isDummy)
                {
                    AppVersion = sysInfo.ApplicationVersion;
                }
            }
            Settings.Instance.AddViewModel(this);
        }

        /// <summary>
        /// Runs once before the type is first used, so RoadRefService is available even before any
        /// view model is constructed.
        /// </summary>
        static ViewModelBase()
        {
            RoadRefService = new RoadRefService();
        }

        /// <summary>
        /// Fixed to DevicePlatform.Android by the first constructor and null before that.
        /// </summary>
        public static DevicePlatform DevicePlatform
        {
            get
            {
                return devicePlatform;
            }
        }

        public string AppVersion
        {
            get
            {
                return appVersion;
            }

            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            set
            {
                appVersion = value;
                OnPropertyChanged(nameof(AppVersion));
            }
        }

        protected bool isTablet;
        public bool IsTablet
        {
            get
            {
                return isTablet;
            }
            set
            {
                SetProperty(ref isTablet, value);
            }
        }

        private static StringServiceBase stringService;
        public static StringServiceBase StringService
        {
            get
            {
                // Reading the service before platform start-up assigns it throws instead of
                // returning null; IsStringServiceInitialized tests for it without throwing.
                if (stringService == null)
                {
                    throw new NullReferenceException(
                        $"ViewModelBase.StringService has not been set. Derive a class from Shared.Localization.StringServiceBase, override Init() metod and init mentioned reference in {devicePlatform.EntryPointName}");
                }
                return stringService;
            }
            set
            {
                // Assigning a non-null service re-initialises every validation error table,
                // because their messages come from this service. Assigning null skips that step
                // and leaves the old messages in place.
                stringService = value;
                if (stringService != null)
                {
                    ValidationError.InitErrors();
                    GoodsValidationError.InitErrors();
                    SmartCardValidationError.InitErrors();
                    OrderValidationError.InitErrors();
                    FormValidationError.InitErrors();
                    Models.Triplog.TriplogValidationError.InitErrors();
                    SJASubtaskError.InitErrors();
                    SJAParticipantError.InitErrors();
                    SJAValidationError.InitErrors();
                    PhotoBucketError.InitErrors();
                    CustomerExError.InitErrors();
                }
            }
        }

        public static bool IsStringServiceInitialized
        {
            get
            {
                return stringService != null;
            }
        }

        private static SystemInfoBase sysInfo;
        /// <summary>
        /// Same pattern as the other service slots below: a public setter for platform start-up
        /// code and a getter that throws a NullReferenceException naming the entry point when
        /// nothing was assigned. Assigning null is accepted and makes the getter throw again.
        /// </summary>
        public static SystemInfoBase SystemInfo
        {
            get
            {
                if (sysInfo == null)
                {
                    throw new NullReferenceException(
                        $"ViewModelBase.SystemInfo has not been set. Derive a class from Shared.Services.SystemInfoBase, override Init() method and init mentioned reference in {devicePlatform.EntryPointName}");
                }
                return sysInfo;
            }
            set
            {
                sysInfo = value;
            }
        }

        private static WorkhoursReminderBase workhoursReminder;
        public static WorkhoursReminderBase WorkhoursReminder
        {
            get
            {
                if (workhoursReminder == null)
                {
                    throw new NullReferenceException(
                        $"ViewModelBase.WorkhoursReminder has not been set. Derive a class from Shared.Services.WorkhoursReminderBase, override Init() method and init mentioned reference in {devicePlatform.EntryPointName}");
                }
                return workhoursReminder;
            }
            set
            {
                workhoursReminder = value;
            }
        }

        private static MediaServiceBase mediaService;
        public static MediaServiceBase MediaService
        {
            get
            {
                if (mediaService == null)
                {
                    throw new NullReferenceException(
                        $"ViewModelBase.MediaService has not been set. Derive a class from Shared.Services.MediaServiceBase, override Init() method and init mentioned reference in {devicePlatform.EntryPointName}");
                }
                return mediaService;
            }
            set
            {
                mediaService = value;
            }
        }

        private static ILocationManagerBase locationManager;
        public static ILocationManagerBase LocationManager
        {
            get
            {
                if (locationManager == null)
                {
                    throw new NullReferenceException(
                        $"ViewModelBase.LocationManager has not been set. Derive a class from Shared.Services.LocationServiceBase, override Init() method and init mentioned reference in {devicePlatform.EntryPointName}");
                }
                return locationManager;
            }
            set
            {
                locationManager = value;
            }
        }

        private static ISurveyService surveyService;
        public static ISurveyService SurveyService
        {
            get
            {
                if (surveyService == null)
                {
                    throw new NullReferenceException(
                        $"ViewModelBase.surveyService has not been set. Derive a class from Android.Services.SurveyService, override Init() method and init mentioned reference in {devicePlatform.EntryPointName}");
                }
                return surveyService;
            }
            set
            {
                surveyService = value;
            }
        }

        private static DBServiceBase dbService;
        public static DBServiceBase DBService
        {
            get
            {
                if (dbService == null)
                {
                    throw new NullReferenceException(
                        $"ViewModelBase.DBService has not been set. Derive a class from Shared.Services.DBServiceBase, override Init() method and init mentioned reference in {devicePlatform.EntryPointName}");
                }
                return dbService;
            }
            set
            {
                dbService = value;
            }
        }

        /// <summary>
        /// Unlike the other slots, its message names no entry point.
        /// </summary>
        private static GeoDataManager geoDManager;
        public static GeoDataManager GeoDManager
        {
            get
            {
                if (geoDManager == null)
                {
                    throw new NullReferenceException(
                        $"ViewModelBase.GeoDManager has not been set.");
                }
                return geoDManager;
            }
            set
            {
                geoDManager = value;
            }
        }

        /// <summary>
        /// Created by the first constructed view model; before that the getter returns null rather
        /// than throwing.
        /// </summary>
        private static PushBrokerBase broker;
        public static PushBrokerBase Broker
        {
            get
            {
                return broker;
            }
            private set
            {
                broker = value;
            }
        }

        protected bool loading;
        /// <summary>
        /// Busy flag for views. The setter notifies on every assignment, even of the same value,
        /// and is virtual so derived classes can extend it.
        /// </summary>
        public virtual bool Loading
        {
            get
            {
                return loading;
            }
            set
            {
                loading = value;
                OnPropertyChanged(nameof(Loading));
            }
        }
        /// <summary>
        /// Localized busy caption, read through StringService, so it throws in the same way when no
        /// string service is set.
        /// </summary>
        public virtual string Working
        {
            get
            {
                return StringService.Working;
            }
        }

        protected Orientation currentRotation;
        public Orientation CurrentRotation
        {
            get
            {
                return currentRotation;
            }
            // Only code in this assembly can set the rotation, and each set notifies bindings.
            internal set
            {
                currentRotation = value;
                OnPropertyChanged(nameof(CurrentRotation));
            }
        }

        private static SynchronizationContext synchronizationContext;
        public static SynchronizationContext SynchronizationContext
        {
            get
            {
                if (synchronizationContext == null)
                {
                    throw new NullReferenceException(
                        $"ViewModelBase.SynchronizationContext has not been set. Set SynchronizationContext from {devicePlatform.EntryPointName}");
                }
                return synchronizationContext;
            }
            // Internal setter, so only code in this assembly can install the context, while
            // outside code can only read it.
            internal set
            {
                synchronizationContext = value;
            }
        }

        /// <summary>
        /// Skipped whenever IsOffline holds, which includes Syncing and Overdue. The statistic is
        /// then discarded without being stored, and OK is returned.
        /// </summary>
        public static async Task<BaseResult> SendUsageStatisticsAsync(int itemId, ButtonType typeId)
        {
            var result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            if (IsOffline)
            {
                return result;
            }

            var item = new StatisticItem(typeId, itemId);
            // IsOffline is false here only in the Online state, so DataManager resolves to the
            // online manager. Each call sends a one-item list.
            result = await DataManager.SendUsageStatisticsAsync(new List<StatisticItem> { item });
            return result;
        }

        /// <summary>
        /// Delegates to the shared cache and returns its result unchanged.
        /// </summary>
        public async Task<BaseResult> GetDevUrlsAsync()
        {
            return await cache.GetDevUrlsAsync();
        }

        /// <summary>
        /// Plain per-instance auto-properties; setting them raises no PropertyChanged.
        /// </summary>
        public string MobileApiUrl { get; set; }

        public string WebUrl { get; set; }

        public string BffUrl { get; set; }
    }
}
