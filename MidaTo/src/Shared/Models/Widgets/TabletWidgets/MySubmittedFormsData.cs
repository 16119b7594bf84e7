/*
 * Holds three form counts for a three-number widget: Completed goes to Left, NotCompleted to
 * Center and TemporarilyStored to Right, each paired with a caption from StringService. Each
 * setter reports its change and Reset clears all three.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class MySubmittedFormsData : TabletWidgetDataBase, INumericThreeData
    {
        private double left;
        private double right;
        private double center;

        public override int WidgetDataId => TabletWidgets.WidgetDataId.MySubmittedForms;
        public override string Name => ViewModelBase.StringService.MyForms;
        public override TabletWidgetType WidgetType => TabletWidgetType.SimpleNumericThree;
        /// <summary>
        /// Center maps from NotCompleted and is shown under CenterTitle; the JSON key must match
        /// the payload text exactly.
        /// </summary>
        [JsonProperty("NotCompleted")]
        public double Center
        {
            get { return center; }
            set
            {
                center = value;
                OnPropertyChanged(nameof(Center));
            }
        }
        public string CenterTitle => ViewModelBase.StringService.NotCompleted;

        [JsonProperty("Completed")]
        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                OnPropertyChanged(nameof(Left));
            }
        }

        [JsonProperty("TemporarilyStored")]
        public double Right
        {
            get { return right; }
            set
            {
                right = value;
                OnPropertyChanged(nameof(Right));
            }
        }

        public string LeftTitle => ViewModelBase.StringService.Completed;

        public string RightTitle => ViewModelBase.StringService.TemporarilyStored;

        /// <summary>
        /// Leaves the widget non-loading with all three counts at zero, each assignment reporting
        /// its change.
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
