/*
 * Binds the JSON field "login" to a GQLLogin.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLLoginWrapper
    {
        [JsonProperty("login")]
        public GQLLogin Login { get; set; }
    }
}
