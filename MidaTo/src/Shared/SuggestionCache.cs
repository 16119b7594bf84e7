/*
 * Process-wide cache of one weekly work-hour suggestion and a list of breaks, read to prefill
 * work-hour entries. SetSuggestions stores a suggestion only when it has exactly
 * NumberOfDaysInWeek days, and then marks the cache initialized. The per-day getters map a
 * DayOfWeek to an index that starts at Monday and copy the values into the caller's ref arguments.
 * SetBreaks appends breaks and GetBreaks copies them out. Reset empties the cache.
 */
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.UserObject;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using MidaTo.Shared.Models;

namespace MidaTo.Shared
{
    public class SuggestionCache
    {
        private static object syncRoot = new object();
        /// <summary>
        /// Created eagerly when the class is first used, so Instance never returns null.
        /// </summary>
        private static SuggestionCache instance = new SuggestionCache();

        private WorkhourSuggestion suggestions = null;
        private List<WorkhourDayBreak> breaks;
        private bool isInitialized;
       
        private SuggestionCache()
        {
            breaks = new List<WorkhourDayBreak>();
        }

        public static SuggestionCache Instance
        {
            get
            {
                lock (syncRoot)
                {
                    return instance;
                }
            }
        }

        public int BreaksCount
        {
            get
            {
                int retVal = 0;
                // Returns 0 for both a null and an empty list.
                if(breaks != null && breaks.Count > 0)
                {
                    retVal = breaks.Count;
                }
                return retVal;
            }
        }

        public WorkhourSuggestion Suggestion
        {
            get
            {
                return suggestions;
            }
        }

        public List<WorkhourDayBreak> Breaks
        {
            get
            {
                return breaks;
            }
        }

