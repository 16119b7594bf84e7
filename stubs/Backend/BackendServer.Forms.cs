// Stand-in for the app's backend (the MobileAPI server), the forms: the categories and definitions are seeds
// (data/Forms/Categories/{module}.json, data/Forms/Definitions.json); one definition is served from the seeded
// list (GET /Forms/FormDefinition/{id}); a filled-in form (FormWriter: FormId, DefFormId, ModuleId,
// ModuleInstanceId, Elements with FormControlId and the answers) is kept under /Forms on PUT /Forms/Save and
// answered as SaveFormResult {Id: 1000, Message, Result: [form]}; GET /Forms/Submitted lists what is kept
// (newest first, paged, with the filters the app sends) and GET /Forms/{id} is one kept form.
namespace MidaTo.Backend
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The form endpoints.
    /// </summary>
    public partial class BackendServer
    {
        #region Forms

        /// <summary>
        /// GET /Forms/FormDefinition/{id}: one definition of data/Forms/Definitions.json, with its elements.
        /// </summary>
        [Route("GET", "/Forms/FormDefinition/*")]
        private JsonNode GetFormDefinition(string path, JsonNode body)
        {
            var id = int.Parse(path.TrimEnd('/').Split('/').Last(), CultureInfo.InvariantCulture);
            return Read("/Forms/Definitions").AsArray().OfType<JsonObject>().FirstOrDefault(d => IdOf(d) == id)?.DeepClone();
        }

        /// <summary>
        /// PUT /Forms/Save: keeps the form (a new one, FormId 0, gets the next id; a kept one is replaced) with what
        /// the server adds to it (who filled it out, its definition as FormTemplate, the names and numbers of its
        /// project and subproject, the ids of the answers), and answers the save result, Id 1000 meaning saved.
        /// </summary>
        [Route("PUT", "/Forms/Save")]
        private JsonNode SaveForm(string path, JsonNode body)
        {
            var form = (JsonObject)(body?.DeepClone() ?? new JsonObject());
            var formId = form["FormId"]?.GetValue<int>() ?? 0;
            form["Id"] = formId > 0 ? formId : 0;
            form["FilledOutBy"] = RequestUser()["Name"]?.DeepClone();
            var definition = Read("/Forms/Definitions").AsArray().OfType<JsonObject>().FirstOrDefault(d => IdOf(d) == (form["DefFormId"]?.GetValue<int>() ?? 0));
            form["FormDefinitionCategoryId"] = definition?["FormDefinitionCategoryId"]?.DeepClone();
            form["FormTemplate"] = definition?.DeepClone();
            var projectId = form["ModuleInstanceId"]?.GetValueKind() == System.Text.Json.JsonValueKind.Number ? form["ModuleInstanceId"].GetValue<int>() : 0;
            var project = Projects().OfType<JsonObject>().FirstOrDefault(p => IdOf(p) == projectId);
            form["ModuleInstanceName"] = project?["Name"]?.DeepClone();
            form["ModuleInstanceNumber"] = project?["Number"]?.DeepClone();
            var subProjectId = form["ModuleSubInstanceId"]?.GetValueKind() == System.Text.Json.JsonValueKind.Number ? form["ModuleSubInstanceId"].GetValue<int>() : 0;
            if (subProjectId == -1)
            {
                // The online writer sends -1 for a project without subproject; the form is kept with none.
                form["ModuleSubInstanceId"] = null;
            }

            var subProject = (Read("/SubProjects") as JsonArray ?? new JsonArray()).OfType<JsonObject>().FirstOrDefault(p => IdOf(p) == subProjectId);
            form["ModuleSubInstanceName"] = subProject?["Name"]?.DeepClone();
            form["ModuleSubInstanceNumber"] = subProject?["Number"]?.DeepClone();

            lock (gate)
            {
                // Each answer gets the id the server keeps it under (its FormControlDataId on the next edit).
                foreach (var element in (form["Elements"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                {
                    if (IdOf(element) <= 0)
                    {
                        element["Id"] = nextId++;
                    }
                }

                var kept = (JsonObject)Keep("/Forms", form);
                kept["FormId"] = IdOf(kept);
                Keep("/Forms", kept);
                return new JsonObject
                {
                    ["Id"] = 1000,
                    ["Message"] = null,
                    ["Result"] = new JsonArray(kept.DeepClone()),
                };
            }
        }

        /// <summary>
        /// GET /Forms/Submitted?moduleId=&amp;[startDate=&amp;endDate=&amp;]offset=&amp;limit=[&amp;moduleInstanceId][&amp;moduleSubInstanceId][&amp;categoryId][&amp;byCurrentUser][&amp;subjectSearch]&amp;temporaryForms=:
        /// the kept forms of that module that match, newest first, from offset, at most limit of them.
        /// </summary>
        [Route("GET", "/Forms/Submitted")]
        private JsonNode GetSubmittedForms(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            string Text(string name) => query[name].ToString();
            var forms = (Stored("/Forms") ?? new JsonArray()).OfType<JsonObject>()
                .Where(f => f["ModuleId"]?.ToString() == Text("moduleId"))
                .Where(f => (f["TemporarilySaved"]?.GetValue<bool>() ?? false) == bool.Parse(Text("temporaryForms")));
            if (query.ContainsKey("startDate") && query.ContainsKey("endDate"))
            {
                var start = DateTime.Parse(Text("startDate"), CultureInfo.InvariantCulture);
                var end = DateTime.Parse(Text("endDate"), CultureInfo.InvariantCulture);
                forms = forms.Where(f => FilledOut(f) >= start && FilledOut(f) <= end);
            }

            foreach (var name in new[] { "moduleInstanceId", "moduleSubInstanceId" })
            {
                if (query.ContainsKey(name))
                {
                    var key = char.ToUpperInvariant(name[0]) + name.Substring(1);
                    forms = forms.Where(f => f[key]?.ToString() == Text(name));
                }
            }

            if (query.ContainsKey("categoryId"))
            {
                forms = forms.Where(f => f["FormDefinitionCategoryId"]?.ToString() == Text("categoryId"));
            }

            if (query.ContainsKey("byCurrentUser"))
            {
                var user = RequestUser()["Name"]?.ToString();
                forms = forms.Where(f => f["FilledOutBy"]?.ToString() == user);
            }

            if (query.ContainsKey("subjectSearch"))
            {
                forms = forms.Where(f => (f["Subject"]?.ToString() ?? string.Empty).Contains(Text("subjectSearch"), StringComparison.OrdinalIgnoreCase));
            }

            var page = forms.OrderByDescending(FilledOut).ThenByDescending(IdOf)
                .Skip(int.Parse(Text("offset"), CultureInfo.InvariantCulture))
                .Take(int.Parse(Text("limit"), CultureInfo.InvariantCulture));
            return new JsonArray(page.Select(f => f.DeepClone()).ToArray());
        }

        private static DateTime FilledOut(JsonObject form)
        {
            return DateTime.Parse(form["FilledOutDate"].ToString(), CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
