/*
 * Holds a name, an id and a role, all strings, read from camel-case JSON fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MidaTo.Shared.Models.GraphQL
{
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class GQLSelf
    {
        public string Name { get; set; }

        public string Id { get; set; }

        public string Role { get; set; }
    }
}
