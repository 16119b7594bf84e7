// Stand-in for the app's backend on work routes (checkpoint rounds): the routes, their activities and checkpoints
// (with coordinates) are seeded in data/Workroutes.json and data/Workroutes/Activities.json. GET /Workroutes?query=
// lists the routes whose name holds the text; GET /Workroutes/{id} answers one, each checkpoint with its last
// completion. A run of a route is started with POST /Workroutes/Done {Id: route, Date} (answered with the run's id)
// and finished with PUT /Workroutes/Done {Id: run, Date}; a checkpoint completed (POST or PUT /Workroutes/Done/Instance,
// DoneWorkrouteInstanceWriter's object) is kept and answered as ComplitedWorkRouteInstance {Id, DoneDate,
// DoneByUser}.
namespace MidaTo.Backend
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Http;

    /// <summary>
    /// The work route requests.
    /// </summary>
    public partial class BackendServer
    {
        /// <summary>
        /// GET /Workroutes?query=: the seeded routes whose name holds the query.
        /// </summary>
        [Route("GET", "/Workroutes")]
        private JsonNode GetWorkRoutes(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query["query"].ToString();
            var routes = (Read("/Workroutes") as JsonArray).OfType<JsonObject>()
                .Where(r => ((string)r["Name"]).Contains(query, StringComparison.OrdinalIgnoreCase));
            return new JsonArray(routes.Select(WorkRoute).ToArray());
        }

        /// <summary>
        /// GET /Workroutes/{id}: one route; any other /Workroutes/X (the activities) is read as seeded.
        /// </summary>
        [Route("GET", "/Workroutes/*")]
        private JsonNode GetWorkRoute(string path, JsonNode body)
        {
            if (!int.TryParse(path.Split('/').Last(), out var id))
            {
                return Read(path);
            }

            var route = (Read("/Workroutes") as JsonArray).OfType<JsonObject>().FirstOrDefault(r => IdOf(r) == id);
            return route == null ? null : WorkRoute(route);
        }

        /// <summary>
        /// A seeded route with its last finished run and each checkpoint's last completion (when, by whom, the activity) from those kept.
        /// </summary>
        private JsonNode WorkRoute(JsonObject seeded)
        {
            var route = (JsonObject)seeded.DeepClone();
            var run = (Stored("/Workroutes/Done") ?? new JsonArray()).OfType<JsonObject>().LastOrDefault(r => (int)r["WorkrouteId"] == IdOf(route) && r["Finished"] != null);
            route["LastCompleted"] = run?["Finished"]?.DeepClone();
            route["LastCompletedBy"] = run?["DoneByUser"]?.DeepClone();
            var done = (Stored("/Workroutes/Done/Instance") ?? new JsonArray()).OfType<JsonObject>().ToList();
            foreach (var instance in route["WorkrouteInstances"].AsArray().OfType<JsonObject>())
            {
                var last = done.LastOrDefault(d => (int)d["WorkrouteInstanceId"] == IdOf(instance));
                if (last != null)
                {
                    instance["LastCompleted"] = last["End"]?.DeepClone();
                    instance["LastCompletedBy"] = last["DoneByUser"]?.DeepClone();
                    instance["LastActivity"] = route["Activities"].AsArray().OfType<JsonObject>()
                        .FirstOrDefault(a => last["WorkrouteActivityId"] != null && IdOf(a) == (int)last["WorkrouteActivityId"])?["Name"]?.DeepClone();
                }
            }

            return route;
        }

        /// <summary>
        /// POST /Workroutes/Done {Id: route, Date} starts a run and answers its id; PUT /Workroutes/Done {Id: run, Date}
        /// finishes that run.
        /// </summary>
        [Route("POST", "/Workroutes/Done")]
        [Route("PUT", "/Workroutes/Done")]
        private JsonNode SaveWorkRouteRun(string path, JsonNode body)
        {
            if (HttpMethods.IsPost(CurrentRequest.Value.Method))
            {
                var run = Keep(path, new JsonObject { ["WorkrouteId"] = body["Id"]?.DeepClone(), ["Start"] = body["Date"]?.DeepClone(), ["DoneByUser"] = new JsonObject { ["Name"] = RequestUser()["Name"]?.DeepClone() } });
                return JsonValue.Create(IdOf(run.AsObject()));
            }

            var kept = (Stored(path) ?? new JsonArray()).OfType<JsonObject>().FirstOrDefault(r => IdOf(r) == (int)body["Id"])
                ?? throw new BadHttpRequestException("No such run of a work route.", 404);
            kept["Finished"] = body["Date"]?.DeepClone();
            Keep(path, kept);
            return JsonValue.Create(IdOf(kept));
        }

        /// <summary>
        /// POST or PUT /Workroutes/Done/Instance: keeps the completed checkpoint with who completed it, and answers it.
        /// </summary>
        [Route("POST", "/Workroutes/Done/Instance")]
        [Route("PUT", "/Workroutes/Done/Instance")]
        private JsonNode SaveWorkRouteCheckpoint(string path, JsonNode body)
        {
            var done = (JsonObject)body.DeepClone();
            done["DoneByUser"] = new JsonObject { ["Name"] = RequestUser()["Name"]?.DeepClone() };
            var kept = Keep(path, done).AsObject();
            return new JsonObject { ["Id"] = IdOf(kept), ["DoneDate"] = kept["End"]?.DeepClone(), ["DoneByUser"] = kept["DoneByUser"]?.DeepClone() };
        }
    }
}
