/*
 * Holds two order counts for a two-number widget, with Available read into Left and MyOrders into
 * Right, each shown under its StringService caption.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class OrdersData : TabletWidgetDataBase, INumericTwoData
    {
        private double left;
        private double right;

        /// <summary>
        /// The JSON key decides which side a count is shown on, so swapping the keys swaps the two
        /// columns.
        /// </summary>
        [JsonProperty("Available")]
        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                OnPropertyChanged(nameof(Left));
            }
        }

        public string LeftTitle => ViewModelBase.StringService.Available;

        public override string Name => ViewModelBase.StringService.Orders;

        [JsonProperty("MyOrders")]
        public double Right
        {
            get { return right; }
            set
            {
                right = value;
                OnPropertyChanged(nameof(Right));
            }
        }

        public string RightTitle => ViewModelBase.StringService.MyOrders;

        public override int WidgetDataId => TabletWidgets.WidgetDataId.Orders;

        public override TabletWidgetType WidgetType => TabletWidgetType.SimpleNumericTwo;

        /// <summary>
        /// Resets to a non-loading, zero state; only the two counts are cleared because this class
        /// holds no other data.
        /// </summary>
        public override void Reset()
        {
            Loading = false;
            Left = 0;
            Right = 0;
        }
    }
}
