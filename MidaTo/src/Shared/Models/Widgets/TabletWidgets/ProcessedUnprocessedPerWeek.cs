/*
 * One week of form counts from JSON: Completed fills Amount, NotCompleted fills SecondaryAmount,
 * and WeekNumber derives the Name label, which itself is excluded from JSON.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class ProcessedUnprocessedPerWeek : WidgetCollectionItemBase, IWidgetDualValueCollectionItem
    {
        private int weekNumber;
        private double amount;
        private double secondaryAmount;
        private string name;

        [JsonProperty("Completed")]
        public override double Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        /// <summary>
        /// Name is not read from the payload; the WeekNumber setter writes it, and a direct
        /// assignment later replaces that label.
        /// </summary>
        [JsonIgnore]
        public override string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        [JsonProperty("NotCompleted")]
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
        /// Deserializing WeekNumber 7 sets Name to the StringService Week text, a space and 7,
        /// reporting Name; WeekNumber itself reports no change.
        /// </summary>
        [JsonProperty("WeekNumber")]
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
