/*
 * Carries the root id of a created document center; GQLCreateDocumentCenterWrapper reads the
 * GraphQL createProjectRootFolder field into a GQLProject.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.GraphQL;

namespace MidaTo.Shared.Models.Results.Documents
{
    public class CreateDocumentCenterResult : BaseResult
    {
        public string RootId { get; set; }
    }

    public class GQLCreateDocumentCenterWrapper
    {
        [JsonProperty("createProjectRootFolder")]
        public GQLProject Project { get; set; }

    }
}
