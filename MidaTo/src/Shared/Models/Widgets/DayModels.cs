/*
 * Day models for the widget charts: each subclass of DayBase stores one day's date and one
 * measured value, and setting either of them fills the display strings that views bind to. Setting
 * Date builds a short date label and a three-letter weekday from the culture in Settings. Setting
 * the value property builds AmountName from the number and a short unit text from
 * ViewModelBase.StringService. Amount returns that value as a double through IDay, so the three
 * kinds can be handled alike.
 */
using System;

using Newtonsoft.Json;

using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets
{    
    public class DayBase : BindableBase
    {
        /// <summary>
        /// Backing field for Date; writing it directly skips the label rebuild that the Date setter
        /// does.
        /// </summary>
        protected DateTime date;

        [JsonProperty("Date")]
        public DateTime Date
        {
            get
            {
                return this.date;
            }

            set
            {
                this.date = value;
                // The format "MMMMM" yields the full month name in the settings culture, which is
                // cut to three letters below.
                string month = this.date.ToString(format: "MMMMM", provider: MidaTo.Shared.Settings.Instance.Culture);
                // Swedish culture gets no dot after the day number; every other culture gets one.
                string space = MidaTo.Shared.Settings.Instance.Culture.Name.ToLower().Equals("sv-se") ? string.Empty : ".";
                // The cut length is clamped so Substring does not throw for a month name shorter
                // than three characters.
                int scopeLength = (month.Length < 3 ? month.Length : 3);
                // Example: the 5th of March in an English culture gives "5. Mar"; in sv-SE the dot
                // is left out, giving "5 " followed by the month's first three letters.
                this.DayName = string.Format("{0}{2} {1}", this.date.Day, month.Substring(0, scopeLength), space);
                
                string weekday = this.date.GetDayName();
                scopeLength = (weekday.Length < 3 ? weekday.Length : 3);
                // The weekday label is the first three characters of the day name, or the whole
                // name if it is shorter.
                this.WeekDayName = this.date.GetDayName().Substring(0, scopeLength);
            }
        }

        protected string dayName;

        [JsonIgnore]
        public string DayName 
        {
            get
            {
                return this.dayName;
            }
            set
            {
                this.dayName = value;
                this.OnPropertyChanged("DayName");
            }
        }

        /// <summary>
        /// DayOfWeek is stored on its own; the Date setter does not fill it.
        /// </summary>
        protected int dayOfWeek;

        public int DayOfWeek
        {
            get
            {
                return this.dayOfWeek;
            }

            set
            {
                this.SetProperty(ref this.dayOfWeek, value);
            }
        }

        protected string weekDayName;

        public string WeekDayName
        {
            get
            {
                return this.weekDayName;
            }

            set
            {
                this.weekDayName = value;
                this.OnPropertyChanged("WeekDayName");
            }
        }

        protected string amountName;

        [JsonIgnore]
        public string AmountName
        {
            get
            {
                return this.amountName;
            }

            set
            {
                this.amountName = value;
                this.OnPropertyChanged("AmountName");
            }
        }

        /// <summary>
        /// Set to true on the padding days that the widgets' InsertRange methods add when fewer
        /// days arrive than the window holds.
        /// </summary>
        protected bool isEmpty;

        [JsonIgnore]
        public bool IsEmpty
        {
            get
            {
                return this.isEmpty;
            }

            set
            {
                this.isEmpty = value;
                this.OnPropertyChanged("IsEmpty");
            }
        }
    }
    
    public class DayWorkHour : DayBase, IDay
    {
        private double hours;

        public double Amount
        {
            get
            {
                return this.Hours;
            }
        }

        [JsonProperty("Hours")]
        public double Hours
        {
            get
            {
                return this.hours;
            }

            set
            {
                this.hours = value;
                // Example: Hours 7.5 gives "7.5" followed by the H_Short text, with the number
                // formatted by the current culture.
                this.AmountName = string.Format("{0}{1}", this.hours, ViewModelBase.StringService.H_Short);
            }
        }
    }

    public class DayFormImage : DayBase, IDay
    {
        int totalFormsAndImagesRegistered;

        public double Amount
        {
            get
            {
                // Amount returns the registered count widened to double.
                return this.totalFormsAndImagesRegistered;
            }
        }

        [JsonProperty("TotalFomsAndImagesRegistred")]
        public int TotalFomsAndImagesRegistred
        {
            get
            {
                return this.totalFormsAndImagesRegistered;
            }

            set
            {
                this.totalFormsAndImagesRegistered = value;
                // Example: a count of 3 gives "3" followed by the R_Short text.
                this.AmountName = string.Format("{0}{1}", this.totalFormsAndImagesRegistered, ViewModelBase.StringService.R_Short);
            }
        }
    }

    public class DayTool : DayBase, IDay
    {
        double movements;

        public double Amount
        {
            get
            {
                return this.movements;
            }
        }

        [JsonProperty("Movements")]
        public double Movements
        {
            get
            {
                return this.movements;
            }

            set
            {
                this.movements = value;
                // The movement count is shown followed by the M_Short text.
                this.AmountName = string.Format("{0}{1}", this.movements, ViewModelBase.StringService.M_Short);
            }
        }
    }
}
