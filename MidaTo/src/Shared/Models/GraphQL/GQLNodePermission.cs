/*
 * One permission entry on a node: an identifier, whether it targets an individual or a role, the
 * granted level, and a name, all with camel-case JSON names.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MidaTo.Shared.Models.GraphQL
{
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class GQLNodePermission
    {
        public string Identifier { get; set; }

        public GQLPermissionType Type { get; set; }

        public GQLPermissionLevel Level { get; set; }

        public string Name { get; set; }
    }
}
