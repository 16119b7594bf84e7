using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Models.Pulse;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.UserObject;

namespace MidaTo.Shared.ViewModels
{
    /// <summary>
    /// The application shell: the main (left) and user (right) menus with their badges, the
    /// signed-in user's companies, impersonation, the server picker and the online, syncing and
    /// offline states.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region Fields

        private static MainViewModel instance;

        private ObservableCollection<Models.Menu.Instance> menu = new ObservableCollection<Models.Menu.Instance>();
        private ObservableCollection<Models.Menu.Instance> userMenu = new ObservableCollection<Models.Menu.Instance>();
        private List<LinkedUser> companies = new List<LinkedUser>();
        private ObservableCollection<INamed> endpoints;
        private int currentCompanyIndex = -1;
        private int notificationCount;
        private string privacyPolicyURL;
        private string username;

        #endregion

        #region Events

        /// <summary>
        /// Raised with the new total whenever the user menu's badge count changes.
        /// </summary>
        public event OnRootBadgeCountChanged RootBadgeCountChanged;

        #endregion

        #region Constructor

        private MainViewModel()
        {
        }

        /// <summary>
        /// Lazy singleton with double-checked locking.
        /// </summary>
        public static MainViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new MainViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The left drawer: server menu groups, with only the implemented modules kept.
        /// </summary>
        public ObservableCollection<Models.Menu.Instance> Menu
        {
            get
            {
                return menu;
            }
        }

        /// <summary>
        /// The right drawer: the server's user menu.
        /// </summary>
        public ObservableCollection<Models.Menu.Instance> UserMenu
        {
            get
            {
                return userMenu;
            }
        }

        /// <summary>
        /// The accounts linked to the signed-in user, one per company it can switch to.
        /// </summary>
        public List<LinkedUser> Companies
        {
            get
            {
                return companies;
            }
        }

        /// <summary>
        /// Index into Companies of the company that ChangeCompanyAsync switches to.
        /// </summary>
        public int CurrentCompanyIndex
        {
            get
            {
                return currentCompanyIndex;
            }
            set
            {
                SetProperty(ref currentCompanyIndex, value);
            }
        }

        /// <summary>
        /// The company name is shown in the drawer header when the user can switch companies.
        /// </summary>
        public bool CompanyNameVisible
        {
            get
            {
                return companies != null && companies.Count > 0;
            }
        }

        /// <summary>
        /// The user that ImpersonateAsync signs in as.
        /// </summary>
        public string Username
        {
            get
            {
                return username;
            }
            set
            {
                SetProperty(ref username, value);
            }
        }

        public bool IsImpersonated
        {
            get
            {
                return Settings.Instance.IsImpersonated;
            }
        }

        /// <summary>
        /// The servers to pick from: the static ones and the dev URLs loaded by GetDevUrlsAsync.
        /// </summary>
        public ObservableCollection<INamed> Endpoints
        {
            get
            {
                cache.PrepareEndpoints2(ref endpoints);
                return endpoints;
            }
        }

        /// <summary>
        /// Total of the user menu badges. Setting it raises RootBadgeCountChanged.
        /// </summary>
        public int NotificationCount
        {
            get
            {
                return notificationCount;
            }
            set
            {
                // Negative counts are clamped to 0, as on the menu items.
                notificationCount = value > 0 ? value : 0;
                OnPropertyChanged(nameof(NotificationCount));
                OnPropertyChanged(nameof(NotificationCountDisplay));
                RootBadgeCountChanged?.Invoke(notificationCount);
            }
        }

        /// <summary>
        /// The badge text: the count, or "99+" above 99.
        /// </summary>
        public string NotificationCountDisplay
        {
            get
            {
                return notificationCount > 99 ? "99+" : notificationCount.ToString();
            }
        }

        /// <summary>
        /// Counts taps on the menu button; kept in Settings.
        /// </summary>
        public int MenuTapCount
        {
            get
            {
                return Settings.Instance.MenuTapCount;
            }
            set
            {
                Settings.Instance.MenuTapCount = value;
            }
        }

        /// <summary>
        /// The privacy policy page's address, from the user object or GetPrivacyUrlAsync.
        /// </summary>
        public string PrivacyPolicyURL
        {
            get
            {
                return privacyPolicyURL;
            }
            private set
            {
                SetProperty(ref privacyPolicyURL, value);
            }
        }

