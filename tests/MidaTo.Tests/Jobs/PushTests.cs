namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// Push: the device's push token reaches the server. a message Firebase hands to the messaging service is kept as a notification; a tap on it
    /// opens MainPage with its bundle, and NotificationHandler runs the handler of its type (a company news post
    /// opens its article; hours an admin edited open their week in the hours overview, even before it was ever opened).
    /// A message that arrives while logged out is dropped.
    /// </summary>
    [Collection("Device")]
    public sealed class PushTests : MenuJobTests
    {
        [Fact]
        public void ANewsPushIsKeptAndItsTapOpensTheArticle()
        {
            using (var app = SignedIn())
            {
                app.Execute("push Type=7 Ids=[1] Title=Company news Message=A new article");
                Assert.Equal("notification 0 COMPANY_NEWS_POST_NOTIFICATION \"Company news\" \"A new article\"\n", app.Execute("notifications"));

                app.Execute("tap notification 0");

                Assert.Equal("MainPage", app.Activity());
                Assert.Contains("New site office at Harbour road The site office moves to the north gate.", app.Screen());
                Assert.Equal(string.Empty, app.Execute("notifications"));
            }
        }

        [Fact]
        public async Task HoursAnAdminEditedOpenTheirWeekBeforeTheOverviewWasOpened()
        {
            using (var app = SignedIn())
            {
                var ids = new int[2];
                using (var http = new HttpClient { BaseAddress = new Uri(Server.Url) })
                {
                    var login = await http.PostAsync("/Authorize", new StringContent("{\"Username\":\"demo\",\"Password\":\"demo123\"}", Encoding.UTF8, "application/json"));
                    http.DefaultRequestHeaders.Add("Token", (string)JsonNode.Parse(await login.Content.ReadAsStringAsync())["Token"]);
                    for (var i = 0; i < ids.Length; i++)
                    {
                        var hours = "{\"Id\":0,\"Date\":\"" + DateTime.Today.AddDays(-i).ToString("yyyy-MM-dd") + "T00:00:00\",\"ProjectId\":11,\"WorkDescriptionId\":22,\"TimeFrom\":\"0" + (7 + i) + ":00:00\",\"TimeTo\":\"15:00:00\",\"Break\":\"00:00:00\",\"Type\":0,\"IsAbsence\":false}";
                        var saved = await http.PostAsync("/WorkHour", new StringContent(hours, Encoding.UTF8, "application/json"));
                        ids[i] = (int)JsonNode.Parse(await saved.Content.ReadAsStringAsync())["WorkHour"][0]["Id"];
                    }
                }

                app.Execute("push Type=6 Action=2 Ids=[" + ids[0] + "," + ids[1] + "] Title=Work hours Message=Edited by an admin");
                app.Execute("tap notification 0");

                Assert.Equal("MainPage", app.Activity());
                Assert.True(app.Shows("overviewListView"));
                // The overview opens the week of the earliest edited hours (ids[1], yesterday's: on a Monday the week before today's).
                Assert.Contains("#overviewDayTitleTextView \"" + DateTime.Today.AddDays(-1).ToString("dddd dd.MM.yyyy", CultureInfo.InvariantCulture) + "\"", app.Screen());
            }
        }

        [Fact]
        public void TheDevicesPushTokenReachesTheServer()
        {
            SignedIn().Dispose();

            var registered = Assert.Single(Server.Stored("/Authorize/PushNotifications"));
            var token = registered["Key"].ToString();
            Assert.Contains("<string name=\"token\">" + token + "</string>", File.ReadAllText(Path.Combine(DeviceFolder, "shared_prefs", "com.google.firebase.iid.xml")));
            Assert.Contains("<string name=\"PushHandle\">" + token + "</string>", File.ReadAllText(Path.Combine(DeviceFolder, "shared_prefs", "AppConfig.xml")));
        }

        [Fact]
        public void APushIsDroppedWhileLoggedOut()
        {
            using (var app = SignedIn())
            {
                OpenUserMenuItem(app, "Log off");
                app.Execute("tap button1");

                app.Execute("push Type=7 Ids=[1] Title=Company news Message=A new article");
                Assert.Equal(string.Empty, app.Execute("notifications"));
            }
        }
    }
}
