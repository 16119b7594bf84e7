/*
 * Binds the JSON field "updateFileName" to a GQLFile.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLUpdateFileNameWrapper
    {
        [JsonProperty("updateFileName")]
        public GQLFile File { get; set; }
    }
}
