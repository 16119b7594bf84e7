// Stand-in for the app's backend (the MobileAPI server), the phone dashboard: the top-bar widgets computed from
// what is kept (GET /Widget/Workhours, /Widget/FormsAndImages, /Widget/Tools?startDate&endDate, dates as the app
// sends them, invariant culture) and the shortcuts: GET /Buttons lists data/Buttons.json, or what is left of it
// after PUT /Buttons/{id}?type={int}, the app's delete, which answers the remaining list. The tablet dashboard:
// GET /WidgetList lists data/WidgetList.json in the order a PUT /WidgetList (the widget ids) last gave it; the
// widgets' data, GET /Widget/MyRegisteredHours and /Widget/WorkHourPerProjectSummary?startDate&endDate, computed
// from the kept work hours.
namespace MidaTo.Backend
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The dashboard widgets and shortcuts.
    /// </summary>
    public partial class BackendServer
    {
        #region Dashboard

        /// <summary>
        /// The worked hours of each day of the period, of today and of this week (Monday to Sunday), with their breaks.
        /// </summary>
        [Route("GET", "/Widget/Workhours")]
        private JsonNode GetWorkhoursWidget(string path, JsonNode body)
        {
            var items = WorkHours().ToList();
            var today = DateTime.Today;
            var monday = ThisMonday();
            double Hours(Func<DateTime, bool> within, Func<JsonObject, TimeSpan> value) =>
                Math.Round(items.Where(i => within(DayOf(i))).Sum(i => value(i).TotalHours), 2);
            TimeSpan Break(JsonObject i) => TimeSpan.TryParse(i["Break"]?.ToString(), CultureInfo.InvariantCulture, out var time) ? time : TimeSpan.Zero;

            return new JsonObject
            {
                ["HoursToday"] = Hours(d => d == today, Total),
                ["HoursCurrentWeek"] = Hours(d => d >= monday && d < monday.AddDays(7), Total),
                ["BreakToday"] = Hours(d => d == today, Break),
                ["BreakCurrentWeek"] = Hours(d => d >= monday && d < monday.AddDays(7), Break),
                ["MachineHoursCurrentWeek"] = 0,
                ["DateData"] = PerDay(day => new JsonObject { ["Hours"] = Hours(d => d == day, Total) }),
            };
        }

        /// <summary>
        /// The forms filled out each day of the period, the pictures of the last seven days and the forms still to process.
        /// </summary>
        [Route("GET", "/Widget/FormsAndImages")]
        private JsonNode GetFormsAndImagesWidget(string path, JsonNode body)
        {
            var forms = (Read("/Forms") as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(f => f["FilledOutDate"] != null).ToList();
            int Pictures(JsonObject form) => (form["Elements"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Sum(e => (e["Pictures"] as JsonArray)?.Count ?? 0);

            return new JsonObject
            {
                ["TotalUploadedImages"] = forms.Where(f => FilledOut(f).Date > DateTime.Today.AddDays(-7)).Sum(Pictures),
                ["TotalUnprocessedForms"] = forms.Count(ToProcess),
                ["DaysData"] = PerDay(day => new JsonObject { ["TotalFomsAndImagesRegistred"] = forms.Count(f => FilledOut(f).Date == day) }),
            };
        }

        /// <summary>
        /// The tools moved each day of the period and today, and the number of tools.
        /// </summary>
        [Route("GET", "/Widget/Tools")]
        private JsonNode GetToolsWidget(string path, JsonNode body)
        {
            var moves = (Read("/Tools/move") as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            int Moved(DateTime day) => moves.Where(m => DayOf(m) == day).Sum(m => (m["ToolIds"] as JsonArray)?.Count ?? 0);

            return new JsonObject
            {
                ["ToolsToday"] = Moved(DateTime.Today),
                ["ToolsAvailable"] = CurrentTools().Count,
                ["Items"] = PerDay(day => new JsonObject { ["Movements"] = Moved(day) }),
            };
        }

        /// <summary>
        /// The shortcut of the id and type is taken off the user's list; answers what remains.
        /// </summary>
        [Route("PUT", "/Buttons/*")]
        private JsonNode DeleteShortcut(string path, JsonNode body)
        {
            var id = int.Parse(path.TrimEnd('/').Split('/').Last(), CultureInfo.InvariantCulture);
            var type = int.Parse(CurrentRequest.Value.Query["type"].ToString(), CultureInfo.InvariantCulture);
            var buttons = (Read("/Buttons") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Where(b => !(IdOf(b) == id && (int)b["Type"] == type)).Select(b => (JsonNode)b.DeepClone()).ToArray();
            lock (gate)
            {
                store[Key("/Buttons")] = new JsonArray(buttons);
                Save();
            }

            return Read("/Buttons");
        }

        /// <summary>
        /// The worked hours of today and of this week (Monday to Sunday).
        /// </summary>
        [Route("GET", "/Widget/MyRegisteredHours")]
        private JsonNode GetMyRegisteredHoursWidget(string path, JsonNode body)
        {
            var today = DateTime.Today;
            var monday = ThisMonday();
            var items = WorkHours().ToList();
            return new JsonObject
            {
                ["Today"] = Math.Round(items.Where(i => DayOf(i) == today).Sum(i => Total(i).TotalHours), 2),
                ["ThisWeek"] = Math.Round(items.Where(i => DayOf(i) >= monday && DayOf(i) < monday.AddDays(7)).Sum(i => Total(i).TotalHours), 2),
            };
        }

        /// <summary>
        /// The worked hours of the period on each project.
        /// </summary>
        [Route("GET", "/Widget/WorkHourPerProjectSummary")]
        private JsonNode GetWorkHourPerProjectWidget(string path, JsonNode body)
        {
            var (start, end) = Period();
            var projects = WorkHours()
                .Where(i => i["Project"] is JsonObject && DayOf(i) >= start && DayOf(i) <= end)
                .GroupBy(i => IdOf(i["Project"].AsObject()))
                .Select(g => (JsonNode)new JsonObject
                {
                    ["Id"] = g.Key,
                    ["Name"] = g.First()["Project"]["Name"]?.ToString(),
                    ["TotalHours"] = Math.Round(g.Sum(i => Total(i).TotalHours), 2),
                });
            return new JsonArray(projects.ToArray());
        }

        /// <summary>
        /// The widgets in the order of the ids sent (those not sent keep their place after them); kept for the next GET.
        /// </summary>
        [Route("PUT", "/WidgetList")]
        private JsonNode ReorderWidgets(string path, JsonNode body)
        {
            var ids = (body as JsonArray ?? new JsonArray()).Select(id => (int)id).ToList();
            var widgets = (Read("/WidgetList") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .OrderBy(w => ids.Contains(IdOf(w)) ? ids.IndexOf(IdOf(w)) : ids.Count)
                .Select(w => (JsonNode)w.DeepClone()).ToArray();
            lock (gate)
            {
                store[Key("/WidgetList")] = new JsonArray(widgets);
                Save();
            }

            return null;
        }

        /// <summary>
        /// One item a day from the query's startDate to its endDate, the day's Date added to what <paramref name="day"/> gives.
        /// </summary>
        private static JsonArray PerDay(Func<DateTime, JsonObject> day)
        {
            var (start, end) = Period();
            var days = new List<JsonNode>();
            for (var d = start; d <= end; d = d.AddDays(1))
            {
                var item = day(d);
                item["Date"] = d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                days.Add(item);
            }

            return new JsonArray(days.ToArray());
        }

        private static DateTime DayOf(JsonObject item)
        {
            return DateTime.TryParse(item["Date"]?.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var day) ? day.Date : DateTime.MinValue;
        }

        #endregion
    }
}
