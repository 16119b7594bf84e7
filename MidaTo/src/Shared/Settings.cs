/*
 * Holds the app's persisted settings and session state in one process-wide instance backed by an
 * Android SharedPreferences file named "AppConfig". Most properties follow one of two patterns. In
 * the first, a cached field is loaded from preferences on first read, with 0, -1, null or an unset
 * nullable meaning "not loaded". In the second, the getter re-reads preferences on every access.
 * Setters update the field and commit the preference at once. The current user object is cached
 * statically, stored as JSON with a backup copy, and can be promoted from a pending copy while
 * MovePending is set. In-memory impersonation overrides Token, UserId and UserObject, and LogOff
 * tears down services and, when forced, wipes stored identity, URLs and the last-used IDs that
 * GetIndices, SetIndices and FlushIndices move to and from the database.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using MidaTo.Android;
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.UserObject;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using global::Android.Content;
using System.Threading;
using MidaTo.Shared.Internals;

namespace MidaTo.Shared
{
    /// <summary>
    /// The constructor is private and the static field initializer creates the single instance.
    /// That constructor reads Android's Application.Context, so the class must not be touched
    /// before the application context exists.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Signature of RefreshFailed handlers; it carries no arguments, so a handler reads
        /// whatever state it needs from Settings or RequestExecutor itself.
        /// </summary>
        public delegate void OnRefreshFailed();
        private static Settings instance = new Settings();
        /// <summary>
        /// Guards only the read of the instance reference inside Instance; no other member of this
        /// class takes this lock, so property reads and writes are not synchronized with each
        /// other.
        /// </summary>
        private static object syncRoot = new object();
        /// <summary>
        /// View models registered through AddViewModel; RefreshViewModels, ClearViewModels and
        /// ResetIntermidiateViewState walk this list in registration order.
        /// </summary>
        private List<ViewModelBase> viewModels;

        /// <summary>
        /// Holds the editor from the most recent SetValue or RemoveValue call; each of those calls
        /// replaces it with a fresh editor from preferences before writing.
        /// </summary>
        private ISharedPreferencesEditor editor;
        private global::Android.Content.ISharedPreferences preferences;

        private IPushListener topListener;

        /// <summary>
        /// Returns the instance created by the static initializer; the lock does not create or
        /// replace anything, it only wraps the read of the reference.
        /// </summary>
        public static Settings Instance
        {
            get
            {
                lock (syncRoot)
                {
                    return instance;
                }
            }
        }

        /// <summary>
        /// The build's integration token, sent in the IntegrationToken header and with the token
        /// refresh.
        /// </summary>
        public static string IntegrationToken
        {
            get
            {
                return DataConstants.IntegrationToken;
            }
        }

        /// <summary>
        /// Caches for Token, TokenExpirationDateInTicks, IsLoggedIn and the stored user ID; null or
        /// empty, -1 and an unset nullable mean "not loaded yet", so the matching getter falls back
        /// to preferences.
        /// </summary>
        private String token = null;
        private long tokenExpirationDate = -1;
        private Boolean? isLoggedIn = null;
        private string userId = null;

        /// <summary>
        /// Single listener slot kept only in memory, separate from the Subscribers dictionary that
        /// LogOff clears.
        /// </summary>
        public IPushListener TopListener
        {
            get { return topListener; }
            set
            {
                // Ignores null and a listener equal to the current one, so once set the listener
                // can be replaced with another but never cleared back to null through this setter.
                if (value != null && !value.Equals(topListener))
                {
                    topListener = value;
                }
            }
        }

        /// <summary>
        /// Kept only in memory; unlike Token it is never written to preferences, so it is null
        /// again after the process restarts.
        /// </summary>
        public string BffToken { get; set; }

        public string Token
        {
            get
            {
                // The impersonated token wins only when impersonation is on, an impersonated user
                // object is set and the token is non-empty; otherwise the stored token is returned
                // even while IsImpersonated is true.
                if (isImpersonated && impersonatedUserObject != null && !string.IsNullOrEmpty(impersonatedToken))
                    return impersonatedToken;

                // An empty cache triggers a preference read on each access, so a stored empty
                // token costs a lookup every time the property is read.
                if (String.IsNullOrEmpty(token))
                    token = Settings.Instance.GetValue("Token", String.Empty);

                return token;
            }
            set
            {
                // While impersonating, the new token goes only to the in-memory impersonation
                // field, so the stored token stays intact for when impersonation ends.
                if (isImpersonated)
                    impersonatedToken = value;
                else
                {
                    token = value;
                    Settings.Instance.SetValue("Token", token);
                }
            }
        }

        public long TokenExpirationDateInTicks
        {
            get
            {
                // The expiry is stored as a string under "TokenExpiresIn" and parsed with
                // Convert.ToInt64, so a stored value that is not a number makes this getter throw
                // FormatException. A stored -1 leaves the cache at -1, which is re-read on the
                // next call.
                if (tokenExpirationDate == -1)
                    tokenExpirationDate = Convert.ToInt64(Settings.Instance.GetValue("TokenExpiresIn", "-1"));

                return tokenExpirationDate;
            }
            set
            {
                tokenExpirationDate = value;
                Settings.Instance.SetValue("TokenExpiresIn", tokenExpirationDate.ToString());
            }
        }

        public DateTime ExpirationDate
        {
            get
            {
                // With no usable stored expiry (ticks of -1 or any other negative value) the
                // current local time is returned, so an unknown expiry reads as expiring now;
                // ticks of 0 give DateTime.MinValue.
                DateTime date = DateTime.Now;
                long ticks = TokenExpirationDateInTicks;
                if (ticks > -1)
                    date = new DateTime(ticks);

                return date;
            }
        }
        public string UserId
        {
            get
            {
                // Same precedence as Token: the impersonated ID is used only when an impersonated
                // user object is present and the ID is non-empty; otherwise the stored ID is
                // returned.
                if (isImpersonated && impersonatedUserObject != null)
                {
                    if (!String.IsNullOrEmpty(impersonatedUserId))
                        return impersonatedUserId;
                }

                if (String.IsNullOrEmpty(userId))
                    userId = Settings.Instance.GetValue("UserId", String.Empty);

                return userId;
            }
            set
            {
                // While impersonating, only the in-memory impersonated ID changes and the stored
                // "UserId" is left as it was.
                if (isImpersonated)
                    impersonatedUserId = value;
                else
                {
                    userId = value;
                    Settings.Instance.SetValue("UserId", userId);
                }
            }
        }
        /// <summary>
        /// Always returns the stored user ID and skips the impersonation check in UserId, so
        /// callers can reach the real account while impersonating; it shares the userId cache with
        /// UserId.
        /// </summary>
        public string OriginalUserId
        {
            get
            {
                if (String.IsNullOrEmpty(userId))
                    userId = Settings.Instance.GetValue("UserId", String.Empty);

                return userId;
            }
        }

        public event OnRefreshFailed RefreshFailed;

        internal void RaiseTokenRefreshFailed()
        {
            // Fires at most once until RequestExecutor.TokenRefreshFailed is reset (the UserObject
            // setter resets it when storing a non-null object), and never while offline or with no
            // handlers attached. The flag is set before handlers run, so a handler that causes
            // another failure does not fire the event again.
            if (RefreshFailed != null && !RequestExecutor.TokenRefreshFailed && !ViewModelBase.IsOffline)
            {
                RequestExecutor.TokenRefreshFailed = true;
                RefreshFailed();
            }
        }

        /// <summary>
        /// Read from preferences on every access; there is no cached field behind it.
        /// </summary>
        public string Username
        {
            get
            {
                return GetValue("Username", string.Empty);
            }
            set
            {
                SetValue("Username", value);
            }
        }

        /// <summary>
        /// Stored and read directly under "Password"; LogOff blanks it unless RememberPassword is
        /// true.
        /// </summary>
        public string Password
        {
            get
            {
                return GetValue("Password", string.Empty);
            }
            set
            {
                SetValue("Password", value);
            }
        }

        public bool IsLoggedIn
        {
            get
            {
                // The nullable cache is loaded once; after that preference changes made outside
                // this property are not seen.
                if (!isLoggedIn.HasValue)
                {
                    isLoggedIn = GetValue("IsLoggedIn", false);
                }

                return isLoggedIn.Value;
            }
            set
            {
                // Writes only on change; while the cache is still unloaded (null), null != value
                // holds, so the first set always writes even if preferences already hold the same
                // value.
                if (isLoggedIn != value)
                {
                    isLoggedIn = value;

                    SetValue("IsLoggedIn", value);
                }
            }
        }

        /// <summary>
        /// Static cache for the real user's object, shared by the UserObject getter and setter,
        /// ReadUserObject, BackupUserObject and ResetUserObject; ReadUserObject assigns it as a
        /// side effect of parsing.
        /// </summary>
        private static UserObject userObject;
        /// <summary>
        /// Returns the impersonated object while impersonating, otherwise the cached object,
        /// loading it from preferences, the backup or a pending move on first access.
        /// </summary>
        public UserObject UserObject
        {
            get
            {
                if (isImpersonated && impersonatedUserObject != null)
                {
                    return impersonatedUserObject;
                }
                string json = string.Empty;
                // Preferences are read only while the static cache is empty; once loaded, later
                // reads return the cached object and ignore changes to the stored JSON.
                if (userObject == null)
                {
                    var error = false;
                    // With a pending move, the pending JSON is parsed in place of the current one;
                    // MovePending reads preferences on every access, so it is looked up again
                    // further down.
                    if (MovePending)
                        json = GetValue("PendingUserObject", string.Empty);
                    else
                        json = GetValue("UserObj", string.Empty);

                    // ReadUserObject writes the static userObject directly; empty JSON leaves it
                    // null with no error, so an empty store yields null here without falling back
                    // to the backup.
                    ReadUserObject(ref json, out error);
                    if (error)
                    {
                        //read backup
                        error = false;
                        // Only a parse failure reaches the backup. For example, corrupt "UserObj"
                        // JSON with a valid backup loads the backup and then rewrites the backup
                        // from the parsed object.
                        json = GetValue("BACKUP_UserObj", string.Empty);

                        ReadUserObject(ref json, out error);
                        if (error)
                        { 
                            // Both copies failed to parse: a non-forced LogOff runs, RefreshFailed
                            // handlers are notified, and the caller gets null.
                            LogOff();
                            RaiseTokenRefreshFailed();
                            return null;
                        }
                        else
                            BackupUserObject();
                    }

                    if (MovePending)
                    {
                        // userObject is still null here when the pending JSON was empty, so the
                        // current "UserObj" is read instead; a parse failure of that copy only
                        // raises a refresh failure and the getter returns null.
                        if (userObject == null)
                        {
                            var currentObjectError = false;
                            json = GetValue("UserObj", string.Empty);
                            ReadUserObject(ref json, out currentObjectError);
                            if (currentObjectError)
                                RaiseTokenRefreshFailed();
                        }
                        else
                        {
                            // Promotes whichever JSON was just parsed (the pending copy, or the
                            // backup after a failure) to "UserObj" and refreshes the backup, so
                            // the move survives a restart.
                            SetValue("UserObj", json);
                            BackupUserObject();
                        }
                        // Cleared in both branches, so a pending move is attempted once even when
                        // it fell back to the current object.
                        MovePending = false;
                    }

                    if (userObject != null && userObject.Company.Options.Workhours != null && userObject.WorkhourSuggestion != null)
                    {
                        // Recomputed on every load from the company's work-hour Break option:
                        // Break true gives IsCompanyNotUseBreak false, and Break false gives true.
                        userObject.WorkhourSuggestion.IsCompanyNotUseBreak = !userObject.Company.Options.Workhours.Break;
                    }
                }
                
                return userObject;
            }
            set
            {
                // Runs before the impersonation branch and receives the value by ref, so whatever
                // Initialize leaves in value is what gets stored below.
                RegistrationRules.Instance.Initialize(ref value);
                if (isImpersonated)
                    ImpersonatedUserObj = value;
                else
                {
                    if (value != null)
                    {
                        // Storing a non-null object re-arms RaiseTokenRefreshFailed by clearing
                        // the flag it checks.
                        RequestExecutor.TokenRefreshFailed = false;

                        //Dont save a token in DB
                        value.Token = string.Empty;

                        // The object in value itself has its Token blanked, not a copy, so the
                        // instance cached below also carries an empty Token.
                        var json = JsonConvert.SerializeObject(value);

                        SetValue("UserObj", json);

                        //try a readback and create a backup
                        var error = false;
                        // The readback sets the static cache to a freshly deserialized copy, so
                        // BackupUserObject serializes that copy; the cache is then replaced with
                        // value itself a few lines below.
                        ReadUserObject(ref json, out error);
                        if (!error)
                        {
                            BackupUserObject();
                        }
                    }
                    else
                    {
                        // A null object clears both stored copies, so the next getter read finds
                        // no JSON and returns null without logging off, unless a pending move
                        // supplies an object.
                        RemoveValue("UserObj");
                        RemoveValue("BACKUP_UserObj");
                    }
                    userObject = value;
                }


                // Checks the static cache, not value: while impersonating, view models refresh
                // only if a real user object is already cached, and storing null skips the
                // refresh.
                if (userObject != null)
                {
                    Instance.RefreshViewModels();
                }
            }
        }

        /// <summary>
        /// Calls Refresh on each registered view model in order; invoked after the UserObject
        /// setter stores a new object.
        /// </summary>
        internal void RefreshViewModels()
        {
            if (viewModels != null && viewModels.Count > 0)
            {
                for (int i = 0; i < viewModels.Count; i++)
                {
                    viewModels[i].Refresh();
                }
            }
        }

        private String baseUrl = String.Empty;
        public String MainUrl
        {
            get
            {
                // The getter never returns an empty string, because GetValue replaces an empty
                // stored value with the built-in default.
                if (String.IsNullOrEmpty(baseUrl))
                    baseUrl = Settings.Instance.GetValue("BaseUrl", "https://mobileapi.worktime.example");
                
                // Every read of MainUrl, WebUrl or BffUrl stores UseUrlSuffix = false, so reading
                // any of these URLs is also a committed write to preferences.
                UseUrlSuffix = false;
                return baseUrl;
            }
            set
            {
                // Calls Equals on value, so value must not be null; the comparison ignores case,
                // so changing only the letter case of the URL is not stored.
                if (!value.Equals(baseUrl, StringComparison.OrdinalIgnoreCase))
                {
                    baseUrl = value;
                    Settings.Instance.SetValue("BaseUrl", baseUrl);
                }
            }
        }

        private String webUrl;
        public String WebUrl
        {
            get
            {
                // Same load-on-empty pattern as MainUrl, with its own key and default.
                if (String.IsNullOrEmpty(webUrl))
                    webUrl = Settings.Instance.GetValue("WebUrl", "https://web.worktime.example");
                
                UseUrlSuffix = false;
                return webUrl;
            }
            set
            {
                if (!value.Equals(webUrl, StringComparison.OrdinalIgnoreCase))
                {
                    webUrl = value;
                    Settings.Instance.SetValue("WebUrl", webUrl);
                }
            }
        }

        private String bffUrl;
        public String BffUrl
        {
            get
            {
                // Same load-on-empty pattern as MainUrl, with its own key and default.
                if (String.IsNullOrEmpty(bffUrl))
                    bffUrl = Settings.Instance.GetValue("BffUrl", "https://bff2.worktime.example");

                UseUrlSuffix = false;
                return bffUrl;
            }
            set
            {
                if (!value.Equals(bffUrl, StringComparison.OrdinalIgnoreCase))
                {
                    bffUrl = value;
                    Settings.Instance.SetValue("BffUrl", bffUrl);
                }
            }
        }

        /// <summary>
        /// Read from preferences on every access; LogOff with force resets it to 0.
        /// </summary>
        public int MenuTapCount
        {
            get
            {
                return GetValue("MenuTapCount", 0);
            }
            set
            {
                SetValue("MenuTapCount", value);
            }
        }

        /// <summary>
        /// Impersonation state lives only in these in-memory fields and is never written to
        /// preferences, so a process restart ends impersonation. Impersonate sets all four; LogOff
        /// clears them.
        /// </summary>
        private bool isImpersonated = false;
        public bool IsImpersonated
        {
            get { return this.isImpersonated; }
            set { this.isImpersonated = value; }
        }
        private string impersonatedToken = null;
        public string ImpersonatedToken
        {
            get { return this.impersonatedToken; }
            set { this.impersonatedToken = value; }
        }

        private UserObject impersonatedUserObject = null;
        public UserObject ImpersonatedUserObj
        {
            get { return this.impersonatedUserObject; }
            set { this.impersonatedUserObject = value; }
        }

        /// <summary>
        /// -1 marks "not loaded"; the stored default is 0, which LogOff also writes on every
        /// logoff.
        /// </summary>
        private int fontScale = -1;
        public int FontScale
        {
            get
            {
                if (fontScale == -1)
                    fontScale = GetValue("FontScale", 0);

                return fontScale;
            }
            set
            {
                fontScale = value;
                SetValue("FontScale", fontScale);
            }
        }

        private bool registrationReminded = false;
        private bool reminderSet;
        public bool RegistrationReminded
        {
            get
            {
                if (!reminderSet)
                {
                    registrationReminded = GetValue("RegistrationReminded", false);
                }

                return registrationReminded;
            }
            set
            {
                registrationReminded = value;
                SetValue("RegistrationReminded", registrationReminded);
            }
        }

        /// <summary>
        /// Lazy pattern shared by the last-used IDs below: 0 means "not loaded", so the getter
        /// reads preferences while the cached value is 0. For example, after setting 42 the getter
        /// returns 42 from memory; a stored 0 is re-read on every access and still returns 0.
        /// </summary>
        private int lastProjectId = 0;
        public int LastProjectId
        {
            get
            {
                if (lastProjectId == 0)
                    lastProjectId = GetValue("LastProjectId", 0);

                return lastProjectId;
            }
            set
            {
                lastProjectId = value;
                SetValue("LastProjectId", lastProjectId);
            }
        }

        private int lastAbsenceProjectId = 0;
        public int LastAbsenceProjectId
        {
            get
            {
                if (lastAbsenceProjectId == 0)
                    lastAbsenceProjectId = GetValue("LastAbsenceProjectId", 0);

                return lastAbsenceProjectId;
            }
            set
            {
                lastAbsenceProjectId = value;
                SetValue("LastAbsenceProjectId", lastAbsenceProjectId);
            }
        }

        private int lastConsumptionProjectId = 0;
        public int LastConsumptionProjectId
        {
            get
            {
                if (lastConsumptionProjectId == 0)
                    lastConsumptionProjectId = GetValue("LastConsumptionProjectId", 0);

                return lastConsumptionProjectId;
            }
            set
            {
                lastConsumptionProjectId = value;
                SetValue("LastConsumptionProjectId", lastConsumptionProjectId);
            }
        }

        private int lastConsumptionSubProjectId = 0;
        public int LastConsumptionSubProjectId
        {
            get
            {
                if (lastConsumptionSubProjectId == 0)
                    lastConsumptionSubProjectId = GetValue("LastConsumptionSubProjectId", 0);

                return lastConsumptionSubProjectId;
            }
            set
            {
                lastConsumptionSubProjectId = value;
                SetValue("LastConsumptionSubProjectId", lastConsumptionSubProjectId);
            }
        }


        private int lastProductionProjectId = 0;
        public int LastProductionProjectId
        {
            get
            {
                if (lastProductionProjectId == 0)
                    lastProductionProjectId = GetValue("LastProductionProjectId", 0);

                return lastProductionProjectId;
            }
            set
            {
                lastProductionProjectId = value;
                SetValue("LastProductionProjectId", lastProductionProjectId);
            }
        }

        private int lastProductionSubProjectId = 0;
        public int LastProductionSubProjectId
        {
            get
            {
                if (lastProductionSubProjectId == 0)
                    lastProductionSubProjectId = GetValue("LastProductionSubProjectId", 0);

                return lastProductionSubProjectId;
            }
            set
            {
                lastProductionSubProjectId = value;
                SetValue("LastProductionSubProjectId", lastProductionSubProjectId);
            }
        }


        /// <summary>
        /// Loads the per-user index record for the current UserId (the impersonated ID while
        /// impersonating) and applies it through SetIndices; when no record is found, nothing
        /// changes.
        /// </summary>
        public void GetIndices()
        {
            UserIndexDTO userIndex = null;

            // Copied to a local because a ref argument needs a variable, and a property cannot be
            // passed by ref.
            var userId = UserId;
            ViewModelBase.DBService.GetUserIndex(ref userId, out userIndex);

            if (userIndex != null)
                SetIndices(ref userIndex);
        }

        /// <summary>
        /// Assigns through the property setters, so each value is cached and committed to
        /// preferences one key at a time. userIndex must be non-null; it is passed by ref but not
        /// reassigned here.
        /// </summary>
        public void SetIndices(ref UserIndexDTO userIndex)
        {
            LastProjectId = userIndex.LastProjectId;
            LastAbsenceProjectId = userIndex.LastAbsenceProjectId;
            LastSubProjectId = userIndex.LastSubProjectId;
            LastAbsenceSubProjectId = userIndex.LastAbsenceSubProjectId;
            LastAreaId = userIndex.LastAreaId;
            LastAbsenceAreaId = userIndex.LastAbsenceAreaId;
            LastWorkDescriptionCategoryId = userIndex.LastWorkDescriptionCategoryId;
            LastWorkDescriptionId = userIndex.LastWorkDescriptionId;
            LastWorkDescriptionCategoryElementId = userIndex.LastWorkDescriptionCategoryElementId;
            LastDepartmentId = userIndex.LastDepartmentId;
            LastUsedMachineId = userIndex.LastUsedMachineId;
            LastAbsenceWageId = userIndex.LastAbsenceWageId;
            LastWorkhourWageId = userIndex.LastWorkhourWageId;
            LastWorkhourDateTimeId = userIndex.LastWorkhourDateTimeId;
            LastWorkhourComment = userIndex.LastWorkhourComment;
            RestoreLastWorkhourComment = userIndex.RestoreLastWorkhourComment;
            LastUsedToolCategoryId = userIndex.LastUsedToolCategoryId;
            LastUsedToolLocationId = userIndex.LastUsedToolLocationId;
            LastUsedMoveToolLocationId = userIndex.LastUsedMoveToolLocationId;
            LastUsedFormsProjectId = userIndex.LastUsedFormsProjectId;
            LastUsedFormsMachineId = userIndex.LastUsedFormsMachineId;
            MachinesLastUsedMachineId = userIndex.MachinesLastUsedMachineId;
            LastStatusId = userIndex.LastStatusId;
            LastStatusProjectId = userIndex.LastStatusProjectId;
            LastConsumptionProjectId = userIndex.LastConsumptionProjectId;
            LastConsumptionSubProjectId = userIndex.LastConsumptionSubProjectId;
            LastSubmitPhotosProjectId = userIndex.LastSubmitPhotosProjectId;
            LastProductionProjectId = userIndex.LastProductionProjectId;
            LastProductionSubProjectId = userIndex.LastProductionSubProjectId;
            LastProductionMachineId = userIndex.LastProductionMachineId;
            LastProductionProductId = userIndex.LastProductionProductId;
            LastTransportationProjectId = userIndex.LastTransportationProjectId;
            LastTransportationSubProjectId = userIndex.LastTransportationSubProjectId;
            LastTransportationProductCategoryId = userIndex.LastTransportationProductCategoryId;
            LastTransportationProductId = userIndex.LastTransportationProductId;
            LastTransportationMachineId = userIndex.LastTransportationMachineId;
            LastTransportationTrailerId = userIndex.LastTransportationTrailerId;
            LastProductId = userIndex.LastProductId;
            WorkrouteLastSortbyGPS = userIndex.WorkrouteLastSortbyGPS;
            LastWorkHourType = userIndex.LastWorkHourType;
            LastDccNumber = userIndex.LastDccNumber;
            LastUsedTriplogProjectId = userIndex.LastUsedTriplogProjectId;
            LastWeatherLogProject = userIndex.LastWeatherLogProject;
            lastWeatherLogSubProject = userIndex.lastWeatherLogSubProject;
            IAS_LastProjectId = userIndex.IAS_LastProjectId;
            IAS_LastSubProjectId = userIndex.IAS_LastSubProjectId;
        }

        /// <summary>
        /// Builds a fresh record from the current values, keyed by UserId, and hands it to the
        /// database; GetIndices reads the same record back. Reading the properties here can itself
        /// load values from preferences.
        /// </summary>
        public void FlushIndices()
        {
            UserIndexDTO userIndex = new UserIndexDTO();

            userIndex.Id = UserId;
            userIndex.LastProjectId = lastProjectId;
            userIndex.LastAbsenceProjectId = lastAbsenceProjectId;
            userIndex.LastSubProjectId = lastSubProjectId;
            userIndex.LastAbsenceSubProjectId = lastAbsenceSubProjectId;
            userIndex.LastAreaId = lastAreaId;
            userIndex.LastAbsenceAreaId = lastAbsenceAreaId;
            userIndex.LastWorkDescriptionCategoryId = LastWorkDescriptionCategoryId;
            userIndex.LastWorkDescriptionId = LastWorkDescriptionId;
            userIndex.LastWorkDescriptionCategoryElementId = LastWorkDescriptionCategoryElementId;
            userIndex.LastDepartmentId = LastDepartmentId;
            userIndex.LastUsedMachineId = LastUsedMachineId;
            userIndex.LastAbsenceWageId = LastAbsenceWageId;
            userIndex.LastWorkhourWageId = LastWorkhourWageId;
            userIndex.LastWorkhourDateTimeId = LastWorkhourDateTimeId;
            userIndex.LastWorkhourComment = LastWorkhourComment;
            userIndex.RestoreLastWorkhourComment = RestoreLastWorkhourComment;
            userIndex.LastUsedToolCategoryId = LastUsedToolCategoryId;
            userIndex.LastUsedToolLocationId = LastUsedToolLocationId;
            userIndex.LastUsedMoveToolLocationId = LastUsedMoveToolLocationId;
            userIndex.LastUsedFormsProjectId = LastUsedFormsProjectId;
            userIndex.LastUsedFormsMachineId = LastUsedFormsMachineId;
            userIndex.MachinesLastUsedMachineId = MachinesLastUsedMachineId;
            userIndex.LastStatusId = LastStatusId;
            userIndex.LastStatusProjectId = LastStatusProjectId;
            userIndex.LastConsumptionProjectId = LastConsumptionProjectId;
            userIndex.LastConsumptionSubProjectId = LastConsumptionSubProjectId;
            userIndex.LastSubmitPhotosProjectId = LastSubmitPhotosProjectId;
            userIndex.LastProductionProjectId = LastProductionProjectId;
            userIndex.LastProductionSubProjectId = LastProductionSubProjectId;
            userIndex.LastProductionMachineId = LastProductionMachineId;
            userIndex.LastProductionProductId = LastProductionProductId;
            userIndex.LastTransportationProjectId = LastTransportationProjectId;
            userIndex.LastTransportationSubProjectId = LastTransportationSubProjectId;
            userIndex.LastTransportationProductCategoryId = LastTransportationProductCategoryId;
            userIndex.LastTransportationProductId = LastTransportationProductId;
            userIndex.LastTransportationMachineId = LastTransportationMachineId;
            userIndex.LastTransportationTrailerId = LastTransportationTrailerId;
            userIndex.LastTransportationComment = LastTransportationComment;
            userIndex.LastProductId = LastProductId;
            userIndex.WorkrouteLastSortbyGPS = WorkrouteLastSortbyGPS;
            userIndex.LastWorkHourType = LastWorkHourType;
            userIndex.LastDccNumber = LastDccNumber;
            userIndex.LastUsedTriplogProjectId = LastUsedTriplogProjectId;
            userIndex.LastWeatherLogProject = LastWeatherLogProject;
            userIndex.lastWeatherLogSubProject = lastWeatherLogSubProject;
            userIndex.IAS_LastProjectId = ias_LastProjectId;
            userIndex.IAS_LastSubProjectId = ias_LastSubProjectId;

            // Passes the new record by ref to the database service, which stores it for the
            // current user ID.
            ViewModelBase.DBService.SetUserIndex(ref userIndex);
        }

        /// <summary>
        /// Follows the lazy 0-means-unloaded pattern described at LastProjectId.
        /// </summary>
        private int lastProductionMachineId = 0;
        public int LastProductionMachineId
        {
            get
            {
                if (lastProductionMachineId == 0)
                {
                    lastProductionMachineId = GetValue("LastProductionMachineId", 0);
                }

                return lastProductionMachineId;
            }
            set
            {
                lastProductionMachineId = value;
                SetValue("LastProductionMachineId", lastProductionMachineId);
            }
        }

        private int lastProductionProductId = 0;
        public int LastProductionProductId
        {
            get
            {
                if (lastProductionProductId == 0)
                {
                    lastProductionProductId = GetValue("LastProductionProductId", 0);
                }

                return lastProductionProductId;
            }
            set
            {
                lastProductionProductId = value;
                SetValue("LastProductionProductId", lastProductionProductId);
            }
        }

        private int lastTransportationProjectId = 0;
        public int LastTransportationProjectId
        {
            get
            {
                if (lastTransportationProjectId == 0)
                    lastTransportationProjectId = GetValue("LastTransportationProjectId", 0);

                return lastTransportationProjectId;
            }
            set
            {
                lastTransportationProjectId = value;
                SetValue("LastTransportationProjectId", lastTransportationProjectId);
            }
        }

        /// <summary>
        /// The getter always reads preferences and ignores the field; the setter removes the key
        /// for null or whitespace, so setting "  " reads back as an empty string.
        /// </summary>
        private String lastTransportationComment = null;
        public String LastTransportationComment
        {
            get
            {
                return GetValue("LastTransportationComment", string.Empty);
            }
            set
            {
                lastTransportationComment = value;
                if (!string.IsNullOrWhiteSpace(lastTransportationComment))
                    SetValue("LastTransportationComment", lastTransportationComment);
                else
                    RemoveValue("LastTransportationComment");
            }
        }

        private int lastTransportationSubProjectId = 0;
        public int LastTransportationSubProjectId
        {
            get
            {
                if (lastTransportationSubProjectId == 0)
                    lastTransportationSubProjectId = GetValue("LastTransportationSubProjectId", 0);

                return lastTransportationSubProjectId;
            }
            set
            {
                lastTransportationSubProjectId = value;
                SetValue("LastTransportationSubProjectId", lastTransportationSubProjectId);
            }
        }

        private int lastTransportationProductCategoryId = 0;
        public int LastTransportationProductCategoryId
        {
            get
            {
                if (lastTransportationProductCategoryId == 0)
                    lastTransportationProductCategoryId = GetValue("LastTransportationProductCategoryId", 0);

                return lastTransportationProductCategoryId;
            }
            set
            {
                lastTransportationProductCategoryId = value;
                SetValue("LastTransportationProductCategoryId", lastTransportationProductCategoryId);
            }
        }

        private int lastTransportationProductId = 0;
        public int LastTransportationProductId
        {
            get
            {
                if (lastTransportationProductId == 0)
                    lastTransportationProductId = GetValue("LastTransportationProductId", 0);

                return lastTransportationProductId;
            }
            set
            {
                lastTransportationProductId = value;
                SetValue("LastTransportationProductId", lastTransportationProductId);
            }
        }

        private int lastTransportationMachineId = 0;
        public int LastTransportationMachineId
        {
            get
            {
                if (lastTransportationMachineId == 0)
                    lastTransportationMachineId = GetValue("LastTransportationMachineId", 0);

                return lastTransportationMachineId;
            }
            set
            {
                lastTransportationMachineId = value;
                SetValue("LastTransportationMachineId", lastTransportationMachineId);
            }
        }

        private int lastTransportationTrailerId = 0;
        public int LastTransportationTrailerId
        {
            get
            {
                if (lastTransportationTrailerId == 0)
                    lastTransportationTrailerId = GetValue("LastTransportationTrailerId", 0);

                return lastTransportationTrailerId;
            }
            set
            {
                lastTransportationTrailerId = value;
                SetValue("LastTransportationTrailerId", lastTransportationTrailerId);
            }
        }

        private int lastProductId = 0;
        public int LastProductId
        {
            get
            {
                if (lastProductId == 0)
                    lastProductId = GetValue("LastProductId", 0);

                return lastProductId;
            }
            set
            {
                lastProductId = value;
                SetValue("LastProductId", lastProductId);
            }
        }

        private int lastSubProjectId = 0;
        public int LastSubProjectId
        {
            get
            {
                if (lastSubProjectId == 0)
                {
                    lastSubProjectId = GetValue("LastSubProjectId", 0);
                }

                return lastSubProjectId;
            }
            set
            {
                lastSubProjectId = value;
                SetValue("LastSubProjectId", lastSubProjectId);
            }
        }

        private int lastAbsenceSubProjectId = 0;
        public int LastAbsenceSubProjectId
        {
            get
            {
                if (lastAbsenceSubProjectId == 0)
                {
                    lastAbsenceSubProjectId = GetValue("LastAbsenceSubProjectId", 0);
                }

                return lastAbsenceSubProjectId;
            }
            set
            {
                lastAbsenceSubProjectId = value;
                SetValue("LastAbsenceSubProjectId", lastAbsenceSubProjectId);
            }
        }

        private int lastAreaId = 0;
        public int LastAreaId
        {
            get
            {
                if (lastAreaId == 0)
                {
                    lastAreaId = GetValue("LastAreaId", 0);
                }

                return lastAreaId;
            }
            set
            {
                lastAreaId = value;
                SetValue("LastAreaId", lastAreaId);
            }
        }

        private int lastAbsenceAreaId = 0;
        public int LastAbsenceAreaId
        {
            get
            {
                if (lastAbsenceAreaId == 0)
                {
                    lastAbsenceAreaId = GetValue("LastAbsenceAreaId", 0);
                }

                return lastAbsenceAreaId;
            }
            set
            {
                lastAbsenceAreaId = value;
                SetValue("LastAbsenceAreaId", lastAbsenceAreaId);
            }
        }

        private int lastWorkDescriptionCategoryId = 0;
        public int LastWorkDescriptionCategoryId
        {
            get
            {
                if (lastWorkDescriptionCategoryId == 0)
                {
                    lastWorkDescriptionCategoryId = GetValue("LastWorkDescriptionCategoryId", 0);
                }

                return lastWorkDescriptionCategoryId;
            }
            set
            {
                lastWorkDescriptionCategoryId = value;
                SetValue("LastWorkDescriptionCategoryId", lastWorkDescriptionCategoryId);
            }
        }

        private int lastWorkDescriptionCategoryElementId = 0;
        public int LastWorkDescriptionCategoryElementId
        {
            get
            {
                if (lastWorkDescriptionCategoryElementId == 0)
                {
                    lastWorkDescriptionCategoryElementId = GetValue("LastWorkDescriptionCategoryElementId", 0);
                }

                return lastWorkDescriptionCategoryElementId;
            }
            set
            {
                lastWorkDescriptionCategoryElementId = value;
                SetValue("LastWorkDescriptionCategoryElementId", lastWorkDescriptionCategoryElementId);
            }
        }

        private int lastWorkDescriptionId = 0;
        public int LastWorkDescriptionId
        {
            get
            {
                if (lastWorkDescriptionId == 0)
                {
                    lastWorkDescriptionId = GetValue("LastWorkDescriptionId", 0);
                }

                return lastWorkDescriptionId;
            }
            set
            {
                lastWorkDescriptionId = value;
                SetValue("LastWorkDescriptionId", lastWorkDescriptionId);
            }
        }

        private int lastDepartmentId = 0;
        public int LastDepartmentId
        {
            get
            {
                if (lastDepartmentId == 0)
                {
                    lastDepartmentId = GetValue("LastDepartmentId", 0);
                }

                return lastDepartmentId;
            }
            set
            {
                lastDepartmentId = value;
                SetValue("LastDepartmentId", lastDepartmentId);
            }
        }

        private int lastUsedMachineId = 0;
        public int LastUsedMachineId
        {
            get
            {
                if (lastUsedMachineId == 0)
                {
                    lastUsedMachineId = GetValue("LastUsedMachineId", 0);
                }

                return lastUsedMachineId;
            }
            set
            {
                lastUsedMachineId = value;
                SetValue("LastUsedMachineId", lastUsedMachineId);
            }
        }
        private int lastAbsenceWageId = 0;
        public int LastAbsenceWageId
        {
            get
            {
                if (lastAbsenceWageId == 0)
                {
                    lastAbsenceWageId = GetValue("LastAbsenceWageId", 0);
                }

                return lastAbsenceWageId;
            }
            set
            {
                lastAbsenceWageId = value;
                SetValue("LastAbsenceWageId", lastAbsenceWageId);
            }
        }

        private int lastWorkhourWageId = 0;
        public int LastWorkhourWageId
        {
            get
            {
                if (lastWorkhourWageId == 0)
                {
                    lastWorkhourWageId = GetValue("LastWorkhourWageId", 0);
                }

                return lastWorkhourWageId;
            }
            set
            {
                lastWorkhourWageId = value;
                SetValue("LastWorkhourWageId", lastWorkhourWageId);
            }
        }

        private int lastWorkhourDateTimeId = 0;
        public int LastWorkhourDateTimeId
        {
            get
            {
                if (lastWorkhourDateTimeId == 0)
                {
                    lastWorkhourDateTimeId = GetValue("LastWorkhourDateTimeId", 0);
                }

                return lastWorkhourDateTimeId;
            }
            set
            {
                lastWorkhourDateTimeId = value;
                SetValue("LastWorkhourDateTimeId", lastWorkhourDateTimeId);
            }
        }

        /// <summary>
        /// Like LastTransportationComment: the getter reloads from preferences on every access and
        /// refreshes the field, and null or whitespace removes the key rather than storing it.
        /// </summary>
        private String lastWorkhourComment = null;
        public String LastWorkhourComment
        {
            get
            {
                lastWorkhourComment = GetValue("LastWorkhourComment", string.Empty);
                return lastWorkhourComment;
            }
            set
            {
                lastWorkhourComment = value;
                if (!string.IsNullOrWhiteSpace(lastWorkhourComment))
                    SetValue("LastWorkhourComment", lastWorkhourComment);
                else
                    RemoveValue("LastWorkhourComment");
            }
        }

        /// <summary>
        /// Reloaded from preferences on every read; LogOff with force stores false.
        /// </summary>
        private bool restoreLastWorkhourComment = false;
        public bool RestoreLastWorkhourComment
        {
            get
            {
                restoreLastWorkhourComment = GetValue("RestoreLastWorkhourComment", false);
                return restoreLastWorkhourComment;
            }
            set
            {
                restoreLastWorkhourComment = value;
                SetValue("RestoreLastWorkhourComment", restoreLastWorkhourComment);
            }
        }
        private int lastUsedToolCategoryId = 0;
        public int LastUsedToolCategoryId
        {
            get
            {
                if (lastUsedToolCategoryId == 0)
                {
                    lastUsedToolCategoryId = GetValue("LastUsedToolCategoryId", 0);
                }

                return lastUsedToolCategoryId;
            }
            set
            {
                lastUsedToolCategoryId = value;
                SetValue("LastUsedToolCategoryId", lastUsedToolCategoryId);
            }
        }
        private int lastUsedToolLocationId = 0;
        public int LastUsedToolLocationId
        {
            get
            {
                if (lastUsedToolLocationId == 0)
                {
                    lastUsedToolLocationId = GetValue("LastUsedToolLocationId", 0);
                }

                return lastUsedToolLocationId;
            }
            set
            {
                lastUsedToolLocationId = value;
                SetValue("LastUsedToolLocationId", lastUsedToolLocationId);
            }
        }
        private int lastUsedMoveToolLocationId = 0;
        public int LastUsedMoveToolLocationId
        {
            get
            {
                if (lastUsedMoveToolLocationId == 0)
                {
                    lastUsedMoveToolLocationId = GetValue("LastUsedMoveToolLocationId", 0);
                }

                return lastUsedMoveToolLocationId;
            }
            set
            {
                lastUsedMoveToolLocationId = value;
                SetValue("LastUsedMoveToolLocationId", lastUsedMoveToolLocationId);
            }
        } 

        private int lastUsedFormsProjectId = 0;
        public int LastUsedFormsProjectId
        {
            get
            {
                if (lastUsedFormsProjectId == 0)
                {
                    lastUsedFormsProjectId = GetValue("LastUsedFormsProjectId", 0);
                }

                return lastUsedFormsProjectId;
            }
            set
            {
                lastUsedFormsProjectId = value;
                SetValue("LastUsedFormsProjectId", lastUsedFormsProjectId);
            }
        }

        private int lastUsedFormsMachineId = 0;
        public int LastUsedFormsMachineId
        {
            get
            {
                if (lastUsedFormsMachineId == 0)
                {
                    lastUsedFormsMachineId = GetValue("LastUsedFormsMachineId", 0);
                }

                return lastUsedFormsMachineId;
            }
            set
            {
                lastUsedFormsMachineId = value;
                SetValue("LastUsedFormsMachineId", lastUsedFormsMachineId);
            }
        }

        /// <summary>
        /// The getter refreshes the field from preferences; the setter writes only when value
        /// differs from the field, so a set without a prior read compares against the last value
        /// this instance saw.
        /// </summary>
        Boolean isResetingPassword = false;
        public Boolean IsResetingPassword
        {
            get
            {
                isResetingPassword = GetValue("ResetPassword", false);
                return isResetingPassword;
            }
            set
            {
                if (!isResetingPassword.Equals(value))
                {
                    isResetingPassword = value;
                    SetValue("ResetPassword", isResetingPassword);
                }
            }
        }

        /// <summary>
        /// Reloaded from preferences on every read; the setter stores whatever it is given.
        /// </summary>
        private String resetPasswordUserName = null;
        public String ResetPasswordUserName
        {
            get
            {
                resetPasswordUserName = GetValue("ResetPasswordUserName", string.Empty);
                return resetPasswordUserName;
            }
            set
            {
                resetPasswordUserName = value;
                SetValue("ResetPasswordUserName", resetPasswordUserName);
            }
        }

        /// <summary>
        /// Read by UserId while impersonating; Impersonate fills it from the user object's Id.
        /// </summary>
        private string impersonatedUserId = null;
        public string ImpersonatedUserId
        {
            get { return this.impersonatedUserId; }
            set { this.impersonatedUserId = value; }
        }

        /// <summary>
        /// Defaults to true while the key has never been written, so the getter returns true until
        /// false is stored.
        /// </summary>
        private bool showUserGuide = false;
        public bool ShowUserGuide
        {
            get
            {
                showUserGuide = GetValue("ShowUserGuide", true);
                return showUserGuide;
            }
            set
            {
                showUserGuide = value;
                SetValue("ShowUserGuide", showUserGuide);
            }
        }

        /// <summary>
        /// Like ShowUserGuide, the default is true until a value is stored under
        /// "CompletedWRGuide".
        /// </summary>
        private bool completedWorkrouteGuide = false;
        public bool CompletedWRGuide
        {
            get
            {
                completedWorkrouteGuide = GetValue("CompletedWRGuide", true);
                return completedWorkrouteGuide;
            }
            set
            {
                completedWorkrouteGuide = value;
                SetValue("CompletedWRGuide", completedWorkrouteGuide);
            }
        }


        /// <summary>
        /// Reloaded from preferences on every read, with false as the default.
        /// </summary>
        private bool locationTracking = false;
        public bool LocationTracking
        {
            get
            {
                locationTracking = GetValue("LocationTracking", false);
                return locationTracking;
            }
            set
            {
                locationTracking = value;
                SetValue("LocationTracking", locationTracking);
            }
        }

        private Double gpsIntervalSeconds = 15; // Default 15 sec
        /// <summary>
        /// Stored as whole seconds in an int, and the setter truncates: 7.9 seconds is stored as 7
        /// and reads back as a 7-second TimeSpan. The getter overwrites the field from preferences
        /// on every read.
        /// </summary>
        public TimeSpan GPSUpdateInterval
        {
            get
            {
                gpsIntervalSeconds = GetValue("GpsIntervalSeconds", 5);// Default every 5 seconds
                return TimeSpan.FromSeconds(gpsIntervalSeconds);
            }
            set
            {
                SetValue("GpsIntervalSeconds", (int)value.TotalSeconds);
            }
        }

        /// <summary>
        /// Follows the lazy 0-means-unloaded pattern described at LastProjectId.
        /// </summary>
        private int machinesLastUsedMachineId = 0;
        public int MachinesLastUsedMachineId
        {
            get
            {
                if (machinesLastUsedMachineId == 0)
                    machinesLastUsedMachineId = GetValue("MachinesLastUsedMachineId", 0);

                return machinesLastUsedMachineId;
            }
            set
            {
                machinesLastUsedMachineId = value;
                SetValue("MachinesLastUsedMachineId", machinesLastUsedMachineId);
            }
        }

        private Boolean workrouteLastSortbyGPS = false;
        public Boolean WorkrouteLastSortbyGPS
        {
            get
            {
               
                return workrouteLastSortbyGPS;
            }
            set
            {
                workrouteLastSortbyGPS = value;
                SetValue("WorkrouteLastSortbyGPS", workrouteLastSortbyGPS);
            }
        }

        /// <summary>
        /// Status, weather log, photo, work hour type and trip log IDs below use the same lazy
        /// 0-means-unloaded pattern.
        /// </summary>
        private int lastStatusProjectId = 0;
        public int LastStatusProjectId
        {
            get
            {
                if (lastStatusProjectId == 0)
                    lastStatusProjectId = GetValue("LastStatusProjectId", 0);

                return lastStatusProjectId;
            }
            set
            {
                lastStatusProjectId = value;
                SetValue("LastStatusProjectId", lastStatusProjectId);
            }
        }

        private int lastStatusId = 0;
        public int LastStatusId
        {
            get
            {
                if (lastStatusId == 0)
                    lastStatusId = GetValue("LastStatusId", 0);

                return lastStatusId;
            }
            set
            {
                lastStatusId = value;
                SetValue("LastStatusId", lastStatusId);
            }
        }

        private int lastWeatherLogProject = 0;
        public int LastWeatherLogProject
        {
            get
            {
                if (lastWeatherLogProject == 0)
                    lastWeatherLogProject = GetValue("LastWeatherLogProject", 0);

                return lastWeatherLogProject;
            }
            set
            {
                lastWeatherLogProject = value;
                SetValue("LastWeatherLogProject", lastWeatherLogProject);
            }
        }

        private int lastWeatherLogSubProject = 0;
        public int LastWeatherLogSubProject
        {
            get
            {
                if (lastWeatherLogSubProject == 0)
                    lastWeatherLogSubProject = GetValue("LastWeatherLogSubProject", 0);

                return lastWeatherLogSubProject;
            }
            set
            {
                lastWeatherLogSubProject = value;
                SetValue("LastWeatherLogSubProject", lastWeatherLogSubProject);
            }
        }

        private int lastSubmitPhotosProject = 0;
        public int LastSubmitPhotosProjectId
        {
            get
            {
                if (lastSubmitPhotosProject == 0)
                    lastSubmitPhotosProject = GetValue("LastSubmitPhotosProjectId", 0);

                return lastSubmitPhotosProject;
            }
            set
            {
                lastSubmitPhotosProject = value;
                SetValue("LastSubmitPhotosProjectId", lastSubmitPhotosProject);
            }
        }

        private int lastWorkHourType = 0;
        public int LastWorkHourType
        {
            get
            {
                if (lastWorkHourType == 0)
                    lastWorkHourType = GetValue("LastWorkHourType", 0);

                return lastWorkHourType;
            }
            set
            {
                lastWorkHourType = value;
                SetValue("LastWorkHourType", lastWorkHourType);
            }
        }

        /// <summary>
        /// Null or empty means "not loaded", so a stored empty string is re-read on each access.
        /// </summary>
        private string lastDccNumber = null;
        public string LastDccNumber
        {
            get
            {
                if (string.IsNullOrEmpty(lastDccNumber))
                    lastDccNumber = GetValue("LastDccNumber", string.Empty);

                return lastDccNumber;
            }
            set
            {
                lastDccNumber = value;
                SetValue("LastDccNumber", lastDccNumber);
            }
        }

        private int lastUsedTriplogProjectId = 0;
        public int LastUsedTriplogProjectId
        {
            get
            {
                if (lastUsedTriplogProjectId == 0)
                    lastUsedTriplogProjectId = GetValue("LastUsedTriplogProjectId", 0);

                return lastUsedTriplogProjectId;
            }
            set
            {
                lastUsedTriplogProjectId = value;
                SetValue("LastUsedTriplogProjectId", lastUsedTriplogProjectId);
            }
        }

        /// <summary>
        /// An empty cache re-reads preferences on each access; setting null or empty removes the
        /// key, which LogOff does on every logoff.
        /// </summary>
        private string pushHandle = string.Empty;
        public String PushHandle
        {
            get
            {
                if (string.IsNullOrEmpty(pushHandle))
                    pushHandle = GetValue("PushHandle", "");

                return pushHandle;
            }
            set
            {
                pushHandle = value;
                if (!string.IsNullOrEmpty(pushHandle))
                    SetValue("PushHandle", pushHandle);
                else
                    RemoveValue("PushHandle");
            }
        }

        /// <summary>
        /// Stored under the key "WeakPassword"; the nullable cache is loaded once and the setter
        /// always writes.
        /// </summary>
        private bool? unacceptablePassword = null;
        public bool UnacceptablePassword
        {
            get
            {
                if (!unacceptablePassword.HasValue)
                {
                    unacceptablePassword = GetValue("WeakPassword", false);
                }
                return unacceptablePassword.Value;
            }
            set
            {
                unacceptablePassword = value;
                SetValue("WeakPassword", unacceptablePassword.Value);
            }
        }

        /// <summary>
        /// Push listeners keyed by an int; created in the constructor and emptied by LogOff.
        /// </summary>
        public Dictionary<int, IPushListener> Subscribers { get; }

        /// <summary>
        /// The nullable cache is loaded once; LogOff checks this to decide whether to blank the
        /// stored password.
        /// </summary>
        private bool? rememberPassword = null;
        public bool RememberPassword
        {
            get
            {
                if (!rememberPassword.HasValue)
                {
                    rememberPassword = GetValue("RememberPassword", false);
                }

                return rememberPassword.Value;
            }
            set
            {
                rememberPassword = value;
                SetValue("RememberPassword", rememberPassword.Value);
            }
        }

        /// <summary>
        /// Cached after the first load; unlike the UserObject getter this deserializes without a
        /// try/catch, so malformed JSON throws to the caller. The UserObject getter reads the same
        /// "PendingUserObject" key while MovePending is true.
        /// </summary>
        private UserObject pendingUserObject = null;
        public UserObject PendingUserObject
        {
            get
            {
                if (pendingUserObject == null)
                {
                    string pendingUserObjectJson = GetValue("PendingUserObject", string.Empty);
                    if (!string.IsNullOrEmpty(pendingUserObjectJson))
                    {
                        pendingUserObject = JsonConvert.DeserializeObject<UserObject>(pendingUserObjectJson);
                    }
                }
                return pendingUserObject;
            }
            set
            {
                if (value != null)
                {
                    // The token is blanked on the caller's object before serializing, as in the
                    // UserObject setter, so the stored pending JSON never holds it.
                    value.Token = string.Empty;

                    var pendingUserObjectJson = JsonConvert.SerializeObject(value);
                    SetValue("PendingUserObject", pendingUserObjectJson);
                }
                else
                {
                    RemoveValue("PendingUserObject");
                }
                this.pendingUserObject = value;
            }
        }

        private bool movePending = false;
        /// <summary>
        /// Reloaded from preferences on every read; the UserObject getter clears it after it has
        /// handled a pending move.
        /// </summary>
        public bool MovePending
        {
            get
            { 
                movePending = GetValue("MovePending", false);
                return movePending;
            }
            set 
            { 
                movePending = value;
                SetValue("MovePending", movePending);
            }
        }

        public int PendingMoveType { get; internal set; }

        /// <summary>
        /// Nullable cache loaded once; the setter writes only when the value differs, and always on
        /// the first set while still unloaded.
        /// </summary>
        private bool? refreshOnSuperRequired = null;
        public bool RefreshOnSuperRequired
        {
            get
            {
                if (!refreshOnSuperRequired.HasValue)
                {
                    refreshOnSuperRequired = GetValue("RefreshOnSuperRequired", false);
                }

                return refreshOnSuperRequired.Value;
            }
            set
            {
                if (refreshOnSuperRequired != value)
                {
                    refreshOnSuperRequired = value;
                    SetValue("RefreshOnSuperRequired", value);
                }
            }
        }

        /// <summary>
        /// Defaults to true while never written; reading any of the three URL properties, or a
        /// forced LogOff, stores false.
        /// </summary>
        private bool useUrlSuffix = true;
        public bool UseUrlSuffix
        {
            get
            {
                useUrlSuffix = GetValue("UseUrlSuffix", true);
                return useUrlSuffix;
            }
            set
            {
                useUrlSuffix = value;
                SetValue("UseUrlSuffix", useUrlSuffix);
            }
        }

        /// <summary>
        /// Serializes the static cache, not the impersonated object, to "BACKUP_UserObj". A null
        /// cache is reported to App Center, but the write still happens.
        /// </summary>
        public void BackupUserObject()
        {
            if (userObject == null)
            {
                Crashes.TrackError(new JsonException("null userObject on backup"));
            }
            var json = JsonConvert.SerializeObject(userObject);
            SetValue("BACKUP_UserObj", json);
        }
        /// <summary>
        /// Deserializes json into the static userObject; null or empty json leaves the cache
        /// unchanged with error false. On a parse exception the cache keeps its previous value,
        /// error is set, and the failure is reported with the device platform name. json is passed
        /// by ref but never reassigned.
        /// </summary>
        private static void ReadUserObject(ref string json, out bool error)
        {
            error = false;
            if (!string.IsNullOrEmpty(json))
            {
                try { userObject = JsonConvert.DeserializeObject<UserObject>(json); }
                catch (Exception ex)
                {
                    error = true;
                    Crashes.TrackError(new JsonException(
                        string.Format("Cannot read UserObj json from app data on {0}", ViewModelBase.DevicePlatform.PlatformName)
                        , ex));
                }
            }
        }

        /// <summary>
        /// Tears down the session. The first steps always run, the force block wipes stored
        /// identity, URLs and last-used IDs, and the final steps reset per-session state. The
        /// UserObject getter calls it with no arguments when both stored copies fail to parse.
        /// </summary>
        public void LogOff(bool force = false, bool preserveImpersonation = false)
        {
            NetMon.Exit(true);
            // Stores 0 ticks, which the LastUpdateCheck getter reads back as DateTime.MinValue.
            LastUpdateCheck = DateTime.MinValue;
            RequestExecutor.Clear();

            Instance.SetValue("AppState", 1);

            if (ViewModelBase.Cache != null)
                ViewModelBase.Cache.StopPulsing();

            // Clearing listeners here means push messages after logoff reach no subscriber until
            // new ones register.
            Subscribers.Clear();
            if (ViewModelBase.Broker != null)
                ViewModelBase.Broker.Clear();
            

            MidaTo.Android.PushNotificationService.Instance.CleanNotificationCenter(null);

            ViewModelBase.LocationManager.StopGeofenceMonitoring(false);
            ViewModelBase.LocationManager.StopTracking();

            // With RememberPassword on, the stored password is kept for the next login.
            if (!RememberPassword)
            {
                Password = string.Empty;
            }

            if (force)
            {
                WRHelpShown = false;
                LastUsedEndpointType = EndPointType.Predifined;
                CustomEndpoint = string.Empty;
                SuppressUrlLookup = false;
                // Impersonation is cleared before Token and UserId are blanked, because those
                // setters write only to the impersonated fields while IsImpersonated is true;
                // cleared first, the blanks reach the stored values.
                IsImpersonated = false;
                ImpersonatedToken = null;
                ImpersonatedUserObj = null;
                ImpersonatedUserId = null;
                IsLoggedIn = false;
                // Reading MainUrl first loads baseUrl, so the MainUrl setter below compares
                // against the stored URL and skips the write when it already equals the default.
                string _url = MainUrl;
                UseUrlSuffix = false;
                Token = string.Empty;
                UserId = string.Empty;
                MainUrl = "https://mobileapi.worktime.example";
                BffUrl = "https://bff2.worktime.example";
                WebUrl = "https://web.worktime.example";
                // Goes through the UserObject setter, which removes both "UserObj" and
                // "BACKUP_UserObj" and empties the static cache.
                UserObject = null;
                MenuTapCount = 0;

                ViewModelBase.DBService.ClearLocationPoints();
                ViewModelBase.DBService.ClearUsageStatistics();
                ViewModelBase.DBService.ClearOfflineTables();

                EnableFlush = false;
                
                // Writing 0 through each setter stores 0 and resets the cache, so the lazy getters
                // re-read preferences afterwards and also get 0.
                LastProjectId = 0;
                LastAbsenceProjectId = 0;
                LastSubProjectId = 0;
                LastAbsenceSubProjectId = 0;
                LastAreaId = 0;
                LastAbsenceAreaId = 0;
                LastWorkDescriptionCategoryId = 0;
                LastWorkDescriptionId = 0;
                LastWorkDescriptionCategoryElementId = 0;
                LastDepartmentId = 0;
                LastUsedMachineId = 0;
                LastAbsenceWageId = 0;
                LastWorkhourWageId = 0;
                LastWorkhourDateTimeId = 0;
                LastWorkhourComment = string.Empty;
                RestoreLastWorkhourComment = false;
                LastUsedToolCategoryId = 0;
                LastUsedToolLocationId = 0;
                LastUsedMoveToolLocationId = 0;
                LastUsedFormsProjectId = 0;
                LastUsedFormsMachineId = 0;
                MachinesLastUsedMachineId = 0;
                LastStatusId = 0;
                LastStatusProjectId = 0;
                LastConsumptionProjectId = 0;
                LastConsumptionSubProjectId = 0;
                LastSubmitPhotosProjectId = 0;
                LastProductionProjectId = 0;
                LastProductionSubProjectId = 0;
                LastProductionMachineId = 0;
                LastProductionProductId = 0;
                LastTransportationProjectId = 0;
                LastTransportationSubProjectId = 0;
                LastTransportationProductCategoryId = 0;
                LastTransportationProductId = 0;
                LastTransportationMachineId = 0;
                LastTransportationTrailerId = 0;
                LastTransportationComment = string.Empty;
                LastProductId = 0;
                WorkrouteLastSortbyGPS = false;
                LastWorkHourType = 0;
                LastDccNumber = string.Empty;
                LastUsedTriplogProjectId = 0;
                LastWeatherLogProject = 0;
                LastWeatherLogSubProject = 0;
                RUHLastProjectId = 0;
                RUHLastSubProjectId = 0;
                ExternalHoursFilterProjectId = 0;
                ExternalHoursFilterSubProjectId = 0;
                LastSJAProjectId = 0;
                LastSJASubProjectId = 0;
                IAS_LastProjectId = 0;
                IAS_LastSubProjectId = 0;

                EnableFlush = true;
            }

            // These run on every logoff, forced or not; setting PushHandle to empty removes its
            // key.
            FontScale = 0;
            RegistrationReminded = false;
            PushHandle = string.Empty;

            ClearViewModels();

            RegistrationRules.Instance.Reset();

            LocalCache.CollectionCache.Instance.Clear();

            // When force is true, impersonation was already cleared above, so
            // preserveImpersonation only matters for a non-forced logoff.
            if (!preserveImpersonation)
            {
                IsImpersonated = false;
                ImpersonatedToken = null;
                ImpersonatedUserObj = null;
                ImpersonatedUserId = null;
            }
        }

        /// <summary>
        /// Calls Clear on every registered view model but keeps them registered, so later
        /// RefreshViewModels calls still reach them.
        /// </summary>
        public void ClearViewModels()
        {
            for (int i = 0; i < viewModels.Count; i++)
            {
                viewModels[i].Clear();
            }
        }

        /// <summary>
        /// Passes the static cache by ref, not the UserObject getter, so impersonation is ignored,
        /// nothing is loaded from preferences if the cache is still null, and the call can replace
        /// the cached object.
        /// </summary>
        public void ResetUserObject()
        {
            MainViewModel.Instance.SetUserObject(ref userObject);
        }

        /// <summary>
        /// Forwards to each registered view model in registration order.
        /// </summary>
        public void ResetIntermidiateViewState()
        {
            for (int i = 0; i < viewModels.Count; i++)
            {
                viewModels[i].ResetIntermidiateViewState();
            }
        }

        /// <summary>
        /// Goes through the UserObject getter up to three times; the first call may load and parse
        /// from preferences, later calls hit the cache. Returns the impersonated user while
        /// impersonating.
        /// </summary>
        public User GetCurrentUser()
        {
            if (UserObject == null || UserObject.User == null)
                return null;

            return UserObject.User;
        }

        /// <summary>
        /// Registration is deduplicated with Contains, so adding the same view model twice keeps
        /// one entry and it is refreshed or cleared once.
        /// </summary>
        internal void AddViewModel(ViewModelBase viewModel)
        {
            if (!viewModels.Contains(viewModel))
                viewModels.Add(viewModel);
        }

        public CultureInfo Culture { get; private set; }

        /// <summary>
        /// A null or empty language leaves Culture and the thread cultures unchanged.
        /// CreateSpecificCulture maps a neutral name to a specific one, for example "en" to
        /// "en-US", and throws CultureNotFoundException for an unknown name. Only the calling
        /// thread's cultures are set.
        /// </summary>
        public void SetApplicationCulture(string language)
        {
            if (!string.IsNullOrEmpty(language))
            {
                Culture = CultureInfo.CreateSpecificCulture(language);

                Thread.CurrentThread.CurrentCulture = Culture;
                Thread.CurrentThread.CurrentUICulture = Culture;
                
                LocalizationManager.Culture = Culture;
                // The string service is re-initialized only if it was already initialized, so an
                // early call just sets the cultures that its later Init will find.
                if (ViewModelBase.IsStringServiceInitialized)
                    ViewModelBase.StringService.Init();
            }
        }

        /// <summary>
        /// Reloaded from preferences on every read, with an empty string as the default.
        /// </summary>
        private String previosAppVersion = null;
        public String PreviosAppVersion
        {
            get
            {
                previosAppVersion = GetValue("PreviosAppVersion", string.Empty);
                return previosAppVersion;
            }
            set
            {
                previosAppVersion = value;
                SetValue("PreviosAppVersion", previosAppVersion);
            }
        }

        public int WorkDescriptionCategoryId { get; internal set; }
        
        private DateTime lastTransportTime = DateTime.MinValue;
        /// <summary>
        /// Stored as ticks through the DateTime overloads, so DateTimeKind is lost: a UTC value
        /// reads back as Unspecified with the same ticks. A value that was never written reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime TransportationTime
        {
            get
            {
                lastTransportTime = GetValue("TransportationTime", DateTime.MinValue);
                return lastTransportTime;
            }
            set
            {
                lastTransportTime = value;
                SetValue("TransportationTime", lastTransportTime);
            }
        }

        private double timeDialogRecoilMinutes = 0;
        public double TimeDialogRecoilMinutes
        {
            get
            {
                // Passing 0.0f selects the float overload, and the setter stores a float, so a
                // double loses precision: 0.1 reads back as about 0.10000000149.
                timeDialogRecoilMinutes = GetValue("TimeDialogRecoilMinutes", 0.0f);
                return timeDialogRecoilMinutes;
            }
            set
            {
                timeDialogRecoilMinutes = value;
                SetValue("TimeDialogRecoilMinutes", (float)timeDialogRecoilMinutes);
            }
        }

        private DateTime nextDialogTime = DateTime.Today.AddDays(1);
        public DateTime NextDialogTime
        {
            get
            {
                // The default is tomorrow at local midnight, computed on every read, so an unset
                // value keeps moving one day ahead at each midnight.
                nextDialogTime = GetValue("NextDialogTime", DateTime.Today.AddDays(1));
                return nextDialogTime;
            }
            set
            {
                nextDialogTime = value;
                SetValue("NextDialogTime", nextDialogTime);
            }
        }

        /// <summary>
        /// In-memory only and true by default; a forced LogOff holds it false while the last-used
        /// IDs are zeroed.
        /// </summary>
        private bool enableFlush = true;
        public bool EnableFlush
        {
            get
            {
                return enableFlush;
            }
            set
            {
                enableFlush = value;
            }
        }
        
        private EndPointType lastEndpointType = EndPointType.Predifined;
        /// <summary>
        /// Stored as an int and cast back without validation, so any stored integer becomes an
        /// EndPointType value, including one that matches no named member.
        /// </summary>
        public EndPointType LastUsedEndpointType
        {
            get
            {
                lastEndpointType = (EndPointType)GetValue("LastUsedEndpointType", 0);
                return lastEndpointType;
            }
            set
            {
                lastEndpointType = value;
                SetValue("LastUsedEndpointType", (int)lastEndpointType);
            }
        }

        /// <summary>
        /// Reloaded on every read; a forced LogOff stores an empty string.
        /// </summary>
        private String customEndpoint = null;
        public String CustomEndpoint {
            get
            {
                customEndpoint = GetValue("CustomEndpoint", string.Empty);
                return customEndpoint;
            }
            set
            {
                customEndpoint = value;
                SetValue("CustomEndpoint", customEndpoint);
            }
        }

        private string lastUpdateCheck = null;
        /// <summary>
        /// Stored as a string of ticks; the default "0" reads back as DateTime.MinValue, and a
        /// non-numeric stored value makes Convert.ToInt64 throw.
        /// </summary>
        public DateTime LastUpdateCheck
        {
            get
            {
                lastUpdateCheck = GetValue("LastUpdateCheck", "0");
                return new DateTime(Convert.ToInt64(lastUpdateCheck));
            }
            set
            {
                lastUpdateCheck = value.Ticks.ToString();
                SetValue("LastUpdateCheck", lastUpdateCheck);
            }
        }

        private int ruhLastProjectId = 0;
        /// <summary>
        /// Unlike the lazily cached IDs above, the RUH, QD, external-hours and IAS IDs re-read
        /// preferences on every get, so their fields only mirror the last read or write.
        /// </summary>
        public int RUHLastProjectId
        {
            get
            {
                ruhLastProjectId = GetValue("RUHLastProjectId", 0);
                return ruhLastProjectId;
            }
            set
            {
                ruhLastProjectId = value;
                SetValue("RUHLastProjectId", ruhLastProjectId);
            }
        }
        private int qdLastProjectId = 0;
        public int QDLastProjectId
        {
            get
            {
                qdLastProjectId = GetValue("QDLastProjectId", 0);
                return qdLastProjectId;
            }
            set
            {
                qdLastProjectId = value;
                SetValue("QDLastProjectId", qdLastProjectId);
            }
        }

        private int ruhLastSubProjectId = 0;
        public int RUHLastSubProjectId
        {
            get
            {
                ruhLastSubProjectId = GetValue("RUHLastSubProjectId", 0);
                return ruhLastSubProjectId;
            }
            set
            {
                ruhLastSubProjectId = value;
                SetValue("RUHLastSubProjectId", ruhLastSubProjectId);
            }
        }
        private int qdLastSubProjectId = 0;
        public int QDLastSubProjectId
        {
            get
            {
                qdLastSubProjectId = GetValue("QDLastSubProjectId", 0);
                return qdLastSubProjectId;
            }
            set
            {
                qdLastSubProjectId = value;
                SetValue("QDLastSubProjectId", qdLastSubProjectId);
            }
        }

        /// <summary>
        /// Kept only in memory; it is not written to preferences.
        /// </summary>
        public string TempImageBase64 { get; internal set; }

        private int externalHoursFilterProjectId = 0;
        public int ExternalHoursFilterProjectId {
            get
            {
                externalHoursFilterProjectId = Settings.Instance.GetValue("ExternalHoursFilterProjectId", 0);
                return externalHoursFilterProjectId;
            }
            set
            {
                externalHoursFilterProjectId = value;
                SetValue("ExternalHoursFilterProjectId", externalHoursFilterProjectId);
            }
        }

        private int externalHoursFilterSubProjectId = 0;
        public int ExternalHoursFilterSubProjectId
        {
            get
            {
                externalHoursFilterSubProjectId = Settings.Instance.GetValue("ExternalHoursFilterSubProjectId", 0);
                return externalHoursFilterSubProjectId;
            }
            set
            {
                externalHoursFilterSubProjectId = value;
                SetValue("ExternalHoursFilterSubProjectId", externalHoursFilterSubProjectId);
            }
        }

        /// <summary>
        /// Reloaded on every read; a forced LogOff stores false.
        /// </summary>
        private bool suppressUrlLookup = false;
        public bool SuppressUrlLookup
        {
            get
            {
                suppressUrlLookup = GetValue("SuppressUrlLookup", false);
                return suppressUrlLookup;
            }
            set
            {
                suppressUrlLookup = value;
                SetValue("SuppressUrlLookup", suppressUrlLookup);
            }
        }

        /// <summary>
        /// In-memory only and true by default; it is not stored in preferences, so it resets on
        /// restart.
        /// </summary>
        private bool showGeofenceSwitch = true;
        public bool ShowGeofenceSwitch
        {
            get
            {
                return showGeofenceSwitch;
            }
            set
            {
                showGeofenceSwitch = value;
            }
        }

        /// <summary>
        /// The three camera flags are reloaded from preferences on every read, each defaulting to
        /// false.
        /// </summary>
        private bool cameraRRVisible = false;
        public bool CameraRRVisible
        {
            get
            {
                cameraRRVisible = GetValue("CameraRRVisible", false);
                return cameraRRVisible;
            }
            set
            {
                cameraRRVisible = value;
                SetValue("CameraRRVisible", cameraRRVisible);
            }
        }

        private bool cameraGPSVisible = false;
        public bool CameraGPSVisible
        {
            get
            {
                cameraGPSVisible = GetValue("CameraGPSVisible", false);
                return cameraGPSVisible;
            }
            set
            {
                cameraGPSVisible = value;
                SetValue("CameraGPSVisible", cameraGPSVisible);
            }
        }

        private bool cameraDateVisible = false;
        public bool CameraDateVisible
        {
            get
            {
                cameraDateVisible = GetValue("CameraDateVisible", false);
                return cameraDateVisible;
            }
            set
            {
                cameraDateVisible = value;
                SetValue("CameraDateVisible", cameraDateVisible);
            }
        }

        /// <summary>
        /// The SJA IDs use the lazy 0-means-unloaded pattern, unlike the IAS IDs further down.
        /// </summary>
        private int lastSJAProjectId = 0;
        public int LastSJAProjectId
        {
            get
            {
                if (lastSJAProjectId == 0)
                    lastSJAProjectId = GetValue("LastSJAProjectId", 0);

                return lastSJAProjectId;
            }
            set
            {
                lastSJAProjectId = value;
                SetValue("LastSJAProjectId", lastSJAProjectId);
            }
        }

        private int lastSJASubProjectId = 0;
        public int LastSJASubProjectId
        {
            get
            {
                if (lastSJASubProjectId == 0)
                    lastSJASubProjectId = GetValue("LastSJASubProjectId", 0);

                return lastSJASubProjectId;
            }
            set
            {
                lastSJASubProjectId = value;
                SetValue("LastSJASubProjectId", lastSJASubProjectId);
            }
        }

        /// <summary>
        /// Reloaded from preferences on every read, with false as the default.
        /// </summary>
        private bool consoleLogger = false;
        public bool ConsoleLogger
        {
            get
            {
                consoleLogger = GetValue("ConsoleLogger", false);
                return consoleLogger;
            }
            set
            {
                consoleLogger = value;
                SetValue("ConsoleLogger", consoleLogger);
            }
        }

        /// <summary>
        /// Reloaded on every read; an empty stored string comes back as the empty default.
        /// </summary>
        private string lastDocumentNodeId = string.Empty;
        public string LastDocumentNodeId
        {
            get 
            {
                lastDocumentNodeId = GetValue("LastDocumentNodeId", "");
                return lastDocumentNodeId; 
            }
            set 
            {
                lastDocumentNodeId = value;
                SetValue("LastDocumentNodeId", lastDocumentNodeId);
            }
        }

        /// <summary>
        /// Both are in-memory only; a forced LogOff sets WRHelpShown to false.
        /// </summary>
        public bool BeenThereSawThat { get; internal set; }

        public bool WRHelpShown { get; set; }
        private int ias_LastProjectId = 0;
        public int IAS_LastProjectId
        {
            get
            {
                ias_LastProjectId = GetValue("IAS_LastProjectId", 0);
                return ias_LastProjectId;
            }
            set
            {
                ias_LastProjectId = value;
                SetValue("IAS_LastProjectId", ias_LastProjectId);
            }
        }
        private int ias_LastSubProjectId = 0;
        public int IAS_LastSubProjectId
        {
            get
            {
                ias_LastSubProjectId = GetValue("IAS_LastSubProjectId", 0);
                return ias_LastSubProjectId;
            }
            set
            {
                ias_LastSubProjectId = value;
                SetValue("IAS_LastSubProjectId", ias_LastSubProjectId);
            }
        }

        /// <summary>
        /// Reloaded from preferences on every read, with false as the default.
        /// </summary>
        private bool sja_RequestSignsDontShowPopup = false;
        public bool SJA_RequestSignsDontShowPopup
        {
            get
            {
                sja_RequestSignsDontShowPopup = GetValue("SJA_RequestSignsDontShowPopup", false);
                return sja_RequestSignsDontShowPopup;
            }
            set
            {
                sja_RequestSignsDontShowPopup = value;
                SetValue("SJA_RequestSignsDontShowPopup", sja_RequestSignsDontShowPopup);
            }
        }

        #region Key/value storage
        /// <summary>
        /// Unlike the other overloads, an empty stored string counts as missing: a stored "" with
        /// default "-1" returns "-1". Each key must be read with the same type it was written with,
        /// because SharedPreferences getters throw on a type mismatch.
        /// </summary>
        public string GetValue(string key, string defVal = "")
        {
            string val = defVal;
            {
                val = preferences.GetString(key, defVal);
                if (String.IsNullOrEmpty(val))
                    val = defVal;
            }

            return val;
        }
        /// <summary>
        /// The overload that runs follows the C# type of defVal: GetValue(key, 0) reads an int,
        /// GetValue(key, 0.0f) a float and GetValue(key, "0") a string, so each call site picks the
        /// stored type through its default.
        /// </summary>
        public int GetValue(string key, int defVal = -1)
        {
            return preferences.GetInt(key, defVal);
        }
        
        /// <summary>
        /// Reads the long written by the DateTime SetValue overload and rebuilds the DateTime from
        /// those ticks.
        /// </summary>
        public DateTime GetValue(string key, DateTime defVal)
        {
            return new DateTime(preferences.GetLong(key, defVal.Ticks));
        }

        public long GetValue(string key, long defVal = -1)
        {
            return preferences.GetLong(key, defVal);
        }
        public float GetValue(string key, float defVal = -1)
        {
            return preferences.GetFloat(key, defVal);
        }
        public bool GetValue(string key, bool defVal = false)
        {
            return preferences.GetBoolean(key, defVal);
        }

        /// <summary>
        /// Returns whether the key existed before the write, checked on preferences before
        /// committing. Commit writes synchronously, so every setter in this class waits for
        /// storage.
        /// </summary>
        public bool SetValue(string key, string stringValue)
        {
            bool alreadyExist = false;
            editor = preferences.Edit();
            if (preferences.Contains(key))
            {
                alreadyExist = true;
            }
            editor.PutString(key, stringValue);
            editor.Commit();
            return alreadyExist;
        }

        public bool SetValue(string key, int intValue)
        {
            bool alreadyExist = false;
            editor = preferences.Edit();
            if (preferences.Contains(key))
            {
                alreadyExist = true;
            }
            editor.PutInt(key, intValue);
            editor.Commit();
            return alreadyExist;
        }

        public bool SetValue(string key, float floatValue)
        {
            bool alreadyExist = false;
            editor = preferences.Edit();
            if (preferences.Contains(key))
            {
                alreadyExist = true;
            }
            editor.PutFloat(key, floatValue);
            editor.Commit();
            return alreadyExist;
        }

        public bool SetValue(string key, bool boolValue)
        {
            bool alreadyExist = false;
            editor = preferences.Edit();
            if (preferences.Contains(key))
            {
                alreadyExist = true;
            }
            editor.PutBoolean(key, boolValue);
            editor.Commit();
            return alreadyExist;
        }
        
        /// <summary>
        /// The DateTime is stored as its Ticks in a long, matching the DateTime GetValue overload;
        /// DateTimeKind is not kept.
        /// </summary>
        public bool SetValue(string key, DateTime date)
        {
            bool alreadyExist = false;
            editor = preferences.Edit();
            if (preferences.Contains(key))
            {
                alreadyExist = true;
            }
            editor.PutLong(key, date.Ticks);
            editor.Commit();
            return alreadyExist;
        }

        public bool RemoveValue(string key)
        {
            bool alreadyExist = false;
            // Skips the removal when preferences is null; the SetValue overloads make no such
            // check.
            if (preferences != null)
            {
                editor = preferences.Edit();
                editor.Remove(key);
                editor.Commit();
            }
            return alreadyExist;
        }
        #endregion Key/value storage

        /// <summary>
        /// Runs once from the static field initializer. It opens the private "AppConfig"
        /// preferences file through the application context, which every accessor depends on, and
        /// creates Subscribers and viewModels so LogOff and AddViewModel can use them without null
        /// checks.
        /// </summary>
        private Settings()
        {
            EnableFlush = true;
            Subscribers = new Dictionary<int, IPushListener>();

            viewModels = new List<ViewModels.ViewModelBase>();

            var wrapper = new ContextWrapper(global::Android.App.Application.Context);

            preferences = wrapper.GetSharedPreferences("AppConfig", FileCreationMode.Private);
            // Starts and commits an editor with no changes, so the editor field is non-null from
            // construction on.
            editor = preferences.Edit();
            editor.Commit();
        }

        /// <summary>
        /// Switches Token, UserId and UserObject to the given user's values without touching stored
        /// ones. userObj.User must be non-null because its Id is read, and the token is taken from
        /// userObj.Token at call time. The object is set directly, bypassing the UserObject setter,
        /// so RegistrationRules.Initialize and RefreshViewModels do not run.
        /// </summary>
        public void Impersonate(ref UserObject userObj)
        {
            Settings.Instance.IsImpersonated = true;
            Settings.Instance.ImpersonatedToken = userObj.Token;
            Settings.Instance.ImpersonatedUserObj = userObj;
            Settings.Instance.ImpersonatedUserId = userObj.User.Id.ToString();
        }
    }
}
