/*
 * Wraps each outgoing HTTP call in a RequestContainer and hands it to RequestExecutor, which owns
 * the queues, the token refresh and the shared HttpClient. Most send methods pass requestUrl
 * through UrlHelper.ProcessUrl, keep the raw string instead when overrideUrl is set, and build an
 * HttpRequestMessage with the chosen verb and body. They then either return a 504 NoInternet
 * response at once or queue the container and await its CompletionSource. The executor's sending
 * task finishes that await with a response, an exception or a cancellation. SendGetRequestForBytes
 * skips ProcessUrl and queues before its offline check.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;

namespace MidaTo.Shared.Internals
{
    /// <summary>
    /// Builds HttpRequestMessages and routes them through RequestExecutor. Each call awaits its
    /// container's CompletionSource.
    /// </summary>
    public static class RequestSender
    {
        static RequestSender()
        {
        }

        /// <summary>
        /// Unlike RequestExecutor.Clear, which cancels waiters in the main queue, Flush discards
        /// both the main and the secondary queue and resets the refresh flags. A refresh already
        /// sent is no longer tracked as in progress.
        /// </summary>
        public static void CancelRequests()
        {
            // Drops every pending request without completing it, so anyone awaiting one of those
            // requests does not resume.
            RequestExecutor.Flush();
        }

        /// <summary>
        /// authorization = false sends no Token, as authenticate = false does. The other flags at
        /// the end are taken as callers pass them and change nothing here: this sender shows no
        /// spinner, keeps no response cache, adds no user info, logs no bodies and signs nothing,
        /// and its HttpClient keeps the session cookies.
        /// </summary>
        public static async Task<ServerResponse> SendGetRequest(string requestUrl, bool overrideUrl = false,
                                                                bool authenticate = true,
                                                                bool useIntergationToken = false,
                                                                string contentType = "application/json",
                                                                Dictionary<string, string> additionalHeaders = null, bool skipSystemHeaders = false,
                                                                bool showSpinner = false, bool useCache = false, bool addUserInfo = false, bool withSessionCookies = false, bool forceGet = false,
                                                                bool logResponse = true, bool shouldUseSigning = false, bool shouldUseBarear = false, bool authorization = true, bool contentLength = false)
        {
            bool isConnected = NetMon.IsConnected;

            string url = string.Empty;

            // url starts empty and is passed by ref, so ProcessUrl can write the resolved address
            // into it from requestUrl.
            UrlHelper.ProcessUrl(ref url, requestUrl);

            // With overrideUrl, requestUrl is sent as given, and the url from ProcessUrl is
            // ignored.
            string finalUrl = overrideUrl ? requestUrl : url;

            // The verb is fixed to GET and no body is attached.
            HttpRequestMessage httpRequest = new HttpRequestMessage(HttpMethod.Get, finalUrl);
                        
            RequestContainer container = new RequestContainer()
                {
                    Request = httpRequest,
                    CompletionSource = new TaskCompletionSource<ServerResponse>(),
                    Authenticate = authenticate && authorization,
                    UseIntegrationToken = useIntergationToken,
                    AdditionalHeaders = additionalHeaders,
                    SkipSystemHeaders = skipSystemHeaders
                };

            // The connectivity check is read before the request is built but applied only here.
            // Offline calls return 504 and are never queued.
            if (!isConnected)
            {
                return new ServerResponse()
                {
                    StatusCode = HttpStatusCode.GatewayTimeout,
                    Content = $"{{\"Message\": \"{ViewModelBase.StringService.NoInternet}\"}}"
                };
            }

            // The first call into RequestExecutor runs its static constructor, which picks a proxy
            // and creates the shared HttpClient. AddRequest may hold this container in the
            // secondary queue behind a token refresh; the await below resumes only when the
            // executor settles the CompletionSource.
            RequestExecutor.AddRequest(ref container);

            // A Clear call turns this await into a TaskCanceledException for the caller. A failed
            // token refresh instead yields a 401 response. An exception set by the executor's
            // sending task is rethrown here.
            return await container.CompletionSource.Task;
        }

        /// <summary>
        /// Follows the same steps as SendGetRequest. This container does not set
        /// UseIntegrationToken or SkipSystemHeaders, and authenticate alone decides whether the
        /// Token header is sent.
        /// </summary>
        public static async Task<ServerResponse> SendDeleteRequest(string requestUrl, bool overrideUrl = false,
                                                                   bool authenticate = true,
                                                                   string contentType = "application/json",
                                                                   Dictionary<string, string> additionalHeaders = null)
        {
            bool isConnected = NetMon.IsConnected;

            string url = string.Empty;

            UrlHelper.ProcessUrl(ref url, requestUrl);

            string finalUrl = overrideUrl ? requestUrl : url;

            HttpRequestMessage httpRequest = new HttpRequestMessage(HttpMethod.Delete, finalUrl);

            RequestContainer container = new RequestContainer()
                {
                    Request = httpRequest,
                    CompletionSource = new TaskCompletionSource<ServerResponse>(),
                    Authenticate = authenticate,
                    AdditionalHeaders = additionalHeaders,
                };

            // As in SendGetRequest, the offline check comes after the request is built, and the
            // unsent message is simply dropped.
            if (!isConnected)
            {
                return new ServerResponse()
                {
                    StatusCode = HttpStatusCode.GatewayTimeout,
                    Content = $"{{\"Message\": \"{ViewModelBase.StringService.NoInternet}\"}}"
                };
            }

            RequestExecutor.AddRequest(ref container);

            return await container.CompletionSource.Task;
        }

        /// <summary>
        /// Serves POST, PUT or whatever HttpMethod the caller passes, with an optional text body.
        /// </summary>
        public static async Task<ServerResponse> SendPostPutRequest(string requestUrl, HttpMethod method,
                                                                    bool overrideUrl = false, string postData = null,
                                                                    bool authenticate = true,
                                                                    string contentType = "application/json",
                                                                    Dictionary<string, string> additionalHeaders = null,
                                                                    RequestPriority priority = RequestPriority.Normal)
        {
            bool isConnected = NetMon.IsConnected;

            string url = string.Empty;

            UrlHelper.ProcessUrl(ref url, requestUrl);

            string finalUrl = overrideUrl ? requestUrl : url;

            HttpRequestMessage httpRequest = new HttpRequestMessage(method, finalUrl);

            // A null or empty postData sends the request with no body, and contentType is then
            // unused.
            if (!string.IsNullOrEmpty(postData))
            {
                // StringContent sets the Content-Type header from contentType plus a UTF-8
                // charset. For example, the default becomes application/json; charset=utf-8.
                HttpContent content = new StringContent(postData, Encoding.UTF8, contentType);

                httpRequest.Content = content;
            }

            RequestContainer container = new RequestContainer()
                {
                    Request = httpRequest,
                    CompletionSource = new TaskCompletionSource<ServerResponse>(),
                    Authenticate = authenticate,
                    AdditionalHeaders = additionalHeaders,
                };

            if (!isConnected)
            {
                return new ServerResponse()
                {
                    StatusCode = HttpStatusCode.GatewayTimeout,
                    Content = $"{{\"Message\": \"{ViewModelBase.StringService.NoInternet}\"}}"
                };
            }

            // When a refresh is pending, the body stays attached to the held request until the
            // secondary queue is replayed.
            RequestExecutor.AddRequest(ref container);

            return await container.CompletionSource.Task;
        }

        /// <summary>
        /// Sends one byte array, such as a JPEG, as a single-part multipart/form-data body.
        /// </summary>
        public static async Task<ServerResponse> SendMultipartPostPutRequest(string requestUrl, HttpMethod method,
                                                                             byte[] content,
                                                                             bool overrideUrl = false,
                                                                             bool authenticate = true,
                                                                             string contentType = "image/jpeg",
                                                                             Dictionary<string, string> additionalHeaders = null)
        {
            bool isConnected = NetMon.IsConnected;

            string url = string.Empty;

            UrlHelper.ProcessUrl(ref url, requestUrl);

            string finalUrl = overrideUrl ? requestUrl : url;

            HttpRequestMessage httpRequest = new HttpRequestMessage(method, finalUrl);

            // A null array and a zero-length array are treated alike, so neither adds a body.
            if (content != null && content.Length > 0)
            {
                // A fixed boundary string is used for every upload. Parts are added only when
                // content is non-empty; otherwise the request has no body.
                MultipartFormDataContent multiPartContent = new MultipartFormDataContent("-------------------------acebdf13572468");

                ByteArrayContent image_content = new ByteArrayContent(content);
                // The part name embeds the current DateTime ticks, so two uploads in a row get
                // different field names, while the file name is the same for every upload.
                image_content.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                {
                    Name = $"IMG_{DateTime.Now.Ticks}",
                    FileName = "ProfileImage.jpg"
                };

                // This content type applies only to the image part. The multipart envelope keeps
                // its own multipart/form-data type carrying the boundary.
                image_content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);

                multiPartContent.Add(image_content);
                
                httpRequest.Content = multiPartContent;
            }

            RequestContainer container = new RequestContainer()
                {
                    Request = httpRequest,
                    CompletionSource = new TaskCompletionSource<ServerResponse>(),
                    Authenticate = authenticate,
                    AdditionalHeaders = additionalHeaders,
                };

            if (!isConnected)
            {
                return new ServerResponse()
                {
                    StatusCode = HttpStatusCode.GatewayTimeout,
                    Content = $"{{\"Message\": \"{ViewModelBase.StringService.NoInternet}\"}}"
                };
            }

            RequestExecutor.AddRequest(ref container);

            return await container.CompletionSource.Task;
        }

        /// <summary>
        /// The caller builds the parts, and this overload attaches them as given. A null
        /// multiPartContent sends the request with no body, and contentType is not applied to any
        /// part.
        /// </summary>
        public static async Task<ServerResponse> SendMultipartPostPutRequest(string requestUrl, HttpMethod method,
                                                                             MultipartFormDataContent multiPartContent,
                                                                             bool overrideUrl = false,
                                                                             bool authenticate = true,
                                                                             string contentType = "image/jpeg",
                                                                             Dictionary<string, string> additionalHeaders = null)
        {
            bool isConnected = NetMon.IsConnected;

            string url = string.Empty;

            UrlHelper.ProcessUrl(ref url, requestUrl);

            string finalUrl = overrideUrl ? requestUrl : url;

            HttpRequestMessage httpRequest = new HttpRequestMessage(method, finalUrl);

            // No boundary or part headers are added here, so the caller's MultipartFormDataContent
            // decides them.
            httpRequest.Content = multiPartContent;

            RequestContainer container = new RequestContainer()
                {
                    Request = httpRequest,
                    CompletionSource = new TaskCompletionSource<ServerResponse>(),
                    Authenticate = authenticate,
                    AdditionalHeaders = additionalHeaders,
                };

            if (!isConnected)
            {
                return new ServerResponse()
                {
                    StatusCode = HttpStatusCode.GatewayTimeout,
                    Content = $"{{\"Message\": \"{ViewModelBase.StringService.NoInternet}\"}}"
                };
            }

            RequestExecutor.AddRequest(ref container);

            // Both upload overloads rely on the executor's three-minute HttpClient timeout, after
            // which SendRequest answers 503.
            return await container.CompletionSource.Task;
        }

        /// <summary>
        /// The request is queued even when offline, and the 504 is returned without waiting. The
        /// queued request still runs later.
        /// </summary>
        public static async Task<ByteServerResponse> SendGetRequestForBytes(string url, bool authenticate)
        {
            // url is used exactly as given. Unlike the other send methods, it is not passed
            // through UrlHelper.ProcessUrl and has no overrideUrl switch.
            bool isConnected = NetMon.IsConnected;          
                  
            HttpRequestMessage httpRequest = new HttpRequestMessage(HttpMethod.Get, url);

                // NeedRawBytes makes SendRequest build a ByteServerResponse and read the body as
                // bytes instead of text.
                RequestContainer container = new RequestContainer()
                {
                    Request = httpRequest,
                    CompletionSource = new TaskCompletionSource<ServerResponse>(),
                    Authenticate = authenticate,
                    NeedRawBytes = true
                };

            // Queuing here comes before the connectivity check. An offline call still leaves a
            // request in the executor that runs later and completes a CompletionSource nobody
            // awaits.
            RequestExecutor.AddRequest(ref container);

            if (!isConnected)
            {
                // This offline reply carries a Content message, whereas byte responses built by
                // SendRequest carry no Content. Callers should check StatusCode before reading
                // ByteContent.
                return new ByteServerResponse()
                {
                    StatusCode = HttpStatusCode.GatewayTimeout,
                    Content = $"{{\"Message\": \"{ViewModelBase.StringService.NoInternet}\"}}"
                };
            }

            // The cast assumes SendRequest built a ByteServerResponse, which it always does for
            // NeedRawBytes containers.
            return (await container.CompletionSource.Task) as ByteServerResponse;
        }
    }
}
