/*
 * A form control that holds an optional date and an optional time; InitData fills them from a
 * saved control's metadata. Both Set overloads normalize their input: the date loses its time of
 * day, and the time loses days and fractions of a second. The DateTimeOption given to the
 * constructor decides which values Valid requires, and Equals and Clone carry both values.
 */
using System; 
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.Controls;

namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public class DateTimePickerFormControl: FormControlBase
    {
        private DateTime? dateValue;
        public DateTime? DateValue { 
            get 
            {
                return dateValue; 
            } 
            private set {
                dateValue = value;
            }
        }
        private TimeSpan? timeValue;
        public TimeSpan? TimeValue { 
            get {
                return timeValue; 
            } 
            private set {
                timeValue = value;
            }
        }
        /// <summary>
        /// Fixed at construction. It chooses whether Valid needs the date, the time, or both.
        /// </summary>
        private DateTimeOption pickerOption;
        public DateTimeOption PickerOption { 
            get 
            {
                return pickerOption;
            } 
        }


        public DateTimePickerFormControl(FormControlBase elem, DateTimeOption pickerOption): base(elem) 
        {
            this.pickerOption = pickerOption;
        }

        public override FormControlType ControlType 
        { 
            get 
            { 
                return FormControlType.Datetime;
            } 
        }

        public override void Init() {}

        public override void InitData(FormControlBase data, bool lockForEdit = false) 
        {
            // Base data is loaded first. Each value present in the metadata then goes through Set,
            // so stored values are normalized like user input, and absent values leave the current
            // ones untouched.
            base.InitData(data);

            var dateValue = data.MetaData.DateValue;
            var timeValue = data.MetaData.TimeValue;

            if (dateValue.HasValue) {
                this.Set(dateValue.Value);
            }

            if (timeValue.HasValue) {
                this.Set(timeValue.Value);
            }
        }

        public void Set(DateTime dateTime) 
        {
            // DateTime.MinValue marks an unset date and clears it. Any other value is cut to
            // midnight of its day, so a value at 14:30 becomes 00:00 of the same day.
            if (dateTime == DateTime.MinValue) {
                this.dateValue = null;
                return;
            }

            this.dateValue = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0); 
        }

        public void Set(TimeSpan time) 
        {
            // A negative span clears the time. Otherwise the span is rebuilt from its hours,
            // minutes and seconds, so 1.02:03:04.5 becomes 02:03:04.
            if (time >= TimeSpan.Zero) {
                this.TimeValue = new TimeSpan(time.Hours, time.Minutes, time.Seconds); 
                return;
            }

            this.TimeValue = null;
        }

        public override bool Valid() 
        {
            bool valid = false;

            // An option with no case here leaves valid false.
            switch (this.pickerOption)
            {
                case DateTimeOption.Date:
                    valid = this.DateValue.HasValue;
                    break;
                case DateTimeOption.Time:
                    valid = this.TimeValue.HasValue;
                    break; 
                case DateTimeOption.DateTime:
                    valid = this.DateValue.HasValue && this.TimeValue.HasValue;
                    break; 
            }

            return valid;
        }

        public override FormControlBase Clone()
        {
            return new DateTimePickerFormControl(this, this.pickerOption) {
                DateValue = this.DateValue,
                TimeValue = this.TimeValue,
                isParentSubmitted = this.isParentSubmitted
            };
        }   

        public override bool Equals(FormControlBase other) {
            if(base.Equals(other)) {
                DateTimePickerFormControl controlOther = other as DateTimePickerFormControl;

                if (this.DateValue != controlOther.DateValue) {
                    return false;
                }

                if (this.TimeValue != controlOther.TimeValue) {
                    return false;
                }
            }
            else {
                return false;
            }

            return true;
        }
    }
}
