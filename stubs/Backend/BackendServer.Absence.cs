// Stand-in for the app's backend (the MobileAPI server), absence periods: POST /AbsencePeriod keeps the
// period the app writes (AbsenceSeriesWriter: DateFrom, DateTo, IncludeWeekend, HoursPrDay and the absence
// under WorkHour) and registers the absence on each day of it as POST /WorkHour does, each day HoursPrDay long
// from the absence's TimeFrom; it answers WorkhourItemSaveResult {Id: 1000, Message, WorkHour: [the day items]}.
namespace MidaTo.Backend
{
    using System;
    using System.Globalization;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The absence periods.
    /// </summary>
    public partial class BackendServer
    {
        #region Absence

        /// <summary>
        /// Keeps an absence period and registers the absence on each of its days (weekends only when asked).
        /// </summary>
        [Route("POST", "/AbsencePeriod")]
        private JsonNode SaveAbsencePeriod(string path, JsonNode body)
        {
            var period = body as JsonObject ?? new JsonObject();
            Keep("/AbsencePeriod", period.DeepClone());

            DateTime Day(string name) => DateTime.TryParse(period[name]?.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var day) ? day.Date : DateTime.Today;
            var weekends = period["IncludeWeekend"]?.GetValue<bool>() ?? false;
            var perDay = TimeSpan.TryParse(period["HoursPrDay"]?.ToString(), CultureInfo.InvariantCulture, out var hours) ? hours : (TimeSpan?)null;
            var days = new JsonArray();
            for (var day = Day("DateFrom"); day <= Day("DateTo"); day = day.AddDays(1))
            {
                if (!weekends && (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday))
                {
                    continue;
                }

                var absence = period["WorkHour"]?.DeepClone() as JsonObject ?? new JsonObject();
                absence["Date"] = day.ToString("yyyy-MM-ddT00:00:00", CultureInfo.InvariantCulture);
                absence["IsAbsence"] = true;
                if (perDay.HasValue && TimeSpan.TryParse(absence["TimeFrom"]?.ToString(), CultureInfo.InvariantCulture, out var start))
                {
                    absence["TimeTo"] = (start + perDay.Value).ToString("c", CultureInfo.InvariantCulture);
                }

                var saved = SaveWorkHour("/WorkHour", absence);
                days.Add(saved["WorkHour"][0].DeepClone());
            }

            return new JsonObject
            {
                ["Id"] = 1000,
                ["Message"] = null,
                ["WorkHour"] = days,
                ["SubsequentOptionsCount"] = 0,
            };
        }

        #endregion
    }
}
