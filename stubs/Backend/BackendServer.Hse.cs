// Stand-in for the app's backend: HSE reports, undesirable events (RUE) and quality deviations (QD). The values
// a report picks from (data/RUE/values.json, data/QD/values.json) and the company's report definitions
// (data/RUE/definition.json, data/QD/definition.json) are seeds. GET /RUE/report/0 (/QD/report/0) is a new report
// of the definition; a posted report is kept as the app wrote it, with its submitter and time, and read back with
// its definition, its chosen values as ids, its event time and its pictures. The submitter's reports of both kinds are listed on
// /reg/myregistrations; the messages appended to a report (/rue/message, /chat/message) are listed on
// /rue/message?reportId= and /chat/messages?chatId=. Improvement observations and suggestions (/observationssuggestions)
// are kept with their submitter and listed by submitter on /observationssuggestions/overview, with their photos. Safe job analyses
// (/sja/document) pick from seeded reasons and hazards (data/sja) and are listed on /sja/overview; participants added
// to a signed one are appended (/sja/participants). The BFF's GraphQL
// query for the latest published HSE handbook (POST /graphql) answers data/graphql/HSE.json.
namespace MidaTo.Backend
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Http;

    /// <summary>
    /// The HSE requests.
    /// </summary>
    public partial class BackendServer
    {
        /// <summary>
        /// The save result of a report the server took (QDValidationResult.Success).
        /// </summary>
        private const int ReportSaveSuccess = 1000;

        /// <summary>
        /// GET /RUE/report/{id}: a new report of the definition (id 0) or a kept one.
        /// </summary>
        [Route("GET", "/RUE/report/*")]
        private JsonNode GetRueReport(string path, JsonNode body)
        {
            return ReadReport("RUE", 0, int.Parse(path[(path.LastIndexOf('/') + 1)..], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// GET /QD/report/{id}: a new quality deviation of the definition (id 0) or a kept one.
        /// </summary>
        [Route("GET", "/QD/report/*")]
        private JsonNode GetQdReport(string path, JsonNode body)
        {
            return ReadReport("QD", 1, int.Parse(path[(path.LastIndexOf('/') + 1)..], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// POST /RUE/report[?anonymous=true]: keeps the report and answers with its id.
        /// </summary>
        [Route("POST", "/RUE/report")]
        private JsonNode SaveRueReport(string path, JsonNode body)
        {
            return SaveReport("RUE", 0, body.AsObject());
        }

        /// <summary>
        /// POST /QD/report: keeps the quality deviation and answers with its id, its chat and its attachments.
        /// </summary>
        [Route("POST", "/QD/report")]
        private JsonNode SaveQdReport(string path, JsonNode body)
        {
            return SaveReport("QD", 1, body.AsObject());
        }

        /// <summary>
        /// GET /reg/myregistrations?offset&amp;limit[&amp;projectId][&amp;registrationType]: the caller's reports, newest first.
        /// </summary>
        [Route("GET", "/reg/myregistrations")]
        private JsonNode GetMyRegistrations(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var me = SubmittingUser()["Id"]?.ToString();
            var all = new[] { "RUE", "QD" }.SelectMany((kind, type) => (Read("/" + kind + "/report") as JsonArray ?? new JsonArray())
                .OfType<JsonObject>().Select(r => ReadReport(kind, type, IdOf(r))));
            return new JsonArray(all
                .Where(r => r["SubmitterId"]?.ToString() == me)
                .Where(r => !query.ContainsKey("projectId") || r["ProjectId"]?.ToString() == query["projectId"].ToString())
                .Where(r => !query.ContainsKey("registrationType") || r["RegistrationType"]?.ToString() == query["registrationType"].ToString())
                .OrderByDescending(r => (string)r["SubmitDate"], StringComparer.Ordinal)
                .Skip(int.Parse(query["offset"].ToString(), CultureInfo.InvariantCulture))
                .Take(int.Parse(query["limit"].ToString(), CultureInfo.InvariantCulture))
                .Select(r => (JsonNode)r).ToArray());
        }

        /// <summary>
        /// GET /rue/message?reportId=: the messages of an undesirable event.
        /// </summary>
        [Route("GET", "/rue/message")]
        private JsonNode GetRueMessages(string path, JsonNode body)
        {
            return Messages("/rue/message", "ReportId", CurrentRequest.Value.Query["reportId"].ToString());
        }

        /// <summary>
        /// GET /chat/messages?chatId=: the messages of a quality deviation's chat.
        /// </summary>
        [Route("GET", "/chat/messages")]
        private JsonNode GetChatMessages(string path, JsonNode body)
        {
            return Messages("/chat/message", "ChatId", CurrentRequest.Value.Query["chatId"].ToString());
        }

        /// <summary>
        /// POST /rue/message: appends a message to an undesirable event.
        /// </summary>
        [Route("POST", "/rue/message")]
        private JsonNode AppendRueMessage(string path, JsonNode body)
        {
            return AppendMessage("/rue/message", body.AsObject());
        }

        /// <summary>
        /// POST /chat/message: appends a message to a quality deviation's chat.
        /// </summary>
        [Route("POST", "/chat/message")]
        private JsonNode AppendChatMessage(string path, JsonNode body)
        {
            return AppendMessage("/chat/message", body.AsObject());
        }

        /// <summary>
        /// POST /observationssuggestions: keeps an improvement observation or suggestion with its submitter and time.
        /// </summary>
        [Route("POST", "/observationssuggestions")]
        private JsonNode SaveObservationSuggestion(string path, JsonNode body)
        {
            var user = SubmittingUser();
            body["OwnerId"] = user["Id"]?.ToString();
            body["SubmitterName"] = user["Name"]?.DeepClone();
            body["DateSubmitted"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            body["ProjectName"] = Named("/Projects", body["ProjectId"])?["Name"]?.DeepClone();
            return Keep("/observationssuggestions", body);
        }

        /// <summary>
        /// GET /observationssuggestions/overview?submitterId&amp;offset&amp;count: the submitter's observations and suggestions,
        /// newest first.
        /// </summary>
        [Route("GET", "/observationssuggestions/overview")]
        private JsonNode GetObservationSuggestions(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            return new JsonArray((Read("/observationssuggestions") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Where(o => o["OwnerId"]?.ToString() == query["submitterId"].ToString())
                .Reverse()
                .Skip(int.Parse(query["offset"].ToString(), CultureInfo.InvariantCulture))
                .Take(int.Parse(query["count"].ToString(), CultureInfo.InvariantCulture))
                .Select(o =>
                {
                    // The photos are posted as the addresses SaveImageUrls and read back as Pictures.
                    var item = o.DeepClone().AsObject();
                    item["Pictures"] = new JsonArray((o["SaveImageUrls"] as JsonArray ?? new JsonArray())
                        .Select(u => (JsonNode)new JsonObject { ["Url"] = u?.DeepClone() }).ToArray());
                    return (JsonNode)item;
                }).ToArray());
        }

        /// <summary>
        /// POST /sja/document: keeps a new safe job analysis, open (status 0), with its submitter and time.
        /// </summary>
        [Route("POST", "/sja/document")]
        private JsonNode SaveSafeJobAnalysis(string path, JsonNode body)
        {
            var user = SubmittingUser();
            body["SubmittedById"] = user["Id"]?.ToString();
            body["SubmittedByName"] = user["Name"]?.DeepClone();
            body["SubmittedDate"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            body["Status"] = 0;
            return SafeJobAnalysisSaved(body.AsObject());
        }

        /// <summary>
        /// PUT /sja/document?id=: keeps the changed analysis; its submitter, time and status stay, and so does what the PUT does not send.
        /// </summary>
        [Route("PUT", "/sja/document")]
        private JsonNode UpdateSafeJobAnalysis(string path, JsonNode body)
        {
            var old = Read("/sja/document/" + CurrentRequest.Value.Query["id"]) as JsonObject
                ?? throw new BadHttpRequestException("The safe job analysis is not found.", 404);
            var owned = new[] { "SubmittedById", "SubmittedByName", "SubmittedDate", "Status", "Signatures", "SignaturesRequested" };
            foreach (var kept in old.Where(p => owned.Contains(p.Key) || !body.AsObject().ContainsKey(p.Key)).ToList())
            {
                body[kept.Key] = kept.Value?.DeepClone();
            }

            return SafeJobAnalysisSaved(body.AsObject());
        }

        /// <summary>
        /// GET /sja/document/{id}: the analysis, each participant with the signature kept for it (type 24).
        /// </summary>
        [Route("GET", "/sja/document/*")]
        private JsonNode GetSafeJobAnalysis(string path, JsonNode body)
        {
            var analysis = Read(path) as JsonObject ?? throw new BadHttpRequestException("The safe job analysis is not found.", 404);
            var signatures = (Read("/Signature") as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(s => (int)s["Type"] == 24).ToList();
            foreach (var participant in (analysis["Participants"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var signature = signatures.LastOrDefault(s => (int)s["ItemId"] == IdOf(participant));
                participant["SignatureUrl"] = signature?["Url"]?.DeepClone();
                participant["SignatureDate"] = signature?["SignatureDate"]?.DeepClone();
            }

            return analysis;
        }

        /// <summary>
        /// POST /sja/change-status?id&amp;status: sets the analysis' status (completed, or started again).
        /// </summary>
        [Route("POST", "/sja/change-status")]
        private JsonNode ChangeSafeJobAnalysisStatus(string path, JsonNode body)
        {
            return ChangeSafeJobAnalysis(CurrentRequest.Value.Query["id"].ToString(), "Status", int.Parse(CurrentRequest.Value.Query["status"].ToString(), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// PUT /sja/document/{id}/notifications: the participants are asked for their signatures.
        /// </summary>
        [Route("PUT", "/sja/document/*/notifications")]
        private JsonNode RequestSafeJobAnalysisSignatures(string path, JsonNode body)
        {
            return ChangeSafeJobAnalysis(path.Split('/')[3], "SignaturesRequested", true);
        }

        /// <summary>
        /// POST /sja/participants?id=: the participants added to an analysis that is signed already.
        /// </summary>
        [Route("POST", "/sja/participants")]
        private JsonNode AppendSafeJobAnalysisParticipants(string path, JsonNode body)
        {
            var analysis = Read("/sja/document/" + CurrentRequest.Value.Query["id"]) as JsonObject
                ?? throw new BadHttpRequestException("The safe job analysis is not found.", 404);
            var participants = analysis["Participants"] as JsonArray ?? new JsonArray();
            foreach (var participant in body.AsArray())
            {
                participants.Add(participant.DeepClone());
            }

            analysis["Participants"] = participants.DeepClone();
            return SafeJobAnalysisSaved(analysis);
        }

        /// <summary>
        /// Sets one value of a kept analysis.
        /// </summary>
        private JsonNode ChangeSafeJobAnalysis(string id, string name, JsonNode value)
        {
            var analysis = Read("/sja/document/" + id) as JsonObject ?? throw new BadHttpRequestException("The safe job analysis is not found.", 404);
            analysis[name] = value;
            Keep("/sja/document", analysis);
            return new JsonObject { ["Id"] = IdOf(analysis) };
        }

        /// <summary>
        /// GET /sja/overview?Skip&amp;Take[&amp;ProjectId][&amp;Status][&amp;TitleSearch]: the analyses, newest first, as
        /// { data, total }.
        /// </summary>
        [Route("GET", "/sja/overview")]
        private JsonNode GetSafeJobAnalyses(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var all = (Read("/sja/document") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Where(a => !query.ContainsKey("ProjectId") || a["ProjectId"]?.ToString() == query["ProjectId"].ToString())
                .Where(a => !query.ContainsKey("Status") || a["Status"]?.ToString() == query["Status"].ToString())
                .Where(a => !query.ContainsKey("TitleSearch") || ((string)a["Title"] ?? string.Empty).Contains(query["TitleSearch"].ToString(), StringComparison.OrdinalIgnoreCase))
                .Reverse().ToList();
            return new JsonObject
            {
                ["data"] = new JsonArray(all.Skip(int.Parse(query["Skip"].ToString(), CultureInfo.InvariantCulture))
                    .Take(int.Parse(query["Take"].ToString(), CultureInfo.InvariantCulture)).Select(a => a.DeepClone()).ToArray()),
                ["total"] = all.Count,
            };
        }

        /// <summary>
        /// Keeps an analysis with its project's name and counts, and answers the save result the app reads.
        /// </summary>
        private JsonNode SafeJobAnalysisSaved(JsonObject analysis)
        {
            // The app writes "Subtasks" and reads "SubTasks".
            if (analysis["Subtasks"] is JsonArray subtasks)
            {
                analysis.Remove("Subtasks");
                analysis["SubTasks"] = subtasks;
            }

            foreach (var participant in (analysis["Participants"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(p => IdOf(p) <= 0))
            {
                lock (gate)
                {
                    participant["Id"] = nextId++;
                }
            }

            analysis["ProjectName"] = Named("/Projects", analysis["ProjectId"])?["Name"]?.DeepClone();
            analysis["SubTasksCount"] = (analysis["SubTasks"] as JsonArray)?.Count ?? 0;
            analysis["ParticipantsCount"] = (analysis["Participants"] as JsonArray)?.Count ?? 0;
            var id = IdOf(Keep("/sja/document", analysis).AsObject());
            return new JsonObject { ["SJAId"] = id, ["Value"] = id, ["Result"] = ReportSaveSuccess, ["IsSuccess"] = true };
        }

        /// <summary>
        /// POST /graphql (the BFF, Settings.BffUrl): the query latestDocument(documentType: X) answers the published document
        /// of that type from data/graphql/X.json, to a caller with a valid bearer token; the document center's operations are
        /// answered by their name (BackendServer.Documents.cs).
        /// </summary>
        [Open]
        [Route("POST", "/graphql")]
        private JsonNode GraphQL(string path, JsonNode body)
        {
            var bearer = CurrentRequest.Value.Headers["Authorization"].ToString();
            if (!bearer.StartsWith("Bearer ", StringComparison.Ordinal) || !tokens.ContainsKey(bearer.Substring(7)))
            {
                throw new BadHttpRequestException("Authorization has been denied for this request.", 401);
            }

            if (Documents((string)body?["operationName"], body?["variables"] as JsonObject, bearer.Substring(7)) is JsonNode answer)
            {
                return answer;
            }

            var type = System.Text.RegularExpressions.Regex.Match((string)body?["query"] ?? string.Empty, @"latestDocument\(documentType:\s*(\w+)\)");
            var seed = Path.Combine(dataFolder, "graphql", type.Groups[1].Value + ".json");
            if (!type.Success || !File.Exists(seed))
            {
                return new JsonObject { ["data"] = new JsonObject { ["latestDocument"] = null } };
            }

            return new JsonObject { ["data"] = new JsonObject { ["latestDocument"] = JsonNode.Parse(File.ReadAllText(seed)) } };
        }

        /// <summary>
        /// A report in the shape RUHReport reads: the kept one (or a new one for id 0) with its definition, its
        /// type, its project's name and its chosen values as ids by value type.
        /// </summary>
        private JsonObject ReadReport(string kind, int type, int id)
        {
            var definition = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, kind, "definition.json")));
            var report = id == 0 ? new JsonObject { ["Id"] = 0 } : Read("/" + kind + "/report/" + id) as JsonObject;
            if (report == null)
            {
                throw new BadHttpRequestException("The report is not found.", 404);
            }

            report[type == 0 ? "RUEDefinitionId" : "DefinitionId"] = IdOf(definition.AsObject());
            report["RegistrationType"] = type;
            report["Definition"] = definition;
            report["ProjectName"] = Named("/Projects", report["ProjectId"])?["Name"]?.DeepClone();
            report["Values"] = new JsonArray((report["Values"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(v => (JsonNode)new JsonObject
            {
                ["ValueType"] = v["Type"]?.DeepClone(),
                ["Values"] = new JsonArray(v["Values"].AsArray().Select(i => (JsonNode)(i is JsonObject o ? IdOf(o) : (int)i)).ToArray()),
            }).ToArray());
            if (id > 0)
            {
                // A quality deviation is posted with its DiscoveredDateTime, which the list reads as EventTime; the pictures
                // are those put against the report's id (type 21 RUE, 23 QD).
                report["EventTime"] = report["EventTime"]?.DeepClone() ?? report["DiscoveredDateTime"]?.DeepClone();
                report["Pictures"] = new JsonArray(ItemPictureUrls(type == 0 ? "21" : "23", id).Select(u => (JsonNode)new JsonObject { ["Url"] = u }).ToArray());
                report["MessageCount"] = type == 0 ? Messages("/rue/message", "ReportId", id.ToString(CultureInfo.InvariantCulture)).Count
                    : Messages("/chat/message", "ChatId", report["ChatId"]?.ToString()).Count;
            }

            return report;
        }

        /// <summary>
        /// Keeps a posted report with its submitter and time, and answers the save result the app reads.
        /// </summary>
        private JsonNode SaveReport(string kind, int type, JsonObject report)
        {
            report["SubmitterId"] = SubmittingUser()["Id"]?.ToString();
            report["SubmitDate"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            report["AnonymousSubmission"] = CurrentRequest.Value.Query["anonymous"].ToString() == "true";
            var kept = Keep("/" + kind + "/report", report).AsObject();
            var id = IdOf(kept);
            if (type == 1)
            {
                kept["ChatId"] = id;
                kept["AttachmentId"] = id;
                Keep("/" + kind + "/report", kept);
            }

            return new JsonObject { ["Value"] = id, ["Result"] = ReportSaveSuccess, ["ChatId"] = id, ["AttachmentId"] = id };
        }

        /// <summary>
        /// The messages kept under a path whose given key has the given value, each marked as the caller's or not.
        /// </summary>
        private JsonArray Messages(string path, string key, string value)
        {
            var me = SubmittingUser()["Id"]?.ToString();
            var all = (Read(path) as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(m => m[key]?.ToString() == value).ToList();
            foreach (var message in all)
            {
                message["IsMy"] = message["SubmitterId"]?.ToString() == me;
            }

            return new JsonArray(all.Select(m => m.DeepClone()).ToArray());
        }

        /// <summary>
        /// Keeps a message with its sender and time.
        /// </summary>
        private JsonNode AppendMessage(string path, JsonObject message)
        {
            var user = SubmittingUser();
            message["SubmitterId"] = user["Id"]?.ToString();
            message["SubmitterName"] = user["Name"]?.DeepClone();
            message["TimeStamp"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            Keep(path, message);
            return new JsonObject { ["Id"] = IdOf(message) };
        }
    }
}
