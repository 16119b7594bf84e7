// Stand-in for the app's backend (the MobileAPI server), the hour bank: the hours a registration puts in the
// bank (HoursToHourBank of the signed-in user's kept work hour) are its deposits. GET /HourBankTransactions?from&to answers the
// deposits of that period (Transaction: WourhourId, TransactionType, Date, TimeFrom, TimeTo, Project, SubProject,
// Wage, Amount in hours); GET /HourBankUserStatus the balance: the user's initial balance (seed
// HourBankUserStatus.json) plus all deposits, and what may still be deposited or withdrawn within the limits
// of the company's settings (seed HourBankCompanySettings.json, served as it is).
namespace MidaTo.Backend
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The hour bank.
    /// </summary>
    public partial class BackendServer
    {
        #region Hour bank

        /// <summary>
        /// The balance of the user's hour bank.
        /// </summary>
        [Route("GET", "/HourBankUserStatus")]
        private JsonNode GetHourBankStatus(string path, JsonNode body)
        {
            var status = Read(path) as JsonObject ?? new JsonObject();
            var settings = Read("/HourBankCompanySettings") as JsonObject ?? new JsonObject();
            var init = status["InitBalance"]?.GetValue<double>() ?? 0;
            var deposits = Deposits(DateTime.MinValue, DateTime.MaxValue).Sum(d => d["Amount"].GetValue<double>());
            var current = init + deposits;
            status["InitBalance"] = init;
            status["TransactionalBalance"] = deposits;
            status["CurrentBalance"] = current;
            status["AvailableDepositAmount"] = Math.Max(0, (settings["UsersBalanceMaxValue"]?.GetValue<double>() ?? 0) - current);
            status["AvailableWithdrawalAmount"] = Math.Max(0, current - (settings["UsersBalanceMinValue"]?.GetValue<double>() ?? 0));
            return status;
        }

        /// <summary>
        /// The deposits of a period.
        /// </summary>
        [Route("GET", "/HourBankTransactions")]
        private JsonNode GetHourBankTransactions(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            return new JsonArray(Deposits(
                DateTime.Parse(query["from"].ToString(), CultureInfo.InvariantCulture).Date,
                DateTime.Parse(query["to"].ToString(), CultureInfo.InvariantCulture).Date).ToArray());
        }

        /// <summary>
        /// The signed-in user's kept work hours of a period that put hours in the bank, as transactions.
        /// </summary>
        private IEnumerable<JsonNode> Deposits(DateTime from, DateTime to)
        {
            foreach (var item in WorkHours())
            {
                TimeSpan.TryParse(item["HoursToHourBank"]?.ToString(), CultureInfo.InvariantCulture, out var hours);
                DateTime.TryParse(item["Date"]?.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var day);
                if (hours > TimeSpan.Zero && day.Date >= from && day.Date <= to)
                {
                    yield return new JsonObject
                    {
                        ["WourhourId"] = IdOf(item),
                        ["TransactionType"] = "Deposit",
                        ["Date"] = item["Date"]?.DeepClone(),
                        ["TimeFrom"] = item["TimeFrom"]?.DeepClone(),
                        ["TimeTo"] = item["TimeTo"]?.DeepClone(),
                        ["Project"] = item["Project"]?.DeepClone(),
                        ["SubProject"] = item["SubProject"]?.DeepClone(),
                        ["Wage"] = item["Wage"]?.DeepClone(),
                        ["Amount"] = Math.Round(hours.TotalHours, 2),
                    };
                }
            }
        }

        #endregion
    }
}
