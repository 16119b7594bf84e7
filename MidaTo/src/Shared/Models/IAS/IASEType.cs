/*
 * Kinds Observation 1 and Improvement 2; zero has no name.
 */
namespace MidaTo.Shared.Models.IAS
{
    public enum IASEType
    {
        Observation = 1,
        Improvement = 2
    }
}
