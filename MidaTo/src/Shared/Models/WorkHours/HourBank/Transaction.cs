/*
 * One hour bank transaction: the work hour registration it comes from, its date and time range,
 * project, subproject, wage output and signed amount of hours. Setting Amount sets Span. Setting
 * Span or Date raises notices for the two display strings, DisplaySpan and DisplayDate, which are
 * formatted again on each read.
 */
using System;

using Newtonsoft.Json;

using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Wage;

namespace MidaTo.Shared.Models.WorkHours.HourBank
{
    /// <summary>
    /// Description: Model of HourBank transaction. Which specifies - the ID of WorkHourItem, 
    /// Projcet, etc.
    /// </summary>
    public class Transaction : BindableBase
    {
        #region property WourhourId

        public int WourhourId { get; set; }

        #endregion

        #region property TransactionType

        public string TransactionType { get; set; }

        #endregion

        #region property Date

        DateTime date;

        public DateTime Date
        {
            get
            {
                return this.date;
            }

            set
            {
                this.SetProperty(ref this.date, value);
                OnPropertyChanged("DisplayDate");
            }
        }

        #endregion

        #region property TimeFrom

        public TimeSpan TimeFrom { get; set; }

        #endregion

        #region property TimeTo

        public TimeSpan TimeTo { get; set; }

        #endregion

        #region property Project

        public ProjectInner Project { get; set; }

        #endregion

        #region property SubProject

        public SubProject SubProject { get; set; }

        #endregion

        #region property Wage

        public global::MidaTo.Shared.Models.Wage.Output Wage { get; set; }
        #endregion

        #region property Amount

        private double amount;

        public double Amount
        {
            get
            {
                return amount;
            }

            set
            {
                // Span mirrors Amount in hours, so 2.5 becomes 2:30 and -2.5 becomes minus 2:30;
                // because Span is not serialized, it is rebuilt when JSON deserialization sets
                // Amount.
                SetProperty(ref amount, value);
                
                //FIX OPM-684
                Span = TimeSpan.FromHours(value);
            }
        }

        #endregion

        #region property Span

        private TimeSpan span;

        [JsonIgnore]
        public TimeSpan Span
        {
            get
            {       
                return span;
            }

            set
            {
                SetProperty(ref span, value);
                // DisplaySpan is computed from span and amount, so it is refreshed here.
                OnPropertyChanged("DisplaySpan");
            }
        }

        #endregion

        #region property DisplaySpan

        [JsonIgnore]
        public string DisplaySpan
        {
            get
            {
                string operationSymbol = "+";

                // The sign comes from Span but the digits come from the absolute Amount, so an
                // Amount of -2.5 gives "- " followed by 2.5 hours as formatted by TimeHelper.
                if (span < TimeSpan.Zero)
                {
                    operationSymbol = "-";
                }
                
                return string.Format("{0} {1}", operationSymbol, TimeHelper.DisplayTimeLettersFormat(TimeSpan.FromHours(Math.Abs(amount))));
            }
        }
        #endregion

        #region property DisplayDate

        public string DisplayDate
        {
            get
            {
                // The year is split into century and two-digit year: 2024 gives 20 and 24.
                int fstTwoDigits = this.date.Year / 100;
                int sndTwoDigits = this.date.Year - (fstTwoDigits * 100);

                // The result is the first three characters of the day name, a space, and then
                // day.month.year with two digits each; for 5 March 2024 the date part is
                // "05.03.24".
                return string.Format("{0} {1}", this.date.GetDayName().Substring(0, 3), string.Concat(String.Format("{0:00}", this.date.Day), ".", String.Format("{0:00}", this.date.Month), ".", String.Format("{0:00}", sndTwoDigits)));
            }
        }
        #endregion
    }
}
