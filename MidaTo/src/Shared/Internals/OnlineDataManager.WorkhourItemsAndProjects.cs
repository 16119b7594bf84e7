/*
 * Sends work-hour, absence, project, customer, goods, permission and password-recovery requests
 * through RequestSender and turns each ServerResponse into a typed result carrying StatusCode,
 * Title and Error. Save methods first serialize the model, usually with an EntityWriterBase
 * subclass and for customers with JsonConvert, and most of them send PUT when the model's Id is
 * positive and POST otherwise. A 200 reply is deserialized with GetResponceValue into the result
 * type. For saves and the delete, the reply's Id must also equal 1000, or the result is downgraded
 * to NotAcceptable with a message taken from the matching validation table. Other statuses take
 * their error text from a ResponseMessage body, or from StringService.UnexpectedError when the
 * body is empty.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Customers;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Customers;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Results.Permissions;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.WorkHours;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Internals;

namespace MidaTo.Shared.Internals
{
    public partial class OnlineDataManager : IDataManager
    {
        /// <summary>
        /// Saves a single hours or absence registration. The writer is picked by RegType, the item
        /// is sent to /WorkHour, and the reply is mapped into a WorkhourItemSaveResult. Absence
        /// series are refused here and handled by SaveAbsenceSeriesAsync instead.
        /// </summary>
        public async Task<WorkhourItemSaveResult> SaveWorkhourItemAsync(WorkhourItem item)
        {
            // This instance is returned as-is on local rejections and on non-200 replies, but a
            // 200 reply replaces it entirely with the deserialized server result.
            WorkhourItemSaveResult typedResult = new WorkhourItemSaveResult();
            string entityWriter = string.Empty;
            EntityWriterBase entity = null;
            // Only Hours and Absence reach the network. Any other registration type returns
            // NotAcceptable straight away without sending a request.
            switch (item.RegType)
            {
                case HoursRegistrationType.Hours:
                    {
                        entity = new WorkhourItemWriter(ref item);
                        break;
                    }
                case HoursRegistrationType.Absence:
                    {
                        // A series absence needs AbsenceSeriesWriter and the /AbsencePeriod
                        // endpoint, so it is rejected on this path with NotAcceptable and
                        // NotCompleted.
                        if (!item.IsSeries)
                        {
                            entity = new AbsenceWriter(ref item);
                        }
                        else
                        {
                            typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                            typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                            typedResult.Error = ViewModels.ViewModelBase.StringService.NotCompleted;
                            return typedResult;
                        }
                        break;
                    }
                default:
                    {
                        typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                        typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                        typedResult.Error = ViewModels.ViewModelBase.StringService.NotCompleted;
                        return typedResult;
                    }
            }
            // Write is given a null builder by reference and returns the serialized body. The
            // writer is disposed before the await, so nothing from it is held while the request
            // runs.
            StringBuilder stringBuilder = null;
            entityWriter = entity.Write(ref stringBuilder);
            entity.Dispose();
            entity = null;

            // Id decides create versus update. For example, a new item with Id 0 is sent as POST,
            // and an existing one with Id 15 is sent as PUT.
            HttpMethod method = item.Id > 0 ? HttpMethod.Put : HttpMethod.Post;

            ServerResponse result = await RequestSender.SendPostPutRequest("/WorkHour", method, false, entityWriter);

            bool saveError = false;

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // Overwrites typedResult with the server's own result object, so its Id and
                // Message now come from the response body.
                typedResult = GetResponceValue<WorkhourItemSaveResult>(result);

                // Even with HTTP 200, any Id other than 1000 counts as a rejected save. For
                // example, Id 7 with a blank Message produces StatusCode NotAcceptable and an
                // Error read from ValidationError.Items[7].
                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                    typedResult.Title = ViewModels.ViewModelBase.StringService.Error;

                    // The server's own Message takes precedence over the validation table. The
                    // table is consulted only when Message is null, empty or whitespace.
                    if(string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                    {
                        typedResult.Error = ValidationError.Items[typedResult.Id].Error;
                    }
                    else
                    {
                        typedResult.Error = typedResult.Message;
                    }
                    // Marks the rejection so the NotAcceptable set above is not replaced by the
                    // 200 from the transport layer at the end.
                    saveError = true;
                }
            }
            else
            {
                // On a non-200 reply the default result is kept. Only Title and Error are filled
                // here, and the status is copied below.
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            // Copies the HTTP status in every case except a 200 reply that carried a non-1000 Id.
            if (!saveError)
                typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Saves a FullProject to /Projects by the same flow as SaveWorkhourItemAsync. A null
        /// project is rejected locally before any request, and rejection codes are looked up in
        /// ProjectValidationError rather than ValidationError.
        /// </summary>
        public async Task<SaveProjectResult> SaveProjectItemAsync(FullProject item)
        {
            SaveProjectResult typedResult = new SaveProjectResult();

            string entityWriter = string.Empty;
            EntityWriterBase entity = null;
            // A null item would make ProjectWriter and the later item.Id read fail, so it returns
            // NotAcceptable with NotCompleted instead.
            if (item != null)
            {
                entity = new ProjectWriter(ref item);
            }
            else
            {
                typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                typedResult.Error = ViewModels.ViewModelBase.StringService.NotCompleted;
                return typedResult;
            }
            // Serializes the project into the request body and disposes the writer right away,
            // before the request is sent.
            StringBuilder stringBuilder = null;
            entityWriter = entity.Write(ref stringBuilder);
            entity.Dispose();
            entity = null;

            // A positive Id updates the existing project with PUT. Zero or a negative Id creates
            // one with POST.
            HttpMethod method = item.Id > 0 ? HttpMethod.Put : HttpMethod.Post;

            ServerResponse result = await RequestSender.SendPostPutRequest("/Projects", method, false, entityWriter);

            bool saveError = false;

            if (result.StatusCode == HttpStatusCode.OK)
            {
                typedResult = GetResponceValue<SaveProjectResult>(result);

                // For example, a 200 reply with Id 3 and an empty Message yields NotAcceptable and
                // the Error from ProjectValidationError.Items[3].
                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                    typedResult.Title = ViewModels.ViewModelBase.StringService.Error;

                    if (string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                    {
                        typedResult.Error = ProjectValidationError.Items[typedResult.Id].Error;
                    }
                    else
                    {
                        typedResult.Error = typedResult.Message;
                    }

                    saveError = true;
                }
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            // saveError keeps the NotAcceptable set for a rejected save. Otherwise the transport
            // status is copied, either 200 or the failure code.
            if (!saveError)
                typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Saves an absence that spans a series of days. It is the counterpart of the Absence
        /// branch in SaveWorkhourItemAsync and only accepts items whose RegType is Absence and
        /// whose IsSeries is set.
        /// </summary>
        public async Task<WorkhourItemSaveResult> SaveAbsenceSeriesAsync(WorkhourItem item)
        {
            WorkhourItemSaveResult typedResult = new WorkhourItemSaveResult();

            EntityWriterBase entity = null;
            // Both conditions must hold. A series hours item or a single absence is refused here
            // with NotAcceptable and NotCompleted.
            if (item.RegType == HoursRegistrationType.Absence && item.IsSeries)
            {
                entity = new AbsenceSeriesWriter(ref item);
            }
            else
            {
                typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                typedResult.Error = ViewModels.ViewModelBase.StringService.NotCompleted;
                return typedResult;
            }
            StringBuilder stringBuilder = null;
            string entityWriter = string.Empty;
            entityWriter = entity.Write(ref stringBuilder);

            entity.Dispose();
            entity = null;

            // Always sent as POST to /AbsencePeriod, whatever the item's Id, so this path has no
            // update form.
            ServerResponse result = await RequestSender.SendPostPutRequest("/AbsencePeriod", HttpMethod.Post, false, entityWriter);

            bool saveError = false;

            if (result.StatusCode == HttpStatusCode.OK)
            {
                typedResult = GetResponceValue<WorkhourItemSaveResult>(result);

                // Rejection codes from this endpoint share the ValidationError table with single
                // registrations, and a non-blank Message again takes precedence.
                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                    typedResult.Title = ViewModels.ViewModelBase.StringService.Error;

                    if (string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                    {
                        typedResult.Error = ValidationError.Items[typedResult.Id].Error;
                    }
                    else
                    {
                        typedResult.Error = typedResult.Message;
                    }
                    saveError = true;
                }
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            if (!saveError)
                typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Deletes a registration by appending its Id to /WorkHour. For example, Id 42 becomes
        /// /WorkHour/42. The reply is interpreted with the same 1000 rule as the save methods.
        /// </summary>
        public async Task<WorkhourItemSaveResult> DeleteWorkhourItemAsync(WorkhourItem item)
        {
            WorkhourItemSaveResult typedResult = new WorkhourItemSaveResult();

            ServerResponse result = await RequestSender.SendDeleteRequest(string.Format("{0}/{1}", "/WorkHour", item.Id));

            bool saveError = false;

            if (result.StatusCode == HttpStatusCode.OK)
            {
                typedResult = GetResponceValue<WorkhourItemSaveResult>(result);

                // Unlike the save methods, a rejected delete ignores any Message in the reply and
                // always reads its text from ValidationError.Items.
                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                    typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                    typedResult.Error = ValidationError.Items[typedResult.Id].Error;
                    saveError = true;
                }
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            if (!saveError)
                typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Loads compact registrations covering the given day and the day before it for chart
        /// display. The result holds the raw list from the server.
        /// </summary>
        public async Task<ChartItemsResult> GetWorkHourRegistrationsForChartAsync(DateTime date)
        {
            ChartItemsResult typedResult = new ChartItemsResult();

            // For a date D, dateFrom is D minus one day and dateTo is D. Both are formatted with
            // the invariant culture, so the query text does not depend on the device's regional
            // settings.
            ServerResponse response = await RequestSender.SendGetRequest(string.Format("/WorkHour?dateFrom={0}&dateTo={1}", date.AddDays(-1).ToString(CultureInfo.InvariantCulture), date.ToString(CultureInfo.InvariantCulture)), false, true, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<WorkhourItemCompact> items = GetResponceValue<List<WorkhourItemCompact>>(response);
                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                // The extra whitespace check means a body of only spaces falls back to
                // UnexpectedError instead of being parsed as a ResponseMessage.
                if (!String.IsNullOrEmpty(response.Content) && !string.IsNullOrWhiteSpace(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Sends a user name and a verification code to /PasswordRecovery with PUT. Only failure
        /// fields are filled, so a success result carries just the 200 status.
        /// </summary>
        public async Task<BaseResult> RequestPasswordAsync(string userName, string code)
        {
            BaseResult typedResult = new BaseResult();

            // Doubled braces in the format string produce literal braces. For user "ann" and code
            // "123" the body becomes {"UserName": "ann", "Code": "123"}.
            string json = string.Format("{{\"UserName\": \"{0}\", \"Code\": \"{1}\"}}", userName, code);

            Dictionary<string, string> additionalHeaders = new Dictionary<string, string>();
            // The IntegrationToken header travels with this request in addition to the sender's
            // usual headers, passed through the additionalHeaders argument.
            additionalHeaders.Add("IntegrationToken", "YOUR_INTEGRATION_TOKEN");

            ServerResponse response = await RequestSender.SendPostPutRequest("/PasswordRecovery", HttpMethod.Put, false, json, false, "application/json", additionalHeaders);

            if (response.StatusCode != HttpStatusCode.OK)
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }
            
            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Asks /PasswordRecovery by POST to send a code for the given user. Unless lookup is
        /// suppressed in Settings, it tries each candidate server in turn and remembers the first
        /// one that answers 200 as the main URL.
        /// </summary>
        public async Task<BaseResult> RequestSMSCodeAsync(string userName)
        {
            BaseResult typedResult = new BaseResult();

            Dictionary<string, string> additionalHeaders = new Dictionary<string, string>();
            additionalHeaders.Add("IntegrationToken", "YOUR_INTEGRATION_TOKEN");

            string json = string.Format("{{\"UserName\": \"{0}\"}}", userName);

            ServerResponse response = null;

            bool needUrlLookup = false;
            string[] originUrls = null;

            // When SuppressUrlLookup is false, the request goes to full addresses built from the
            // candidate list. When it is true, a single relative path is used against whatever
            // base the sender already has.
            needUrlLookup = !Settings.Instance.SuppressUrlLookup;

            if (needUrlLookup)
            {
                originUrls = new string[] { "https://mobileapi-se.example", "https://mobileapi-no.example" };
            }
            else
            {
                originUrls = new string[] { "/PasswordRecovery" };
            }

            // Each pass overwrites StatusCode, so the returned status is that of the last attempt.
            // When no candidate succeeds, that is the final server's failure.
            foreach (string originUrl in originUrls)
            {
                // With lookup, the endpoint is the candidate base plus /PasswordRecovery. Without
                // it, the loop runs once and the array entry is only a placeholder for that single
                // pass.
                string originEndpoint = needUrlLookup ? originUrl + "/PasswordRecovery" : "/PasswordRecovery";

                // RequestExecutor.SuppressEvent is raised just for this call and lowered right
                // after it, so each candidate attempt runs with the flag set.
                RequestExecutor.SuppressEvent = true;
                // needUrlLookup is also passed as the third argument, so the sender is told which
                // addressing mode this call uses.
                response = await RequestSender.SendPostPutRequest(originEndpoint, HttpMethod.Post, needUrlLookup, json, false, "application/json", additionalHeaders);
                typedResult.StatusCode = response.StatusCode;
                RequestExecutor.SuppressEvent = false;
               
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (needUrlLookup)
                    {
                        // Stores the base that answered 200 in Settings, so later calls use that
                        // server. The loop then stops without trying the remaining candidates.
                        Settings.Instance.MainUrl = originUrl;
                    }

                    break;
                }
                else
                {
                    typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                    if (!String.IsNullOrEmpty(response.Content))
                    {
                        ResponseMessage resMes = GetResponceValue<ResponseMessage>(response);
                        // This path guards against GetResponceValue returning null for an
                        // unparsable body, falling back to UnexpectedError instead of reading
                        // Message.
                        typedResult.Error = resMes == null ? ViewModels.ViewModelBase.StringService.UnexpectedError : resMes.Message;
                    }
                    else
                    {
                        typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                    }
                }
            }

            return typedResult;
        }
        /// <summary>
        /// Replaces a server error text of the form prefix-plus-key with a localized StringService
        /// message. Any text that does not match is left unchanged in errorMessage.
        /// </summary>
        void HandleErrorString(ref string errorMessage)
        {
            string homeMessageToPass = "error|";
            // Null, empty and whitespace-only messages are returned untouched.
            if (string.IsNullOrWhiteSpace(errorMessage))
                return;

            // The prefix test is case-insensitive because the message is lowercased before
            // Contains is called.
            if (errorMessage.ToLower().Contains(homeMessageToPass))
            {
                // Takes everything after the first six characters, the length of "error|", and
                // lowercases it. For example, "Error|Flere" gives "flere", which the switch maps
                // to MultipleAccountsOnMidaTo.
                string str = errorMessage.Substring(homeMessageToPass.Length, errorMessage.Length - homeMessageToPass.Length).ToLower();
                switch (str)
                {
                    case "flere":
                        errorMessage = ViewModels.ViewModelBase.StringService.MultipleAccountsOnMidaTo;
                        break;
                    case "feil brukernavn eller passord":
                        errorMessage = ViewModels.ViewModelBase.StringService.UsernameOrPasswordDoesNotMatch;
                        break;
                    case "feil brukernavn":
                        errorMessage = ViewModels.ViewModelBase.StringService.IncorrectUsername;
                        break;
                    // Any key not listed leaves the original message, prefix included.
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Gets the next number for a project, or for a sub project when a parent Id is supplied.
        /// The number comes back as a plain string in Number.
        /// </summary>
        public async Task<ProjectNumberResult> GetProjectNumberAsync(int Id = -1)
        {
            ProjectNumberResult typedResult = new ProjectNumberResult();

            String url = "";

            // The default of -1 selects the top-level endpoint. Any other value, for example 42,
            // builds /ProjectNumber/SubProjectNumber?projectId=42.
            if (Id == -1)
            {
                url = "/ProjectNumber";
            }
            else
            {
                url = "/ProjectNumber" + string.Format($@"/SubProjectNumber?projectId={Id}");
            }

            ServerResponse response = await RequestSender.SendGetRequest(url, false, true, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                typedResult.Number = GetResponceValue<string>(response);
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Fetches all customers from /Customers/Get. On success Items holds the deserialized list,
        /// and on failure Items is left at the result type's default.
        /// </summary>
        public async Task<CustomersResult> GetCustomersAsync()
        {
            CustomersResult typedResult = new CustomersResult();

            ServerResponse response = await RequestSender.SendGetRequest("/Customers/Get", false, true, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<Customer> items = GetResponceValue<List<Customer>>(response);
                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Serializes the customer directly with JsonConvert instead of an entity writer and always
        /// sends it as POST to /Customers. The server's returned CustomerEx is exposed as Customer.
        /// </summary>
        public async Task<SaveCustomerResult> SaveCustomerAsync(CustomerEx customer)
        {
            SaveCustomerResult typedResult = new SaveCustomerResult();

            string json = JsonConvert.SerializeObject(customer);

            ServerResponse response = await RequestSender.SendPostPutRequest("/Customers", HttpMethod.Post, false, json);

            // Unlike the entity-writer saves, a 200 reply here is accepted without any Id check.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                CustomerEx item = GetResponceValue<CustomerEx>(response);
                typedResult.Customer = item;
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Loads user permissions. By default it calls the plain endpoint, and when all is true it
        /// widens the query to every role, subcontractors and inactive users.
        /// </summary>
        public async Task<UserPermissionsResult> GetUserPermissionsAsync(bool all = false)
        {
            UserPermissionsResult typedResult = new UserPermissionsResult();

            // Interpolating a bool writes "True", so all=true produces
            // /PermissionsUsers?allRoles=True&includeSubContractor=True&includeInactive=True.
            ServerResponse response = await RequestSender.SendGetRequest(all == false ? "/PermissionsUsers" : "/PermissionsUsers" + string.Format($@"?allRoles={all}&includeSubContractor={true}&includeInactive={true}"), false, true, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<UserPermission> items = GetResponceValue<List<UserPermission>>(response);
                typedResult.Items = items;
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Fetches one project by Id from /Projects/{id} and returns the full model unchanged in
        /// Project.
        /// </summary>
        public async Task<ProjectItemResult> GetProjectByIdAsync(int id)
        {
            ProjectItemResult typedResult = new ProjectItemResult();

            ServerResponse response = await RequestSender.SendGetRequest("/Projects" + string.Format($@"/{id}"), false, true, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                FullProject item = GetResponceValue<FullProject>(response);
                typedResult.Project = item;
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Calls the same /Projects/{id} endpoint as GetProjectByIdAsync but converts the
        /// FullProject into the lighter Project model before returning it.
        /// </summary>
        public async Task<CompletedProjectResult> GetCompletedProjectByIdAsync(int id)
        {
            CompletedProjectResult typedResult = new CompletedProjectResult();

            ServerResponse response = await RequestSender.SendGetRequest("/Projects" + string.Format($@"/{id}"), false, true, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                FullProject item = GetResponceValue<FullProject>(response);

                // Departments are reduced to their Ids in DepartmentsRef. This relies on the reply
                // carrying a Departments list, since Select is called on it directly.
                Project project = new Project()
                {
                    Id = item.Id,
                    HasSubProjects = item.HasSubprojects,
                    IsAbsence = item.IsAbsence,
                    IsActive = item.IsActive,
                    ShowInRegistrations = item.ShowInRegistrations,
                    DepartmentsRef = item.Departments.Select(x => x.Id).ToList(),
                    Name = item.Name
                };

                // Work descriptions are appended one by one into the Descriptions collection that
                // the new Project already holds, rather than replacing it.
                for (int i = 0; i < item.WorkDescriptions.Count; i++)
                {
                    project.Descriptions.Add(item.WorkDescriptions[i]);
                }

                typedResult.Project = project;
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Loads the goods list from /Goods and stores it in Productions. The productionGoods
        /// argument does not change the request that is sent.
        /// </summary>
        public async Task<GoodsResult> GetGoodsAsync(bool productionGoods = false)
        {
            GoodsResult typedResult = new GoodsResult();

            ServerResponse response = await RequestSender.SendGetRequest("/Goods", false, true, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<GoodsItem> items = GetResponceValue<List<GoodsItem>>(response);
                typedResult.Productions = items;
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Fetches a single goods item from /Goods/{id}. As in GetGoodsAsync, productionGoods has
        /// no effect on the request.
        /// </summary>
        public async Task<GoodsItemResult> GetGoodsItemAsync(int id, bool productionGoods = false)
        {
            GoodsItemResult typedResult = new GoodsItemResult();

            ServerResponse response = await RequestSender.SendGetRequest("/Goods" + string.Format($@"/{id}"), false, true, false);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                GoodsItem item = GetResponceValue<GoodsItem>(response);
                typedResult.Goods = item;
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(response.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = response.StatusCode;

            return typedResult;
        }
        /// <summary>
        /// Saves a goods item through CommodityWriter to /Goods. It adds a local check that the
        /// serialized body is not empty, and it reads rejection texts from
        /// CommodityValidationError.
        /// </summary>
        public async Task<SaveCommodityRegistrationResult> SaveGoodsItemAsync(GoodsItem item)
        {
            SaveCommodityRegistrationResult typedResult = new SaveCommodityRegistrationResult();

            // A null item is refused before any serialization with NotAcceptable and NotCompleted.
            if (item == null)
            {
                typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                typedResult.Error = ViewModels.ViewModelBase.StringService.NotCompleted;
                return typedResult;
            }

            string entityWriter = string.Empty;

            EntityWriterBase entity = null;

            if (item != null)
            {
                entity = new CommodityWriter(ref item);
            }
            else
            {
                typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                typedResult.Error = ViewModels.ViewModelBase.StringService.NotCompleted;
                return typedResult;
            }
            StringBuilder stringBuilder = null;
            entityWriter = entity.Write(ref stringBuilder);

            entity.Dispose();
            entity = null;

            // If the writer produces null or empty output, no request is sent and the same
            // NotAcceptable result is returned.
            if (string.IsNullOrEmpty(entityWriter))
            {
                typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                typedResult.Error = ViewModels.ViewModelBase.StringService.NotCompleted;
                return typedResult;
            }

            // A positive Id updates the goods item with PUT. Otherwise it is created with POST.
            HttpMethod method = item.Id > 0 ? HttpMethod.Put : HttpMethod.Post;

            ServerResponse result = await RequestSender.SendPostPutRequest("/Goods", method, false, entityWriter);

            bool saveError = false;

            if (result.StatusCode == HttpStatusCode.OK)
            {
                typedResult = GetResponceValue<SaveCommodityRegistrationResult>(result);

                // For example, a 200 reply with Id 5 and a blank Message yields NotAcceptable and
                // CommodityValidationError.Items[5].Error.
                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                    typedResult.Title = ViewModels.ViewModelBase.StringService.Error;

                    if (string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                    {
                        typedResult.Error = CommodityValidationError.Items[typedResult.Id].Error;
                    }
                    else
                    {
                        typedResult.Error = typedResult.Message;
                    }
                    saveError = true;
                }
            }
            else
            {
                typedResult.Title = ViewModels.ViewModelBase.StringService.Error;
                if (!String.IsNullOrEmpty(result.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(result).Message;
                }
                else
                {
                    typedResult.Error = ViewModels.ViewModelBase.StringService.UnexpectedError;
                }
            }

            // The status stays NotAcceptable only for a rejected save. Any other outcome reports
            // the HTTP status unchanged.
            if (!saveError)
                typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }
    }
}
