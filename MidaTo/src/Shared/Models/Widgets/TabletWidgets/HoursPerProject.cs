/*
 * One project's total hours as a widget collection item: TotalHours from JSON fills Amount, and Id
 * is kept alongside Name.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class HoursPerProject : WidgetCollectionItemBase, IWidgetCollectionItem
    {
        private string name;
        private double amount;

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

        /// <summary>
        /// Id is a plain auto-property, so changing it after the item is shown reports nothing.
        /// </summary>
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("TotalHours")]
        public override double Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }
    }
}
