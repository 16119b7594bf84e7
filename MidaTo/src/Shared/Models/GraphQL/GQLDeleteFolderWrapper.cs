/*
 * Binds the JSON field "deleteFolder" to a boolean Success flag.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLDeleteFolderWrapper
    {
        [JsonProperty("deleteFolder")]
        public bool Success { get; set; }
    }
}
