/*
 * Holds four machine counters for a four-number widget, mapping each from a JSON key and pairing
 * it with a caption from StringService. The id, type, title and captions are all marked to be
 * skipped by serialization. Values arrive through deserialization or the setters, each of which
 * reports its own change, and Reset clears them.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class MachinesData : TabletWidgetDataBase, INumericFourData
    {
        private double left;
        private double right;
        private double leftBottom;
        private double rightBottom;

        [JsonIgnore]
        public override int WidgetDataId => TabletWidgets.WidgetDataId.Machines;
        [JsonIgnore]
        public override string Name => ViewModelBase.StringService.Machinery;
        [JsonIgnore]
        public override TabletWidgetType WidgetType => TabletWidgetType.SimpleNumericFour;
        /// <summary>
        /// The JSON keys here and on the other counters must stay spelled exactly as written, since
        /// that text is what links each payload field to its property.
        /// </summary>
        [JsonProperty("ErrorMessagesUnderRepare")]
        public double LeftBottom
        {
            get { return leftBottom; }
            set
            {
                leftBottom = value;
                OnPropertyChanged(nameof(LeftBottom));
            }
        }

        [JsonProperty("OverdueServices")]
        public double RightBottom
        {
            get { return rightBottom; }
            set
            {
                rightBottom = value;
                OnPropertyChanged(nameof(RightBottom));
            }
        }
        [JsonIgnore]
        public string LeftBottomTitle => ViewModelBase.StringService.ErrorMessageUnderRepair;

        [JsonIgnore]
        public string RightBottomTitle => ViewModelBase.StringService.OverdueService;

        /// <summary>
        /// Top row: Left takes ErrorMessagesSubmited and Right takes ErrorMessagesRecieved; the
        /// bottom row above takes the under-repair and overdue counts.
        /// </summary>
        [JsonProperty("ErrorMessagesSubmited")]
        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                OnPropertyChanged(nameof(Left));
            }
        }

        [JsonProperty("ErrorMessagesRecieved")]
        public double Right
        {
            get { return right; }
            set
            {
                right = value;
                OnPropertyChanged(nameof(Right));
            }
        }

        [JsonIgnore]
        public string LeftTitle => ViewModelBase.StringService.ErrorMessagesSubmited;

        [JsonIgnore]
        public string RightTitle => ViewModelBase.StringService.ErrorMessagesRecieved;

        /// <summary>
        /// Zeroes all four counters and clears Loading, leaving an empty, non-loading widget.
        /// </summary>
        public override void Reset()
        {
            Loading = false;
            Left = 0;
            Right = 0;
            LeftBottom = 0;
            RightBottom = 0;
        }
    }
}
