// Stand-in for the app's backend (the MobileAPI server), the salary summary: GET /WorkhourSummary?dateFrom&dateTo
// sums the worked time of the signed-in user's kept work hours of that period (dates as the app sends them, invariant culture)
// in two summaries, by wage (the registration's wage, else its work hour type, else normal hours) and by
// project, in the shape the app reads (Summary: Name, Collection of WageSummaryItem: Id, Name, Value in hours).
namespace MidaTo.Backend
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The summary of the registered hours of a period.
    /// </summary>
    public partial class BackendServer
    {
        #region Workhour summary

        /// <summary>
        /// Sums the kept hours of the period by wage and by project.
        /// </summary>
        [Route("GET", "/WorkhourSummary")]
        private JsonNode GetWorkhourSummary(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var from = DateTime.Parse(query["dateFrom"].ToString(), CultureInfo.InvariantCulture).Date;
            var to = DateTime.Parse(query["dateTo"].ToString(), CultureInfo.InvariantCulture).Date;
            var normal = (Read("/WorkHourType") as JsonArray)?.OfType<JsonObject>().FirstOrDefault(t => IdOf(t) == 1);
            var items = WorkHours()
                .Where(i => DateTime.TryParse(i["Date"]?.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var day) && day.Date >= from && day.Date <= to)
                .ToList();

            JsonObject Summary(string name, Func<JsonObject, JsonNode> key)
            {
                var collection = new JsonArray();
                foreach (var group in items.GroupBy(i => key(i) as JsonObject, i => Total(i).TotalHours).Where(g => g.Key != null).GroupBy(g => IdOf(g.Key)))
                {
                    collection.Add(new JsonObject
                    {
                        ["Id"] = group.Key,
                        ["Name"] = group.First().Key["Name"]?.ToString(),
                        ["Value"] = Math.Round(group.SelectMany(g => g).Sum(), 2),
                    });
                }

                return new JsonObject { ["Name"] = name, ["IsExpanded"] = false, ["Collection"] = collection };
            }

            return new JsonArray(
                Summary("Wages", i => i["Wage"] ?? i["Type"] ?? normal),
                Summary("Projects", i => i["Project"]));
        }

        #endregion
    }
}
