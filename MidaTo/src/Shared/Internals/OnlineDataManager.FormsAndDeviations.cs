/*
 * Wraps the server's form, deviation, work plan, work hour, daytime, weather log, push
 * registration, update, feedback and session refresh endpoints for OnlineDataManager, and turns
 * each HTTP reply into a typed result object. Each method builds a path or query and sends it
 * through RequestSender, or through RequestExecutor for the refresh. Most methods then read a 200
 * body with GetResponceValue or GetResponceErrorlessValue into the result. Most failure branches
 * share one shape: Title becomes the localized Error string, and Error takes the server's
 * ResponseMessage text, or the generic unexpected error when the body is empty. Save calls
 * serialize their entity with a writer class and treat any returned Id other than 1000 as a
 * rejection, reported as NotAcceptable, which the later status copy must not overwrite.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Feedback;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Pulse;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Forms;
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.Results.WorkPlan;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.WorkPlan;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Internals
{
    public partial class OnlineDataManager : IDataManager
    {
        /// <summary>
        /// Fetches the form category list from /Forms/Projects. Items is only assigned on a 200
        /// reply, so callers should check StatusCode before reading it.
        /// </summary>
        public async Task<FormCategoryResult> GetFormsProjectsAsync()
        {
            var result = new FormCategoryResult();

            var response = await RequestSender.SendGetRequest("/Forms/Projects", false, withSessionCookies: true);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<FormCategory>>(response);

                result.Items = items;
            }
            else
            {
                // On failure a non-empty body is read as a ResponseMessage and its Message is
                // shown; an empty body falls back to the localized unexpected-error text.
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            // The server status is copied on both paths, so StatusCode is what tells a reply with
            // Items apart from a failure with Error.
            result.StatusCode = response.StatusCode;

            return result;
        }

        /// <summary>
        /// Lists submitted forms one page at a time. A value of -1 in moduleInstanceId,
        /// moduleSubInstanceId or categoryId leaves that filter out of the query, while offset and
        /// limit are always sent.
        /// </summary>
        public async Task<FormsResult> GetSubmittedFormsListAsync(
            int moduleId, 
            DateTime? startDate, 
            DateTime? endDate, 
            int offset, 
            int limit, 
            int moduleInstanceId, 
            int categoryId, 
            bool temporaryForms,
            bool byCurrentUser,
            int moduleSubInstanceId = -1,
            string searchTerm = null)
        {
            var result = new FormsResult();

            var url = $"/Forms/Submitted?moduleId={moduleId}";
            // The date range is applied only when both bounds are given; a single bound is
            // ignored.
            if (startDate != null && endDate != null)
            {
                // Moves the end date forward by 23 hours and 59 minutes so a date-only value
                // covers that day: an end date at 00:00 becomes 23:59 on the same day.
                endDate = endDate.Value.AddHours(23);
                endDate = endDate.Value.AddMinutes(59);
                // Dates are formatted with the invariant culture (month/day/year with a 24-hour
                // time) and percent-escaped, because the slashes, space and colons of that format
                // would otherwise break the query string.
                url += $"&startDate={Uri.EscapeDataString(startDate.Value.ToString(CultureInfo.InvariantCulture))}&endDate={Uri.EscapeDataString(endDate.Value.ToString(CultureInfo.InvariantCulture))}";
            }

            url += $"&offset={offset}&limit={limit}";

            if (moduleInstanceId != -1)
            {
                // nameof yields the parameter name, so renaming this parameter also renames the
                // query key the server receives.
                url += $"&{nameof(moduleInstanceId)}={moduleInstanceId}";
            }

            if (moduleSubInstanceId != -1)
            {
                url += $"&{nameof(moduleSubInstanceId)}={moduleSubInstanceId}";
            }

            if (categoryId != -1)
            {
                url += $"&{nameof(categoryId)}={categoryId}";
            }

            // byCurrentUser is sent only when true, which bool interpolation writes as "True";
            // false is expressed by leaving the key out.
            if (byCurrentUser)
            {
                url += $"&{nameof(byCurrentUser)}={byCurrentUser}";
            }

            if (!string.IsNullOrEmpty(searchTerm))
            {
                // The search text is sent under the key subjectSearch and is escaped so that
                // spaces or ampersands in it stay inside one value.
                url += $"&subjectSearch={Uri.EscapeDataString(searchTerm)}";
            }

            // temporaryForms is always appended, as "True" or "False".
            url += $"&{nameof(temporaryForms)}={temporaryForms}";

            var response = await RequestSender.SendGetRequest(url, false, withSessionCookies: true);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var items = this.GetResponceValue<List<Form>>(response);
                result.Items = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = this.GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = response.StatusCode;

            return result;
        }

        /// <summary>
        /// Requests all form definitions with includeDefinitionData=true and returns them as a
        /// list.
        /// </summary>
        public async Task<FormDefinitionResult> GetFormsDefinitionsAsync()
        {
            var result = new FormDefinitionResult();

            var response = await RequestSender.SendGetRequest("/Forms/Definitions?includeDefinitionData=true", false, withSessionCookies: true);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<FormDefinition>>(response);

                result.Items = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = response.StatusCode;

            return result;
        }

        /// <summary>
        /// Fetches one definition by id and wraps it in a one-item list, so callers can use the
        /// same list-based FormDefinitionResult.
        /// </summary>
        public async Task<FormDefinitionResult> GetFormsDefinitionsByIdAsync(int id)
        {
            var result = new FormDefinitionResult();

            var response = await RequestSender.SendGetRequest($"/Forms/FormDefinition/{id}", false, withSessionCookies: true);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var item = GetResponceValue<FormDefinition>(response);

                // Initialize runs on the deserialized definition before it is wrapped, so
                // consumers receive it already prepared.
                item.Initialize();

                result.Items = new List<FormDefinition>
                {
                    item
                };
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = response.StatusCode;

            return result;
        }

        /// <summary>
        /// Loads a single form by id into a one-item Items list. It uses the errorless reader, so a
        /// body that cannot be turned into a Form is reported as a failure and never as a 200.
        /// </summary>
        public async Task<FormsResult> GetFormByIdAsync(int id)
        {
            var result = new FormsResult();

            var response = await RequestSender.SendGetRequest($"/Forms/{id}", false, withSessionCookies: true);
            var convertionError = false;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var item = GetResponceErrorlessValue<Form>(response);

                // A null Form is treated as a conversion failure.
                if (item == null)
                {
                    convertionError = true;
                }
                else
                {
                    result.Items = new List<Form>
                    {
                        item
                    };
                }
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            // A conversion failure replaces the 200 with UnsupportedMediaType and the generic
            // error, so callers that check for OK treat it as failed.
            if (convertionError)
            {
                result.StatusCode = HttpStatusCode.UnsupportedMediaType;
                result.Error = ViewModelBase.StringService.UnexpectedError;
                result.Title = ViewModelBase.StringService.Error;
            }
            else
            {
                result.StatusCode = response.StatusCode;
            }

            return result;
        }

        /// <summary>
        /// Saves a form with PUT /Forms/Save. On 200 the result is the server's own SaveFormResult,
        /// in which Id 1000 marks success.
        /// </summary>
        public async Task<SaveFormResult> SaveFormAsync(Form item)
        {
            var result = new SaveFormResult();
            var error = false;

            // FormWriter serializes the form into the request body. It takes the form and the
            // builder by ref and is disposed right after writing, before the network call.
            var writer = new FormWriter(ref item);
            StringBuilder stringBuilder = null;
            var content = writer.Write(ref stringBuilder);
            writer.Dispose();

            var url = "/Forms/Save";

            var response = await RequestSender.SendPostPutRequest(url, HttpMethod.Put, false, content);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The new result object is replaced here by the deserialized reply, so its fields
                // are the ones the server sent.
                result = GetResponceValue<SaveFormResult>(response);
                // Any Id other than 1000 is a rejection with status NotAcceptable and the server's
                // Message as Error. Id 1000 keeps the copied 200, while Id 1001 yields
                // NotAcceptable.
                if (result.Id != 1000)
                {
                    result.StatusCode = HttpStatusCode.NotAcceptable;
                    result.Title = ViewModelBase.StringService.Error;
                    result.Error = result.Message;
                    error = true;
                }

            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            // The error flag stops the transport's 200 from overwriting the NotAcceptable set for
            // a rejected save.
            if (!error)
            {
                result.StatusCode = response.StatusCode;
            }

            return result;
        }

        /// <summary>
        /// Asks the server to mail a form to the project manager and/or the employer. Both flags go
        /// into the query as "True" or "False", and the PUT body is empty.
        /// </summary>
        public async Task<BaseResult> FormSendMailAsync(int id, bool toProjectManager, bool toEmployer)
        {
            var result = new BaseResult();
            var error = false;

            var url = string.Format("/Forms/SendMail?formId={0}&toProjectManager={1}&toEmployer={2}", id, toProjectManager, toEmployer);
            var response = await RequestSender.SendPostPutRequest(url, HttpMethod.Put, false, string.Empty);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The reply is read in the SaveOrderResult shape only to check its Id and Message;
                // the returned BaseResult carries no Id.
                var check = GetResponceValue<SaveOrderResult>(response);
                if (check.Id != 1000)
                {
                    result.StatusCode = HttpStatusCode.NotAcceptable;
                    result.Title = ViewModelBase.StringService.Error;

                    if (string.IsNullOrEmpty(check.Message) || string.IsNullOrWhiteSpace(check.Message))
                    {
                        result.Error = check.Message;
                    }
                    else
                    {
                        result.Error = check.Message;
                    }
                    
                    error = true;
                }
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            if (!error)
            {
                result.StatusCode = response.StatusCode;
            }

            return result;
        }

        /// <summary>
        /// Loads the deviation reasons as named items. The Relations and Severities calls below
        /// follow the same pattern against their own paths.
        /// </summary>
        public async Task<BaseNamedResult> GetDeviationsReasonsAsync()
        {
            var result = new BaseNamedResult();

            var response = await RequestSender.SendGetRequest("/Deviations/Reasons", false, withSessionCookies: true);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<Models.BaseINamed>>(response);

                result.Items = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = response.StatusCode;

            return result;
        }

        public async Task<BaseNamedResult> GetDeviationsRelationsAsync()
        {
            var result = new BaseNamedResult();

            var response = await RequestSender.SendGetRequest("/Deviations/Relations", false, withSessionCookies: true);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<Models.BaseINamed>>(response);

                result.Items = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = response.StatusCode;

            return result;
        }

        public async Task<BaseNamedResult> GetDeviationsSeveritiesAsync()
        {
            var result = new BaseNamedResult();

            var response = await RequestSender.SendGetRequest("/Deviations/Severities", false, withSessionCookies: true);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<Models.BaseINamed>>(response);
                result.Items = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = response.StatusCode;

            return result;
        }

        /// <summary>
        /// Posts a new deviation report to /Deviations. Success is again signalled by a returned Id
        /// of 1000.
        /// </summary>
        public async Task<SaveDeviationResult> SaveDeviationReportAsync(DeviationReport currentItem)
        {
            SaveDeviationResult result = new SaveDeviationResult();
            bool error = false;

            // DeviationReportWriter turns the report into the request body text and is disposed
            // before the request is sent.
            DeviationReportWriter deviationReportWriter = new DeviationReportWriter(ref currentItem);
            StringBuilder stringBuilder = null;
            string data = deviationReportWriter.Write(ref stringBuilder);
            deviationReportWriter.Dispose();

            HttpMethod method = HttpMethod.Post;
            ServerResponse response = await RequestSender.SendPostPutRequest("/Deviations", method, false, data);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = GetResponceValue<SaveDeviationResult>(response);
                if (result.Id != 1000)
                {
                    result.StatusCode = HttpStatusCode.NotAcceptable;
                    result.Title = ViewModelBase.StringService.Error;
                    // When the server sends no message text, the error comes from
                    // DeviationReportValidationError.Items, using the returned Id as the key, so
                    // each rejection code maps to a local message.
                    if (string.IsNullOrEmpty(result.Message) || string.IsNullOrWhiteSpace(result.Message))
                    {
                        result.Error = DeviationReportValidationError.Items[result.Id].Error;
                    }
                    else
                    {
                        result.Error = result.Message;
                    }
                    error = true;
                }
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            if (!error)
            {
                result.StatusCode = response.StatusCode;
            }

            return result;
        }

        /// <summary>
        /// Fetches the work plan as a list of WorkhourItemCompact entries, returned through
        /// ChartItemsResult.
        /// </summary>
        public async Task<ChartItemsResult> GetWorkPlanAsync()
        {
            var result = new ChartItemsResult();

            var response = await RequestSender.SendGetRequest("/WorkPlan", false, withSessionCookies: true);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<WorkhourItemCompact>>(response);

                result.Items = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = response.StatusCode;

            return result;
        }

        /// <summary>
        /// Gets the related resources of one work plan entry. The reply is a single object, stored
        /// in Item rather than in a list.
        /// </summary>
        public async Task<RelatedResourcesResult> GetWorkPlanRelatedResourcesAsync(int id)
        {
            var result = new RelatedResourcesResult();

            var response = await RequestSender.SendGetRequest("/WorkPlan" + $"/{id}/RelatedResources", false, withSessionCookies: true);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var item = GetResponceValue<RelatedResources>(response);

                result.Item = item;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = response.StatusCode;

            return result;
        }

        public async Task<RegistrationRulesResult> GetRegistrationRulesAsync()
        {
            var result = new RegistrationRulesResult();

            var response = await RequestSender.SendGetRequest("/WorkHour/RegistrationRules", false, withSessionCookies: true);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The registration rules body is deserialized as one string into Content.
                result.Content = GetResponceValue<string>(response);
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = response.StatusCode;

            return result;
        }

        /// <summary>
        /// Loads the daytime items from /Daytime into Items.
        /// </summary>
        public async Task<DayTimeItemsResult> GetDaytimeItemsAsync()
        {
            var result = new DayTimeItemsResult();

            var response = await RequestSender.SendGetRequest("/Daytime", false, withSessionCookies: true);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                result.Items = GetResponceValue<List<DayTimeItem>>(response);
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = response.StatusCode;

            return result;
        }

        /// <summary>
        /// Fetches the weather log types as named items from /WeatherLogs/Types.
        /// </summary>
        public async Task<BaseNamedResult> GetWeatherStatusesAsync()
        {
            var result = new BaseNamedResult();

            var response = await RequestSender.SendGetRequest("/WeatherLogs" + "/Types", false, withSessionCookies: true);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var items = GetResponceValue<List<BaseINamed>>(response);

                result.Items = items;
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            result.StatusCode = response.StatusCode;

            return result;
        }

        /// <summary>
        /// Posts a weather log. On acceptance the returned result is the new, empty one with only
        /// StatusCode set, because the deserialized reply is used only for its Id check.
        /// </summary>
        public async Task<WeatherLogResult> SaveWeatherLogAsync(WeatherLog weatherLog)
        {
            var result = new WeatherLogResult();

            // WeatherLogWriter produces the request body text from the log.
            WeatherLogWriter weatherLogWriter = new WeatherLogWriter(ref weatherLog);
            StringBuilder stringBuilder = null;
            string requestContent = weatherLogWriter.Write(ref stringBuilder);
            
            var response = await RequestSender.SendPostPutRequest("/WeatherLogs", HttpMethod.Post, false, requestContent);
            bool error = false;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var value = GetResponceValue<WeatherLogResult>(response);
                if (value.Id != 1000)
                {
                    result.StatusCode = HttpStatusCode.NotAcceptable;
                    result.Title = ViewModelBase.StringService.Error;
                    // On rejection both Error and Message carry the server's text.
                    result.Error = value.Message;
                    result.Message = value.Message;
                    error = true;
                }
            }
            else
            {
                result.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(response.Content))
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            
            // error is set for a rejected weather log, so NotAcceptable from above is kept and
            // the server status is only copied when the log was accepted or the request failed.
            if (!error)
            {
                result.StatusCode = response.StatusCode;
            }

            return result;
        }

        /// <summary>
        /// Registers the device's push handle by posting it serialized with Json.NET. Only
        /// StatusCode is filled in, so a failure carries no error message.
        /// </summary>
        public async Task<BaseResult> RegisterPushHandleAsync(DeviceHandle handle)
        {
            RegisterPushResult result = new RegisterPushResult();
            string content = JsonConvert.SerializeObject(handle);
            var response = await RequestSender.SendPostPutRequest("/Authorize/PushNotifications", HttpMethod.Post, false, content);
            result.StatusCode = response.StatusCode;
            return result;
        }

        /// <summary>
        /// Polls /Updates for changes, optionally since lastUpdateDateTime; without that value the
        /// query string is left out.
        /// </summary>
        public async Task<MidaTo.Shared.Models.Results.PulseResult> PulseAsync(DateTimeOffset? lastUpdateDateTime)
        {
            var typedResult = new MidaTo.Shared.Models.Results.PulseResult();

            var url = "/Updates";
            if (lastUpdateDateTime != null)
            {
                // The timestamp is formatted by hand as year-month-dayThour:minute:second from the
                // value's own components, with zero padding ({0:0000} gives a four-digit year,
                // {1:00} two digits for each other part). The offset and fractions of a second are
                // not sent, so the server sees the clock time stored in the DateTimeOffset.
                url += "?" + nameof(lastUpdateDateTime) + "=" + string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", lastUpdateDateTime.Value.Year, lastUpdateDateTime.Value.Month, lastUpdateDateTime.Value.Day, lastUpdateDateTime.Value.Hour, lastUpdateDateTime.Value.Minute, lastUpdateDateTime.Value.Second);
            }

            var response = await RequestSender.SendGetRequest(url, false, withSessionCookies: true);
            var convertionError = false;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Item is assigned even when it is null. A null Item under a 200 switches the
                // status to ExpectationFailed, while a non-200 reply leaves Item and Error unset
                // and only copies the status.
                var item = GetResponceErrorlessValue<UpdateItem>(response);
                typedResult.Item = item;

                if (item == null)
                {
                    typedResult.StatusCode = HttpStatusCode.ExpectationFailed;
                    convertionError = true;
                }
            }

            if (!convertionError)
            {
                typedResult.StatusCode = response.StatusCode;
            }

            return typedResult;
        }

        /// <summary>
        /// Posts feedback serialized with Json.NET. Only a non-200 reply fills in Title and Error.
        /// </summary>
        public async Task<BaseResult> SendFeedbackAsync(FeedBack feedback)
        {
            var result = new BaseResult();
            string content = string.Empty;

            content = JsonConvert.SerializeObject(feedback);
            var response = await RequestSender.SendPostPutRequest("/Feedback", HttpMethod.Post, false, content);

            if (response.StatusCode != HttpStatusCode.OK)
            {
                if (string.IsNullOrEmpty(response.Content))
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
                else
                {
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;
                }

                result.Title = ViewModelBase.StringService.Error;
            }

            result.StatusCode = response.StatusCode;
            return result;
        }

        /// <summary>
        /// Refreshes the session through RequestExecutor and, unless pendingMove is true, stores
        /// the new token and user in Settings. The object returned is a LoginResult typed as
        /// BaseResult.
        /// </summary>
        public async Task<BaseResult> TriggerRefreshAsync(bool pendingMove = false)
        {
            var result = new LoginResult();

            var response = await RequestExecutor.Refresh();
            var convertionError = false;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // A body that does not parse as a UserObject is a conversion failure, which ends
                // the refresh as Unauthorized below.
                var responce = GetResponceErrorlessValue<UserObject>(response);

                if (responce == null)
                {
                    convertionError = true;
                }

                if (!convertionError)
                {
                    result.UserObject = responce;
                    // PreviosAppVersion is updated on every successful parse, whether or not
                    // pendingMove is set.
                    Settings.Instance.PreviosAppVersion = ViewModelBase.SystemInfo.ApplicationVersion;

                    // With pendingMove the user object is only returned in the result; the stored
                    // token, user, expiry, user id and login flag stay as they were.
                    if (!pendingMove)
                    {
                        Settings.Instance.Token = responce.Token;
                        Settings.Instance.UserObject = responce;

                        // The expiry is one day from now minus one minute, stored as ticks. A
                        // refresh at 10:00 gives an expiry of 09:59 the next day, so the token
                        // counts as expired shortly before a full day has passed.
                        DateTime expDate = DateTime.Now.AddDays(1);
                        Settings.Instance.TokenExpirationDateInTicks = expDate.AddMinutes(-1).Ticks;

                        Settings.Instance.UserId = responce.User.Id.ToString();
                        Settings.Instance.IsLoggedIn = true;
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(response.Content))
                {
                    result.Error = ViewModelBase.StringService.UnexpectedError;
                }
                else
                {
                    // The error body is read with the errorless reader. If it cannot be parsed,
                    // Error falls back to the generic text and the failure counts as a conversion
                    // error.
                    var error = GetResponceErrorlessValue<ResponseMessage>(response);
                    var message = string.Empty;
                    if (error != null)
                    {
                        message = error.Message;
                    }
                    else
                    {
                        convertionError = true;
                    }

                    result.Error = convertionError ? ViewModelBase.StringService.UnexpectedError :  message;
                }

                result.Title = ViewModelBase.StringService.Error;
            }

            // A conversion failure, either on a 200 or in an error body, clears
            // RequestExecutor.TokenRefreshFailed and raises the Settings token-refresh-failed
            // notification. A non-200 reply with an empty body does not reach this branch.
            if (convertionError)
            {
                RequestExecutor.TokenRefreshFailed = false;
                Settings.Instance.RaiseTokenRefreshFailed();
            }

            // Conversion failures are reported as Unauthorized. In every other case the server
            // status passes through, so a non-200 reply with an empty body keeps its original
            // code.
            result.StatusCode = convertionError ? HttpStatusCode.Unauthorized : response.StatusCode;
            return result;
        }
    }
}
