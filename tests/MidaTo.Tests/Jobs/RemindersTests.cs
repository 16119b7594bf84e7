namespace MidaTo.Tests.Jobs
{
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using MidaTo.Backend;
    using Xunit;

    /// <summary>
    /// The offline reminder: going offline sets the weekly alarms (the work-hour suggestion's end, else 16:00 on
    /// weekdays); when one is due and the server answers /Connection, OfflineCheckerService posts "in offline mode",
    /// whose tap opens LoginPage with the sync's start; going online removes the alarms.
    /// </summary>
    [Collection("Device")]
    public sealed class RemindersTests : MenuJobTests
    {
        [Fact]
        public void TheOfflineReminderStartsTheSyncAndGoingOnlineRemovesIt()
        {
            using (var app = SignedIn())
            {
                OfflineTests.GoOffline(app);
                OfflineTests.RegisterTransportation(app, "12");

                // The user leaves the app (the page, then the dashboard); a week passes, so each weekday's alarm is due.
                app.Execute("back");
                app.Execute("back");
                Assert.Equal(string.Empty, app.Activity());
                app.Execute("wait 10080");
                WaitFor(app, s => app.Execute("notifications").Contains("\"" + AppOnDevice.Text("MidaToIsInOfflineMode") + "\""), 30);

                app.Execute("tap notification 0");
                WaitFor(app, s => Regex.IsMatch(s, "#userMenu(\\s|$)", RegexOptions.Multiline), 30);
                Assert.False(app.Shows("MobileOfflineTopWidget"));
                Assert.Equal(12, Assert.Single(Server.Stored("/Transportations"))["Amount"].GetValue<double>());

                app.Execute("wait 10080");
                Assert.Equal(string.Empty, app.Execute("notifications"));
            }
        }

        [Fact]
        public async Task WithoutTheServerTheReminderStaysSilentAndComesAgainAWeekLater()
        {
            using (var app = SignedIn())
            {
                OfflineTests.GoOffline(app);
                var url = new Uri(Server.Url);
                await Server.StopAsync();

                app.Execute("wait 10080");
                Assert.Equal(string.Empty, app.Execute("notifications"));

                // The server answers again, under the same address: the alarms set again for the next week find it.
                var again = new BackendServer(Path.Combine(AppContext.BaseDirectory, "data"), Path.Combine(DeviceFolder, "..", "backend"));
                await again.StartAsync(url.Port);
                try
                {
                    app.Execute("wait 10080");
                    WaitFor(app, s => app.Execute("notifications").Contains("\"" + AppOnDevice.Text("MidaToIsInOfflineMode") + "\""), 30);
                }
                finally
                {
                    await again.StopAsync();
                }
            }
        }
    }
}
