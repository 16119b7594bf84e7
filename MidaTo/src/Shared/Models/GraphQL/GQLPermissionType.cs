using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public enum GQLPermissionType
    {
        /// <summary>
        /// Names match the GraphQL strings Individual and MidaToRole.
        /// </summary>
        [JsonProperty("Individual")]
        Individual,
        [JsonProperty("MidaToRole")]
        MidaToRole
    }
}
