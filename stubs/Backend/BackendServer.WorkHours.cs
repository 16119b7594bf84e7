// Stand-in for the app's backend (the MobileAPI server), work hours: POST/PUT /WorkHour keeps the
// registration the app writes (WorkhourItemWriter: ProjectId, WorkDescriptionId, Type as an id …) in the
// shape the app reads back (WorkhourItem: Project, WorkDescription, Type as objects), taken from the
// reference lists the server holds, and answers WorkhourItemSaveResult {Id: 1000, Message, WorkHour: [item]}.
// Each is kept with its worker (WorkerId, the signed-in user's); GET /WorkHour then returns the signed-in user's own,
// /WorkHour/{id} the one kept; DELETE /WorkHour/{id} removes it.
namespace MidaTo.Backend
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The work hour registrations.
    /// </summary>
    public partial class BackendServer
    {
        #region Work hours

        /// <summary>
        /// Keeps a work hour registration (new on POST, changed on PUT) and answers the save result.
        /// </summary>
        [Route("POST", "/WorkHour")]
        [Route("PUT", "/WorkHour")]
        private JsonNode SaveWorkHour(string path, JsonNode body)
        {
            var written = body as JsonObject ?? new JsonObject();
            var item = new JsonObject();
            foreach (var property in written)
            {
                item[property.Key] = property.Value?.DeepClone();
            }

            // Hours on an order carry the order's id as ProjectId; the order lists them (GET /V2/Orders/hours/{id}) and is their Project.
            var order = Order("/" + item["ProjectId"]);
            item["OrderId"] = order?["Id"].DeepClone();

            // The ids the writer sends become the objects the reader expects, from the lists the server holds.
            Replace(item, "ProjectId", "Project", "/Projects");
            if (order != null)
            {
                item["Project"] = new JsonObject { ["Id"] = order["Id"].DeepClone(), ["Name"] = order["Name"]?.DeepClone() };
            }

            Replace(item, "SubProjectId", "SubProject", "/SubProjects");
            Replace(item, "WorkDescriptionId", "WorkDescription", "/WorkDescriptions");
            Replace(item, "WageId", "Wage", "/Wages");
            Replace(item, "AllowanceId", "Allowance", "/Allowances");
            Replace(item, "AreaId", "Area", "/Area");
            Replace(item, "DepartmentId", "Department", "/Departments");
            Replace(item, "Type", "Type", "/WorkHourType");
            Rename(item, "WageAdditions", "WageAddition");
            Rename(item, "UnitAdditions", "UnitAddition");
            Rename(item, "HoursToTimeBank", "HoursToHourBank");
            item["WorkerId"] ??= RequestUser()["Id"]?.DeepClone();
            item["TimeTotal"] = Total(item).ToString("c", CultureInfo.InvariantCulture);
            item["Editable"] = true;
            LogWorkHourChange(item);

            var kept = Keep("/WorkHour", item);
            return new JsonObject
            {
                ["Id"] = 1000,
                ["Message"] = null,
                ["WorkHour"] = new JsonArray(kept.DeepClone()),
                ["SubsequentOptionsCount"] = 0,
            };
        }

        /// <summary>
        /// GET /WorkHour?dateFrom&amp;dateTo: the signed-in user's kept work hours.
        /// </summary>
        [Route("GET", "/WorkHour")]
        private JsonNode GetWorkHours(string path, JsonNode body)
        {
            return new JsonArray(WorkHours().Select(i => i.DeepClone()).ToArray());
        }

        /// <summary>
        /// The kept work hours of the signed-in user (their WorkerId).
        /// </summary>
        private IEnumerable<JsonObject> WorkHours()
        {
            var worker = RequestUser()["Id"]?.ToString();
            return (Read("/WorkHour") as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(i => i["WorkerId"]?.ToString() == worker);
        }

        /// <summary>
        /// Puts in place of the id under <paramref name="idName"/> the item of that id from the list at <paramref name="listPath"/> (null when there is none).
        /// </summary>
        private void Replace(JsonObject item, string idName, string objectName, string listPath)
        {
            var id = item[idName]?.GetValue<int>() ?? 0;
            item.Remove(idName);
            item[objectName] = id > 0 && Read(listPath) is JsonArray list
                ? list.OfType<JsonObject>().FirstOrDefault(o => IdOf(o) == id)?.DeepClone()
                : null;
        }

        private static void Rename(JsonObject item, string from, string to)
        {
            if (item.ContainsKey(from))
            {
                var value = item[from]?.DeepClone();
                item.Remove(from);
                item[to] = value;
            }
        }

        /// <summary>
        /// The worked time: from/to less the break; a registration that ends before it starts runs past midnight.
        /// </summary>
        private static TimeSpan Total(JsonObject item)
        {
            TimeSpan Time(string name) => TimeSpan.TryParse(item[name]?.ToString(), CultureInfo.InvariantCulture, out var time) ? time : TimeSpan.Zero;
            var total = Time("TimeTo") - Time("TimeFrom");
            if (total < TimeSpan.Zero)
            {
                total += TimeSpan.FromDays(1);
            }

            return total - Time("Break");
        }

        #endregion
    }
}
