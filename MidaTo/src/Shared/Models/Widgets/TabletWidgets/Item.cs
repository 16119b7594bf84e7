/*
 * A named amount with an Id for collection widgets; Name and Amount report changes through
 * OnPropertyChanged, while Id is a plain auto-property that reports nothing.
 */
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class Item : BindableBase
    {
        private string name;
        private double amount;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public int Id { get; set; }
        public double Amount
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
