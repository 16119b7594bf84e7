/*
 * Binds the JSON field "node" to a GQLNode.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLNodeWrapper
    {

        [JsonProperty("node")]
        public GQLNode Node { get; set; }
    }
}
