/*
 * Carries the two hour totals for the attestation widget as read from JSON, with captions and a
 * title taken from StringService; the id, type and Name are marked to be skipped by serialization.
 */
using Newtonsoft.Json;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class HoursAttestationData : TabletWidgetDataBase, INumericTwoData
    {
        private double left;
        private double right;

        /// <summary>
        /// The payload's Unattested value lands in Left, matching LeftTitle, and Attested lands in
        /// Right, matching RightTitle.
        /// </summary>
        [JsonProperty("Unattested")]
        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                OnPropertyChanged(nameof(Left));
            }
        }

        [JsonProperty("Attested")]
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
        public override int WidgetDataId =>  TabletWidgets.WidgetDataId.HoursAttestation;
        [JsonIgnore]
        public override TabletWidgetType WidgetType => TabletWidgetType.ColoredNumericTwo;
        [JsonIgnore]
        public override string Name => ViewModelBase.StringService.AttestedUnattestedForLast30days;

        public string LeftTitle => ViewModelBase.StringService.UnattestedHours;
        public string RightTitle => ViewModelBase.StringService.AttestedHours;

        /// <summary>
        /// Returns the widget to an empty, non-loading state by zeroing both totals, each setter
        /// reporting its own change.
        /// </summary>
        public override void Reset()
        {
            Loading = false;
            Left = 0;
            Right = 0;
        }
    }
}
