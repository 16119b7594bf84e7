/*
 * Contract for a type holding a settable Data value of type T.
 */
namespace MidaTo.Shared.Models.GraphQL
{
    public interface IGraphQLable<T>
    {
        T Data { get; set; }
    }
}
