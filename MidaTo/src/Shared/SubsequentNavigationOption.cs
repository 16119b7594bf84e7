/*
 * Bindable pairing of a display name with a SubsequentNavigationTarget. A fixed set of choices is
 * built by static properties. Each static property returns a new instance on every read, with its
 * Name taken from ViewModelBase.StringService at that moment. Two reads of the same option are
 * therefore separate objects and are not equal by reference.
 */
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared
{
    public class SubsequentNavigationOption : BindableBase
    {
        private string name;
        public string Name
        {
            get { return this.name; }
            set { SetProperty(ref this.name, value, "Name", true); }
        }

        private SubsequentNavigationTarget target;
        public SubsequentNavigationTarget Target
        {
            get { return this.target; }
            // The private setter means only this class can assign Target, as the static properties
            // do in their object initializers.
            private set { this.target = value; }
        }

        public static SubsequentNavigationOption Close
        {
            get
            {
                return new SubsequentNavigationOption
                {
                    Name = ViewModelBase.StringService.Close,
                    Target = SubsequentNavigationTarget.None
                };
            }
        }
        public static SubsequentNavigationOption RegisterTransportation
        {
            get
            {
                return new SubsequentNavigationOption
                {
                    Name = ViewModelBase.StringService.RegisterTransportation,
                    Target = SubsequentNavigationTarget.TransportationOfGoods
                };
            }
        }
        public static SubsequentNavigationOption RegisterWorkhour
        {
            get
            {
                return new SubsequentNavigationOption
                {
                    Name = ViewModelBase.StringService.RegisterWorkhour,
                    Target = SubsequentNavigationTarget.Workhour
                };
            }
        }
        public static SubsequentNavigationOption RegisterConsumption
        {
            get
            {
                return new SubsequentNavigationOption
                {
                    Name = ViewModelBase.StringService.RegisterConsumptionOfGoods,
                    Target = SubsequentNavigationTarget.ConsumptionOfGoods
                };
            }
        }
        public static SubsequentNavigationOption RegisterProduction
        {
            get
            {
                return new SubsequentNavigationOption
                {
                    Name = ViewModelBase.StringService.RegisterProductionOfGoods,
                    Target = SubsequentNavigationTarget.ProductionOfGoods
                };
            }
        }

        /// <summary>
        /// A public parameterless constructor lets outside code create an option; since Target
        /// cannot be set from outside, it then keeps its default value.
        /// </summary>
        public SubsequentNavigationOption() { }
    }
}
