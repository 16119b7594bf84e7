// Stand-in for the app's backend (the MobileAPI server), the weather log: the weather types are the seed
// data/WeatherLogs/Types.json (GET /WeatherLogs/Types); a day's log (WeatherLogWriter: ProjectId, SubProjectId,
// WeatherTypeId, TempMin, TempMax, Comment) is kept under /WeatherLogs and answered as WeatherLogResult, Id 1000.
namespace MidaTo.Backend
{
    using System.Text.Json.Nodes;

    /// <summary>
    /// The weather log endpoint.
    /// </summary>
    public partial class BackendServer
    {
        #region WeatherLogs

        /// <summary>
        /// POST /WeatherLogs: keeps the log and answers Id 1000 (saved).
        /// </summary>
        [Route("POST", "/WeatherLogs")]
        private JsonNode SaveWeatherLog(string path, JsonNode body)
        {
            Keep("/WeatherLogs", body);
            return new JsonObject { ["Id"] = 1000, ["Message"] = null };
        }

        #endregion
    }
}
