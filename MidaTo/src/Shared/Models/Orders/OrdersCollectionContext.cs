/*
 * Order collection contexts numbered 0 to 5; None is -1, so it is not the default.
 */
namespace MidaTo.Shared.Models.Orders
{
    public enum OrdersCollectionContext
    {
        None = -1,


        OrderTypes = 0,
        Customers = 1,
        Departments = 2,
        Permissions = 3,
        Recipients = 4,
        Workers = 5
    }
}
