/*
 * Tracks work hours for a dated window of days that can be scrolled backward and forward.
 * WidgetDataBase keeps the window as an End date plus a Start derived from End and DaysShiftCount,
 * moves End in ShiftDays without passing today, and reports changes through PropertyChanged.
 * WorkHoursData adds day and week totals read from JSON, the Left and Right display strings, and
 * two lists holding the same days in opposite orders. InsertRange fills both lists, and
 * CheckDirectionAndLastDate tells whether a rightward scroll is allowed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Widgets
{
    public abstract class WidgetDataBase<T> : System.ComponentModel.INotifyPropertyChanged, IWidgetData<T> where T : IDay
    {
        protected bool loading = false;
        protected DateTime start;

        public bool Loading
        {
            get { return loading; }
            set
            {
                loading = value;
                OnPropertyChanged(nameof(Loading));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public virtual DateTime Start
        {
            get
            {
                return start;
            }
            set
            {
                start = value;
            }
        }

        /// <summary>
        /// Initialized before any constructor body runs, so the virtual DaysShiftCount setter
        /// called from the constructor already finds a date; the constructor then replaces it with
        /// today.
        /// </summary>
        protected DateTime end = DateTime.UtcNow;


        public virtual DateTime End
        {
            get
            {
                return end;
            }
            set
            {
                // Start follows End: with DaysShiftCount 50, Start is set 50 days before End, so
                // DaysShiftCount must be assigned before End for the right count to be used.
                end = value;
                Start =  end.AddDays(-DaysShiftCount);
            }
        }

        /// <summary>
        /// In a subclass the overridden setters run here, before the subclass constructor body, so
        /// they must not depend on subclass fields set in that body.
        /// </summary>
        public WidgetDataBase()
        {
            DaysShiftCount = 50;
            End = DateTime.Today;

            FirsTry = true;
        }

        public abstract string Left { get; }

        public abstract string Right { get; }

        public abstract ObservableCollection<T> Items { get; set; }

        public abstract ObservableCollection<T> ReversedItems { get; set; }

        public virtual int DaysShiftCount { get; set; }

        /// <summary>
        /// A daysToShiftBack of 0 means moving by a whole window of DaysShiftCount days; the offset
        /// is multiplied by direction's numeric value, so its sign picks the way. With End at today
        /// minus 50, a count of 50 and a direction value of 1, the target is today, so End becomes
        /// today and Start is recomputed.
        /// </summary>
        public virtual void ShiftDays(ScrollDirection direction, int daysToShiftBack = 0)
        {
            int shiftValue = daysToShiftBack == 0 ? DaysShiftCount : daysToShiftBack;

            DateTime end = this.end.AddDays(shiftValue * (int)direction);
            DateTime today = DateTime.Today;

            // A target at least one full day past today is clamped to today, so the
            // window never runs into the future.
            bool areAhead = (end.Subtract(today).TotalDays >= 1);

            End = areAhead ? today : end;
        }

        public virtual void Reset()
        {
            End = DateTime.Today;
        }

        public bool FirsTry { get; set; }

        /// <summary>
        /// The base allows every scroll; WorkHoursData overrides this to refuse one case.
        /// </summary>
        public virtual bool CheckDirectionAndLastDate(ScrollDirection direction)
        {
            return true;
        }
    }

    public class WorkHoursData : WidgetDataBase<DayWorkHour>
    {
        ObservableCollection<DayWorkHour> range;
        ObservableCollection<DayWorkHour> reversedRange;

        private double hoursToday;
        private double hoursThisWeek;
        private double breakToday;
        private double breakCurrentWeek;
        private double machineThisWeek;
        private int daysShiftCount;


        /// <summary>
        /// Raises Left rather than its own name, because the Left text is built from this value.
        /// </summary>
        [JsonProperty("HoursToday")]
        public double HoursToday
        {
            get { return hoursToday; }
            set
            {
                hoursToday = value;
                OnPropertyChanged(nameof(Left));
            }
        }


        /// <summary>
        /// Named HoursRange but mapped from HoursCurrentWeek; it raises Right, whose text shows
        /// this value.
        /// </summary>
        [JsonProperty("HoursCurrentWeek")]
        public double HoursRange
        {
            get { return hoursThisWeek; }
            set
            {
                hoursThisWeek = value;
                OnPropertyChanged(nameof(Right));
            }
        }

        [JsonProperty("MachineHoursCurrentWeek")]
        public double MachineCurrentWeek
        {
            get { return machineThisWeek; }
            set
            {
                machineThisWeek = value;
                OnPropertyChanged(nameof(MachineCurrentWeek));
            }
        }

        public double BreakToday
        {
            get { return breakToday; }
            set
            {
                breakToday = value;
                OnPropertyChanged(nameof(BreakToday));
            }
        }


        public double BreakCurrentWeek
        {
            get { return breakCurrentWeek; }
            set
            {
                breakCurrentWeek = value;
                OnPropertyChanged(nameof(BreakCurrentWeek));
            }
        }

        [JsonIgnore]
        public override DateTime Start
        {
            get
            {
                return start;
            }
            set
            {
                start = value;
            }
        }

        [JsonIgnore]
        public override DateTime End
        {
            get
            {
                return end;
            }
            set
            {
                end = value;
                // Start here is one day later than in the base, so the window includes End itself:
                // with count 50, Start falls 49 days before End, 50 days inclusive.
                Start =  end.AddDays(-DaysShiftCount + 1);
            }
        }

        [JsonIgnore]
        public override int DaysShiftCount
        {
            get
            {
                return daysShiftCount;
            }
            // Reassigning End to its own value recomputes Start for the new count without moving
            // the window's last day.
            set
            {
                daysShiftCount = value;
                End = end;
            }
        }

        public bool UseBreak { get; set; }
        public bool UseMachineHours { get; set; }

        public override string Left
        {
            get
            {
                // With UseBreak, hours 7.5 and break 0.5 read as 7.5(0.5); otherwise just 7.5.
                return UseBreak ? string.Format("{0}({1})", hoursToday, breakToday) : hoursToday.ToString();
            }
        }

        public override string Right
        {
            get
            {
                return UseBreak ? string.Format("{0}({1})", hoursThisWeek, breakCurrentWeek) : hoursThisWeek.ToString();
            }
        }

        [JsonProperty("DateData")]
        public override ObservableCollection<DayWorkHour> Items
        {
            get
            {
                return range;
            }
            set
            {
                range = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        [JsonIgnore]
        public override ObservableCollection<DayWorkHour> ReversedItems
        {
            get
            {
                return reversedRange;
            }
            // A non-empty value is copied into a new collection sorted by ascending Date, so the
            // caller's collection is not kept; null or empty is stored as given.
            set
            {
                if (value != null && value.Count > 0)
                {
                    reversedRange = new ObservableCollection<DayWorkHour>(value.OrderBy(i => i.Date));
                }
                else
                {
                    reversedRange = value;
                }

                OnPropertyChanged(nameof(ReversedItems));
            }
        }

        public WorkHoursData()
        {
            range = new ObservableCollection<DayWorkHour>();
            reversedRange = new ObservableCollection<DayWorkHour>();
        }

        /// <summary>
        /// Rebuilds both lists in place, padding with placeholder days up to DaysShiftCount; range
        /// keeps the given order and reversedRange the reverse, without the sort the ReversedItems
        /// setter applies. A null argument throws after both lists are already cleared.
        /// </summary>
        public void InsertRange(ObservableCollection<DayWorkHour> additionalRange, int itemsPerPage)
        {
            range.Clear();
            reversedRange.Clear();

            // Negative when more items arrive than the window holds; the padding loop then runs
            // zero times and every item is kept.
            int emptyItemsCount = DaysShiftCount - additionalRange.Count;

            for (int i = 0; i < additionalRange.Count; ++i)
            {
                DayWorkHour newItem = additionalRange[i];
                range.Add(newItem);
                reversedRange.Insert(0, newItem);
            }

            // With a count of 7 and five days given newest first, from the 10th down to the 6th,
            // padding starts the day before the 6th, adding the 5th and the 4th as empty entries;
            // with nothing given, it starts at end.
            if (emptyItemsCount != 0)
            {
                DateTime newDate = reversedRange.Count > 0
                    ? reversedRange[0].Date.AddDays(-1)
                    : end;
                for (int i = 0; i < emptyItemsCount; ++i)
                {
                    DayWorkHour newItem = new DayWorkHour
                    {
                        Date = newDate,
                        Hours = 0,
                        IsEmpty = true
                    };
                    range.Add(newItem);
                    reversedRange.Insert(0, newItem);
                    newDate = newDate.AddDays(-1);
                }
            }

            OnPropertyChanged("Items");
            OnPropertyChanged("ReversedItems");
        }

        public override bool CheckDirectionAndLastDate(ScrollDirection direction)
        {
            bool areAhead = true;

            // A rightward scroll over a non-empty list is refused when range's first day is today,
            // compared by year, month and day so the time of day is ignored.
            if (range.Count > 0 && direction == ScrollDirection.Right)
            {
                DateTime lastDate = range[0].Date;
                DateTime currentDay = DateTime.Today;

                if (lastDate.Year == currentDay.Year && lastDate.Month == currentDay.Month && lastDate.Day == currentDay.Day)
                {
                    areAhead = false;
                }
            }

            return areAhead;
        }

        /// <summary>
        /// The base reset moves End to today and so recomputes Start; then both lists are emptied
        /// and the two totals zeroed, which raises Left and Right.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            range.Clear();
            reversedRange.Clear();
            HoursToday = 0;
            HoursRange = 0;
        }
    }
}
