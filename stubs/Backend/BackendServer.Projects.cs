// Stand-in for the app's backend (the MobileAPI server): the project endpoints. A project is kept as the
// app posts it (ProjectWriter: CustomerId, department and work description ids, permission user ids) and
// is answered in the two shapes the app parses: the list of /Projects (ProjectInner) and one project,
// /Projects/{id} (FullProject, with its customer, departments, work descriptions and permissions).
namespace MidaTo.Backend
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The project endpoints.
    /// </summary>
    public partial class BackendServer
    {
        #region Projects

        /// <summary>
        /// GET /Projects?includeDeactivatedProjects=: every project the server holds, in the list shape.
        /// </summary>
        [Route("GET", "/Projects")]
        private JsonNode GetProjects(string path, JsonNode body)
        {
            var list = new JsonArray();
            foreach (var project in Projects().OfType<JsonObject>())
            {
                var item = (JsonObject)project.DeepClone();
                item["WorkDescriptions"] = Referenced("/WorkDescriptions", project["WorkDescriptions"], "Id");
                item["HasSubprojects"] = SubProjectsOf(project) > 0;
                item["IsDone"] ??= project["Finished"]?.GetValue<bool>() ?? false;
                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// GET /Projects/{id}: one project, with the customer, departments, work descriptions and permissions it refers to.
        /// </summary>
        [Route("GET", "/Projects/*")]
        private JsonNode GetProject(string path, JsonNode body)
        {
            var id = int.Parse(path.TrimEnd('/').Split('/').Last(), CultureInfo.InvariantCulture);
            var project = Projects().OfType<JsonObject>().FirstOrDefault(p => IdOf(p) == id);
            if (project == null)
            {
                return null;
            }

            var item = (JsonObject)project.DeepClone();
            var customerId = project["CustomerId"]?.ToString();
            item["Customer"] = customerId == null ? null : Referenced("/Customers/Get", new JsonArray(JsonValue.Create(int.Parse(customerId, CultureInfo.InvariantCulture))), "Id").FirstOrDefault()?.DeepClone();
            item["Departments"] = Referenced("/Departments", project["Departments"], "Id");
            item["WorkDescriptions"] = Referenced("/WorkDescriptions", project["WorkDescriptions"], "Id");
            item["Permissions"] = Referenced("/PermissionsUsers", project["Permissions"], "AlternativeId");
            item["HasSubprojects"] = SubProjectsOf(project) > 0;
            item["SubProjectsAmount"] = SubProjectsOf(project);
            return item;
        }

        /// <summary>
        /// POST /Projects (a new project) and PUT /Projects (an edited one): keeps it and answers SaveProjectResult, Id 1000 meaning saved.
        /// </summary>
        [Route("POST", "/Projects")]
        [Route("PUT", "/Projects")]
        private JsonNode SaveProject(string path, JsonNode body)
        {
            lock (gate)
            {
                // The seeded projects are the server's own: they stay listed beside the ones the app adds.
                if (Stored("/Projects") == null)
                {
                    foreach (var seeded in Read("/Projects").AsArray())
                    {
                        Keep("/Projects", seeded);
                    }
                }

                // A new project (Id 0) takes the id after the highest one held, seeded ones included.
                if (body is JsonObject project && IdOf(project) <= 0)
                {
                    project["Id"] = Projects().OfType<JsonObject>().Select(IdOf).DefaultIfEmpty(0).Max() + 1;
                }

                // A project is active unless it is marked inactive (the app sends IsActive as it read it).
                if (body is JsonObject saved && saved["Inactive"] != null)
                {
                    saved["IsActive"] = !saved["Inactive"].GetValue<bool>();
                }

                Keep("/Projects", body);
            }

            return new JsonObject { ["Id"] = 1000, ["Message"] = null };
        }

        /// <summary>
        /// GET /ProjectNumber: the next free project number, as a JSON string (one above the highest number in use, with its prefix).
        /// </summary>
        [Route("GET", "/ProjectNumber")]
        private JsonNode GetProjectNumber(string path, JsonNode body)
        {
            var numbers = Projects().OfType<JsonObject>().Select(p => p["Number"]?.ToString() ?? string.Empty).ToList();
            var highest = numbers.OrderByDescending(Trailing).FirstOrDefault() ?? string.Empty;
            var prefix = highest.Substring(0, highest.Length - highest.Reverse().TakeWhile(char.IsDigit).Count());
            return JsonValue.Create(prefix + (Trailing(highest) + 1).ToString(CultureInfo.InvariantCulture));
        }

        private JsonArray Projects()
        {
            return Read("/Projects") as JsonArray ?? new JsonArray();
        }

        private int SubProjectsOf(JsonObject project)
        {
            var id = IdOf(project);
            return (Read("/SubProjects") as JsonArray ?? new JsonArray()).OfType<JsonObject>().Count(s => s["ProjectId"]?.ToString() == id.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The items of the list under <paramref name="path"/> whose <paramref name="key"/> is one of <paramref name="references"/>.
        /// </summary>
        private JsonArray Referenced(string path, JsonNode references, string key)
        {
            var wanted = (references as JsonArray ?? new JsonArray()).Select(r => r?.ToString()).ToList();
            var items = (Read(path) as JsonArray ?? new JsonArray()).OfType<JsonObject>();
            return new JsonArray(items.Where(i => wanted.Contains(i[key]?.ToString())).Select(i => i.DeepClone()).ToArray());
        }

        private static long Trailing(string number)
        {
            var digits = new string(number.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
            return digits.Length == 0 ? 0 : long.Parse(digits, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
