/*
 * A week of Day items that behaves as a list and reports every change as a collection Reset.
 * Process completes the week to seven days from FirstDay unless told to keep its count, sorts the
 * days by date, then recalculates totals. CalculateHours sums each day's worked and absence time
 * and sets OveralTotal to that sum or the weekly target, whichever is larger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Collections.Specialized;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.WorkHours
{
    public class Week : ItemBase, IList<ItemBase>, INotifyCollectionChanged
    {
        #region INotifyCollectionChanged implementation
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Events are raised without items or index, so every change is reported as Reset,
        /// which only triggers a full reload.
        /// </summary>
        public void OnCollectionChanged(NotifyCollectionChangedAction action = NotifyCollectionChangedAction.Add)
        {
            var eh = CollectionChanged;
            if (eh != null)
                eh(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        #endregion

        #region IList implementation
        private ObservableList<ItemBase> _list;

        public ItemBase this[int index]
        {
            get
            {
                if (_list.Count <= index)
                    throw new IndexOutOfRangeException();
                return _list[index];
            }
            // Replacing an item raises no CollectionChanged event and leaves its Parent unchanged.
            set
            {
                if (_list.Count <= index)
                    throw new IndexOutOfRangeException();
                _list[index] = value;
            }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((IList)_list).IsReadOnly; }
        }

        public override HierarchyLevel Level { get { return HierarchyLevel.Week; } }

        public void Clear()
        {
            _list.Clear();
            OnCollectionChanged(NotifyCollectionChangedAction.Reset);
        }

        public bool Contains(ItemBase item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(ItemBase[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<ItemBase> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public int IndexOf(ItemBase item)
        {
            return _list.IndexOf(item);
        }

        public void Insert(int index, ItemBase item)
        {
            // Unlike Add, Insert accepts any ItemBase and does not set Parent.
            _list.Insert(index, item);
            OnCollectionChanged(NotifyCollectionChangedAction.Add);
            // Both calls are reported as Reset, so listeners reload.
            OnCollectionChanged(NotifyCollectionChangedAction.Move);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        bool ICollection<ItemBase>.Remove(ItemBase item)
        {
            var result = _list.Remove(item);
            // Two Reset events follow each removal, so listeners reload twice.
            OnCollectionChanged(NotifyCollectionChangedAction.Remove);
            OnCollectionChanged(NotifyCollectionChangedAction.Move);
            return result;
        }

        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove);
            OnCollectionChanged(NotifyCollectionChangedAction.Move);
        }

        public void Add(ItemBase item)
        {
            // Only Day items are accepted, and each one is given this week as Parent before it
            // joins the list.
            if ((!(item is Day)))
                throw new Exception("Not a Day");
            item.Parent = this;
            _list.Add(item);
            OnCollectionChanged(NotifyCollectionChangedAction.Add);
        }
	    #endregion
		
        public Week()
        {
            _list = new ObservableList<ItemBase>();
        }

        private DateTime firstDay = DateTime.MinValue;
        private DateTime lastDay = DateTime.MinValue;
        private int weekNumber = -1;

        public DateTime FirstDay
        {
            get { return firstDay; }
            set
            {
                SetProperty(ref firstDay, value);

                // Whichever of FirstDay or LastDay is set first while weekNumber is still -1 fixes
                // the week number. Later changes to either date do not recompute it; only the
                // WeekNumber setter does.
                if (this.weekNumber == -1)
                    this.weekNumber = DateTimeHelper.GetWeekNumber(value);
            }
        }

        public DateTime LastDay
        {
            get { return lastDay; }
            set
            {
                SetProperty(ref lastDay, value);

                if (this.weekNumber == -1)
                    this.weekNumber = DateTimeHelper.GetWeekNumber(value);
            }
        }

        public int WeekNumber
        {
            get { return weekNumber; }
            set { this.weekNumber = value; }
        }

        public override string Name
        {
            // Dates show day and month, each padded to two digits, without the year.
            get { return $"{ViewModelBase.StringService.Week} {weekNumber}: {firstDay.Day:00}.{firstDay.Month:00} - {lastDay.Day:00}.{lastDay.Month:00}"; }
        }

        public override bool IsEmpty
        {
            get { return this._list.Count == 0; }
            set { throw new NotSupportedException("Setting Week as empty is not supported"); }
        }

        public override TimeSpan TimeTotal
        {
            get
            {
                return base.TimeTotal;
            }
            protected set
            {
                base.TimeTotal = value;
            }
        }

        TimeSpan absenceTotal;
        public TimeSpan AbsenceTotal
        {
            get { return absenceTotal; }
            private set { SetProperty(ref absenceTotal, value); }
        }

        public double AbsenceTotalHours
        {
            get
            {
                // Rounded to two decimals, so 37 h 20 min gives 37.33.
                return Math.Round(absenceTotal.TotalHours, 2);
            }
        }

        public double TimeTotalHours
        {
            get
            {
                return Math.Round(this.timeTotal.TotalHours, 2);
            }
        }

        double totalPerWeek;
        public override double OveralTotal
        {
            get
            {
                // The setter stores the exact value, and rounding to two decimals happens on each
                // read.
                return Math.Round(totalPerWeek, 2);
            }
            set
            {
                SetProperty(ref totalPerWeek, value);
            }
        }

        public bool PreserveDaysCountOnProcess { get; internal set; }

        public void CalculateHours()
        {
            TimeSpan timeTotal = TimeSpan.Zero;
            TimeSpan absenceTotal = TimeSpan.Zero;
            TimeSpan wage = TimeSpan.Zero;

            // 40 is the target whenever GetTotalPerWeek leaves the value unchanged.
            double totalPerWeek = 40;
            SuggestionCache.Instance.GetTotalPerWeek(ref totalPerWeek);

            for (int i = 0; i < this.Count; i++)
            {
                var item = this[i] as Day;
                timeTotal += item.TimeTotal;
                absenceTotal += item.AbsenceTotal;
            }

            this.TimeTotal = timeTotal;
            this.AbsenceTotal = absenceTotal;

            wage = (timeTotal + absenceTotal);
            var hours = wage.TotalHours;

            // Takes worked plus absence hours but never less than the weekly target: 35 h worked
            // and 8 h absence gives 43, while 30 h and none gives 40.
            this.OveralTotal = hours > totalPerWeek ? hours : totalPerWeek;
        }

        public void Sort()
        {
            // Orders the days by Date and raises no CollectionChanged event.
            _list.Sort((x, y) => x.Date.CompareTo(y.Date));
        }

        public void Process()
        {
            // Missing days are added before sorting so they land in date order, and totals are
            // computed last over the final set of days.
            if (!PreserveDaysCountOnProcess && Count < 7)
                FillInMissingDays();

            Sort();
            CalculateHours();
        }

        void FillInMissingDays()
        {
            DateTime[] dates = new DateTime[7];
            // The seven reference dates are derived from firstDay, which is passed by reference.
            DateTimeHelper.GetReferenceWeek(ref dates, ref firstDay);

            for (int i = 0; i < dates.Length; i++)
            {
                var date = dates[i];
                // Days are matched by exact DateTime equality, so a Day whose Date carries a
                // different time of day does not count as present.
                var day = this.FirstOrDefault(x => x.Date.Equals(date)) as Day;
                if (day == null)
                {
                    // Each new day is processed before it is added, and every Add raises its own
                    // Reset event.
                    day = new Day { Date = date };
                    day.Process();
                    Add(day);
                }
            }
        }
    }
}
