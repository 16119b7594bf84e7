/*
 * Singleton view model behind the profile screen: it loads and edits the user's profile,
 * work-hours suggestion, standard wage and app settings, and supplies localized labels from the
 * string service. Data comes through dManager, and each loaded profile, suggestion or settings
 * object gets a cloned cache. Cancel methods restore the cache, and successful saves refresh it.
 * GetInitializeAsync loads languages and countries before the profile, because the profile's
 * country and language indices can only be resolved against those lists. It then loads the
 * profile, plus breaks, wages and the suggestion when the company uses work-hours registration.
 * Static WorkhourDay flags are raised around bulk changes so per-day events stay quiet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Internals;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Profile;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Settings;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.Wage;


namespace MidaTo.Shared.ViewModels
{
    /// <summary>
    /// Only one instance exists, reached through Instance, because the constructor is private.
    /// </summary>
    public class ProfileViewModel:PushListenerViewModel
    {
        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        static object syncRoot = new object();
        

        #region Begin Editable Area For Java BR

        public string MyProfile {
			get { return ViewModelBase.StringService.MyProfile; }
		}
        public string MyProfileTitle
        {
            get {
                // On tablets the ClickToEdit text is appended to the title; on other devices an
                // empty string is appended, so the title is just MyProfile.
                var clickString = isTablet ? ViewModelBase.StringService.ClickToEdit : string.Empty;
                return ViewModelBase.StringService.MyProfile + clickString;
            }
        }
        public string FillMissingInfoText {
			get { return ViewModelBase.StringService.FillMissingInfoText; }
		}
        public string WorkhoursSuggestionText {
			get { return ViewModelBase.StringService.WorkhoursSuggestion; }
		}

		public string Name {
			get { return ViewModelBase.StringService.Name; }
		}

		public string Email {
			get { return ViewModelBase.StringService.Email; }
		}

		public string Prefix {
			get { return ViewModelBase.StringService.Prefix; }
		}

		public string Mobile {
			get { return ViewModelBase.StringService.Mobile; }
		}

		public string Birthdate {
			get { return ViewModelBase.StringService.Birthdate; }
		}

        public string Country {
			get { return ViewModelBase.StringService.Country; }
		}

		public string Language {
			get { return ViewModelBase.StringService.Language; }
		}

		public string ProfilePicture {
			get { return ViewModelBase.StringService.ProfilePicture; }
		}

		public string NewPassword {
			get { return ViewModelBase.StringService.NewPassword; }
		}

		public string OldPassword {
			get { return ViewModelBase.StringService.OldPassword; }
		}
		public string RepeatNewPassword {
			get { return ViewModelBase.StringService.RepeatNewPassword; }
		}
		public string Save {
			get { return ViewModelBase.StringService.Save; }
		}

		public string Cancel {
			// The same button reads Reset on tablets and Cancel on other devices.
			get { return isTablet ? ViewModelBase.StringService.Reset : ViewModelBase.StringService.Cancel;}
		}

		public string Phone {
			get { return ViewModelBase.StringService.Phone; }
		}
        public string PhoneWork {
            get { return ViewModelBase.StringService.PhoneWork;}
        }
		public string Kinship {
			get { return ViewModelBase.StringService.Kinship; }
		}

		public string EditWorkhoursSuggestions {
			get { return ViewModelBase.StringService.EditWorkhoursSuggestions; }
		}
        public string Search
        {
            get { return ViewModelBase.StringService.Search; }
        }
        #region Settings Strings

        public string SettingsText {
            get { return ViewModelBase.StringService.Settings; }
        }
        public string FontsizeText {
            get { return ViewModelBase.StringService.FontSize; }
        }
        public string MediumSize {
            get { return ViewModelBase.StringService.MediumStandard; }
        } 
        public string LargeSize {
            get { return ViewModelBase.StringService.Large; }
        } 
        public string DashboardText {
            get { return ViewModelBase.StringService.Dashboard; }   
        }
        public string ResetContentText {
            get { return ViewModelBase.StringService.ResetContent;}
        }
        public string RegistrationReminderText {
            get { return ViewModelBase.StringService.RegistrationReminder;}
        }
        #endregion
        public string SearchForWage
        {
            get { return ViewModelBase.StringService.SearchForWage;}
        }
        #endregion End Editable Area

        #region Begin Area For Bindings
        /// <summary>
        /// Records whether dayFillChangedHandler is subscribed to WorkhourDay.FilledUp, so it is
        /// subscribed at most once and RemoveAllEvents only clears when something is wired.
        /// </summary>
        bool eventWired = false;
		bool working = false;
		public virtual bool WorkingFlag {
			get { return working; }
			set {
				working = value;
				OnPropertyChanged ("WorkingFlag", false);
			}
		}	

        private static ProfileViewModel instance;
   
        private bool userProfileLoading;
        private bool suggestionsLoading;

        /// <summary>
        /// Profile tracking is switched on only while the context is Profile, both here at load
        /// time and in the Context setter.
        /// </summary>
        ProfileContext context = ProfileContext.Profile;
        /// <summary>
        /// Each cache field holds a clone taken when the object is loaded or saved successfully;
        /// cancel methods put it back, and SaveProfileAsync diffs the profile against profileCache.
        /// </summary>
        UserProfile profile, profileCache;
        MidaTo.Shared.Models.UserObject.WorkhourSuggestion suggestion, suggestionCache;
        SettingsObject settings,settingsCache;

        ObservableCollection<MidaTo.Shared.Models.Profile.Language> languages;
        ObservableCollection<MidaTo.Shared.Models.Country> countries;
        ObservableCollection<WorkhourDayBreak> breaks;

        bool selectingBreak, selectingWage;
        /// <summary>
        /// -1 means nothing is selected; the country and language setters skip copying into the
        /// profile for -1.
        /// </summary>
        int langIndex = -1, countryIndex = -1, breaksSelectedIndex = -1, wageIndex = -1;

        OnDayFilledUpDelegate dayFillChangedHandler;

        //Wage-related
        List<Output> wages = null;
        /// <summary>
        /// Subset of wages whose names start with wagesSearchFilter; it is only read while the
        /// filter is non-empty.
        /// </summary>
        List<Output> filteredWages = null;
        
        string wagesSearchFilter;
        /// <summary>
        /// Previous filter text, kept so the WagesSearchFilter setter can skip refiltering when the
        /// new text differs only in case.
        /// </summary>
        string oldWagesSearchFilter;

        public ObservableCollection<WorkhourDayBreak> Breaks
        {
            get { return breaks; }
            set { SetProperty(ref breaks, value); }
        }

        public ObservableCollection<MidaTo.Shared.Models.Profile.Language> Languages {
            get { return languages; }
            set {
                SetProperty(ref languages, value);
            }
        }

        public ObservableCollection<MidaTo.Shared.Models.Country> Countries {
            get { return countries; }
            set {
                SetProperty(ref countries, value);
            }
        }

        public int CurrentCountryIndex {
            get { return countryIndex; }
            set { 
                SetProperty(ref countryIndex, value);

                // Selecting a country writes that country's phone prefix into the profile,
                // including a null prefix. The guard skips this when there is no profile, the
                // index is -1 or the list is empty.
                if (profile != null && countryIndex > -1 && countries.Count > 0)
                    profile.PhonePrefix = countries[countryIndex].Prefix;
            }
        }

		private bool isOnPhone = false;

		public bool IsOnPhone
		{
			get { return isOnPhone; }
			set 
			{ 
				SetProperty(ref isOnPhone, value);
			}
		}

		public int CurrentLanguageIndex {
            get { return langIndex; }
            set {
                SetProperty(ref langIndex, value);

                // A selected language writes both its code and its display name into the profile.
                if (profile != null && langIndex > -1 && languages.Count > 0) {
                    profile.LanguageCode = languages[langIndex].Code;
                    profile.Language = languages[langIndex].Name;
                }
            }
        }

        public List<Output> FilteredWages {
            get
            {
                // A null or empty filter returns the full wages list, so indices used with
                // FilteredWages refer to whichever list this getter returns at that moment.
                if (string.IsNullOrEmpty(wagesSearchFilter))
                    return wages;

                return filteredWages;
            }
            set {
                SetProperty(ref filteredWages, value);
            }
        }

        public int CurrentWageIndex {
            get { return wageIndex; }
            set 
			{ 
                // The index is stored only while a suggestion exists. An in-range value also sets
                // the suggestion's StandardWage and raises a change with an empty property name,
                // which in INotifyPropertyChanged means all properties changed. An out-of-range
                // value such as -1 is stored without touching the wage.
                if (suggestion != null) {
                    if (value >= 0 && value < FilteredWages.Count) {
                        suggestion.StandardWage = FilteredWages[value];
                        OnPropertyChanged("");
                    }
                    
                    SetProperty(ref wageIndex, value);
                }
            }
        }

        public UserProfile UserProfile {
            get { return profile; }
            private set {
                // Null is ignored, leaving both profile and cache as they were. A non-null profile
                // is stored and cloned into profileCache as the new cancel baseline.
                if (value != null)
                {
                    SetProperty(ref profile, value);
                    profileCache = (UserProfile)profile.Clone();
                }
            }
        }

        public bool IsCompanyUsedWorkhoursRegistration {
            get {
                // True when the company options carry a Workhours object; the Break property below
                // dereferences that object, so it is read only after this check.
                return MidaTo.Shared.Settings.Instance.UserObject.Company.Options.Workhours != null;
            }
        }

        public bool IsCompanyUsedWorkhoursBreak {
            get {
                return MidaTo.Shared.Settings.Instance.UserObject.Company.Options.Workhours.Break;
            }
        }

        public MidaTo.Shared.Models.UserObject.WorkhourSuggestion WorkhoursSuggestion {
            get { return suggestion; }
            private set {
                if (value != null)	{
                    // Non-empty day lists go through ColumnHelper measuring before the suggestion
                    // is stored. Null is ignored, so the current suggestion and its cache stay.
                    if (value.Days != null && value.Days.Count > 0) {
                        var days = value.Days;
                        ColumnHelper.StaticInstance.Measure(ref days);
                    }

                    SetProperty(ref suggestion, value);
                    suggestionCache = (MidaTo.Shared.Models.UserObject.WorkhourSuggestion)suggestion.Clone();
                }
            }
        }

        public SettingsObject Settings {
            get { return settings; }
            set {
                SetProperty(ref settings, value);	
            }
        }

        public bool UserProfileLoading
        {
            get { return userProfileLoading; }
            set { SetProperty(ref userProfileLoading, value); }
        }

        public bool SuggestionsLoading
        {
            get { return suggestionsLoading;}
            set { SetProperty(ref suggestionsLoading, value); }
        }
        public bool WorkhourSuggestionVisible {
            get {
                return MidaTo.Shared.Settings.Instance.UserObject.WorkhourSuggestion != null;
            }    
        }
        public bool IsWorkhourSuggestionHasEmptyDays{
            get
            {
                var isEmptyDays = false;

                var days = WorkhoursSuggestion.Days;

                if (WorkhoursSuggestion != null && days != null && days.Count > 0) {
                    // Stops at the first day that is empty and not a day off. A week whose only
                    // empty days are days off yields false.
                    for (int i = 0; i < days.Count; i++) {
                        if (days[i].IsEmpty && !days[i].IsDayOff) {
                            isEmptyDays = true;
                            break;
                        }
                    }
                }

                return isEmptyDays;
            }
        }


        public bool SelectingBreak {
            get { return selectingBreak; }
            set { SetProperty(ref selectingBreak, value,nameof(SelectingBreak)); }
        }

        public bool SelectingWage {
            get { return selectingWage; }
            set
			{ 
				SetProperty(ref selectingWage, value);
			}
        }

        public int BreaksSelectedIndex
        {
            get { return breaksSelectedIndex; }
            set { SetProperty(ref breaksSelectedIndex, value); }
        }

        /// <summary>
        /// Sets and gets the user-chosen text to search with in the wage
        /// and filters out the jobtypes starting with search text.
        /// </summary>
        /// <value>The wages search filter.</value>
        public string WagesSearchFilter {
            get { return wagesSearchFilter; }
            set {
                // The old value is saved before SetProperty so the two can be compared ignoring
                // case. For example, "ab" to "AB" keeps the current filtered list, while "ab" to
                // "abc" refilters.
                oldWagesSearchFilter = wagesSearchFilter;
                SetProperty(ref wagesSearchFilter, value);
                if (string.Compare(oldWagesSearchFilter, wagesSearchFilter, true) != 0) {
                    UpdateWagesBySearchFilter();    
                }
            }
        }

        public bool TestMode {
            set {
                if (value) {
                    // Setting true swaps in DummyDataManager and selects the first country and
                    // language; the index setters only write into the profile if one is loaded and
                    // the lists are filled. Setting false does nothing.
                    dManager = new DummyDataManager();
                    CurrentCountryIndex = 0;
                    CurrentLanguageIndex = 0;
                }
            }
        }
        #endregion

        #region Commandable Methods
        public ProfileContext Context
        {
            get { return context; }
            set
            {
                SetProperty(ref context, value);

                if (profile != null)
                {
                    // Tracking is on in the Profile context and off in every other context; with
                    // no profile loaded only the context is stored.
                    if (context == ProfileContext.Profile)
                        profile.Tracking = true;
                    else
                        profile.Tracking = false;
                }
            }
        }

        /// <summary>
        /// Collections start empty rather than null, so GetInitializeAsync and Clear can use Count
        /// and Clear on them directly.
        /// </summary>
        private ProfileViewModel() {
            breaks = new ObservableCollection<WorkhourDayBreak>();
            countries = new ObservableCollection<MidaTo.Shared.Models.Country>();
            languages = new ObservableCollection<MidaTo.Shared.Models.Profile.Language>();
            wages = new List<Output>();
            filteredWages = new List<Output>();

            langIndex = -1;
            Settings = SettingsObject.Init();
        }

        public static ProfileViewModel Instance {
            get {
                // Double-checked locking: the inner null test stops two threads that both passed
                // the outer test from each creating an instance.
                if (instance == null) {
                    lock (syncRoot) {
                        if (instance == null) {
                            instance = new ProfileViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        public void CalculateHeaderColumn() {
            // Gathers the seven field labels so ColumnHelper can measure the longest one.
            List<string> headers = new List<string>();

            headers.Add(Name);
            headers.Add(Email);
            headers.Add(Country);
            headers.Add(Prefix);
            headers.Add(Mobile);
            headers.Add(Language);
            headers.Add(ProfilePicture);

            ColumnHelper.StaticInstance.MeasureLongestString(ref headers);
        }

        public void SetDayFilledHandler(OnDayFilledUpDelegate handler) {
            // The handler is stored even when already wired. A second call replaces the stored
            // delegate but does not subscribe it, because eventWired is already true.
            dayFillChangedHandler = handler;

            if (!eventWired) {
                WorkhourDay.FilledUp += dayFillChangedHandler;
                eventWired = true;
            }
        }

        public void RemoveAllEvents() {
            if (eventWired) {
                // Calls WorkhourDay.ClearEvents instead of removing only this delegate, and drops
                // the stored handler, so SetDayFilledHandler must be called again to wire one.
                WorkhourDay.ClearEvents();
                dayFillChangedHandler = null;
                eventWired = false;
            }
        }

        public async Task<BaseResult> GetLanguages() {
            // The placeholder result is replaced by the awaited one. On OK the list is rebuilt and
            // the profile's language index resolved; on any other status Languages keeps its old
            // contents and the result is still returned.
            var result = new LanguagesResult();
            result = await dManager.GetLanguagesAsync();

            if (result.StatusCode == HttpStatusCode.OK) {
                Languages = new ObservableCollection<MidaTo.Shared.Models.Profile.Language>(result.Languages);
                GetLanguageIndex();
            }

            return result;
        }

        public async Task<BaseResult> GetCountries() {
            var result = new CountriesResult();
            result = await dManager.GetCountriesAsync();

            if (result.StatusCode == HttpStatusCode.OK) {
                Countries = new ObservableCollection<MidaTo.Shared.Models.Country>(result.Countries);
                GetCountryIndex();
            }

            return result;
        }

        public async Task<BaseResult> GetUserProfileAsync() {
            UserProfileLoading = true;
			var result = new UserProfileResult();
			result = await dManager.GetUserProfileAsync();

			// On OK, cached avatar bytes from MediaService replace the profile's image bytes
			// before the profile is assigned, so the clone in the UserProfile setter includes
			// them.
			if (result.StatusCode == HttpStatusCode.OK) {
				UserProfile user = result.UserProfile;

                if (MediaService.UserAvatarIcon != null)
				{
					var bytes  = MediaService.UserAvatarIcon;
                    user.ImageBytes = bytes;
				}

                UserProfile = user;

                // Tracking is switched on after the setter cloned the cache, so the cache keeps
                // the tracking state the profile arrived with.
                if (context == ProfileContext.Profile)
                    profile.Tracking = true;

                // Renames the first User item of the main menu to the profile name. The menu's
                // SuppressEvent flag is false during the assignment and set to true afterwards.
                if (MainViewModel.Instance.UserMenu != null && MainViewModel.Instance.UserMenu.Count > 0) {
                    for (int i = 0; i < MainViewModel.Instance.UserMenu.Count; i++) {
                        var item = MainViewModel.Instance.UserMenu[i];
                        if (item.ItemType == ItemType.User) {
                            MidaTo.Shared.Models.Menu.Instance.SuppressEvent = false;
                            item.Name = profile.Name;
                            MidaTo.Shared.Models.Menu.Instance.SuppressEvent = true;
                            break;
                        }
                    }
                }

                // Both lookups need the profile just set and do nothing until countries and
                // languages are loaded, which is why GetInitializeAsync loads those first.
                GetCountryIndex();
                GetLanguageIndex();
                OnPropertyChanged("UserProfile");
            }

            // Reached for non-OK statuses as well, so the flag is cleared after a failed load.
            UserProfileLoading = false;
            return result;
        }

        /// <summary>
        /// Finds the country whose prefix equals the profile's phone prefix. For prefix 45, a
        /// country with Prefix 45 is selected and 45 is written back to the profile. Nothing
        /// happens when the profile has no prefix or no countries are loaded.
        /// </summary>
        private void GetCountryIndex() {
            if (profile != null && countries != null && countries.Count > 0) {
                if (profile.PhonePrefix.HasValue) {
					MidaTo.Shared.Models.Country jenna = null;
        			var newPrefix = profile.PhonePrefix.Value;
					try {
        				jenna = countries.FirstOrDefault( x => x.Prefix.HasValue && x.Prefix.Value == newPrefix);
					} catch (Exception ex) {
						System.Diagnostics.Debug.WriteLine (ex);
					}
					if (jenna != null) {
						CurrentCountryIndex = countries.IndexOf (jenna);
					} else {
						var tempPhonePrefix = -1;
						if (profile.PhonePrefix.HasValue) {
							tempPhonePrefix = profile.PhonePrefix.Value;
						}
						// With no exact match, the first country without a prefix is selected
						// instead.
						jenna = countries.FirstOrDefault (x => x.Prefix.HasValue == false);
						if (jenna != null) {
							CurrentCountryIndex = countries.IndexOf (jenna);
						}
                        // Restores the profile's original prefix, which the index setter above
                        // replaced with the selected country's empty prefix. This branch runs only
                        // when a prefix exists, so the -1 default does not reach the profile here.
                        profile.PhonePrefix = tempPhonePrefix;
                    }
                }
            }    
        }

        private void GetLanguageIndex() {
            // Runs only when the profile has a language code. The match on code ignores case, and
            // no match leaves the current index unchanged.
            if (countries != null && profile != null && countries.Count > 0 && !string.IsNullOrEmpty(profile.LanguageCode)) {
                MidaTo.Shared.Models.Profile.Language match = languages.FirstOrDefault( x=> x.Code.Equals(profile.LanguageCode,StringComparison.OrdinalIgnoreCase));
                if (match != null)
                    CurrentLanguageIndex = languages.IndexOf(match);
            }
        }

		/// <summary>
		/// Day events stay suppressed while the suggestion is stored and the wage index set, then
		/// are re-enabled at the end.
		/// </summary>
		public async Task<BaseResult> GetWorkhoursSuggestionAsync() {
            SuggestionsLoading = true;
            WorkhourDay.SuppressEvent = true;
            var result = await dManager.GetUserWorkhoursSuggestionAsync();
            if (result.StatusCode == System.Net.HttpStatusCode.OK) {
                WorkhoursSuggestion = result.WorkhoursSuggestion;
                // Selects the wage whose Id matches the suggestion's standard wage. Wages may
                // still be empty here when GetWagesAsync runs in parallel, so GetWagesAsync
                // repeats this match after its own load.
                if (suggestion != null && wages != null) {
                    var wage = suggestion.StandardWage;
                    var output = wages.FirstOrDefault( x=> x.Id == wage.Id);
                    if (output != null) {
                        CurrentWageIndex = wages.IndexOf(output);
                    }
                }

                OnPropertyChanged("WorkhoursSuggestion");
            }

			// Subscribes the stored handler only if one is set and nothing is wired yet.
			if (!eventWired && dayFillChangedHandler != null) {
                WorkhourDay.FilledUp += dayFillChangedHandler;
                eventWired = true;
            }

            SuggestionsLoading = false;
            WorkhourDay.SuppressEvent = false;

            return result;
        }
        /// <summary>
        /// Day events are suppressed during the save. On OK the cache takes a fresh clone so a
        /// later cancel returns to the saved state; on failure the edits stay and the cache keeps
        /// the last loaded or saved version.
        /// </summary>
        public async Task<BaseResult> SaveWorkhoursSuggestionAsync() {
            this.Loading = true;
            WorkhourDay.SuppressEvent = true;
            var result = await dManager.SaveWorkhoursSuggestionAsync(suggestion);

            if (result.StatusCode == HttpStatusCode.OK) {
                suggestionCache = (MidaTo.Shared.Models.UserObject.WorkhourSuggestion)suggestion.Clone();
            }
            this.Loading = false;
            WorkhourDay.SuppressEvent = false;
            return result;
        }

        /// <summary>
        /// The profile diff against the cache is computed before any save. A changed password is
        /// validated and saved first, and its failure ends the method before the profile is
        /// touched. The profile is then validated and saved, and the returned array holds the save
        /// results or a single error.
        /// </summary>
        public async Task<BaseResult []> SaveProfileAsync() {
            this.Loading = true;
			var results = new List<BaseResult>();
            var tasks = new List<Task<MidaTo.Shared.Models.Results.BaseResult>>();

            ValidationResult outResult = null;
			var profileChanged = profile.ProfileInfoChanged(ref profileCache);

            if (profile.PasswordChanged()) {
                profile.ValidatePassword(ref outResult);
                // ValidatePassword fills outResult through the ref parameter, replacing its
                // initial null.
                if (!outResult.Valid) {
					results.Add(new BaseResult() { StatusCode = HttpStatusCode.NotAcceptable, Error = outResult.Error, Title = StringService.Error});
					tasks.Clear();
					Loading = false;
					return results.ToArray();
                }
				else {
					var result = await SavePasswordAsync();
					if (result.StatusCode != HttpStatusCode.OK)
					{
					    results.Clear();
						// A blank or whitespace-only error from the server is replaced with the
						// generic unexpected-error text.
						results.Add(new BaseResult() { StatusCode = result.StatusCode, Title = StringService.Error, Error = string.IsNullOrEmpty(result.Error) || string.IsNullOrWhiteSpace(result.Error) ? StringService.UnexpectedError : result.Error });
						return results.ToArray();
					}
                }
            }

			if (profileChanged) {
                profile.ValidateProfile(ref outResult);
                // A validation failure returns only that error, even when a password was already
                // saved above.
                if (!outResult.Valid) {
					results.Add(new BaseResult() { StatusCode = HttpStatusCode.NotAcceptable, Error = outResult.Error, Title = StringService.Error});
					Loading = false;
					return results.ToArray();
            	}
				tasks.Add(SaveUserProfileAsync());
            }

            if (tasks.Count > 0) {
				// Results are replaced by the task results, so a successful password save is not
				// in the returned array.
				var result = await Task.WhenAll(tasks);
				results = new List<BaseResult>(result);
            }

			// An empty result list counts as success. For example, a saved password with no other
			// profile change returns an empty array and still refreshes the cache.
			var allOk = true;
			foreach (var result in results) {
				if (result.StatusCode != HttpStatusCode.OK) {
					allOk = false;
                    break;
				}
			}

			if (allOk) {
				profileCache = (UserProfile)profile.Clone();
                // The new baseline is stored with Tracking off, which is why
                // CancelUserProfileAsync carries the live Tracking value over after restoring.
                profileCache.Tracking = false;
			}

			Loading = false;
			return results.ToArray();
        }

		public async Task<BaseResult> SaveImageAsync(){
			this.Loading = true;
			// Uploads the profile's current image bytes. On OK with non-null bytes, those bytes
			// are passed to MediaService.DownloadUserAvatarIcon.
			var result = await dManager.SaveProfileImageAsync(profile.ImageBytes);
			var bytes = profile.ImageBytes;
			if (result.StatusCode == HttpStatusCode.OK && bytes != null)
			{
				MediaService.DownloadUserAvatarIcon(bytes);
			}
			this.Loading = false;
			return result;
		}

        public async Task<BaseResult> SaveUserProfileAsync() {
            this.Loading = true;
            var result = await dManager.SaveUserProfileAsync(profile);

			// After an OK save, the first User menu item is renamed the same way as in
			// GetUserProfileAsync.
			if (result.StatusCode == HttpStatusCode.OK && MainViewModel.Instance.UserMenu != null && MainViewModel.Instance.UserMenu.Count > 0) {
                for (int i = 0; i < MainViewModel.Instance.UserMenu.Count; i++) {
                    var item = MainViewModel.Instance.UserMenu[i];
                    if (item.ItemType == ItemType.User) {
                        MidaTo.Shared.Models.Menu.Instance.SuppressEvent = false;
                        item.Name = profile.Name;
                        MidaTo.Shared.Models.Menu.Instance.SuppressEvent = true;
                        break;
                    }
                }
            }

            this.Loading = false;
            return result;
        }

        public async Task<BaseResult> SavePasswordAsync() {
            Loading = true;
            var result = await dManager.SavePasswordAsync(profile);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // A successful password change clears the global UnacceptablePassword flag.
                MidaTo.Shared.Settings.Instance.UnacceptablePassword = false;
            }
            Loading = false;

            return result;
        }

        /// <summary>
        /// Diffs settings against settingsCache, so CloneSettings must have run first. The font
        /// scale is applied directly. Reminder and geofence updates run concurrently and only when
        /// their flags changed, and geofenceTask is invoked only in that case. settingsCache is not
        /// refreshed here.
        /// </summary>
        public async Task<BaseResult> SaveSettings(Func<Task<BaseResult>> geofenceTask)
        {
            var taskList = new List<Task<BaseResult>>();

            var changes = settings.SettingsComparer(settingsCache);

            if (changes.HasFlag(SettingsDiffFlags.ScaleState)) {
                MidaTo.Shared.Settings.Instance.FontScale = (int)settings.Scale;
            }

            if (changes.HasFlag(SettingsDiffFlags.ReminderState))
                taskList.Add(UpdateWorhoursReminder());

            if (changes.HasFlag(SettingsDiffFlags.GeofenceState))
                taskList.Add(geofenceTask());
			
            var clearResult = new BaseResult
            {
                StatusCode = HttpStatusCode.OK
			};

            // With no changed reminder or geofence state the list is empty and the OK result is
            // returned.
            var result = await Task.WhenAll(taskList);
            foreach (BaseResult res in result)
            {
                if (res.StatusCode != HttpStatusCode.OK)
                {
                    clearResult = res;

                    // A failed GeofencesResult rolls back the geofencing flag and gets the generic
                    // error text; any other failure rolls back the registration reminder flag. If
                    // both fail, the geofence result is returned, because its task was added after
                    // the reminder task and overwrites clearResult.
                    if (res is GeofencesResult)
                    {
                        settings.IsGeofencingRemindered = settingsCache.IsGeofencingRemindered;
                        clearResult.Error = StringService.UnexpectedError;
                    } else {
                        settings.IsRegistrationReminded = settingsCache.IsRegistrationReminded;
                    }
                }
            }

            return clearResult;
        }

        public async Task<BaseResult> GetWorkhoursReminderStateAsync() {
            var result = await dManager.GetReminderStateAsync();

            if (result.StatusCode == HttpStatusCode.OK) {
                // A server value wins. If the server has none, the locally stored reminder flag is
                // used and sent to the server, and that save's result is returned instead.
                if (result.IsEnabled != null) {
                    Settings.IsRegistrationReminded = (bool)result.IsEnabled;
                }
                else
                {
                    Settings.IsRegistrationReminded = MidaTo.Shared.Settings.Instance.RegistrationReminded;
                    result = await dManager.SaveReminderStateAsync(Settings.IsRegistrationReminded);
                }
            }

            return result;
        }

        private async Task<BaseResult> UpdateWorhoursReminder() {
            var result = await dManager.SaveReminderStateAsync(Settings.IsRegistrationReminded);

            if (result.StatusCode == HttpStatusCode.OK) {
                // On OK the server's IsEnabled value overwrites the local flag, so the cast needs
                // IsEnabled set on every OK result.
                Settings.IsRegistrationReminded = (bool)result.IsEnabled;
            }

            return result;
        }

        /// <summary>
        /// Takes the baseline that SaveSettings diffs against and CancelSettings restores.
        /// </summary>
        public void CloneSettings() {
            settingsCache = settings.Clone() as SettingsObject;
        }

		public async Task<BaseResult> GetBreaks() {
            var result = await dManager.GetWorkhourBreaks();

            if (result.StatusCode == HttpStatusCode.OK) {
                // The server's collection replaces Breaks as a whole, followed by an explicit
                // change notification.
                Breaks = result.Breaks;
                OnPropertyChanged("Breaks");
            }

            return result;
        }

        public async Task<BaseResult> GetWagesAsync() {
			this.Loading = true;
            var result = await dManager.GetWagesAsync();

            if (result.StatusCode == HttpStatusCode.OK) {
                // The new list is announced through FilteredWages, and the suggestion's standard
                // wage is matched by Id to set the selected index.
                wages = result.Wages;
                OnPropertyChanged("FilteredWages");

                if (suggestion != null) {
                    var wage = suggestion.StandardWage;
                    var output = wages.FirstOrDefault(x => x.Id == wage.Id);
                    if (output != null) {
                        CurrentWageIndex = wages.IndexOf(output);
                    }
                }
                // Resetting the filter makes FilteredWages return the full list again.
                WagesSearchFilter = string.Empty;
            }

            this.Loading = false;
            return result;
        }

        public async Task<BaseResult> RefreshWagesAsync() {
            // Reloads wages through GetWagesAsync, with the same index matching and filter reset.
            return await GetWagesAsync();
        }

        /// <summary>
        /// ForceSuppressEvent is held while the cached suggestion is restored. The former cache
        /// object becomes the live suggestion and a clone of it becomes the new cache; a null cache
        /// is ignored by the setter. The wage index is then matched again by Id.
        /// </summary>
        public void CancelWorkhoursSuggestionAsync() {
            WorkhourDay.ForceSuppressEvent = true;
            WorkhoursSuggestion = suggestionCache;
            if (suggestion != null && wages != null) {
                var wage = suggestion.StandardWage;
                var output = wages.FirstOrDefault(x => x.Id == wage.Id);
                if (output != null) {
                    CurrentWageIndex = wages.IndexOf(output);
                }
            }
            WorkhourDay.ForceSuppressEvent = false;
        }

        public void CancelUserProfileAsync() {
            if (profile == null)
                return;
            // The live Tracking value is kept because the cache may carry a different one; a null
            // cache leaves the current profile in place.
            var tracking = profile.Tracking;
            UserProfile = profileCache;
            UserProfile.Tracking = tracking;
        }

        public void CancelSettings() {
            // Assigns the cache object itself, so CloneSettings has to run again before further
            // edits if the baseline must stay unchanged.
            Settings = settingsCache;
        }

        public async Task<BaseResult> GetInitializeAsync(bool suggestLoad = true) {
            var languageAndCountriesTask = new List<Task<BaseResult>>();

            // Languages and countries are fetched only while their lists are empty, so repeat
            // calls reuse them until Clear empties them.
            if (languages.Count == 0)
                languageAndCountriesTask.Add(GetLanguages());

            if (countries.Count == 0)
                languageAndCountriesTask.Add(GetCountries());

            var languageResults= await Task.WhenAll(languageAndCountriesTask.ToArray());
            
            foreach (BaseResult results in languageResults)
            {
                // The first non-OK status ends initialization before the profile is requested.
                if (results.StatusCode != HttpStatusCode.OK)
                    return results;
            }

            languageAndCountriesTask.Clear();

            languageAndCountriesTask.Add(GetUserProfileAsync());

            // Work-hours data is loaded only when the company uses it and suggestLoad is true. The
            // company's break setting is also passed to WorkhourDay.SetUserBreak, and breaks are
            // fetched only when it is on.
            if (IsCompanyUsedWorkhoursRegistration && suggestLoad)
            {
                bool breakMode = IsCompanyUsedWorkhoursBreak;
                WorkhourDay.SetUserBreak(breakMode);
                
                if (breakMode)
                    languageAndCountriesTask.Add(GetBreaks());

                
                languageAndCountriesTask.Add(GetWagesAsync());
                languageAndCountriesTask.Add(GetWorkhoursSuggestionAsync());
            }

            // Profile, breaks, wages and suggestion load concurrently; the first non-OK result in
            // list order is returned.
            var profileResult = await Task.WhenAll(languageAndCountriesTask.ToArray());

            foreach (BaseResult results in profileResult)
            {
                if (results.StatusCode != HttpStatusCode.OK)
                    return results;
            }

            languageAndCountriesTask.Clear();
            foreach (BaseResult results in languageResults)
            {
                if (results.StatusCode != HttpStatusCode.OK)
                    return results;
            }

            return new BaseResult()
            {
                StatusCode = HttpStatusCode.OK,
            };

        }

        public void AutoFillWorkhourDays(WorkhourDay sourceWorkhourDay) {

            // Nothing happens without days, or when no day is empty and not a day off.
            if (WorkhoursSuggestion == null || WorkhoursSuggestion.Days == null || WorkhoursSuggestion.Days.Count == 0)
                return;
            
            if (!IsWorkhourSuggestionHasEmptyDays)
                return;

            WorkhourDay.SuppressEvent = true;

			var days = WorkhoursSuggestion.Days;
            for (int i = 0; i < days.Count; i++) {
                WorkhourDay day = days [i];
				// Copies the source day into each empty day except Saturday and Sunday, reading
				// Day as a DayOfWeek value where Sunday is 0. For example, an empty Wednesday
				// receives the copy and an empty Saturday stays empty. This loop does not check
				// IsDayOff.
				if (day.IsEmpty && (DayOfWeek)day.Day != DayOfWeek.Saturday && (DayOfWeek)day.Day != DayOfWeek.Sunday) {
                    day.CopyFrom(ref sourceWorkhourDay);
                }
            }
            // The source day's title change is raised once, while day events are still suppressed.
            sourceWorkhourDay.RaiseChangedTitle();
            WorkhourDay.SuppressEvent = false;
        }

        #region private updates

        private void UpdateWagesBySearchFilter() {
            if (wages != null) {
                // Case-insensitive prefix match on the wage name; a filter "cl" keeps "Cleaner"
                // and "CLERK". The field is assigned directly, so the change is raised by hand
                // below.
                filteredWages = wages.Where(x => x.Name.StartsWith(wagesSearchFilter, StringComparison.OrdinalIgnoreCase)).
                    ToList();

                OnPropertyChanged("FilteredWages");
            }

        }
        #endregion
        public void PrepareWageCollection() {
            // Fields are reset directly, without the property setter, so no refilter or
            // notification happens.
            wagesSearchFilter = string.Empty;
            oldWagesSearchFilter = string.Empty;
            wageIndex = -1;
            if (wages != null && suggestion != null) {
                // Unlike the other lookups, this matches the suggestion's wage by name prefix
                // instead of Id, and stores the index without notification.
                var wage = wages.FirstOrDefault(x => x.Name.StartsWith(suggestion.StandardWage.Name, StringComparison.OrdinalIgnoreCase));

                if (wage != null) {
                    wageIndex = wages.IndexOf(wage);
                }
            }
        }

        /// <summary>
        /// Collections are emptied rather than nulled, keeping the constructor's non-null state.
        /// Fields are cleared directly, so no change notifications are raised. Settings and breaks
        /// are not reset here.
        /// </summary>
        public override void Clear() {
			Loading = false;
           RemoveAllEvents();
           WorkhourDay.SetUserBreak(false);

            languages.Clear();
            countries.Clear();

            langIndex = -1;
            countryIndex = -1;
            wageIndex = -1;

			profile = null;
			profileCache = null;
			suggestion = null;
			suggestionCache = null;

            wages.Clear();
            filteredWages.Clear();
        }

        public override void Refresh()
        {
            // Clears the wage filter, restores default settings and posts an update event through
            // SynchronizationContext, so RaiseEvent runs on that context.
            wagesSearchFilter = string.Empty;
            oldWagesSearchFilter = string.Empty;
            Settings = SettingsObject.Init();

			string title = "update_event";
            string message = "update_ui";
            SynchronizationContext.Post((o) =>
            {
                RaiseEvent(ref message, ref title);
            }, null);
        }

        public DateTime GetNextWeekday(DateTime start, DayOfWeek day) {
            // Adding 7 before the modulo keeps the difference non-negative. From a Wednesday (3)
            // to Monday (1): (1 - 3 + 7) % 7 = 5 days ahead. The same weekday gives 0 and returns
            // start unchanged.
            int daysToAdd = ((int)day - (int)start.DayOfWeek + 7) % 7;
            return start.AddDays(daysToAdd);
        }
        #endregion

        /// <summary>
        /// Leaves both wage and break selection modes.
        /// </summary>
        public override void ResetIntermidiateViewState() {
            SelectingWage = false;
            SelectingBreak = false;
        }
    }
}
