// Stand-in for the app's backend (the MobileAPI server): what the user menu's pages read beyond the general
// store. GET /MidaToNews lists the vendor's articles (seed data/MidaToNews.json, or what is kept there);
// GET /MidaToNews/{id} answers one article of that list. GET /User/GetPrivacyPolicy?language=… answers the
// address of the privacy policy in that language (data/PrivacyPolicy.json, by culture name, else by its language
// part, else English). GET and PUT /User/ReminderState read and keep the signed-in user's registration
// reminder state (off until the user sets it). GET /WorkhourSuggestion/get (and the /Authorize answer, as its
// WorkhourSuggestion) answers the signed-in user's default working hours as kept by PUT /WorkhourSuggestion (the
// standard wage id the app sends becomes that wage of /Wages, an unnamed one when it names none), or before the first save the seed
// data/WorkhourSuggestion/{user name}.json, else data/WorkhourSuggestion/get.json. GET /Competence?offset&limit
// answers that page of the competences (seed data/Competence.json, or what is kept there); POST /Competence keeps
// the competence of that Id (a new one without) with the category id, comment and dates the app sends, under the
// names the list answers them by. POST /Competence/{id}/document/ adds the document the app attaches (its link, an
// uploaded picture's Url) to that competence's Documents, as the list answers them, and answers 201 with its Link.
// A seeded document's Url is a path, a file of data/files that GET /files/{name} answers: the list answers it as its
// address on this server.
namespace MidaTo.Backend
{
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Http;

    /// <summary>
    /// The user menu's requests: MidaTo news, privacy policy, reminder state, default working hours, competences.
    /// </summary>
    public partial class BackendServer
    {
        /// <summary>
        /// One article of the MidaTo news list, by its id (the last path segment).
        /// </summary>
        [Route("GET", "/MidaToNews/*")]
        private JsonNode ReadMidaToNewsArticle(string path, JsonNode body)
        {
            int.TryParse(path.TrimEnd('/').Split('/').Last(), out var id);
            return (Read("/MidaToNews") as JsonArray)?.OfType<JsonObject>().FirstOrDefault(o => IdOf(o) == id)?.DeepClone();
        }

        /// <summary>
        /// The address of the privacy policy in the language the app asks for, as a JSON string.
        /// </summary>
        [Route("GET", "/User/GetPrivacyPolicy")]
        private JsonNode GetPrivacyPolicy(string path, JsonNode body)
        {
            var language = CurrentRequest.Value.Query["language"].ToString();
            var addresses = (JsonObject)Read("/PrivacyPolicy");
            return (addresses[language] ?? addresses[language.Split('-')[0]] ?? addresses["en"]).DeepClone();
        }

        /// <summary>
        /// GET /User/ReminderState: whether the signed-in user's registration reminder is on (false until set).
        /// </summary>
        [Route("GET", "/User/ReminderState")]
        private JsonNode GetReminderState(string path, JsonNode body)
        {
            var user = tokens[CurrentRequest.Value.Headers["Token"].ToString()];
            var kept = (Read("/User/ReminderState") as JsonArray)?.OfType<JsonObject>().LastOrDefault(o => o["User"]?.ToString() == user);
            return kept?["IsEnabled"]?.DeepClone() ?? JsonValue.Create(false);
        }

        /// <summary>
        /// PUT /User/ReminderState: keeps the state the app sends (true or false) for the signed-in user and answers it.
        /// </summary>
        [Route("PUT", "/User/ReminderState")]
        private JsonNode SaveReminderState(string path, JsonNode body)
        {
            var user = tokens[CurrentRequest.Value.Headers["Token"].ToString()];
            Keep("/User/ReminderState", new JsonObject { ["User"] = user, ["IsEnabled"] = body.GetValue<bool>() });
            return body.DeepClone();
        }

        /// <summary>
        /// GET /WorkhourSuggestion/get: the signed-in user's default working hours, or the seed for them.
        /// </summary>
        [Route("GET", "/WorkhourSuggestion/get")]
        private JsonNode GetWorkhourSuggestion(string path, JsonNode body)
        {
            return WorkhourSuggestionOf(tokens[CurrentRequest.Value.Headers["Token"].ToString()]);
        }

        /// <summary>
        /// A user's default working hours as kept, or the seed for them (also sent with the user's log-in).
        /// </summary>
        private JsonNode WorkhourSuggestionOf(string user)
        {
            var kept = (Read("/WorkhourSuggestion") as JsonArray)?.OfType<JsonObject>().LastOrDefault(o => o["User"]?.ToString() == user);
            if (kept != null)
            {
                var answer = (JsonObject)kept.DeepClone();
                answer.Remove("User");
                answer.Remove("Id");
                return answer;
            }

            // Before the first save: the user's own seed (data/WorkhourSuggestion/{user}.json), else the general one.
            var seed = Read("/WorkhourSuggestion/" + user);
            return seed is JsonObject ? seed : Read("/WorkhourSuggestion/get");
        }

