// Stand-in for the Android platform (Xamarin.Android binding): Android.App.TimePickerDialog and DatePickerDialog:
// alert dialogs holding a TimePicker or DatePicker, whose positive button reports the time or date set.
using System;
using Android.Content;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// A dialog to pick a time.
    /// </summary>
    public partial class TimePickerDialog : AlertDialog, IDialogInterfaceOnClickListener
    {
        /// <summary>
        /// Told the time the user set.
        /// </summary>
        public partial interface IOnTimeSetListener : Android.Runtime.IJavaObject
        {
            /// <summary>The user set a time.</summary>
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }

        /// <summary>
        /// Arguments of the TimeSet event.
        /// </summary>
        public partial class TimeSetEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public TimeSetEventArgs(TimePicker timePicker, int hourOfDay, int minute)
            {
                TimePicker = timePicker;
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            /// <summary>The picker.</summary>
            public TimePicker TimePicker { get; }

            /// <summary>The hour of day.</summary>
            public int HourOfDay { get; }

            /// <summary>The minute.</summary>
            public int Minute { get; }
        }

        private readonly IOnTimeSetListener listener;
        private readonly TimePicker picker;

        /// <summary>Creates the dialog.</summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView)
            : this(context, 0, listener, hourOfDay, minute, is24HourView)
        {
        }

        /// <summary>Creates the dialog with a theme.</summary>
        public TimePickerDialog(Context context, int themeResId, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView)
            : base(context, themeResId)
        {
            this.listener = listener;
            picker = new TimePicker(context);
            picker.SetIs24HourView(new Java.Lang.Boolean(is24HourView));
            picker.Hour = hourOfDay;
            picker.Minute = minute;
            SetView(picker);
            SetButton((int)DialogButtonType.Positive, "OK", this);
            SetButton((int)DialogButtonType.Negative, "Cancel", this);
        }

        /// <summary>Creates the dialog with a handler of the TimeSet event.</summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
            : this(context, 0, callBack, hourOfDay, minute, is24HourView)
        {
        }

        /// <summary>Creates the dialog with a theme and a handler of the TimeSet event.</summary>
        public TimePickerDialog(Context context, int theme, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
            : this(context, theme, (IOnTimeSetListener)null, hourOfDay, minute, is24HourView)
        {
            TimeSet += callBack;
        }

        /// <summary>Creates the dialog for a Java reference.</summary>
        protected TimePickerDialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>Raised when the user sets a time.</summary>
        public event EventHandler<TimeSetEventArgs> TimeSet;

        /// <summary>A button was clicked: the positive one reports the time.</summary>
        public virtual void OnClick(IDialogInterface dialog, int which)
        {
            if (which == (int)DialogButtonType.Positive && picker != null)
            {
                listener?.OnTimeSet(picker, picker.Hour, picker.Minute);
                TimeSet?.Invoke(this, new TimeSetEventArgs(picker, picker.Hour, picker.Minute));
            }
        }

        /// <summary>Sets the time shown.</summary>
        public virtual void UpdateTime(int hourOfDay, int minuteOfHour)
        {
            if (picker != null)
            {
                picker.Hour = hourOfDay;
                picker.Minute = minuteOfHour;
            }
        }
    }

    /// <summary>
    /// A dialog to pick a date.
    /// </summary>
    public partial class DatePickerDialog : AlertDialog, IDialogInterfaceOnClickListener
    {
        /// <summary>
        /// Told the date the user set.
        /// </summary>
        public partial interface IOnDateSetListener : Android.Runtime.IJavaObject
        {
            /// <summary>The user set a date (the month counts from 0).</summary>
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        /// <summary>
        /// Arguments of the DateSet event.
        /// </summary>
        public partial class DateSetEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth)
            {
                View = view;
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            /// <summary>The picker.</summary>
            public DatePicker View { get; }

            /// <summary>The year.</summary>
            public int Year { get; }

            /// <summary>The month, from 0.</summary>
            public int MonthOfYear { get; }

            /// <summary>The day of the month.</summary>
            public int DayOfMonth { get; }

            /// <summary>The date.</summary>
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }

        private readonly IOnDateSetListener listener;

        /// <summary>Creates the dialog.</summary>
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth)
            : this(context, 0, listener, year, month, dayOfMonth)
        {
        }

        /// <summary>Creates the dialog with a theme.</summary>
        public DatePickerDialog(Context context, int themeResId, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth)
            : base(context, themeResId)
        {
            this.listener = listener;
            DatePicker = new DatePicker(context);
            DatePicker.Init(year, monthOfYear, dayOfMonth, null);
            SetView(DatePicker);
            SetButton((int)DialogButtonType.Positive, "OK", this);
            SetButton((int)DialogButtonType.Negative, "Cancel", this);
        }

        /// <summary>Creates the dialog with a handler of the DateSet event.</summary>
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
            : this(context, 0, (IOnDateSetListener)null, year, monthOfYear, dayOfMonth)
        {
            DateSet += callBack;
        }

        /// <summary>Creates the dialog for a Java reference.</summary>
        protected DatePickerDialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The picker.</summary>
        public DatePicker DatePicker { get; }

        /// <summary>Raised when the user sets a date.</summary>
        public event EventHandler<DateSetEventArgs> DateSet;

        /// <summary>A button was clicked: the positive one reports the date.</summary>
        public virtual void OnClick(IDialogInterface dialog, int which)
        {
            if (which == (int)DialogButtonType.Positive && DatePicker != null)
            {
                listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth);
                DateSet?.Invoke(this, new DateSetEventArgs(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
            }
        }

        /// <summary>Sets the date shown.</summary>
        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            DatePicker?.UpdateDate(year, month, dayOfMonth);
        }
    }
}
