/*
 * Implements the machine, tool, workroute, workhour, status and form operations of the online data
 * manager by calling the backend through RequestSender and turning each reply into a typed result
 * object. Read methods build a relative URL, often with a query string, send a GET and, on HTTP
 * 200, deserialize the body with GetResponceValue into the result's Items or a single property.
 * Write methods first serialize their model with an EntityWriterBase subclass or a
 * CustomJsonWriter, then send it as JSON by POST or PUT. Every method here that returns a result
 * object handles failure the same way: any status other than 200 sets Title to the localized error
 * text, fills Error from the body's ResponseMessage or from UnexpectedError when the body is
 * empty, and copies the status code into the result. GetSingleWorkhourRegistrationAsync is the
 * exception and simply returns null on failure.
 */
using Newtonsoft.Json;
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Machines.FaultReports;
using MidaTo.Shared.Models.Results.Forms;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.Results.Tools;
using MidaTo.Shared.Models.Results.WorkHours;
using MidaTo.Shared.Models.Results.WorkRoutes;
using MidaTo.Shared.Models.Tools;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.WorkRoutes;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace MidaTo.Shared.Internals
{
	public partial class OnlineDataManager : IDataManager
	{
		#region Machines

        /// <summary>
        /// Picks the endpoint from report.Mode, serializes the report with MachineReportWriter and
        /// PUTs it to that endpoint with the machine id appended. For example, a Fuel report for
        /// machine 42 goes to "/Machines/FuelConsumption/42". The result carries only status, title
        /// and error text; no body is read on success.
        /// </summary>
        public async Task<SaveMachineReportResult> SaveMachineReportAsync(MachineReport report)
        {
            var result = new SaveMachineReportResult();

            EntityWriterBase writer = new MachineReportWriter(ref report);
            // Passed by reference to Write below; nothing in this method reads it afterwards.
            StringBuilder errorString = null;

            string postUrl = string.Empty;

            switch (report.Mode)
            {
                case MachineReportMode.Hours:
                    postUrl = "/Machines/Mileage";
                    break;
                case MachineReportMode.Fuel:
                    postUrl = "/Machines/FuelConsumption";
                    break;
                case MachineReportMode.Logs:
                    postUrl = "/Machines/Remark";
                    break;
                // Any mode other than the three above returns at once with NotAcceptable and the
                // InformationMissing text, so no request is sent.
                default:
                    result.StatusCode = HttpStatusCode.NotAcceptable;
                    result.Error = ViewModelBase.StringService.InformationMissing;
                    result.Title = ViewModelBase.StringService.Error;
                    return result;
            }

            if (string.IsNullOrEmpty(postUrl))
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Error = ViewModelBase.StringService.UnexpectedError;
                result.Title = ViewModelBase.StringService.Error;
            }

            string model = writer.Write(ref errorString);

            // The machine id is always appended as the last path segment, so report.Machine must
            // be non-null by this point.
            postUrl += $"/{report.Machine.Id}";

            var response = await RequestSender.SendPostPutRequest(postUrl, HttpMethod.Put, false, model, true, "application/json");

            // Any non-200 status counts as an error; a non-empty body is read as a ResponseMessage
            // whose Message becomes the error text shown to the user.
            if (response.StatusCode != HttpStatusCode.OK)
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

            // Copied on both paths, so callers can test StatusCode alone to tell success from
            // failure.
            result.StatusCode = response.StatusCode;

            return result;
        }

        /// <summary>
        /// Lists machines that have existing malfunction reports, optionally narrowed by category
        /// and search text.
        /// </summary>
        public async Task<MachinesResult> GetFaultyMachinesAsync(int id, string faultyMachineSearchTerm)
		{
			var result = new MachinesResult();

            // Ids of zero or less send an empty categoryId value rather than leaving the parameter
            // out; for example, id 5 gives "categoryId=5" and id 0 gives "categoryId=".
            var categoryId = id > 0 ? id.ToString() : string.Empty;

            // Interpolating the boolean writes "True", and a null search term interpolates as an
            // empty string, so the query always carries all three parameters.
            var response = await RequestSender.SendGetRequest($"/Machines?onlyWithExistingMalfunctionReports={true}&categoryId={categoryId}&searchQuery={faultyMachineSearchTerm}");

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var itemResults = GetResponceValue<List<Machine>>(response);

                result.Items = itemResults;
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
        /// Creates or updates a fault report and reads the server's verdict from the reply body.
        /// </summary>
        public async Task<FaultReportSaveResult> SaveMachineFaultReportAsync(FaultReport currentFaultReport)
        {
            var result = new FaultReportSaveResult();

            EntityWriterBase writer = new FaultReportWriter(ref currentFaultReport);

            StringBuilder stringBuilder = null;

            var serialized = writer.Write(ref stringBuilder);

            // Set when the server answers 200 but reports a validation failure, so the
            // NotAcceptable code set there is not overwritten by the 200 at the end.
            bool error = false;

            var endPoint = string.Format("/Machines/{0}/FaultReports", currentFaultReport.Machine.Id);

            // A report with a positive Id is addressed by its own id; otherwise it is created
            // under its machine. For example, Id 0 on machine 7 targets
            // "/Machines/7/FaultReports", while Id 12 targets "/Machines/FaultReports/12". Both
            // cases use PUT.
            if (currentFaultReport.Id > 0)
            {
                endPoint = string.Format("/Machines/FaultReports/{0}", currentFaultReport.Id);
            }

            var response = await RequestSender.SendPostPutRequest(endPoint, HttpMethod.Put, false, serialized, true, "application/json");

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // On 200 the whole result object is replaced by the deserialized body, and its Id
                // is then compared with the integer value of MachineValidationErrorCode.Success.
                result = GetResponceValue<FaultReportSaveResult>(response);

                // Any other Id means the server rejected the report: the status becomes
                // NotAcceptable and the same body is read a second time as a ResponseMessage for
                // its Message.
                if (result.Id != Convert.ToInt32(Models.Machines.MachineValidationErrorCode.Success))
                {
                    result.StatusCode = HttpStatusCode.NotAcceptable;
                    result.Error = GetResponceValue<ResponseMessage>(response).Message;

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
        /// Pages through the machine overview; a categoryId of -1 and an empty or null search term
        /// leave those filters out of the query.
        /// </summary>
        public async Task<FullMachinesResult> GetFilteredMachinesAsync(
			int categoryId = -1,
			string machineSearchTerm = null,
			int offset = default(int),
			int count = 20
		)
		{
			var result = new FullMachinesResult();

			string questionStr = "/Machines/Overview?";

			if (categoryId != -1)
			{
				questionStr += $"categoryId={categoryId}&";
			}

			if (!string.IsNullOrEmpty(machineSearchTerm))
			{
				questionStr += $"searchQuery={machineSearchTerm}&";
			}

			// Each optional parameter ends in "&" and offset and limit are always appended last,
			// so the URL never ends in a separator. With categoryId 3, no search term and the
			// default paging, it becomes "/Machines/Overview?categoryId=3&offset=0&limit=20".
			questionStr += $"offset={offset}&limit={count}";

			var response = await RequestSender.SendGetRequest(questionStr);

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var itemResults = GetResponceValue<List<FullMachine>>(response);

                result.Items = itemResults;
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
        #endregion

        #region Tools

        /// <summary>
        /// Same query scheme as the machine overview, with -1 meaning no filter for both locationId
        /// and categoryId.
        /// </summary>
        public async Task<ToolResult> GetToolsAsync(
			int locationId,
			int categoryId,
			string searchQuery,
			int offset,
			int limit
		)
		{
			var result = new ToolResult();

			string questionStr = "/Tools?";

			if (locationId != -1)
			{
				questionStr += $"locationId={locationId}&";
			}

			if (categoryId != -1)
			{
				questionStr += $"categoryId={categoryId}&";
			}

			if (!string.IsNullOrEmpty(searchQuery))
			{
				questionStr += $"searchQuery={searchQuery}&";
			}

			// Example: locationId -1, categoryId 4, search "drill", offset 20, limit 10 yields
			// "/Tools?categoryId=4&searchQuery=drill&offset=20&limit=10".
			questionStr += $"offset={offset}&limit={limit}";

			var response = await RequestSender.SendGetRequest(questionStr);

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var itemResults = GetResponceValue<List<Tool>>(response);

                result.Items = itemResults;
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
		/// Fetches one tool, normalizes its move log and returns it as a one-element Items list.
		/// </summary>
		public async Task<ToolResult> GetToolByIdAsync(int id)
		{
			var result = new ToolResult();

			var response = await RequestSender.SendGetRequest($"/Tools{string.Format("/{0}", id)}");

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var itemResults = GetResponceValue<Tool>(response);

                // MoveLogJson may arrive either as plain text, which is kept as MoveLogStr, or as
                // any other non-null value, whose text is parsed as an array of strings into
                // MoveLog; a null value leaves both untouched.
                if (itemResults.MoveLogJson is string)
                {
                    itemResults.MoveLogStr = itemResults.MoveLogJson.ToString();
                }
                else if (itemResults.MoveLogJson != null)
                {
                    // The interpolation takes the value's ToString text, which is then
                    // deserialized with the class's shared settings field.
                    string[] parsed = JsonConvert.DeserializeObject<string[]>($"{itemResults.MoveLogJson}", settings);
                    // A fresh array is sized to the parsed log; an existing MoveLog is reused and
                    // must be at least as long as parsed or CopyTo throws, and any extra slots
                    // keep their earlier values.
                    if (itemResults.MoveLog == null)
                    {
                        itemResults.MoveLog = new string[parsed.Length];
                    }
                    parsed.CopyTo(itemResults.MoveLog, 0);
                }

                result.Items = new List<Tool> { itemResults };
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
		/// Loads every tool category in one call, with no paging or filter.
		/// </summary>
		public async Task<ToolCategoriesResult> GetToolsCategoriesAsync()
		{
			var result = new ToolCategoriesResult();

			var response = await RequestSender.SendGetRequest("/Tools/Categories");

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var itemResults = GetResponceValue<List<ToolCategory>>(response);

                result.Items = itemResults;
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
		/// Posts a tool move and, on 200, returns the server's own MoveToolsResult in place of the
		/// local one.
		/// </summary>
		public async Task<MoveToolsResult> MoveToolsAsync(MoveTools item)
		{
			var result = new MoveToolsResult();
			bool error = false;

			EntityWriterBase writer = new MoveToolWriter(ref item);

			StringBuilder stringBuilder = null;

			var serialized = writer.Write(ref stringBuilder);
			// The writer is disposed right after writing; the request needs only the string
			// already held in serialized.
			writer.Dispose();

			var method = HttpMethod.Post;

			var response = await RequestSender.SendPostPutRequest("/Tools/move", method, false, serialized, true, "application/json");

			if (response.StatusCode == HttpStatusCode.OK)
			{
				result = GetResponceValue<MoveToolsResult>(response);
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
        #endregion

        #region Workroutes
        /// <summary>
        /// The query parameter is always present; a null searchQuery produces "?query=" with an
        /// empty value.
        /// </summary>
        public async Task<WorkroutesResult> GetWorkroutes(string searchQuery)
		{
			var result = new WorkroutesResult();

			var response = await RequestSender.SendGetRequest($"/Workroutes{string.Format("?query={0}", searchQuery)}");

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var itemResults = GetResponceValue<List<Workroute>>(response);

                result.Items = itemResults;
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
		/// Fetches one workroute by id and wraps it in a one-element Items list.
		/// </summary>
		public async Task<WorkroutesResult> GetWorkrouteById(int id)
		{
			var result = new WorkroutesResult();

			var response = await RequestSender.SendGetRequest($"/Workroutes{string.Format("/{0}", id)}");

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var itemResults = GetResponceValue<Workroute>(response);

                // A 200 whose body deserializes to null leaves Items unassigned rather than
                // holding a null element.
                if (itemResults != null)
                {
                    result.Items = new List<Workroute> { itemResults };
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

			result.StatusCode = response.StatusCode;

			return result;
		}

		/// <summary>
		/// Loads the full list of workroute activities.
		/// </summary>
		public async Task<WorkroutesActivityResult> GetWorkrouteActivityList()
		{
			var result = new WorkroutesActivityResult();

			var response = await RequestSender.SendGetRequest("/Workroutes/Activities");

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var itemResults = GetResponceValue<List<WorkrouteActivity>>(response);

                result.Items = itemResults;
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
		/// Records a workroute instance as done; an instance already marked IsComplited is sent by
		/// POST, any other by PUT, both to the same endpoint.
		/// </summary>
		public async Task<CompliteWorkRouteInstanceResult> CompliteWorkRouteInstanceAsync(WorkrouteInstance item)
		{
			var result = new CompliteWorkRouteInstanceResult();

			bool error = false;

			EntityWriterBase writer = new DoneWorkrouteInstanceWriter(ref item);

			StringBuilder stringBuilder = null;

			var serialized = writer.Write(ref stringBuilder);
			writer.Dispose();

			var method = item.IsComplited ? HttpMethod.Post : HttpMethod.Put;

			var response = await RequestSender.SendPostPutRequest("/Workroutes/Done/Instance", method, false, serialized, true, "application/json");

			if (response.StatusCode == HttpStatusCode.OK)
			{
                // Only Result is filled from the body; the status code is copied below.
                result.Result = GetResponceValue<ComplitedWorkRouteInstance>(response);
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
		/// Starts or finishes a workroute by sending a small hand-built JSON object holding the
		/// route Id and a timestamp; start selects POST, otherwise PUT.
		/// </summary>
		public async Task<WorkrouteDoneResult> CompliteWorkRouteAsync(DateTime date, bool start, int id)
		{
			var result = new WorkrouteDoneResult();

			bool error = false;

            var jsonPropertyValues = new CustomJsonWriter();
            var jsonPropertyValuesBuilder = new StringBuilder();
            // The braces below only group the property writes between StartObject and EndObject;
            // each write appends to the same builder by reference, so the order of calls is the
            // order of the JSON output.
            jsonPropertyValues.StartObject(ref jsonPropertyValuesBuilder);
            {
                jsonPropertyValues.WritePropertyName(ref jsonPropertyValuesBuilder, "Id");
                jsonPropertyValues.WriteValue(ref jsonPropertyValuesBuilder, id);
                jsonPropertyValues.WritePropertyName(ref jsonPropertyValuesBuilder, "Date");
                // The date is assembled from its integer parts as year-month-day, a literal "T",
                // then hour:minute:second, each zero-padded, so the text does not depend on the
                // current culture; fractions of a second and the time zone are dropped.
                jsonPropertyValues.WriteValue(ref jsonPropertyValuesBuilder, String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second));
            }
            jsonPropertyValues.EndObject(ref jsonPropertyValuesBuilder);

			var method = start ? HttpMethod.Post : HttpMethod.Put;

			var response = await RequestSender.SendPostPutRequest("/Workroutes/Done", method, false, jsonPropertyValuesBuilder.ToString(), true, "application/json");

			if (response.StatusCode == HttpStatusCode.OK)
			{
				// A 200 with an empty body leaves result.Id at its default; otherwise the body is
				// read as a bare integer.
				if (!string.IsNullOrEmpty(response.Content))
				{
					result.Id = GetResponceValue<int>(response);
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
        #endregion

        #region Workhours

        /// <summary>
        /// Unlike the other readers, returns the workhour item itself, or null on any non-200
        /// status, with no error text or status code for the caller.
        /// </summary>
        public async Task<WorkhourItem> GetSingleWorkhourRegistrationAsync(int id)
		{
			WorkhourItem item = null;

			var response = await RequestSender.SendGetRequest(string.Format("/WorkHour/{0}", id));

			if (response.StatusCode == HttpStatusCode.OK)
			{
				item = GetResponceValue<WorkhourItem>(response);
			}

			return item;
		}

		#endregion

		#region Status

		/// <summary>
		/// Reads the signed-in user's current status into UserStatus.
		/// </summary>
		public async Task<StatusResult> GetCurrentStatusAsync()
		{
			var result = new StatusResult();

			var response = await RequestSender.SendGetRequest("/Status");

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var item = GetResponceValue<UserStatus>(response);
				result.UserStatus = item;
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
		/// Loads the list of all project statuses.
		/// </summary>
		public async Task<StatusesResult> GetStatusesAsync()
		{
			var result = new StatusesResult();

			var response = await RequestSender.SendGetRequest("/Status/all");

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var itemResults = GetResponceValue<List<OnProjectStatus>>(response);

                result.Items = itemResults;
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
		/// Posts the user's status and expects the saved status back in the reply.
		/// </summary>
		public async Task<SaveStatusResult> SaveUserStatusAsync(UserStatus currentStatus)
		{
			var result = new SaveStatusResult();

			StringBuilder stringBuilder = null;
			string serialized = string.Empty;

			EntityWriterBase writer = new StatusWriter(ref currentStatus);

			serialized = writer.Write(ref stringBuilder);

			var response = await RequestSender.SendPostPutRequest("/Status", HttpMethod.Post, false, serialized, true, "application/json");

			bool error = false;


			if (response.StatusCode == HttpStatusCode.OK)
			{
                UserStatus output = null;

                // A body that cannot be parsed as UserStatus is swallowed here and treated like a
                // null result below.
                try
				{
					output = GetResponceValue<UserStatus>(response);
				}

				catch
				{
				}

				// A 200 without a usable status becomes NotAcceptable; the error flag then keeps
				// the 200 from overwriting it, and the final else sets Id to 0. Title and Error
				// stay unset on this path.
				if (output == null)
				{
					error = true;
					result.StatusCode = HttpStatusCode.NotAcceptable;
				}
				else
				{
					result.Status = output;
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
			else
			{
				result.Id = 0;
			}

			return result;
		}

		#endregion

		#region Forms

		/// <summary>
		/// Loads form categories for a type; each category is passed to
		/// FormHelper.SetCategoryParent before the list is stored, a step the temporary-forms call
		/// below does not take.
		/// </summary>
		public async Task<FormCategoryResult> GetFormsCategoriesAsync(int type)
		{
			var result = new FormCategoryResult();

			var response = await RequestSender.SendGetRequest("/Forms/Categories/" + type);

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var itemResults = GetResponceValue<List<FormCategory>>(response);

                // The loop expects the body to deserialize to a list; a JSON null body would leave
                // itemResults null and Count would throw.
                for (int i = 0; i < itemResults.Count; i++)
                {
                    var item = itemResults[i];

                    FormHelper.SetCategoryParent(ref item);
                }

                result.Items = itemResults;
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

		public async Task<FormCategoryResult> GetItemsWithTemporaryFormsAsync(int type)
		{
			var result = new FormCategoryResult();

			// The type argument is sent as the moduleId query value.
			var response = await RequestSender.SendGetRequest(string.Format("/Forms/Temporary?moduleId={0}", type));

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var itemResults = GetResponceValue<List<FormCategory>>(response);

                result.Items = itemResults;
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
		/// Returns one page of form definitions in a category; all three values are always sent, so
		/// categoryId 9, offset 0 and limit 25 give
		/// "/Forms/DefinitionsInCategory?categoryId=9&amp;offset=0&amp;limit=25".
		/// </summary>
		public async Task<FormDefinitionResult> GetFormDefinitionForCategoryAsync(int categoryId, int offset, int limit)
		{
			var result = new FormDefinitionResult();

			var response = await RequestSender.SendGetRequest(string.Format("/Forms/DefinitionsInCategory?categoryId={0}&offset={1}&limit={2}", categoryId, offset, limit));

			if (response.StatusCode == HttpStatusCode.OK)
			{
                var itemResults = GetResponceValue<List<FormDefinition>>(response);

                result.Items = itemResults;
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

		#endregion

	}
}
