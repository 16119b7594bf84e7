/*
 * Sends images, signatures and GPS points to the server and fetches goods search results, machine
 * fault reports and the lists that filter them. Every request goes through RequestSender, and each
 * method wraps the response in its own result object. It copies the status code and, on failure,
 * sets an error title and a message read from the body or a generic text. The upload methods build
 * a multipart body with an optional JPEG part and an optional JSON metadata part. PostLocation
 * keeps points in the local database through DBService, batches them, and moves them to a
 * transaction table while a post is in flight, so a failed send puts them back as pending points;
 * the isLocationPostRunning field makes calls that arrive meanwhile only store or drop their
 * points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.Machines.FaultReports;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Results.Machines;
using MidaTo.Shared.Models.Results.Permissions;
using MidaTo.Shared.Models.Results.Projects;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Internals
{
    public partial class OnlineDataManager : IDataManager
    {
        /// <summary>
        /// Uploads one image tied to several items and returns the URLs the server reports. The
        /// metadata writer turns itemIds and imageDTO into a JSON string. The image bytes and that
        /// string become two parts of one multipart body, sent as a PUT to /Picture/v2. A null or
        /// empty byte array leaves out the image part and an empty metadata string leaves out the
        /// metadata part, so either can be sent alone.
        /// </summary>
        public async Task<ImagesResult> UploadImageAsync(byte[] imageBytes, int[] itemIds, ImageDTO imageDTO)
        {
            ImagesResult typedResult = new ImagesResult();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            // The same boundary is given to MultipartFormDataContent and repeated in the content
            // type passed to the sender; the server splits the parts by it, so the two must stay
            // equal.
            string boundary = "-------------------------acebdf13572468";

            var metadataWriter = new ImageMetadataWriter(ref itemIds, ref imageDTO);
            var stringBuilder = new StringBuilder();
            // Write fills the given builder and returns the metadata text; an empty result means
            // no metadata part is added below.
            var metadataStr = metadataWriter.Write(ref stringBuilder);

            var content = new MultipartFormDataContent(boundary);

            if (imageBytes != null && imageBytes.Length > 0)
            {
                var fileContent = new ByteArrayContent(imageBytes);
                // The part name and file name carry the current tick count, which gives each
                // upload its own name.
                fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = string.Format("IMG_{0}", DateTime.Now.Ticks),
                    FileName = string.Format("image_{0}.jpg", DateTime.Now.Ticks)
                };
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                content.Add(fileContent);
            }

            if (!string.IsNullOrEmpty(metadataStr))
            {
                // The metadata goes as a UTF-8 JSON part, and the explicit Content-Disposition
                // header names that part metadata on the part itself.
                HttpContent stringContent = new StringContent(metadataStr, Encoding.UTF8, "application/json");
                stringContent.Headers.Add("Content-Disposition", "form-data; name=\"metadata\"");
                content.Add(stringContent, "metadata");
            }

            var serverResponse = await RequestSender.SendMultipartPostPutRequest($"{"/Picture"}/v2",
                                                                                 HttpMethod.Put,
                                                                                 content,
                                                                                 false,
                                                                                 true,
                                                                                 $"multipart/form-data; boundary=\"{boundary}\"");

            if (serverResponse.StatusCode == HttpStatusCode.OK)
            {
                // A 200 body is read as a list of Picture objects and only their Url values are
                // kept, in server order; a null list leaves Urls at the result object's default.
                var picList = GetResponceValue<List<Picture>>(serverResponse);
                if (picList != null)
                {
                    typedResult.Urls = picList.Select(x => x.Url)
                                              .ToList();
                }
            }
            else
            {
                // Any other status sets the generic error title. A non-empty body is read as a
                // ResponseMessage and its Message is used, while an empty body falls back to the
                // generic unexpected-error text. The same pattern recurs in most methods below.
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

            // The status code is copied on both paths so callers can tell success from failure
            // without inspecting Error.
            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }

        /// <summary>
        /// Uploads a single image not tied to any item and returns the one URL the server gives
        /// back. It builds the same multipart body as the overload above, with an empty item id
        /// array passed to the metadata writer. It sends the body to /Picture/v3 and reads the
        /// response as a single Picture instead of a list.
        /// </summary>
        public async Task<ImageResult> UploadImageAsync(byte[] imageBytes, ImageDTO imageDTO)
        {
            ImageResult typedResult = new ImageResult();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            string boundary = "-------------------------acebdf13572468";

            // The writer takes its arguments by ref, so the empty id array has to be held in a
            // local variable.
            var itemIds = new int[0];
            var metadataWriter = new ImageMetadataWriter(ref itemIds, ref imageDTO);
            var stringBuilder = new StringBuilder();
            var metadataStr = metadataWriter.Write(ref stringBuilder);

            var content = new MultipartFormDataContent(boundary);

            if (imageBytes != null && imageBytes.Length > 0)
            {
                var fileContent = new ByteArrayContent(imageBytes);
                fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = string.Format("IMG_{0}", DateTime.Now.Ticks),
                    FileName = string.Format("image_{0}.jpg", DateTime.Now.Ticks)
                };
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                content.Add(fileContent);
            }

            if (!string.IsNullOrEmpty(metadataStr))
            {
                HttpContent stringContent = new StringContent(metadataStr, Encoding.UTF8, "application/json");
                stringContent.Headers.Add("Content-Disposition", "form-data; name=\"metadata\"");
                content.Add(stringContent, "metadata");
            }

            var serverResponse = await RequestSender.SendMultipartPostPutRequest($"{"/Picture"}/v3",
                                                                                 HttpMethod.Put,
                                                                                 content,
                                                                                 false,
                                                                                 true,
                                                                                 $"multipart/form-data; boundary=\"{boundary}\"");

            if (serverResponse.StatusCode == HttpStatusCode.OK)
            {
                // A 200 response holds one Picture; if it deserialises to null, Url keeps its
                // default.
                var pic = GetResponceValue<Picture>(serverResponse);
                if (pic != null)
                {
                    typedResult.Url = pic.Url;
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
        /// Uploads a signature image with its metadata and returns the signature records the server
        /// creates. The picture type, item ids, signer name, email and document version go to
        /// SignatureWriter, which produces the JSON metadata part; the bytes become the JPEG part.
        /// The request is a PUT to /Signature/v2, and the 200 body is read as a list of Signature
        /// objects.
        /// </summary>
        public async Task<SignatureResult> UploadSignatureAsync(byte[] signatureBytes, int pictureType, int[] itemIds, int dtoRefPrimaryId, string name, string email, string url, int documentVersion = 0)
        {
            var typedResult = new SignatureResult();
            var headers = new Dictionary<string, string>();

            string boundary = "-------------------------acebdf13572468";

            // SignatureWriter takes every argument by ref, which is why the parameters themselves
            // are passed rather than expressions.
            var metadataWriter = new SignatureWriter(ref pictureType, ref itemIds, ref name, ref email, ref documentVersion);
            var stringBuilder = new StringBuilder();
            var metadataStr = metadataWriter.Write(ref stringBuilder);

            MultipartFormDataContent content = new MultipartFormDataContent(boundary);

            if (signatureBytes != null && signatureBytes.Length > 0)
            {
                var fileContent = new ByteArrayContent(signatureBytes);
                fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = $"signature_{DateTime.Now.Ticks}",
                    FileName = $"signature_{DateTime.Now.Ticks}.jpg"
                };
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                content.Add(fileContent);
            }

            if (!string.IsNullOrEmpty(metadataStr))
            {
                HttpContent stringContent = new StringContent(metadataStr, Encoding.UTF8, "application/json");
                stringContent.Headers.Add("Content-Disposition", "form-data; name=\"metadata\"");
                content.Add(stringContent, "metadata");
            }

            var serverResponse = await RequestSender.SendMultipartPostPutRequest($"{"/Signature"}/v2", HttpMethod.Put, content, false, true, $"multipart/form-data; boundary=\"{boundary}\"");

            if (serverResponse.StatusCode == HttpStatusCode.OK)
            {
                var sigList = GetResponceValue<List<Signature>>(serverResponse);
                if (sigList != null)
                {
                    // The list is stored as returned; a null list leaves Signatures at the result
                    // object's default.
                    typedResult.Signatures = sigList;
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
        /// Searches FenvarixVvs goods page by page. The search term is turned into text with
        /// Convert.ToString, which yields an empty string for null, and is then URL-escaped; offset
        /// and count go straight into the offset and limit parameters. For example, the term pipe
        /// with offset 40 and count 20 requests
        /// /FenvarixVvs?searchQuery=pipe&amp;offset=40&amp;limit=20. Unlike the other methods, a
        /// failed response sets only the status code, with no title or error text.
        /// </summary>
        public async Task<GoodsResult> GetFenvarixVvsProducts(object searchTerm, int offset, int count)
        {
            var typedResult = new GoodsResult();

            var serverResponse = await RequestSender.SendGetRequest($"/FenvarixVvs?searchQuery={Uri.EscapeDataString(Convert.ToString(searchTerm))}&offset={offset}&limit={count}");

            if (serverResponse.StatusCode == HttpStatusCode.OK)
            {
                var productions = GetResponceValue<List<GoodsItem>>(serverResponse);
                typedResult.Productions = productions;
            }

            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }

        /// <summary>
        /// Queues GPS points and posts them to the server in batches. While a post is running, or
        /// while fewer points than one batch are pending, the new points are only stored in the
        /// local database. Once enough points are pending, all of them are moved to the transaction
        /// table and posted in date order. On success they are cleared; on failure they go back to
        /// the pending table. On success the result also carries the interval the server returns.
        /// </summary>
        public async Task<GPSResult> PostLocation(List<LocationPoint> points)
        {
            var typedResult = new GPSResult();

            var sendingPoints = new List<LocationPoint>();

            foreach (var point in points)
            {
                // sendingPoints holds clones of the new points; stored pending points are later
                // inserted ahead of them.
                sendingPoints.Add(point.Clone() as LocationPoint);
            }

            // Only the first entry of points is tested against the last stored point; if it is
            // discarded, every point of this call is dropped unstored.
            var newerPoint = points.FirstOrDefault();

            // The flag is true from just before the request until the end of a post, so this
            // branch serves calls that arrive while an earlier call awaits the server.
            if (isLocationPostRunning)
            {
                if (newerPoint != null)
                {
                    // The latest point is looked up among pending points first; when none are
                    // pending, the newest point from the transaction table, the batch in flight,
                    // is used instead.
                    var lastPoint = ViewModelBase.DBService.GetLocationPoints().OrderByDescending(lp => lp.PositionDate).FirstOrDefault();
                    if (lastPoint == null)
                    {
                        var lastTPoint = ViewModelBase.DBService.GetTransactionLPoints().OrderByDescending(lp => lp.PositionDate).FirstOrDefault();
                        if (lastTPoint != null)
                        {
                            lastPoint = new LocationPoint(lastTPoint);
                        }
                    }

                    // A discarded point returns OK without storing anything, so callers see no
                    // difference from a stored point.
                    if (lastPoint != null && DiscardLocation(newerPoint, lastPoint))
                    {
                        return new GPSResult { StatusCode = HttpStatusCode.OK };
                    }
                }
                if (points.Count > 0)
                {
                    // The new points wait in the pending table until a later call that is not
                    // blocked by a running post picks them up.
                    ViewModelBase.DBService.SetLocationPoints(points);
                }
                typedResult.StatusCode = HttpStatusCode.OK;
                return typedResult;
            }

            // Stored pending points are prepended so the batch holds every point not yet sent.
            var dbPoints = ViewModelBase.DBService.GetLocationPoints();
            if (dbPoints != null && dbPoints.Any())
            {
                if (newerPoint != null)
                {
                    var dbLastPoint = dbPoints.OrderByDescending(lp => lp.PositionDate).FirstOrDefault();
                    // The same discard rule is applied against the newest pending point, and a
                    // discarded point ends the call with OK.
                    if (DiscardLocation(newerPoint, dbLastPoint))
                    {
                        return new GPSResult { StatusCode = HttpStatusCode.OK };
                    }
                }
                sendingPoints.InsertRange(0, dbPoints);
            }

            // dataCount is how many points make up two minutes at the configured GPS interval. For
            // example, a 15 second interval gives 120 / 15 = 8 and a 20 second interval gives 6.
            // The cast drops any fraction, so a 50 second interval gives 2.
            var dataCount = (int)(TimeSpan.FromMinutes(2).TotalSeconds / Settings.Instance.GPSUpdateInterval.TotalSeconds);

            // With dataCount 8, a batch of one to seven points only stores the new points and
            // returns OK, while eight or more go on to be posted. A batch of zero points also
            // passes this check, since 0 % 8 is 0.
            if (sendingPoints.Count < dataCount && sendingPoints.Count % dataCount != 0)
            {
                if (points.Count > 0)
                {
                    ViewModelBase.DBService.SetLocationPoints(points);
                }
                return new GPSResult { StatusCode = HttpStatusCode.OK };
            }

            // The flag is set before any await, so a call that enters while the request is in
            // flight takes the storing branch above.
            isLocationPostRunning = true;

            var trPoints = new List<TransactionLPoint>();
            foreach (var point in sendingPoints)
            {
                trPoints.Add(new TransactionLPoint(point));
            }

            // The batch is written to the transaction table before the pending table is cleared,
            // so the points stay in the database while the request is in flight and can be
            // restored if it fails.
            ViewModelBase.DBService.SetTransactionLPoints(trPoints);
            ViewModelBase.DBService.ClearLocationPoints();

            // Points are sent in ascending PositionDate order, whatever order the prepended and
            // new points had.
            var sendingString = JsonConvert.SerializeObject(sendingPoints.OrderBy(x => x.PositionDate));

            var serverResponse = await RequestSender.SendPostPutRequest("/Gps", HttpMethod.Post, false, sendingString);

            if (serverResponse.StatusCode == HttpStatusCode.OK)
            {
                // A 200 body holds the GPS interval to use from now on.
                var intervalStr = serverResponse.Content;
                // The interval comes back as a JSON string, so the surrounding quote characters
                // are stripped before parsing. For example, "00:00:30" with quotes becomes
                // 00:00:30. A body too short to hold them is parsed as it is.
                intervalStr = intervalStr.Length >= 2 ? intervalStr.Substring(1, intervalStr.Length - 2) : intervalStr;

                // The text is parsed as a TimeSpan with invariant culture; text that does not
                // parse yields 15 seconds.
                typedResult.Interval = TimeSpan.TryParse(intervalStr, CultureInfo.InvariantCulture, out var parsedInt) ? parsedInt : TimeSpan.FromSeconds(15);
            }
            else
            {
                // On failure, the batch in flight is read back from the transaction table and
                // stored as pending points again, so the next call that gets past the checks sends
                // it once more.
                var nTrPoints = ViewModelBase.DBService.GetTransactionLPoints();
                var nPoints = new List<LocationPoint>();
                foreach (var point in nTrPoints)
                {
                    nPoints.Add(new LocationPoint(point));
                }

                ViewModelBase.DBService.SetLocationPoints(nPoints);
            }

            // The transaction table is cleared on both paths: after success the points have been
            // sent, and after failure they are already back in the pending table.
            ViewModelBase.DBService.ClearTransactionLPoints();

            // Clearing the flag lets the next call take the batching path again.
            isLocationPostRunning = false;
            typedResult.StatusCode = serverResponse.StatusCode;
            return typedResult;
        }

        /// <summary>
        /// Decides whether a new point adds nothing over the last stored one. A point is dropped
        /// when it lies under 5 units, as DistanceBetweenPoint measures them, from the last point
        /// and came less than one GPS interval later. It is also dropped when it came within half
        /// an interval, whatever the distance. For example, with a 15 second interval, a point 10
        /// seconds later and 3 units away is dropped, while one 10 seconds later and 20 units away
        /// is kept.
        /// </summary>
        private bool DiscardLocation(LocationPoint currPoint, LocationPoint lastPoint)
        {
            var distance = ViewModelBase.LocationManager.DistanceBetweenPoint(currPoint, lastPoint);
            var spannedTime = (currPoint.PositionDate - lastPoint.PositionDate).TotalSeconds;

            // With a 15 second interval, any point taken less than 7.5 seconds after the last one
            // is discarded, whatever the distance.
            return (distance < 5 && spannedTime < Settings.Instance.GPSUpdateInterval.TotalSeconds) || (spannedTime < Settings.Instance.GPSUpdateInterval.TotalSeconds / 2);
        }

        /// <summary>
        /// Fetches the machine part error types used by fault reports; a 200 body becomes Items,
        /// and any other status fills Title and Error as in the uploads.
        /// </summary>
        public async Task<MachinePartErrorTypesResult> GetMachinePartErrorTypesAsync()
        {
            var typedResult = new MachinePartErrorTypesResult();

            var serverResponse = await RequestSender.SendGetRequest("/Machines/FaultReports/ErrorCodes/ErrorTypes");

            if (serverResponse.StatusCode == HttpStatusCode.OK)
            {
                var errorTypes = GetResponceValue<List<MachinePartErrorType>>(serverResponse);
                typedResult.Items = errorTypes;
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
        /// Fetches the machine parts that fault reports can name, with the same success and error
        /// handling as the error type list.
        /// </summary>
        public async Task<MachinePartsResult> GetMachinePartsAsync()
        {
            var typedResult = new MachinePartsResult();

            var serverResponse = await RequestSender.SendGetRequest("/Machines/FaultReports/ErrorCodes/Parts");

            if (serverResponse.StatusCode == HttpStatusCode.OK)
            {
                var machineParts = GetResponceValue<List<MachinePart>>(serverResponse);
                typedResult.Items = machineParts;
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
        /// Fetches one fault report by id or a filtered page of them. A reportId above -1 asks for
        /// that single report and ignores paging and filter. Otherwise offset and count set the
        /// page, and each filter value is added to the query only when it is set. A single report
        /// is appended to Items, while a page replaces Items with the returned list.
        /// </summary>
        public async Task<FaultReportsResult> GetFaultReportsAsync(int reportId = -1, int offset = 0, int count = 20, FaultReportsFilter filter = null)
        {
            var typedResult = new FaultReportsResult();

            string url = $"{"/Machines/FaultReports"}";
            if (reportId > -1)
            {
                url = url + $"/{reportId}";
            }
            else
            {
                // These defaults mean no filter: 0 for period and status, -1 for category and
                // machine, and empty names; each is skipped when the query is built.
                int periodInDays = 0;
                string repairedBy = string.Empty;
                string submittedBy = string.Empty;
                int machineCategoryId = -1;
                int machineId = -1;
                int statusId = 0;

                if (filter != null)
                {
                    periodInDays = filter.Period == null ? 0 : filter.Period.Id;
                    repairedBy = filter.RepairedBy == null ? string.Empty : filter.RepairedBy.AlternativeId;

                    // When the submitter selector is hidden, the current user's id from Settings
                    // is used instead, so only that user's reports are asked for. With no filter
                    // object at all, no submitter is sent.
                    if (filter.SubmittedByVisible)
                    {
                        submittedBy = filter.SubmittedBy == null ? string.Empty : filter.SubmittedBy.AlternativeId;
                    }
                    else
                    {
                        submittedBy = Settings.Instance.UserId;
                    }
                    machineCategoryId = filter.Category == null ? -1 : filter.Category.Id;
                    machineId = filter.Machine == null ? -1 : filter.Machine.Id;
                    statusId = filter.Status == null ? 0 : filter.Status.Id;
                }

                // Paging is always present. For example, offset 0, count 20, a 7 day period and
                // status 2 give ?offset=0&limit=20&numberOfDays=7&statusId=2.
                var filters = $"?offset={offset}&limit={count}";

                if (periodInDays > 0)
                {
                    filters += $"&numberOfDays={periodInDays}";
                }

                // The repairedBy value is URL-escaped because it comes from a free-text name. For
                // entries built by GetRepairedByListAsync, it is the name itself.
                if (!String.IsNullOrWhiteSpace(repairedBy))
                {
                    filters += $"&repairedBy={Uri.EscapeDataString(repairedBy)}";
                }

                if (!String.IsNullOrWhiteSpace(submittedBy))
                {
                    // The submitter value goes into the query as it is.
                    filters += $"&submittedBy={submittedBy}";
                }

                if (machineCategoryId > -1)
                {
                    filters += $"&machineCategoryId={machineCategoryId}";
                }

                if (machineId > -1)
                {
                    filters += $"&machineId={machineId}";
                }

                if (statusId > 0)
                {
                    filters += $"&statusId={statusId}";
                }

                // The two flags are added only when true, and a bool formats as True, so the query
                // gets notUsable=True or includeFixed=True.
                if (filter != null && filter.CannotBeUsed)
                {
                    filters += $"&notUsable={filter.CannotBeUsed}";
                }

                if (filter != null && filter.IncludeFixedStatus)
                {
                    filters += $"&includeFixed={filter.IncludeFixedStatus}";
                }

                url = url + filters;
            }

            var serverResponse = await RequestSender.SendGetRequest(url);

            if (serverResponse.StatusCode == HttpStatusCode.OK)
            {
                if (reportId != -1)
                {
                    var fr = GetResponceValue<FaultReport>(serverResponse);
                    typedResult.Items.Add(fr);
                }
                else
                {
                    var faultReports = GetResponceValue<List<FaultReport>>(serverResponse);
                    typedResult.Items = faultReports;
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
        /// Fetches the fault report status types and exposes them as BaseINamed items for generic
        /// selectors. The items list is created if the result has none, and each status is appended
        /// in server order.
        /// </summary>
        public async Task<BaseNamedResult> GetSubmissionStatusesAsync()
        {
            var typedResult = new BaseNamedResult();

            var serverResponse = await RequestSender.SendGetRequest($"/Machines/FaultReports" + "/StatusTypes");

            if (serverResponse.StatusCode == HttpStatusCode.OK)
            {
                List<FaultReportStatus> statuses = GetResponceValue<List<FaultReportStatus>>(serverResponse);
                if (typedResult.Items == null)
                {
                    typedResult.Items = new List<BaseINamed>();
                }
                for (int i = 0; i < statuses.Count; i++)
                {
                    typedResult.Items.Add(statuses[i]);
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
        /// Fetches the users who can be chosen as submitter in the fault report filter; their
        /// AlternativeId is what GetFaultReportsAsync sends as submittedBy.
        /// </summary>
        public async Task<UserPermissionsResult> GetSubmittedByListAsync()
        {
            var typedResult = new UserPermissionsResult();

            var serverResponse = await RequestSender.SendGetRequest($"/Machines/FaultReports" + "/SubmittedByList");

            if (serverResponse.StatusCode == HttpStatusCode.OK)
            {
                var permissions = GetResponceValue<List<UserPermission>>(serverResponse);
                typedResult.Items = permissions;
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
        /// Fetches the names that can be chosen as repairer in the fault report filter, with the
        /// same error handling as the submitter list.
        /// </summary>
        public async Task<UserPermissionsResult> GetRepairedByListAsync()
        {
            var typedResult = new UserPermissionsResult();

            var serverResponse = await RequestSender.SendGetRequest($"/Machines/FaultReports" + "/RepairedByList");

            if (serverResponse.StatusCode == HttpStatusCode.OK)
            {
                // This endpoint returns plain names. Each name is wrapped in a UserPermission
                // whose AlternativeId is the name itself, so it fits the same selector as the
                // submitter list.
                var permissions = GetResponceValue<List<string>>(serverResponse);
                var nPermissions = new List<UserPermission>();
                for (int i = 0; i < permissions.Count; i++)
                {
                    string x = permissions[i];
                    nPermissions.Add(new UserPermission
                    {
                        AlternativeId = x,
                        Name = x
                    });
                }
                typedResult.Items = nPermissions;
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
        /// Marked obsolete to warn callers away from it. It reports only the status and, on
        /// failure, the error fields; a successful response leaves Items untouched.
        /// </summary>
        [Obsolete("DO NOT USE THIS")]
        public async Task<FaultReportsResult> GetFaultReportAsync(int machineId)
        {
            var typedResult = new FaultReportsResult();

            var serverResponse = await RequestSender.SendGetRequest(string.Format("/", machineId));

            if (serverResponse.StatusCode != HttpStatusCode.OK)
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
    }
}
