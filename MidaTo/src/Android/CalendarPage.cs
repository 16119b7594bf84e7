/*
 * Shows a swipeable month calendar. CalendarPagerAdapter serves an almost unbounded run of
 * CalendarPage views, each building a weekday header and a 42-cell grid for one month. A page's
 * position maps to a month offset from ZeroTime, shifted by ZeroPositionDelta and counted from
 * ZeroPosition. Taps on a grid cell go to the pager adapter, which turns the cell index back into
 * a date, updates the static selection fields and raises DateSelected or DateEndSelected. It then
 * calls UpdatePager, which refreshes the grid adapters of every attached page.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Widget;
using global::Android.Views;
using global::Android.Util;
using SQLite;
using global::Android.Graphics;

using AndroidX.ViewPager.Widget;
using System.Runtime;
using MidaTo.Shared.Helpers;

namespace MidaTo.Android
{
	public class CalendarPage : LinearLayout
	{
		protected CalendarPage (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
			Initialize();
		}

		public CalendarPage (Context context) : base (context)
		{
			Initialize();
		}
		
		/// <summary>
		/// This is the constructor the pager uses for every page, and the only one that sets
		/// CurrentDate and the context field that ReloadAdapters hands to both grid adapters.
		/// </summary>
		public CalendarPage (Context context, DateTime currentDate) : base (context)
		{
			this.context = context;
			this.CurrentDate = currentDate;

			Initialize ();
		}

		public CalendarPage (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize();
		}
		
		public CalendarPage (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr)
		{
			Initialize();
		}

		void Initialize ()
		{
			var inflater = (LayoutInflater) Context.GetSystemService (Context.LayoutInflaterService);
			// Inflating with this as root attaches the layout's children to this LinearLayout, and
			// the returned view is this page itself.
			view = inflater.Inflate (Resource.Layout.CalendarPage, this);

			WeekDaysGridView = view.FindViewById<GridView> (Resource.Id.WeekDaysGridView);
			MonthDaysGridView = view.FindViewById<GridView> (Resource.Id.MonthDaysGridView);
		}

		protected override void OnAttachedToWindow ()
		{
			base.OnAttachedToWindow ();

			// Building the adapters on attach, not in the constructor, means the values the pager
			// sets between construction and AddView (IsAbsenceRegistration, MaxDate,
			// CustomSelectionColor) are already in place when the adapters are created.
			ReloadAdapters ();
		}

		public Color? CustomSelectionColor { get; set; }
		public bool IsAbsenceRegistration = false;
		public GridView MonthDaysGridView;
		
		View view;
		GridView WeekDaysGridView;
		
		DateTime CurrentDate;
		readonly Context context;
		
		public DateTime? MaxDate = null;

		static Color weekDayTextColor = Color.Rgb(121, 120, 121);
		
		/// <summary>
		/// Creates either grid adapter if it is missing, then refreshes both. With force the
		/// month's day list is rebuilt. Without it the existing list is kept, and only the cell
		/// height, IsAbsenceRegistration and MaxDate are pushed before NotifyDataSetChanged.
		/// </summary>
		public void ReloadAdapters (bool force = false)
		{
			// WeekDaysGridView adapter
			if (WeekDaysGridView.Adapter == null) {
				var days = new List<CalendarDay>();
				// The header runs from DayNames index 1 to 6 and then index 0, because the month
				// grid's first column holds dates whose DayOfWeek is 1. Each name is cut to three
				// characters, so every entry needs at least three.
				days.Add (new CalendarDay { DayName = TimeHelper.DayNames [1].Substring (0, 3), Date = DateTime.MaxValue });
				days.Add (new CalendarDay { DayName = TimeHelper.DayNames [2].Substring (0, 3), Date = DateTime.MaxValue });
				days.Add (new CalendarDay { DayName = TimeHelper.DayNames [3].Substring (0, 3), Date = DateTime.MaxValue });
				days.Add (new CalendarDay { DayName = TimeHelper.DayNames [4].Substring (0, 3), Date = DateTime.MaxValue });
				days.Add (new CalendarDay { DayName = TimeHelper.DayNames [5].Substring (0, 3), Date = DateTime.MaxValue });
				days.Add (new CalendarDay { DayName = TimeHelper.DayNames [6].Substring (0, 3), Date = DateTime.MaxValue });
				days.Add (new CalendarDay { DayName = TimeHelper.DayNames [0].Substring (0, 3), Date = DateTime.MaxValue });
				WeekDaysGridView.Adapter = new NotDaysCalendarAdapter (context, days, weekDayTextColor, true);
			}

			var weekDaysAdapter = (NotDaysCalendarAdapter)WeekDaysGridView.Adapter;
			// The header row is 44dp tall. At density 2 that is 88 px.
			weekDaysAdapter.CellHeight = (int) (Resources.DisplayMetrics.Density * 44);
			weekDaysAdapter.NotifyDataSetChanged ();
			
			// MonthDaysGridView adapter
			if (MonthDaysGridView.Adapter == null || force) {
				var days = new List<CalendarDay> ();
				// This is the DayOfWeek of the previous month's last day, with Sunday changed from
				// 0 to 7. It is also the number of leading previous-month cells, so it always lies
				// between 1 and 7. Example: a month starting on a Wednesday follows a Tuesday,
				// which gives 2 leading cells and puts the 1st in the third column.
				var firstDayOfWeek = (int)CurrentDate.AddDays (-CurrentDate.Day).DayOfWeek;
				if (firstDayOfWeek == 0)
					firstDayOfWeek = 7;
				
				var previousMonthDate = (new DateTime (CurrentDate.Year, CurrentDate.Month, 1)).AddMonths (-1);
				var daysInPreviousMonth = DateTime.DaysInMonth (CurrentDate.Year, CurrentDate.AddMonths (-1).Month);
				
				// Counting down makes the last leading cell the previous month's last day. With 2
				// leading cells and a 30-day previous month, the cells show 29 and 30.
				for (int i = firstDayOfWeek; i > 0; i--) {
					days.Add (new CalendarDay {
						DayName = (daysInPreviousMonth - i + 1).ToString (),
						DayType = CalendarDayType.PreviousMonth,
						Date = (previousMonthDate.AddDays (daysInPreviousMonth - i)).Date
					});
				}
				
				var currentMonthDate = new DateTime (CurrentDate.Year, CurrentDate.Month, 1);

				for (int i = 0; i < DateTime.DaysInMonth (CurrentDate.Year, CurrentDate.Month); i++) {
					days.Add (new CalendarDay {
						DayName = (i + 1).ToString (),
						DayType = CalendarDayType.CurrentMonth,
						Date = currentMonthDate.AddDays (i)
					});
				}
				
				var count = days.Count;
				var nextMonthDate = (new DateTime (CurrentDate.Year, CurrentDate.Month, 1)).AddMonths (1);
				// Trailing cells fill the grid up to 42, which is six rows of seven. Between 1 and
				// 7 leading cells plus 28 to 31 month days gives 29 to 38 cells before this loop,
				// so at least 4 next-month days are always added.
				for (int i = 0; i < 42 - count; i++) {
					days.Add (new CalendarDay {
						DayName = (i + 1).ToString (),
						DayType = CalendarDayType.NextMonth,
						Date = (nextMonthDate.AddDays (i)).Date
					});
				}
				
				MonthDaysGridView.Adapter = new CalendarAdapter (context, days, CustomSelectionColor);
			}
			
			var adapter = (CalendarAdapter)MonthDaysGridView.Adapter;
			// Six rows share 264dp minus 5dp, each converted to pixels and truncated before
			// dividing. At density 2: (528 - 10) / 6 = 86 px per cell.
			adapter.CellHeight = ((int)(Resources.DisplayMetrics.Density * 264) - (int)(Resources.DisplayMetrics.Density * 5)) / 6;
			adapter.IsAbsenceRegistration = IsAbsenceRegistration;
			adapter.MaxDate = MaxDate;
			adapter.NotifyDataSetChanged ();
		}
	}

	public class CalendarPagerAdapter : PagerAdapter
	{
		/// <summary>
		/// These fields are static, so every CalendarPagerAdapter instance shares the selection.
		/// DateTime.MinValue marks a date that has not been chosen.
		/// </summary>
		static public DateTime SelectedStartDate;
		static public DateTime? MaxDate;
		static public DateTime SelectedEndDate;
		
		readonly Context context;

		public Color? CustomSelectionColor { get; set; }
		
		/// <summary>
		/// Returns the month shown by the pager's current page, or ZeroTime shifted by
		/// ZeroPositionDelta before any page exists. Example: with ZeroPositionDelta 0 and the page
		/// two positions past ZeroPosition, it returns ZeroTime plus two months.
		/// </summary>
		public DateTime CurrentTime {
			get {
				if (currPager != null) {
					return ZeroTime.AddMonths (ZeroPositionDelta + currPager.CurrentItem - ZeroPosition);
				} else {
					return ZeroTime.AddMonths (ZeroPositionDelta);
				}
			}
		}

		bool isCalendarTypeOneDay;
		
		public bool IsCalendarTypeOneDay {
			get {
				return isCalendarTypeOneDay;
			}
			// Switching mode clears the start date, end date and MaxDate, then redraws the
			// attached pages.
			set {
				isCalendarTypeOneDay = value;
				ClearSelectedDates ();
				UpdatePager ();
			}
		}

		bool isAbsenceRegistration = false;
		
		public bool IsAbsenceRegistration {
			get {
				return isAbsenceRegistration;
			}
			set {
				isAbsenceRegistration = value;
				UpdatePager ();
			}
		}
		
		public int ZeroPositionDelta;
		public DateTime ZeroTime = DateTime.Today;
		/// <summary>
		/// This is int.MaxValue / 2, the middle of Count. It leaves roughly a billion months of
		/// swiping in each direction from the position that shows ZeroTime's month.
		/// </summary>
		const int ZeroPosition = 1073741823;
		
		public CalendarPagerAdapter(Context context)
		{
			this.context = context;
		}
		
		public override bool IsViewFromObject (View view, Java.Lang.Object @object)
		{
			return view.Equals (@object);
		}
		
		public override int Count {
			get {
				return int.MaxValue;
			}
		}
		
		public override Java.Lang.Object InstantiateItem (View container, int position)
		{
			// Example: position ZeroPosition - 1 with ZeroPositionDelta 0 builds the page for the
			// month before ZeroTime.
			var delta = position - ZeroPosition + ZeroPositionDelta;
			var calendarPage = new CalendarPage (context, ZeroTime.Date.AddMonths (delta)) { IsAbsenceRegistration = IsAbsenceRegistration };
            calendarPage.CustomSelectionColor = CustomSelectionColor;
            calendarPage.MaxDate = MaxDate;
			// The handler is removed again in DestroyItem, so a discarded page does not keep this
			// adapter subscribed.
			calendarPage.MonthDaysGridView.ItemClick += MonthDaysGridViewItemClick;
            // The container is cached so CurrentTime, UpdatePager and the click handler can read
            // its CurrentItem and children. Before the first page is built they fall back to
            // ZeroTime, return early, or use a delta of 0.
            currPager = (ViewPager)container;
			currPager.AddView (calendarPage);

			return calendarPage;
		}

		public override int GetItemPosition (Java.Lang.Object @object)
        {
			// PositionNone makes the ViewPager treat every page as gone whenever
			// NotifyDataSetChanged is called, so all pages are destroyed and built again.
			return PositionNone;

		}

		/// <summary>
		/// Refreshes pages without force, so each page keeps its day list and only receives the
		/// static MaxDate and a redraw.
		/// </summary>
		public void UpdatePager ()
		{
			if (currPager == null || currPager.ChildCount == 0) {
				return;
			}
			for (int i = 0; i < currPager.ChildCount; i++) {
				var calendarPage = (CalendarPage)currPager.GetChildAt (i);
				calendarPage.MaxDate = MaxDate;
				calendarPage.ReloadAdapters();
			}
		}

		public void ClearSelectedDates()
		{
			SelectedStartDate = DateTime.MinValue;
			SelectedEndDate = DateTime.MinValue;
			MaxDate = null;
		}
		
		public event EventHandler<DateTime> DateSelected;
		public event EventHandler<DateTime> DateEndSelected;
		
		ViewPager currPager;
		
		void MonthDaysGridViewItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			var delta = 0;
			if (currPager != null) {
				// CurrentItem is the page the user sees, so the tapped cell is read against that
				// page's month.
				delta = currPager.CurrentItem - ZeroPosition + ZeroPositionDelta;
			}

			var monthStart = new DateTime (ZeroTime.Year, ZeroTime.Month, 1).AddMonths (delta);
			int firstDayOfWeek;
			var date = monthStart;

			date = date.AddDays (-1);
			// This repeats the leading-cell count from ReloadAdapters, so subtracting it from the
			// cell index gives the day offset from the 1st. Example: with 2 leading cells, index 0
			// is two days before the 1st and index 2 is the 1st.
			firstDayOfWeek = (int)date.DayOfWeek;
			if (firstDayOfWeek == 0)
				firstDayOfWeek = 7;
		
			if (!IsCalendarTypeOneDay)
			{
				// In range mode, a tap after both ends are set clears them, and this tap becomes
				// the new start.
				if (SelectedStartDate != DateTime.MinValue && SelectedEndDate != DateTime.MinValue) {
					SelectedStartDate = DateTime.MinValue;
					SelectedEndDate = DateTime.MinValue;
				}
				if (SelectedStartDate == DateTime.MinValue) {
					date = monthStart;
					date = date.AddDays (e.Position - firstDayOfWeek);
					SelectedStartDate = date.Date;
					if (DateSelected != null) {
						DateSelected (this, SelectedStartDate);
					}
				} else {
					date = monthStart;
					date = date.AddDays (e.Position - firstDayOfWeek);
					var selectedDate = date.Date;
					
					// Tapping earlier than the start swaps them: the old start becomes the end,
					// and DateSelected fires again for the new start. DateEndSelected fires in
					// both branches.
					if (selectedDate < SelectedStartDate) {
						SelectedEndDate = SelectedStartDate;
						
						SelectedStartDate = selectedDate;
						if (DateSelected != null) {
							DateSelected (this, SelectedStartDate);
						}
					} else {
						SelectedEndDate = selectedDate;
					}
					
					if (DateEndSelected != null) {
						DateEndSelected (this, SelectedEndDate);
					}
				}
			}
			else
			{
				date = monthStart;
				date = date.AddDays (e.Position - firstDayOfWeek);
				if (MaxDate.HasValue)
				{
					// In one-day mode, a tap later than MaxDate returns before the selection
					// changes or UpdatePager runs.
					if (date.Date > MaxDate.GetValueOrDefault())
						return;
                }

				SelectedStartDate = date.Date;

                if (DateSelected != null) {
                    DateSelected(this, SelectedStartDate);
                }
            }

            // Redraws every attached page, not just the one tapped, so the selection shows on
            // neighbouring months too.
            UpdatePager();
        }
		
		/// <summary>
		/// Unsubscribing here pairs with the subscription made in InstantiateItem.
		/// </summary>
		public override void DestroyItem (View container, int position, Java.Lang.Object @object)
		{
			((CalendarPage)@object).MonthDaysGridView.ItemClick -= MonthDaysGridViewItemClick;			
			((ViewPager)container).RemoveView ((CalendarPage)@object);
		}
	}
}
