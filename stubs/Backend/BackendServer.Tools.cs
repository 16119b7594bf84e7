// Stand-in for the app's backend: the tool register, its categories and locations, and moving tools.
// The tools are data/Tools.json; each move posted (POST /Tools/move) is kept under /Tools/move with the tools
// it moved, and the tools read back stand where the moves kept so far put them, with the moves in their log.
// The locations are data/Locations.json; those for tools (locationType=1) say whether tools stand there now.
namespace MidaTo.Backend
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The tool requests.
    /// </summary>
    public partial class BackendServer
    {
        /// <summary>
        /// GET /Tools?[locationId=&amp;][categoryId=&amp;][searchQuery=&amp;]offset=&amp;limit=: a page of the tools at a location,
        /// of a category, whose name or number holds the search text.
        /// </summary>
        [Route("GET", "/Tools")]
        private JsonNode GetTools(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            string Value(string key) => query[key].ToString();
            var tools = CurrentTools()
                .Where(t => Value("locationId") == string.Empty || IdOf(t["Location"].AsObject()) == int.Parse(Value("locationId")))
                .Where(t => Value("categoryId") == string.Empty || IdOf(t["Category"].AsObject()) == int.Parse(Value("categoryId")))
                .Where(t => Value("searchQuery") == string.Empty || new[] { "Name", "InternalNumber" }
                    .Any(k => t[k]?.ToString().Contains(Value("searchQuery"), StringComparison.OrdinalIgnoreCase) == true))
                .Skip(int.Parse(Value("offset"))).Take(int.Parse(Value("limit")));
            return new JsonArray(tools.ToArray<JsonNode>());
        }

        /// <summary>
        /// GET /Tools/{id} (one tool where it stands now); any other /Tools/X (the categories) is read as seeded.
        /// </summary>
        [Route("GET", "/Tools/*")]
        private JsonNode GetTool(string path, JsonNode body)
        {
            var segment = path.TrimEnd('/').Split('/').Last();
            return int.TryParse(segment, out var id) ? CurrentTools().FirstOrDefault(t => IdOf(t) == id) : Read(path);
        }

        /// <summary>
        /// POST /Tools/move {ToolIds, LocationId, Comments, Date}: moves the tools to the location on the date, except
        /// those already there and those whose place dates from after the move; keeps the move and answers the three
        /// groups of tools.
        /// </summary>
        [Route("POST", "/Tools/move")]
        private JsonNode MoveTools(string path, JsonNode body)
        {
            var date = DateTime.Parse((string)body["Date"], CultureInfo.InvariantCulture);
            var locationId = (int)body["LocationId"];
            var tools = CurrentTools().Where(t => body["ToolIds"].AsArray().Any(id => (int)id == IdOf(t))).ToList();
            var already = tools.Where(t => IdOf(t["Location"].AsObject()) == locationId).ToList();
            var later = tools.Except(already).Where(t => t["RetrievedDate"] != null
                && DateTime.Parse((string)t["RetrievedDate"], CultureInfo.InvariantCulture) > date).ToList();
            var moved = tools.Except(already).Except(later).ToList();
            Keep("/Tools/move", new JsonObject
            {
                ["ToolIds"] = body["ToolIds"].DeepClone(),
                ["MovedToolIds"] = new JsonArray(moved.Select(t => (JsonNode)IdOf(t)).ToArray()),
                ["LocationId"] = locationId,
                ["Comments"] = body["Comments"]?.DeepClone(),
                ["Date"] = date.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                ["MovedBy"] = SubmittingUser()["Name"]?.DeepClone(),
            });
            var now = CurrentTools().ToDictionary(IdOf);
            return new JsonObject
            {
                ["ToolsAlreadyOnLocation"] = new JsonArray(already.ToArray<JsonNode>()),
                ["ToolsWithLocationDateLaterThanMovingDate"] = new JsonArray(later.ToArray<JsonNode>()),
                ["MovedTools"] = new JsonArray(moved.Select(t => (JsonNode)now[IdOf(t)]).ToArray()),
            };
        }

        /// <summary>
        /// GET /Locations?locationType=&amp;activeOnly=: the locations (only the active ones when asked); for tools
        /// (locationType 1) those that take tools, each saying whether tools stand there now.
        /// </summary>
        [Route("GET", "/Locations")]
        private JsonNode GetLocations(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var locations = Read("/Locations").AsArray().OfType<JsonObject>()
                .Where(l => query["activeOnly"].ToString() != "True" || l["Active"]?.GetValue<bool>() != false);
            if (query["locationType"].ToString() == "1")
            {
                var tools = CurrentTools();
                locations = locations.Where(l => l["Tools"]?.GetValue<bool>() == true).Select(l =>
                {
                    var location = l.DeepClone().AsObject();
                    location["HasTools"] = tools.Any(t => IdOf(t["Location"].AsObject()) == IdOf(l));
                    return location;
                });
            }

            return new JsonArray(locations.Select(l => l.DeepClone()).ToArray());
        }

        /// <summary>
        /// The tools of data/Tools.json where the kept moves put them: each move sets the location and date of the
        /// tools it moved and adds a line to their log.
        /// </summary>
        private List<JsonObject> CurrentTools()
        {
            var tools = Read("/Tools").AsArray().OfType<JsonObject>().Select(t => t.DeepClone().AsObject()).ToList();
            var locations = Read("/Locations").AsArray().OfType<JsonObject>().ToList();
            foreach (var move in (Stored("/Tools/move") ?? new JsonArray()).OfType<JsonObject>())
            {
                var to = locations.First(l => IdOf(l) == (int)move["LocationId"]);
                foreach (var tool in tools.Where(t => move["MovedToolIds"].AsArray().Any(id => (int)id == IdOf(t))))
                {
                    var date = DateTime.Parse((string)move["Date"], CultureInfo.InvariantCulture);
                    tool["MoveLog"].AsArray().Add(string.Format(CultureInfo.InvariantCulture, "{0:dd.MM.yyyy}: {1} - {2}, {3}",
                        date, tool["Location"]["Name"], to["Name"], move["MovedBy"]));
                    tool["Location"] = new JsonObject { ["Id"] = IdOf(to), ["Name"] = to["Name"]?.DeepClone() };
                    tool["RetrievedDate"] = move["Date"].DeepClone();
                    tool["RetrievedBy"] = move["MovedBy"]?.DeepClone();
                }
            }

            tools.ForEach(t => t["PictureUrl"] = ItemPictureUrls("20", IdOf(t)).LastOrDefault() ?? t["PictureUrl"]?.DeepClone());
            return tools;
        }
    }
}
