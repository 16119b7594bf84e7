namespace MidaTo.Tests.Jobs
{
    using System;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// The cache pulse: while online, CollectionCache asks /Updates every three minutes and reloads the lists
    /// the server marks changed. Connectivity and usage statistics: each page opened from the menu is
    /// counted on /UsageStatistics; off the network the count and the tracked positions wait on the phone, and go out
    /// when the network returns.
    /// </summary>
    [Collection("Device")]
    public sealed class BackgroundSyncTests : MenuJobTests
    {
        [Fact]
        public async Task AProjectAddedOnTheServerIsListedAfterThePulse()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Work hours", "Register hours");
                app.Execute("tap projectSection/stack_row_view");
                WaitFor(app, "\"Road works\"");
                app.Execute("back");

                using (var http = new HttpClient { BaseAddress = new Uri(Server.Url) })
                {
                    var login = await http.PostAsync("/Authorize", new StringContent("{\"Username\":\"manager\",\"Password\":\"manager123\"}", Encoding.UTF8, "application/json"));
                    http.DefaultRequestHeaders.Add("Token", (string)JsonNode.Parse(await login.Content.ReadAsStringAsync())["Token"]);
                    var project = "{\"Id\":0,\"Name\":\"Harbour crane\",\"Number\":\"P-90\",\"IsActive\":true,\"ShowInRegistrations\":true,\"DepartmentsRef\":[]}";
                    Assert.True((await http.PostAsync("/Projects", new StringContent(project, Encoding.UTF8, "application/json"))).IsSuccessStatusCode);
                }

                // The cache still holds the list it loaded; a list loaded within ten seconds of a pulse counts as current.
                app.Execute("tap projectSection/stack_row_view");
                Assert.DoesNotContain("\"Harbour crane\"", WaitFor(app, "\"Road works\""));
                app.Execute("back");
                await Task.Delay(11000);

                app.Execute("wait 3");
                app.Execute("tap projectSection/stack_row_view");
                WaitFor(app, "\"Harbour crane\"");
            }
        }

        [Fact]
        public void WhatWaitedOffTheNetworkIsSentWhenItReturns()
        {
            SignedIn().Dispose();
            var preferences = System.IO.Path.Combine(DeviceFolder, "shared_prefs", "AppConfig.xml");
            System.IO.File.WriteAllText(preferences, System.IO.File.ReadAllText(preferences).Replace("</map>", "<int name=\"GpsIntervalSeconds\" value=\"180\" /></map>"));
            using (var app = Start())
            {
                OpenMenuItem(app, "Work hours", "Register hours");
                WaitFor(app, s => Server.Stored("/UsageStatistics")?.Count == 1);
                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + Row(app, "leftDrawer", AppOnDevice.Text("StartGPS")));
                app.Execute("gps 59.9140 10.7250");
                WaitFor(app, s => Server.Stored("/Gps")?.Count == 1);

                app.SetOnline(false);
                OpenMenuItem(app, "Work hours", "Hours overview");
                app.Execute("gps 59.9220 10.7680");
                Assert.Single(Server.Stored("/UsageStatistics"));
                app.SetOnline(true);
                WaitFor(app, s => Server.Stored("/Gps").Count == 2 && Server.Stored("/UsageStatistics").Count == 2);
                Assert.Equal(new[] { 101, 103 }, Server.Stored("/UsageStatistics").Select(i => (int)i["ItemId"]));
            }
        }
    }
}
