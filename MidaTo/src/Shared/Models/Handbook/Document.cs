/*
 * Pairs a document id with its tree of published nodes, read from the JSON key publishedRoot.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Handbook
{
    public class Document
    {
        [JsonProperty("publishedRoot")]
        public DocumentNode Root { get; set; }

        public string Id { get; set; }
    }
}
