// Stand-in for the app's backend (the MobileAPI server), the rest of the tablet dashboard's widgets, each computed
// from what is kept, in the shape the widget's code reads (dates as the app sends them, invariant culture):
// GET /Widget/HoursAttestation?startDate&endDate (the period's hours, attested or not), /Widget/MyWagesSummary (this
// month's hours by wage), /Widget/SubmittedForms?startDate&endDate (forms filled out, by form), /Widget/MyForms (the
// user's forms), /Widget/Forms (the last four weeks' forms, processed or to process), /Widget/TransportedByMeToday and
// /Widget/TransportedByMeThisWeek (the goods transported), /Widget/Machines (fault reports and overdue services),
// /Widget/MyTools (tools and their moves) and /Widget/Orders (the user's available and own orders).
namespace MidaTo.Backend
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The tablet dashboard's widgets.
    /// </summary>
    public partial class BackendServer
    {
        #region Dashboard widgets

        /// <summary>
        /// The hours of the period not attested and attested (by the administrator, foreman, project administrator or an
        /// external approver).
        /// </summary>
        [Route("GET", "/Widget/HoursAttestation")]
        private JsonNode GetHoursAttestationWidget(string path, JsonNode body)
        {
            var (start, end) = Period();
            var hours = WorkHours().Where(i => DayOf(i) >= start && DayOf(i) <= end).ToList();
            bool Attested(JsonObject i) => i.Any(p => p.Key.StartsWith("IsAttestedBy", StringComparison.Ordinal) && p.Value?.GetValue<bool>() == true);
            return new JsonObject
            {
                ["Unattested"] = Math.Round(hours.Where(i => !Attested(i)).Sum(i => Total(i).TotalHours), 2),
                ["Attested"] = Math.Round(hours.Where(Attested).Sum(i => Total(i).TotalHours), 2),
            };
        }

        /// <summary>
        /// This month's hours by wage (the registration's wage, else its work hour type, else normal hours).
        /// </summary>
        [Route("GET", "/Widget/MyWagesSummary")]
        private JsonNode GetMyWagesSummaryWidget(string path, JsonNode body)
        {
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            var normal = (Read("/WorkHourType") as JsonArray)?.OfType<JsonObject>().FirstOrDefault(t => IdOf(t) == 1);
            var wages = WorkHours().Where(i => DayOf(i) >= month && DayOf(i) < month.AddMonths(1))
                .GroupBy(i => (JsonObject)(i["Wage"] ?? i["Type"] ?? normal), i => Total(i).TotalHours)
                .GroupBy(g => IdOf(g.Key))
                .Select(g => (JsonNode)new JsonObject
                {
                    ["Id"] = g.Key,
                    ["Name"] = g.First().Key["Name"]?.ToString(),
                    ["TotalHours"] = Math.Round(g.SelectMany(h => h).Sum(), 2),
                });
            return new JsonArray(wages.ToArray());
        }

        /// <summary>
        /// The forms filled out in the period, counted by form.
        /// </summary>
        [Route("GET", "/Widget/SubmittedForms")]
        private JsonNode GetSubmittedFormsWidget(string path, JsonNode body)
        {
            var (start, end) = Period();
            var forms = SubmittedForms().Where(f => FilledOut(f).Date >= start && FilledOut(f).Date <= end)
                .GroupBy(f => f["FormTemplate"]?["Name"]?.ToString() ?? string.Empty)
                .Select(g => (JsonNode)new JsonObject { ["Name"] = g.Key, ["Amount"] = g.Count() });
            return new JsonArray(forms.ToArray());
        }

        /// <summary>
        /// The user's forms: submitted and done, submitted and still to process, and saved for later.
        /// </summary>
        [Route("GET", "/Widget/MyForms")]
        private JsonNode GetMyFormsWidget(string path, JsonNode body)
        {
            var user = RequestUser()["Name"]?.ToString();
            var mine = (Stored("/Forms") ?? new JsonArray()).OfType<JsonObject>().Where(f => f["FilledOutBy"]?.ToString() == user).ToList();
            var submitted = mine.Where(f => f["TemporarilySaved"]?.GetValue<bool>() != true).ToList();
            return new JsonObject
            {
                ["Completed"] = submitted.Count(f => !ToProcess(f)),
                ["NotCompleted"] = submitted.Count(ToProcess),
                ["TemporarilyStored"] = mine.Count - submitted.Count,
            };
        }

        /// <summary>
        /// The forms filled out in each of the last four weeks (this one included): processed and still to process.
        /// </summary>
        [Route("GET", "/Widget/Forms")]
        private JsonNode GetProcessedFormsWidget(string path, JsonNode body)
        {
            var monday = ThisMonday();
            var forms = SubmittedForms().ToList();
            var weeks = Enumerable.Range(0, 4).Select(w => monday.AddDays(7 * (w - 3))).Select(week =>
            {
                var filled = forms.Where(f => FilledOut(f).Date >= week && FilledOut(f).Date < week.AddDays(7)).ToList();
                return (JsonNode)new JsonObject
                {
                    ["WeekNumber"] = ISOWeek.GetWeekOfYear(week),
                    ["Completed"] = filled.Count(f => !ToProcess(f)),
                    ["NotCompleted"] = filled.Count(ToProcess),
                };
            });
            return new JsonArray(weeks.ToArray());
        }

        /// <summary>
        /// The goods transported today, or this week (Monday to Sunday): tons, cubic metres (by the goods' unit) and loads.
        /// </summary>
        [Route("GET", "/Widget/TransportedByMeToday")]
        [Route("GET", "/Widget/TransportedByMeThisWeek")]
        private JsonNode GetTransportedWidget(string path, JsonNode body)
        {
            var start = path.EndsWith("Today", StringComparison.OrdinalIgnoreCase) ? DateTime.Today : ThisMonday();
            var end = path.EndsWith("Today", StringComparison.OrdinalIgnoreCase) ? start.AddDays(1) : start.AddDays(7);
            var transported = (Stored("/Transportations") ?? new JsonArray()).OfType<JsonObject>()
                .Where(t => DayOf(t) >= start && DayOf(t) < end).ToList();
            double Number(JsonNode value) => value?.GetValueKind() == System.Text.Json.JsonValueKind.Number ? value.GetValue<double>() : 0;
            double In(string unit) => transported.Where(t => Named("/Goods", t["Product"])?["Unit"]?["Name"]?.ToString() == unit)
                .Sum(t => Number(t["Amount"]) + Number(t["AmountTrailer"]));
            return new JsonObject
            {
                ["WeightInTon"] = In("t"),
                ["SpaceInCubicMeters"] = In("m3"),
                ["NumberOfLoads"] = transported.Sum(t => t["NumberOfLoads"] == null ? 1 : Number(t["NumberOfLoads"])),
            };
        }

        /// <summary>
        /// The open fault reports the user submitted, those of the machines the user is responsible for, those being
        /// repaired, and the machines' overdue services.
        /// </summary>
        [Route("GET", "/Widget/Machines")]
        private JsonNode GetMachinesWidget(string path, JsonNode body)
        {
            var user = SignedInUserId();
            var statuses = Read("/Machines/FaultReports/StatusTypes").AsArray().OfType<JsonObject>().ToList();
            var open = (Stored("/Machines/FaultReports") ?? new JsonArray()).OfType<JsonObject>()
                .Where(r => statuses.Any(s => IdOf(s) == IdOf(r["FaultStatusType"].AsObject()) && s["IsFixed"]?.GetValue<bool>() != true)).ToList();
            var machines = FilteredMachines(null, null);
            var mine = machines.Where(m => (m["ResponsibleUsers"] as JsonArray ?? new JsonArray()).Any(u => u?["AlternativeId"]?.ToString() == user)).Select(IdOf).ToList();
            return new JsonObject
            {
                ["ErrorMessagesSubmited"] = open.Count(r => r["SubmittedBy"]?["Id"]?.ToString() == user),
                ["ErrorMessagesRecieved"] = open.Count(r => mine.Contains((int)r["Machine"]["Id"])),
                ["ErrorMessagesUnderRepare"] = open.Count(r => IdOf(r["FaultStatusType"].AsObject()) != IdOf(statuses.First())),
                ["OverdueServices"] = machines.Sum(m => m["OverdueServices"]?.GetValue<int>() ?? 0),
            };
        }

        /// <summary>
        /// The tools in the register, and the tools moved by the user and by anyone.
        /// </summary>
        [Route("GET", "/Widget/MyTools")]
        private JsonNode GetMyToolsWidget(string path, JsonNode body)
        {
            var user = RequestUser()["Name"]?.ToString();
            var moves = (Stored("/Tools/move") ?? new JsonArray()).OfType<JsonObject>().ToList();
            int Moved(IEnumerable<JsonObject> some) => some.Sum(m => (m["MovedToolIds"] as JsonArray)?.Count ?? 0);
            return new JsonObject
            {
                ["TotalAmount"] = CurrentTools().Count,
                ["MovedByMe"] = Moved(moves.Where(m => m["MovedBy"]?.ToString() == user)),
                ["MovedByCompany"] = Moved(moves),
            };
        }

        /// <summary>
        /// The orders available to the user and the user's own open orders.
        /// </summary>
        [Route("GET", "/Widget/Orders")]
        private JsonNode GetOrdersWidget(string path, JsonNode body)
        {
            return new JsonObject
            {
                ["Available"] = GetOrders("/V2/Orders/Available", null).AsArray().Count,
                ["MyOrders"] = GetOrders("/V2/Orders/My", null).AsArray().Count,
            };
        }

        /// <summary>
        /// The query's startDate and endDate, as days.
        /// </summary>
        private static (DateTime Start, DateTime End) Period()
        {
            var query = CurrentRequest.Value.Query;
            return (DateTime.Parse(query["startDate"].ToString(), CultureInfo.InvariantCulture).Date,
                DateTime.Parse(query["endDate"].ToString(), CultureInfo.InvariantCulture).Date);
        }

        /// <summary>
        /// The Monday that starts this week.
        /// </summary>
        private static DateTime ThisMonday()
        {
            return DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
        }

        private IEnumerable<JsonObject> SubmittedForms()
        {
            return (Stored("/Forms") ?? new JsonArray()).OfType<JsonObject>()
                .Where(f => f["FilledOutDate"] != null && f["TemporarilySaved"]?.GetValue<bool>() != true);
        }

        private static bool ToProcess(JsonObject form)
        {
            return form["FormTemplate"]?["ToBeProcessed"]?.GetValue<bool>() == true;
        }

        #endregion
    }
}
