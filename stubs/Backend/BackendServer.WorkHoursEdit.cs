// Stand-in for the app's backend (the MobileAPI server), changes of registered hours: a PUT of a kept work
// hour marks it edited (IsEdited, which the app reads as HasChangeLog) and adds to its change log the fields
// that changed, by the signed-in user; GET /WorkHourChangeLog/{id} answers that log (WorkhourChangeLog:
// TimeStamp, ChangeLogText, ChangedBy).
namespace MidaTo.Backend
{
    using System;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The change log of the work hour registrations.
    /// </summary>
    public partial class BackendServer
    {
        #region Work hour changes

        private static readonly string[] LoggedFields = { "Date", "TimeFrom", "TimeTo", "Break", "Comment", "Project", "SubProject", "WorkDescription", "Wage" };

        /// <summary>
        /// Compares a registration about to be kept with the one kept under its id; what changed goes to its change log.
        /// </summary>
        private void LogWorkHourChange(JsonObject item)
        {
            var id = IdOf(item);
            if (id <= 0 || !(Read("/WorkHour/" + id) is JsonObject old))
            {
                return;
            }

            string Shown(JsonNode value) => value is JsonObject named ? named["Name"]?.ToString() : value?.ToString();
            var changes = LoggedFields.Where(f => Shown(old[f]) != Shown(item[f]))
                .Select(f => f + ": " + Shown(old[f]) + " -> " + Shown(item[f])).ToList();
            item["IsEdited"] = old["IsEdited"]?.GetValue<bool>() == true || changes.Count > 0;
            if (changes.Count > 0)
            {
                tokens.TryGetValue(CurrentRequest.Value?.Headers["Token"].ToString() ?? string.Empty, out var user);
                Keep("/WorkHourChangeLog/" + id, new JsonObject
                {
                    ["TimeStamp"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"),
                    ["ChangeLogText"] = string.Join(", ", changes),
                    ["ChangedBy"] = user,
                });
            }
        }

        #endregion
    }
}
