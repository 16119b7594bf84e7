/*
 * Builds a calendar view from an inflated layout, with two parts: a ViewPager, driven by
 * CalendarPagerAdapter, that shows pages around a middle page, and a months GridView that can be
 * shown over it to jump to a month. The month/year button switches into the months grid. Choosing
 * a month switches back and shifts the adapter's ZeroTime. The arrow buttons either page the pager
 * or, in the months grid, move ZeroTime by a year. Click, scroll and selection handlers are
 * attached in OnAttachedToWindow and removed in OnDetachedFromWindow, so they are live only while
 * the view is attached, and date selections from the adapter are re-raised as this view's own
 * events.
 */
using System;
using System.Linq;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.ViewPager.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Shared;
using Object = Java.Lang.Object;

namespace MidaTo.Android
{
	/// <summary>
	/// Every constructor runs Initialize, so the child views and both adapters exist before any
	/// public method can be called.
	/// </summary>
	public class MidaToCalendar : LinearLayout
	{
		View view;
		FrameLayout prevMonthButton;
		FrameLayout nextMonthButton;

		Button monthAndYearButton;
		GridView monthsGridView;
		NotDaysCalendarAdapter monthsGridAdapter;

		ViewPager viewPager;
		CalendarPagerAdapter viewPagerAdapter;

		Color? customSelectionColor;

		public bool IsCalendarTypeOneDay { get; private set; }
		public bool IsAbsenceRegistration { get; private set; }

		public bool IsMonthsView { get; private set; }

		public DateTime? MaxDate { get; private set; }

		public Color? CustomSelectionColor { get; private set; }

		public event EventHandler<DateTime> DateSelected;
		public event EventHandler<DateTime> DateEndSelected;
		public event EventHandler<bool> GridChangedToMonths;

		public MidaToCalendar(Context context) : base(context)
		{
			Initialize();
		}

		public MidaToCalendar(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public MidaToCalendar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public MidaToCalendar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// MaxDate is stored only on this view's property here; SetMaxDate is the path that also
		/// writes CalendarPagerAdapter.MaxDate, which is static and shared by every calendar.
		/// </summary>
		public void SetCalendarType(bool isOneDay, DateTime? maxDate = null, Color? customSelectionColor = null)
		{
			MaxDate = maxDate;
			CustomSelectionColor = customSelectionColor;
			viewPagerAdapter.CustomSelectionColor = customSelectionColor;

			// MaxDate and the custom selection colour are always stored, but when the type is
			// unchanged the method returns here.
			if (IsCalendarTypeOneDay == isOneDay)
			{
				return;
			}

			IsCalendarTypeOneDay = isOneDay;
			viewPagerAdapter.IsCalendarTypeOneDay = isOneDay;
		}

		/// <summary>
		/// The registration mode is pushed to the pager adapter only when it actually changes.
		/// </summary>
		public void SetCalendarRegistrationType(bool absenceRegistration)
		{
			if (IsAbsenceRegistration == absenceRegistration)
			{
				return;
			}

			IsAbsenceRegistration = absenceRegistration;
			viewPagerAdapter.IsAbsenceRegistration = absenceRegistration;
		}

		private void Initialize()
		{
			IsAbsenceRegistration = false;
			// Starts in one-day mode; the pager adapter created below copies this value in its
			// initializer.
			IsCalendarTypeOneDay = true;

			LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
			view = inflater.Inflate(Resource.Layout.calendar_fragment, this);

			monthsGridView = view.FindViewById<GridView>(Resource.Id.monthsGridView);
			nextMonthButton = view.FindViewById<FrameLayout>(Resource.Id.nextMonthButton);
			prevMonthButton = view.FindViewById<FrameLayout>(Resource.Id.prevMonthButton);
			monthAndYearButton = view.FindViewById<Button>(Resource.Id.monthAndYearButton);

			// Month names come from the app's culture with blank entries dropped, since a
			// culture's month list can end in an empty thirteenth name, so grid position 0 is the
			// first month.
			var months = MidaTo.Shared.Settings.Instance.Culture.DateTimeFormat.MonthNames.Where(m => !string.IsNullOrWhiteSpace(m))
				.Select(m => new CalendarDay { DayName = m, Date = DateTime.MaxValue })
				.ToList();

			monthsGridAdapter = new NotDaysCalendarAdapter(Context.ApplicationContext, months, Color.Rgb(54, 54, 54), false);

			monthsGridView.Adapter = monthsGridAdapter;

			viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);
			viewPagerAdapter = new CalendarPagerAdapter(global::Android.App.Application.Context) { IsCalendarTypeOneDay = IsCalendarTypeOneDay };

			viewPager.Adapter = viewPagerAdapter;
			// Starting in the middle of the int range leaves room to page in both directions;
			// ZeroPositionDelta in UpdateCalendarMonthAdapter is measured from this same middle.
			viewPager.CurrentItem = int.MaxValue / 2;

			UpdateMonthDayButton();

			// Opens on the selected start date, a static value shared by all calendars, or on
			// today when that date is still DateTime.MinValue.
			SetZeroDate(CalendarPagerAdapter.SelectedStartDate != DateTime.MinValue ? CalendarPagerAdapter.SelectedStartDate : DateTime.Today);
		}

