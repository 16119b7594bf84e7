/*
 * Sends the app's usage statistics, trip logs, submitted photos, emergency staff lists, road and
 * area lookups, street-name geocoding, privacy-policy link, favorites and RUH/QD reports over HTTP
 * through RequestSender, and turns each reply into a typed result object. Most methods follow one
 * pattern: build a path from GlobalAppSettings.ApiPaths or from a base URL held in settings, send
 * the request, deserialize the body with GetResponceValue on 200 OK, and otherwise fill Title and
 * Error from the server's ResponseMessage or from a localized fallback in
 * ViewModelBase.StringService. The road, area and geocoding lookups report only the status code
 * when they fail. Usage statistics share local state with ViewModelBase.DBService: items stored
 * there after a failed send are put in front of the next send and cleared once the server accepts
 * a batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Globalization;
using System.Net.Http.Headers;

using MidaTo.Shared.Models.Results;
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.UsageStatistics;
using MidaTo.Shared.Models.Triplog;
using MidaTo.Shared.Models.ErrorManager;
using MidaTo.Shared.Models.Results.Triplog;
using MidaTo.Shared.Models.EmergencyStaffList;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Results.RoadRef;
using MidaTo.Shared.Models.Results.RUH;
using MidaTo.Shared.Models.RUH;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.RoadRefV3;

namespace MidaTo.Shared.Internals
{
	public partial class OnlineDataManager : IDataManager
	{
        #region Usage statistics

        /// <summary>
        /// Stored items from earlier failed attempts go first and the new ones follow, all in one
        /// JSON POST. For example, 3 stored items plus 2 new ones give one array of 5, with the
        /// stored 3 at the front.
        /// </summary>
        public async Task<BaseResult> SendUsageStatisticsAsync(IList<StatisticItem> items)
        {
            BaseResult typedResult = new BaseResult();

            // Copies items into a new list, so inserting the stored entries does not change the
            // caller's list.
            List<StatisticItem> itemsToSend = new List<StatisticItem>(items);
            var localItems = ViewModelBase.DBService.GetUsageStatistics();
            if (localItems != null && localItems.Any())
            {
                itemsToSend.InsertRange(0, localItems);
            }

            String json = JsonConvert.SerializeObject(itemsToSend);
            // Only 200 OK counts as delivered; any other status, including other 2xx codes, takes
            // the failure branch.
            var result = await RequestSender.SendPostPutRequest("/UsageStatistics", HttpMethod.Post, false, json, true, "application/json");
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // The local store is cleared only after the server accepted the whole batch, so
                // stored items are dropped only after a successful upload.
                ViewModelBase.DBService.ClearUsageStatistics();
            } else
            {
                // On failure, only the items passed to this call are handed to SetUsageStatistics;
                // the entries read back at the start of the call are not part of this argument.
                ViewModelBase.DBService.SetUsageStatistics(items);
            }

            // The result carries only the status code; neither branch sets Title or Error.
            typedResult.StatusCode = result.StatusCode;

            return typedResult;
        }
        #endregion

        #region Triplog
        /// <summary>
        /// Fetches the trip log rate list as named items. On 200 OK the body becomes Items;
        /// otherwise Items stays unset and Title and Error describe the failure. The other triplog
        /// lookups below use the same shape.
        /// </summary>
        public async Task<BaseNamedResult> GetTriplogRatesAsync()
        {
            BaseNamedResult typedResult = new BaseNamedResult();

            var ServerResponse = await RequestSender.SendGetRequest(GlobalAppSettings.ApiPaths.TriplogPath + "/Rates", false, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<List<BaseINamed>>(ServerResponse);
                typedResult.Items = typedResponseResult;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                // A non-empty error body is parsed as a ResponseMessage and its Message is shown;
                // an empty body falls back to the localized UnexpectedError text.
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            // StatusCode is copied on both branches, so callers can test for success by comparing
            // it with OK.
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Same request and error pattern as GetTriplogRatesAsync, against the Additions endpoint,
        /// with the body deserialized into TriplogAddition objects.
        /// </summary>
        public async Task<TriplogAdditionResult> GetTriplogAdditionsAsync()
        {
            TriplogAdditionResult typedResult = new TriplogAdditionResult();

            var ServerResponse = await RequestSender.SendGetRequest(GlobalAppSettings.ApiPaths.TriplogPath + "/Additions", false, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<List<TriplogAddition>>(ServerResponse);
                typedResult.Items = typedResponseResult;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Same pattern again for work descriptions, which reuse the BaseINamed shape of the rates
        /// list.
        /// </summary>
        public async Task<BaseNamedResult> GetTriplogWorkDescriptionsAsync()
        {
            BaseNamedResult typedResult = new BaseNamedResult();

            var ServerResponse = await RequestSender.SendGetRequest(GlobalAppSettings.ApiPaths.TriplogPath + "/WorkDescriptions", false, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<List<BaseINamed>>(ServerResponse);
                typedResult.Items = typedResponseResult;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Pages through trip logs with offset and limit query parameters. With the defaults the
        /// first 20 entries are requested; offset 40 with count 20 asks for the third page.
        /// </summary>
        public async Task<TriplogResult> GetTriplogItemsAsync(int offset = 0, int count = 20)
        {
            TriplogResult typedResult = new TriplogResult();

            var ServerResponse = await RequestSender.SendGetRequest($"{GlobalAppSettings.ApiPaths.TriplogPath}?offset={offset}&limit={count}", false, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<List<Triplog>>(ServerResponse);
                typedResult.Items = typedResponseResult;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                } else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            typedResult.StatusCode = ServerResponse.StatusCode;  

            return typedResult;
        }

        /// <summary>
        /// Fetches one trip log by id and wraps it in a one-element Items list, so callers read
        /// single and paged results through the same property.
        /// </summary>
        public async Task<TriplogResult> GetTriplogItemByIdAsync(int id)
        {
            TriplogResult typedResult = new TriplogResult();

            var ServerResponse = await RequestSender.SendGetRequest(GlobalAppSettings.ApiPaths.TriplogPath + "/" + id, false, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<Triplog>(ServerResponse);
                typedResult.Items = new List<MidaTo.Shared.Models.Triplog.Triplog> { typedResponseResult };
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Creates or updates a trip log. The item is serialized by TriplogWriter and sent as JSON.
        /// The server's reply carries an Id code and an optional Message, and it decides whether
        /// the save is reported as accepted.
        /// </summary>
        public async Task<SaveTriplogResult> SaveTriplogAsync(Triplog item)
        {
            SaveTriplogResult typedResult = new SaveTriplogResult();

            string contentToSend = string.Empty;

            EntityWriterBase writer = null;
            // A null item is rejected before any request is made: the result comes back as
            // NotAcceptable with the NotCompleted error text.
            if (item != null)
            {
                writer = new TriplogWriter(ref item);
            }
            else
            {
                typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                typedResult.Title = ViewModelBase.StringService.Error;
                typedResult.Error = ViewModelBase.StringService.NotCompleted;

                return typedResult;
            }

            StringBuilder sb = null;
            // The writer receives a null StringBuilder by reference and returns the JSON body. It
            // is disposed right after, so it must not be used past this point.
            contentToSend = writer.Write(ref sb);

            writer.Dispose();

            // An item with a positive Id is sent with PUT; an Id of 0 or below is sent with POST.
            var method = item.Id > 0? HttpMethod.Put : HttpMethod.Post;
            var ServerResponse = await RequestSender.SendPostPutRequest(GlobalAppSettings.ApiPaths.TriplogPath, method, false, contentToSend, true, "application/json");
            // Tracks whether the validation branch already set the status, so the final copy of
            // the HTTP status does not overwrite NotAcceptable with OK.
            bool isHandled = false;
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                // On 200 OK the whole result object is replaced by the deserialized reply, so Id,
                // Message and the other fields now come from the server.
                typedResult = GetResponceValue<SaveTriplogResult>(ServerResponse);
                // Any Id other than 1000 turns an HTTP success into a failed save with status
                // NotAcceptable.
                if (typedResult.Id != 1000)
                {
                    typedResult.StatusCode = HttpStatusCode.NotAcceptable;
                    typedResult.Title = ViewModelBase.StringService.Error;
                    // A blank or whitespace Message falls back to the text stored in
                    // TriplogValidationError.Items under the reply's Id; a non-blank Message is
                    // shown as it is.
                    if (string.IsNullOrEmpty(typedResult.Message) || string.IsNullOrWhiteSpace(typedResult.Message))
                    {
                        typedResult.Error = TriplogValidationError.Items[typedResult.Id].Error;
                    }
                    else
                    {
                        typedResult.Error = typedResult.Message;
                    }
                    isHandled = true;
                }
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrEmpty(ServerResponse.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}
            // Reached both on success (Id 1000) and on HTTP errors; in both cases the real HTTP
            // status is reported.
            if (!isHandled)
            {
                typedResult.StatusCode = ServerResponse.StatusCode;
            }

            return typedResult;
        }

        /// <summary>
        /// Deletes a trip log with an HTTP DELETE to the triplog path plus "/{Id}"; for example, Id
        /// 42 gives a path ending in "/42".
        /// </summary>
        public async Task<BaseResult> DeleteTriplogAsync(int Id)
        {
            BaseResult typedResult = new BaseResult();

            var ServerResponse = await RequestSender.SendDeleteRequest(GlobalAppSettings.ApiPaths.TriplogPath + string.Format("/{0}", Id), false, true);
            // On failure only Title and Error are filled; StatusCode is assigned only in the
            // success branch below.
            if (ServerResponse.StatusCode != HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            else
            {
                typedResult.StatusCode = HttpStatusCode.OK;
            }

            return typedResult;
        }

        #endregion

        #region Submitted photo
        /// <summary>
        /// Lists submitted photo buckets with optional filters, building the query string piece by
        /// piece. A date range is added only when both dates are given, and -1 for a project or
        /// subproject id leaves that filter out.
        /// </summary>
        public async Task<SubmittedPhotoResult> GetSubmittedPhotosAsync(DateTime? fromDate, DateTime? toDate, int projectId, int subProjectId, bool includeForms)
        {
            SubmittedPhotoResult typedResult = new SubmittedPhotoResult();

            // Each filter below is appended after this "?" with a leading "&".
            string path = GlobalAppSettings.ApiPaths.SubmittedPhotosPath + "?";

            if (fromDate.HasValue && toDate.HasValue)
            {
                // Moves the end date forward by 23 hours 59 minutes, so an end date at 00:00
                // becomes 23:59 of the same day and the day's photos fall inside the range.
                toDate = toDate.Value.AddHours(23);
                toDate = toDate.Value.AddMinutes(59);
                var from = fromDate.ToDateTimeStringParam();
                var to = toDate.ToDateTimeStringParam();
                // Both formatted dates are percent-escaped, so reserved characters in the
                // formatted text cannot split or end the query.
                path += string.Format("&fromDate={0}&toDate={1}", Uri.EscapeDataString(from), Uri.EscapeDataString(to));
            }
            if (projectId != -1)
            {
                path += string.Format("&projectId={0}", projectId);
            }
            if (subProjectId != -1)
            {
                path += string.Format("&subProjectId={0}", subProjectId);

            }
            // includeForms is always sent; string.Format writes a bool as "True" or "False".
            path += string.Format("&includeForms={0}", includeForms);

            var ServerResponse = await RequestSender.SendGetRequest(path, false, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<List<MidaTo.Shared.Models.Projects.PhotoBucket>>(ServerResponse);
                typedResult.Items = typedResponseResult;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Fetches one photo bucket by id and wraps it in a one-element Items list, matching the
        /// list shape of GetSubmittedPhotosAsync.
        /// </summary>
        public async Task<SubmittedPhotoResult> GetSubmittedPhotoByIdAsync(int id)
        {
            SubmittedPhotoResult typedResult = new SubmittedPhotoResult();

            var ServerResponse = await RequestSender.SendGetRequest(GlobalAppSettings.ApiPaths.SubmittedPhotosPath + "/" + id, false, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<MidaTo.Shared.Models.Projects.PhotoBucket>(ServerResponse);
                typedResult.Items = new List<MidaTo.Shared.Models.Projects.PhotoBucket> { typedResponseResult };
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Returns a result with status OK straight away; no request is made and the bucket
        /// argument is not read.
        /// </summary>
        public async Task<SubmittedPhotoResult> SavePhotoBucketAsync(MidaTo.Shared.Models.Projects.PhotoBucket photoBucket)
        {
            SubmittedPhotoResult typedResult = new SubmittedPhotoResult();
            typedResult.StatusCode = HttpStatusCode.OK;

            return typedResult;
        }

        #endregion

        #region StaffList
        /// <summary>
        /// Fetches the emergency staff list for a project, adding a subProjectId query parameter
        /// only when it is not -1. For example, project 5 with subproject 9 requests a path ending
        /// in "/5?subProjectId=9".
        /// </summary>
        public async Task<StaffListResult> GetStuffListAsync(int projectId, int subProjectId = -1)
        {
            StaffListResult typedResult = new StaffListResult();

            var ServerResponse = await RequestSender.SendGetRequest(GlobalAppSettings.ApiPaths.NearestEmergencyListPath + "/" + projectId + (subProjectId != -1 ? string.Format("?subProjectId={0}", subProjectId) : string.Empty), false, true, false);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<List<Staff>>(ServerResponse);
                // set indexes 
                for (int i = 0; i < typedResponseResult.Count; i++)
                {
                    // Overwrites each Id with its 1-based position in the reply, so the first
                    // entry gets Id 1 and the second gets 2, whatever ids the server sent.
                    typedResponseResult[i].Id = i + 1;
                }

                typedResult.Staff = typedResponseResult;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }
        #endregion

        #region RoadsRef
        /// <summary>
        /// Looks up roads near a coordinate in the external road service, whose base URL comes from
        /// the RoadServiceUrl setting or a built-in default.
        /// </summary>
        public async Task<RoadsResult> GetRoadLinkAsync(double lat, double lon)
        {
            RoadsResult typedResult = new RoadsResult();

            // The en-US culture forces "." as the decimal separator, and "0.#####" keeps at most
            // five decimals, so 59.9138688 becomes 59.91387 and 10.75 stays 10.75.
            CultureInfo enUsCulture = new CultureInfo("en-US");
            string path = MidaTo.Shared.Settings.Instance.GetValue("RoadServiceUrl", "https://www.vegvesen.no") + "/nvdb/api/v3/posisjon" + 
                string.Format(enUsCulture, "?lat={0:0.#####}&lon={1:0.#####}",
                    lat, lon);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            // The external road service is sent a User-Agent built from the platform name in upper
            // case, in the form no.MidaTo.<PLATFORM>.
            headers.Add("User-Agent", string.Format("no.MidaTo.{0}", ViewModelBase.DevicePlatform.PlatformName.ToUpper()));

            var ServerResponse = await RequestSender.SendGetRequest(path, true, false, false, "application/json", headers, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<List<Road>>(ServerResponse);
                typedResult.Roads = typedResponseResult;
            }
            // Unlike the app's own API calls, a failed lookup leaves Roads unset and sets no Title
            // or Error; callers see only the status code.
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Fetches the municipality list from the road service's area endpoint, with the same
        /// header and status-only error handling as the position lookup.
        /// </summary>
        public async Task<MunicipalityResult> GetMunicipalities()
        {
            MunicipalityResult typedResult = new MunicipalityResult();

            string path = MidaTo.Shared.Settings.Instance.GetValue("RoadServiceUrl", "https://www.vegvesen.no") + "/nvdb/api/v3/omrader/kommuner";
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("User-Agent", string.Format("no.MidaTo.{0}", ViewModelBase.DevicePlatform.PlatformName.ToUpper()));
            

            var ServerResponse = await RequestSender.SendGetRequest(path, true, false, false, "application/json", headers, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<List<Municipality>>(ServerResponse);
                typedResult.Municipalities = typedResponseResult;
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Same as GetMunicipalities, but for the county list.
        /// </summary>
        public async Task<CountiesResult> GetCounties()
        {
            CountiesResult typedResult = new CountiesResult();

            string path = MidaTo.Shared.Settings.Instance.GetValue("RoadServiceUrl", "https://www.vegvesen.no") + "/nvdb/api/v3/omrader/fylker";
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("User-Agent", string.Format("no.MidaTo.{0}", ViewModelBase.DevicePlatform.PlatformName.ToUpper()));

            var ServerResponse = await RequestSender.SendGetRequest(path, true, false, false, "application/json", headers, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<List<County>>(ServerResponse);
                typedResult.Counties = typedResponseResult;
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Reverse-geocodes a coordinate through the Google Maps geocoding endpoint, with the base
        /// URL taken from the GoogleMapsUrl setting. Coordinates are written in en-US format with
        /// at most four decimals, so 59.9138688 becomes 59.9139.
        /// </summary>
        public async Task<GoogleGeoCodeResult> GetStreetNameResult(double lat, double lon)
        {
            GoogleGeoCodeResult typedResult = new GoogleGeoCodeResult();

            CultureInfo enUsCulture = new CultureInfo("en-US");
            string path = string.Format(enUsCulture, MidaTo.Shared.Settings.Instance.GetValue("GoogleMapsUrl", "https://maps.googleapis.com") + "/maps/api/geocode/json?latlng={0:0.####},{1:0.####}&key={2}", lat, lon, "YOUR_GOOGLE_API_KEY");

            // No custom headers or content type are passed here, unlike the road service calls.
            var ServerResponse = await RequestSender.SendGetRequest(path, true, false, false);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<GoogleGeoCodeResult>(ServerResponse);
                // On OK the reply replaces the result object; on failure an empty
                // GoogleGeoCodeResult carrying only the status code is returned.
                typedResult = typedResponseResult;
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Lists up to 10 roads around a located point. The distance parameter is the point's
        /// accuracy limited by Clamp to the range 30 to 150 and cast to int, so accuracy 12 gives
        /// 30, 80 gives 80 and 400 gives 150.
        /// </summary>
        public async Task<RoadsResult> GetRoadsListResult(LocationPoint point)
        {
            RoadsResult typedResult = new RoadsResult();

            CultureInfo enUsCulture = new CultureInfo("en-US");
            string path = MidaTo.Shared.Settings.Instance.GetValue("RoadServiceUrl", "https://www.vegvesen.no") + "/nvdb/api/v3/posisjon" +
                string.Format(enUsCulture, "?lat={0:0.#####}&lon={1:0.#####}&maks_avstand={2}&maks_antall={3}",
                    point.Lat, point.Lon, (int)MathHelper.Clamp(point.Accuracy, 30, 150), 10);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("User-Agent", string.Format("no.MidaTo.{0}", ViewModelBase.DevicePlatform.PlatformName.ToUpper()));

            var ServerResponse = await RequestSender.SendGetRequest(path, true, false, false, "application/json", headers, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                #region 3.0 api
                // The reply is read as a list of Road, the same type GetRoadLinkAsync uses.
                var typedResponseResult = GetResponceValue<List<Road>>(ServerResponse);
                typedResult.Roads = typedResponseResult;
                #endregion
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        #endregion

        #region Privacy policy
        /// <summary>
        /// Asks the app's API for the privacy policy link in the given language; the culture string
        /// is placed in the query unchanged.
        /// </summary>
        public async Task<PrivacyURLResult> GetPrivacyPolicyURLAsync(string culture)
        {
            PrivacyURLResult typedResult = new PrivacyURLResult();

            var ServerResponse = await RequestSender.SendGetRequest($"/User/GetPrivacyPolicy?language={culture}", false, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                // The body is deserialized as a single JSON string holding the link. On failure
                // PrivacyPolicyURL stays unset and only the status code is returned.
                var typedResponseResult = GetResponceValue<string>(ServerResponse);
                typedResult.PrivacyPolicyURL = typedResponseResult;
            }

            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }
        #endregion
        #region Favorites
        /// <summary>
        /// Marks or unmarks a project as a favorite with a POST that has no body. Both values
        /// travel in the query, and the bool is written as "True" or "False".
        /// </summary>
        public async Task<BaseResult> SetProjectAsFavoriteAsync(int id, bool isFavorite)
        {
            BaseResult typedResult = new BaseResult();
            typedResult.StatusCode = HttpStatusCode.OK;

            var ServerResponse = await RequestSender.SendPostPutRequest(string.Format("/FavoriteProject?projectId={0}&isFavorite={1}", id, isFavorite), 
                HttpMethod.Post, false, null, true);

            if (ServerResponse.StatusCode != HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            // The OK status preset above is replaced by the server's status here on both branches.
            typedResult.StatusCode = ServerResponse.StatusCode;
            return typedResult;
        }

        /// <summary>
        /// Same as SetProjectAsFavoriteAsync, but for a subproject through the FavoriteSubProject
        /// endpoint.
        /// </summary>
        public async Task<BaseResult> SetSubProjectAsFavoriteAsync(int id, bool isFavorite)
        {
            BaseResult typedResult = new BaseResult();
            typedResult.StatusCode = HttpStatusCode.OK;

            var ServerResponse = await RequestSender.SendPostPutRequest(string.Format("/FavoriteSubProject?subProjectId={0}&isFavorite={1}", id, isFavorite),
                HttpMethod.Post, false, null, true);

            if (ServerResponse.StatusCode != HttpStatusCode.OK)
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }

            typedResult.StatusCode = ServerResponse.StatusCode;
            return typedResult;
        }

        #endregion

        #region RUH
        /// <summary>
        /// Fetches one RUH report by id from RUEReportPath; with the default id 0 the path ends in
        /// "/0".
        /// </summary>
        public async Task<RUHReportResult> GetRUHReportAsync(int id = 0)
        {
            RUHReportResult typedResult = new RUHReportResult();

            var ServerResponse = await RequestSender.SendGetRequest(GlobalAppSettings.ApiPaths.RUEReportPath + "/" + id, false, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<RUHReport>(ServerResponse);
                typedResult.Report = typedResponseResult;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Same request and error handling as GetRUHReportAsync, but against QDReportPath, with the
        /// reply read into the same RUHReport type.
        /// </summary>
        public async Task<RUHReportResult> GetQDReportAsync(int id = 0)
        {
            RUHReportResult typedResult = new RUHReportResult();

            var ServerResponse = await RequestSender.SendGetRequest(GlobalAppSettings.ApiPaths.QDReportPath + "/" + id, false, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<RUHReport>(ServerResponse);
                typedResult.Report = typedResponseResult;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }

        /// <summary>
        /// Fetches the list of RUH report summaries from RUEReportCollectionPath; no paging
        /// parameters are sent, and errors are handled as in the report lookups above.
        /// </summary>
        public async Task<RUHCollectionResult> GetRUHCollectionAsync()
        {
            RUHCollectionResult typedResult = new RUHCollectionResult();

            var ServerResponse = await RequestSender.SendGetRequest(GlobalAppSettings.ApiPaths.RUEReportCollectionPath, false, true);
            if (ServerResponse.StatusCode == HttpStatusCode.OK)
            {
                var typedResponseResult = GetResponceValue<List<RUHListItem>>(ServerResponse);
                typedResult.Items = typedResponseResult;
            }
            else
            {
                typedResult.Title = ViewModelBase.StringService.Error;
                if (!string.IsNullOrEmpty(ServerResponse.Content))
                {
                    typedResult.Error = GetResponceValue<ResponseMessage>(ServerResponse).Message;
                }
                else
                {
                    typedResult.Error = ViewModelBase.StringService.UnexpectedError;
                }
            }
            typedResult.StatusCode = ServerResponse.StatusCode;

            return typedResult;
        }
        #endregion
    }
}
