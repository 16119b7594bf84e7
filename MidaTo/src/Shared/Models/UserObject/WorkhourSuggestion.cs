/*
 * Holds a user's weekly workhour suggestion: a standard wage, a list of days with start, end and
 * break times, and a weekly total, all bindable and serialized to JSON. TotalWeekHours recomputes
 * the week from Days on each read, and any WorkhourDay change prompts the UI to re-read
 * TotalWeekHoursString. ToSuggestionsJson recomputes the total by its own rules, stores it, then
 * rewrites the serialized text so the wage id sits under the StandardWage key.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.Wage;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MidaTo.Shared.Models.UserObject
{
    [Serializable]
    public class WorkhourSuggestion : BindableBase, ICloneable
    {
        #region const
        /// <summary>
        /// The key that the placeholder key is renamed to in ToSuggestionsJson.
        /// </summary>
        private const string StandardWagePropertyName = "StandardWage";
        /// <summary>
        /// Serves both as the JSON key of StandardWagePlaceholder and as the format string of Wage,
        /// where it yields the wage name unchanged.
        /// </summary>
        private const string StandardWagePropertyNamePlaceHolder = "{0}";
        #endregion

        #region fields
        private Output standardWage;
        private List<WorkhourDay> daysList;
        private bool isCompanyNotUseBreak;
        private bool isCompanyHideWage;
        private bool loading;
        private TimeSpan workhoursPerWeek;
        #endregion

        #region Ctors
        public WorkhourSuggestion()
        {
            daysList = new List<WorkhourDay>();

            StandardWage = new Output();

            // Changed is reached through the WorkhourDay type, so it is a static event and each
            // instance reacts to a change on any day.
            WorkhourDay.Changed += WorkhourDay_Changed;
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Notifies only when days exist; with no days TotalWeekHours is 0 anyway.
        /// </summary>
        private void WorkhourDay_Changed()
        {
            if (daysList != null && daysList.Count > 0)
            {
                OnPropertyChanged(nameof(TotalWeekHoursString));
            }
        }
        #endregion

        #region PublicProperties
        [JsonProperty(nameof(StandardWage))]
        public Output StandardWage
        {
            get { return standardWage; }
            set
            {
                // Passes nameof(Wage), so bound views are notified about the Wage display string
                // rather than StandardWage.
                SetProperty(ref standardWage, value, nameof(Wage));
            }
        }

        /// <summary>
        /// Emits the wage id under the key "{0}", which ToSuggestionsJson renames; the value is 0
        /// when no wage is set.
        /// </summary>
        [JsonProperty(StandardWagePropertyNamePlaceHolder)]
        public int StandardWagePlaceholder => StandardWage == null ? 0 : StandardWage.Id;

        public TimeSpan WorkhoursPerWeek
        {
            get { return workhoursPerWeek; }
            set
            {
                SetProperty(ref workhoursPerWeek, value); 
            }
        }

        /// <summary>
        /// Serialized as Details; the setter stores the list as given, accepts null and raises no
        /// notification.
        /// </summary>
        [JsonProperty("Details")]
        public List<WorkhourDay> Days
        {
            get { return daysList; }
            set {  daysList = value; }
        }

        /// <summary>
        /// Left out of JSON and settable only inside this assembly, as is IsCompanyNotUseBreak.
        /// </summary>
        [JsonIgnore]
        public bool IsCompanyHideWage
        {
            get => isCompanyHideWage;
            internal set => SetProperty(ref isCompanyHideWage, value);
        }

        [JsonIgnore]
        public bool IsCompanyNotUseBreak
        {
            get => isCompanyNotUseBreak;
            internal set => SetProperty(ref isCompanyNotUseBreak, value);
        }

        /// <summary>
        /// Gives the wage name, or an empty string when StandardWage is null.
        /// </summary>
        [JsonIgnore]
        public string Wage => string.Format(StandardWagePropertyNamePlaceHolder, this.StandardWage == null ? string.Empty : this.StandardWage.Name);

        /// <summary>
        /// For each non-empty day, takes EndTime minus StartTime. A negative result gets 24 added
        /// so a shift can pass midnight, and equal times count as 24 hours. BreakLength is
        /// subtracted only if UseBreak is set. Days that are IsOriginalEmpty or still negative
        /// count 0. Example: 22:00 to 06:00 gives -16 + 24 = 8, less a 0:30 break, 7.5.
        /// </summary>
        [JsonIgnore]
        public double TotalWeekHours
        {
            get
            {
                if (daysList != null && daysList.Count > 0)
                {
                    var sum = daysList.Sum((d) =>
                    {
                        double dayHours = 0;

                        if (!d.IsEmpty)
                        {
                            dayHours = (d.EndTime - d.StartTime).TotalHours;

                            if (dayHours < 0)
                            {
                                dayHours = 24 + dayHours;
                            }
                            else if (dayHours == 0)
                            {
                                dayHours = 24;
                            }

                            if (d.UseBreak)
                                dayHours = dayHours - d.BreakLength.TotalHours;
                        }

                        return dayHours >= 0 && !d.IsOriginalEmpty ? dayHours : 0;
                    });

                    // A non-positive sum becomes 0; otherwise it is rounded to one decimal, so
                    // 37.46 becomes 37.5.
                    return sum <= 0 ? 0 : Math.Round(sum, 1);
                }

                return 0;
            }
        }

        [JsonIgnore]
        public string TotalWeekHoursString => String.Format(ViewModelBase.StringService.TotalWeekHours, TotalWeekHours);

        [JsonIgnore]
        public bool Loading { get => loading; set => SetProperty(ref loading, value); }
        #endregion

        #region PublicMethods
        /// <summary>
        /// Each day copies only StartTime, EndTime, BreakTime, BreakLength and Day, and Loading is
        /// reset to false; Days must be non-null.
        /// </summary>
        public object Clone()
        {
            if (this == null)
                return null;

            return new WorkhourSuggestion
            {
                StandardWage = this.StandardWage == null ? null : new Output { Id = this.StandardWage.Id, Name = this.StandardWage.Name },
                WorkhoursPerWeek = this.WorkhoursPerWeek,
                IsCompanyHideWage = this.IsCompanyHideWage,
                IsCompanyNotUseBreak = this.IsCompanyNotUseBreak,
                Loading = false,
                Days = new List<WorkhourDay>(daysList.Select((d) => new WorkhourDay
                {
                    StartTime = d.StartTime,
                    EndTime = d.EndTime,
                    BreakTime = d.BreakTime,
                    BreakLength = d.BreakLength,
                    Day = d.Day
                }))
            };
        }
        /// <summary>
        /// Skips empty days and days off, subtracts BreakLength whatever UseBreak says, and has no
        /// per-day floor, so the total can differ from TotalWeekHours.
        /// </summary>
        public string ToSuggestionsJson()
        {
            double totalHours = 0;
            for(int i = 0; i < daysList.Count; i++)
            {
                WorkhourDay day = daysList[i];

                if(!day.IsEmpty && !day.IsDayOff)
                {
                    double dayHours = 0;

                    dayHours = (day.EndTime - day.StartTime).TotalHours;

                    if (dayHours < 0)
                    {
                        dayHours = 24 + dayHours;
                    }
                    else if (dayHours == 0)
                    {
                        dayHours = 24;
                    }

                    dayHours = dayHours - day.BreakLength.TotalHours;

                    totalHours += dayHours;
                }
            }

            totalHours = totalHours > 0 ? Math.Round(totalHours, 1) : 0;

            // Written to the field, bypassing SetProperty, so no change notification is raised.
            workhoursPerWeek = TimeSpan.FromHours(totalHours);

            var json = JsonConvert.SerializeObject(this);
            json = json.Replace(StandardWagePropertyNamePlaceHolder, StandardWagePropertyName);

            // Remove(1, i - 2) deletes everything between the opening brace and the quote before
            // the last StandardWage key. Example:
            // {"StandardWage":{"Id":5,...},"StandardWage":5,...} becomes {"StandardWage":5,...}.
            int indexOfPlaceHolder = json.LastIndexOf(StandardWagePropertyName);
            if (indexOfPlaceHolder > -1)
                json = json.Remove(1, indexOfPlaceHolder - 2);

            return json;
        }
        #endregion
    }

    /// <summary>
    /// SQLite row keyed by UserId, with an int State.
    /// </summary>
    [Serializable]
    public class WRGuideSource
    {
        [SQLite.PrimaryKey]
        public string UserId { get; set; }
        public int State { get; set; }
    }
}
