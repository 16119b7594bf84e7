namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using Xunit;

    /// <summary>
    /// Weather log (left menu, Projects, 803): a day's weather of a project and its subproject, with the types the server offers, is
    /// posted and kept; without a weather type the app names what is missing and sends nothing.
    /// </summary>
    [Collection("Device")]
    public sealed class WeatherLogTests : MenuJobTests
    {
        [Fact]
        public void ADaysWeatherIsPostedAndAMissingTypeIsRefused()
        {
            using (var app = SignedIn())
            {
                OpenMenuItem(app, "Projects", "Weather log");
                Assert.Contains("#labelTextView \"" + AppOnDevice.Text("HighestTemperature") + "\"", app.Screen());
                app.Execute("tap project/stack_row_view");
                app.Execute("tap listView 1");

                // Bridge repair has a subproject kept, so its subprojects are offered.
                app.Execute("tap subproject/stack_row_view");
                WaitFor(app, "\"Bridge repair - east side\"");
                app.Execute("tap listView " + Row(app, "listView", "Bridge repair - east side"));
                app.Execute("type tempMin/valueTextView 4");
                app.Execute("type tempMax/valueTextView 11");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("WeatherError2") + "\"");
                Assert.Null(Server.Stored("/WeatherLogs"));
                WaitForToasterToClose(app);

                app.Execute("tap weatherType/stack_row_view");
                app.Execute("tap listView " + Row(app, "listView", "Rain"));
                app.Execute("type comment/midatoedittext_value Showers after noon");
                app.Execute("tap saveButton");
                WaitFor(app, "#layoutToasterTxtHeader \"" + AppOnDevice.Text("WeatherLogSaved") + "\"");
                var log = Server.Stored("/WeatherLogs").OfType<JsonObject>().Single();
                Assert.Equal(11, (int)log["ProjectId"]);
                Assert.Equal(111, (int)log["SubProjectId"]);
                Assert.Equal(3, (int)log["WeatherTypeId"]);
                Assert.Equal(4, (int)log["TempMin"]);
                Assert.Equal(11, (int)log["TempMax"]);
                Assert.Equal("Showers after noon", (string)log["Comment"]);
            }
        }
    }
}
