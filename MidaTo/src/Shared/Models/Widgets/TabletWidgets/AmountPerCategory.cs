/*
 * Holds one named amount as an item of a widget's collection, mapped from the JSON keys Amount and
 * Name; each setter stores the value and then reports the change through OnPropertyChanged.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class AmountPerCategory : WidgetCollectionItemBase, IWidgetCollectionItem
    {
        private string name;
        private double amount;

        [JsonProperty("Amount")]
        public override double Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        [JsonProperty("Name")]
        public override string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
    }
}
