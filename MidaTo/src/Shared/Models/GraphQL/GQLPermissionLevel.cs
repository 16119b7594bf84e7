/*
 * Permission levels valued None 0, Read 10, Modify 30, Owner 50, so numeric comparisons put them
 * in that order.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public enum GQLPermissionLevel
    {
        None,
        [JsonProperty("Read")]
        Read = 10,
        [JsonProperty("Modify")]
        Modify = 30,
        [JsonProperty("Owner")]
        Owner = 50
    }
}
