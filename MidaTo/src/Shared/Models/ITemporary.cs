/*
 * Contract marking an object through a settable IsTemporary flag.
 */
namespace MidaTo.Shared.Models
{
    public interface ITemporary
    {
        bool IsTemporary { get; set; }
    }
}
