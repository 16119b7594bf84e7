// Stand-in for the Android platform (Xamarin.Android binding): android.widget.NumberPicker,
// TimePicker and DatePicker. A time picker holds an hour and a minute NumberPicker, as the
// platform's spinner mode does.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A choice of a number within a range, optionally shown as texts.
    /// </summary>
    public partial class NumberPicker : LinearLayout
    {
        int value;
        string[] displayedValues;
        IOnValueChangeListener onValueChangedListener;

        /// <summary>Creates a number picker in the given context.</summary>
        public NumberPicker(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a number picker from the attributes of a layout XML element.</summary>
        public NumberPicker(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>The smallest value.</summary>
        public virtual int MinValue { get; set; }

        /// <summary>The largest value.</summary>
        public virtual int MaxValue { get; set; }

        /// <summary>The value, within MinValue and MaxValue.</summary>
        public virtual int Value
        {
            get => value;
            set
            {
                int old = this.value;
                this.value = Math.Max(MinValue, Math.Min(MaxValue, value));
                if (old != this.value)
                {
                    onValueChangedListener?.OnValueChange(this, old, this.value);
                    ValueChanged?.Invoke(this, new ValueChangeEventArgs(this, old, this.value));
                }
            }
        }

        /// <summary>The texts shown for the values, or null.</summary>
        public virtual string[] GetDisplayedValues()
        {
            return displayedValues;
        }

        /// <summary>Sets the texts shown for the values.</summary>
        public virtual void SetDisplayedValues(string[] displayedValues)
        {
            this.displayedValues = displayedValues;
        }

        /// <summary>Raised when the value changes.</summary>
        public event EventHandler<ValueChangeEventArgs> ValueChanged;

        /// <summary>Listener of value changes.</summary>
        public partial interface IOnValueChangeListener : IJavaObject
        {
            /// <summary>Called when the value changes.</summary>
            void OnValueChange(NumberPicker picker, int oldVal, int newVal);
        }

        /// <summary>Arguments of the ValueChanged event.</summary>
        public partial class ValueChangeEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public ValueChangeEventArgs(NumberPicker picker, int oldVal, int newVal)
            {
                Picker = picker;
                OldVal = oldVal;
                NewVal = newVal;
            }

            /// <summary>The picker.</summary>
            public NumberPicker Picker { get; }

            /// <summary>The old value.</summary>
            public int OldVal { get; }

            /// <summary>The new value.</summary>
            public int NewVal { get; }
        }
    }

    /// <summary>
    /// A choice of a time of day.
    /// </summary>
    public partial class TimePicker : FrameLayout
    {
        NumberPicker hourPicker;
        NumberPicker minutePicker;
        IOnTimeChangedListener onTimeChangedListener;

        /// <summary>Creates a time picker in the given context.</summary>
        public TimePicker(Context context)
            : base(context)
        {
            Build();
        }

        /// <summary>Creates a time picker from the attributes of a layout XML element.</summary>
        public TimePicker(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Build();
        }

        void Build()
        {
            var row = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
            hourPicker = new NumberPicker(Context) { Id = GenerateViewId(), MinValue = 0, MaxValue = 23 };
            minutePicker = new NumberPicker(Context) { Id = GenerateViewId(), MinValue = 0, MaxValue = 59 };
            hourPicker.ValueChanged += (sender, e) => TimeChangedInternal();
            minutePicker.ValueChanged += (sender, e) => TimeChangedInternal();
            row.AddView(hourPicker);
            row.AddView(minutePicker);
            AddView(row);
        }

        void TimeChangedInternal()
        {
            onTimeChangedListener?.OnTimeChanged(this, Hour, Minute);
            TimeChanged?.Invoke(this, new TimeChangedEventArgs(Hour, Minute));
        }

        /// <summary>The hour of day (0-23).</summary>
        public virtual int Hour
        {
            get => hourPicker.Value;
            set => hourPicker.Value = value;
        }

        /// <summary>The minute.</summary>
        public virtual int Minute
        {
            get => minutePicker.Value;
            set => minutePicker.Value = value;
        }

        /// <summary>The minute.</summary>
        public virtual Java.Lang.Integer CurrentMinute
        {
            get => new Java.Lang.Integer(Minute);
            set => Minute = value?.IntValue() ?? 0;
        }

        /// <summary>Whether the picker shows 24 hours.</summary>
        public virtual bool Is24HourView { get; private set; }

        /// <summary>Sets whether the picker shows 24 hours.</summary>
        public virtual void SetIs24HourView(Java.Lang.Boolean is24HourView)
        {
            Is24HourView = is24HourView != null && is24HourView.BooleanValue();
        }

        /// <summary>Raised when the time changes.</summary>
        public event EventHandler<TimeChangedEventArgs> TimeChanged;

        /// <summary>Listener of time changes.</summary>
        public partial interface IOnTimeChangedListener : IJavaObject
        {
            /// <summary>Called when the time changes.</summary>
            void OnTimeChanged(TimePicker view, int hourOfDay, int minute);
        }

        /// <summary>Arguments of the TimeChanged event.</summary>
        public partial class TimeChangedEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public TimeChangedEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            /// <summary>The hour of day.</summary>
            public int HourOfDay { get; }

            /// <summary>The minute.</summary>
            public int Minute { get; }
        }
    }

    /// <summary>
    /// A choice of a date.
    /// </summary>
    public partial class DatePicker : FrameLayout
    {
        IOnDateChangedListener onDateChangedListener;

        /// <summary>Creates a date picker in the given context.</summary>
        public DatePicker(Context context)
            : base(context)
        {
            Today();
        }

        /// <summary>Creates a date picker from the attributes of a layout XML element.</summary>
        public DatePicker(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Today();
        }

        void Today()
        {
            var now = DateTime.Now;
            Year = now.Year;
            Month = now.Month - 1;
            DayOfMonth = now.Day;
        }

        /// <summary>The year.</summary>
        public virtual int Year { get; private set; }

        /// <summary>The month (0-11).</summary>
        public virtual int Month { get; private set; }

        /// <summary>The day of the month.</summary>
        public virtual int DayOfMonth { get; private set; }

        /// <summary>The latest date, in milliseconds since 1970.</summary>
        public virtual long MaxDate { get; set; }

        /// <summary>Sets the date and the listener of date changes.</summary>
        public virtual void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener)
        {
            Year = year;
            Month = monthOfYear;
            DayOfMonth = dayOfMonth;
            this.onDateChangedListener = onDateChangedListener;
        }

        /// <summary>Sets the date and tells the listeners.</summary>
        public virtual void UpdateDate(int year, int month, int dayOfMonth)
        {
            if (year == Year && month == Month && dayOfMonth == DayOfMonth)
            {
                return;
            }
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
            onDateChangedListener?.OnDateChanged(this, year, month, dayOfMonth);
            DateChanged?.Invoke(this, new DateChangedEventArgs(year, month, dayOfMonth));
        }

        /// <summary>Raised when the date changes.</summary>
        public event EventHandler<DateChangedEventArgs> DateChanged;

        /// <summary>Listener of date changes.</summary>
        public partial interface IOnDateChangedListener : IJavaObject
        {
            /// <summary>Called when the date changes.</summary>
            void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }

        /// <summary>Arguments of the DateChanged event.</summary>
        public partial class DateChangedEventArgs : EventArgs
        {
            /// <summary>Creates the arguments.</summary>
            public DateChangedEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            /// <summary>The year.</summary>
            public int Year { get; }

            /// <summary>The month (0-11).</summary>
            public int MonthOfYear { get; }

            /// <summary>The day of the month.</summary>
            public int DayOfMonth { get; }
        }
    }
}
