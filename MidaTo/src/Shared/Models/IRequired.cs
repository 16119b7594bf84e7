/*
 * Contract with a read-only id, a Required flag and a Valid check.
 */
namespace MidaTo.Shared.Models
{
    public interface IRequired
    {
        int Id { get; }
        bool Required { get; set; }
        bool Valid();
    }
}
