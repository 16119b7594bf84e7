/*
 * Calls the remote geofence REST service over HTTP to fetch monitored geofences, switch a parent's
 * monitoring state, read its check-in state and renew the session token. Each call reads the base
 * URL and tokens from GeopositioningSettings.Instance at call time, builds one request on a new
 * HttpClient and returns the raw HttpResponseMessage for the caller to inspect. Exceptions never
 * reach the caller: they are logged and turned into a fabricated 504 Gateway Timeout response, so
 * callers must check the status code rather than catch.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using System.Net;
using System.Net.Http.Headers;

namespace MidaTo.Geopositioning.Services
{
    public class GeoOnlineDataService
    {
        /// <summary>
        /// Init a HttpClient with auth headers
        /// Get the geofences from the online Rest API
        /// </summary>
        public async Task<HttpResponseMessage> GetGeofencesAsync()
        {
            // Stays null only until the try sets it; every path ends with either the server's
            // reply or the fabricated 504.
            HttpResponseMessage response = null;
            // A client is created and disposed per call; the returned response stays readable
            // afterwards because SendAsync by default buffers the whole body before completing.
            using (var httpClient = new HttpClient())
            {
                try
                {
                    var requestUri = $"{GeopositioningSettings.Instance.MainUrl}/Geofence/GetMonitoredGeofencesV2/";

                    var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
                    // The session token goes in a custom header; HTTP error replies such as an
                    // auth failure come back as-is, since SendAsync does not throw on non-success
                    // statuses.
                    request.Headers.Add("Token", GeopositioningSettings.Instance.Token);

                    response = await httpClient.SendAsync(request);
                }
                catch (Exception exc)
                {
                    Console.WriteLine("GeoOnlinedataService error: " + exc.Message);
                    // Any thrown failure, such as a DNS error, a timeout or a malformed URI, is
                    // mapped to 504 so callers treat it like an unreachable server.
                    response = new HttpResponseMessage(HttpStatusCode.GatewayTimeout);

                }
            }
            return response;
        }
        /// <summary>
        /// Init a HttpClient with auth headers
        /// Put the new state monitoring on MonitoringInput (true or false)
        /// </summary>
        public async Task<HttpResponseMessage> PutMonitoringState(MonitoringInput input)
        {
            HttpResponseMessage response = null;
            using (var httpClient = new HttpClient())
            {
                try
                {
                    // For ParentId 12 the path is /Geofence/SwitchMonitoringState/12?context=…
                    // with Type and State appended using their string forms.
                    var requestUri = $"{GeopositioningSettings.Instance.MainUrl}" + $"/Geofence/SwitchMonitoringState/{input.ParentId}?context={input.Type}&state={input.State}";

                    var request = new HttpRequestMessage(HttpMethod.Put, requestUri);
                    request.Headers.Add("Token", GeopositioningSettings.Instance.Token);

                    response = await httpClient.SendAsync(request);
                    return response;

                }
                catch (Exception exc)
                {
                    Console.WriteLine("GeoOnlinedataService error: " + exc.Message);
                    response = new HttpResponseMessage(HttpStatusCode.GatewayTimeout);

                }
            }
            return response;
        }

        public async Task<HttpResponseMessage> GetCheckInState(MonitoringInput input)
        {
            HttpResponseMessage response = null;
            using (var httpClient = new HttpClient())
            {
                try
                {
                    // Takes the same input as the monitoring switch, but only ParentId and Type
                    // are used; State is ignored.
                    var requestUri = $"{GeopositioningSettings.Instance.MainUrl}" + $"/SmartCard/GetCheckInState/{input.ParentId}?context={input.Type}";

                    var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
                    request.Headers.Add("Token", GeopositioningSettings.Instance.Token);

                    response = await httpClient.SendAsync(request);
                    return response;

                }
                catch (Exception exc)
                {
                    Console.WriteLine("GeoOnlinedataService error: " + exc.Message);
                    response = new HttpResponseMessage(HttpStatusCode.GatewayTimeout);

                }
            }
            return response;
        }

        public async Task<HttpResponseMessage> RefreshToken()
        {
            HttpResponseMessage response = null;
            using (var httpClient = new HttpClient())
            {
                try
                {
                    var integrationToken = GeopositioningSettings.Instance.IntegrationToken;
                    // The integration token and the current session token both go in the query
                    // string, and the integration token also goes in a header; the PUT carries no
                    // body.
                    var requestUri = $"{GeopositioningSettings.Instance.MainUrl}" + $"/Authorize?integrationToken={integrationToken}&token={GeopositioningSettings.Instance.Token}";

                    var request = new HttpRequestMessage(HttpMethod.Put, requestUri);
                    request.Headers.Add("IntegrationToken", integrationToken);
                    response = await httpClient.SendAsync(request);
                    return response;

                }
                catch (Exception exc)
                {
                    Console.WriteLine("GeoOnlinedataService error: " + exc.Message);
                    response = new HttpResponseMessage(HttpStatusCode.GatewayTimeout);

                }
            }
            return response;
        }
    }
}
