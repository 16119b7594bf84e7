// Stand-in for the app's backend: the machine register (with favourites), fault reports and machine log entries.
// The machines are data/Machines.json (or what is kept under /Machines), each counted with the fault
// reports kept for it; the overview pages through them by category and search text. A new fault report
// (PUT /Machines/{id}/FaultReports) is kept under /Machines/FaultReports in the shape the app reads a
// report in, and answered with the save result the app parses (Id 1000, Result [report]). A log entry
// (PUT /Machines/Remark/{id}) is kept under /Machines/Remarks in the shape of the app's machine report,
// and the remarks are read back for a machine and a period. A reading of hours and kilometres
// (PUT /Machines/Mileage/{id}) or a refuelling (PUT /Machines/FuelConsumption/{id}) is kept with its machine,
// and the machines read back carry the last hours and kilometres of either. The fault reports are listed by
// the app's filter and changed (PUT /Machines/FaultReports/{id}) in place.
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
        /// (a page of machines), /Machines/FaultReports?offset&amp;limit&amp;… (fault reports, newest first),
        /// /Machines/Remarks?offset&amp;limit[&amp;machineid]&amp;from&amp;to (log entries, newest first);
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

            if (segment.Equals("FaultReports", StringComparison.OrdinalIgnoreCase))
            {
                return new JsonArray(FilteredFaultReports(query).Select(r => r.DeepClone()).ToArray());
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
                ["Machine"] = new JsonObject
                {
                    ["Id"] = machineId,
                    ["Name"] = machine["Name"]?.DeepClone(),
                    ["InternalNumber"] = machine["InternalNumber"]?.DeepClone(),
                    ["Category"] = machine["Category"]?.DeepClone(),
                },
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
                ["ResponsibleUsers"] = machine["ResponsibleUsers"]?.DeepClone(),
            };
            Keep("/Machines/FaultReports", report);
            report["ErrorMessageNumber"] = IdOf(report);
            Keep("/Machines/FaultReports", report);
            return new JsonObject
            {
                ["Id"] = MachineSaveSuccess,
                ["Message"] = string.Empty,
                ["Result"] = new JsonArray(report.DeepClone()),
            };
        }

        /// <summary>
        /// PUT /Machines/FaultReports/{id}: keeps the change of a fault report (its faults, comments, status, feedback,
        /// who repairs it, who repaired it and when) and answers the save result.
        /// </summary>
        [Route("PUT", "/Machines/FaultReports/*")]
        private JsonNode UpdateFaultReport(string path, JsonNode body)
        {
            var report = Read(path)?.AsObject();
            if (report == null)
            {
                return new JsonObject { ["Id"] = 0, ["Message"] = "The fault report is not found." };
            }

            var parts = Read("/Machines/FaultReports/ErrorCodes/Parts").AsArray().OfType<JsonObject>().ToList();
            var errorTypes = Read("/Machines/FaultReports/ErrorCodes/ErrorTypes").AsArray().OfType<JsonObject>().ToList();
            var fixer = Read("/PermissionsUsers").AsArray().OfType<JsonObject>().FirstOrDefault(u => u["Id"]?.ToString() == body["BeeingFixedBy"]?.ToString());
            report["ErrorCodes"] = new JsonArray(body["ErrorCodes"].AsArray().Select(code => (JsonNode)new JsonObject
            {
                ["ProblemWith"] = parts.First(p => IdOf(p) == (int)code["PartId"]).DeepClone(),
                ["ErrorType"] = errorTypes.First(t => IdOf(t) == (int)code["ErrorTypeId"]).DeepClone(),
            }).ToArray());
            foreach (var key in new[] { "Comments", "Kilometers", "Hours", "CanNotBeUsed", "Feedback", "RepairedBy", "SmsToSubmitter", "SmsesToResponsible" })
            {
                report[key] = body[key]?.DeepClone();
            }

            report["FaultStatusType"] = body["StatusType"]?.DeepClone();
            report["Status"] = body["StatusType"]?["Name"]?.DeepClone();
            report["BeeingFixedBy"] = fixer?.DeepClone();
            report["DateRepaired"] = body["RepairedDate"]?.DeepClone();
            Keep("/Machines/FaultReports", report);
            return new JsonObject
            {
                ["Id"] = MachineSaveSuccess,
                ["Message"] = string.Empty,
                ["Result"] = new JsonArray(report.DeepClone()),
            };
        }

        /// <summary>
        /// GET /Machines/FaultReports/SubmittedByList (the users who submitted the kept fault reports) and
        /// /RepairedByList (the names written as repairers of the kept fault reports).
        /// </summary>
        [Route("GET", "/Machines/FaultReports/SubmittedByList")]
        [Route("GET", "/Machines/FaultReports/RepairedByList")]
        private JsonNode GetFaultReportPeople(string path, JsonNode body)
        {
            var reports = (Stored("/Machines/FaultReports") ?? new JsonArray()).OfType<JsonObject>().ToList();
            if (path.EndsWith("RepairedByList", StringComparison.OrdinalIgnoreCase))
            {
                return new JsonArray(reports.Select(r => r["RepairedBy"]?.ToString()).Where(n => !string.IsNullOrWhiteSpace(n))
                    .Distinct().Select(n => (JsonNode)n).ToArray());
            }

            return new JsonArray(reports.Select(r => r["SubmittedBy"]).Where(u => u != null)
                .GroupBy(u => u["Id"]?.ToString()).Select(g => g.First().DeepClone()).ToArray());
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
                ["Machine"] = new JsonObject { ["Id"] = machineId, ["Name"] = machine["Name"]?.DeepClone(), ["InternalNumber"] = machine["InternalNumber"]?.DeepClone() },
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
        /// each with the number of fault reports and submitted forms (module 2, machines) kept for it, its last reported
        /// hours and kilometres and the user's last favourite choice.
        /// </summary>
        private System.Collections.Generic.List<JsonObject> FilteredMachines(string categoryId, string searchQuery)
        {
            var reports = (Stored("/Machines/FaultReports") ?? new JsonArray()).OfType<JsonObject>().ToList();
            var favorites = (Stored("/FavoriteMachine") ?? new JsonArray()).OfType<JsonObject>().ToList();
            var forms = (Stored("/Forms") ?? new JsonArray()).OfType<JsonObject>().ToList();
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
                    machine["SubmittedFormsCount"] = forms.Count(f => f["ModuleId"]?.ToString() == "2" && f["ModuleInstanceId"]?.ToString() == IdOf(m).ToString(CultureInfo.InvariantCulture)
                        && f["TemporarilySaved"]?.GetValue<bool>() != true);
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
        /// The kept fault reports that pass the list's filter (submitter, machine, category, status, not usable, period;
        /// the repaired ones only when asked), newest first, one page of them.
        /// </summary>
        private System.Collections.Generic.IEnumerable<JsonObject> FilteredFaultReports(Microsoft.AspNetCore.Http.IQueryCollection query)
        {
            var fixedStatuses = Read("/Machines/FaultReports/StatusTypes").AsArray().OfType<JsonObject>()
                .Where(t => t["IsFixed"]?.GetValue<bool>() == true).Select(IdOf).ToList();
            var machines = FilteredMachines(query["machineCategoryId"].ToString(), null).Select(IdOf).ToList();
            string Value(string key) => query[key].ToString();
            return (Stored("/Machines/FaultReports") ?? new JsonArray()).OfType<JsonObject>()
                .Where(r => Value("submittedBy") == string.Empty || r["SubmittedBy"]?["Id"]?.ToString() == Value("submittedBy"))
                .Where(r => Value("machineId") == string.Empty || (int)r["Machine"]["Id"] == int.Parse(Value("machineId")))
                .Where(r => machines.Contains((int)r["Machine"]["Id"]))
                .Where(r => Value("statusId") == string.Empty || IdOf(r["FaultStatusType"].AsObject()) == int.Parse(Value("statusId")))
                .Where(r => Value("notUsable") != "True" || (bool)r["CanNotBeUsed"])
                .Where(r => Value("includeFixed") == "True" || !fixedStatuses.Contains(IdOf(r["FaultStatusType"].AsObject())))
                .Where(r => Value("numberOfDays") == string.Empty
                    || DateTime.Parse((string)r["DateCreated"], CultureInfo.InvariantCulture) >= DateTime.Today.AddDays(-int.Parse(Value("numberOfDays"))))
                .Reverse()
                .Skip(int.Parse(Value("offset"))).Take(int.Parse(Value("limit")));
        }

        /// <summary>
        /// The signed-in user of the request, as a submitter (a user permission, whose Id is the user's id).
        /// </summary>
        private JsonObject SubmittingUser()
        {
            var name = tokens[CurrentRequest.Value.Headers["Token"].ToString()];
            var user = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "users.json"))).AsArray().OfType<JsonObject>()
                .First(u => u["Username"]?.ToString() == name)["User"];
            return new JsonObject { ["Id"] = user["Id"]?.DeepClone(), ["Name"] = user["Name"]?.DeepClone() };
        }
    }
}
