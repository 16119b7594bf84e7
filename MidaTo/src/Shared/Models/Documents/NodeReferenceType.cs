/*
 * Node reference kinds, implicitly numbered Company 0, Project 1, Machine 2.
 */
namespace MidaTo.Shared.Models.Documents
{
    public enum NodeReferenceType
    {
        Company,
        Project,
        Machine
    }
}
