/*
 * Node kinds Folder 1 and File 2; zero has no name.
 */
namespace MidaTo.Shared.Models.Documents
{
    public enum NodeType
    {
        Folder = 1,
        File = 2
    }
}
