/*
 * Project base kinds: the default 0 is Project, and Base is -1.
 */
namespace MidaTo.Shared.Models
{
    public enum ProjectBaseType
    {
        Base = -1,
        Project = 0,
        Order = 1,
        Depot = 2,
        Supplier = 3
    }
}
