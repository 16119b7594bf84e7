/*
 * Login scopes serialized by StringEnumConverter, so JSON carries the member names rather than 0
 * or 1.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaTo.Shared.Models.GraphQL
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum GQLLoginScope
    {
        [JsonProperty("MidaTo")]
        MidaTo,
        [JsonProperty("DocumentCenter")]
        DocumentCenter
    }
}
