/*
 * Login variables; the camel-case naming strategy serializes Token and Scope as "token" and
 * "scope" without per-property attributes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MidaTo.Shared.Models.GraphQL
{
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class GQLLoginVariables
    {
        public string Token { get; set; }

        public List<GQLLoginScope> Scope { get; set; }
    }
}
