/*
 * Tracks whether the backend server can be reached. A connectivity change or a call to Enter marks
 * the connection as broken and starts a background pulse, which requests the "/Connection" URL
 * every ten seconds until a reply arrives. Exit then clears the state and stops the pulse.
 * ConnectionStateChanged fires only when the broken flag differs from the last reported value,
 * plus an Active notice from Exit. IsConnected asks Android for the active network, while
 * CheckInternetWithPulse sends a single request to the server.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.Net;
using Newtonsoft.Json;
using Plugin.Connectivity;
using MidaTo.Shared.Helpers;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace MidaTo.Shared.Internals
{
    public static class NetMon
    {
        private static CancellationToken token;

        private static CancellationTokenSource cts;

        private static HttpClient client;

        /// <summary>
        /// Set while a pulse loop runs. PulseAsync keeps looping only while it is true, and Enter
        /// checks it before starting another loop.
        /// </summary>
        private static bool pulse = false;
        private static TimeSpan pulseRecoilTime = TimeSpan.FromSeconds(10);

        public delegate void OnConnectionStateChanged(ConnectionStatus status);

        public static event OnConnectionStateChanged ConnectionStateChanged;

        public static event Action ConnectionLost;

        private static string url;

        public static bool InternetConnectionBroken { get; private set; } = false;
        public static bool LastConnectionBroken { get; private set; } = false;

        public static void Enter()
        {
            InternetConnectionBroken = true;

            if (!pulse) StartMonitoring();
        }

        static NetMon()
        {
            // The two-second timeout bounds each probe, so an unreachable server shows up as a
            // caught exception rather than a long wait.
            client = RequestExecutor.handler == null ? new HttpClient() : new HttpClient(RequestExecutor.handler);
            client.Timeout = TimeSpan.FromSeconds(2);

            CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
            {
                Enter();
            };
        }

        public static bool IsConnected
        {
            get
            {
                return CheckInternet();
            }
        }

        public static async Task<bool> CheckInternetWithPulse()
        {
            try
            {
                UrlHelper.ProcessUrl(ref url, "/Connection");

                var request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Add("Token", Settings.Instance.Token);

                var response = await client.SendAsync(request);

                var statusCode = response.StatusCode;

                // A 401 still counts as connected, because any reply proves the server is
                // reachable whatever the token.
                if (statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.Unauthorized)
                    return true;
                else
                {
                    Console.WriteLine("No connection: " + statusCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("No connection: " + ex.Message);
                return false;
            }
        }

        private static bool CheckInternet()
        {
            // Reports only whether Android sees a connected active network and never contacts the
            // server.
            var connectivityManager = (ConnectivityManager)global::Android.App.Application.Context.GetSystemService(Context.ConnectivityService);
            var activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
            return activeNetworkInfo != null && activeNetworkInfo.IsConnected;
        }

        private static void StartMonitoring()
        {
            // On the first call the default token cannot be canceled, so monitoring starts. Later
            // calls return early while a live source exists, until Exit cancels it.
            if (token.CanBeCanceled && !cts.IsCancellationRequested) return;

            cts = new CancellationTokenSource();
            token = cts.Token;

            UrlHelper.ProcessUrl(ref url, "/Connection");

            pulse = true;

            Task.Factory.StartNew(async () =>
            {
                await PulseAsync();
            }, token);
        }

        private static async Task PulseAsync()
        {
            while (pulse)
            {
                try
                {
                    var request = new HttpRequestMessage(HttpMethod.Get, url);
                    request.Headers.Add("Token", Settings.Instance.Token);

                    var response = await client.SendAsync(request);

                    var statusCode = response.StatusCode;

                    if (statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.Unauthorized)
                    {
                        Exit();
                        break;
                    }

                    // Example: after Enter, InternetConnectionBroken is true and
                    // LastConnectionBroken is false. The first failed probe therefore raises Lost
                    // once, and later failures find the flags equal and raise nothing.
                    CheckIfNeedRiseEvent();
                }
                catch (Exception)
                {
                    CheckIfNeedRiseEvent();
                }
                finally
                {
                    // The finally block also runs on the break above, so a successful probe still
                    // waits one more delay. The check after the delay then finds both flags
                    // cleared by Exit and raises nothing.
                    await Task.Delay(pulseRecoilTime);
                    CheckIfNeedRiseEvent();
                }
            }
        }

        private static void CheckIfNeedRiseEvent()
        {
            if (LastConnectionBroken != InternetConnectionBroken)
            {
                LastConnectionBroken = InternetConnectionBroken;

                RaiseConnectionChanged(InternetConnectionBroken ? ConnectionStatus.Lost : ConnectionStatus.Active);
            }
        }

        private static void RaiseConnectionChanged(ConnectionStatus status, bool suppress = false)
        {
            if (!suppress)
                ConnectionStateChanged?.Invoke(status);
        }

        public static void Exit(bool suppressEvent = false)
        {
            // Both flags reset even when no pulse runs, so after the next Enter a failed probe
            // reports Lost again.
            InternetConnectionBroken = false;
            LastConnectionBroken = false;

            if (!pulse) return;

            if (token.CanBeCanceled && !cts.IsCancellationRequested)
            {
                // Cancelling lets the guard in StartMonitoring create a fresh source on the next
                // Enter.
                cts.Cancel();
                pulse = false;

                RaiseConnectionChanged(ConnectionStatus.Active, suppressEvent);
            }
        }

    }

}
