/*
 * Runs an Android screen where the user picks either one day with from/to times and an optional
 * break, or a date range with a daily hour amount and an include-weekends choice. OnCreateView
 * binds the views and calls Initialize, which fills the widgets from the public fields the caller
 * set and then copies the starting values into private snapshot fields. Touch, keyboard and
 * calendar handlers keep FocusOn, the nullable from/to times, the dates and the running total in
 * step. Save validates and reports the edited values through ResultPeriodWithTimeCallback, while
 * Cancel and Backward report the snapshot.
 */
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using System;
using System.Collections.ObjectModel;
using global::Android.App;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Helpers;
using global::Android.Content;
using global::Android.Text;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class UniversalPeriodCalendarPage : BasePage, TimePickerDialog.IOnTimeSetListener, View.IOnTouchListener
    {
        /// <summary>
        /// Built on first use by RequestBreakLength and reused after that, so the break list is
        /// loaded only once per page.
        /// </summary>
        private SelectorListPopup breakSelectPopup;

        private ObservableCollection<WorkhourDayBreak> breaksCollection;

        /// <summary>
        /// fromTime through includeWeekendsValue hold the starting state captured at the end of
        /// Initialize; Cancel and Backward hand these back so edits made on the page are discarded.
        /// </summary>
        private TimeSpan fromTime;
        private TimeSpan toTime;

        private TimeSpan breakLength;

        private TimeSpan hrPerDay;

        private DateTime startDay;
        private DateTime endDay;

        private bool isOneDay;
        private bool includeWeekendsValue;

        /// <summary>
        /// The public fields below are inputs that the opening code sets before the view is
        /// created; several of them, such as StartDateTime, FromTimeSpan and BreakLengthTime, are
        /// then overwritten as the user edits.
        /// </summary>
        public bool CanChoosePeriod = true;
        public TimeSpan? FromTimeSpan = default(TimeSpan?);
        public TimeSpan? ToTimeSpan = default(TimeSpan?);
        public TimeSpan BreakLengthTime = default(TimeSpan);
        public DateTime StartDateTime = DateTime.MinValue;
        public DateTime EndDateTime = DateTime.MinValue;
        public bool IsCalendarTypeOneDay;

        public bool IsAbsenceRegistration = false;

        public bool IncludeWeekend = false;

        public RegistrationTimePageFocus FocusOn = RegistrationTimePageFocus.None;

        public bool FocusOnTime = false;

        /// <summary>
        /// Daily amount in range mode; it is seeded from FromTimeSpan in SetFromToTimeInit and
        /// changed through the time picker in OnTimeSet.
        /// </summary>
        private TimeSpan hoursPerDay = TimeSpan.Zero;
        /// <summary>
        /// Last one-day total computed by CalculateTotalHours after the break is subtracted; Save
        /// rejects it when it is negative.
        /// </summary>
        private TimeSpan sum;

        public ResultPeriodWithTimeCallback ResultPeriodWithTimeCallback { get; set; }
        public ResultDayChangeCallback DayChangedCallback { get; set; }
        public RegistrationTimeAutoBreakCallback AutoBreakCallback { get; set; }
        public bool UseBreak { get; set; }
        public bool UseSuggestions = true;

        private View view;
        private MidaToCalendar calendarView;
        private RadioGroup calendarTypeRadioGroup;
        private RadioButton oneDayRadio;
        private RadioButton periodRadio;
        private LinearLayout breakLengthSection;

        private LinearLayout hoursTypingLayout;
        private MidaToEditText hoursFromEditText;
        private MidaToEditText hoursToEditText;
        private MidaToTextView breakLengthPickerView;

        private LinearLayout totalAndSaveButtonLayout;
        private MidaToTextView totalTextView;
        private MidaToButton saveButton;

        private LinearLayout includeWeekendsLayout;
        private MidaToCheckBox includeWeekendsCheckBox;

        private LinearLayout hoursPerDayLayout;
        private MidaToTextView hoursPerDayAmountTextView;
        private MidaToTimePickerDialog timePicker;

        private LinearLayout cancelButtonLayout;
        private MidaToButton cancelButton;

        /// <summary>
        /// Break actually used for totals and for the saved result, as distinct from the public
        /// BreakLengthTime that callbacks write and SetBreakTimeInit copies in.
        /// </summary>
        private TimeSpan breakLengthTime;
        /// <summary>
        /// Set once the user picks a break from the popup, after which AutoBreakCallback no longer
        /// overwrites the break when a time is edited.
        /// </summary>
        private bool breakRecalculationLocked;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.fragment_view_period_calendar, null);

            calendarView = view.FindViewById<MidaToCalendar>(Resource.Id.calendarView);
            calendarTypeRadioGroup = view.FindViewById<RadioGroup>(Resource.Id.calendarTypeRadioGroup);
            oneDayRadio = view.FindViewById<RadioButton>(Resource.Id.oneDayRadio);
            periodRadio = view.FindViewById<RadioButton>(Resource.Id.periodRadio);

            hoursTypingLayout = view.FindViewById<LinearLayout>(Resource.Id.hoursTypingLayout);
            hoursFromEditText = view.FindViewById<MidaToEditText>(Resource.Id.hoursFromEditText);
            hoursToEditText = view.FindViewById<MidaToEditText>(Resource.Id.hoursToEditText);

            breakLengthSection = view.FindViewById<LinearLayout>(Resource.Id.breakLengthSection);
            breakLengthPickerView = view.FindViewById<MidaToTextView>(Resource.Id.breakLengthPickerView);

            includeWeekendsLayout = view.FindViewById<LinearLayout>(Resource.Id.includeWeekendsLayout);
            includeWeekendsCheckBox = view.FindViewById<MidaToCheckBox>(Resource.Id.includeWeekendsCheckBox);
            hoursPerDayLayout = view.FindViewById<LinearLayout>(Resource.Id.hoursPerDayLayout);
            hoursPerDayAmountTextView = view.FindViewById<MidaToTextView>(Resource.Id.hoursPerDayAmountTextView);

            totalAndSaveButtonLayout = view.FindViewById<LinearLayout>(Resource.Id.totalAndSaveButtonLayout);
            totalTextView = view.FindViewById<MidaToTextView>(Resource.Id.totalTextView);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);

            cancelButtonLayout = view.FindViewById<LinearLayout>(Resource.Id.cancelButtonLayout);
            cancelButton = view.FindViewById<MidaToButton>(Resource.Id.cancelButton);

            // Both time fields and the root view share OnTouch, so a tap anywhere else commits the
            // focused field and hides the keyboard.
            hoursFromEditText.SetOnTouchListener(this);
            hoursToEditText.SetOnTouchListener(this);

            view.SetOnTouchListener(this);

            Initialize();
            // Applied after Initialize because SetCalendarType skips the section layout while the
            // calendar shows months, and the screen still needs the layout for the current mode.
            SetPeriodCalendarType(IsCalendarTypeOneDay);

            return view;
        }

        /// <summary>
        /// The order matters: the calendar setup settles IsCalendarTypeOneDay before
        /// SetFromToTimeInit reads it, and the snapshot at the end is taken after suggestions have
        /// replaced any zero times.
        /// </summary>
        protected void Initialize()
        {
            SetTranslationStringsInit();
            SetCalendarDataInit();
            SetFromToTimeInit();
            SetBreakTimeInit();
            CalculateTotalInit();

            // The picker starts at 0:00 and is re-primed with hoursPerDay each time it is opened.
            timePicker = new MidaToTimePickerDialog(this.Context, AlertDialog.ThemeHoloLight, this, 0, 0, true);
            hoursPerDayAmountTextView.Text = MidaTo.Shared.Helpers.TimeHelper.DisplayTimeRegistrationFormat(hoursPerDay);
            includeWeekendsCheckBox.Checked = IncludeWeekend;

            // A missing time is stored as minus one second, the same marker Save uses for a
            // missing time in the result.
            fromTime = FromTimeSpan != null ? FromTimeSpan.Value : TimeSpan.FromSeconds(-1);
            toTime = ToTimeSpan != null ? ToTimeSpan.Value : TimeSpan.FromSeconds(-1);
            breakLength = BreakLengthTime;
            startDay = StartDateTime;
            endDay = EndDateTime;
            isOneDay = oneDayRadio.Checked;
            hrPerDay = hoursPerDay;
            includeWeekendsValue = IncludeWeekend;
        }

        private void SetTranslationStringsInit()
        {
			oneDayRadio.Text = LocalizationManager.Translate("OneDay");
            periodRadio.Text = LocalizationManager.Translate("Period");

        }

        private void SetCalendarDataInit()
        {
            // SetCalendarType clears both dates, so the incoming values are saved here and
            // restored after it runs.
            var tmpStartSelected = StartDateTime;
            var tmpEndSelected = EndDateTime;

            // One-day mode is chosen when both dates fall on the same day or when period selection
            // is not allowed.
            SetCalendarType(StartDateTime.Date == EndDateTime.Date || !CanChoosePeriod);

            StartDateTime = tmpStartSelected;

            // In one-day mode the end date stays at MinValue, so only a start date is carried into
            // the calendar.
            if(!calendarView.IsCalendarTypeOneDay)
            {
                EndDateTime = tmpEndSelected;
            }           

            calendarView.SetDate(StartDateTime);
            calendarView.SetEndDate(EndDateTime);

            // Falls back to today when no start date has been chosen in the calendar pager.
            calendarView.SetZeroDate(CalendarPagerAdapter.SelectedStartDate == DateTime.MinValue ? DateTime.Today : CalendarPagerAdapter.SelectedStartDate);

            calendarTypeRadioGroup.Visibility = CanChoosePeriod ? ViewStates.Visible : ViewStates.Gone;
        }

        private void SetBreakTimeInit()
        {
            breakLengthTime = BreakLengthTime;
            breakLengthPickerView.Text = MidaTo.Shared.Helpers.TimeHelper.DisplayFormat(breakLengthTime);
        }

        /// <summary>
        /// Fills both time fields, replacing a time only when the caller passed exactly zero; a
        /// null time is not equal to zero, so it stays null and the field shows the hint.
        /// </summary>
        private void SetFromToTimeInit()
        {
            double totalHoursToWork = 0d;

            DayOfWeek day = StartDateTime.DayOfWeek;

            TimeSpan fromTimeSpan = (FromTimeSpan.HasValue ? FromTimeSpan.Value : TimeSpan.Zero);
            TimeSpan toTimeSpan = (ToTimeSpan.HasValue ? ToTimeSpan.Value : TimeSpan.Zero);

            if (UseSuggestions)
            {
                // The cache may change the day and all three values through ref; its suggested
                // from/to only take effect through the zero checks below.
                SuggestionCache.Instance.GetTimeSpanForDay(ref day, ref fromTimeSpan, ref toTimeSpan, ref totalHoursToWork);
            }

            hoursFromEditText.Hint = LocalizationManager.Translate("NotSet");
            if (this.FromTimeSpan == TimeSpan.Zero)
            {
                this.FromTimeSpan = fromTimeSpan;
            }
            hoursFromEditText.Text = this.FromTimeSpan != null ? MidaTo.Shared.Helpers.TimeHelper.DisplayTimeFormat(this.FromTimeSpan.Value) : string.Empty;

            if (this.ToTimeSpan == TimeSpan.Zero)
            {
                this.ToTimeSpan = toTimeSpan;
            }
            hoursToEditText.Hint = LocalizationManager.Translate("NotSet");
            // The from field uses DisplayTimeFormat while the to field uses
            // DisplayTimeFormatTotalHours.
            if (this.ToTimeSpan != null)
            {
                hoursToEditText.Text = MidaTo.Shared.Helpers.TimeHelper.DisplayTimeFormatTotalHours(ToTimeSpan.Value);
            }
            else
            {
                hoursToEditText.Text = string.Empty;
            }

            // In range mode the from slot carries the daily amount, so it seeds hoursPerDay; Save
            // sends hoursPerDay back in the same slot.
            if (!IsCalendarTypeOneDay && FromTimeSpan != null)
            {
                hoursPerDay = FromTimeSpan.Value;
                hoursPerDayAmountTextView.Text = MidaTo.Shared.Helpers.TimeHelper.DisplayTimeRegistrationFormat(hoursPerDay);
            }

            if (IsCalendarTypeOneDay && FocusOnTime)
            {
                FocusOn = RegistrationTimePageFocus.From;
                // Focus is delayed by 100 ms so that the soft keyboard is requested after the view
                // has been laid out.
                hoursFromEditText.PostDelayed(() => AddFocusToEditText(hoursFromEditText), 100);
            }
        }

        private void CalculateTotalInit()
        {
            if (IsCalendarTypeOneDay)
            {
                CalculateTotalHours();
            }
            else
            {
                CalculateTotalDays();
            }
        }

        protected override void AssignEvents()
        {
            oneDayRadio.Click += CalendarTypeRadioButtonClick;
            periodRadio.Click += CalendarTypeRadioButtonClick;
            calendarView.DateSelected += CalendarViewOnDateStartSelected;
            calendarView.DateEndSelected += CalendarViewOnDateEndSelected;
            calendarView.GridChangedToMonths += CalendarViewGridChangedToMonths;
            hoursToEditText.AfterTextChanged += HoursEditTextAfterTextChanged;
            hoursFromEditText.AfterTextChanged += HoursEditTextAfterTextChanged;
            hoursPerDayLayout.Click += HoursPerDayLayoutOnClick;
            hoursPerDayAmountTextView.Click += HoursPerDayLayoutOnClick;
            saveButton.Click += SaveButtonOnClick;

            cancelButton.Click += CancelButtonOnClick;

            hoursToEditText.EditorAction += TextViewOnEditorAction;
            hoursFromEditText.EditorAction += TextViewOnEditorAction;

            includeWeekendsCheckBox.CheckedChange += IncludeWeekendsCheckBox_CheckedChange;

            breakLengthSection.Click += BreakLengthSection_Click;
        }


        protected override void UnassignEvents()
        {
            oneDayRadio.Click -= CalendarTypeRadioButtonClick;
            periodRadio.Click -= CalendarTypeRadioButtonClick;
            calendarView.DateSelected -= CalendarViewOnDateStartSelected;
            calendarView.DateEndSelected -= CalendarViewOnDateEndSelected;
            calendarView.GridChangedToMonths -= CalendarViewGridChangedToMonths;
            hoursFromEditText.AfterTextChanged -= HoursEditTextAfterTextChanged;
            hoursToEditText.AfterTextChanged -= HoursEditTextAfterTextChanged;
            hoursPerDayLayout.Click -= HoursPerDayLayoutOnClick;
            hoursPerDayAmountTextView.Click -= HoursPerDayLayoutOnClick;
            saveButton.Click -= SaveButtonOnClick;

            cancelButton.Click -= CancelButtonOnClick;

            hoursToEditText.EditorAction -= TextViewOnEditorAction;
            hoursFromEditText.EditorAction -= TextViewOnEditorAction;

            includeWeekendsCheckBox.CheckedChange -= IncludeWeekendsCheckBox_CheckedChange;

            breakLengthSection.Click -= BreakLengthSection_Click;
        }


        protected void IncludeWeekendsCheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CalculateTotalDays();
        }

        private void BreakLengthSection_Click(object sender, EventArgs e)
        {
            HideSoftInput();
            RequestBreakLength();
        }

        private void RequestBreakLength()
        {
            // If the cache returns no list, the popup stays null and the next click tries the load
            // again.
            if (breakSelectPopup == null)
            {
                breaksCollection = new ObservableCollection<WorkhourDayBreak>();
                SuggestionCache.Instance.GetBreaks(ref breaksCollection);

                if (breaksCollection == null)
                {
                    return;
                }

                breakSelectPopup = new SelectorListPopup(this.Activity);

                breakSelectPopup.Adapter = new BreakSelectAdapter(this.Activity, breaksCollection);

                // A manual pick locks out automatic break updates, shows the break's name rather
                // than a formatted time, and recomputes the one-day total.
                breakSelectPopup.ItemSelected = (position) =>
                {
                    this.breakRecalculationLocked = true;
                    this.breakLengthPickerView.Text = breaksCollection[position].Name;

                    this.breakLengthTime = breaksCollection[position].Value;
                    this.CalculateTotalHours();
                };
            }

            // Before every showing, the adapter receives the current break length so the list can
            // reflect it.
            breakSelectPopup.Adapter.SelectedTime = breakLengthTime;

            breakSelectPopup.Initialize();

            breakSelectPopup.ShowAsDropDown(MainPage.MenuView, 0, 0);
        }

        private void TextViewOnEditorAction(object sender, TextView.EditorActionEventArgs editorActionEventArgs)
        {
            // Only the Next and Done keys act; any other editor action is ignored.
            if ((editorActionEventArgs.ActionId == global::Android.Views.InputMethods.ImeAction.Next
                || editorActionEventArgs.ActionId == global::Android.Views.InputMethods.ImeAction.Done ) == false)
            {
                return;
            }

            // From the from field, Next or Done validates it and moves to the to field; from the
            // to field it validates and hides the keyboard only when the entry was valid.
            if(sender == hoursFromEditText)
            {
                OnFocusClick(hoursToEditText);
            }
            else
            {
                if (OnFocusClick())
                {
                    HideSoftInput();
                }
            }

        }

        /// <summary>
        /// Counts selected days inclusively. For example, Friday to Monday gives 4 with weekends
        /// included (3 days apart plus 1) and 2 with them excluded (Friday and Monday).
        /// </summary>
        private void CalculateTotalDays()
        {
            int totalDays = 0;

            // With no start date the count stays 0; with a start date but no end date it counts
            // that single day, or 0 when it falls on a weekend and weekends are excluded.
            if (StartDateTime != DateTime.MinValue)
            {
                if (EndDateTime != DateTime.MinValue)
                {
                    if (!includeWeekendsCheckBox.Checked)
                    {
                        for (DateTime currentDateTime = StartDateTime; currentDateTime <= EndDateTime; currentDateTime = currentDateTime.AddDays(1))
                        {
                            if (currentDateTime.DayOfWeek != DayOfWeek.Sunday && currentDateTime.DayOfWeek != DayOfWeek.Saturday)
                            {
                                totalDays++;
                            }
                        }
                    }
                    else
                    {
                        // Math.Abs keeps the count positive even if the end date precedes the
                        // start.
                        totalDays = Math.Abs(EndDateTime.Subtract(StartDateTime).Days) + 1;
                    }
                }
                else
                {
                    if (!includeWeekendsCheckBox.Checked)
                    {
                        if (StartDateTime.DayOfWeek != DayOfWeek.Sunday && StartDateTime.DayOfWeek != DayOfWeek.Saturday)
                        {
                            totalDays = 1;
                        }
                    }
                    else
                    {
                        totalDays = 1;
                    }
                }
            }

			totalTextView.Text = string.Format(LocalizationManager.Translate("CalendarTotalDays"), totalDays.ToString());
        }

        /// <summary>
        /// A missing from or to time shows a zero total and leaves sum unchanged.
        /// </summary>
        private void CalculateTotalHours()
        {
            if (FromTimeSpan == null || ToTimeSpan == null)
            {
				totalTextView.Text = String.Format(LocalizationManager.Translate("CalendarTotalHours"), MidaTo.Shared.Helpers.TimeHelper.DisplayTimeRegistrationFormat(TimeSpan.Zero));
                return;
            }

            TimeSpan? to = ToTimeSpan;

            // An end at or before the start is read as running past midnight: from 22:00 to 06:00
            // becomes 22:00 to 30:00, which gives 8 hours. A zero start is excluded, so 00:00 to
            // 00:00 yields 0 rather than 24 hours.
            if(ToTimeSpan.Value <= FromTimeSpan.Value && FromTimeSpan.Value != TimeSpan.Zero)
            {
                to = ToTimeSpan.Value.Add(new TimeSpan(1,0,0,0));
            }

            sum = to.Value.Subtract(FromTimeSpan.Value);
            // Any difference that is still negative is moved forward by one day.
            if (sum < TimeSpan.Zero)
            {
                sum = sum.Add(new TimeSpan(1, 0, 0, 0));
            }

            // The break can push the total below zero, for example a 1 hour span with a 90 minute
            // break gives minus 30 minutes, which Save refuses.
            if (this.UseBreak && breakLengthTime.TotalMinutes > 0)
            {
                sum = sum.Subtract(breakLengthTime);
            }

			totalTextView.Text = String.Format(LocalizationManager.Translate("CalendarTotalHours"), MidaTo.Shared.Helpers.TimeHelper.DisplayTimeRegistrationFormat(sum));
        }

        /// <summary>
        /// Switches the sections: one-day mode shows the time fields and, when UseBreak is set, the
        /// break row, while range mode shows weekends and hours per day.
        /// </summary>
        public void SetPeriodCalendarType(bool oneDay)
        {
            if (oneDay && this.UseBreak)
            {
                breakLengthSection.Visibility = ViewStates.Visible;
            }
            else
            {
                breakLengthSection.Visibility = ViewStates.Gone;
                // Hiding the break row also zeroes the break used, so it cannot reduce totals or
                // reach the saved result.
                breakLengthTime = TimeSpan.Zero;
            }

            includeWeekendsLayout.Visibility = oneDay ? ViewStates.Gone : ViewStates.Visible;
            hoursPerDayLayout.Visibility = oneDay ? ViewStates.Gone : ViewStates.Visible;
            hoursTypingLayout.Visibility = oneDay ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Caps typed length at five characters when a colon sits at index 2 ("08:300" becomes
        /// "08:30") and at four otherwise ("08300" becomes "0830").
        /// </summary>
        private static void HoursEditTextAfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            var editText = (MidaToEditText)sender;

            string text = editText.Text;

            // Texts shorter than four characters are never trimmed, which also keeps the text[2]
            // lookup in range.
            if (text.Length < 4)
            {
                return;
            }

            if ((e.Editable.Length() > 5 && text[2] == ':') ||
            (e.Editable.Length() > 4 && text[2] != ':'))
            {
                // Assigning Text fires this handler again, but the trimmed text is within the
                // limit, so it does not trim twice.
                editText.Text = text.Remove(text.Length - 1);
            }
        }

        #region TouchEvents
        //Hiding soft keyboard when touching other objects at layout
        public bool OnTouch(View v, MotionEvent e)
        {
            // Only the finger-down event is acted on; other events return false and pass through.
            if (e.Action != MotionEventActions.Down)
            {
                return false;
            }

            if (v is EditText)
            {
                // Touching the field that already has focus is left to default handling, so the
                // cursor can still be placed within it.
                if (FocusOn == RegistrationTimePageFocus.From && (MidaToEditText)v == hoursFromEditText
                    || FocusOn == RegistrationTimePageFocus.To && (MidaToEditText)v == hoursToEditText)
                {
                    return false;
                }

                // Touching the other field first validates the current one, then moves focus, and
                // consumes the event.
                OnFocusClick((MidaToEditText)v);
                return true;
            }

            HideSoftInput(v);

            // The touch is consumed for every view except a ScrollView, so scrolling keeps
            // working.
            return !(v is ScrollView);
        }

        /// <summary>
        /// Commits the focused time field and ignores the result, then clears FocusOn and hides the
        /// keyboard through the root view's window token.
        /// </summary>
        private void HideSoftInput(View inputView = null)
        {
            OnFocusClick();

            FocusOn = RegistrationTimePageFocus.None;

            if (inputView == null)
            {
                inputView = this.Activity.Window.CurrentFocus;
            }

            if (inputView != null)
            {
                var inputMethodManager = (InputMethodManager) Application.Context.GetSystemService(Context.InputMethodService);

                if (inputMethodManager.IsActive)
                {
                    inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);
                }

                view.ClearFocus();
            }

            // Focus is parked on the cancel button so that neither time field gets it back
            // automatically.
            cancelButton.Focusable = true;
            cancelButton.FocusableInTouchMode = true;
            cancelButton.RequestFocus();
        }

        /// <summary>
        /// Validates the field named by FocusOn before focus moves: empty text nulls that time and
        /// refreshes the total, while unparseable text refocuses the field, shows an alert and
        /// returns false so the caller stops.
        /// </summary>
        private bool OnFocusClick(MidaToEditText textField = null)
        {
            if (FocusOn != RegistrationTimePageFocus.None && FocusOn != RegistrationTimePageFocus.Break)
            {
                // Any value other than From at this point is treated as the to field.
                MidaToEditText currentFocus = (FocusOn == RegistrationTimePageFocus.From) ? hoursFromEditText : hoursToEditText;

                // Missing time is cleared
                if (string.IsNullOrWhiteSpace(currentFocus.Text))
                {
                    if (currentFocus == hoursFromEditText)
                    {
                        FromTimeSpan = null;
                    }
                    else
                    {
                        ToTimeSpan = null;
                    }

                    CalculateTotalHours();
                }
                // Time is incorrect
                else if (!ConvertStringToDatetime(currentFocus))
                {
                    AddFocusToEditText(currentFocus);
                    AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("AlertKeyboardTimeParsingError"), LocalizationManager.Translate("Ok"), null, false);

                    return false;
                }
            }


            // Only when a target is given does FocusOn move; called with no argument, this acts as
            // a pure commit of the current field.
            if (textField != null)
            {
                if (textField == hoursFromEditText)
                {
                    FocusOn = RegistrationTimePageFocus.From;
                }
                if (textField == hoursToEditText)
                {
                    FocusOn = RegistrationTimePageFocus.To;
                }

                textField.RequestFocus();
            }

            return true;
        }

        /// <summary>
        /// Parses the field with its colons removed, so "8:30" and "830" reach the helper as the
        /// same string, then rewrites the field in the helper's format and stores the time.
        /// </summary>
        private bool ConvertStringToDatetime(EditText textField)
        {
            string stringTimes = textField.Text.Replace(":", "");


            TimeSpan _24h = new TimeSpan(1, 0, 0, 0);
            bool isValidTime = true;
            TimeSpan? timespan = HourStringHelper.ConvertStringToDatetime(stringTimes);

            // An unparseable entry empties the field and nulls its time; the total is still
            // recomputed below before false is returned.
            if (timespan == null)
            {
                textField.Text = "";

                if (textField == hoursFromEditText)
                {
                    FromTimeSpan = null;
                }
                else
                {
                    ToTimeSpan = null;
                }

                isValidTime = false;
            }
            else
            {
                textField.Text = HourStringHelper.TimespanToTimeStringFormat(timespan.Value);

                // A value of exactly 24 hours shows as "00:00" and is stored as zero in the from
                // field, but is kept as "24:00" and one full day in the to field.
                if (timespan == _24h)
                {
                    textField.Text = textField == hoursFromEditText ? "00:00" : "24:00";
                }

                if (textField == hoursFromEditText)
                {
                    this.FromTimeSpan = (timespan == _24h) ? TimeSpan.Zero : timespan.Value;
                }
                else
                {
                    this.ToTimeSpan = timespan.Value;
                }
            }

            // Each valid edit lets the callback suggest a break for that time and side, unless the
            // user has already picked a break by hand; SetBreakTimeInit then applies and displays
            // the suggestion.
            if (AutoBreakCallback != null && timespan != null && !this.breakRecalculationLocked)
            {
                if (textField == hoursFromEditText)
                {
                    this.BreakLengthTime = AutoBreakCallback(timespan.Value, RegistrationTimePageFocus.From);
                }
                else if (textField == hoursToEditText)
                {
                    this.BreakLengthTime = AutoBreakCallback(timespan.Value, RegistrationTimePageFocus.To);
                }

                this.SetBreakTimeInit();
            }

            CalculateTotalHours();

            return isValidTime;
        }

        /// <summary>
        /// Clears focus from any other focused view first, then forces the soft keyboard open for
        /// the given field.
        /// </summary>
        private void AddFocusToEditText(EditText editText)
        {
            View currentFocusView = this.Activity.Window.CurrentFocus;

            if (currentFocusView != null && currentFocusView != editText && currentFocusView.IsFocused)
            {
                currentFocusView.ClearFocus();
            }

            if (!editText.IsFocused)
            {
                editText.RequestFocus();
            }

            var imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            imm.ShowSoftInput(editText, ShowFlags.Forced);
        }
        #endregion

        private void CalendarTypeRadioButtonClick(object sender, EventArgs e)
        {
            HideSoftInput();

            // The clicked radio's Id chooses the mode, and SetCalendarType then clears both
            // selected dates.
            SetCalendarType(((RadioButton)sender).Id == oneDayRadio.Id);
        }

        /// <summary>
        /// Shared by the radio clicks and the initial setup; it resets the dates to MinValue, so
        /// callers that need the previous dates must save them first.
        /// </summary>
        private void SetCalendarType(bool oneDay)
        {
            if (oneDay)
            {
                oneDayRadio.Checked = true;
            }
            else
            {
                periodRadio.Checked = true;
            }
            calendarView.SetCalendarType(oneDay);
            calendarView.SetCalendarRegistrationType(true);

            IsCalendarTypeOneDay = oneDay;
            StartDateTime = DateTime.MinValue;
            EndDateTime = DateTime.MinValue;

            // While the calendar shows months, the section layout is left alone, and
            // CalendarViewGridChangedToMonths applies it when days are shown again.
            if (!calendarView.IsMonthsView)
            {
                SetPeriodCalendarType(oneDay);
            }

            CalculateTotalInit();
        }

        private void HoursPerDayLayoutOnClick(object sender, EventArgs e)
        {
            timePicker.UpdateTime(hoursPerDay.Hours, hoursPerDay.Minutes);
            timePicker.SetTitle(string.Empty);
            timePicker.Show();
        }

        /// <summary>
        /// Stores the chosen hours and minutes as the daily amount for range mode.
        /// </summary>
        public void OnTimeSet(TimePicker timePickerView, int hourOfDay, int minute)
        {
            // Google's onTimeSet may be called on dialog display
            if (!timePickerView.IsShown)
            {
                return;
            }

            hoursPerDay = new TimeSpan(hourOfDay, minute, 0);
            hoursPerDayAmountTextView.Text = MidaTo.Shared.Helpers.TimeHelper.DisplayTimeRegistrationFormat(hoursPerDay);
        }



        #region CalendarEvents
        /// <summary>
        /// The month grid hides every input section and the save row and shows only cancel;
        /// returning to days restores the layout for the current mode.
        /// </summary>
        private void CalendarViewGridChangedToMonths(object sender, bool monthsView)
        {
            HideSoftInput();
            if (monthsView)
            {
                includeWeekendsLayout.Visibility = ViewStates.Gone;
                hoursPerDayLayout.Visibility = ViewStates.Gone;
                hoursTypingLayout.Visibility = ViewStates.Gone;
                totalAndSaveButtonLayout.Visibility = ViewStates.Gone;
                cancelButtonLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                SetPeriodCalendarType(IsCalendarTypeOneDay);
                totalAndSaveButtonLayout.Visibility = ViewStates.Visible;
                cancelButtonLayout.Visibility = ViewStates.Gone;
            }
        }

        private void CalendarViewOnDateEndSelected(object sender, DateTime e)
        {
            HideSoftInput();

            EndDateTime = e;

            CalculateTotalInit();
        }

        private void CalendarViewOnDateStartSelected(object sender, DateTime e)
        {
            HideSoftInput();

            // A new start date clears the end date, so a range must be picked again from its
            // start.
            StartDateTime = e;
            EndDateTime = DateTime.MinValue;

            // In one-day mode the callback can replace the times and the break for the newly
            // chosen day; null times are passed in as zero, so both are non-null afterwards.
            if (oneDayRadio.Checked && DayChangedCallback != null)
            {
                TimeSpan breakLength;

                TimeSpan fromLocal = this.FromTimeSpan ?? TimeSpan.Zero;
                TimeSpan toLocal = this.ToTimeSpan ?? TimeSpan.Zero;
                breakLength = this.BreakLengthTime;

                this.DayChangedCallback(this.StartDateTime, ref fromLocal, ref toLocal, ref breakLength);
                this.FromTimeSpan = fromLocal;
                this.ToTimeSpan = toLocal;
                this.BreakLengthTime = breakLength;
                this.hoursFromEditText.Text = MidaTo.Shared.Helpers.TimeHelper.DisplayTimeFormat(FromTimeSpan.Value);
                this.hoursToEditText.Text = MidaTo.Shared.Helpers.TimeHelper.DisplayTimeFormatTotalHours(ToTimeSpan.Value);
                // Copies the callback's break into the break used for totals and updates its
                // display.
                SetBreakTimeInit();
            }

            CalculateTotalInit();
        }
        #endregion

        /// <summary>
        /// Checks, in order: a start date, an end date in range mode, the focused field (which may
        /// show its own alert), the required times, a daily amount when an end date is set, and a
        /// non-negative one-day total.
        /// </summary>
        private void SaveButtonOnClick(object sender, EventArgs e)
        {
            if (StartDateTime == DateTime.MinValue)
            {
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate(IsCalendarTypeOneDay ? "PleaseSelectDate" : "PleaseSelectStartDate"), LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            if (EndDateTime == DateTime.MinValue && !IsCalendarTypeOneDay)
            {
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("PleaseSelectEndDate"), LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            if (!OnFocusClick())
            {
                return;
            }

            if (FromTimeSpan == null || (ToTimeSpan == null && IsCalendarTypeOneDay))
            {
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("FillMissingInformation"), LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            if (EndDateTime > DateTime.MinValue && hoursPerDay == TimeSpan.Zero)
            {
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("MissedHoursPerDay"), LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            if (sum.TotalMinutes < 0)
            {
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("WHError44"), LocalizationManager.Translate("Ok"), null, false);
                return;
            }

            if (ResultPeriodWithTimeCallback != null)
            {
                TimeSpan? breakLength = null;
                if (this.UseBreak)
                {
                    breakLength = this.breakLengthTime;
                }

                // A missing time is sent as minus one second, matching the marker that Initialize
                // stores in its snapshot.
                TimeSpan? fromLocal = TimeSpan.FromSeconds(-1);
                if (FromTimeSpan != default(TimeSpan?))
                {
                    fromLocal = FromTimeSpan.Value;
                }

                TimeSpan? toLocal = TimeSpan.FromSeconds(-1);
                if (ToTimeSpan != default(TimeSpan?))
                {
                    toLocal = ToTimeSpan.Value;
                }

                // The third argument is the from time in one-day mode and hoursPerDay in range
                // mode; the break is null whenever UseBreak is off.
                ResultPeriodWithTimeCallback(StartDateTime, EndDateTime, oneDayRadio.Checked ? fromLocal.Value : hoursPerDay,
                    toLocal.Value, oneDayRadio.Checked, includeWeekendsCheckBox.Checked, breakLength);
            }

            // The auto-break callback is dropped on every exit path so that it is not called once
            // the page has been left.
            AutoBreakCallback = null;

            NavigationManager.Backward(false, 1);
        }

        /// <summary>
        /// Going back reports the starting snapshot rather than the edits, so the caller ends up
        /// with the values the page opened with.
        /// </summary>
        public override System.Threading.Tasks.Task<bool> Backward(bool showCancelDialog = true)
        {
            this.AutoBreakCallback = null;

            if (ResultPeriodWithTimeCallback != null)
            {
                TimeSpan? breakLength = null;
                if (this.UseBreak)
                {
                    breakLength = this.breakLength;
                }

                ResultPeriodWithTimeCallback(startDay, endDay, isOneDay ? fromTime : hrPerDay, toTime, isOneDay, includeWeekendsValue, breakLength);
            }

            // false is passed so the base does not show a cancel confirmation.
            return base.Backward(false);
        }

        /// <summary>
        /// Works like Backward: it reports the starting snapshot, then also hides the keyboard
        /// before leaving the page.
        /// </summary>
        private void CancelButtonOnClick(object sender, EventArgs e)
        {
            AutoBreakCallback = null;

            if (ResultPeriodWithTimeCallback != null)
            {
                TimeSpan? breakLength = null;
                if (this.UseBreak)
                {
                    breakLength = this.breakLength;
                }

                ResultPeriodWithTimeCallback(startDay, endDay, isOneDay ? fromTime : hrPerDay, toTime, isOneDay, includeWeekendsValue,  breakLength);
            }

            HideSoftInput();
            NavigationManager.Backward(false, 1);
        }
    }
}
