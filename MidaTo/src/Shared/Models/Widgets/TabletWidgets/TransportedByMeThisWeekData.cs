/*
 * Widget data for the weight, volume and load count transported by the user this week, shown as a
 * three-number widget. The numbers use the JSON keys WeightInTon, SpaceInCubicMeters and
 * NumberOfLoads. Titles, name, type and id come from the string service or constants and are left
 * out of JSON.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;
using System;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    [Serializable]
    public class TransportedByMeThisWeekData : TabletWidgetDataBase, INumericThreeData
    {
        double left;
        /// <summary>
        /// Left holds the weight in tons, Right the load count and Center the cubic metres; each
        /// setter notifies even when the value is unchanged.
        /// </summary>
        [JsonProperty("WeightInTon")]
        public double Left { get => left; set { left = value; OnPropertyChanged(nameof(Left)); } }
        [JsonIgnore]
        public string LeftTitle => ViewModelBase.StringService.WeightInTon;


        double right;
        [JsonProperty("NumberOfLoads")]
        public double Right { get => right; set { right = value; OnPropertyChanged(nameof(Right)); } }
        [JsonIgnore]
        public string RightTitle => ViewModelBase.StringService.NumberOfLoads;


        double center;
        [JsonProperty("SpaceInCubicMeters")]
        public double Center { get => center; set { center = value; OnPropertyChanged(nameof(Center)); } }
        [JsonIgnore]
        public string CenterTitle => ViewModelBase.StringService.SpaceInCubicMeters;


        [JsonIgnore]
        public override string Name => ViewModelBase.StringService.TransportedByMeThisWeek;

        [JsonIgnore]
        public override int WidgetDataId => TabletWidgets.WidgetDataId.TransportedByMeThisWeek;

        [JsonIgnore]
        public override TabletWidgetType WidgetType => TabletWidgetType.SimpleNumericThree;

        /// <summary>
        /// Clears Loading and zeroes all three numbers, each raising its own notification.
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
