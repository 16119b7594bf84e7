/*
 * Where navigation goes next: nowhere, one of the goods flows, or work hours.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared
{
    public enum SubsequentNavigationTarget
    {
        None,
        TransportationOfGoods,
        ProductionOfGoods,
        ConsumptionOfGoods,
        Workhour
    }
}
