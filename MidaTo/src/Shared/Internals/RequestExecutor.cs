/*
 * Picks an HTTP proxy once, at type initialization, from up to four Android sources and builds one
 * shared HttpClient. AddRequest checks how close the stored token is to expiry. When it is near,
 * AddRequest queues at most one refresh request and parks the caller's container in the secondary
 * queue. Process sends each dequeued container on its own thread-pool task and stops dequeuing
 * once the refresh is taken. A successful refresh stores the new token and moves parked containers
 * back to the main queue. SendRequest adds headers and turns transport failures into
 * ServerResponse values with a status code instead of throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.Net.Wifi;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.UserObject;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Internals
{
    /// <summary>
    /// Queues HTTP requests and sends them one task each, holding new work back while a token
    /// refresh is in flight. Every queued container's CompletionSource is completed by the sending
    /// task or a failed refresh, or cancelled by Clear.
    /// </summary>
    public static class RequestExecutor
    {
        /// <summary>
        /// Stays null unless the static constructor found a valid proxy, in which case the
        /// HttpClient is built on it.
        /// </summary>
        public static HttpClientHandler handler = null;
        public static bool TokenRefreshFailed = false;
        private static readonly HttpClient client;
        /// <summary>
        /// Static and written through the out parameter of CheckTokenValidity. That happens only
        /// while logged in with a token, so otherwise the last value carries over until Flush
        /// resets it.
        /// </summary>
        private static bool refreshRequired = false;

        /// <summary>
        /// Gate read by the Process loop and written from task continuations and the UI context.
        /// While false, Process dequeues nothing.
        /// </summary>
        private static volatile bool processAllowed = true;

        /// <summary>
        /// Replaced by Flush through Interlocked.Exchange, so it is not readonly. Code that holds
        /// the old reference keeps draining the old queue.
        /// </summary>
        private static ConcurrentQueue<RequestContainer> _requestQueue =
            new ConcurrentQueue<RequestContainer>();

        /// <summary>
        /// Holds the caller containers that arrived while a refresh was needed. They are re-queued
        /// in arrival order only after a successful refresh.
        /// </summary>
        private static ConcurrentQueue<RequestContainer> _secondaryQueue =
            new ConcurrentQueue<RequestContainer>();

        /// <summary>
        /// True from the moment a refresh container is queued until the success handler or Flush
        /// clears it. It keeps later AddRequest calls from queueing a second refresh.
        /// </summary>
        private static volatile bool refreshing = false;

        /// <summary>
        /// Guards the check-and-set of refreshing in AddRequest and its clearing after a successful
        /// refresh.
        /// </summary>
        private static readonly object syncRoot = new object();

        private static bool suspended;

        /// <summary>
        /// When true, an Unauthorized answer to an ordinary request does not raise the
        /// token-refresh-failed event. A failed refresh still raises it.
        /// </summary>
        public static bool SuppressEvent { get; set; }

        static RequestExecutor()
        {
            string proxyHost;
            int proxyPort;
            bool proxyValid = false;

            // The sources are tried in order and the first valid host and port win. IsProxyValid
            // only ever sets the flag to true, so later methods are skipped once one succeeds.
            ProxyMethod1(out proxyHost, out proxyPort);
            IsProxyValid(proxyHost, proxyPort, ref proxyValid);
            if (!proxyValid)
            {
                ProxyMethod2(out proxyHost, out proxyPort);
                IsProxyValid(proxyHost, proxyPort, ref proxyValid);
            }

            if (!proxyValid)
            {
                ProxyMethod3(out proxyHost, out proxyPort);
                IsProxyValid(proxyHost, proxyPort, ref proxyValid);
            }

            if (!proxyValid)
            {
                ProxyMethod4(out proxyHost, out proxyPort);
                IsProxyValid(proxyHost, proxyPort, ref proxyValid);
            }

            if (proxyValid)
            {
                var _httpProxy = new WebProxy(proxyHost, proxyPort);

                handler = new HttpClientHandler
                {
                    Proxy = _httpProxy,
                    UseProxy = true
                };
            }

            // With no valid proxy the client uses the default handler.
            client = handler == null ? new HttpClient() : new HttpClient(handler);

            // A request that runs past 180 seconds surfaces as TaskCanceledException, which
            // SendRequest turns into ServiceUnavailable.
            client.Timeout = TimeSpan.FromSeconds(180);
        }

        private static void ProxyMethod1(out string host, out int port)
        {
            host = global::Android.Net.Proxy.DefaultHost;
            port = global::Android.Net.Proxy.DefaultPort;
        }

        private static void ProxyMethod2(out string host, out int port)
        {
            host = Java.Lang.JavaSystem.GetProperty("http.proxyHost");
            string portStr = Java.Lang.JavaSystem.GetProperty("http.proxyPort");
            // A missing system property becomes port -1, which IsProxyValid rejects.
            port = int.Parse(portStr ?? "-1");
        }

        private static void ProxyMethod3(out string host, out int port)
        {
            host = global::Android.Net.Proxy.GetHost(Application.Context);
            port = global::Android.Net.Proxy.GetPort(Application.Context);
        }

        private static void ProxyMethod4(out string host, out int port)
        {
            host = string.Empty;
            port = -1;
            WifiManager wifiManager = (WifiManager)Application.Context.GetSystemService(Context.WifiService);
            if (wifiManager.IsWifiEnabled)
            {
                var wifiInfo = wifiManager.ConnectionInfo;
                var configs =  wifiManager.ConfiguredNetworks.ToList();
                WifiConfiguration currentConfiguration = null;

                // Finds the saved configuration whose NetworkId matches the network the device is
                // connected to.
                foreach (var config in configs)
                {
                    if (config.NetworkId == wifiInfo.NetworkId)
                    {
                        currentConfiguration = config;
                        break;
                    }
                }

                if (currentConfiguration != null)
                {
                    var defaultClient = new Org.Apache.Http.Impl.Client.DefaultHttpClient();
                    defaultClient.Params.GetParameter("http.route.default-proxy");
                }
            }
        }

        private static void IsProxyValid(string host, int port, ref bool proxyValid)
        {
            // Accepts only a non-blank host and a port from 1 to 65535. For example, "proxy" with
            // 8080 passes, while an empty host or port -1 leaves the flag unchanged.
            if (!string.IsNullOrEmpty(host) &&
                !string.IsNullOrWhiteSpace(host) &&
                port > 0 && port <= 65535)
            {
                proxyValid = true;
            }
        }

        /// <summary>
        /// While suspended, AddRequest still queues work but Process returns without sending
        /// anything. Resume drains what has piled up.
        /// </summary>
        public static void Suspend()
        {
            suspended = true;
        }

        public static void Resume()
        {
            suspended = false;
            Process();
        }

        public static void Process()
        {
            if (suspended)
            {
                return;
            }

            // The Count checks and TryDequeue are not atomic. Another thread can empty the queue
            // in between, which leaves container null and ends the loop.
            if (_requestQueue.Count == 0) return;

            while (_requestQueue.Count > 0)
            {
                if (processAllowed)
                {
                    RequestContainer container = null;
                    _requestQueue.TryDequeue(out container);

                    if (container == null)
                    {
                        return;
                    }
                    else
                    {
                        // After the refresh is taken, later containers stay queued until the
                        // success handler sets processAllowed back to true.
                        if (container.Priority == RequestPriority.RefreshToken)
                        {
                            processAllowed = false;
                        }

                        // The task is not awaited, so Process returns at once. Containers sent
                        // this way can complete in any order.
                        Task.Run(async () =>
                        {
                            try
                            {
                                ServerResponse response = await SendRequest(container);

                                if (container.Priority == RequestPriority.RefreshToken)
                                {
                                    if (response.StatusCode == HttpStatusCode.OK)
                                    {
                                        UserObject userObj = JsonConvert.DeserializeObject<UserObject>(response.Content);
                                        // A 200 body without a user is treated as a failed
                                        // refresh. The throw lands in the catch below, which fails
                                        // the refresh caller and flushes every pending request.
                                        if (userObj?.User == null)
                                        {
                                            throw new JsonSerializationException("Refresh response has no user object.");
                                        }
                                        // Post only queues this work on the UI context. SetResult
                                        // below can therefore complete the refresh container
                                        // before the new token is stored.
                                        ViewModelBase.SynchronizationContext.Post(o =>
                                            {
                                                Settings.Instance.Token = userObj.Token;
                                                Settings.Instance.UserObject = userObj;
                                                // The stored expiry is one day from now less one
                                                // minute. A refresh at 10:00 gives 09:59 the next
                                                // day, and CheckTokenValidity then asks for another
                                                // refresh from 09:57 onward.
                                                DateTime expirationDate = DateTime.Now.AddDays(1);
                                                Settings.Instance.TokenExpirationDateInTicks =
                                                    expirationDate.AddMinutes(-1).Ticks;
                                                Settings.Instance.UserId = userObj.User.Id.ToString();

                                                Settings.Instance.IsLoggedIn = true;
                                                // The gate has to reopen before the parked
                                                // containers are moved back, or the Process call
                                                // below would not dequeue them.
                                                processAllowed = true;

                                                List<RequestContainer> secondaryQueueElements =
                                                    new List<RequestContainer>();
                                                RequestContainer secondaryElement = null;

                                                // Parked containers are drained into a list first
                                                // and then enqueued in the same order, so they keep
                                                // first-in, first-out order behind anything already
                                                // queued.
                                                while (_secondaryQueue.Count > 0)
                                                {
                                                    _secondaryQueue.TryDequeue(out secondaryElement);
                                                    if (secondaryElement != null)
                                                    {
                                                        secondaryQueueElements.Add(secondaryElement);
                                                    }
                                                }

                                                int count = secondaryQueueElements.Count;

                                                if (count > 0)
                                                {
                                                    for (int i = 0; i < count; i++)
                                                    {
                                                        _requestQueue.Enqueue(secondaryQueueElements[i]);
                                                    }
                                                }

                                                Process();

                                                // refreshing is cleared last, under the lock
                                                // AddRequest uses. A new refresh cannot be queued
                                                // before the parked requests are back in the main
                                                // queue.
                                                lock (syncRoot)
                                                {
                                                    refreshing = false;
                                                }
                                            }, null
                                        );
                                    }
                                    else
                                    {
                                        // A failed refresh drops every queued and held request
                                        // and answers their callers with Unauthorized.
                                        FlushAndFailPending();
                                        // The refresh container has already been dequeued, so the
                                        // flush does not answer it. It still gets the non-OK
                                        // response through SetResult below.
                                        Settings.Instance.RaiseTokenRefreshFailed();
                                    }
                                }
                                else if (response.StatusCode == HttpStatusCode.Unauthorized && !SuppressEvent)
                                {
                                    Settings.Instance.RaiseTokenRefreshFailed();
                                }

                                // Both branches above fall through to here, so the caller always
                                // receives the response, whatever its status.
                                container.CompletionSource.SetResult(response);
                            }
                            catch (Exception e)
                            {
                                // TrySetException does nothing if the container was already
                                // completed.
                                container.CompletionSource.TrySetException(e);

                                if (container.Priority == RequestPriority.RefreshToken)
                                {
                                    FlushAndFailPending();
                                    Settings.Instance.RaiseTokenRefreshFailed();
                                }
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Requests that come in while the token is near expiry are parked rather than sent with a
        /// token about to lapse.
        /// </summary>
        public static void AddRequest(ref RequestContainer container)
        {
            if (Settings.Instance.IsLoggedIn && !string.IsNullOrEmpty(Settings.Instance.Token))
            { 
                CheckTokenValidity(out refreshRequired);
            }

            if (refreshRequired)
            {
                // Closing the gate keeps a concurrent Process from sending queued work while the
                // refresh container is being queued.
                processAllowed = false;

                // The token is escaped for the query string, so a value such as "a+b/c" is sent as
                // "a%2Bb%2Fc". The result is MainUrl, then /MobileAPI when UseUrlSuffix is set,
                // then /Authorize with both query values.
                string refreshTokenUrl =
                    $"/Authorize?integrationToken={Settings.IntegrationToken}&token={Uri.EscapeDataString(Settings.Instance.Token)}";
                string mobileApi = Settings.Instance.UseUrlSuffix ? "/MobileAPI" : string.Empty;
                string requestUrl = Settings.Instance.MainUrl + mobileApi + refreshTokenUrl;

                HttpRequestMessage refreshTokenReq = new HttpRequestMessage(HttpMethod.Get, requestUrl);

                RequestContainer refreshContainer = new RequestContainer()
                {
                    Priority = RequestPriority.RefreshToken,
                    Request = refreshTokenReq,
                    CompletionSource = new TaskCompletionSource<ServerResponse>()
                };

                // Double-checked test: the unlocked read skips the lock when a refresh is already
                // pending, and the locked read stops two threads from both queueing one. The
                // container built above is simply dropped when a refresh is already pending.
                if (!refreshing)
                {
                    lock (syncRoot)
                    {
                        if (!refreshing)
                        {
                            _requestQueue.Enqueue(refreshContainer);
                            refreshing = true;
                        }
                    }
                }

                // The caller's container is parked whether or not this call queued the refresh,
                // and it waits for the success handler.
                _secondaryQueue.Enqueue(container);

                processAllowed = true;
            }
            else
            {
                _requestQueue.Enqueue(container);
            }

            Process();
        }

        /// <summary>
        /// Swaps in empty queues and resets every refresh flag, so the next AddRequest starts
        /// fresh. Containers in the old queues are not completed here.
        /// </summary>
        public static void Flush()
        {
            ConcurrentQueue<RequestContainer> newKnowledgeQueue =
                new ConcurrentQueue<RequestContainer>();
            ConcurrentQueue<RequestContainer> newMembershipQueue =
                new ConcurrentQueue<RequestContainer>();
            Interlocked.Exchange(ref _requestQueue, newKnowledgeQueue);
            Interlocked.Exchange(ref _secondaryQueue, newMembershipQueue);
            processAllowed = true;
            refreshRequired = refreshing = false;
        }

        /// <summary>
        /// Flushes both queues and answers every dropped caller with Unauthorized, as for a
        /// refused session, rather than cancelling, which their awaits do not catch.
        /// </summary>
        private static void FlushAndFailPending()
        {
            // The old queue references are captured before Flush replaces them, so the containers
            // dropped by the flush can still be answered.
            ConcurrentQueue<RequestContainer> pending = _requestQueue;
            ConcurrentQueue<RequestContainer> held = _secondaryQueue;
            Flush();

            RequestContainer container;
            // The || operator drains the main queue fully before it starts on the held queue.
            while (pending.TryDequeue(out container) || held.TryDequeue(out container))
            {
                // TrySetResult skips containers whose CompletionSource is already completed.
                container?.CompletionSource.TrySetResult(new ServerResponse()
                {
                    StatusCode = HttpStatusCode.Unauthorized,
                    Content = $"{{\"message\":\"{ViewModelBase.StringService.UnexpectedError}\"}}"
                });
            }
        }

        /// <summary>
        /// Only the main queue is cleared. Containers parked for a refresh stay where they are, and
        /// callers awaiting cancelled ones see a TaskCanceledException.
        /// </summary>
        public static void Clear()
        {
            RequestContainer container = null;

            while (_requestQueue.Count > 0)
            {
                _requestQueue.TryDequeue(out container);
                if (container != null)
                {
                    container.CompletionSource.SetCanceled();
                }
            }
        }

        static async Task<ServerResponse> SendRequest(RequestContainer container)
        {
            // Stays -1 when console logging is off, and the later SetStatus calls are also skipped
            // in that case.
            int id = -1;

            try
            {
                ServerResponse response = null;

                if (Settings.Instance.ConsoleLogger)
                {
                    string loggedUrl = container.Request.RequestUri?.ToString() ?? string.Empty;
                    // The refresh URL carries the token in its query, so only the part before '?'
                    // is logged. For example, /Authorize?integrationToken=x&token=y is logged as
                    // /Authorize.
                    if (container.Priority == RequestPriority.RefreshToken && loggedUrl.Contains("?"))
                    {
                        loggedUrl = loggedUrl.Substring(0, loggedUrl.IndexOf('?'));
                    }

                    id = ConsoleLogger.Instance.Info($"Starting: {loggedUrl}");
                }

                if (container.Authenticate)
                {
                    container.Request.Headers.Add("Token", Settings.Instance.Token);
                }

                if (container.UseIntegrationToken)
                {
                    container.Request.Headers.Add(@"IntegrationToken", Settings.IntegrationToken);
                }

                // Extra headers never replace ones already on the request, including the Token and
                // IntegrationToken headers added just above.
                if(container.AdditionalHeaders != null && container.AdditionalHeaders.Count > 0)
                {
                    foreach (KeyValuePair<string,string> pair in container.AdditionalHeaders)
                    {
                        if (!container.Request.Headers.Contains(pair.Key))
                        {
                            container.Request.Headers.Add(pair.Key, pair.Value);
                        }
                    }
                }

                if (!container.SkipSystemHeaders)
                {
                    container.Request.Headers.Add("UnitId", ViewModelBase.SystemInfo.UnitId.ToString());
                    container.Request.Headers.Add("os", ViewModelBase.SystemInfo.SystemVersion);
                    container.Request.Headers.Add("app", ViewModelBase.SystemInfo.ApplicationVersion);
                    container.Request.Headers.Add("phone", ViewModelBase.SystemInfo.DeviceModel);
                }

                string pushtoken = Settings.Instance.PushHandle;

                // DeviceId is sent only on authenticated requests and only when a push handle
                // exists.
                if (container.Authenticate && !string.IsNullOrEmpty(pushtoken))
                {
                    container.Request.Headers.Add("DeviceId", pushtoken);
                }

                using (HttpResponseMessage message = await client.SendAsync(container.Request))
                {
                    response = null;

                    // For raw-byte requests the body is read only on 200. Any other status carries
                    // just the status code.
                    if (container.NeedRawBytes)
                    {
                        response = new ByteServerResponse();

                        if (message.StatusCode == HttpStatusCode.OK)
                        {
                            ByteServerResponse byteResponse = response as ByteServerResponse;
                            byte[] data = await message.Content.ReadAsByteArrayAsync();
                            byteResponse.ByteContent = data;
                        }

                        response.StatusCode = message.StatusCode;
                    }
                    else
                    {
                        string rawData = await message.Content.ReadAsStringAsync();
                        response = new ServerResponse()
                        {
                            Content = rawData,
                            StatusCode = message.StatusCode
                        };
                    }

                    // A non-OK body that starts with '<' and ends with '>' is treated as an HTML
                    // error page. For a 502 with "<html>…</html>", the page is reported to App
                    // Center and replaced by a JSON message with the unexpected-error text.
                    if (response.StatusCode != HttpStatusCode.OK && response.Content != null && response.Content.StartsWith("<") && response.Content.EndsWith(">"))
                    {
                        Crashes.TrackError(new InvalidDataException($"Error content as HTML on {container.Request.RequestUri}"));
                        response.Content = $"{{\"message\":\"{ViewModelBase.StringService.UnexpectedError}\"}}";
                    }

                    Console.WriteLine(response.StatusCode);

                    if (Settings.Instance.ConsoleLogger)
                    {
                        ConsoleLogger.Instance.SetStatus(id, response.StatusCode.ToString());
                    }

                    return response;
                }
            }
            catch (WebException exc)
            {
                // Only connection failures notify NetMon. Other web errors still return a response
                // built from the exception.
                if (exc.Status == WebExceptionStatus.ConnectFailure)
                {
                    NetMon.Enter();
                }

                if (exc.Response != null)
                {
                    using (Stream responseDataStream = exc.Response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(responseDataStream))
                        {
                            string result = reader.ReadToEnd();

                            ServerResponse errorResponse = new ServerResponse();

                            string content = string.Empty;

                            if (!string.IsNullOrWhiteSpace(result))
                            {
                                // The lowercased copy is used only for the test. A body that is
                                // already a JSON object with a "message" key is kept as sent,
                                // while any other text is wrapped, so "Bad token" becomes
                                // {"message":"Bad token"}.
                                string resultLower = result.ToLower();
                                content = resultLower.StartsWith("{") && resultLower.EndsWith("}") && resultLower.Contains("\"message\":")
                                              ? result
                                              : $"{{\"message\":\"{result}\"}}";
                            }
                            else
                            {
                                content = $"{{\"message\":\"{ViewModelBase.StringService.UnexpectedError}\"}}";
                            }

                            errorResponse.Content = content;
                            errorResponse.StatusCode = ((HttpWebResponse)exc.Response).StatusCode;

                            Console.WriteLine(errorResponse.StatusCode);

                            if (Settings.Instance.ConsoleLogger)
                            {
                                ConsoleLogger.Instance.SetStatus(id, errorResponse.StatusCode.ToString());
                            }

                            return errorResponse;
                        }
                    }
                }
                else
                {
                    // With no response attached, the result carries a generic message and, in the
                    // path shown, ServiceUnavailable.
                    ServerResponse errorResponse = new ServerResponse
                    {
                        Content = $"{{\"message\":\"{"Error during request"}\"}}"
                    };

                    if (exc != null && exc.Response != null && exc.Response is HttpWebResponse)
                    {
                        errorResponse.StatusCode = ((HttpWebResponse)exc.Response).StatusCode;
                    }
                    else
                    {
                        errorResponse.StatusCode = HttpStatusCode.ServiceUnavailable;
                    }

                    Console.WriteLine(errorResponse.StatusCode);

                    if (Settings.Instance.ConsoleLogger)
                    {
                        ConsoleLogger.Instance.SetStatus(id, errorResponse.StatusCode.ToString());
                    }

                    return errorResponse;
                }
            }
            catch (TaskCanceledException)
            {
                // This catch also covers the 180-second client timeout. Callers get 503 rather
                // than an exception.
                NetMon.Enter();

                ServerResponse errorResponse = new ServerResponse();
                errorResponse.StatusCode = HttpStatusCode.ServiceUnavailable;
                errorResponse.Content = $"{{\"message\":\"{"Error during request"}\"}}";

                Console.WriteLine(errorResponse.StatusCode);

                if (Settings.Instance.ConsoleLogger)
                {
                    ConsoleLogger.Instance.SetStatus(id, errorResponse.StatusCode.ToString());
                }

                return errorResponse;
            }
            catch (Exception)
            {
                NetMon.Enter();

                // Any other failure also maps to 503, here with no Content set.
                ServerResponse errorResponse = new ServerResponse();
                errorResponse.StatusCode = HttpStatusCode.ServiceUnavailable;

                Console.WriteLine(errorResponse.StatusCode);

                if (Settings.Instance.ConsoleLogger)
                {
                    ConsoleLogger.Instance.SetStatus(id, errorResponse.StatusCode.ToString());
                }

                return errorResponse;
            }
        }

        /// <summary>
        /// Sends a refresh directly through SendRequest, bypassing both queues and the
        /// processAllowed gate. It does not store the returned token in Settings.
        /// </summary>
        public static async Task<ServerResponse> Refresh()
        {
            ServerResponse response = new ServerResponse();

            bool isConnected = NetMon.IsConnected;

            string refreshTokenUrl =
                $"/Authorize?integrationToken={Settings.IntegrationToken}&token={Uri.EscapeDataString(Settings.Instance.Token)}";

            string requestUrl = string.Empty;

            UrlHelper.ProcessUrl(ref requestUrl, refreshTokenUrl);

            HttpRequestMessage refreshTokenReq = new HttpRequestMessage(HttpMethod.Get, requestUrl);

            refreshTokenReq.Headers.Add(@"IntegrationToken", Settings.IntegrationToken);

            RequestContainer refreshContainer = new RequestContainer()
            {
                Priority = RequestPriority.RefreshToken,
                Request = refreshTokenReq,
                CompletionSource = new TaskCompletionSource<ServerResponse>()
            };

            // When offline, no request is sent and the caller gets 504 with the no-internet
            // message.
            if (!isConnected)
            {
                response = new ServerResponse()
                {
                    StatusCode = HttpStatusCode.GatewayTimeout,
                    Content = $"{{\"Message\": \"{ViewModelBase.StringService.NoInternet}\"}}"
                };
            }
            else
            {
                response = await SendRequest(refreshContainer);
            }

            return response;
        }

        private static void CheckTokenValidity(out bool refreshRequired)
        {
            refreshRequired = false;
            DateTime now = DateTime.Now;

            // The span is negative once the token has expired, so an expired token also asks for a
            // refresh. With expiry at 10:00 and now at 09:58:30, the span is 1.5 minutes, under 2,
            // so a refresh is required.
            TimeSpan span = Settings.Instance.ExpirationDate.Subtract(now);

            if (span.TotalMinutes < 2)
            {
                refreshRequired = true;
            }
        }
    }
}
