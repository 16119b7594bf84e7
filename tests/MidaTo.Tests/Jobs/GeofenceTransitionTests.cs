namespace MidaTo.Tests.Jobs
{
    using System.IO;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// Geofence transitions (BG6): with a project's monitoring switched on (the smart card's switch, L1) and the
    /// geofence reminder on in the settings (C3), walking into the project's fence makes Play Services send the
    /// transition to GeofenceTransitionsIntentService, which asks the check-in state and posts "you have entered".
    /// </summary>
    [Collection("Device")]
    public sealed class GeofenceTransitionTests : MenuJobTests
    {
        [Fact]
        public void EnteringAMonitoredProjectsFenceIsNotified()
        {
            using (var app = SignedIn())
            {
                var preferences = File.ReadAllText(Path.Combine(DeviceFolder, "shared_prefs", "AppConfig.xml"));
                using (var client = new HttpClient())
                {
                    var switchOn = new HttpRequestMessage(HttpMethod.Put, Server.Url + "/Geofence/SwitchMonitoringState/1?context=Project&state=True");
                    switchOn.Headers.Add("Token", System.Net.WebUtility.HtmlDecode(Regex.Match(preferences, "name=\"Token\">([^<]*)<").Groups[1].Value));
                    Assert.True(client.Send(switchOn).IsSuccessStatusCode);
                }

                app.Execute("gps 59.91 10.75");
                OpenUserMenuItem(app, "Settings");
                app.Execute("tap geofencingEnableSwitchButton");
                app.Execute("tap saveButton");
                Assert.Equal(string.Empty, app.Execute("notifications"));

                app.Execute("gps 59.9127 10.7461");
                Assert.Equal("notification 0 GEOFENCE_NOTIFICATION \"" + string.Format(AppOnDevice.Text("GeoToastTitleIn"), AppOnDevice.Text("Project").ToLower()) + "\" \"Bjørvika bridge\"\n", app.Execute("notifications"));
            }
        }
    }
}
