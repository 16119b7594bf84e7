// Stand-in for the app's backend: the calls of the geopositioning library (001 GeoOnlineDataService).
// A switch of monitoring for a project or subproject is kept with its state; the monitored geofences are
// the site geofences (data/Geofence.json, or what is kept under /Geofence) whose parent was last switched
// on; the check-in state of a parent follows the smart card registrations kept under /SmartCard, each of
// which checks in or out in turn.
namespace MidaTo.Backend
{
    using System;
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Threading;
    using Microsoft.AspNetCore.Http;

    /// <summary>
    /// The geofence and check-in state requests.
    /// </summary>
    public partial class BackendServer
    {
        /// <summary>
        /// The contexts of a geofence in the order the app numbers them (None, Project, SubProject).
        /// </summary>
        private static readonly string[] GeofenceContexts = { "None", "Project", "SubProject" };

        /// <summary>
        /// PUT /Geofence/SwitchMonitoringState/{parentId}?context={Project|SubProject}&amp;state={True|False}: keeps the switch.
        /// </summary>
        [Route("PUT", "/Geofence/SwitchMonitoringState/*")]
        private JsonNode SwitchMonitoringState(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            Keep("/Geofence/SwitchMonitoringState", new JsonObject
            {
                ["ParentId"] = LastSegment(path),
                ["Context"] = ContextNumber(query["context"].ToString()),
                ["State"] = bool.Parse(query["state"].ToString()),
            });
            return null;
        }

        /// <summary>
        /// GET /Geofence/GetMonitoredGeofencesV2/: the site geofences whose parent is switched on.
        /// </summary>
        [Route("GET", "/Geofence/GetMonitoredGeofencesV2")]
        private JsonNode GetMonitoredGeofences(string path, JsonNode body)
        {
            var switches = (Stored("/Geofence/SwitchMonitoringState") ?? new JsonArray()).OfType<JsonObject>().ToList();
            var monitored = Read("/Geofence").AsArray().OfType<JsonObject>()
                .Where(f => switches.LastOrDefault(s => (int)s["ParentId"] == (int)f["ParentId"] && (int)s["Context"] == (int)f["Context"])?["State"]?.GetValue<bool>() == true);
            return new JsonArray(monitored.Select(f => f.DeepClone()).ToArray());
        }

        /// <summary>
        /// GET /SmartCard/GetCheckInState/{parentId}?context=…: whether the user is checked in there, that is
        /// whether an odd number of registrations for that project (or subproject) is kept.
        /// </summary>
        [Route("GET", "/SmartCard/GetCheckInState/*")]
        private JsonNode GetCheckInState(string path, JsonNode body)
        {
            var parentId = LastSegment(path);
            var member = ContextNumber(CurrentRequest.Value.Query["context"].ToString()) == 2 ? "SubProjectId" : "ProjectId";
            var registrations = (Stored("/SmartCard") ?? new JsonArray()).OfType<JsonObject>()
                .Count(r => r[member] != null && (int)r[member] == parentId);
            return JsonValue.Create(registrations % 2 == 1);
        }

        private static int LastSegment(string path)
        {
            return int.Parse(path.TrimEnd('/').Split('/').Last());
        }

        private static int ContextNumber(string context)
        {
            return int.TryParse(context, out var number) ? number : Array.FindIndex(GeofenceContexts, c => string.Equals(c, context, StringComparison.OrdinalIgnoreCase));
        }
    }
}
