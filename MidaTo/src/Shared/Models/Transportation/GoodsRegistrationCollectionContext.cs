/*
 * Goods registration collection contexts; None is -1, so Vehicle is 0 and each later member counts
 * up by one, ending with ProductCategoryFilter at 15.
 */
namespace MidaTo.Shared.Models.Transportation
{
    public enum GoodsRegistrationCollectionContext
    {
		None = -1,
        Vehicle,
        Trailer,
        Project,
        Subproject,
        ProductCategory,
        Product,
        PickedUp,
        DeliveredTo,
        ConsumptionType,
        Unit,
        StatisticsFilterProject,
        StatisticsFilterProductionProjects,
        StatisticsFilterSubproject,
        Flows,
        StorageLocations,
        ProductCategoryFilter
    }
}
