/*
 * GraphQL node kinds File 0 and Folder 1; NodeType numbers them Folder 1, File 2 instead.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public enum GQLNodeType
    {
        [JsonProperty("File")]
        File,
        [JsonProperty("Folder")]
        Folder
    }
}
