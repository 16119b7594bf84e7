/*
 * Geocodes free-text addresses and coordinates through the Google Maps Geocoding endpoint. Each
 * public method fills a URL template with its escaped input and the server key. Request then
 * downloads the body with DownloadByUrl, deserializes it into GoogleApiAddressResult and keeps
 * only entries that have text and both coordinates. The single-result methods return the first
 * kept entry, or null when none remain.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MidaTo.Android.Managers.Google
{
    public static class GoogleApiAddressManager
    {
        /// <summary>
        /// Recomputed on each access from the GoogleMapsUrl setting, so a change to that setting
        /// applies to the next request.
        /// </summary>
        private static string API_GET_ADDRESS_BY_NAME_URL => MidaTo.Shared.Settings.Instance.GetValue("GoogleMapsUrl", "https://maps.googleapis.com") + "/maps/api/geocode/json?address={address}&key={apiKey}";
        private static string API_GET_ADDRESS_BY_LOCATION_URL => MidaTo.Shared.Settings.Instance.GetValue("GoogleMapsUrl", "https://maps.googleapis.com") + "/maps/api/geocode/json?latlng={latitude},{longitude}&key={apiKey}";

        public static async Task<IList<GoogleApiAddressInfo>> GetFromLocationNameListAsync(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                // Empty input skips the network call and yields an empty list, whereas
                // GetFromLocationNameAsync returns null for the same input.
                return new List<GoogleApiAddressInfo>();
            }

            // EscapeDataString keeps the address inside one query value; for example "A & B"
            // becomes "A%20%26%20B", so the ampersand cannot start a new parameter.
            var url = API_GET_ADDRESS_BY_NAME_URL.Replace("{address}", System.Uri.EscapeDataString(address)).Replace("{apiKey}", MainPage.ApiKeyServer);
            return await Request(url);
        }

        public static async Task<GoogleApiAddressInfo> GetFromLocationNameAsync(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return null;
            }

            var url = API_GET_ADDRESS_BY_NAME_URL.Replace("{address}", System.Uri.EscapeDataString(address)).Replace("{apiKey}", MainPage.ApiKeyServer);
            var result = await Request(url);
            if (result.Count > 0)
            {
                return result[0];
            }

            return null;
        }

        public static async Task<GoogleApiAddressInfo> GetFromLocationAsync(double latidute, double longitude)
        {
            // InvariantCulture forces a dot as the decimal separator, so 52.5 is never written as
            // "52,5", which would break the comma between latitude and longitude.
            var url = API_GET_ADDRESS_BY_LOCATION_URL.Replace("{latitude}", latidute.ToString(System.Globalization.CultureInfo.InvariantCulture)).Replace("{longitude}", longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)).Replace("{apiKey}", MainPage.ApiKeyServer);
            var result = await Request(url);
            if (result.Count > 0)
            {
                return result[0];
            }

            return null;
        }

        private static async Task<IList<GoogleApiAddressInfo>> Request(string url)
        {
            List<GoogleApiAddressInfo> result = new List<GoogleApiAddressInfo>();
            string str_result = await GoogleApiAddressManager.DownloadByUrl(url);
            if (string.IsNullOrEmpty(str_result))
            {
                return result;
            }

            // A body without a results array leaves Addresses null, and the checks below turn that
            // into an empty list.
            GoogleApiAddressResult addressResult = JsonConvert.DeserializeObject<GoogleApiAddressResult>(str_result);
            if (addressResult != null)
            {
                List<GoogleApiAddress> addresses = addressResult.Addresses;
                if (addresses != null && addresses.Count > 0)
                {
                    for (int i = 0; i < addresses.Count; i++)
                    {
                        GoogleApiAddress address = addresses[i];
                        // Entries missing text, geometry or either coordinate are skipped, so
                        // every returned item has a non-empty address and both values.
                        if (address != null && !string.IsNullOrEmpty(address.Text) && address.Geometry != null && address.Geometry.Location != null && address.Geometry.Location.Latitude.HasValue && address.Geometry.Location.Longitude.HasValue)
                        {
                            result.Add(new GoogleApiAddressInfo(address.Text, address.Geometry.Location.Latitude.Value, address.Geometry.Location.Longitude.Value));
                        }
                    }
                }
            }

            return result;
        }

        private static async Task<string> DownloadByUrl(string url)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url))
                {
					// These headers carry the app's package name and certificate value, which
					// Google checks for API keys restricted to Android apps.
					request.Headers.Add("X-Android-Package", MainPage.APP_PackageName);
					request.Headers.Add("X-Android-Cert", MainPage.APP_SHA1);
					// Exceptions from SendAsync are not caught here and reach the awaiting caller;
					// the status code is not checked, so any body is returned.
					using (HttpResponseMessage response = await httpClient.SendAsync(request))
                    {
                        if (response != null && response.Content != null)
                        {
                            return await response.Content.ReadAsStringAsync();
                        }
                    }
                }
            }
            
            return null;
        }
    }
}
