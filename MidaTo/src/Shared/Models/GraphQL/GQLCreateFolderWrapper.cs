/*
 * Binds the JSON field "createFolder" to a GQLFolder result.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLCreateFolderWrapper
    {
        [JsonProperty("createFolder")]
        public GQLFolder Folder { get; set; }
    }
}
