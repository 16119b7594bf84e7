/*
 * Byte-backed phases: Started 1 and Finished 255, the byte maximum.
 */
namespace MidaTo.Shared.Models
{
    public enum ReorderPhaze : byte
    {
        Started = 1,
        Finished = 255
    }
}
