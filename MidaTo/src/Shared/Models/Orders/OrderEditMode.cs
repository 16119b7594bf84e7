/*
 * Order edit modes Create 0 (the default) and EditMyOrder 1.
 */
namespace MidaTo.Shared.Models.Orders
{
    public enum OrderEditMode
    {
        Create = 0,
        EditMyOrder = 1
    }
}
