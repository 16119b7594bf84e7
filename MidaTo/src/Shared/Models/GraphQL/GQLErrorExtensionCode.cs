/*
 * GraphQL error extension codes, implicitly numbered 0 to 4. Each member is tagged with a wire
 * string identical to its own name.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public enum GQLErrorExtensionCode
    {
        [JsonProperty("UNAUTHENTICATED")]
        UNAUTHENTICATED,
        [JsonProperty("GRAPHQL_PARSE_FAILED")]
        GRAPHQL_PARSE_FAILED,
        [JsonProperty("GRAPHQL_VALIDATION_FAILED")]
        GRAPHQL_VALIDATION_FAILED,
        [JsonProperty("INTERNAL_SERVER_ERROR")]
        INTERNAL_SERVER_ERROR,
        [JsonProperty("BAD_USER_INPUT")]
        BAD_USER_INPUT
    }
}
