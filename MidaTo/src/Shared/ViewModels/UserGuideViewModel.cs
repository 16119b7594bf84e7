/*
 * Drives a first-run user guide that proposes weekday working hours and an optional daily break,
 * then saves them as the user's workhour suggestion. A single shared instance reads the logged-in
 * user's data from Settings.Instance to decide which steps apply. The order of calls is
 * GetInitializeAsync, then the bound hour and break properties, then FinishGuideAsync.
 * GetInitializeAsync resets state, turns suggestions off when a suggestion already exists, and may
 * load break options through GetBreaks. FinishGuideAsync builds a seven-day suggestion, saves it
 * through dManager and marks the guide finished in DBService.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.ViewModels
{
    public class UserGuideViewModel : PushListenerViewModel
    {
        /// <summary>
        /// Created on first read of Instance and shared for the process lifetime; Clear resets it
        /// rather than replacing it.
        /// </summary>
        private static UserGuideViewModel instance;
        
        /// <summary>
        /// Lock object that keeps two threads from both creating the instance.
        /// </summary>
        private static object syncRoot = new Object();

        private ObservableCollection<WorkhourDayBreak> breaksCollection;

        /// <summary>
        /// These starting values are overwritten by Reset, which the constructor calls.
        /// </summary>
        private bool suggestTime = true, suggestBreaks = true;
        private TimeSpan timeFrom;
        private TimeSpan timeTo;
        /// <summary>
        /// Break defaults of 11:00 for 30 minutes; Reset does not touch them, so a user's earlier
        /// choice survives Clear.
        /// </summary>
        private TimeSpan breakFrom = TimeSpan.FromHours(11);
        private TimeSpan breakLength = TimeSpan.FromMinutes(30);
        /// <summary>
        /// Last-login cutoff used by Reset to set BeenHereBefore.
        /// </summary>
        private DateTime referenceDate = new DateTime(2016, 12, 15);

        private int imagePagesCount;
        private bool interactive;
        private int index;
        private bool breakStartVisible;

        public static UserGuideViewModel Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops a second thread that waited on the lock from creating
                // another instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) 
                        {
                            instance = new UserGuideViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// True only when the user's last login is at or before referenceDate.
        /// </summary>
        public bool BeenHereBefore { get; private set; }
        /// <summary>
        /// True when the user object lists at least one linked user.
        /// </summary>
        public bool MultipleCompanies { get; private set; }
        public TimeSpan TimeFrom
        {
            get
            {
                return timeFrom;
            }
            set
            {
                SetProperty(ref timeFrom, value);
            }
        }
        public TimeSpan TimeTo
        {
            get
            {
                return timeTo;
            }
            set
            {
                SetProperty(ref timeTo, value);
            }
        }
        public TimeSpan BreakFrom
        {
            get
            {
                return breakFrom;
            }
            set
            {
                SetProperty(ref breakFrom, value);
            }
        }
        public TimeSpan BreakLength
        {
            get
            {
                return breakLength;
            }
            set
            {
                SetProperty(ref breakLength, value);
            }
        }
        public bool SuggestTime
        {
            get
            {
                return suggestTime;
            }
            set
            {
                SetProperty(ref suggestTime, value);
                // Turning time suggestion off also turns break suggestion off, because breaks are
                // only saved inside the time suggestion; turning it on leaves SuggestBreaks
                // unchanged.
                if (!suggestTime)
                {
                    SuggestBreaks = suggestTime;
                }
            }
        }
        public bool SuggestBreaks
        {
            get
            {
                return suggestBreaks;
            }
            set
            {
                SetProperty(ref suggestBreaks, value);
            }
        }

        public ObservableCollection<WorkhourDayBreak> Breaks
        {
            get
            {
                return breaksCollection;
            }
            set
            {
                SetProperty(ref breaksCollection, value);
            }
        }

        /// <summary>
        /// Private so that Instance is the only way to obtain the view model.
        /// </summary>
        private UserGuideViewModel()
        {
            Reset();
        }

        /// <summary>
        /// Recomputes flags from the current user object and empties the breaks list. With no user
        /// object, both suggestion flags and both info flags end up false.
        /// </summary>
        private void Reset()
        {
            // The backing fields are written directly here, so no change notification is raised
            // for these two flags.
            suggestTime = false;
            suggestBreaks = false;
            MultipleCompanies = false;
            BeenHereBefore = false;

            if (Settings.Instance.UserObject != null)
            {
                if (Settings.Instance.UserObject.Company.Options.Workhours != null)
                {
                    suggestTime = true;
                    if (Settings.Instance.UserObject.Company.Options.Workhours.Break)
                    {
                        suggestBreaks = true;
                    }
                    else
                    {
                        suggestBreaks = false;
                    }
                }
                else
                {
                    suggestTime = false;
                    suggestBreaks = false;
                }

                if (Settings.Instance.UserObject.User != null)
                {
                    if (Settings.Instance.UserObject.User.LastLogin != null)
                    {
                        // For example, a last login of 14 December 2016 gives a negative
                        // difference and sets BeenHereBefore; a login exactly at the cutoff gives
                        // zero and also sets it.
                        if (Settings.Instance.UserObject.User.LastLogin.Value.Subtract(referenceDate).TotalSeconds <= 0)
                        {
                            BeenHereBefore = true;
                        }
                    }
                }

                if (Settings.Instance.UserObject.LinkedUsers != null && Settings.Instance.UserObject.LinkedUsers.Count > 0)
                {
                    MultipleCompanies = true;
                }
            }

            // The existing collection is cleared rather than replaced, so anything bound to Breaks
            // keeps the same instance.
            if (breaksCollection == null)
            {
                breaksCollection = new ObservableCollection<WorkhourDayBreak>();
            }
            else
            {
                breaksCollection.Clear();
            }

            // Assigned through the properties so bound views receive change notifications for the
            // default 08:00 to 16:00 day.
            TimeFrom = TimeSpan.FromHours(8);
            TimeTo = TimeSpan.FromHours(16);
        }

        /// <summary>
        /// Returns OK unless the break request runs and fails, in which case that failed result is
        /// returned.
        /// </summary>
        public async Task<BaseResult> GetInitializeAsync()
        {
            Reset();

            var result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            if (suggestTime)
            {
                WorkhourSuggestion suggestion = Settings.Instance.UserObject.WorkhourSuggestion;
                if (suggestion != null && suggestion.Days != null)
                {
                    // A single day that is not empty means the user already has hours, so the
                    // guide stops suggesting times, which through the SuggestTime setter also
                    // stops break suggestion.
                    for (int i = 0; i < suggestion.Days.Count; i++)
                    {
                        if (!suggestion.Days[i].IsEmpty)
                        {
                            SuggestTime = false;
                            break;
                        }
                    }
                }

                if (suggestTime)
                {
                    // With no usable existing hours, break suggestion follows the company's Break
                    // option.
                    SuggestBreaks = Settings.Instance.UserObject.Company.Options.Workhours.Break;
                }
            }

            var requests = new System.Collections.Generic.List<Task<BaseResult>>();
            if (suggestTime && suggestBreaks)
            {
                requests.Add(GetBreaks());
            }
            // With an empty list WhenAll completes at once with an empty array, and the loop below
            // returns the OK result.
            var results = await Task.WhenAll(requests);
            for (int i = 0; i < results.Length; i++)
            {
                if (results[i].StatusCode != HttpStatusCode.OK)
                {
                    return results[i];
                }
            }
            return result;
        }

        /// <summary>
        /// Fills Breaks from the cache or the server; force skips the early return and always
        /// queries the server.
        /// </summary>
        public async Task<BaseResult> GetBreaks(bool force = false)
        {
            BreaksResult result = new BreaksResult();
            // Cached breaks replace the collection through the property, which raises a change
            // notification. If the cache holds items, the method returns OK without a server call
            // unless force is set.
            if (SuggestionCache.Instance.Breaks.Count > 0)
            {
                Breaks = new ObservableCollection<WorkhourDayBreak>(SuggestionCache.Instance.Breaks);
            }
            if (breaksCollection.Count > 0 && !force)
            {
                result.StatusCode = HttpStatusCode.OK;
                return result;
            }

            // On a failed response Breaks keeps whatever the cache supplied, and the failed result
            // is returned to the caller.
            result = await dManager.GetWorkhourBreaks();
            if (result.StatusCode == HttpStatusCode.OK)
            {
                Breaks = result.Breaks;
                // Raised explicitly in addition to the notification from the Breaks setter.
                OnPropertyChanged(nameof(Breaks));
            }
            return result;
        }

        /// <summary>
        /// Exceptions thrown while loading or saving propagate to the caller, and the guide is then
        /// not marked finished.
        /// </summary>
        public async Task<BaseResult> FinishGuideAsync()
        {
            var result = new BaseResult();
            result.StatusCode = HttpStatusCode.OK;

            if (suggestTime)
            {
                var suggestion = new WorkhourSuggestion();
                // Day numbers run 1 to 6 and then 0, since i of 7 gives 7 % 7 = 0.
                for (int i = 1; i <= 7; i++)
                {
                    var day = new WorkhourDay();
                    day.Day = i % 7;
                    // Days 0 and 6 are added with no start, end or break values; every other day
                    // gets the chosen hours.
                    if ((day.Day != 0) && (day.Day != 6))
                    {
                        day.StartTime = timeFrom;
                        day.EndTime = timeTo;
                        if (suggestBreaks)
                        {
                            day.BreakLength = breakLength;
                            day.BreakTime = breakFrom;
                        }
                    }
                    suggestion.Days.Add(day);
                }

                // Set before any awaited call so a bound busy indicator is shown for the whole
                // save.
                Loading = true;

                try
                {
                    if (Settings.Instance.UserObject == null)
                    {
                        throw new NullReferenceException("Settings.Instance.UserObject == null");
                    }
                    if (dManager == null)
                    {
                        throw new NullReferenceException("dManager == null");
                    }
                    // The suggestion is loaded first so its StandardWage can be carried over. A failed
                    // load throws.
                    if (Settings.Instance.UserObject.WorkhourSuggestion == null)
                    {
                        // This call is expected to fill the user object's suggestion; the check
                        // below confirms it and reports the result's title and error if not.
                        WorkhoursSuggestionResult wsr = await dManager.GetUserWorkhoursSuggestionAsync();
                        if (Settings.Instance.UserObject.WorkhourSuggestion == null)
                        {
                            throw new Exception("Settings.Instance.UserObject.WorkhourSuggestion  not loaded: \n" + wsr.Title +
                                                " \n" + wsr.Error);
                        }
                    }
                    suggestion.StandardWage = Settings.Instance.UserObject.WorkhourSuggestion.StandardWage;
                    // Per-day events are muted while the save runs. SuppressEvent and Loading are
                    // reset whether or not the save throws.
                    WorkhourDay.SuppressEvent = true;
                    result = await dManager.SaveWorkhoursSuggestionAsync(suggestion);
                }
                finally
                {
                    Loading = false;
                    WorkhourDay.SuppressEvent = false;
                }
            }

            // Runs whether or not hours were saved, so skipping suggestions still marks the guide
            // finished.
            var userId = Settings.Instance.UserId;
            var setUgStateFinished = true;
            // Records the finished state for this user id; both values are passed by reference as
            // the method requires.
            DBService.SetUGState(ref userId, ref setUgStateFinished);
            Settings.Instance.ShowUserGuide = false;
            return result;
        }

        /// <summary>
        /// Clearing the shared instance resets it for the current user.
        /// </summary>
        public override void Clear()
        {
            Reset();
        }

        /// <summary>
        /// Nothing to reload; state is rebuilt by GetInitializeAsync.
        /// </summary>
        public override void Refresh()
        {
        }

        public override void ResetIntermidiateViewState()
        {
        }

        #region Localized
        /// <summary>
        /// These properties expose StringService text for binding.
        /// </summary>
        public string CanChangeSettingsInProfile
        {
            get
            {
                return StringService.CanChangeSettingsInProfile;
            }
        }

        public string HelpMakeMidaToSmarter
        {
            get
            {
                return StringService.HelpMakeMidaToSmarter;
            }
        }

        public string ItLasts
        {
            get
            {
                return StringService.ItLasts;
            }
        }

        public string MidaTo
        {
            get
            {
                return StringService.MidaToText;
            }
        }

        public string TellAboutBreak
        {
            get
            {
                return StringService.TellAboutBreak;
            }
        }

        public string Thanks
        {
            get
            {
                return StringService.Thanks;
            }
        }

        public string UsuallyStartsAt
        {
            get
            {
                return StringService.UsuallyStartsAt;
            }
        }

        public string WhenDoYouUsuallyEndWorkday
        {
            get
            {
                return StringService.WhenDoYouUsuallyEndWorkday;
            }
        }

        public string WhenDoYouUsuallyStartWorkday
        {
            get
            {
                return StringService.WhenDoYouUsuallyStartWorkday;
            }
        }
        #endregion Localized

        /// <summary>
        /// Plain auto-property; assigning a new collection raises no change notification.
        /// </summary>
        public ObservableCollection<int> Indicators { get; set; }

        /// <summary>
        /// Number of picture pages in the guide; raises a change notification through SetProperty.
        /// </summary>
        public int ImagePagesCount
        {
            get
            {
                return imagePagesCount;
            }
            set
            {
                SetProperty(ref imagePagesCount, value);
            }
        }

        /// <summary>
        /// View state flag bound through SetProperty; nothing in this class reads it.
        /// </summary>
        public bool Interactive
        {
            get
            {
                return interactive;
            }
            set
            {
                SetProperty(ref interactive, value);
            }
        }
        /// <summary>
        /// Current page of the guide, stored in the index field.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return index;
            }
            set
            {
                SetProperty(ref index, value);
            }
        }

        /// <summary>
        /// View state flag bound through SetProperty; break times are saved whatever its value.
        /// </summary>
        public bool BreakStartVisible
        {
            get
            {
                return breakStartVisible;
            }
            set
            {
                SetProperty(ref breakStartVisible, value);
            }
        }
        
    }
}
