/*
 * Binds the JSON field "self" to a GQLSelf.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLSelfWrapper
    {
        [JsonProperty("self")]
        public GQLSelf Self { get; set; }
    }
}
