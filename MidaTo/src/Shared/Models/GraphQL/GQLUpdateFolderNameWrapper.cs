/*
 * Binds the JSON field "updateFolderName" to a GQLFolder.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLUpdateFolderNameWrapper
    {
        [JsonProperty("updateFolderName")]
        public GQLFolder Folder { get; set; }
    }
}
