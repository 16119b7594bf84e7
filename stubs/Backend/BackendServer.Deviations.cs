// Stand-in for the app's backend: deviation reports. The reasons, relations and severities a report picks
// from are seeded in data/Deviations; a new report (POST /Deviations) is kept under /Deviations as the app
// wrote it, and answered with the save result the app parses (Id 1000, Result [the new report's id]) so
// that the report's pictures can be uploaded against that id.
namespace MidaTo.Backend
{
    using System.Text.Json.Nodes;

    /// <summary>
    /// The deviation requests.
    /// </summary>
    public partial class BackendServer
    {
        /// <summary>
        /// The answer of a deviation report the server took.
        /// </summary>
        private const int DeviationSaveSuccess = 1000;

        /// <summary>
        /// POST /Deviations: keeps the report and answers with its id.
        /// </summary>
        [Route("POST", "/Deviations")]
        private JsonNode SaveDeviation(string path, JsonNode body)
        {
            var kept = Keep("/Deviations", body).AsObject();
            return new JsonObject
            {
                ["Id"] = DeviationSaveSuccess,
                ["Message"] = string.Empty,
                ["Result"] = new JsonArray(new JsonObject { ["Id"] = IdOf(kept), ["Name"] = kept["Topic"]?.DeepClone() }),
            };
        }
    }
}
