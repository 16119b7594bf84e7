// Stand-in for the app's backend (the MobileAPI server) and its SMS gateway, external approval of hours: GET
// /forapprove answers the signed-in user's kept work hours of a project and period not yet approved (WHItem); POST
// /verificationcode/sendsms makes a code for a mobile number, keeps it and "sends" it by writing it to the log,
// answering the code's id; POST/PUT /ExternalApprover keeps an approver whose code is the one sent under its
// id (a wrong code is refused) and answers its id; GET /ExternalApprover?projectId answers the project's
// active approvers, DELETE /ExternalApprover?approverId makes one inactive; POST /WorkhourExternalApprove/v2
// (the signature and its metadata) keeps the approval and marks the hours IsAttestedByExternalApprover.
namespace MidaTo.Backend
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.Json.Nodes;
    using Microsoft.AspNetCore.Http;

    /// <summary>
    /// The external approval of hours.
    /// </summary>
    public partial class BackendServer
    {
        #region External hours

        /// <summary>
        /// The hours of a project and period that await an external approval.
        /// </summary>
        [Route("GET", "/forapprove")]
        private JsonNode GetHoursForApproval(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var from = DateTime.Parse(query["FromDate"].ToString(), CultureInfo.InvariantCulture).Date;
            var to = DateTime.Parse(query["ToDate"].ToString(), CultureInfo.InvariantCulture).Date;
            var project = int.Parse(query["Project"].ToString(), CultureInfo.InvariantCulture);
            var subProject = query.ContainsKey("SubProjects") ? int.Parse(query["SubProjects"].ToString(), CultureInfo.InvariantCulture) : 0;
            var user = RequestUser();
            var hours = new JsonArray();
            foreach (var item in WorkHours())
            {
                DateTime.TryParse(item["Date"]?.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var day);
                if (item["Project"]?["Id"]?.GetValue<int>() != project || day.Date < from || day.Date > to
                    || (subProject > 0 && item["SubProject"]?["Id"]?.GetValue<int>() != subProject)
                    || item["IsAttestedByExternalApprover"]?.GetValue<bool>() == true)
                {
                    continue;
                }

                hours.Add(new JsonObject
                {
                    ["Id"] = IdOf(item),
                    ["Date"] = item["Date"]?.DeepClone(),
                    ["From"] = item["TimeFrom"]?.DeepClone(),
                    ["To"] = item["TimeTo"]?.DeepClone(),
                    ["Hours"] = item["TimeTotal"]?.DeepClone(),
                    ["ProjectName"] = item["Project"]?["Name"]?.DeepClone(),
                    ["SubProjectName"] = item["SubProject"]?["Name"]?.DeepClone(),
                    ["Activity"] = item["WorkDescription"]?["Name"]?.DeepClone(),
                    ["IsAbsence"] = item["IsAbsence"]?.DeepClone() ?? false,
                    ["MachineHours"] = new JsonArray(),
                    ["EmployeeName"] = user?["Name"]?.DeepClone(),
                    ["EmployeeId"] = (item["WorkerId"] ?? user?["Id"])?.DeepClone(),
                    ["Comment"] = query["IncludeComment"] == "True" ? item["Comment"]?.DeepClone() : null,
                });
            }

            return hours;
        }

        /// <summary>
        /// Makes a verification code for a mobile number, keeps it and sends it (to the log); answers its id.
        /// </summary>
        [Route("POST", "/verificationcode/sendsms")]
        private JsonNode SendVerificationCode(string path, JsonNode body)
        {
            var mobile = CurrentRequest.Value.Query["mobileNumber"].ToString();
            var code = Random.Shared.Next(100000, 1000000).ToString(CultureInfo.InvariantCulture);
            var id = Guid.NewGuid().ToString("N");
            Keep("/verificationcode", new JsonObject { ["CodeId"] = id, ["Mobile"] = mobile, ["Code"] = code });
            Console.WriteLine($"SMS to {mobile}: your verification code is {code}");
            return JsonValue.Create(id);
        }

        /// <summary>
        /// Keeps an approver whose verification code is the one sent under its id; answers the approver's id.
        /// </summary>
        [Route("POST", "/ExternalApprover")]
        [Route("PUT", "/ExternalApprover")]
        private JsonNode SaveExternalApprover(string path, JsonNode body)
        {
            var approver = body as JsonObject ?? new JsonObject();
            var sent = (Read("/verificationcode") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .FirstOrDefault(c => c["CodeId"]?.ToString() == approver["VerificationCodeId"]?.ToString());
            if (sent == null || sent["Code"]?.ToString() != approver["VerificationCode"]?.ToString()?.Trim())
            {
                throw new BadHttpRequestException("The verification code is wrong.");
            }

            approver.Remove("VerificationCode");
            approver["Active"] = true;
            return JsonValue.Create(IdOf(Keep("/ExternalApprover", approver).AsObject()));
        }

        /// <summary>
        /// The active approvers of a project.
        /// </summary>
        [Route("GET", "/ExternalApprover")]
        private JsonNode GetExternalApprovers(string path, JsonNode body)
        {
            var project = CurrentRequest.Value.Query["projectId"].ToString();
            return new JsonArray((Read(path) as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Where(a => a["ProjectId"]?.ToString() == project && a["Active"]?.GetValue<bool>() != false)
                .Select(a => a.DeepClone()).ToArray());
        }

        /// <summary>
        /// Makes an approver inactive.
        /// </summary>
        [Route("DELETE", "/ExternalApprover")]
        private JsonNode RemoveExternalApprover(string path, JsonNode body)
        {
            var id = int.Parse(CurrentRequest.Value.Query["approverId"].ToString(), CultureInfo.InvariantCulture);
            if ((Read(path) as JsonArray ?? new JsonArray()).OfType<JsonObject>().FirstOrDefault(a => IdOf(a) == id) is JsonObject approver)
            {
                approver["Active"] = false;
                Keep(path, approver);
            }

            return new JsonObject { ["Id"] = 1000 };
        }

        /// <summary>
        /// Keeps an approval (its metadata; the signature's size) and marks its hours approved.
        /// </summary>
        [Route("POST", "/WorkhourExternalApprove/v2")]
        private JsonNode SaveExternalApproval(string path, JsonNode body)
        {
            var approval = body as JsonObject ?? new JsonObject();
            approval["SignatureBytes"] = CurrentRequest.Value.HasFormContentType ? CurrentRequest.Value.Form.Files.Sum(f => f.Length) : 0;
            Keep("/WorkhourExternalApprove", approval);
            var ids = (approval["WorkhourIds"] as JsonArray ?? new JsonArray()).Select(i => i.GetValue<int>()).ToList();
            foreach (var item in (Read("/WorkHour") as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(i => ids.Contains(IdOf(i))))
            {
                item["IsAttestedByExternalApprover"] = true;
                Keep("/WorkHour", item);
            }

            return new JsonObject { ["Id"] = 1000 };
        }

        #endregion
    }
}
