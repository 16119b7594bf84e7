/*
 * Serializable transportation switches held by Goods.Transportation, one boolean per transport
 * field, each false by default. Paired flags such as PickedUp and PickedUpList are stored
 * separately, and nothing here links them.
 */
using System;
namespace MidaTo.Shared.Models.UserObject.Modules
{
    [Serializable]
    public class Transportation
    {
        public bool AmountOfLoads { get; set; }
        public bool Workhours { get; set; }
        public bool WaitTime { get; set; }
        public bool PickedUp { get; set; }
        public bool PickedUpList { get; set; }
        public bool Delivered { get; set; }
        public bool DeliveredList { get; set; }
        public bool Price { get; set; }
        public bool Vehicle { get; set; }
        public bool Mileage { get; set; }
        public bool Time { get; set; }
        public bool Factor { get; set; }
    }
}
