/*
 * Holds a user's filter for machine remarks: an optional category, an optional machine, a date
 * range, and a selected period chosen from a prepared list, along with display strings for each.
 * Setting a category whose positive Id differs from the current machine's category drops the
 * machine, so the pair stays consistent. Clone and the SetBackup/RestoreBackup pair let a filter
 * be edited and then reverted, rebuilding machine, category and period as fresh objects. None of
 * these properties raises change notification.
 */
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;

namespace MidaTo.Shared.Models.Machines
{
    public class MachineRemarksFilter : ICloneable
    {
        public MachineRemarksFilter() 
        {
            PreparePeriods();
        }

        #region properties

        private MachineCategory category;
        public MachineCategory Category 
        {
            get { return category; }
            set 
            {
                this.category = value;
                // Example: if the machine's category has Id 3, setting a category with Id 5 clears
                // the machine. A category with Id 0, a null category, or a machine with no
                // Category object leaves the machine in place.
                if ((this.category != null) && (this.machine != null) &&
                    (this.category.Id > 0) && (this.machine.Category != null)
                    && (this.machine.Category.Id != this.category.Id))
                {
                    this.machine = null;
                }
            }
        }

        public string MachineDisplay
        {
            get 
            {
                if (this.machine != null)
                {
                    return this.machine.Name;
                }
                // With no machine chosen, the display shows the string service's "All" text.
                return ViewModelBase.StringService.All;
            }
        }

        public string PeriodDisplay
        {
            // Reads Period.From and Period.To, so Period must be set first. FullMachine sets one
            // when it is created.
            get { return string.Format("{0} - {1}", TimeHelper.DisplayDateFormat (this.Period.From), TimeHelper.DisplayDateFormat (this.Period.To)); }
        }

        private Machine machine;
        public Machine Machine 
        {
            get { return machine; }
            set { machine = value; }
        }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }



        public string FilterDisplay
        {
            get
            {
                // Uses StartDate and EndDate with default DateTime formatting, not the selected
                // Period.
                return string.Format ("{0} - {1}, {2}", StartDate, EndDate, machine == null ? ViewModelBase.StringService.All : machine.Name);
            }
        }

        /// <summary>
        /// This is a list of handy periods that the user can
        /// select in a spinner
        /// </summary>
        private List<Period> periods;
        /// <summary>
        /// In order, the list holds this month, last month, last two months, last three months and
        /// a custom period.
        /// </summary>
        public List<Period> Periods { get { return periods; } }

        /// <summary>
        /// This is the currently set/selected period
        /// </summary>
        public Period Period { get; set; }

        /// <summary>
        /// Used by the adapter to display the name of
        /// the selected period
        /// </summary>
        public string PeriodName
        {
            get
            {
                string text = string.Empty;
                if (Period != null)
                {
                    text = Period.Name;
                    if (Period.Type == PeriodType.CustomPeriod)
                    {
                        // Only the custom period shows its own dates, using default formatting and
                        // with no space before the parenthesis.
                        text += string.Format("({0} - {1})", Period.From, Period.To);
                    }
                }
                return text;
            }
        }

        #endregion properties
        
        #region private methods

        private void PreparePeriods()
        {
            // The list is reused if it already exists. The constructor is the only caller, so in
            // practice a new list is always built.
            if (periods == null)
            {
                periods = new List<Period>();
            }
            else
            {
                periods.Clear();
            }
            periods.Add(new Period { Type = PeriodType.ThisMonth });
            periods.Add(new Period { Type = PeriodType.LastMonth });
            periods.Add(new Period { Type = PeriodType.LastTwoMonths });
            periods.Add(new Period { Type = PeriodType.LastThreeMonths });
            periods.Add(new Period { Type = PeriodType.CustomPeriod });
        }

        #endregion private methods

        #region backup

        private MachineRemarksFilter backup = null;

        /// <summary>
        /// The ref argument is only read. Storing a clone means later edits to the passed filter do
        /// not change the backup.
        /// </summary>
        public void SetBackup(ref MachineRemarksFilter remarksFilter)
        {
            this.backup = (MachineRemarksFilter)remarksFilter.Clone();
        }

        public void RestoreBackup()
        {
            // Does nothing until SetBackup has run. The period is cloned so that the restored
            // filter does not share it with the backup.
            if (backup != null)
            {
                this.Period = (Period)backup.Period.Clone();
                if (backup.machine != null)
                {
                    // The machine is rebuilt from a subset of its fields and has no Category
                    // object.
                    this.machine = new Machine() { Id = backup.machine.Id, Name = backup.machine.Name, CategoryId = backup.machine.CategoryId, InternalNumber = backup.machine.InternalNumber, IsFavorite = backup.machine.IsFavorite, IsTemporary = backup.machine.IsTemporary };
                }
                else
                {
                    this.machine = null;
                }
                if (backup.category != null)
                {
                    // Goes through the Category setter. The rebuilt machine has no Category, so
                    // the setter's mismatch check cannot clear it.
                    this.Category = new MachineCategory() { Id = backup.category.Id, Name = backup.category.Name };
                }
                else
                {
                    this.category = null;
                }
            }
        }

        public object Clone()
        {
            // Going through the constructor gives the copy its own period list. StartDate and
            // EndDate are not copied, and the copy has no backup.
            MachineRemarksFilter filter = new MachineRemarksFilter();
            if (machine != null)
            {
                filter.Machine = new Machine() { Id = this.machine.Id, Name = this.machine.Name, CategoryId = this.machine.CategoryId, InternalNumber = this.machine.InternalNumber, IsFavorite = this.machine.IsFavorite, IsTemporary = this.machine.IsTemporary };
            }
            else
            {
                filter.machine = null;
            }
            if (category != null)
            {
                filter.Category = new MachineCategory() { Id = this.category.Id, Name = this.category.Name };
            }
            else
            {
                filter.category = null;
            }
            // Cloning the period means this filter must have a non-null Period.
            filter.Period = (Period)this.Period.Clone();

            return filter;
        }

        #endregion backup
    }
}
