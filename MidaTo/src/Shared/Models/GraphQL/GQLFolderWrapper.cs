/*
 * Binds the JSON field "folder" to a GQLFolder.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLFolderWrapper
    {
        [JsonProperty("folder")]
        public GQLFolder Folder { get; set; }
    }
}
