/*
 * Calls the server for RUE and QD reports and their message threads, machine work-done and remark
 * lists, external approvers and hour approval, SMS verification codes, and safe job analysis
 * overviews. Each method builds a route with its query string, sends it through RequestSender, and
 * maps the reply to a typed result. On OK it reads the body into Items or a specific field;
 * otherwise it sets Title and Error. StatusCode is always copied from the response at the end.
 * Request bodies come from entity writers that are created, asked once to Write JSON, and disposed
 * before sending. The methods keep no state of their own between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.ExternalHours;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.RUH;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.ExternalHours;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.Results.RUH;
using MidaTo.Shared.Models.Results.SafeJobAnalysis;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Internals
{
    public partial class OnlineDataManager : IDataManager
    {
        #region Control methods
        /// <summary>
        /// Fetches the quality-deviation value list used when filling out reports.
        /// </summary>
        public async Task<RUHCollectionResult> GetQDCollectionAsync()
        {
            // No StatusCode is set here; it comes only from the response at the end.
            var typedResult = new RUHCollectionResult();

            // A plain GET with no query string.
            var serverResponse = await RequestSender.SendGetRequest("/QD/values");

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Uses GetResponceValue, not the errorless reader that the report lists call.
                var qds = GetResponceValue<List<RUHListItem>>(serverResponse);
                typedResult.Items = qds;
            }
            else
            {
                // Every method follows this error pattern: Title is set to the localized error
                // text, and Error takes the server's message when there is a body, else the
                // generic unexpected-error text.
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    // A non-empty body that is not a ResponseMessage would make this fail, so
                    // error responses are assumed to carry a message object.
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            // Copied last, so it replaces whatever status the result held before.
            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Serializes the report, posts it to the RUE route, and returns the server's save result.
        /// </summary>
        public async Task<RUHSaveResult> SaveRUHReportAsync(RUHReport report)
        {
            // OK is only a starting value; both branches end with the real status copied in below.
            var typedResult = new RUHSaveResult()
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };

            // The writer takes the report by reference and is disposed as soon as Write has
            // returned the JSON.
            var writer = new RUHReportWriter(ref report);
            // Write receives a null builder by reference, and the JSON comes back as its return
            // value.
            StringBuilder sb = null;
            var json = writer.Write(ref sb);
            writer.Dispose();

            // The anonymous flag travels in the query string, not in the JSON body, and is left
            // out entirely for named submissions.
            var queryAnonyousString = report.AnonymousSubmission ? "?anonymous=true" : string.Empty;

            // Deviation reports go to the /RUE route while quality reports go to /QD; the two
            // writers produce different bodies for the same report type.
            var serverResponse = await RequestSender.SendPostPutRequest($"/RUE/report{queryAnonyousString}",
                                                                        System.Net.Http.HttpMethod.Post,
                                                                        false,
                                                                        json,
                                                                        true);

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // On OK the whole result is replaced by the server's deserialized body; StatusCode
                // is then set below so it is never lost.
                typedResult = GetResponceValue<RUHSaveResult>(serverResponse);
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Same flow as SaveRUHReportAsync but with the quality report writer and no anonymous
        /// option.
        /// </summary>
        public async Task<RUHSaveResult> SaveQDReportAsync(RUHReport report)
        {
            var typedResult = new RUHSaveResult()
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };

            var writer = new QDReportWriter(ref report);
            StringBuilder sb = null;
            var json = writer.Write(ref sb);
            writer.Dispose();

            // No query string is added, so an anonymous flag on the report is not sent on this
            // route.
            var serverResponse = await RequestSender.SendPostPutRequest("/QD/report",
                                                                        System.Net.Http.HttpMethod.Post,
                                                                        false,
                                                                        json,
                                                                        true);

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                typedResult = GetResponceValue<RUHSaveResult>(serverResponse);
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Pages through the user's registrations, with optional project, sub-project, type and
        /// closed filters.
        /// </summary>
        public async Task<RUHReportsResult> GetRUHReportsAsync(int offset,
                                                               int amount,
                                                               int projectId,
                                                               int subProjectId,
                                                               int reportType,
                                                               bool closedOnly)
        {
            var typedResult = new RUHReportsResult()
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };

            // Example: offset 0, amount 20, projectId 7, subProjectId 3, reportType 2 and
            // closedOnly true give
            // /reg/myregistrations?offset=0&limit=20&projectId=7&subProjectId=3&registrationType=2&onlyClosed=True,
            // because the bool prints as True.
            var queryString = $"/reg/myregistrations?offset={offset}&limit={amount}";

            if (projectId > 0)
            {
                queryString += $"&projectId={projectId}";
                // The sub-project is only sent inside a project filter; a sub-project id given
                // with projectId <= 0 is ignored.
                if (subProjectId > 0)
                {
                    queryString += $"&subProjectId={subProjectId}";
                }
            }

            // -1 means all registration types; 0 is a real type and is sent.
            if (reportType > -1)
            {
                queryString += $"&registrationType={reportType}";
            }

            if (closedOnly)
            {
                // Only true is ever sent; when false the parameter is left out, so the server's
                // default applies.
                queryString += $"&onlyClosed={closedOnly}";
            }

            var serverResponse = await RequestSender.SendGetRequest(queryString);

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The errorless reader is used here, and a null result becomes an empty list, so
                // an OK response with an unreadable or empty body yields no reports rather than an
                // error.
                var sharedReports = GetResponceErrorlessValue<List<RUHReport>>(serverResponse);
                if (sharedReports != null)
                {
                    // Items are appended, which relies on the result type creating Items up front.
                    for (int i = 0; i < sharedReports.Count; i++)
                    {
                        typedResult.Items.Add(sharedReports[i]);
                    }
                }
                else
                {
                    // A null reply leaves Items as a new empty list, never null.
                    typedResult.Items = new List<RUHReport>();
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Fetches the same list from the older /rue/myreports route, which has no registration
        /// type filter; project, sub-project and closed filters follow the same rules as
        /// GetRUHReportsAsync.
        /// </summary>
        public async Task<RUHReportsResult> GetRUHReportsBackCompatibleAsync(int offset,
                                                                             int amount,
                                                                             int projectId,
                                                                             int subProjectId,
                                                                             bool closedOnly)
        {
            var typedResult = new RUHReportsResult()
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };

            // With offset 20, amount 20 and no filters, the request is
            // /rue/myreports?offset=20&limit=20.
            var queryString = $"/rue/myreports?offset={offset}&limit={amount}";

            if (projectId > 0)
            {
                queryString += $"&projectId={projectId}";
                if (subProjectId > 0)
                {
                    queryString += $"&subProjectId={subProjectId}";
                }
            }

            if (closedOnly)
            {
                queryString += $"&onlyClosed={closedOnly}";
            }

            var serverResponse = await RequestSender.SendGetRequest(queryString);

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var sharedReports = GetResponceErrorlessValue<List<RUHReport>>(serverResponse);
                if (sharedReports != null)
                {
                    for (int i = 0; i < sharedReports.Count; i++)
                    {
                        typedResult.Items.Add(sharedReports[i]);
                    }
                }
                else
                {
                    typedResult.Items = new List<RUHReport>();
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            // The status code carries the server's response status.
            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }

        /// <summary>
        /// Loads the messages on one RUE report, addressed by report id.
        /// </summary>
        public async Task<RUHMessagesResult> GetRUHReportMessagesAsync(int reportId)
        {
            var typedResult = new RUHMessagesResult()
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };

            // The report id goes in the query of the same route that AppendRUHReportMessageAsync
            // posts to.
            var queryString = "/rue/message" +
                              $"?reportId={reportId}";


            var serverResponse = await RequestSender.SendGetRequest(queryString);

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Items takes the parsed list directly, with no null-to-empty step like the report
                // lists have.
                var comments = GetResponceValue<List<RUHReportComment>>(serverResponse);
                typedResult.Items = comments;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Posts one message to a RUE report and returns only success or error; no body is read on
        /// OK.
        /// </summary>
        public async Task<BaseResult> AppendRUHReportMessageAsync(int id, string message)
        {
            // Starts with no StatusCode; the response status is copied in at the end.
            var typedResult = new BaseResult();

            // The writer receives the report id and the text and turns them into the JSON body.
            var writer = new RUHReportMessageWriter(id, message);
            StringBuilder sb = null;
            var json = writer.Write(ref sb);
            writer.Dispose();

            // The interpolated false renders as "False", so the server receives sendSMS=False.
            var queryString = "/rue/message" +
                              $"?sendSMS={false}";

            var serverResponse = await RequestSender.SendPostPutRequest(queryString,
                                                                        System.Net.Http.HttpMethod.Post,
                                                                        false,
                                                                        json,
                                                                        true);

            // Only failure needs handling, because an OK reply carries nothing that is used.
            if (serverResponse.StatusCode != System.Net.HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Quality report threads live under the chat route and are addressed by chat id, not
        /// report id.
        /// </summary>
        public async Task<RUHMessagesResult> GetQDReportMessagesAsync(int chatId)
        {
            var typedResult = new RUHMessagesResult()
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };

            var queryString = "/chat/messages" +
                              $"?chatId={chatId}";


            var serverResponse = await RequestSender.SendGetRequest(queryString);

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var comments = GetResponceValue<List<RUHReportComment>>(serverResponse);
                typedResult.Items = comments;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// The QD counterpart: the QD message writer builds the body, and the chat message route
        /// receives it with the same sendSMS=False query.
        /// </summary>
        public async Task<BaseResult> AppendQDReportMessageAsync(int id, string message)
        {
            var typedResult = new BaseResult();

            var writer = new QDReportMessageWriter(id, message);
            StringBuilder sb = null;
            var json = writer.Write(ref sb);
            writer.Dispose();

            var queryString = "/chat/message" +
                              $"?sendSMS={false}";

            var serverResponse = await RequestSender.SendPostPutRequest(queryString,
                                                                        System.Net.Http.HttpMethod.Post,
                                                                        false,
                                                                        json,
                                                                        true);

            if (serverResponse.StatusCode != System.Net.HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Fetches the work-done choice list for machines as named items.
        /// </summary>
        public async Task<BaseNamedResult> GetWorkDoneItemsAsync()
        {
            var typedResult = new BaseNamedResult();

            var serverResponse = await RequestSender.SendGetRequest("/Machines/WorkDone");

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<BaseINamed>>(serverResponse);
                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Pages through machine remarks, filtered by an optional machine and a required period.
        /// </summary>
        public async Task<MachineRemarksResult> GetMachineRemarksAsync(int offset,
                                                                       int amount,
                                                                       MachineRemarksFilter remarksFilter)
        {
            var typedResult = new MachineRemarksResult()
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };

            // Example: offset 0, amount 50, machine 12 and a period from 1 to 3 March 2024 give
            // /Machines/Remarks?offset=0&limit=50&machineid=12&from=2024-03-01T00:00:00&to=2024-03-03T23:59:00.
            var queryString = $"/Machines/Remarks?offset={offset}&limit={amount}";

            if (remarksFilter != null && remarksFilter.Machine != null)
            {
                // The parameter is named machineid in lower case.
                queryString += $"&machineid={remarksFilter.Machine.Id}";
            }

            // Period is read even when remarksFilter is null, so a null filter throws here; only
            // the machine check above tolerates null.
            var fromDate = remarksFilter.Period.From;
            var toDate = remarksFilter.Period.To;
            // The from bound is the start of its day and the to bound is 23:59:00 of its day, so a
            // one-day period of 2024-03-05 becomes from=2024-03-05T00:00:00 and
            // to=2024-03-05T23:59:00. Remarks logged in the final minute of the day fall outside
            // this range.
            queryString += $"&from={$"{fromDate.Year:0000}-{fromDate.Month:00}-{fromDate.Day:00}T{0:00}:{0:00}:{0:00}"}&" +
                           $"to={$"{toDate.Year:0000}-{toDate.Month:00}-{toDate.Day:00}T{23:00}:{59:00}:{0:00}"}";

            var serverResponse = await RequestSender.SendGetRequest(queryString);

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<MachineReport>>(serverResponse);
                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Lists the approvers on one project; the route asks only for active ones.
        /// </summary>
        public async Task<ApproversResult> GetExternalApproversAsync(int projectId)
        {
            var typedResult = new ApproversResult();

            var serverResponse = await RequestSender.SendGetRequest($"/ExternalApprover?projectId={projectId}&onlyActive=true");

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var externalHours = GetResponceValue<List<ExternalApprover>>(serverResponse);
                typedResult.Items = externalHours;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Builds the approval overview query from the filter and returns the work-hour items in
        /// the range.
        /// </summary>
        public async Task<OverviewResult> GetExternalHoursOverviewAsync(ExternalHourFilter filter)
        {
            var typedResult = new OverviewResult();
            // Always sent, so the query carries OnlyMyRegistration=True or
            // OnlyMyRegistration=False.
            var filterSuffix = $"&OnlyMyRegistration={filter.OnlyMyHours}";
            // The day range is built the same way as for machine remarks: From at midnight, To at
            // 23:59:00. Project is dereferenced without a null check, so a filter with no project
            // throws.
            var queryString = "/forapprove?" +
                              $"FromDate={$"{filter.From.Year:0000}-{filter.From.Month:00}-{filter.From.Day:00}T{0:00}:{0:00}:{0:00}"}&" +
                              $"ToDate={$"{filter.To.Year:0000}-{filter.To.Month:00}-{filter.To.Day:00}T{23:00}:{59:00}:{0:00}"}&" +
                              $"Project={filter.Project.Id}";
            // The suffix follows Project. For example, 1 to 2 March 2024, project 5 and own hours
            // only give
            // /forapprove?FromDate=2024-03-01T00:00:00&ToDate=2024-03-02T23:59:00&Project=5&OnlyMyRegistration=True.
            queryString += filterSuffix;
            if (filter.IncludeComment)
            {
                // Added only when true, so it always reads IncludeComment=True.
                queryString += $"&IncludeComment={filter.IncludeComment}";
            }

            if (filter.SubProject != null)
            {
                var subprojectId = filter.SubProject.Id;
                // Any id from -1 upward is sent, so -1 and 0 reach the server as SubProjects
                // values; only ids below -1 are left out.
                if (subprojectId >= -1)
                {
                    queryString += $"&SubProjects={subprojectId}";
                }
            }

            var serverResponse = await RequestSender.SendGetRequest(queryString);

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var externalHours = GetResponceValue<List<WHItem>>(serverResponse);
                typedResult.Items = externalHours;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Asks the server to send a verification code by SMS to the number, and returns the id the
        /// server gives that code.
        /// </summary>
        public async Task<VerificationCodeResult> RequestSMSCodeForNumberAsync(string mobileNumebrWithCode)
        {
            var typedResult = new VerificationCodeResult();
            // Uri.EscapeDataString encodes the number, so a leading + is sent as %2B. A null
            // number becomes an empty value, giving mobileNumber= with nothing after it. The POST
            // carries no body.
            var serverResponse = await RequestSender.SendPostPutRequest($"/verificationcode/sendsms?mobileNumber={Uri.EscapeDataString(mobileNumebrWithCode ?? string.Empty)}", System.Net.Http.HttpMethod.Post, false, null, true);

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The server returns the id as a JSON string, so surrounding quotes are stripped;
                // an id of "abc" arrives as "\"abc\"" and is stored as abc.
                typedResult.VerificationCodeId = serverResponse.Content.Replace("\"", "");
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Creates or updates an external approver and returns the id the server saved it under.
        /// </summary>
        public async Task<SaveApproverResult> SaveExternalApproverAsync(ExternalApprover approver)
        {
            var typedResult = new SaveApproverResult();

            string json = null;
            var writer = new ExternalApproverWriter(ref approver);
            // Unlike the report methods, this one creates the builder before Write and clears it
            // afterwards.
            StringBuilder sb = new StringBuilder();
            json = writer.Write(ref sb);
            writer.Dispose();
            sb = null;

            // Id 0 marks a new approver to be created with POST; any other id updates the existing
            // one with PUT.
            var httpMethod = approver.Id == 0 ? System.Net.Http.HttpMethod.Post : System.Net.Http.HttpMethod.Put;
            var serverResponse = await RequestSender.SendPostPutRequest("/ExternalApprover",
                                                                        httpMethod,
                                                                        false,
                                                                        json,
                                                                        true);

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var savedId = serverResponse.Content;
                // The body is the bare saved id; a non-numeric body makes Convert.ToInt32 throw,
                // while a null body gives 0.
                typedResult.SavedId = Convert.ToInt32(savedId);
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Sends one external approval of hours, with the signature image and the approval JSON
        /// together in a single multipart POST.
        /// </summary>
        public async Task<ExternalApprovalResult> SaveAttestationAsync(ExternalHoursAttestation attestation, string deviceName = null)
        {
            var typedResult = new ExternalApprovalResult();

            // The writer is typed as EntityWriterBase; deviceName is passed through and is null by
            // default.
            EntityWriterBase wretter = new ExternalApprovalWriter(attestation, deviceName);
            StringBuilder sb = new StringBuilder();
            var json = wretter.Write(ref sb);
            wretter.Dispose();
            sb = null;

            // The signature image and the JSON metadata are sent together as one multipart
            // request; either part is skipped when empty.
            byte[] imageBytes = await ViewModelBase.MediaService.GetBytesAsync(attestation.SignatureUrl);
            // The same boundary string is passed as the content type header below; the two must
            // stay identical or the server cannot split the parts.
            var mpfdc = new System.Net.Http.MultipartFormDataContent("-------------------------acebdf13572468");
            if (imageBytes != null && imageBytes.Length > 0)
            {
                var image = new System.Net.Http.ByteArrayContent(imageBytes);
                // The tick count keeps the part name unique per upload.
                var imageName = $"external_signature_{DateTime.Now.Ticks}";

                image.Headers.ContentDisposition =
                    new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        Name = imageName,
                        FileName = $"{imageName}.jpg"
                    };
                // Declared as image/jpeg whatever the bytes actually are.
                image.Headers.ContentType =
                    new System.Net.Http.Headers.MediaTypeHeaderValue("image/jpeg");
                mpfdc.Add(image);
            }

            if (!string.IsNullOrEmpty(json))
            {
                var metadata = new System.Net.Http.StringContent(json, Encoding.UTF8, "application/json");
                // The metadata part is named "metadata"; the image part has its generated name.
                metadata.Headers.Add("Content-Disposition", $"form-data; name=\"metadata\"");

                mpfdc.Add(metadata, "metadata");
            }
                // If both parts were skipped, the request still goes out, as a multipart body with
                // no parts. The boundary is quoted inside the header value.
                var serverResponse = await RequestSender.SendMultipartPostPutRequest("/WorkhourExternalApprove/v2",
                                                                                     System.Net.Http.HttpMethod.Post,
                                                                                     mpfdc,
                                                                                     false, true,
                                                                                     $"multipart/form-data; boundary=\"{"-------------------------acebdf13572468"}\"");

            // Only failure needs handling; on success nothing is read from the body.
            if (serverResponse.StatusCode != System.Net.HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Deletes one approver, addressed by its id.
        /// </summary>
        public async Task<BaseResult> RemoveApproverAsync(int approverId,
                                                           int projectId)
        {
            var typedResult = new BaseResult()
            {
                StatusCode = System.Net.HttpStatusCode.OK
            };

            var queryString = "/ExternalApprover" +
                              $"?approverId={approverId}";


            // Only the approver id goes to the server; projectId is not part of the request.
            var serverResponse = await RequestSender.SendDeleteRequest(queryString);

            if (serverResponse.StatusCode != System.Net.HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        /// <summary>
        /// Pages through safe job analyses. Each filter is sent only when set; -1, null and blank
        /// strings mean no filter.
        /// </summary>
        public async Task<SJAOverviewResult> GetSJAOverviewAsync(int offset,
                                                                 int amount,
                                                                 int projectId = -1,
                                                                 int subprojectId = -1,
                                                                 DateTime? from = null,
                                                                 DateTime? to = null,
                                                                 int status = -1,
                                                                 string submitterId = "",
                                                                 string searchTerm = "",
                                                                 string participantId = "")
        {
            var typedResult = new SJAOverviewResult();

            // Paging here uses Skip and Take where the other lists use offset and limit.
            string queryString = $"/sja/overview?Skip={offset}&Take={amount}";

            // Project and sub-project are checked separately, unlike in the report lists, so a
            // sub-project id can be sent without a project.
            if (projectId > 0)
            {
                queryString += $"&ProjectId={projectId}";
            }

            if (subprojectId > 0)
            {
                queryString += $"&SubProjectId={subprojectId}";
            }

            if (from != null)
            {
                var fromD = (DateTime)from;
                // Date parts are not zero-padded here, unlike the remarks and hours queries, so 5
                // March 2024 is sent as 2024-3-5T00:00:00.
                queryString += $"&FromDate={$"{fromD.Year}-{fromD.Month}-{fromD.Day}T00:00:00"}";
            }

            if (to != null)
            {
                var toD = (DateTime)to;
                // The to bound is 23:59:59, one minute later than the 23:59:00 used by the remarks
                // and hours queries.
                queryString += $"&ToDate={$"{toD.Year}-{toD.Month}-{toD.Day}T23:59:59"}";
            }

            if (!string.IsNullOrWhiteSpace(searchTerm))
            {
                // Whitespace-only search terms are dropped; any other term goes in as typed,
                // without escaping.
                queryString += $"&TitleSearch={searchTerm}";
            }

            if (!string.IsNullOrWhiteSpace(submitterId))
            {
                queryString += $"&SubmittedBy={submitterId}";
            }

            // Status 0 is sent; only values below 0 are left out.
            if (status > -1)
            {
                queryString += $"&Status={status}";
            }

            if (!string.IsNullOrWhiteSpace(participantId))
            {
                queryString += $"&Participant={participantId}";
            }

            // Always sent so the server treats this client as supporting remote safe job analyses.
            queryString += $"&RemoteSjaEnabledClient=true";

            // Example: offset 0, amount 10, projectId 4, status 1 and defaults elsewhere give
            // /sja/overview?Skip=0&Take=10&ProjectId=4&Status=1&RemoteSjaEnabledClient=true.
            var serverResponse = await RequestSender.SendGetRequest(queryString);

            if (serverResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The overview arrives wrapped in a proxy object; only its Data list is kept.
                var overviewProxy = GetResponceValue<SJAOverviewProxy>(serverResponse);
                // If the proxy's Data is null, Items becomes null.
                typedResult.Items = overviewProxy.Data;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(serverResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(serverResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            // StatusCode carries the server's response status, as in the other methods.
            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }
        #endregion
    }
}
