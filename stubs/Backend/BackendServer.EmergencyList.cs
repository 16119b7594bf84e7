// Stand-in for the app's backend (the MobileAPI server), the emergency list: the people registered on site
// (data/EmergencyList.json, each with the ProjectId and SubProjectId where they are) are answered for one project
// (GET /EmergencyList/{projectId}), or for one of its subprojects (?subProjectId=), in the shape of Staff.
namespace MidaTo.Backend
{
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The emergency list endpoint.
    /// </summary>
    public partial class BackendServer
    {
        #region EmergencyList

        /// <summary>
        /// GET /EmergencyList/{projectId}[?subProjectId=]: the people on site at the project (or subproject).
        /// </summary>
        [Route("GET", "/EmergencyList/*")]
        private JsonNode GetEmergencyList(string path, JsonNode body)
        {
            var projectId = path.TrimEnd('/').Split('/').Last();
            var query = CurrentRequest.Value.Query;
            var staff = (Read("/EmergencyList") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Where(s => s["ProjectId"]?.ToString() == projectId)
                .Where(s => !query.ContainsKey("subProjectId") || s["SubProjectId"]?.ToString() == query["subProjectId"].ToString());
            return new JsonArray(staff.Select(s => s.DeepClone()).ToArray());
        }

        #endregion
    }
}
