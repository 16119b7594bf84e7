/*
 * Access levels ranked by value: None 0, Read 1, Write 2.
 */
namespace MidaTo.Shared.Models.Documents
{
    public enum NodeAccessLevel
    {
        None = 0,
        Read = 1,
        Write = 2
    }
}
