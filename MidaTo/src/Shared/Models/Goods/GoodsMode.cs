/*
 * Goods modes. Each edit variant is its base mode plus 100: TransportationMode 0 becomes 100,
 * ProductionMode 1 becomes 101, ConsumptionMode 2 becomes 102.
 */
namespace MidaTo.Shared.Models.Goods
{
    public enum GoodsMode
    {
        None = -1,

        TransportationMode = 0,
        ProductionMode = 1,
        ConsumptionMode = 2,

        Edit = 99,

        EditTransportationMode = Edit + 1,

        EditProductionMode = Edit + 2,

        EditConsumptionMode = Edit + 3
    }
}
