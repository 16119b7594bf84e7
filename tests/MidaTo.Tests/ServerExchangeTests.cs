/*
 * Tests that drive OnlineDataManager, and once ProjectsViewModel, against a local TestServer whose
 * answer each test chooses. They check two things: the status and error text the call returns, and
 * the requests the server recorded. Each test points Settings.Instance.MainUrl or BffUrl at its
 * own server before the call. Those settings are static and shared, which is why the class sits in
 * the "Device" collection with the other tests that change them. Where one request is expected,
 * the assertion picks it by path, because other requests, such as to "/Connection", can reach the
 * same server.
 */
namespace MidaTo.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using MidaTo.Shared;
    using MidaTo.Shared.Internals;
    using MidaTo.Shared.Models;
    using MidaTo.Shared.Models.Projects;
    using MidaTo.Shared.Models.UserObject;
    using MidaTo.Shared.Services;
    using MidaTo.Shared.ViewModels;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Xunit;

    /// <summary>
    /// A registration sent to the server: the JSON the entity writer makes, and how the answer,
    /// or the lack of one, becomes the result that the screens show (RequestSender,
    /// RequestExecutor and the online data manager).
    /// </summary>
    [Collection("Device")]
    public class ServerExchangeTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a fresh manager.
        /// </summary>
        private readonly OnlineDataManager online;

        public ServerExchangeTests()
        {
            // Runs before the manager is made, so the static database, string service and settings
            // already exist.
            TestDevice.Prepare();
            online = new OnlineDataManager();
        }

        [Fact]
        public async Task ATransportIsPostedInTheShapeTheServerReads()
        {
            // Every request gets 200, a top-level Id of 1000 and a Result list with one item of Id
            // 55. The assert on 55 shows the saved item's id is taken from Result, not from the
            // top-level Id.
            using var server = new TestServer((method, path) => (200, "{\"Id\":1000,\"Result\":[{\"Id\":55}]}"));
            Settings.Instance.MainUrl = server.Url;
            var transport = OfflineQueueTests.Transport();
            // A date at midnight and a clock of 7:30 give fixed strings that the body can be
            // compared against exactly.
            transport.Date = new DateTime(2025, 3, 5);
            transport.PickedUpClock = new TimeSpan(7, 30, 0);
            // The quotes must be escaped by the writer, or the body would not parse and the
            // comment would not come back unchanged.
            transport.Comment = "Load \"A\"";

            var result = await online.SaveGoodsRegistrationAsync(transport);

            Assert.Equal(HttpStatusCode.OK, result.StatusCode);
            Assert.Equal(55, Assert.Single(result.Items).Id);
            var request = Assert.Single(server.Requests, r => r.Path != "/Connection");
            Assert.Equal(("POST", "/Transportations"), (request.Method, request.Path));
            // DateParseHandling.None keeps "Date" as the raw text sent, so its format is checked
            // rather than a parsed DateTime.
            var body = JsonConvert.DeserializeObject<JObject>(request.Body, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            Assert.Equal("2025-03-05T00:00:00", (string)body["Date"]);
            Assert.Equal("07:30:00", (string)body["PickedUpClock"]);
            // Project and Product go out as bare ids, 7 and 4 from OfflineQueueTests.Transport,
            // not as nested objects.
            Assert.Equal(7, (int)body["Project"]);
            Assert.Equal(4, (int)body["Product"]);
            // The trailer's load is sent in its own field here, while the offline read-back adds
            // it to Amount.
            Assert.Equal(5d, (double)body["AmountTrailer"]);
            Assert.Equal("Load \"A\"", (string)body["Comment"]);
        }

        /// <summary>
        /// A 200 is not success by itself: a body Id of 1001 or 9 makes it NotAcceptable. With an
        /// empty Message, the text comes from the string service for that code. An answer that is
        /// not JSON falls back to the generic UnexpectedError text.
        /// </summary>
        [Theory]
        [InlineData(200, "{\"Id\":1001,\"Message\":\"Closed project\"}", HttpStatusCode.NotAcceptable, "Closed project")]
        [InlineData(200, "{\"Id\":9,\"Message\":\"\"}", HttpStatusCode.NotAcceptable, "GoodsError9")] // the code's own text
        [InlineData(400, "{\"Message\":\"Bad date\"}", HttpStatusCode.BadRequest, "Bad date")]
        [InlineData(500, "<html><body>Server error</body></html>", HttpStatusCode.InternalServerError, "UnexpectedError")]
        public async Task TheServersAnswerBecomesTheResultShown(int status, string body, HttpStatusCode expected, string error)
        {
            using var server = new TestServer((method, path) => (status, body));
            Settings.Instance.MainUrl = server.Url;

            var result = await online.SaveGoodsRegistrationAsync(OfflineQueueTests.Transport());

            Assert.Equal(expected, result.StatusCode);
            Assert.Equal(error, result.Error);
        }

        [Fact]
        public async Task AnApostropheIsSentAsValidJson()
        {
            // The body is parsed with System.Text.Json, which accepts only standard JSON, so the
            // apostrophe must arrive inside a valid string.
            using var server = new TestServer((method, path) => (200, "{\"Id\":1000}"));
            Settings.Instance.MainUrl = server.Url;

            await online.SaveWeatherLogAsync(new WeatherLog { Comment = "Rain, couldn't pour" });

            var request = Assert.Single(server.Requests, r => r.Path == "/WeatherLogs");
            Assert.Equal("Rain, couldn't pour", (string)System.Text.Json.Nodes.JsonNode.Parse(request.Body)["Comment"]);
        }

        [Fact]
        public async Task AWeatherLogTheServerRefusesIsNotReportedSaved()
        {
            // The same refusal as the first theory case, checking that the weather-log path also
            // maps it to NotAcceptable rather than OK.
            using var server = new TestServer((method, path) => (200, "{\"Id\":1001,\"Message\":\"Closed project\"}"));
            Settings.Instance.MainUrl = server.Url;

            var result = await online.SaveWeatherLogAsync(new WeatherLog());

            Assert.Equal((HttpStatusCode.NotAcceptable, "Closed project"), (result.StatusCode, result.Error));
        }

        [Fact]
        public async Task ABffLogInThatFailsGivesUnauthorized()
        {
            // With no token the manager has to log in first. The server answers everything with
            // 500, and both calls must report Unauthorized rather than the server's 500.
            using var server = new TestServer((method, path) => (500, "{\"Message\":\"Server error\"}"));
            Settings.Instance.BffUrl = server.Url + "/graphql";
            Settings.Instance.BffToken = null;

            Assert.Equal(HttpStatusCode.Unauthorized, (await online.GetDCMetaTreeAsync("root", "root")).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await online.GetGQLProject(7)).StatusCode);
        }

        [Theory]
        [InlineData("UNAUTHENTICATED", HttpStatusCode.Unauthorized)]
        [InlineData("BAD_USER_INPUT", HttpStatusCode.BadRequest)]
        public async Task ABffErrorAnsweredWith200IsNotASuccess(string code, HttpStatusCode expected)
        {
            // The GraphQL error arrives with HTTP 200, so the status must come from
            // extensions.code: UNAUTHENTICATED gives Unauthorized and BAD_USER_INPUT gives
            // BadRequest. Unlike the test above, the token is not null.
            using var server = new TestServer((method, path) => (200, "{\"data\":null,\"errors\":[{\"message\":\"Refused\",\"extensions\":{\"code\":\"" + code + "\"}}]}"));
            Settings.Instance.BffUrl = server.Url + "/graphql";
            Settings.Instance.BffToken = "expired";

            Assert.Equal(expected, (await online.GetGQLProject(7)).StatusCode);
        }

        [Fact]
        public async Task PointsOfAMovingPhoneAtTheUpdateIntervalAreAllSent()
        {
            using var server = new TestServer((method, path) => (200, string.Empty));
            Settings.Instance.MainUrl = server.Url;
            Geopositioning.GeofenceMonitoringTests.EnsureUiThread();
            ViewModelBase.LocationManager = MidaTo.Android.LocationManager.Instance;
            // Points left over from earlier tests would change the count checked at the end.
            ViewModelBase.DBService.ClearLocationPoints();
            var interval = Settings.Instance.GPSUpdateInterval;
            // The number of points in two minutes at the update interval, truncated. For example,
            // an interval of 15 seconds gives 120 / 15 = 8.
            int batch = (int)(TimeSpan.FromMinutes(2).TotalSeconds / interval.TotalSeconds);

            for (int i = 0; i < batch; i++)
            {
                // Each call posts one point, 0.001 further north and one interval later, so the
                // phone looks as if it is moving.
                await online.PostLocation(new List<LocationPoint> { new LocationPoint { Lat = 59.91 + i * 0.001, Lon = 10.72, PositionDate = new DateTime(2025, 3, 5, 8, 0, 0).Add(interval * i) } });
            }

            // Only one /Gps request may exist and it must carry all the points. No earlier call
            // may send on its own, and no point may be lost.
            Assert.Equal(batch, JArray.Parse(Assert.Single(server.Requests, r => r.Path == "/Gps").Body).Count);
        }

        [Fact]
        public async Task AnEmptyAnswerToAGpsBatchTakesTheDefaultIntervalAndTheNextBatchIsSent()
        {
            using var server = new TestServer((method, path) => (200, string.Empty));
            Settings.Instance.MainUrl = server.Url;

            // Two calls with empty lists against an empty 200 answer.
            var result = await online.PostLocation(new List<LocationPoint>());
            await online.PostLocation(new List<LocationPoint>());

            // An empty answer still counts as OK, and the interval falls back to 15 seconds.
            Assert.Equal((HttpStatusCode.OK, TimeSpan.FromSeconds(15)), (result.StatusCode, result.Interval));
            // Both calls reach /Gps, so the empty answer to the first does not stop the second.
            Assert.Equal(2, server.Requests.Count(r => r.Path == "/Gps"));
        }

        [Fact]
        public async Task ADeviationsPhotoIsSentForEveryIdTheServerAnswers()
        {
            // /Deviations answers with two created ids, 71 and 72. Every other path, including the
            // picture upload, gets a list holding one image URL.
            using var server = new TestServer((method, path) => path == "/Deviations"
                ? (200, "{\"Id\":1000,\"Result\":[{\"Id\":71},{\"Id\":72}]}")
                : (200, "[{\"Url\":\"img/1.jpg\"}]"));
            Settings.Instance.MainUrl = server.Url;
            // Photos returns bytes for any URL, so the local image can be read without a file on
            // disk.
            ViewModelBase.MediaService = new Photos();
            Settings.Instance.UserObject = new UserObject { User = new User { Id = Guid.NewGuid(), Role = 2 }, Company = new Company { Options = new Options { General = new General() } } };
            var projects = ProjectsViewModel.Instance;
            // Online state sends the save through the online path, not the offline queue.
            ViewModelBase.AppState = ApplicationState.Online;
            projects.CreateDeviationReportAsync();
            var report = projects.DeviationReport;
            (report.Project, report.Topic, report.Description) = (new Project { Id = 11 }, "Cracked railing", "East side");
            (report.Reason, report.Relation, report.Severity) = (new BaseINamed { Id = 2 }, new BaseINamed { Id = 3 }, new BaseINamed { Id = 3 });
            // An image with Local status is one the save has to upload.
            report.Images.Add(new ImageMetaData { Url = "railing.jpg", Status = ImageStatus.Local });

            Assert.Equal(HttpStatusCode.OK, (await projects.SaveDeviationReportAsync()).StatusCode);

            var upload = Assert.Single(server.Requests, r => r.Path == "/Picture/v2");
            // The upload lists both ids, so the photo goes to each deviation the server created.
            Assert.Contains("\"Ids\":[71,72]", upload.Body);
        }

        [Fact]
        public async Task WithoutANetworkNothingIsSentAndTheResultIs504()
        {
            using var server = new TestServer((method, path) => (200, "{\"Id\":1000}"));
            Settings.Instance.MainUrl = server.Url;
            // ConnectivityManager now reports no network, so the call must give up before sending
            // anything.
            global::Android.Net.ConnectivityManager.SetOnline(false);
            try
            {
                var result = await online.SaveGoodsRegistrationAsync(OfflineQueueTests.Transport());

                // No network gives 504 with the NoInternet text, unlike the 503 for an unreachable
                // server below.
                Assert.Equal(HttpStatusCode.GatewayTimeout, result.StatusCode);
                Assert.Equal("NoInternet", result.Error);
                Assert.DoesNotContain(server.Requests, r => r.Path == "/Transportations");
            }
            finally
            {
                // Puts the network back even if an assert failed, since later tests in the
                // collection share this static state.
                global::Android.Net.ConnectivityManager.SetOnline(true);
                NetMon.Exit(true);
            }
        }

        [Fact]
        public async Task AServerThatCannotBeReachedGives503()
        {
            // FreePort gives a port nothing listens on, so the connection is refused. The result
            // is 503 with the generic error text.
            Settings.Instance.MainUrl = "http://127.0.0.1:" + TestServer.FreePort();
            try
            {
                var result = await online.SaveGoodsRegistrationAsync(OfflineQueueTests.Transport());

                Assert.Equal(HttpStatusCode.ServiceUnavailable, result.StatusCode);
                Assert.Equal("UnexpectedError", result.Error);
            }
            finally
            {
                NetMon.Exit(true);
            }
        }

        /// <summary>
        /// A photo's bytes, whatever its address.
        /// </summary>
        private sealed class Photos : MediaServiceBase
        {
            /// <summary>
            /// Any address yields the same two bytes; deleting always reports success, and avatar
            /// optimising returns its input unchanged.
            /// </summary>
            public override Task<byte[]> GetBytesAsync(string url, string[] text = null) => Task.FromResult(new byte[] { 0xFF, 0xD8 });

            public override bool DeleteImageFile(string url) => true;

            protected override byte[] UserAvatarIconOptimizer(byte[] bytes) => bytes;
        }
    }
}
