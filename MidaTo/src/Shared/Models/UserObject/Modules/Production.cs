/*
 * Serializable production switches held by Goods.Production: four independent booleans, each false
 * unless set.
 */
using System;
namespace MidaTo.Shared.Models.UserObject.Modules
{
    [Serializable]
    public class Production
    {
        public bool Machine { get; set; }
        public bool Volume { get; set; }
        public bool Time { get; set; }
        public bool FuelConsumption { get; set; }
    }
}
