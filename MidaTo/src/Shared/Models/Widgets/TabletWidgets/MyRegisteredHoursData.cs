/*
 * Carries the two registered-hours figures for a tablet widget, read from JSON and shown under
 * localized titles that are fetched from the string service on each read. Each setter raises a
 * change notification for its own property, so bound views redraw.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    /// <summary>
    /// Registered hours: "Today" goes to Left and "ThisWeek" to Right.
    /// </summary>
    public class MyRegisteredHoursData : TabletWidgetDataBase, INumericTwoData
    {
        private double left;
        private double right;

        [JsonProperty("Today")]
        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                // Raises the notification on every assignment, even when the value is unchanged.
                OnPropertyChanged(nameof(Left));
            }
        }

        [JsonProperty("ThisWeek")]
        public double Right
        {
            get { return right; }
            set
            {
                right = value;
                OnPropertyChanged(nameof(Right));
            }
        }
        /// <summary>
        /// JsonIgnore keeps the type, id, name and titles out of JSON, so only the two values are
        /// read or written.
        /// </summary>
        [JsonIgnore]
        public override TabletWidgetType WidgetType => TabletWidgetType.SimpleNumericTwo;
        [JsonIgnore]
        public override int WidgetDataId => TabletWidgets.WidgetDataId.MyRegisteredHours;
        [JsonIgnore]
        public override string Name =>ViewModelBase.StringService.MyRegisteredWorkhours;
        [JsonIgnore]
        public string LeftTitle => ViewModelBase.StringService.Today;

        [JsonIgnore]
        public string RightTitle =>ViewModelBase.StringService.ThisWeek;

        /// <summary>
        /// Clears the loading flag and zeroes both values; the titles stay.
        /// </summary>
        public override void Reset()
        {
            Loading = false;
            // Going through the setters rather than the fields makes bound views show the zeros.
            Left = 0;
            Right = 0;
        }
    }
}
