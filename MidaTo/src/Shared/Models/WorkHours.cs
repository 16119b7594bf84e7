/*
 * Models a working-hours schedule in which each WorkhourDay holds start, end, break start and
 * break length, with negative TimeSpans meaning not filled in. The four time properties store
 * values through an overridden SetProperty. Once start and end are both set, it raises the static
 * FilledUp event unless suppressed, and each of those setters then raises the static Changed event
 * through RaiseChangedTitle. The break flag, both events and both suppression flags are static, so
 * they are shared by every day; ClearEvents drops all subscribers at once.
 */
using Newtonsoft.Json;
using System;
using MidaTo.Shared.Helpers;
using System.Runtime.CompilerServices;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models
{
    public class WorkhourDayBreak : BindableBase
    {
        TimeSpan breakValue;
        string name;
        public string Name
        {
            get { return name; }
            set
            {
                SetProperty(ref name, value);
            }
        }
        public TimeSpan Value
        {
            get { return breakValue; }
            set { SetProperty(ref breakValue, value); }
        }

    }
    public class FilledUpEventArgs : EventArgs
    {
        public WorkhourDay Day { get; set; }
        public bool Full { get; set; }
    }
    public class WorkhourDay : BindableBase
    {
        public WorkhourDay()
        {
            // Minus one second marks each time as unset; CheckEmpty treats any negative start or
            // end as empty.
            startTime = endTime = breakLength = breakTime = TimeSpan.FromSeconds(-1);
        }

        /// <summary>
        /// Static, so one call changes UseBreak and DisplayBreakLength for every day at once.
        /// </summary>
        public static void SetUserBreak(bool value)
        {
            useBreak = value;
        }
        [JsonIgnore]
        public bool UseBreak { get { return useBreak; } }

        public  static event OnDayFilledUpDelegate FilledUp;
        public static event OnDayChanged Changed;
        private TimeSpan startTime, endTime, breakTime, breakLength;

        private bool empty;
        private static bool useBreak = false;
        /// <summary>
        /// This flag and forceSuppressEvent are static and only block FilledUp; Changed still fires
        /// from RaiseChangedTitle.
        /// </summary>
        private static bool suppressEvent = false;
        public static bool SuppressEvent { get { return suppressEvent; } set { suppressEvent = value; } }

        private static bool forceSuppressEvent = false;
        public static bool ForceSuppressEvent { get { return forceSuppressEvent; } set { forceSuppressEvent = value; } }

        [JsonProperty("DayOfWeek")]
        public int Day { get; set; }
        [JsonProperty("TimeFrom")]
        public TimeSpan StartTime
        {
            get { return startTime; }
            set
            {
                SetProperty(ref startTime, value);
                // Passing false refreshes the display strings and fires Changed without announcing
                // IsEmpty and IsExpanded again.
                RaiseChangedTitle(false);
            }
        }
        [JsonProperty("TimeTo")]
        public TimeSpan EndTime
        {
            get { return endTime; }
            set
            {
                SetProperty(ref endTime, value);
                RaiseChangedTitle(false);
            }
        }
        [JsonProperty("BreakFrom")]
        public TimeSpan BreakTime
        {
            get { return breakTime; }
            set
            {
                SetProperty(ref breakTime, value);
                RaiseChangedTitle(false);
            }
        }
        [JsonProperty("BreakLength")]
        public TimeSpan BreakLength
        {
            get { return breakLength; }
            set
            {
                SetProperty(ref breakLength, value);
                RaiseChangedTitle(false);
            }
        }

        [JsonIgnore]
        public string DisplayDayOfWeek
        {
            get { return TimeHelper.GetLocalizedDayNames(Day); }
        }

        [JsonIgnore]
        public string DisplayWorkhour
        {
            get { return string.Format("{0} - {1}", TimeHelper.DisplayFormat(this.StartTime), TimeHelper.DisplayFormat(this.EndTime)); }
        }
        /// <summary>
        /// Examples: 1 h 30 min gives "(1 hrs., 30 min)", 45 min gives "(45 min)", zero gives "(0
        /// min)", and unset gives "(-- : --)". Seconds and whole days are dropped, so 30 seconds
        /// gives "()" and 25 h gives "(1 hrs.)".
        /// </summary>
        [JsonIgnore]
        public string DisplayBreakLength
        {
            get
            {

                if (!useBreak)
                    return string.Empty;

                if (breakLength < TimeSpan.Zero)
                    return "(-- : --)";

                var val = "(";

                if (breakLength.Hours >= 1)
                {
                    val += string.Format("{0} hrs.", breakLength.Hours);
                }
                if (breakLength.Minutes >= 1)
                {
                    if (breakLength.Hours >= 1)
                        val += ", ";
                    val += string.Format("{0} min", breakLength.Minutes);
                }
                if (breakLength == TimeSpan.Zero)
                    val += "0 min";
                val += ")";
                return val;
            }
        }
        [JsonIgnore]
        public bool IsExpanded
        {
            // Only unfilled working days expand; days numbered 0 and 6 count as days off.
            get { return IsEmpty && !IsDayOff; }
        }
        [JsonIgnore]
        public bool IsDayOff { get { return Day == 0 || Day == 6; } }

        /// <summary>
        /// Reading this has side effects: it refreshes the cached empty flag, and once start and
        /// end are set it clears IsOriginalEmpty for good. So a day loaded as empty reports empty
        /// until both times are set.
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty
        {
            get
            {
                CheckEmpty(out empty);
                if(!empty)
                    IsOriginalEmpty = empty;

                return empty || IsOriginalEmpty;
            }
        }


        /// <summary>
        /// Serialized under the key IsEmpty, so the JSON carries this stored flag, not the computed
        /// value.
        /// </summary>
        [JsonProperty("IsEmpty")]
        public bool IsOriginalEmpty { get; set; }

        /// <summary>
        /// Only start and end decide emptiness; breakEmpty stays false, so missing break data never
        /// makes a day empty.
        /// </summary>
        void CheckEmpty(out bool isEmpty)
        {
            bool startEndEmpty = false;
            bool breakEmpty = false;

            startEndEmpty = startTime < TimeSpan.Zero || endTime < TimeSpan.Zero;
            isEmpty = startEndEmpty || breakEmpty;
        }

        [JsonIgnore]
        public string To { get { return ViewModelBase.StringService.To; } }
        [JsonIgnore]
        public string From { get { return ViewModelBase.StringService.From; } }
        [JsonIgnore]
        public string Break { get { return ViewModelBase.StringService.Break; } }
        [JsonIgnore]
        public string BreakStart { get { return ViewModelBase.StringService.BreakStart; } }

        /// <summary>
        /// Runs on every store by the four time setters. The parameter suppressEvent hides the
        /// static field of the same name, so the static flag is read through SuppressEvent.
        /// FilledUp fires on every set while the day is filled, not only the first time. Full is
        /// always true, because IsEmpty is false once start and end are set.
        /// </summary>
        protected override void SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null, bool suppressEvent = false, bool forceEvent = false)
        {
            base.SetProperty(ref storage, value, propertyName, suppressEvent, forceEvent);

            CheckEmpty(out empty);
            if (FilledUp != null && !empty && !suppressEvent && !SuppressEvent && !forceSuppressEvent)
                FilledUp(new FilledUpEventArgs() { Full = !IsEmpty, Day = this });
        }

        /// <summary>
        /// Writes the four fields directly and bypasses SetProperty, so FilledUp never fires for a
        /// copy; it then announces each property and fires Changed once.
        /// </summary>
        internal void CopyFrom(ref WorkhourDay sourceWorkhourDay)
        {
            startTime = sourceWorkhourDay.startTime;
            endTime = sourceWorkhourDay.endTime;
            breakTime = sourceWorkhourDay.breakTime;
            breakLength = sourceWorkhourDay.breakLength;

            OnPropertyChanged("StartTime");
            OnPropertyChanged("EndTime");
            OnPropertyChanged("BreakTime");
            OnPropertyChanged("BreakLength");

            RaiseChangedTitle(false);
        }

        /// <summary>
        /// Changed fires on every call; collapse only adds IsEmpty and IsExpanded to the
        /// announcements.
        /// </summary>
        public void RaiseChangedTitle(bool collapse = true)
        {
            if (collapse)
            {
                OnPropertyChanged("IsEmpty");
                OnPropertyChanged("IsExpanded");
            }
            OnPropertyChanged("DisplayWorkhour");
            OnPropertyChanged("DisplayBreakLength");
            if (Changed != null)
                Changed();
        }

        /// <summary>
        /// Removes every subscriber of both static events, for all days at once.
        /// </summary>
        internal static void ClearEvents()
        {
            if (FilledUp != null)
                FilledUp = null;

            if (Changed != null)
                Changed = null;
        }
    }

    namespace WorkHours
    {
        public class AbsenceSeriesWrapper
        {
            public WorkhourItem Item { get; set; }
        }
    }
}
