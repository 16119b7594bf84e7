/*
 * Lets the user pick one date on a calendar and type a time, then passes the combined value to a
 * caller-supplied callback and navigates back. The DateTime property seeds the calendar and the
 * time hint when the view is created. The time box's hint holds the chosen time: UpdateTime parses
 * typed text, writes the formatted result into the hint and clears the text, and saving reads the
 * hint back. Pressing Done or losing focus runs UpdateTime, and picking a date or touching the
 * page can cause that focus loss.
 */
using System;

using global::Android.Views;
using global::Android.Widget;
using Java.Lang;
using Newtonsoft.Json;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class UniversalSingleChoiceCalendarWithTimePage : BasePage, View.IOnTouchListener
    {
		/// <summary>
		/// Read once in Initialize, so it must be set before the view is created; later changes do
		/// not update the page.
		/// </summary>
		public DateTime DateTime { get; set; }
        public ResultDateTimeCallback ResultDateTimeCallback { get; set; }

        private MidaToCalendar calendarView;
		/// <summary>
		/// Only its year, month and day reach the callback; the time comes from the hint.
		/// </summary>
		private DateTime currentSelectedDate;
		private MidaToEditText timeTextView;
        private MidaToButton saveButton;

		public override View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.UniversalSingleChoiceCalendarWithTimePage, null);

            view.SetOnTouchListener(this);

            calendarView = view.FindViewById<MidaToCalendar>(Resource.Id.CalendarView);
            timeTextView = view.FindViewById<MidaToEditText>(Resource.Id.TimeTextView);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.SaveButton);

            Initialize();

            return view;
        }

        protected void Initialize()
		{
			calendarView.SetCalendarType(true);
			calendarView.SetDate(DateTime);
			currentSelectedDate = DateTime;

			timeTextView.Hint = TimeHelper.DisplayTimeFormat(DateTime.TimeOfDay);
			// Falls back to today when the adapter's start date is DateTime.MinValue.
			calendarView.SetZeroDate(CalendarPagerAdapter.SelectedStartDate == DateTime.MinValue ? DateTime.Today : CalendarPagerAdapter.SelectedStartDate);
		}

		protected override void AssignEvents()
		{
			calendarView.DateSelected += CalendarView_DateSelected;
			timeTextView.EditorAction += TimeTextView_EditorAction;
			timeTextView.FocusChange += TimeTextView_FocusChange;
			saveButton.Click += SaveButton_Click;
		}

		/// <summary>
		/// Removes exactly the handlers AssignEvents adds, so the two lists must change together.
		/// </summary>
		protected override void UnassignEvents()
		{
			calendarView.DateSelected -= CalendarView_DateSelected;
			timeTextView.EditorAction -= TimeTextView_EditorAction;
			timeTextView.FocusChange -= TimeTextView_FocusChange;
			saveButton.Click -= SaveButton_Click;
		}

		private void CalendarView_DateSelected(object sender, DateTime e)
		{
			currentSelectedDate = e;
			ClearInputFocus();
		}

		private void TimeTextView_EditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			if (e.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
			{
				UpdateTime();
			}
		}

		private void TimeTextView_FocusChange(object sender, View.FocusChangeEventArgs e)
		{
			if (!e.HasFocus)
			{
				UpdateTime();
			}
		}

		/// <summary>
		/// Empty input returns true and keeps the current hint as the time; unparseable text is
		/// wiped and reported, and false stops saving.
		/// </summary>
		private bool UpdateTime()
		{
			string enteredTime = timeTextView.Text;

			if (!string.IsNullOrEmpty(enteredTime))
			{
				TimeSpan? timeSpan = HourStringHelper.ConvertStringToDatetime(enteredTime);
				if (timeSpan.HasValue)
				{
					timeTextView.Hint = HourStringHelper.TimespanToTimeStringFormat(timeSpan.Value);
					timeTextView.Text = null;
					return true;
				}
			}
			else
			{
				return true;
			}

			timeTextView.Text = null;
			AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("AlertKeyboardTimeParsingError"), LocalizationManager.Translate("Ok"));
			return false;
		}

		private async void SaveButton_Click(object sender, EventArgs e)
		{
			if (!UpdateTime())
			{
				return;
			}

			if (ResultDateTimeCallback != null)
			{
				ProgressManager.Message(LocalizationManager.Translate("Loading"));

				TimeSpan time = TimeSpan.Zero;
				// If the hint does not parse, time stays zero, giving midnight; a hint of 14:30
				// gives 14 hours, 30 minutes, 0 seconds.
				TimeSpan.TryParse(timeTextView.Hint, out time);

                await ResultDateTimeCallback(new DateTime(currentSelectedDate.Year, currentSelectedDate.Month,
                    currentSelectedDate.Day, time.Hours, time.Minutes, time.Seconds));

				ProgressManager.End();
			}

			// Runs whether or not a callback was set.
			NavigationManager.Backward();
		}

		public bool OnTouch(View v, MotionEvent e)
		{
			if (v != timeTextView)
			{
				ClearInputFocus();
			}

			// Returning false leaves the touch unconsumed.
			return false;
		}

		private void ClearInputFocus()
		{
			KeyboardManager.HideSoftKeyboard(timeTextView.WindowToken);
			// Clearing focus raises FocusChange, which runs UpdateTime and commits any typed text.
			timeTextView.ClearFocus();
		}
	}
}
