/*
 * Holds one date's work-hour items in an observable list and derives the day's totals and flags
 * from them. Add makes this day the item's parent and folds the item's lock, comment and
 * change-log flags into the day's own. When the static AllowStandaloneProcess is set, Add also
 * runs Process, which clears that flag, sorts by start time and recomputes totals through
 * CalculateTotalHours. Process then fills gaps of 30 minutes or more with empty placeholder items
 * and appends a trailing placeholder. SuggestStartEndTime reads those placeholders to propose a
 * free slot, and SoftReset strips them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaTo.Shared;
using System.Collections;
using System.Collections.Specialized;

namespace MidaTo.Shared.Models.WorkHours
{
	public class Day : ItemBase, IList<ItemBase>, ICollection<ItemBase>, IEnumerable<ItemBase>, IEnumerable, INotifyCollectionChanged, IEquatable<Day>, IComparable<Day>, ICollection
	{
		private ObservableList<ItemBase> _list;
		private TimeSpan absenceTotal;
		private System.DayOfWeek dayOfWeek;
		private TimeSpan lastFromTime;
		private TimeSpan lastToTime;
		private double totalPerDay;
		private TimeSpan totalRaw;

		public new event NotifyCollectionChangedEventHandler CollectionChanged;

		/// <summary>
		/// Every call raises a Reset notification whatever action is passed, so listeners must
		/// re-read the whole list rather than apply a delta.
		/// </summary>
		public void OnCollectionChanged(NotifyCollectionChangedAction action = NotifyCollectionChangedAction.Add)
		{
			if (CollectionChanged != null)
			{
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		public new ItemBase this[int index]
		{
			get
			{
				if (this._list.Count <= index)
				{
					throw new IndexOutOfRangeException();
				}
				else
				{
					return this._list[index];
				}
			}
			set
			{
				if (this._list.Count <= index)
				{
					throw new IndexOutOfRangeException();
				}
				else
				{
					this._list[index] = value;
				}
			}
		}

		public int Count
		{
			get
			{
				return this._list.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return ((IList)this._list).IsReadOnly;
			}
		}
		public override Models.WorkHours.HierarchyLevel Level
		{
			get
			{
				return Models.WorkHours.HierarchyLevel.Day;
			}
		}

		public new void Add(ItemBase item)
		{
			// Only WorkhourItem instances are accepted here, because CalculateTotalHours, Sort and
			// Process cast items to that type.
			if (!(item is WorkhourItem))
				throw new Exception("Not a WorkhourItem");

			// Empty placeholders leave the flags alone; Process recomputes IsLocked over all
			// non-empty items at its end.
			if (!item.IsEmpty)
			{
				//IMPORTANT Day is considered Locked if ALL its items are locked
				IsLocked = IsLocked & item.IsLocked;
				//IMPORTANT Day is considered commented if any items are commented
				IsCommented = IsCommented | item.IsCommented;
				//IMPORTANT Day is considered having changelog if any items have changelogs
				HasChangeLog = HasChangeLog | item.HasChangeLog;
			}

			item.Parent = this;
			this._list.Add(item);

			// With the static flag set, adding an item re-runs the whole day layout once; Process
			// clears the flag on entry.
			if (AllowStandaloneProcess)
				Process();

			OnCollectionChanged();
		}

		public new void Clear()
		{
			this._list.Clear();
			OnCollectionChanged(NotifyCollectionChangedAction.Reset);
		}

		public new bool Contains(ItemBase item)
		{
			return this._list.Contains(item);
		}

		public new void CopyTo(ItemBase[] array, int arrayIndex)
		{
			this._list.CopyTo(array, arrayIndex);
		}

		public new IEnumerator<ItemBase> GetEnumerator()
		{
			return this._list.GetEnumerator();
		}

		public new int IndexOf(ItemBase item)
		{
			return this._list.IndexOf(item);
		}

		/// <summary>
		/// Raises two change notifications for one insert.
		/// </summary>
		public new void Insert(int index, ItemBase item)
		{
			this._list.Insert(index, item);
			OnCollectionChanged();
			OnCollectionChanged(NotifyCollectionChangedAction.Move);
		}

		public new void RemoveAt(int index)
		{
			this._list.RemoveAt(index);
			OnCollectionChanged(NotifyCollectionChangedAction.Remove);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		bool ICollection<ItemBase>.Remove(ItemBase item)
		{
			var result = this._list.Remove(item);
			OnCollectionChanged(NotifyCollectionChangedAction.Remove);
			return result;
		}

		private readonly object syncRoot = new object();

		private List<ItemBase> sorter = new List<ItemBase>();

		public Day()
		{
			this._list = new ObservableList<ItemBase>();
		}

		public string DayName
		{
			get { return DateTimeHelper.GetDayName(date); }
		}

		public override string Name
		{
			// The localized day name followed by day, month and four-digit year, zero-padded and
			// separated by dots.
			get { return string.Format("{0} {1:00}.{2:00}.{3:0000}", DateTimeHelper.GetDayName(date), date.Day, date.Month, date.Year); }
		}

		public DayOfWeek DayOfWeek
		{
			get
			{
				return date.DayOfWeek;
			}
		}

		public override bool IsEmpty
		{
			get
			{
				return _list.Count == 0;
			}
			set
			{
				throw new NotSupportedException("Setting Day as empty is not supported");
			}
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

		public TimeSpan AbsenceTotal
		{
			get
			{
				return absenceTotal;
			}
			private set
			{
				SetProperty(ref absenceTotal, value);
			}
		}

		public double AbsenceTotalHours
		{
			get
			{
				return absenceTotal.TotalHours;
			}
		}

		public double TimeTotalHours
		{
			get
			{
				return Math.Round(timeTotal.TotalHours, 2);
			}
		}

		public override double OveralTotal
		{
			get
			{
				// Returns the value CalculateTotalHours stores, which it sets to at least the
				// planned hours for the weekday.
				return Math.Round(totalPerDay, 2);
			}
			set
			{
				SetProperty(ref totalPerDay, value);
			}
		}


		public override DateTime Date
		{
			get
			{
				return base.Date;
			}
			set
			{
				base.Date = value;
				dayOfWeek = value.DayOfWeek;
			}
		}

		public static bool AllowStandaloneProcess { get; set; }

		public ObservableList<ItemBase> Items
		{
			get { return _list; }
		}

		public bool IsSynchronized
		{
			get { return true; }
		}

		public object SyncRoot
		{
			get { return syncRoot; }
		}

		/// <summary>
		/// Calculates the total hours.
		/// </summary>
		public void CalculateTotalHours()
		{
			TimeSpan totalWithoutAbsences = TimeSpan.Zero;
			TimeSpan totalOnlyAbsences = TimeSpan.Zero;
			WorkhourItem tsi = null;
			TimeSpan left = TimeSpan.Zero;
			System.DayOfWeek dw = this.date.DayOfWeek;
			TimeSpan fromTime = TimeSpan.Zero;
			TimeSpan toTime = TimeSpan.Zero;

			// Starts at 8 hours; the suggestion lookup may replace it with the weekday's planned
			// hours, which then act as the floor for OveralTotal.
			double totalPerDay = 8;
			SuggestionCache.Instance.GetTimeSpanForDay(ref dw, ref fromTime, ref toTime, ref totalPerDay);

			totalRaw = TimeSpan.Zero;
			double totalAllHoursByItems = 0;
			for (int i = 0; i < this.Count; i++)
			{
				tsi = this[i] as WorkhourItem;
				left = tsi.TimeTotal;
				if (tsi.IsAbsence)
				{
					totalOnlyAbsences = totalOnlyAbsences + left;
				}
				else
				{
					//IMPORTANT only items which are not absences are added to the total
					totalWithoutAbsences = totalWithoutAbsences + left;
				}
				left = TimeSpan.Zero;

				#region Calculate Day Total
				// Raw span of each item, placeholders included; a negative span means the item
				// runs past midnight, so 24 hours are added, e.g. 22:00 to 02:00 gives -20 h + 24
				// h = 4 h.
				TimeSpan itemTotalTime = tsi.TimeTo.Subtract(tsi.TimeFrom);
				if (itemTotalTime < TimeSpan.Zero)
				{
					itemTotalTime = itemTotalTime.Add(TimeSpan.FromHours(24));
				}
				totalRaw = totalRaw.Add(itemTotalTime);
				#endregion

				totalAllHoursByItems = totalAllHoursByItems + tsi.TotalHoursWithBreak;
			}

			this.TimeTotal = totalWithoutAbsences;
			this.AbsenceTotal = totalOnlyAbsences;

			this.TotalHoursWithBreak = totalAllHoursByItems;

			double totalAllHoursItems = 0;
			totalAllHoursItems = totalWithoutAbsences.TotalHours + totalOnlyAbsences.TotalHours;

			// Takes the larger of work plus absence hours and the planned hours: 6.5 h logged
			// against 8 h planned gives 8, while 9.25 h gives 9.25.
			OveralTotal = Math.Max(totalAllHoursItems, totalPerDay);
		}

		public void Sort()
		{
			_list.Sort((x, y) =>
			{
				var result = (x as WorkhourItem).TimeFrom.CompareTo((y as WorkhourItem).TimeFrom);//Sort day by TimeFrom

				if (result == 0)//If items on same day start at the same time, sort by their duration (shortest at top)
					result = x.TotalHoursWithBreak.CompareTo(y.TotalHoursWithBreak);

				return result;
			});
		}

		#region Comparison

		/// <summary>
		/// Days are equal by date alone, whatever items they hold.
		/// </summary>
		public bool Equals(Day other)
		{
			if (other == null || this == null)
				return false;
			else
				return this.date.Equals(other.date);
		}

		public int CompareTo(Day other)
		{
			if (other == null)
				return -1;
			else if (this == null)
				return -1;
			else
				return this.date.CompareTo(other.date);
		}
		#endregion

		internal void Process()
		{
			// Clearing the flag keeps the Add for the trailing placeholder below from re-entering
			// Process; because the flag is static, later Adds on any day skip Process until it is
			// set again.
			if (AllowStandaloneProcess)
				AllowStandaloneProcess = false;

			// Taken before placeholders are added, so a day that started with no items gets no
			// trailing placeholder.
			int initialItemCount = Count;

			lastFromTime = new TimeSpan(8, 0, 0);
			lastToTime = new TimeSpan(16, 0, 0);

			totalPerDay = 8;//either default value or a suggested value
			SuggestionCache.Instance.GetTimeSpanForDay(ref dayOfWeek, ref lastFromTime, ref lastToTime, ref totalPerDay);

			if (Count > 0)
				Sort();

			CalculateTotalHours();

			if (Count > 1)
			{
				// Count is re-read on each pass, so inserted placeholders are walked over; a
				// placeholder in prevItem fails the non-empty test and is not compared.
				for (int j = 1; j < Count; j++)
				{
					WorkhourItem prevItem = this[j - 1] as WorkhourItem;

					WorkhourItem currItem = this[j] as WorkhourItem;

					if (!currItem.IsEmpty && !prevItem.IsEmpty)
					{
						// A gap of 30 minutes or more gets a placeholder: 08:00-11:00 followed by
						// 11:45 inserts an empty 11:00-11:45 item, while 11:20 inserts nothing;
						// overlapping items give a negative gap and are skipped.
						if ((currItem.TimeFrom - prevItem.TimeTo).TotalMinutes >= 30)
						{
							Insert(j, new WorkhourItem
							{
								IsEmpty = true,
								TimeFrom = prevItem.TimeTo,
								TimeTo = currItem.TimeFrom,
								Date = date,
								Parent = this
							});

							lastFromTime = currItem.TimeTo;
						}

					}
				}
			}

			//If there's no empty WorkhourItem after the last on the day
			if (initialItemCount > 0)
			{
				bool allLocked = true;
				WorkhourItem lastItem = this[Count - 1] as WorkhourItem;
				// Starting at -1 second means an end time the lookup leaves unset lies below any
				// real end time, so the else-if branch below decides it.
				TimeSpan cyclingFromTime = TimeSpan.FromSeconds(-1);
				TimeSpan cyclingToTime = TimeSpan.FromSeconds(-1);
				double totalHoursWhole = 8.0;

				SuggestionCache.Instance.GetTimeSpanForDay(ref dayOfWeek, ref cyclingFromTime, ref cyclingToTime, ref totalHoursWhole);
				cyclingFromTime = lastItem.TimeTo;

				// A last item that crosses midnight or ends at 24:00 gets a 00:00-00:00 trailing
				// placeholder.
				if (lastItem.TimeFrom > lastItem.TimeTo || lastItem.TimeTo.TotalHours == 24)
				{
					cyclingFromTime = cyclingToTime = TimeSpan.Zero; //It becomes dangerous to use either the lastToTime or lastFromTime when the user has the freedom to work overnight (after 00:00)!
				}
				else if (cyclingToTime <= cyclingFromTime)
				{
					// The planned end is not after the last item's end, so a one-hour slot follows
					// it: ending 17:00 with 16:00 planned gives 17:00-18:00; an end between 23:00
					// and 24:00 is stretched to 24:00 instead.
					cyclingToTime = TimeSpan.Zero;

					if (totalRaw <= TimeSpan.FromHours(23) && cyclingFromTime <= TimeSpan.FromHours(23))
						cyclingToTime = cyclingFromTime.Add(TimeSpan.FromHours(1));
					else if (cyclingFromTime > TimeSpan.FromHours(23) && cyclingFromTime < TimeSpan.FromHours(24))
						cyclingToTime = cyclingFromTime.Add(TimeSpan.FromHours(24).Subtract(cyclingFromTime)); //Add the necessary time until it's 24 hours (full day) again.
					else
						cyclingToTime = TimeSpan.Zero;
				}

				// When the planned end is later than the last item's end, the placeholder runs up
				// to it, e.g. last end 12:00 and planned 16:00 give 12:00-16:00.
				if (cyclingFromTime <= TimeSpan.FromHours(24))
				{
					Add(new WorkhourItem { IsEmpty = true, TimeFrom = cyclingFromTime, TimeTo = cyclingToTime, Date = date, Parent = this });
				}

				// If there are no non-empty items, allLocked stays true and the day reports as
				// locked.
				foreach (ItemBase itemInDay in this)
				{
					if (!itemInDay.IsEmpty)
						allLocked &= itemInDay.IsLocked;
				}

				IsLocked = allLocked;
			}
		}

		/// <summary>
		/// Remove Empty Items
		/// </summary>
		public void SoftReset()
		{
			// Stepping i back after each removal re-checks the element that shifted into the freed
			// index; each removal raises its own notification.
			for (int i = 0; i < Count; i++)
			{
				if (this[i].IsEmpty)
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		internal void SuggestStartEndTime(ref TimeSpan start, ref TimeSpan end, TimeSpan? previousDayTimeTo = null)
		{
			// start and end carry the wanted slot in and the suggestion out; an empty day with no
			// previous-day end leaves them unchanged.
			if (IsEmpty && previousDayTimeTo == null)
				return;

			if (IsEmpty && previousDayTimeTo != null)
			{
				start = previousDayTimeTo.Value;
				return;
			}

			if (previousDayTimeTo != null && previousDayTimeTo > start)
				start = previousDayTimeTo.Value;

			bool foundTime = false;
			WorkhourItem firstItem = Items[0] as WorkhourItem;
			var tempValue = firstItem.TimeFrom;
			// The wanted slot is kept when the first item begins more than 29 minutes after start
			// and no earlier than end, so the slot fits before it.
			if (tempValue.Subtract(start).TotalMinutes > 29 && firstItem.TimeFrom >= end) //If there's time between start and first item
				foundTime = true;
			else
			{
				foreach (var anonItem in Items.Where(x => x.IsEmpty && x.TimeTotal > TimeSpan.FromMinutes(29)))//We don't want delete empty items before the user sets them to non-empty
				{
					var item = (anonItem as WorkhourItem);
					//IMPORTANT check if time is between wantedstart & end
					if (item.TimeTo > start && item.TimeFrom < end)
					{
						foundTime = true;

						// Each case trims the slot to the placeholder: wanting 09:00-12:00, a gap
						// of 08:00-10:00 gives 09:00-10:00, 11:00-13:00 gives 11:00-12:00 and
						// 10:00-11:00 gives 10:00-11:00; a gap wholly covering the slot matches
						// none of them, leaves it unchanged and the scan goes on.
						if (item.TimeFrom <= start && item.TimeTo >= start && item.TimeTo <= end)//upclipping
						{
							end = item.TimeTo;
							break;
						}
						else if (item.TimeFrom >= start && item.TimeFrom <= end && item.TimeTo >= end)//downclipping
						{
							start = item.TimeFrom;
							break;
						}
						else if (item.TimeFrom >= start && item.TimeTo <= end)//fits
						{
							start = item.TimeFrom;
							end = item.TimeTo;
							break;
						}
					}
				}
			}

			if (!foundTime)
			{
				for (int i = 0; i < Count; i++)
				{
					if(Items[i].IsEmpty)
					{
						var item = Items[i] as WorkhourItem;

						start = item.TimeFrom;
						end = item.TimeTo;

						// A 00:00-00:00 placeholder has no usable span, so the free time before
						// the first item is offered instead, from 00:00 to its start.
						if (start == TimeSpan.Zero && end == TimeSpan.Zero && firstItem.TimeFrom != TimeSpan.Zero)
						{
							start = TimeSpan.Zero;
							end = firstItem.TimeFrom;
							return;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// Copies the elements of the underlying list to an System.Array, starting 
		///             at a particular index.
		/// </summary>
		/// <param name="array"/><param name="index"/>
		public void CopyTo(Array array, int index)
		{
			((ICollection)this._list).CopyTo(array, index);
		}
	}
}
