// Stand-in for the app's backend on smart-card check-in (POST /SmartCard: refused, as the server's geofence check
// does, with code 14 without a position and 15 outside the project's geofences of data/Geofence.json; else kept under
// /SmartCard, checking in and out in turn; GET /SmartCard?cardType: those of the card, the latest first), on tracked
// positions (POST /Gps, each kept under /Gps; the interval of tracking the
// answer), on trips (/Triplog: a trip is kept as posted, with the ids of its project, rate and
// work description, and read back with those and its price, its distance at the rate's price per km), and for the two outside servers of the GPS jobs, which the app
// reaches here through its settings "GoogleMapsUrl" and "RoadServiceUrl": the geocoding and directions of Google Maps
// (/maps/api/geocode/json, /maps/api/directions/json) and the Norwegian road database (/nvdb/api/v3/posisjon,
// /nvdb/api/v3/omrader/kommuner and fylker). Addresses come from data/Gps/Places.json; roads and street names are
// computed from the position sent, the nearest of the road links in data/Gps/RoadLinks.json; a route's distance is the
// sum of the straight lines between its points.
namespace MidaTo.Backend
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The trip and GPS requests.
    /// </summary>
    public partial class BackendServer
    {
        /// <summary>
        /// POST or PUT /Triplog: keeps the trip; the app reads Id 1000 as accepted.
        /// </summary>
        [Route("POST", "/Triplog")]
        [Route("PUT", "/Triplog")]
        private JsonNode SaveTrip(string path, JsonNode body)
        {
            Keep(path, body);
            return new JsonObject { ["Id"] = 1000 };
        }

        /// <summary>
        /// GET /Triplog?offset=&amp;limit=: a page of the trips kept, the latest first, each as <see cref="Trip"/> reads it.
        /// </summary>
        [Route("GET", "/Triplog")]
        private JsonNode GetTrips(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var trips = (Read(path) as JsonArray).OfType<JsonObject>().OrderByDescending(t => (string)t["Date"])
                .Skip(int.Parse(query["offset"])).Take(int.Parse(query["limit"]));
            return new JsonArray(trips.Select(Trip).ToArray());
        }

        /// <summary>
        /// GET /Triplog/{id} (one trip, as <see cref="Trip"/> reads it); any other /Triplog/X (rates, additions, work
        /// descriptions) is read as seeded.
        /// </summary>
        [Route("GET", "/Triplog/*")]
        private JsonNode GetTrip(string path, JsonNode body)
        {
            return int.TryParse(path.Split('/').Last(), out _) ? Trip(Read(path) as JsonObject) : Read(path);
        }

        /// <summary>
        /// A trip kept as posted, read back as the app reads it: its project, rate and work description by their
        /// ids, its price, and its additions as seeded with what was posted for each.
        /// </summary>
        private JsonNode Trip(JsonObject kept)
        {
            if (kept == null)
            {
                return null;
            }

            JsonNode Find(string seed, string id) => (Read(seed) as JsonArray).OfType<JsonObject>().FirstOrDefault(o => kept[id] != null && IdOf(o) == (int)kept[id])?.DeepClone();
            var trip = (JsonObject)kept.DeepClone();
            trip["Project"] = Find("/Projects", "ProjectId");
            trip["Rate"] = Find("/Triplog/Rates", "RateId");
            trip["WorkDescription"] = Find("/Triplog/WorkDescriptions", "WorkDescriptionId");
            trip["Price"] = Math.Round(((double?)trip["Distance"] ?? 0) * ((double?)trip["Rate"]?["PricePerKm"] ?? 0), 2);
            if (kept["Additions"] is JsonArray additions)
            {
                // Each addition is posted as {Id, Comment[, Amount]} and read back with its Name, HasAmount and IsCommentRequired.
                var seeded = (Read("/Triplog/Additions") as JsonArray).OfType<JsonObject>().ToList();
                trip["Additions"] = new JsonArray(additions.OfType<JsonObject>().Select(a =>
                {
                    var addition = (JsonObject)(seeded.FirstOrDefault(o => IdOf(o) == IdOf(a))?.DeepClone() ?? new JsonObject());
                    foreach (var posted in a)
                    {
                        addition[posted.Key] = posted.Value?.DeepClone();
                    }

                    return (JsonNode)addition;
                }).ToArray());
            }

            return trip;
        }

        /// <summary>
        /// POST /SmartCard {ProjectId, SubProjectId, CardType, Location}: checks the position against the geofences of
        /// the subproject (or else the project), if it has any; keeps the registration, in or out by turn.
        /// </summary>
        [Route("POST", "/SmartCard")]
        private JsonNode RegisterCard(string path, JsonNode body)
        {
            var sub = (int?)body["SubProjectId"] ?? 0;
            var (parent, context) = sub > 0 ? (sub, 2) : ((int)body["ProjectId"], 1);
            var fences = Read("/Geofence").AsArray().OfType<JsonObject>().Where(f => (int)f["ParentId"] == parent && (int)f["Context"] == context).ToList();
            var at = body["Location"] as JsonObject;
            if (fences.Count > 0 && at == null)
            {
                return new JsonObject { ["Id"] = 14 };
            }

            if (fences.Count > 0 && !fences.Any(f => Meters(new[] { (double)f["Latitude"], (double)f["Longitude"] }, new[] { (double)at["Latitude"], (double)at["Longitude"] })
                <= ((double?)f["GeofenceRadius"] ?? 100) + ((double?)at["Accuracy"] ?? 0)))
            {
                return new JsonObject { ["Id"] = 15 };
            }

            var earlier = (Stored(path) ?? new JsonArray()).OfType<JsonObject>().Count(r => (int)r["ProjectId"] == (int)body["ProjectId"] && (int)r["CardType"] == (int)body["CardType"]);
            var kept = Keep(path, new JsonObject
            {
                ["ProjectId"] = (int)body["ProjectId"],
                ["SubProjectId"] = sub > 0 ? sub : null,
                ["CardType"] = (int)body["CardType"],
                ["Date"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                ["IsRegisteringIn"] = earlier % 2 == 0,
                ["Location"] = at?.DeepClone(),
            }).AsObject();
            return new JsonObject { ["Id"] = 1000, ["Result"] = new JsonArray(Registration(kept)) };
        }

        /// <summary>
        /// GET /SmartCard?cardType=&amp;offset=&amp;limit=: a page of the registrations of the card, the latest first.
        /// </summary>
        [Route("GET", "/SmartCard")]
        private JsonNode GetCardRegistrations(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var registrations = (Stored(path) ?? new JsonArray()).OfType<JsonObject>().Where(r => (int)r["CardType"] == int.Parse(query["cardType"]))
                .Reverse().Skip(int.Parse(query["offset"])).Take(int.Parse(query["limit"]));
            return new JsonArray(registrations.Select(Registration).ToArray());
        }

        /// <summary>
        /// A registration kept, as the app reads it: with its project (and subproject).
        /// </summary>
        private JsonNode Registration(JsonObject kept)
        {
            var registration = (JsonObject)kept.DeepClone();
            registration["Project"] = (Read("/Projects") as JsonArray).OfType<JsonObject>().FirstOrDefault(p => IdOf(p) == (int)kept["ProjectId"])?.DeepClone();
            registration["SubProject"] = (Read("/SubProjects") as JsonArray).OfType<JsonObject>().FirstOrDefault(p => kept["SubProjectId"] != null && IdOf(p) == (int)kept["SubProjectId"])?.DeepClone();
            return registration;
        }

        /// <summary>
        /// POST /Gps [points]: keeps each tracked position and answers the interval of tracking, as a JSON string.
        /// </summary>
        [Route("POST", "/Gps")]
        private JsonNode PostPositions(string path, JsonNode body)
        {
            foreach (var point in body.AsArray())
            {
                Keep(path, point.DeepClone());
            }

            return JsonValue.Create("00:03:00");
        }

        /// <summary>
        /// GET /maps/api/geocode/json?address= (the seeded places whose address holds the text) or ?latlng=LAT,LON
        /// (the street of the nearest road link, at that position).
        /// </summary>
        [Open]
        [Route("GET", "/maps/api/geocode/json")]
        private JsonNode Geocode(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var results = new JsonArray();
            if (query.ContainsKey("latlng"))
            {
                var at = Point(query["latlng"]);
                var link = RoadLinks().OrderBy(l => Nearest(l, at).Distance).First();
                results.Add(new JsonObject
                {
                    ["formatted_address"] = (string)link["Street"],
                    ["geometry"] = new JsonObject { ["location"] = new JsonObject { ["lat"] = at[0], ["lng"] = at[1] } },
                    ["address_components"] = new JsonArray(new JsonObject { ["long_name"] = (string)link["Street"], ["short_name"] = (string)link["Street"], ["types"] = new JsonArray("route") }),
                });
            }
            else
            {
                var places = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "Gps", "Places.json"))).AsArray();
                foreach (var place in places.Where(p => ((string)p["Address"]).Contains(query["address"].ToString(), StringComparison.OrdinalIgnoreCase)))
                {
                    results.Add(new JsonObject
                    {
                        ["formatted_address"] = (string)place["Address"],
                        ["geometry"] = new JsonObject { ["location"] = new JsonObject { ["lat"] = (double)place["Lat"], ["lng"] = (double)place["Lng"] } },
                    });
                }
            }

            return new JsonObject { ["results"] = results, ["status"] = results.Count > 0 ? "OK" : "ZERO_RESULTS" };
        }

        /// <summary>
        /// GET /maps/api/directions/json?origin=&amp;destination=[&amp;waypoints=|via:..]: one route through the points, its
        /// one leg as long as the straight lines between them.
        /// </summary>
        [Open]
        [Route("GET", "/maps/api/directions/json")]
        private JsonNode Directions(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var points = new List<double[]> { Point(query["origin"]) };
            points.AddRange(query["waypoints"].ToString().Split('|', StringSplitOptions.RemoveEmptyEntries).Select(w => Point(w.Replace("via:", string.Empty))));
            points.Add(Point(query["destination"]));
            var meters = points.Zip(points.Skip(1), Meters).Sum();
            return new JsonObject
            {
                ["routes"] = new JsonArray(new JsonObject
                {
                    ["overview_polyline"] = new JsonObject { ["points"] = Polyline(points) },
                    ["bounds"] = new JsonObject
                    {
                        ["southwest"] = new JsonObject { ["lat"] = points.Min(p => p[0]), ["lng"] = points.Min(p => p[1]) },
                        ["northeast"] = new JsonObject { ["lat"] = points.Max(p => p[0]), ["lng"] = points.Max(p => p[1]) },
                    },
                    ["legs"] = new JsonArray(new JsonObject { ["distance"] = new JsonObject { ["value"] = (int)Math.Round(meters) } }),
                }),
                ["status"] = "OK",
            };
        }

        /// <summary>
        /// GET /nvdb/api/v3/posisjon?lat=&amp;lon=[&amp;maks_avstand=&amp;maks_antall=]: the road links nearest the position (the
        /// nearest one unless more are asked, none farther than maks_avstand metres), each with its distance, the road
        /// reference at the point on it nearest the position, its municipality and that point in UTM zone 33 (srid 5973).
        /// </summary>
        [Open]
        [Route("GET", "/nvdb/api/v3/posisjon")]
        private JsonNode RoadsAt(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var at = new[] { double.Parse(query["lat"], CultureInfo.InvariantCulture), double.Parse(query["lon"], CultureInfo.InvariantCulture) };
            var count = query.ContainsKey("maks_antall") ? int.Parse(query["maks_antall"]) : 1;
            var within = query.ContainsKey("maks_avstand") ? double.Parse(query["maks_avstand"], CultureInfo.InvariantCulture) : double.MaxValue;
            var roads = RoadLinks().Select(l => (Link: l, Near: Nearest(l, at))).Where(r => r.Near.Distance <= within).OrderBy(r => r.Near.Distance).Take(count).Select(r =>
            {
                var meter = (int)Math.Round((double)r.Link["Meter"] + r.Near.Along);
                var system = $"{r.Link["Category"]}{r.Link["Phase"]}{r.Link["Number"]}";
                var (easting, northing) = Utm33(r.Near.Point);
                return (JsonNode)new JsonObject
                {
                    ["vegsystemreferanse"] = new JsonObject
                    {
                        ["kortform"] = $"{system} S{r.Link["Stretch"]}D{r.Link["Part"]} m{meter}",
                        ["vegsystem"] = new JsonObject { ["vegkategori"] = (string)r.Link["Category"], ["fase"] = (string)r.Link["Phase"], ["nummer"] = (int)r.Link["Number"] },
                        ["strekning"] = new JsonObject { ["strekning"] = (int)r.Link["Stretch"], ["delstrekning"] = (int)r.Link["Part"], ["meter"] = meter },
                    },
                    ["veglenkesekvens"] = new JsonObject { ["id"] = (int)r.Link["Id"], ["posisjon"] = r.Near.Fraction, ["kortform"] = $"{r.Near.Fraction:0.########}@{r.Link["Id"]}" },
                    ["geometri"] = new JsonObject { ["wkt"] = string.Format(CultureInfo.InvariantCulture, "POINT Z ({0:0.###} {1:0.###} 0)", easting, northing), ["srid"] = 5973 },
                    ["avstand"] = Math.Round(r.Near.Distance, 2),
                    ["kommune"] = (int)r.Link["Municipality"],
                };
            });
            return new JsonArray(roads.ToArray());
        }

        /// <summary>
        /// GET /nvdb/api/v3/omrader/{kommuner|fylker}: the seeded municipalities and counties.
        /// </summary>
        [Open]
        [Route("GET", "/nvdb/api/v3/omrader/*")]
        private JsonNode RoadAreas(string path, JsonNode body)
        {
            return Read(path);
        }

        private IEnumerable<JsonObject> RoadLinks()
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "Gps", "RoadLinks.json"))).AsArray().OfType<JsonObject>();
        }

        private static double[] Point(string latLng)
        {
            return latLng.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// The point of a road link nearest a position: its distance from the position and along the link in metres,
        /// and its fraction of the link.
        /// </summary>
        private static (double Distance, double Along, double Fraction, double[] Point) Nearest(JsonObject link, double[] at)
        {
            var from = link["From"].AsArray().Select(v => (double)v).ToArray();
            var to = link["To"].AsArray().Select(v => (double)v).ToArray();
            var scale = Math.Cos(at[0] * Math.PI / 180);
            double dx = (to[1] - from[1]) * scale, dy = to[0] - from[0];
            var t = Math.Clamp((((at[1] - from[1]) * scale * dx) + ((at[0] - from[0]) * dy)) / ((dx * dx) + (dy * dy)), 0, 1);
            var point = new[] { from[0] + (t * (to[0] - from[0])), from[1] + (t * (to[1] - from[1])) };
            return (Meters(at, point), Meters(from, point), t, point);
        }

        private static double Meters(double[] a, double[] b)
        {
            double Rad(double d) => d * Math.PI / 180;
            var h = Math.Pow(Math.Sin(Rad(b[0] - a[0]) / 2), 2) + (Math.Cos(Rad(a[0])) * Math.Cos(Rad(b[0])) * Math.Pow(Math.Sin(Rad(b[1] - a[1]) / 2), 2));
            return 2 * 6371000 * Math.Asin(Math.Sqrt(h));
        }

        /// <summary>
        /// A position in UTM zone 33 (the road database's EUREF89 UTM33), by the transverse Mercator series on GRS80.
        /// </summary>
        private static (double Easting, double Northing) Utm33(double[] p)
        {
            const double a = 6378137, f = 1 / 298.257222101, k0 = 0.9996;
            var n = f / (2 - f);
            var big = a / (1 + n) * (1 + (n * n / 4));
            double lat = p[0] * Math.PI / 180, lon = (p[1] - 15) * Math.PI / 180;
            var e = 2 * Math.Sqrt(n) / (1 + n);
            var t = Math.Sinh(Math.Atanh(Math.Sin(lat)) - (e * Math.Atanh(e * Math.Sin(lat))));
            var xi = Math.Atan(t / Math.Cos(lon));
            var eta = Math.Atanh(Math.Sin(lon) / Math.Sqrt(1 + (t * t)));
            var alpha = new[] { (n / 2) - (2 * n * n / 3), 13 * n * n / 48 };
            double x = eta, y = xi;
            for (var j = 1; j <= 2; j++)
            {
                x += alpha[j - 1] * Math.Cos(2 * j * xi) * Math.Sinh(2 * j * eta);
                y += alpha[j - 1] * Math.Sin(2 * j * xi) * Math.Cosh(2 * j * eta);
            }

            return (500000 + (k0 * big * x), k0 * big * y);
        }

        /// <summary>
        /// Google's encoded polyline of the points.
        /// </summary>
        private static string Polyline(List<double[]> points)
        {
            var text = new StringBuilder();
            int lastLat = 0, lastLng = 0;
            foreach (var p in points)
            {
                int lat = (int)Math.Round(p[0] * 1e5), lng = (int)Math.Round(p[1] * 1e5);
                foreach (var delta in new[] { lat - lastLat, lng - lastLng })
                {
                    var v = delta < 0 ? ~(delta << 1) : delta << 1;
                    while (v >= 0x20)
                    {
                        text.Append((char)((0x20 | (v & 0x1f)) + 63));
                        v >>= 5;
                    }

                    text.Append((char)(v + 63));
                }

                lastLat = lat;
                lastLng = lng;
            }

            return text.ToString();
        }
    }
}
