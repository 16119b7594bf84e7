// Stand-in for the app's backend: the machine register (with favourites), fault reports and machine log entries.
// The machines are data/Machines.json (or what is kept under /Machines), each counted with the fault
// reports kept for it; the overview pages through them by category and search text. A new fault report
// (PUT /Machines/{id}/FaultReports) is kept under /Machines/FaultReports in the shape the app reads a
// report in, and answered with the save result the app parses (Id 1000, Result [report]). A log entry
// (PUT /Machines/Remark/{id}) is kept under /Machines/Remarks in the shape of the app's machine report,
// and the remarks are read back for a machine and a period. A reading of hours and kilometres
// (PUT /Machines/Mileage/{id}) or a refuelling (PUT /Machines/FuelConsumption/{id}) is kept with its machine,
// and the machines read back carry the last hours and kilometres of either.
namespace MidaTo.Backend
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The machine requests.
    /// </summary>
    public partial class BackendServer
    {
        /// <summary>
        /// The answer of a save the server took (the app's MachineValidationErrorCode.Success).
        /// </summary>
        private const int MachineSaveSuccess = 1000;

        /// <summary>
        /// GET /Machines[?onlyWithExistingMalfunctionReports=True&amp;categoryId=&amp;searchQuery=]: the machines,
        /// only those with a fault report when asked.
        /// </summary>
        [Route("GET", "/Machines")]
        private JsonNode GetMachines(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var machines = FilteredMachines(query["categoryId"].ToString(), query["searchQuery"].ToString());
            if (string.Equals(query["onlyWithExistingMalfunctionReports"].ToString(), "True", StringComparison.OrdinalIgnoreCase))
            {
                machines = machines.Where(m => (int)m["NumberOfFaultReports"] > 0).ToList();
            }

            return new JsonArray(machines.ToArray<JsonNode>());
        }

        /// <summary>
        /// GET /Machines/{id} (one machine), /Machines/Overview?[categoryId=&amp;][searchQuery=&amp;]offset=&amp;limit=
        /// (a page of machines), /Machines/Remarks?offset&amp;limit[&amp;machineid]&amp;from&amp;to (log entries, newest first);
        /// any other /Machines/X is read as kept or seeded.
        /// </summary>
        [Route("GET", "/Machines/*")]
        private JsonNode GetMachinePart(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var segment = path.TrimEnd('/').Split('/').Last();
            if (int.TryParse(segment, out var id))
            {
                return FilteredMachines(null, null).FirstOrDefault(m => IdOf(m) == id);
            }

            if (segment.Equals("Overview", StringComparison.OrdinalIgnoreCase))
            {
                var page = FilteredMachines(query["categoryId"].ToString(), query["searchQuery"].ToString())
                    .Skip(int.Parse(query["offset"].ToString())).Take(int.Parse(query["limit"].ToString()));
                return new JsonArray(page.ToArray<JsonNode>());
            }

            if (segment.Equals("Remarks", StringComparison.OrdinalIgnoreCase))
            {
                var from = DateTime.Parse(query["from"].ToString(), CultureInfo.InvariantCulture);
                var to = DateTime.Parse(query["to"].ToString(), CultureInfo.InvariantCulture);
                var remarks = (Stored("/Machines/Remarks") ?? new JsonArray()).OfType<JsonObject>()
                    .Where(r => string.IsNullOrEmpty(query["machineid"].ToString()) || (int)r["Machine"]["Id"] == int.Parse(query["machineid"].ToString()))
                    .Where(r => DateTime.Parse((string)r["SubmittedDate"], CultureInfo.InvariantCulture) >= from && DateTime.Parse((string)r["SubmittedDate"], CultureInfo.InvariantCulture) <= to)
                    .Reverse()
                    .Skip(int.Parse(query["offset"].ToString())).Take(int.Parse(query["limit"].ToString()));
                return new JsonArray(remarks.Select(r => r.DeepClone()).ToArray());
            }

            return Read(path);
        }

        /// <summary>
        /// PUT /Machines/{machineId}/FaultReports: keeps a new fault report (parts and error types named from
        /// their lists, submitted now by the signed-in user, in the first status) and answers the save result.
        /// </summary>
        [Route("PUT", "/Machines/*/FaultReports")]
        private JsonNode SaveNewFaultReport(string path, JsonNode body)
        {
            var machineId = int.Parse(path.Split('/')[2]);
            var machine = FilteredMachines(null, null).First(m => IdOf(m) == machineId);
            var parts = Read("/Machines/FaultReports/ErrorCodes/Parts").AsArray().OfType<JsonObject>().ToList();
            var errorTypes = Read("/Machines/FaultReports/ErrorCodes/ErrorTypes").AsArray().OfType<JsonObject>().ToList();
            var status = Read("/Machines/FaultReports/StatusTypes").AsArray().OfType<JsonObject>().FirstOrDefault();
            var report = new JsonObject
            {
                ["Id"] = 0,
                ["Machine"] = new JsonObject { ["Id"] = machineId, ["Name"] = machine["Name"]?.DeepClone(), ["Category"] = machine["Category"]?.DeepClone() },
                ["ErrorCodes"] = new JsonArray(body["ErrorCodes"].AsArray().Select(code => (JsonNode)new JsonObject
                {
                    ["ProblemWith"] = parts.First(p => IdOf(p) == (int)code["PartId"]).DeepClone(),
                    ["ErrorType"] = errorTypes.First(t => IdOf(t) == (int)code["ErrorTypeId"]).DeepClone(),
                }).ToArray()),
                ["Comments"] = body["Comments"]?.DeepClone(),
                ["Kilometers"] = body["Kilometers"]?.DeepClone(),
                ["Hours"] = body["Hours"]?.DeepClone(),
                ["CanNotBeUsed"] = body["CanNotBeUsed"]?.DeepClone(),
                ["SmsesToResponsible"] = body["SmsesToResponsible"]?.DeepClone(),
                ["DateCreated"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                ["Status"] = status?["Name"]?.DeepClone(),
                ["FaultStatusType"] = status?.DeepClone(),
                ["SubmittedBy"] = SubmittingUser(),
            };
            Keep("/Machines/FaultReports", report);
            return new JsonObject
            {
                ["Id"] = MachineSaveSuccess,
                ["Message"] = string.Empty,
                ["Result"] = new JsonArray(report.DeepClone()),
            };
        }

        /// <summary>
        /// PUT /Machines/Remark/{machineId}: keeps a log entry (subject, description, work done named from the
        /// work done list) as the signed-in user's, dated now.
        /// </summary>
        [Route("PUT", "/Machines/Remark/*")]
        private JsonNode SaveMachineRemark(string path, JsonNode body)
        {
            var machineId = LastSegment(path);
            var machine = FilteredMachines(null, null).First(m => IdOf(m) == machineId);
            var workDone = Read("/Machines/WorkDone").AsArray().OfType<JsonObject>().ToList();
            var remark = new JsonObject
            {
                ["Id"] = 0,
                ["Mode"] = 2,
                ["Machine"] = new JsonObject { ["Id"] = machineId, ["Name"] = machine["Name"]?.DeepClone() },
                ["Subject"] = body["Subject"]?.DeepClone(),
                ["Description"] = body["Description"]?.DeepClone(),
                ["Kilometers"] = body["Kilometers"]?.DeepClone(),
                ["Hours"] = body["Hours"]?.DeepClone(),
                ["WorkDoneCollection"] = new JsonArray(body["WorkDoneIds"].AsArray()
                    .Select(w => workDone.First(d => IdOf(d) == (int)w).DeepClone()).ToArray()),
                ["SubmitterName"] = SubmittingUser()["Name"]?.DeepClone(),
                ["SubmittedDate"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
            };
            return Keep("/Machines/Remarks", remark);
        }

        /// <summary>
        /// PUT /Machines/Mileage/{machineId} (a reading of hours and kilometres) and /Machines/FuelConsumption/{machineId}
        /// (a refuelling): keeps the report with its machine and date; the machines read back carry the last hours and
        /// kilometres reported for each, by either.
        /// </summary>
        [Route("PUT", "/Machines/Mileage/*")]
        [Route("PUT", "/Machines/FuelConsumption/*")]
        private JsonNode SaveMachineReading(string path, JsonNode body)
        {
            var report = body.DeepClone().AsObject();
            report["MachineId"] = LastSegment(path);
            report["SubmittedDate"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            return Keep(path.Substring(0, path.LastIndexOf('/')), report);
        }

        /// <summary>
        /// POST /FavoriteMachine?machineId={id}&amp;isFavorite={True|False}: keeps the user's choice; the machines
        /// read back carry the last choice made for each.
        /// </summary>
        [Route("POST", "/FavoriteMachine")]
        private JsonNode SetFavoriteMachine(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            Keep("/FavoriteMachine", new JsonObject
            {
                ["MachineId"] = int.Parse(query["machineId"].ToString()),
                ["IsFavorite"] = bool.Parse(query["isFavorite"].ToString()),
            });
            return null;
        }

        /// <summary>
        /// The machines of a category (none or -1: all) whose name, number or registration holds the search text,
        /// each with the number of fault reports kept for it, its last reported hours and kilometres and the user's last
        /// favourite choice.
        /// </summary>
        private System.Collections.Generic.List<JsonObject> FilteredMachines(string categoryId, string searchQuery)
        {
            var reports = (Stored("/Machines/FaultReports") ?? new JsonArray()).OfType<JsonObject>().ToList();
            var favorites = (Stored("/FavoriteMachine") ?? new JsonArray()).OfType<JsonObject>().ToList();
            var readings = (Stored("/Machines/Mileage") ?? new JsonArray()).Concat(Stored("/Machines/FuelConsumption") ?? new JsonArray())
                .OfType<JsonObject>().OrderBy(IdOf).ToList();
            return Read("/Machines").AsArray().OfType<JsonObject>()
                .Where(m => string.IsNullOrEmpty(categoryId) || categoryId == "-1" || (int)m["Category"]["Id"] == int.Parse(categoryId))
                .Where(m => string.IsNullOrEmpty(searchQuery) || new[] { "Name", "InternalNumber", "RegistrationNo" }
                    .Any(k => m[k]?.ToString().Contains(searchQuery, StringComparison.OrdinalIgnoreCase) == true))
                .Select(m =>
                {
                    var machine = m.DeepClone().AsObject();
                    machine["NumberOfFaultReports"] = reports.Count(r => (int)r["Machine"]["Id"] == IdOf(m));
                    foreach (var reading in readings.Where(r => (int)r["MachineId"] == IdOf(m)))
                    {
                        machine["HoursUsed"] = reading["Hours"]?.DeepClone() ?? machine["HoursUsed"]?.DeepClone();
                        machine["Mileage"] = reading["Kilometers"]?.DeepClone() ?? machine["Mileage"]?.DeepClone();
                    }

                    var favorite = favorites.LastOrDefault(f => (int)f["MachineId"] == IdOf(m));
                    if (favorite != null)
                    {
                        machine["IsFavorite"] = favorite["IsFavorite"].DeepClone();
                    }

                    return machine;
                })
                .ToList();
        }

        /// <summary>
        /// The signed-in user of the request, as a submitter (AlternativeId is the user's id).
        /// </summary>
        private JsonObject SubmittingUser()
        {
            var name = tokens[CurrentRequest.Value.Headers["Token"].ToString()];
            var user = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "users.json"))).AsArray().OfType<JsonObject>()
                .First(u => u["Username"]?.ToString() == name)["User"];
            return new JsonObject { ["AlternativeId"] = user["Id"]?.DeepClone(), ["Name"] = user["Name"]?.DeepClone() };
        }
    }
}
