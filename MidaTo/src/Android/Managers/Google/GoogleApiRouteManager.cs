/*
 * Requests a route through an ordered list of map points from the Google Maps Directions endpoint
 * and turns the first returned route into a Route. ReceiveRoute drops points without coordinates.
 * CreateUrl uses the first and last points as origin and destination and the rest as via
 * waypoints. DownloadByUrl fetches the JSON, and PolylineDecode expands the overview polyline into
 * LatLng values. Parsing failures yield null, while exceptions from the download propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using global::Android.Gms.Maps.Model;
using Java.Util;
using Newtonsoft.Json;
using MidaTo.Shared.Models;

namespace MidaTo.Android.Managers.Google
{
    public static class GoogleApiRouteManager
    {
        private static string API_URL => MidaTo.Shared.Settings.Instance.GetValue("GoogleMapsUrl", "https://maps.googleapis.com") + "/maps/api/directions/json?origin={origin}&destination={destination}{waypoints}&key={apiKey}";

        public static async Task<Route> ReceiveRoute(IList<MapPoint> points)
        {
            // Fewer than two points cannot form an origin and a destination, so no request is
            // made.
            if (points == null || points.Count < 2)
            {
                return null;
            }

            // Points lacking a latitude or longitude are removed before counting again, so three
            // points with one incomplete still make a request.
            points = points.Where(p => p.Lat.HasValue && p.Lon.HasValue).ToList();
            if (points.Count < 2)
            {
                return null;
            }

            var json = await DownloadByUrl(CreateUrl(points));
            // Everything from deserialization to building the Route sits inside this try, so
            // malformed JSON or an empty polyline ends in a null return.
            try
            {
                var directions = JsonConvert.DeserializeObject<DirectionsResult>(json);
                if (directions != null && directions.Routes != null && directions.Routes.Count > 0)
                {
                    var result = directions.Routes;
                    if (result != null)
                    {
                        if (result.Count > 0)
                        {
                            var routeResult = result[0];
                            if (routeResult.OverviewPolyLine != null)
                            {
                                Route route = new Route();
                                route.Points = PolylineDecode(routeResult.OverviewPolyLine.Points);
                                if (routeResult.Bounds != null && routeResult.Bounds.Southwest != null && routeResult.Bounds.Northeast != null)
                                {
                                    route.Bounds = new LatLngBounds(new LatLng(routeResult.Bounds.Southwest.Latitude.Value, routeResult.Bounds.Southwest.Longitude.Value), new LatLng(routeResult.Bounds.Northeast.Latitude.Value, routeResult.Bounds.Northeast.Longitude.Value));
                                }

                                // Only the first leg's distance is read; with via waypoints the
                                // Directions service keeps the route to a single leg.
                                if (routeResult.Legs != null && routeResult.Legs.Count > 0 && routeResult.Legs[0].Distance != null)
                                {
                                    route.Distance = routeResult.Legs[0].Distance.Value;
                                }

                                return route;
                            }
                        }
                    }
                }

            }
            catch(Exception)
            {
                
            }

            return null;
        }

        private static string CreateUrl(IList<MapPoint> points)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }

            if (points.Count == 0)
            {
                throw new ArgumentException("Is empty.", "points");
            }

            if (points.Count == 1)
            {
                throw new ArgumentException("Has only one point.", "points");
            }

            var wayPointsBuilder = new StringBuilder();
            // Only the middle points become waypoints; for points A, B, C, D the suffix is
            // "&waypoints=|via:B|via:C", with each point written by MapPoint's ToString.
            if (points.Count > 2)
            {
                wayPointsBuilder.Append("&waypoints=");
                for (int i = 1; i < points.Count - 1; i++)
                {
                    wayPointsBuilder.Append(string.Format("|via:{0}", points[i]));
                }
            }

            return API_URL.Replace("{origin}", points[0].ToString()).Replace("{destination}", points[points.Count - 1].ToString()).Replace("{waypoints}", wayPointsBuilder.ToString()).Replace("{apiKey}", MainPage.ApiKeyServer);
        }

        private static async Task<string> DownloadByUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }

            using (HttpClient httpClient = new HttpClient())
            {
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url))
                {
					request.Headers.Add("X-Android-Package", MainPage.APP_PackageName);
					request.Headers.Add("X-Android-Cert", MainPage.APP_SHA1);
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

        /// <summary>
        /// Decodes an encoded polyline. Each value is a run of characters carrying five bits each,
        /// and each decoded value is a signed delta added to the running latitude or longitude, in
        /// units of 1e-5 degrees.
        /// </summary>
        private static ArrayList PolylineDecode(string encodedPoints)
        {
            if (string.IsNullOrEmpty(encodedPoints))
            {
                throw new ArgumentNullException("encodedPoints");
            }

            var poly = new ArrayList();
            int index = 0, len = encodedPoints.Length;
            int lat = 0, lng = 0;
            while (index < len)
            {
                var p = 1;
                int shift = 0, b = 0;
                do
                {
                    // Subtracting 64 rather than 63 biases each chunk by -1. Starting p at 1,
                    // together with the extra 31 left in every continuation chunk, cancels that
                    // bias, so p ends as the plain concatenation of 5-bit chunks. A character is a
                    // continuation while b is at least 31.
                    b = encodedPoints[index++] - 63 - 1;
                    p += (b << shift);
                    shift += 5;
                } while (b >= 0x1f);
                // Zigzag sign step, where an odd p means a negative delta. For "@", b is 0 and p
                // is 1, giving ~0 = -1; for "A", b is 1 and p is 2, giving +1.
                lat += (p & 1) != 0 ? ~(p >> 1) : p >> 1;

                p = 1;
                shift = 0;
                b = 0;
                do
                {
                    b = encodedPoints[index++] - 63 - 1;
                    p += (b << shift);
                    shift += 5;
                } while (b >= 0x1f);
                lng += (p & 1) != 0 ? ~(p >> 1) : p >> 1;
                // Deltas accumulate, so the string "AA" decodes to one point at 0.00001, 0.00001.
                var latLng = new LatLng(lat * 1e-5, lng * 1e-5);
                poly.Add(latLng);
            }

            return poly;
        }
    }
}
