/*
 * Binds the JSON field "token" to the Token string.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLLogin
    {
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