		void SetCustomColor(Color? customSelectionColor)
		{
			this.customSelectionColor = customSelectionColor;
		}

		void ViewPagerOnPageScrolled(object sender, ViewPager.PageScrolledEventArgs pageScrolledEventArgs)
		{
			UpdateMonthDayButton();
		}

		void UpdateMonthDayButton()
		{
			// In the months grid only the year is shown, because a cell supplies the month;
			// otherwise the full month name and the year of the adapter's current time are shown.
			monthAndYearButton.Text = IsMonthsView ? viewPagerAdapter.CurrentTime.ToString("yyyy") : viewPagerAdapter.CurrentTime.ToString("MMMMM yyyy");
		}

		public void SetMaxDate(DateTime? maxDate)
		{
			MaxDate = maxDate;
			CalendarPagerAdapter.MaxDate = maxDate;
		}

		/// <summary>
		/// This button only enters the months grid; leaving it happens through
		/// MonthsGridViewOnItemClick.
		/// </summary>
		void MonthAndYearButtonOnClick(object sender, EventArgs e)
		{
			if (IsMonthsView)
			{
				return;
			}

			IsMonthsView = !IsMonthsView;
			ShowCalendarGrid(IsMonthsView);
		}

		// MonthsGridView clicked. Used only in Months grid mode!
		void MonthsGridViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			IsMonthsView = false;
			// Position is zero-based, so +1 gives the month number, and the difference moves
			// ZeroTime to that month. Example: ZeroTime in July (7) and a tap on March at position
			// 2 gives 3 - 7 = -4.
			int months = (e.Position + 1) - viewPagerAdapter.ZeroTime.Month;
			UpdateCalendarMonthAdapter(months);
			ShowCalendarGrid(IsMonthsView);
		}

		void ShowCalendarGrid(bool showMonths)
		{
			UpdateMonthDayButton();

			monthsGridView.Visibility = showMonths ? ViewStates.Visible : ViewStates.Gone;
			GridChangedToMonths?.Invoke(this, showMonths);
		}

		void PrevMonthButtonOnClick(object sender, EventArgs e)
		{
			// In the months grid the arrows shift ZeroTime by a whole year. The label is refreshed
			// here because the pager does not scroll, so no PageScrolled event fires.
			if (IsMonthsView)
			{
				UpdateCalendarMonthAdapter(-12);
				UpdateMonthDayButton();

				return;
			}

			viewPager.SetCurrentItem(viewPager.CurrentItem - 1, true);
		}

