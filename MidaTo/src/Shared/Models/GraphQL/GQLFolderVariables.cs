/*
 * Serializes a folder id and a root id under the JSON names folderId and rootId.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLFolderVariables
    {
        [JsonProperty("folderId")]
        public string FolderId { get; set; }

        [JsonProperty("rootId")]
        public string RootId { get; set; }
    }
}
