/*
 * A calendar page lets the user pick a start day and an end day, shows the inclusive day count,
 * and on save passes the period to ResultPeriodCallback before navigating back one page.
 * OnCreateView looks up the views and then calls Initialize, which hides the hour and weekend
 * controls and loads StartDateTime, EndDateTime and PageTitle into the calendar. Those values
 * therefore have to be set before the view is created. Calendar selection events update the two
 * dates and recount the total, and picking a new start clears the end.
 */
using System;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class UniversalPeriodOnlyDaysCalendarPage : BasePage
	{
		MidaToCalendar calendarView;
		LinearLayout titleArea;
		MidaToTextView calendarPageTitle;

		/// <summary>
		/// DateTime.MinValue in either field means the date has not been selected yet;
		/// CalculateTotalDays and the save checks both test for it.
		/// </summary>
		public DateTime StartDateTime;
		public DateTime EndDateTime;

		private View view;

		public ResultPeriodCallback ResultPeriodCallback { get; set; }

		public Color? CustomSelectionColor { get; set; }

		public string PageTitle
		{
			get
			{
				return pageTitle;
			}
			// The title can be set before or after the view exists: the null checks skip the view
			// updates until OnCreateView has found titleArea and calendarPageTitle, and Initialize
			// then applies the stored title.
			set
			{
				pageTitle = value;
				if (string.IsNullOrEmpty(pageTitle))
				{
					if (titleArea != null)
					{
						titleArea.Visibility = ViewStates.Gone;
					}
				}
				else
				{
					if (titleArea != null)
					{
						titleArea.Visibility = ViewStates.Visible;
					}
				}
				if (calendarPageTitle != null)
				{
					calendarPageTitle.Text = pageTitle;
				}
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			view = inflater.Inflate(Resource.Layout.universalperiod_only_days_calendar_layout, null);
			calendarView = view.FindViewById<MidaToCalendar>(Resource.Id.CalendarView);
			titleArea = view.FindViewById<LinearLayout>(Resource.Id.TitleArea);
			calendarPageTitle = view.FindViewById<MidaToTextView>(Resource.Id.CalendarPageTitle);

			calendarTypeRadioGroup = view.FindViewById<RadioGroup>(Resource.Id.CalendarTypeRadioGroup);
			hoursTypingLayout = view.FindViewById<LinearLayout>(Resource.Id.HoursTypingLayout);
			includeWeekendsLayout = view.FindViewById<LinearLayout>(Resource.Id.IncludeWeekendsLayout);
			hoursPerDayLayout = view.FindViewById<LinearLayout>(Resource.Id.HoursPerDayLayout);
			view.FindViewById<LinearLayout>(Resource.Id.CalendarPageTop).Visibility = ViewStates.Gone;
			totalAndSaveButtonLayout = view.FindViewById<LinearLayout>(Resource.Id.TotalAndSaveButtonLayout);
			totalTextView = view.FindViewById<MidaToTextView>(Resource.Id.TotalTextView);
			saveButton = view.FindViewById<MidaToButton>(Resource.Id.SaveButton);

			Initialize();
			return view;
		}

		RadioGroup calendarTypeRadioGroup;
		LinearLayout hoursTypingLayout;
		LinearLayout includeWeekendsLayout;
		LinearLayout hoursPerDayLayout;
		LinearLayout totalAndSaveButtonLayout;
		MidaToTextView totalTextView;
		MidaToButton saveButton;
		string pageTitle;

		protected void Initialize()
		{
			calendarTypeRadioGroup.Visibility = ViewStates.Gone;
			hoursTypingLayout.Visibility = ViewStates.Gone;
			includeWeekendsLayout.Visibility = ViewStates.Gone;
			hoursPerDayLayout.Visibility = ViewStates.Gone;

			calendarView.SetCalendarRegistrationType(false);
			calendarView.SetCalendarType(false, null, CustomSelectionColor);
			if (string.IsNullOrEmpty(PageTitle))
			{
				titleArea.Visibility = ViewStates.Gone;
			}
			else
			{
				titleArea.Visibility = ViewStates.Visible;
				calendarPageTitle.Text = PageTitle;
			}
			calendarView.SetDate(StartDateTime);
			calendarView.SetEndDate(EndDateTime);
			// The calendar's reference date is the adapter's shared selected start date, or today
			// when that date is unset.
			calendarView.SetZeroDate(CalendarPagerAdapter.SelectedStartDate == DateTime.MinValue ? DateTime.Today : CalendarPagerAdapter.SelectedStartDate);
			CalculateTotalDays();
		}

		void CalculateTotalDays()
		{
			// Both ends are counted: 1 to 5 March gives 4 + 1 = 5 days, and Abs gives the same
			// result if the end comes before the start. A start with no end counts as 1 day, and
			// no start counts as 0.
			var totalDays = 0;
			if (StartDateTime != DateTime.MinValue)
			{
				if (EndDateTime != DateTime.MinValue)
				{
					totalDays = System.Math.Abs(EndDateTime.Subtract(StartDateTime).Days) + 1;
				}
				else
				{
					totalDays = 1;
				}
			}
			totalTextView.Text = string.Format(LocalizationManager.Translate("CalendarTotalDays"), totalDays.ToString());
		}

		protected override void AssignEvents()
		{
			saveButton.Click += SaveButtonOnClick;
			calendarView.DateSelected += CalendarViewOnDateStartSelected;
			calendarView.DateEndSelected += CalendarViewOnDateEndSelected;
			calendarView.GridChangedToMonths += CalendarViewGridChangedToMonths;
		}

		protected override void UnassignEvents()
		{
			saveButton.Click -= SaveButtonOnClick;
			calendarView.DateSelected -= CalendarViewOnDateStartSelected;
			calendarView.DateEndSelected -= CalendarViewOnDateEndSelected;
			calendarView.GridChangedToMonths -= CalendarViewGridChangedToMonths;
		}

		private void CalendarViewGridChangedToMonths(object sender, bool monthsView)
		{
			// The total and the save button are hidden while the calendar shows a grid of months,
			// and they reappear in day view.
			totalAndSaveButtonLayout.Visibility = monthsView ? ViewStates.Gone : ViewStates.Visible;
		}

		private void CalendarViewOnDateEndSelected(object sender, DateTime e)
		{
			this.EndDateTime = e;
			CalculateTotalDays();
		}

		private void CalendarViewOnDateStartSelected(object sender, DateTime e)
		{
			this.StartDateTime = e;
			// A new start begins a new range, so the old end is discarded and has to be picked
			// again before saving.
			this.EndDateTime = DateTime.MinValue;
			CalculateTotalDays();
		}

		private void SaveButtonOnClick(object sender, EventArgs e)
		{
			// Both dates must be chosen; otherwise an alert is shown and the page stays open.
			if (this.StartDateTime == DateTime.MinValue)
			{
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("PleaseSelectStartDate"), LocalizationManager.Translate("Ok"));
				return;
			}
			if (this.EndDateTime == DateTime.MinValue)
			{
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("PleaseSelectEndDate"), LocalizationManager.Translate("Ok"));
				return;
			}
			if (ResultPeriodCallback != null)
			{
				if (this.StartDateTime == DateTime.MinValue)
				{
					this.StartDateTime = DateTime.Today;
				}
				if (this.EndDateTime == DateTime.MinValue)
				{
					this.EndDateTime = this.StartDateTime;
				}

				ResultPeriodCallback(this.StartDateTime, this.EndDateTime);
			}
			// Navigates back one page whether or not a callback is set.
			NavigationManager.Backward(false, 1);
		}
	}
}
