/*
 * Location kinds Tools 1 and Transportations 2; zero has no name.
 */
namespace MidaTo.Shared.Models
{
    public enum LocationType
    {
        Tools = 1,
        Transportations = 2
    }
}
