/*
 * Shows a calendar capped by MaxDate and preset to DateTime. When the user taps a date, the page
 * awaits ResultDateTimeCallback with that date and then navigates back. Callers must set the
 * properties before the view is created, because Initialize reads them only once, from
 * OnCreateView.
 */
using System;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    /// <summary>
    /// Single-date picker: the chosen date goes to ResultDateTimeCallback, then the page closes.
    /// </summary>
    public class UniversalSingleChoiceCalendarPage : BasePage
    {
        #region Fields

        private MidaToCalendar calendarView;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The date preselected in the calendar; if left unset it is default(DateTime), which
        /// equals DateTime.MinValue.
        /// </summary>
        public DateTime DateTime { get; set; }

        public ResultDateTimeCallback ResultDateTimeCallback { get; set; }

        /// <summary>
        /// Passed unchanged, null included, to both SetCalendarType and SetMaxDate.
        /// </summary>
        public DateTime? MaxDate { get; set; }

        #endregion Properties

        #region Life cycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View result = inflater.Inflate(Resource.Layout.UniversalSingleChoiceCalendarPage, null);

            calendarView = result.FindViewById<MidaToCalendar>(Resource.Id.Calendar);

            Initialize();

            return result;
        }

        #endregion Life cycle

        #region General

        protected void Initialize()
        {
            this.calendarView.SetCalendarType(
                true, 
                MaxDate);
            calendarView.SetMaxDate(MaxDate);
            calendarView.SetDate(DateTime);
            // With no start date selected yet (MinValue), the calendar is anchored on today.
            calendarView.SetZeroDate(CalendarPagerAdapter.SelectedStartDate == DateTime.MinValue ? DateTime.Today : CalendarPagerAdapter.SelectedStartDate);
        }

        /// <summary>
        /// The page closes after the callback finishes, even when no callback is set.
        /// </summary>
        protected async void CalendarView_DateSelected(object sender, DateTime e)
        {
            if (ResultDateTimeCallback != null)
            {
                ProgressManager.Message(LocalizationManager.Translate("Loading"));
                // Awaited before navigating, so the callback finishes while this page is still on
                // screen and the progress message stays up until then.
                await ResultDateTimeCallback.Invoke(e);
                ProgressManager.End();
            }
            NavigationManager.Backward(false);
        }

        /// <summary>
        /// DateSelected is the page's only input, and UnassignEvents removes this same handler.
        /// </summary>
        protected override void AssignEvents()
        {
            this.calendarView.DateSelected += CalendarView_DateSelected;
        }

        protected override void UnassignEvents()
        {
            this.calendarView.DateSelected -= CalendarView_DateSelected;
        }

        #endregion General
    }
}
