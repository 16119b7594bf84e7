// Stand-in for the app's backend (the MobileAPI server), the form drafts: GET /Forms/Temporary?moduleId= lists the
// projects (module 1) or machines (module 2) that hold kept forms of that module saved for later (TemporarilySaved), each with its number of drafts (AmountOfForms, which the list shows, and AmountOfTemporaryForms)
// and the subprojects that hold some (FormCategory: Id, Name, AmountOfTemporaryForms, SubProjects with ParentId).
// The drafts themselves are read through GET /Forms/Submitted?…&temporaryForms=true and GET /Forms/{id}.
namespace MidaTo.Backend
{
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The endpoint of the form drafts.
    /// </summary>
    public partial class BackendServer
    {
        #region FormDrafts

        /// <summary>
        /// GET /Forms/Temporary?moduleId=: the projects or machines (by ModuleInstanceId) with drafts of that module.
        /// </summary>
        [Route("GET", "/Forms/Temporary")]
        private JsonNode GetItemsWithDrafts(string path, JsonNode body)
        {
            var module = CurrentRequest.Value.Query["moduleId"].ToString();
            var drafts = (Stored("/Forms") ?? new JsonArray()).OfType<JsonObject>()
                .Where(f => f["ModuleId"]?.ToString() == module && (f["TemporarilySaved"]?.GetValue<bool>() ?? false)).ToList();
            var subProjects = (Read("/SubProjects") as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            var owners = (module == "2" ? FilteredMachines(null, null) : Projects().OfType<JsonObject>()).ToList();
            var items = new JsonArray();
            foreach (var group in drafts.GroupBy(f => f["ModuleInstanceId"]?.ToString()))
            {
                var project = owners.FirstOrDefault(p => IdOf(p).ToString() == group.Key);
                var subs = new JsonArray();
                foreach (var sub in group.Where(f => f["ModuleSubInstanceId"] != null).GroupBy(f => f["ModuleSubInstanceId"].ToString()))
                {
                    subs.Add(new JsonObject
                    {
                        ["Id"] = int.Parse(sub.Key),
                        ["Name"] = subProjects.FirstOrDefault(s => IdOf(s).ToString() == sub.Key)?["Name"]?.DeepClone(),
                        ["ParentId"] = int.Parse(group.Key),
                        ["AmountOfForms"] = sub.Count(),
                        ["AmountOfTemporaryForms"] = sub.Count(),
                    });
                }

                items.Add(new JsonObject
                {
                    ["Id"] = int.Parse(group.Key),
                    ["Name"] = project?["Name"]?.DeepClone() ?? group.First()["ModuleInstanceName"]?.DeepClone(),
                    ["AmountOfForms"] = group.Count(),
                    ["AmountOfTemporaryForms"] = group.Count(),
                    ["SubProjects"] = subs,
                });
            }

            return items;
        }

        #endregion
    }
}
