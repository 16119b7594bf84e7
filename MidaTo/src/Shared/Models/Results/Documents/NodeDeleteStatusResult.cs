/*
 * Carries a node's delete status: the wrapper maps the GraphQL deleteStatus field, and
 * GQLDeleteStatus reads filesToDelete and accessToDelete through camel-case naming.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MidaTo.Shared.Models.Results.Documents
{
    public class NodeDeleteStatusResult : BaseResult
    {
        public GQLDeleteStatus DeleteStatus { get; set; }
    }

    public class GQLDeleteStatusWrapper
    {
        [JsonProperty("deleteStatus")]
        public GQLDeleteStatus DeleteStatus { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class GQLDeleteStatus
    {
        public int FilesToDelete { get; set; }

        public bool AccessToDelete { get; set; }
    }

}
