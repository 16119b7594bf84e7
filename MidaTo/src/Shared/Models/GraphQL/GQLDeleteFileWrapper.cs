/*
 * Binds the JSON field "deleteFile" to a boolean Success flag.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLDeleteFileWrapper
    {
        [JsonProperty("deleteFile")]
        public bool Success { get; set; }
    }
}