        /// <summary>
        /// Names of the main menu groups that work offline, comma separated.
        /// </summary>
        public string OfflineModules
        {
            get
            {
                Dictionary<OfflineItem, List<CollectionType>> toc = RegistrationRules.Instance.OfflineTOC;
                if (toc == null)
                {
                    return string.Empty;
                }
                return string.Join(", ", menu.Where(x => toc.ContainsKey((OfflineItem)x.Id)).Select(x => x.Name));
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Loads what the shell needs after sign-in or on a restored session: the user object
        /// (when restoreUserObject is set), both menus and, while online, the badges; then starts
        /// the cache pulse and fills the offline tables that are still empty.
        /// </summary>
        public async Task<BaseResult> GetInititalizeAsync(bool restoreUserObject = true)
        {
            Loading = true;

            if (restoreUserObject)
            {
                UserObject userObject = Settings.Instance.UserObject;
                if (userObject != null)
                {
                    SetUserObject(ref userObject);
                }
            }

            BaseResult result = await GetMenuAsync();
            if (result.StatusCode != HttpStatusCode.OK)
            {
                Loading = false;
                return result;
            }

            // While offline the user menu is replaced by the offline panel; the offline manager
            // answers it with an empty result, which is no failure.
            BaseResult userMenuResult = await GetUserMenuAsync();
            if (userMenuResult.StatusCode != HttpStatusCode.OK && AppState == ApplicationState.Online)
            {
                Loading = false;
                return userMenuResult;
            }

            if (AppState == ApplicationState.Online)
            {
                BadgesResult badgesResult = await dManager.GetBadgesAsync();
                if (badgesResult.StatusCode == HttpStatusCode.OK)
                {
                    SetBadges(badgesResult.Badges);
                }

                cache.StartPulsing();

                // The offline tables are filled in the background, so going offline finds them;
                // TryToGoOffline waits while PrefillInProgress is set.
                if (RegistrationRules.Instance.OfflineSupport && !cache.PrefillInProgress)
                {
                    _ = cache.PrefillCollectionsAsync();
                }
            }

            Loading = false;
            return result;
        }

        /// <summary>
        /// Takes over the signed-in user's data: linked companies, the privacy policy address and
        /// the allowed days offline.
        /// </summary>
        public void SetUserObject(ref UserObject userObject)
        {
            if (userObject != null && !RegistrationRules.Instance.IsInitialized)
            {
                RegistrationRules.Instance.Initialize(ref userObject);
            }

            companies = userObject?.LinkedUsers ?? new List<LinkedUser>();
            currentCompanyIndex = -1;
            OnPropertyChanged(nameof(Companies));
            OnPropertyChanged(nameof(CompanyNameVisible));

            PrivacyPolicyURL = userObject?.PrivacyPolicyUrl;

            if (userObject != null)
            {
                MaxDaysInOfline = RegistrationRules.Instance.NumberOfDaysOffline;
            }
        }

        /// <summary>
        /// Restores the stored application state, and turns Offline into Overdue once the allowed
        /// days offline have passed. Runs on every resumed activity.
        /// </summary>
        public void RestoreAppState()
        {
            // Syncing is transient: a running sync keeps its state.
            if (AppState == ApplicationState.Syncing)
            {
                return;
            }

            ApplicationState state = (ApplicationState)Settings.Instance.GetValue("AppState", (int)ApplicationState.Online);
            MaxDaysInOfline = Settings.Instance.GetValue("MaxDaysInOfline", MaxDaysInOfline);
            OfflineStartDate = Settings.Instance.GetValue("OfflineStartDate", OfflineStartDate);

            if (state == ApplicationState.Offline || state == ApplicationState.Overdue)
            {
                int day = (DateTime.Now - OfflineStartDate).Days + 1;
                state = day > MaxDaysInOfline ? ApplicationState.Overdue : ApplicationState.Offline;
            }
            else
            {
                state = ApplicationState.Online;
            }

            if (AppState != state)
            {
                AppState = state;
                RaiseApplicationStateChanged();
            }
        }

        #endregion

        #region Menus

        /// <summary>
        /// Loads the main menu through the current data manager (SQLite while offline). Sub items
        /// of modules the app does not implement are dropped, and a group left without sub items
        /// goes with them.
        /// </summary>
        public async Task<MenuResult> GetMenuAsync()
        {
            MenuResult result = await DataManager.GetMenuAsync();

            if (result.StatusCode == HttpStatusCode.OK && result.Menu != null && result.Menu.Instances != null)
            {
                List<Models.Menu.Instance> instances = result.Menu.Instances;
                for (int i = 0; i < instances.Count; i++)
                {
                    Models.Menu.Instance item = instances[i];
                    if (item.HasChildren)
                    {
                        item.SubInstances = item.SubInstances.Where(x => supportedIds.Contains(x.Id)).ToList();
                        if (item.SubInstances.Count == 0)
                        {
                            instances.RemoveAt(i);
                            i--;
                        }
                    }
                }

                // The same list object is refilled, so adapters built on it stay valid.
                menu.Clear();
                for (int i = 0; i < instances.Count; i++)
                {
                    menu.Add(instances[i]);
                }
                UpdateMenuGPSItemText();
            }

            return result;
        }

        /// <summary>
        /// Loads the user menu through the current data manager.
        /// </summary>
        public async Task<MenuResult> GetUserMenuAsync()
        {
            MenuResult result = await DataManager.GetUserMenuAsync();

            if (result.StatusCode == HttpStatusCode.OK && result.Menu != null && result.Menu.Instances != null)
            {
                userMenu.Clear();
                for (int i = 0; i < result.Menu.Instances.Count; i++)
                {
                    userMenu.Add(result.Menu.Instances[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Puts each badge on the menu item with its Id; the user menu badges add up to
        /// NotificationCount.
        /// </summary>
        private void SetBadges(List<Badge> badges)
        {
            if (badges == null)
            {
                return;
            }

            int total = 0;
            for (int i = 0; i < badges.Count; i++)
            {
                Badge badge = badges[i];
                Models.Menu.Instance item = menu.FirstOrDefault(x => x.Id == badge.Id);
                if (item != null)
                {
                    item.NotificationCount = badge.Count;
                }
                item = userMenu.FirstOrDefault(x => x.Id == badge.Id);
                if (item != null)
                {
                    item.NotificationCount = badge.Count;
                    total += item.NotificationCount;
                }
            }
            NotificationCount = total;
        }

        /// <summary>
        /// Collapses every group of the main menu.
        /// </summary>
        public void CollapseLeftMenu()
        {
            for (int i = 0; i < menu.Count; i++)
            {
                menu[i].SetExpanded(false);
            }
        }

        /// <summary>
        /// Names the GPS menu item after the action it offers: stop while GPS tracking runs,
        /// start otherwise.
        /// </summary>
        public void UpdateMenuGPSItemText()
        {
            Models.Menu.Instance item = menu.FirstOrDefault(x => x.ItemType == ItemType.GPS);
            if (item == null)
            {
                return;
            }

            LocationManagerState mode = GeopositioningSettings.Instance.LocationManagerMode;
            // The modes in which LocationManager runs GPS tracking, alone or beside geofencing.
            bool tracking = mode == LocationManagerState.TrackingMode || mode == LocationManagerState.All;

            // The event is unsuppressed only around the rename, so the drawer refreshes once.
            Models.Menu.Instance.SuppressEvent = false;
            item.Name = tracking ? StringService.StopGPS : StringService.StartGPS;
            Models.Menu.Instance.SuppressEvent = true;
        }

        /// <summary>
        /// Starts GPS tracking when it is off and stops it when it runs.
        /// </summary>
        public async Task ToggleLocationTrackingAsync()
        {
            if (LocationManager.IsTracking)
            {
                await LocationManager.StopTracking();
            }
            else
            {
                await LocationManager.StartTracking();
            }

            Settings.Instance.LocationTracking = LocationManager.IsTracking;
            UpdateMenuGPSItemText();
        }

        #endregion

        #region Application state

        /// <summary>
        /// Switches between online, syncing and offline. Going offline records the start day,
        /// loads the offline menu and sets the offline reminders; syncing first checks that the
        /// server answers; going online reloads the menus and badges and removes the reminders.
        /// </summary>
        public async Task<BaseResult> ChangeApplicationStatus(ApplicationState state)
        {
            BaseResult result = new BaseResult() { StatusCode = HttpStatusCode.OK };

            switch (state)
            {
                case ApplicationState.Offline:
                case ApplicationState.Overdue:
                    // A failed sync returns to offline and keeps the day it started.
                    if (AppState == ApplicationState.Online)
                    {
                        OfflineStartDate = DateTime.Now;
                    }
                    AppState = (DateTime.Now - OfflineStartDate).Days + 1 > MaxDaysInOfline ? ApplicationState.Overdue : ApplicationState.Offline;
                    result = await GetMenuAsync();
                    // The weekly alarms that remind of the offline mode; a new set replaces the old.
                    WorkhoursReminder.SetOfflineReminder();
                    break;

                case ApplicationState.Syncing:
                    result = await dManager.GetMenuAsync();
                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        return result;
                    }
                    AppState = ApplicationState.Syncing;
                    break;

                case ApplicationState.Online:
                    AppState = ApplicationState.Online;
                    result = await GetInititalizeAsync(false);
                    WorkhoursReminder.RemoveOfflineReminders();
                    break;
            }

            RaiseApplicationStateChanged();
            return result;
        }

        #endregion

        #region Companies and impersonation

        /// <summary>
        /// Signs in as the linked user at CurrentCompanyIndex, which replaces the session.
        /// </summary>
        public async Task<LoginResult> ChangeCompanyAsync()
        {
            LinkedUser company = companies[currentCompanyIndex];

            Loading = true;
            LoginResult result = await dManager.ChangeCompanyAsync(company.UserName);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                UserObject userObject = result.UserObject;

                Settings.Instance.Token = userObject.Token;
                Settings.Instance.TokenExpirationDateInTicks = DateTime.Now.AddDays(1).AddMinutes(-1).Ticks;
                Settings.Instance.UserObject = userObject;
                Settings.Instance.UserId = userObject.User.Id.ToString();
                Settings.Instance.Username = company.UserName;

                BaseResult initResult = await StartSessionAsync(userObject);
                result.StatusCode = initResult.StatusCode;
                result.Title = initResult.Title;
                result.Error = initResult.Error;
            }
            Loading = false;

            return result;
        }

        /// <summary>
        /// Signs in as Username on top of the current session. The real session stays stored
        /// and comes back with RestoreImperosnationAsync.
        /// </summary>
        public async Task<BaseResult> ImpersonateAsync()
        {
            Loading = true;
            LoginResult result = await dManager.ChangeCompanyAsync(username, true);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                UserObject userObject = result.UserObject;
                Settings.Instance.Impersonate(ref userObject);
                RegistrationRules.Instance.Initialize(ref userObject);

                BaseResult initResult = await StartSessionAsync(userObject);
                Loading = false;
                return initResult;
            }
            Loading = false;

            return result;
        }

        /// <summary>
        /// Ends the impersonation and returns to the stored session.
        /// </summary>
        public async Task<BaseResult> RestoreImperosnationAsync()
        {
            Loading = true;
            Settings.Instance.IsImpersonated = false;
            Settings.Instance.ImpersonatedToken = null;
            Settings.Instance.ImpersonatedUserObj = null;
            Settings.Instance.ImpersonatedUserId = null;

            UserObject userObject = Settings.Instance.UserObject;
            RegistrationRules.Instance.Initialize(ref userObject);

            BaseResult result = await StartSessionAsync(userObject);
            Loading = false;

            return result;
        }

        /// <summary>
        /// The common tail of a session switch: the user's language, the shell data and the main
        /// widget.
        /// </summary>
        private async Task<BaseResult> StartSessionAsync(UserObject userObject)
        {
            if (userObject.User != null && !string.IsNullOrEmpty(userObject.User.Language))
            {
                Settings.Instance.SetApplicationCulture(userObject.User.Language);
            }
            StringService.Init();

            SetUserObject(ref userObject);
            DashboardViewModel.Instance.MainWidgetId = userObject.MainWidgetId;

            return await GetInititalizeAsync(false);
        }

        #endregion

        #region Servers

        /// <summary>
        /// Signs in again on another server: the endpoint at position, or the given server
        /// address for custom and story endpoints.
        /// </summary>
        public async Task<LoginResult> RerouteAuthAsync(string username, string password, int position, string server)
        {
            APIEndPoint endpoint = Endpoints[position] as APIEndPoint;

            if (!string.IsNullOrEmpty(server))
            {
                Settings.Instance.MainUrl = server;
                Settings.Instance.CustomEndpoint = server;
                Settings.Instance.LastUsedEndpointType = endpoint != null ? endpoint.EndPointType : EndPointType.Custom;
            }
            else if (endpoint != null && endpoint.Urls != null)
            {
                Settings.Instance.MainUrl = endpoint.Urls.Url;
                Settings.Instance.WebUrl = endpoint.Urls.WebUrl;
                Settings.Instance.BffUrl = endpoint.Urls.BffUrl;
                Settings.Instance.LastUsedEndpointType = endpoint.EndPointType;
            }

            // The chosen server is used as it is, without trying the static list.
            Settings.Instance.SuppressUrlLookup = true;

            Loading = true;
            LoginResult result = await dManager.LoginAsync(username, password, false);
            Loading = false;

            return result;
        }

        /// <summary>
        /// Loads the privacy policy address for the app's language.
        /// </summary>
        public async Task<PrivacyURLResult> GetPrivacyUrlAsync()
        {
            string culture = Settings.Instance.Culture != null ? Settings.Instance.Culture.Name : Culture.Name;

            PrivacyURLResult result = await dManager.GetPrivacyPolicyURLAsync(culture);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                PrivacyPolicyURL = result.PrivacyPolicyURL;
            }

            return result;
        }

        #endregion

        #region ViewModelBase

        public override void Clear()
        {
            menu.Clear();
            userMenu.Clear();
            companies = new List<LinkedUser>();
            currentCompanyIndex = -1;
            privacyPolicyURL = null;
            username = null;
            NotificationCount = 0;
        }

        public override void Refresh()
        {
        }

        public override void ResetIntermidiateViewState()
        {
        }

        #endregion
    }
}
