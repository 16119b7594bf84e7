/*
 * A LocationPoint with added whole-number radius, sufficient-accuracy and wait-time settings.
 */
namespace MidaTo.Shared.Models
{
    using Newtonsoft.Json;

    public class CardGeofence : LocationPoint
    {
        public int Radius { get; set; }
        public int SufficientAccuracy { get; set; }
        public int WaitTime { get; set; }
    }
}
