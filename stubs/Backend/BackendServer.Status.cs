// Stand-in for the app's backend (the MobileAPI server): the user's presence status. POST /Status keeps the
// status the app writes ({StatusId, ProjectId, NumberOfDays, ValidUntil, Comment}); GET /Status and the save
// answer the last one kept in the shape the app reads: its status named from /Status/all under "Status", the
// time it is valid until and the comment (the number of days only served to reckon that time).
namespace MidaTo.Backend
{
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The presence status of the signed-in user.
    /// </summary>
    public partial class BackendServer
    {
        /// <summary>
        /// The status last saved, or null while the user has none.
        /// </summary>
        [Route("GET", "/Status")]
        private JsonNode ReadStatus(string path, JsonNode body)
        {
            var kept = Stored("/Status")?.OfType<JsonObject>().LastOrDefault();
            return kept == null ? null : StatusAnswer(kept);
        }

        /// <summary>
        /// Keeps the new status and answers it as the current one.
        /// </summary>
        [Route("POST", "/Status")]
        private JsonNode SaveStatus(string path, JsonNode body)
        {
            return StatusAnswer((JsonObject)Keep("/Status", body));
        }

        private JsonObject StatusAnswer(JsonObject kept)
        {
            var statusId = (int?)kept["StatusId"] ?? 0;
            var status = (Read("/Status/all") as JsonArray)?.OfType<JsonObject>().FirstOrDefault(s => IdOf(s) == statusId);
            return new JsonObject
            {
                ["Id"] = IdOf(kept),
                ["ProjectId"] = kept["ProjectId"]?.DeepClone(),
                ["Status"] = status?.DeepClone(),
                ["ValidUntil"] = kept["ValidUntil"]?.DeepClone(),
                ["Comment"] = kept["Comment"]?.DeepClone(),
            };
        }
    }
}
