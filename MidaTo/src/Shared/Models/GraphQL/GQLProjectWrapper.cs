/*
 * Binds the JSON field "project" to a GQLProject.
 */
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.GraphQL
{
    public class GQLProjectWrapper
    {
        [JsonProperty("project")]
        public GQLProject Project { get; set; }
    }
}
