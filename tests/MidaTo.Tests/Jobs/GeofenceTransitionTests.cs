namespace MidaTo.Tests.Jobs
{
    using System.Linq;
    using Xunit;

    /// <summary>
    /// Geofence transitions: with a project's monitoring switched on (the smart card's switch), walking
    /// into the project's fence makes Play Services send the transition to GeofenceTransitionsIntentService, which
    /// asks the check-in state and posts "you have entered", whose tap opens the smart card; once checked in there,
    /// walking out posts "you have left", and the monitoring stopped in the settings takes it away.
    /// </summary>
    [Collection("Device")]
    public sealed class GeofenceTransitionTests : MenuJobTests
    {
        [Fact]
        public void EnteringAndLeavingAMonitoredProjectsFenceIsNotified()
        {
            using (var app = SignedIn())
            {
                app.Execute("gps 59.9100 10.7200");
                OpenMenuItem(app, "Trips and GPS", "Byggekort");
                app.Execute("tap projectSection/stack_row_view");
                WaitFor(app, s => s.Contains("#listView"));
                app.Execute("tap listView " + app.RowOf("listView", "School extension"));
                app.Execute("tap addGeofenceSection/midatocheckbox_value");
                app.Execute("tap button1");
                WaitFor(app, s => s.Contains("#midatocheckbox_value [x]"));
                Assert.DoesNotContain("GEOFENCE_NOTIFICATION", app.Execute("notifications"));

                app.Execute("gps 60.3915 5.3225");
                var project = AppOnDevice.Text("Project").ToLower();
                WaitFor(app, s => app.Execute("notifications").Contains("GEOFENCE_NOTIFICATION \"" + string.Format(AppOnDevice.Text("GeoToastTitleIn"), project) + "\" \"School extension\""));

                // Its tap opens the smart card.
                app.Execute("back");
                Assert.False(app.Shows("registerButton"));
                app.Execute("tap notification " + app.Execute("notifications").Split('\n').First(n => n.Contains("GEOFENCE_NOTIFICATION")).Split(' ')[1]);
                WaitFor(app, s => s.Contains("#registerButton"));

                app.Execute("tap menu_sector");
                app.Execute("tap leftDrawer " + app.RowOf("leftDrawer", "Byggekort"));
                app.Execute("tap projectSection/stack_row_view");
                WaitFor(app, s => s.Contains("#listView"));
                app.Execute("tap listView " + app.RowOf("listView", "School extension"));
                app.Execute("tap registerButton");
                WaitFor(app, s => s.Contains("#smartcard_status_textview"));
                app.Execute("gps 59.9100 10.7200");
                WaitFor(app, s => app.Execute("notifications").Contains("GEOFENCE_NOTIFICATION \"" + string.Format(AppOnDevice.Text("GeoToastTitleOut"), project) + "\" \"School extension\""));

                // The geofence reminder switched off in the settings stops the monitoring and takes its notification away.
                WaitForToasterToClose(app);
                OpenUserMenuItem(app, "Settings");
                app.Execute("tap geofencingEnableSwitchButton");
                app.Execute("tap saveButton");
                WaitFor(app, s => !app.Execute("notifications").Contains("GEOFENCE_NOTIFICATION"));
            }
        }
    }
}
