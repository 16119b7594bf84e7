/*
 * Binds the JSON field "documentCenter" to a value of caller-chosen type T.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLDocumentCenterWrapper<T>
    {
        [JsonProperty("documentCenter")]

        public T DocumentCenter { get; set; } // rootObject in JSON response

    }
}