        /// <summary>
        /// PUT /WorkhourSuggestion: keeps the signed-in user's default working hours and answers them as GET does.
        /// </summary>
        [Route("PUT", "/WorkhourSuggestion")]
        private JsonNode SaveWorkhourSuggestion(string path, JsonNode body)
        {
            var suggestion = (JsonObject)body.DeepClone();
            var wageId = suggestion["StandardWage"]?.GetValueKind() == System.Text.Json.JsonValueKind.Number ? suggestion["StandardWage"].GetValue<int>() : 0;
            var wage = (Read("/Wages") as JsonArray)?.OfType<JsonObject>().FirstOrDefault(w => IdOf(w) == wageId);
            suggestion["StandardWage"] = wage?.DeepClone() ?? new JsonObject { ["Id"] = 0, ["Name"] = string.Empty };

            suggestion["User"] = tokens[CurrentRequest.Value.Headers["Token"].ToString()];
            lock (gate)
            {
                var list = store[Key("/WorkhourSuggestion")] as JsonArray;
                list?.Remove(list.OfType<JsonObject>().FirstOrDefault(o => o["User"]?.ToString() == suggestion["User"].ToString()));
            }

            Keep("/WorkhourSuggestion", suggestion);
            return GetWorkhourSuggestion(path, null);
        }

        /// <summary>
        /// GET /Competence?offset=…&amp;limit=…: one page of the user's competences.
        /// </summary>
        [Route("GET", "/Competence")]
        private JsonNode GetCompetences(string path, JsonNode body)
        {
            int.TryParse(CurrentRequest.Value.Query["offset"].ToString(), out var offset);
            if (!int.TryParse(CurrentRequest.Value.Query["limit"].ToString(), out var limit))
            {
                limit = int.MaxValue;
            }

            var all = (Read(path) as JsonArray)?.Select(c => c?.DeepClone()) ?? Enumerable.Empty<JsonNode>();
            var page = new JsonArray(all.Skip(offset).Take(limit).ToArray());
            foreach (var document in page.SelectMany(c => c?["Documents"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                if (document["Url"]?.ToString().StartsWith('/') == true)
                {
                    document["Url"] = Url + document["Url"];
                }
            }

            return page;
        }

        /// <summary>
        /// GET /files/{name}: a file of data/files (a seeded competence's documents), as its bytes.
        /// </summary>
        [Open]
        [Route("GET", "/files/*")]
        private JsonNode GetFile(string path, JsonNode body)
        {
            var file = Path.Combine(dataFolder, "files", Path.GetFileName(path));
            if (!File.Exists(file))
            {
                throw new BadHttpRequestException("The file is not found.", 404);
            }

            CurrentRequest.Value.HttpContext.Items["RawAnswer"] = File.ReadAllBytes(file);
            return null;
        }

        /// <summary>
        /// POST /Competence: keeps the competence the app saves (CompetenceWriter's keys) in the list GET /Competence reads.
        /// </summary>
        [Route("POST", "/Competence")]
        private JsonNode SaveCompetence(string path, JsonNode body)
        {
            lock (gate)
            {
                var list = Read(path) as JsonArray ?? new JsonArray();
                var id = body["Id"]?.ToString();
                var competence = list.OfType<JsonObject>().FirstOrDefault(c => !string.IsNullOrEmpty(id) && c["Id"]?.ToString() == id);
                if (competence == null)
                {
                    competence = new JsonObject { ["Id"] = System.Guid.NewGuid().ToString(), ["Documents"] = new JsonArray() };
                    list.Add(competence);
                }

                competence["CategoryId"] = body["CategoryId"]?.DeepClone();
                competence["Comment"] = body["Comment"]?.DeepClone();
                competence["Completed"] = body["CompletionDate"]?.DeepClone();
                competence["Expire"] = body["ExpirationDate"]?.DeepClone();
                competence["Notification"] = body["NotificationDate"]?.DeepClone();
                store[Key(path)] = list;
                Save();
                Changed(path);
                return competence.DeepClone();
            }
        }

        /// <summary>
        /// POST /Competence/{id}/document/: keeps the document attached (CompetenceDocumentWriter's link) in the competence's
        /// Documents (Url, Type 0: an image) and answers 201 Created with the document (CompetenceDocumentResult's Link).
        /// </summary>
        [Route("POST", "/Competence/*/document")]
        private JsonNode AddCompetenceDocument(string path, JsonNode body)
        {
            var id = path.Split('/')[2];
            var document = new JsonObject { ["Id"] = System.Guid.NewGuid().ToString(), ["Url"] = body["link"]?.DeepClone(), ["Type"] = 0 };
            lock (gate)
            {
                var list = (JsonArray)Read("/Competence");
                ((JsonArray)list.OfType<JsonObject>().First(c => c["Id"]?.ToString() == id)["Documents"]).Add(document);
                store[Key("/Competence")] = list;
                Save();
                Changed("/Competence");
            }

            CurrentRequest.Value.HttpContext.Items["Status"] = 201;
            return new JsonObject { ["Id"] = document["Id"]?.DeepClone(), ["Link"] = document["Url"]?.DeepClone(), ["RegistrationId"] = id };
        }
    }
}
