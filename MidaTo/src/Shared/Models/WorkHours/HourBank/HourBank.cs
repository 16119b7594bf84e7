/*
 * Holds one user's hour bank view: the current Status, the Settings that bound it, the list of
 * Transactions, and the From/To date span they cover. Each property is set through SetProperty so
 * that bound views can follow changes. A new instance covers the month up to today and has an
 * empty transaction list.
 */
using System;
using System.Collections.Generic;

using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Wage;

namespace MidaTo.Shared.Models.WorkHours.HourBank
{
    /// <summary>
    /// Description: Model of HourBank. Which specifies - overall balance, 
    /// available deposit and withdrawal hours, and list of completed transactions
    /// </summary>
    public class HourBank : BindableBase
    {
        #region property Status

        private HourBankStatus status;

        public HourBankStatus Status
        {
            get
            {
                return status;
            }

            set
            {
                SetProperty(ref status, value);
            }
        }

        #endregion

        #region property HourBankSettings

        private HourBankSettings settings;

        public HourBankSettings Settings
        {
            get
            {
                return settings;
            }

            set
            {
                SetProperty(ref settings, value);
            }
        }

        #endregion

        #region property transactions

        private List<Transaction> transactions;

        public List<Transaction> Transactions
        {
            get
            {
                return transactions;
            }

            set
            {
                SetProperty(ref transactions, value);
            }
        }

        #endregion

        #region property from

        private DateTime from;

        public DateTime From
        {
            get
            {
                return from;
            }

            set
            {
                SetProperty(ref from, value);
            }
        }

        #endregion

        #region property to

        private DateTime to;

        public DateTime To
        {
            get
            {
                return to;
            }

            set
            {
                var fixedValue = value; //+ OPM-975
                // A To of DateTime.MinValue, the default date value, is replaced by the current
                // From, so the span collapses to a single day instead of ending before it starts.
                if (fixedValue == DateTime.MinValue)
                {
                    fixedValue = from;
                }
                SetProperty(ref to, fixedValue);
            }
        }

        #endregion

        public HourBank()
        {
            // SetDefaultSpan sets To while From is still the default value, which causes no
            // trouble because Today is never MinValue.
            this.SetDefaultSpan();
            this.transactions = new List<Transaction>();
        }

        /// <summary>
        /// Description: Sets the default start and end date in the object(LastMonth)
        /// </summary>
        public void SetDefaultSpan()
        {
            // To is set before From because From is derived from it: on 15 March, To is 15 March
            // and From is 15 February; on 31 March, AddMonths clamps From to the last day of
            // February.
            this.To = DateTime.Today;
            this.From = this.to.AddMonths(-1);
        }
    }
}
