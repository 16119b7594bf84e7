/*
 * Pairs two numbers under one label, where the label can be built from a week number instead of
 * being set directly.
 */
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class DualValueItem : BindableBase
    {
        private int weekNumber;
        private double amount;
        private double secondaryAmount;
        private string name;

        public double Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public double SecondaryAmount
        {
            get { return secondaryAmount; }
            set
            {
                secondaryAmount = value;
                OnPropertyChanged(nameof(SecondaryAmount));
            }
        }

        /// <summary>
        /// Setting the week also overwrites Name with the StringService Week text, a space and the
        /// number, so 12 gives that text followed by 12; a later direct Name assignment replaces
        /// the label again.
        /// </summary>
        public int WeekNumber
        {
            get { return weekNumber; }
            set
            {
                weekNumber = value;
                Name = $"{ViewModelBase.StringService.Week} {weekNumber}";
            }
        }
    }
}
