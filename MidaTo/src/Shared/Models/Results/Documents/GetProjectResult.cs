/*
 * Wraps one GraphQL project object in a BaseResult.
 */
using MidaTo.Shared.Models.GraphQL;

namespace MidaTo.Shared.Models.Results.Documents
{
    public class GetProjectResult : BaseResult
    {
        public GQLProject Project { get; set; }
    }
}
