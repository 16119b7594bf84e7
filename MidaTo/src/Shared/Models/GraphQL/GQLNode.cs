/*
 * Base for document-center nodes, holding id, name, type and permission entries, with camel-case
 * JSON names. MenuContext has no setter and returns the enum default unless a subclass overrides
 * it, as folders and files do.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using MidaTo.Shared.Models.Documents;

namespace MidaTo.Shared.Models.GraphQL
{
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class GQLNode
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public GQLNodeType Type { get; set; }

        public List<GQLNodePermission> Permissions { get; set; }

        public virtual DCMenuContext MenuContext { get; }
    }
}
