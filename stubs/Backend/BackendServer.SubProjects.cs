// Stand-in for the app's backend (the MobileAPI server), the subprojects: the seeded ones (data/SubProjects.json)
// and those the app posts (SubProjectWriter: Number, Name, Comment, InvoiceCalculationNote, MapPosition,
// LinkToDocuments, ProjectId, Id) are kept together under /SubProjects; they are listed by project
// (/SubProjects/ByProjectId?projectId=), answered one at a time with their project (FullSubProject), and numbered
// by /ProjectNumber/SubProjectNumber?projectId= (the project's number and the next free count after it).
namespace MidaTo.Backend
{
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The subproject endpoints.
    /// </summary>
    public partial class BackendServer
    {
        #region SubProjects

        /// <summary>
        /// GET /SubProjects/ByProjectId?projectId=: the subprojects of one project.
        /// </summary>
        [Route("GET", "/SubProjects/ByProjectId")]
        private JsonNode GetSubProjectsOfProject(string path, JsonNode body)
        {
            var projectId = CurrentRequest.Value.Query["projectId"].ToString();
            return new JsonArray(SubProjects().Where(s => s["ProjectId"]?.ToString() == projectId).Select(s => s.DeepClone()).ToArray());
        }

        /// <summary>
        /// GET /SubProjects/{id}: one subproject with its project (as GET /Projects/{id} answers it).
        /// </summary>
        [Route("GET", "/SubProjects/*")]
        private JsonNode GetSubProject(string path, JsonNode body)
        {
            if (!int.TryParse(path.TrimEnd('/').Split('/').Last(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var id))
            {
                // "/SubProjects/ByProjectId" fits this pattern too.
                return GetSubProjectsOfProject(path, body);
            }

            var item = (JsonObject)SubProjects().FirstOrDefault(s => IdOf(s) == id)?.DeepClone();
            if (item != null)
            {
                item["Project"] = GetProject("/Projects/" + item["ProjectId"], null);
            }

            return item;
        }

        /// <summary>
        /// POST /SubProjects (a new one) and PUT /SubProjects (an edited one): keeps it beside the seeded ones and
        /// answers SaveSubProjectResult, Id 1000 meaning saved.
        /// </summary>
        [Route("POST", "/SubProjects")]
        [Route("PUT", "/SubProjects")]
        private JsonNode SaveSubProject(string path, JsonNode body)
        {
            lock (gate)
            {
                if (Stored("/SubProjects") == null)
                {
                    foreach (var seeded in Read("/SubProjects").AsArray())
                    {
                        Keep("/SubProjects", seeded);
                    }
                }

                if (body is JsonObject subProject && IdOf(subProject) <= 0)
                {
                    subProject["Id"] = SubProjects().Select(IdOf).DefaultIfEmpty(0).Max() + 1;
                }

                Keep("/SubProjects", body);
            }

            return new JsonObject { ["Id"] = 1000, ["Message"] = null };
        }

        /// <summary>
        /// GET /ProjectNumber/SubProjectNumber?projectId=: the next subproject number of the project, as a JSON string
        /// ("P-12-3" for the third subproject of P-12).
        /// </summary>
        [Route("GET", "/ProjectNumber/SubProjectNumber")]
        private JsonNode GetSubProjectNumber(string path, JsonNode body)
        {
            var projectId = CurrentRequest.Value.Query["projectId"].ToString();
            var project = Projects().OfType<JsonObject>().FirstOrDefault(p => IdOf(p).ToString(CultureInfo.InvariantCulture) == projectId);
            var count = SubProjects().Count(s => s["ProjectId"]?.ToString() == projectId);
            return JsonValue.Create(project?["Number"] + "-" + (count + 1).ToString(CultureInfo.InvariantCulture));
        }

        private System.Collections.Generic.List<JsonObject> SubProjects()
        {
            return (Read("/SubProjects") as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
        }

        #endregion
    }
}