		void NextMonthButtonOnClick(object sender, EventArgs e)
		{
			if (IsMonthsView)
			{
				UpdateCalendarMonthAdapter(12);
				UpdateMonthDayButton();

				return;
			}

			viewPager.SetCurrentItem(viewPager.CurrentItem + 1, true);
		}

		/// <summary>
		/// Use to change the current calendar month/year
		/// </summary>
		public void UpdateCalendarMonthAdapter(int addMonths, bool notifyData = true)
		{
			viewPagerAdapter.ZeroTime = viewPagerAdapter.ZeroTime.AddMonths(addMonths);
			// Records the current page's offset from the starting middle page alongside the new
			// ZeroTime. For example, CurrentItem = int.MaxValue / 2 + 3 gives -3.
			viewPagerAdapter.ZeroPositionDelta = int.MaxValue / 2 - viewPager.CurrentItem;
			// With notifyData false the pager pages are not refreshed by this call.
			if (notifyData)
			{
				viewPagerAdapter.NotifyDataSetChanged();
			}
		}

		public override void OnWindowFocusChanged(bool hasWindowFocus)
		{
			base.OnWindowFocusChanged(hasWindowFocus);
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();

			// 312 dp is converted to pixels and split by 6. The cast truncates before the
			// division, so density 2.75 gives (int)858.0 / 6 = 143 px per cell.
			monthsGridAdapter.CellHeight = (int)(Resources.DisplayMetrics.Density * 312f) / 6;
			monthsGridAdapter.NotifyDataSetChanged();

			// The months grid is hidden each time the view is attached.
			monthsGridView.Visibility = ViewStates.Gone;

			// Each subscription here has a matching removal in OnDetachedFromWindow.
			prevMonthButton.Click += PrevMonthButtonOnClick;
			nextMonthButton.Click += NextMonthButtonOnClick;
			monthAndYearButton.Click += MonthAndYearButtonOnClick;

			monthsGridView.ItemClick += MonthsGridViewOnItemClick;

			viewPager.PageScrolled += ViewPagerOnPageScrolled;

			viewPagerAdapter.DateSelected += PagerDateSelected;
			viewPagerAdapter.DateEndSelected += PagerDateEndSelected;
		}
		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
			prevMonthButton.Click -= PrevMonthButtonOnClick;
			nextMonthButton.Click -= NextMonthButtonOnClick;
			monthAndYearButton.Click -= MonthAndYearButtonOnClick;

			monthsGridView.ItemClick -= MonthsGridViewOnItemClick;

			viewPager.PageScrolled -= ViewPagerOnPageScrolled;

			viewPagerAdapter.DateSelected -= PagerDateSelected;
			viewPagerAdapter.DateEndSelected -= PagerDateEndSelected;
		}

		public void SetZeroDate(DateTime dateTime)
		{
			if (viewPagerAdapter != null)
			{
				viewPagerAdapter.ZeroTime = dateTime;
			}
			
			viewPagerAdapter.UpdatePager();
		}

		public void SetDate(DateTime dateTime)
		{
			// Writes the adapter type's static selection, shared by every calendar; the pager is
			// not refreshed by this call.
			CalendarPagerAdapter.SelectedStartDate = dateTime;
		}

		public void SetEndDate(DateTime dateTime)
		{
			CalendarPagerAdapter.SelectedEndDate = dateTime;
		}


		/// <summary>
		/// Re-raises the adapter's event with this view as the sender, only when a subscriber
		/// exists.
		/// </summary>
		protected void PagerDateSelected(object sender, DateTime e)
		{
			if (DateSelected != null)
			{
				DateSelected(this, e);
			}
		}

		protected void PagerDateEndSelected(object sender, DateTime e)
		{
			if (DateEndSelected != null)
			{
				DateEndSelected(this, e);
			}
		}
	}

	public class CalendarDay
	{
		public CalendarDayType DayType { get; set; }
		public string DayName { get; set; }
		public DateTime Date { get; set; }
		public int Day { get; set; }
	}
}
