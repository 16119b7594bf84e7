/*
 * Holds three tool counts for a three-number widget: TotalAmount goes to Left under the Tools
 * caption, MovedByMe to Center and MovedByCompany to Right. Captions and Name are marked to be
 * skipped by serialization, while the id and type carry no such marker.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class TabletToolsData : TabletWidgetDataBase, INumericThreeData
    {
        private double left;
        private double right;
        private double center;

        [JsonProperty("TotalAmount")]
        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                OnPropertyChanged(nameof(Left));
            }
        }

        [JsonIgnore]
        public string LeftTitle => ViewModelBase.StringService.Tools;

        [JsonProperty("MovedByCompany")]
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
        public string RightTitle => ViewModelBase.StringService.MovedByCompany;
        /// <summary>
        /// Name and LeftTitle both read the Tools string, so the widget title and the first caption
        /// show the same text.
        /// </summary>
        [JsonIgnore]
        public override string Name => ViewModelBase.StringService.Tools;

        public override int WidgetDataId => TabletWidgets.WidgetDataId.Tools;

        public override TabletWidgetType WidgetType => TabletWidgetType.SimpleNumericThree;

        [JsonProperty("MovedByMe")]
        public double Center
        {
            get { return center; }
            set
            {
                center = value;
                OnPropertyChanged(nameof(Center));
            }
        }

        [JsonIgnore]
        public string CenterTitle => ViewModelBase.StringService.MovedByMe;

        /// <summary>
        /// Zeroes the three counts, each through its setter so every change is reported, and clears
        /// Loading.
        /// </summary>
        public override void Reset()
        {
            Loading = false;
            Left = 0;
            Center = 0;
            Right = 0;
        }
    }
}