        /// <summary>
        /// The public setter allows the flag to change without any suggestion being stored.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return isInitialized;
            }
            set
            {
                isInitialized = value;
            }
        }

        /// <summary>
        /// A suggestion whose Days is null or has a different count is ignored without error, so
        /// any earlier suggestion and flag stay as they were.
        /// </summary>
        public void SetSuggestions(ref WorkhourSuggestion suggestions)
        {
            if (suggestions.Days != null)
            {
                if (suggestions.Days.Count == ConstantData.NumberOfDaysInWeek)
                {
                    this.suggestions = suggestions;
                    IsInitialized = true;
                }
            }
        }

        /// <summary>
        /// Returns true only when the day has values. For an empty day it writes 8:00 to 16:00 and
        /// 8 hours, but still returns false. With no suggestion stored it writes nothing and
        /// returns false.
        /// </summary>
        public bool GetTimeSpanForDay(ref DayOfWeek dayOfWeek, ref TimeSpan timeFrom, ref TimeSpan timeTo, ref double totalPerDay)
        {
            bool hop = false;
            if (suggestions != null)
            {
                // Example: Monday (1) gives 0, Saturday (6) gives 5, and Sunday (0) gives -1,
                // which becomes 6, so Days is indexed Monday through Sunday.
                int day = (int)dayOfWeek - 1;//sunday is 0 index in c#
                if (day < 0)
                {
                    day = 6;//index for sunday
                }

                WorkhourDay wDay = suggestions.Days[day];

                if (!wDay.IsEmpty)
                {
                    timeFrom = wDay.StartTime;
                    timeTo = wDay.EndTime;

                    TimeSpan breakLength = TimeSpan.Zero;
                    if (wDay.UseBreak)
                    {
                        breakLength = wDay.BreakLength;
                    }

                    // A shift that crosses midnight comes out negative and is wrapped by adding
                    // 24. Example: 22:00 to 06:00 with a 0:30 break gives 6 − 0.5 − 22 = −16.5,
                    // which becomes 7.5 hours.
                    totalPerDay = (timeTo - breakLength - timeFrom).TotalHours;

                    if (totalPerDay < 0)
                    {
                        totalPerDay = 24 + totalPerDay;
                    }

                    // Math.Round rounds midpoints to even by default, so 7.25 hours becomes 7.2.
                    totalPerDay = Math.Round(totalPerDay, 1);

                    hop = true;
                }
                else
                {
                    timeFrom = TimeSpan.FromHours(8);
                    timeTo = TimeSpan.FromHours(16);
                    totalPerDay = 8;
                }
            }
            return hop;
        }

        /// <summary>
        /// Same day mapping and 8:00 to 16:00 fallback as GetTimeSpanForDay, but without computing
        /// a total.
        /// </summary>
        public bool GetSuggestionForDay(ref DayOfWeek dayOfWeek, ref TimeSpan timeFrom, ref TimeSpan timeTo)
        {
            bool hop = false;
            if (suggestions != null)
            {
                int day = (int)dayOfWeek - 1;//sunday is 0 index in c#
                if (day < 0)
                {
                    day = 6;//index for sunday
                }

                WorkhourDay wDay = suggestions.Days[day];
                if (!wDay.IsEmpty)
                {
                    timeFrom = wDay.StartTime;
                    timeTo = wDay.EndTime;

                    hop = true;
                }
                else
                {
                    timeFrom = TimeSpan.FromHours(8);
                    timeTo = TimeSpan.FromHours(16);
                }
            }
            return hop;
        }

        /// <summary>
        /// Sums every non-empty day. Returns true whenever a suggestion is stored, even if the
        /// total is left unchanged.
        /// </summary>
        public bool GetTotalPerWeek(ref double total)
        {
            bool hop = false;
            double totalPerWeek = 0;
            if (suggestions != null)
            {
                for (int i = 0; i < suggestions.Days.Count; i++)
                {
                    WorkhourDay wDay = suggestions.Days[i];

                    if (!wDay.IsEmpty)
                    {
                        TimeSpan breakTimeLength = TimeSpan.Zero;
                        if (wDay.UseBreak)
                        {
                            breakTimeLength = wDay.BreakLength;

                            // Only here is a negative break length clamped to zero;
                            // GetTimeSpanForDay subtracts it as it is.
                            if (breakTimeLength < TimeSpan.Zero)
                            {
                                breakTimeLength = TimeSpan.Zero;
                            }
                        }

                        // Example: 08:00 to 16:00 with a 0:30 break gives 7.5 hours; five such
                        // days give a total of 37.5.
                        double totalPerDay = (wDay.EndTime - wDay.StartTime - breakTimeLength).TotalHours;

                        if (totalPerDay < 0)
                        {
                            totalPerDay += 24;
                        }

                        totalPerWeek += totalPerDay;
                    }
                }

                totalPerWeek = Math.Round(totalPerWeek, 1);

                // The computed week replaces the caller's value, also when it is smaller; a week
                // that sums to no hours (no day filled in) keeps the caller's value.
                total = totalPerWeek > 0 ? totalPerWeek : total;
                hop = true;
            }
            return hop;
        }

        /// <summary>
        /// Values are copied when the day is non-empty or uses a break, so an empty day with
        /// UseBreak set still supplies its break. Otherwise the ref arguments are left untouched.
        /// </summary>
        internal void GetTimeSpanForBreak(ref DayOfWeek dayOfWeek, ref TimeSpan breakTime, ref TimeSpan breakLength)
        {
            if (suggestions != null)
            {
                int day = (int)dayOfWeek - 1;//sunday is 0 index in c#
                if (day < 0)
                {
                    day = 6;//index for sunday
                }

                WorkhourDay wDay = suggestions.Days[day];
                if (!wDay.IsEmpty || wDay.UseBreak)
                {
                    breakTime = wDay.BreakTime;
                    breakLength = wDay.BreakLength;
                }
            }
        }

        /// <summary>
        /// Null or empty input is ignored. Other input is appended to the cached list rather than
        /// replacing it, so calling this twice with the same list holds each break twice.
        /// </summary>
        internal void SetBreaks(ref List<WorkhourDayBreak> breaks)
        {
            if(breaks == null || breaks.Count == 0)
            {
                return;
            }

            if(this.breaks == null)
            {
                this.breaks = new List<WorkhourDayBreak>();
            }

            for(int i=0; i<breaks.Count; i++)
            {
                this.breaks.Add(breaks[i]);
            }
        }

        /// <summary>
        /// When no breaks are cached, it returns false and leaves the caller's collection
        /// untouched. Otherwise the collection is created if null or cleared, then filled with the
        /// cached breaks in order.
        /// </summary>
        public bool GetBreaks(ref ObservableCollection<WorkhourDayBreak> breaks)
        {
            if(this.breaks == null || this.breaks.Count == 0)
            {
                return false;
            }
            else
            {
                if(breaks == null)
                {
                    breaks = new ObservableCollection<WorkhourDayBreak>();
                }
                else
                {
                    breaks.Clear();
                }


                for(int i=0; i<this.breaks.Count; i++)
                {
                    breaks.Add(this.breaks[i]);
                }
            }

            return true;
        }

        /// <summary>
        /// The wage is applied only when StandardWage exists and has an Id above 0; otherwise wItem
        /// keeps its current wage.
        /// </summary>
        public void ApplyStandardWage(ref WorkhourItem wItem)
        {
            if (suggestions != null)
            {
                if (suggestions.StandardWage != null)
                {
                    if (suggestions.StandardWage.Id > 0)
                    {
                        wItem.Wage = suggestions.StandardWage;
                    }
                }
            }
        }

        /// <summary>
        /// The break list is cleared in place rather than replaced, so it stays non-null for
        /// BreaksCount, GetBreaks and SetBreaks.
        /// </summary>
        public void Reset()
        {
            breaks.Clear();
            suggestions = null;
            IsInitialized = false;
        }
    }
}
